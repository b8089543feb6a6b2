/*
 * Shows one page of news search results built from query string parameters. It reads the class,
 * search type, news type, search text, page index and optional dates, and calls one of four
 * GetData searches. It binds the returned rows to the repeater, then fetches a total match count
 * for the pagination label. When the current page has no rows, it shows a message.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DataAccess;

namespace Web
{
    /// <summary>
    /// GradeId, GateId and TurnOverPage used below are not declared here and come from
    /// User.UserPageBase.
    /// </summary>
    public class searchResult : User.UserPageBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Repeater newsRepeater;
        protected System.Web.UI.WebControls.Label result;
        protected System.Web.UI.WebControls.Label Pagination;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Searching only on the first request means postbacks do not run the query again.
            if (!IsPostBack)
            {
                init();
            }
        }
        private void init()
        {
            // These keys must be present and numeric: a missing key makes ToString throw, and text
            // such as "abc" makes Convert.ToInt32 throw, with no fallback.
            int bigClassId = Convert.ToInt32(Request.QueryString["bigClassId"].ToString());
            int searchType = Convert.ToInt32(Request.QueryString["searchType"].ToString());
            int newsType = Convert.ToInt32(Request.QueryString["newsType"].ToString());
            string content = Request.QueryString["content"].ToString().Trim();
            // The text is HTML-encoded and then filtered, and this one filtered value feeds the
            // search, the count, the paging URL and the no-result message.
            content = System.Web.HttpUtility.HtmlEncode(content);
            content = Common.DataSecurity.FilterBadChar(content);
            content = Common.DataSecurity.FilterSqlKeyword(content);

            int pageId;
            try
            {
                // A missing or non-numeric page index falls back to page 1, so
                // currentPageIndex=abc gives pageId 1.
                pageId = Convert.ToInt32(Request.QueryString["currentPageIndex"].ToString());
            }
            catch
            {
                pageId = 1;
            }

            // Both dates may be empty strings, but the keys must still exist in the query string.
            string sdate = Common.DataSecurity.FilterSqlKeyword(Request.QueryString["sdate"].ToString());
            string edate = Common.DataSecurity.FilterSqlKeyword(Request.QueryString["edate"].ToString());
            
            //新闻表集合的存储
            DataSet newsDS = new DataSet();

            //取得新闻数据
            GetData gd = new GetData();
            // The search type picks the search method: 0 all, 1 title, 2 author, 3 content. Any
            // other value leaves newsDS as the empty DataSet created above.
            switch (searchType)
            {
                case 0:
                    newsDS =                        
                        gd.NewsByAll(bigClassId, GradeId, GateId, content, pageId, Common.Config.pageSize, newsType, sdate, edate);
                                          
                    break;
                case 1:
                    newsDS = 
                        gd.NewsByTitle(bigClassId, GradeId, GateId, content, pageId, Common.Config.pageSize, newsType, sdate, edate);
                                         
                    break;
                case 2:
                    newsDS =
                        gd.NewsByAuthor(bigClassId, GradeId, GateId, content, pageId, Common.Config.pageSize, newsType, sdate, edate);
                                         
                    break;
                case 3:
                    newsDS =
                        gd.NewsByContent(bigClassId, GradeId, GateId, content, pageId, Common.Config.pageSize, newsType, sdate, edate);
                                          
                    break;
            }

            // Rows flagged useSubHeading "1" get their subheading copied into intactTitle before
            // DataBind, so the repeater shows the subheading.
            foreach (DataRowView drv in newsDS.Tables["table"].DefaultView)
            {
                if (drv.Row["useSubHeading"].ToString().Trim() == "1")
                {
                    drv.Row["intactTitle"] = drv.Row["subheading"];
                }
            }

            this.newsRepeater.DataSource = newsDS;
            this.newsRepeater.DataBind();

            int recordCount = 0;
            string sqlWhere = "";

            // The count query builds its own date filter, where datediff(d, updateTime, X)>=0
            // means updated on or before day X. With only edate the filter is on or before that
            // day, with only sdate on or after, and with both it is the inclusive range; with
            // neither it adds nothing.
            if (sdate==string.Empty && edate!= string.Empty)
            {
                DateTime endtime = Convert.ToDateTime(edate);
                sqlWhere += " and datediff(d, updateTime,'"+endtime.ToShortDateString()+"')>=0";
            }
            else if (sdate != string.Empty && edate == string.Empty)
            {                  
                DateTime starttime = Convert.ToDateTime(sdate);
                sqlWhere += " and datediff(d, updateTime,'" + starttime.ToShortDateString() + "')<=0";
            }
            else if (sdate != string.Empty && edate != string.Empty)
            {   
                DateTime starttime = Convert.ToDateTime(sdate);
                DateTime endtime = Convert.ToDateTime(edate);
                sqlWhere += " and (datediff(d, updateTime,'" + starttime.ToShortDateString() + "')<=0 and datediff(d,updateTime,'" + endtime.ToShortDateString() + "')>=0)";
            }

            GetData gdcount = new GetData();
            // recordCount is filled through ref, and searchType is passed so the count matches the
            // chosen search.
            gdcount.NewsSearchCount(GradeId, GateId, content, searchType, newsType, bigClassId, ref recordCount,sqlWhere);

            string currentUrl;
            // The base URL repeats the current filters without a page index, so pagination links
            // rerun the same search.
            currentUrl = "searchResult.aspx?bigclassId=" + bigClassId.ToString() + "&searchType=" + searchType
                           + "&newsType=" + newsType.ToString() + "&content=" + content + "&sdate=" + sdate + "&edate=" + edate;

            TurnOverPage(pageId, recordCount, Common.Config.pageSize, currentUrl, (System.Web.UI.WebControls.Label)this.FindControl("Pagination"));

            // Only the current page's rows are checked here, not recordCount.
            if (newsDS.Tables["table"].Rows.Count == 0)
            {
                result.Visible = true;
                result.Text = "对不起，没有找到与“" + content + "”相关的信息！";
            }
        }
    }
}
