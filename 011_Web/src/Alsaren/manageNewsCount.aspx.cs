/*
 * Shows an admin report of news counts that can be re-sorted by column and exported as an .xls
 * download. On the first request init fills the column and grade lists and a default date range,
 * then QueryDataBind runs for the selected mode. Mode "1" calls NewsCount with every filter and
 * shows per-user columns, while mode "2" calls NewsCountBybigclass with the dates alone and shows
 * per-column totals; gvBoundField rebuilds the grid's columns to match. Each query stores its
 * table in ViewState "gvResult", which gvResult_Sorting reorders without querying again. The
 * export renders gvResult straight into the response.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataAccess;
using System.Data;
using System.Data.SqlClient;

namespace Web.Alsaren
{
    public class manageNewsCount : AdminPageBase
    {
        #region 控件
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel UpdatePanel1;
        protected HtmlInputText txtBegintime;
        protected HtmlInputText txtEndtime;
        protected HtmlInputCheckBox ckbBigclass;
        protected DropDownList ddlbigclass;
        protected DropDownList ddlPassed;
        protected DropDownList ddlGrade;
        protected DropDownList ddlMode;
        protected Button btnQuery;
        protected Button btnExp;
        protected GridView gvResult;
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            //判断登录
            authorizationAdmin();
            if (!IsPostBack)
            {
                // init must run first, since QueryDataBind reads the lists and date boxes it
                // fills.
                init();
                QueryDataBind(ddlMode.SelectedValue);
            }
        }

        protected void init()
        {
            //栏目统计
            string sSql = "select  N.bigclassId, B.name+' ('+convert(varchar, count(N.pkId))+' 篇)' name from news N "
                               + " join bigclass B on N.bigclassId=B.pkId group by N.bigclassId, B.name order by bigclassId";

            DataSet dssl = new GetData().FillDataSet( sSql, CommandType.Text, null);
            ddlbigclass.DataSource = dssl.Tables[0];
            ddlbigclass.DataBind();
            // The "<全部>" entry with value 0 is inserted after DataBind so the binding does not
            // replace it; the grade list gets the same entry.
            ddlbigclass.Items.Insert(0, new ListItem("<全部>", "0"));

            //年级
            DataSet dsds = new GetData().Grade();
            ddlGrade.DataSource = dsds.Tables[0];
            ddlGrade.DataBind();
            ddlGrade.Items.Insert(0, new ListItem("<全部>", "0"));

            //日期
            txtBegintime.Value = DateTime.Today.ToString("yyyy/01/01");
            txtEndtime.Value = DateTime.Today.ToString("yyyy/MM/dd");
        }

        //按钮事件
        protected void Btn_Click(object sender, EventArgs e)
        {
            switch (((Button)sender).ID)
            {
                //查询
                case "btnQuery":
                    QueryDataBind(ddlMode.SelectedValue);
                    break;
                //导出excel
                case "btnExp":
                    // The yyyyMMddHHmmss timestamp gives each export its own file name.
                    string filename = "用户发文统计" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xls";
                    GridViewToExcel(gvResult,"application/ms-excel",filename);
                    break;
            }
        }
        /// <summary>
        /// 栏目查询
        /// </summary>
        protected void QueryDataBind(string mode)
        {
            string beginTime, endTime;            
            // The "<全部>" entry gives 0 here.
            int gradeId = Convert.ToInt32(ddlGrade.SelectedValue);            

            DateTime BeginTime;
            if (DateTime.TryParse(txtBegintime.Value, out BeginTime))
            {
                // Any text DateTime.TryParse accepts is normalised to yyyy/MM/dd; rejected text is
                // sent as an empty string.
                beginTime = BeginTime.ToString("yyyy/MM/dd");
            }
            else
            {
                beginTime = "";
            }

            DateTime EndTime;
            if (DateTime.TryParse(txtEndtime.Value, out EndTime))
            {
                // The end date is sent one day later, so an end of day 10 goes out as day 11,
                // formatted the same way as the start.
                endTime = EndTime.AddDays(1).ToString("yyyy/MM/dd");
            }
            else
            {
                endTime = "";
            }

            int isallRange = ckbBigclass.Checked ? 1 : 0;

            int bigclassId = Convert.ToInt32(ddlbigclass.SelectedValue);
            int isPassed = Convert.ToInt32(ddlPassed.SelectedValue);

             DataSet ds = new DataSet();
             DataView dv = new DataView();
            
             // A mode other than "1" or "2" binds nothing and leaves the previous grid and
             // ViewState table in place.
             switch(mode){
                 case "1":
                     ds = new GetData().NewsCount(gradeId, beginTime, endTime, isallRange, bigclassId, isPassed);
                     dv.Table = ds.Tables["table"];
                     // Keeping the table in view state lets sorting reorder it on a later postback
                     // without running the query again.
                     ViewState["gvResult"] = ds.Tables["table"];
                     gvBoundField(dv, "1");
                     break;
                 case "2":
                     ds = new GetData().NewsCountBybigclass( beginTime, endTime);
                     dv.Table = ds.Tables["table"];
                     ViewState["gvResult"] = ds.Tables["table"];
                     gvBoundField(dv, "2");
                     break;
             }
        }

        /// <summary>
        /// 新闻模块
        /// </summary>
        private void gvBoundField(DataView dv,string mode)
        {
            
             // DataSource is set first, the columns are rebuilt for the mode, and DataBind runs
             // last once the columns match.
             gvResult.DataSource = dv;

             BoundField dept = new BoundField();
             BoundField username = new BoundField();
             BoundField fullname = new BoundField();
             BoundField name = new BoundField();
             BoundField fbcount = new BoundField();
             BoundField passedcount = new BoundField();
             BoundField clicksum = new BoundField();

             if (mode == "1")
             {
                 dept.HeaderText = "部门";
                 dept.DataField = "deptname";
                 dept.SortExpression = "deptname";

                 username.HeaderText = "用户账号";
                 username.DataField = "username";
                 username.SortExpression = "username";

                 fullname.HeaderText = "用户名称";
                 fullname.DataField = "fullname";
                 fullname.SortExpression = "fullname";

                 name.HeaderText = "栏目";
                 name.DataField = "name";
                 name.SortExpression = "name";

                 fbcount.HeaderText = "发文数";
                 fbcount.DataField = "fbcount";
                 fbcount.SortExpression = "fbcount";

                 passedcount.HeaderText = "审核通过数";
                 passedcount.DataField = "passedcount";
                 passedcount.SortExpression = "passedcount";

                 clicksum.HeaderText = "总点击量";
                 clicksum.DataField = "clicksum";
                 clicksum.SortExpression = "clicksum";

                 // Clearing first keeps columns from the previous mode from stacking up when the
                 // mode changes.
                 gvResult.Columns.Clear();
                 gvResult.Columns.Add(dept);
                 gvResult.Columns.Add(username);
                 gvResult.Columns.Add(fullname);
                 gvResult.Columns.Add(name);
                 gvResult.Columns.Add(fbcount);
                 gvResult.Columns.Add(passedcount);
                 gvResult.Columns.Add(clicksum);
             }
             else
             {
                 // Mode "2" reuses the name, count and click fields and leaves the dept, username
                 // and fullname fields unused.
                 name.HeaderText = "栏目";
                 name.DataField = "name";
                 name.SortExpression = "name";

                 fbcount.HeaderText = "发文数";
                 fbcount.DataField = "fbcount";
                 fbcount.SortExpression = "fbcount";

                 passedcount.HeaderText = "审核通过数";
                 passedcount.DataField = "passedcount";
                 passedcount.SortExpression = "passedcount";

                 clicksum.HeaderText = "总点击量";
                 clicksum.DataField = "clicksum";
                 clicksum.SortExpression = "clicksum";

                 gvResult.Columns.Clear();
                 gvResult.Columns.Add(name);
                 gvResult.Columns.Add(fbcount);
                 gvResult.Columns.Add(passedcount);
                 gvResult.Columns.Add(clicksum);
             }
             gvResult.DataBind();

        }


        /// <summary>
        /// 栏目查询
        /// </summary>
        protected void QueryDataBind_old()
        {
            // Unlike QueryDataBind, this passes the date boxes' text as typed, with no normalising
            // and no extra day on the end date, and binds without rebuilding the columns.
            string beginTime, endTime;            
            int gradeId = Convert.ToInt32(ddlGrade.SelectedValue);            

            DateTime BeginTime;
            if (DateTime.TryParse(txtBegintime.Value, out BeginTime))
            {
                beginTime = txtBegintime.Value;
            }
            else
            {
                beginTime = "";
            }

            DateTime EndTime;
            if (DateTime.TryParse(txtEndtime.Value, out EndTime))
            {
                endTime = txtEndtime.Value;
            }
            else
            {
                endTime = "";
            }

            int isallRange = ckbBigclass.Checked ? 1 : 0;

            int bigclassId = Convert.ToInt32(ddlbigclass.SelectedValue);
            int isPassed = Convert.ToInt32(ddlPassed.SelectedValue);

            DataSet ds = new GetData().NewsCount(gradeId, beginTime, endTime, isallRange, bigclassId, isPassed);
            DataView dv = new DataView();
            dv.Table = ds.Tables["table"];
            ViewState["gvResult"] = ds.Tables["table"];
            gvResult.DataSource = dv;
            gvResult.DataBind();
        }

        #region 导出EXCEL
        public static void GridViewToExcel(Control ctrl, string FileType, string FileName)
        {
            // Encoding.Default is the server's system ANSI code page, while the file name in the
            // header is URL-encoded as UTF-8.
            System.Web.HttpContext.Current.Response.ContentEncoding = System.Text.Encoding.Default;//设置输出流为简体中文
            System.Web.HttpContext.Current.Response.HeaderEncoding = System.Text.Encoding.Default;
            System.Web.HttpContext.Current.Response.AppendHeader("Content-Disposition", "attachment;filename=" + System.Web.HttpUtility.UrlEncode(FileName, System.Text.Encoding.UTF8).ToString());
            System.Web.HttpContext.Current.Response.ContentType = FileType;

            ctrl.Page.EnableViewState = false;

            var swHTML = new System.IO.StringWriter();
            var htwHTML = new System.Web.UI.HtmlTextWriter(swHTML);
            // The control is rendered to HTML text and written as the whole body, so the .xls file
            // holds the grid's HTML markup.
            ctrl.RenderControl(htwHTML);
            System.Web.HttpContext.Current.Response.Write(swHTML.ToString());
            // Response.End stops the request here so the rest of the page is not appended to the
            // download.
            System.Web.HttpContext.Current.Response.End();
        }
        #endregion

        #region 用来解决控制器范围错误problem on server form and any form rendering controls。
        /// <summary>
        /// Leaving this empty stops the base check from throwing when GridViewToExcel renders
        /// gvResult on its own, outside the form.
        /// </summary>
        public override void VerifyRenderingInServerForm(Control control)
        {
            /* Confirms that an HtmlForm control is rendered for the specified ASP.NET server control at run time. */
        }
        #endregion

        protected void gvResult_Sorting(object sender, GridViewSortEventArgs e)
        {

            // This is the table saved by the last query; sorting keeps the current columns and
            // only reorders rows.
            DataTable dataTable = (DataTable)ViewState["gvResult"];

            DataView dataView = new DataView();
            dataView.Table = dataTable;

            // One direction toggle serves the whole grid, not each column: a sort by fbcount gives
            // asc, then a click on clicksum gives desc.
            if (ViewState["sortDirection"] == null || ViewState["sortDirection"].ToString()=="" || ViewState["sortDirection"].ToString()=="desc")
            {
                ViewState["sortDirection"] = "asc";
            }
            else
            {

                ViewState["sortDirection"] = "desc";
            }

            // The sort string joins the field and direction, e.g. "fbcount asc".
            dataView.Sort = e.SortExpression + " " + ViewState["sortDirection"].ToString();
            gvResult.DataSource = dataView;
            gvResult.DataBind();

        }


        protected void ddlMode_TextChanged(object sender, EventArgs e)
        {
            // The checkbox is only enabled for mode 1, whose query reads it, with the column and
            // pass filters; mode 2's query reads none of them.
            if (ddlMode.SelectedValue == "2")
            {
                // ckbBigclass is an HTML input control and so uses Disabled, while the lists are
                // web controls that use Enabled.
                ckbBigclass.Disabled = true;
                ddlbigclass.Enabled = false;
                ddlPassed.Enabled = false;
            }
            else
            {
                ckbBigclass.Disabled = false;
                ddlbigclass.Enabled = true;
                ddlPassed.Enabled = true;
            }
        }
    }
}
