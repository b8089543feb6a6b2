/*
 * Serves a JSON page of news items for one big class. It reads four integer request parameters and
 * rejects the request if any is zero. It then picks a data query by type, using the grade from the
 * permission object in the session. Each row gets an HTML-encoded title and a computed link, a
 * fixed set of internal columns is dropped, and the table is wrapped in a response envelope with a
 * remaining-page count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Web.SessionState;
using LitJson;

namespace Web.API
{
    /// <summary>
    /// newsList 的摘要说明
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class newsList : IHttpHandler, IRequiresSessionState
    {
        /// <summary>
        /// Set at the start of each request; IsReusable returns false, so an instance never serves
        /// two requests.
        /// </summary>
        private HttpContext context;

        public void ProcessRequest(HttpContext context)
        {
            this.context = context;
            string bcid;
            string begin;
            string count;
            string type;
            // Params searches the query string, form, cookies and server variables in one lookup.
            bcid = context.Request.Params["bcid"].ToString();
            begin = context.Request.Params["begin"].ToString();
            count = context.Request.Params["count"].ToString();
            type = context.Request.Params["type"].ToString();
            Hashtable ht = new Hashtable();
            int bcid0 = 0;
            int begin0 = 0;
            int count0 = 0;
            int type0 = 0;
            // Convert.ToInt32 throws a FormatException on non-numeric text, so such input ends the
            // request with an exception rather than the ret 1 reply.
            bcid0 = System.Convert.ToInt32(bcid);
            begin0 = System.Convert.ToInt32(begin);
            count0 = System.Convert.ToInt32(count);
            type0 = System.Convert.ToInt32(type);
            //返回结果
            if (bcid0 == 0 || begin0 == 0 || count0 == 0 || type0 == 0)
            {
                // ret 1 is the missing-parameter reply; Response.End stops the request here, so
                // none of the query code below runs.
                ht["ret"] = 1;
                ht["msg"] = "必要参数不能为空";
                context.Response.AddHeader("Content-Type", "text/html; charset=utf-8");
                context.Response.Write(LitJson.JsonMapper.ToJson(ht));
                context.Response.End();
                return;
            }
            //获取权限
            PurviewUtility purviewSet = context.Session["purviewSet"] as PurviewUtility;
            //获取新闻数据
            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet dst = new DataSet();
            int total = 0;
            // Types 1 and any unlisted value give standard news, 2 gives flash items counted in
            // the LatestNews table, and 3 gives image news with -1 as the final query argument.
            switch (type0)
            {
                case 0://显示标准新闻
                case 1://显示标准新闻
                    dst = gd.NewsByBigClassIdAndpassed(purviewSet.GradeId, -1, bcid0, begin0, count0, 1);
                    total = DataAccess.ModifyData.newsBigClassIdCount(bcid0, purviewSet.GradeId, -1, "news", 1);
                    break;
                case 2://显示快讯
                    dst = gd.LatestNewsByPassed(purviewSet.GradeId, -1, begin0, count0, 1, bcid0, 1);
                    total = DataAccess.ModifyData.newsBigClassIdCount(bcid0, purviewSet.GradeId, -1, "LatestNews", 1);
                    break;
                case 3://显示带图标新闻
                    dst = gd.NewsByBigClassIdAndisImageNewsAndPassed(purviewSet.GradeId, -1, bcid0, begin0, count0, -1);
                    total = DataAccess.ModifyData.newsBigClassIdCount(bcid0, purviewSet.GradeId, -1, "news", 1);
                    break;
                default://显示标准新闻
                    dst = gd.NewsByBigClassIdAndpassed(purviewSet.GradeId, -1, bcid0, begin0, count0, 1);
                    total = DataAccess.ModifyData.newsBigClassIdCount(bcid0, purviewSet.GradeId, -1, "news", 1);
                    break;
            }
            //数据处理
            DataView dv = new DataView();
            // The query result must contain a table named "table"; the loop edits its rows through
            // the view, so the changes reach the serialized output.
            dv.Table = dst.Tables["table"];
            // The link column is added empty and filled per row below.
            dv.Table.Columns.Add("link");
            foreach (DataRowView drv in dv)
            {
                //title
                drv.Row["intactTitle"] = System.Web.HttpUtility.HtmlEncode(drv.Row["intactTitle"].ToString());
                //url
                if (drv.Row["useListTitle"].ToString().Trim() == "1")
                {
                    if (drv.Row["listTitle"].ToString() == "" || drv.Row["listTitle"].ToString() == "http://")
                    {
                        drv.Row["link"] = "#";
                    }
                    else
                    {
                        drv.Row["link"] = drv.Row["listTitle"].ToString();
                    }
                }
                else if (Common.Config.IsStatic == 2 && drv.Row["isStatic"].ToString() == "1")
                {
                    // The static path is used only when the site-wide IsStatic setting is 2 and
                    // the row itself is marked static.
                    drv.Row["link"] = "/news/" + drv.Row["staticurl"];
                }
                else
                {
                    // Otherwise the link points to the dynamic detail page by primary key.
                    drv.Row["link"] = "/newsInfo.aspx?pkId=" + drv.Row["pkId"];
                }
            }
            // These removals must follow the loop, which still reads listTitle, useListTitle,
            // isStatic and staticUrl. Name lookup in a DataColumnCollection ignores case when
            // unambiguous, so "listtitle" matches "listTitle".
            dv.Table.Columns.Remove("specialId");
            dv.Table.Columns.Remove("gradeId");
            dv.Table.Columns.Remove("gate");
            dv.Table.Columns.Remove("departmentId");
            dv.Table.Columns.Remove("listtitle");
            dv.Table.Columns.Remove("uselisttitle");
            dv.Table.Columns.Remove("subheading");
            dv.Table.Columns.Remove("isRecommand");
            dv.Table.Columns.Remove("showReviewLink");
            dv.Table.Columns.Remove("about");
            dv.Table.Columns.Remove("pageType");
            dv.Table.Columns.Remove("autoPageCharNum");
            dv.Table.Columns.Remove("readPoint");
            dv.Table.Columns.Remove("itemType");
            dv.Table.Columns.Remove("usersId");
            dv.Table.Columns.Remove("editor");
            dv.Table.Columns.Remove("passed");
            dv.Table.Columns.Remove("isReview");
            dv.Table.Columns.Remove("MenuId");
            dv.Table.Columns.Remove("bigClassId");
            dv.Table.Columns.Remove("updateIp");
            dv.Table.Columns.Remove("useSubHeading");
            dv.Table.Columns.Remove("isDuplicated");
            dv.Table.Columns.Remove("duplicateFrom");
            dv.Table.Columns.Remove("duplicatedPkId");
            dv.Table.Columns.Remove("validDays");
            dv.Table.Columns.Remove("mediaAutostart");
            dv.Table.Columns.Remove("AuditUserID");
            dv.Table.Columns.Remove("isStatic");
            dv.Table.Columns.Remove("staticUrl");
            dv.Table.Columns.Remove("staticTime");
            dv.Table.Columns.Remove("UserName");

            //完成新闻列表的微信API
            int tp = 0;
            // Ceiling division for the page count: total 25 with count 10 leaves remainder 5, so
            // tp is 3; total 20 gives exactly 2.
            if (total % count0 == 0) {
                tp = (total / count0);
            }else{
                tp = (total / count0)+1;} 
            // With 3 pages, begin 1 gives hasmore 2, begin 3 gives 0, and begin 4 gives -1.
            int hasmore =  tp - begin0;//剩余页数
            string str = "";
            // A negative value means the requested page lies past the last page, so an empty list
            // and has_more 0 are sent whatever rows were fetched.
            if(hasmore < 0)
            {
                str = "{\"base_resp\":{\"ret\":0},\"appmsg_list\":[],\"has_more\":" + 0 + "}";
            }
            else
            {
                // The envelope is built by string concatenation around the serialized table rather
                // than through JsonMapper.
                str = "{\"base_resp\":{\"ret\":0},\"appmsg_list\":" + Common.ConvertJson.ToJsonForAPI(dv.Table) + ",\"has_more\":" + hasmore + "}";
            }
            context.Response.AddHeader("Content-Type", "text/html; charset=utf-8");
            context.Response.Write(str);
            context.Response.End();
        }

        /// <summary>
        /// Returning false makes ASP.NET create a new handler per request, which the per-request
        /// context field depends on.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
