/*
 * Lists the news items published by one unit or a set of units within a date range, page by page,
 * with two totals, and exports the full list to Excel. All filter state travels in the query
 * string: Search_btn_Click turns the form fields into st, et, utype and un and redirects. Init
 * reads them back on the next first request, refills the form and binds the grid. Init queries
 * twice, once for the current page and once for every row into dss. btn_out_Click reruns Init on
 * its postback to refill dss, then renames its columns and hands it to the Excel export.
 */
using DataAccess;
using System;
using System.Data;
using Web;

namespace Web.User
{
    /// <summary>
    /// 单位统计表
    /// </summary>
    public class UnitStat : UserPageBase
    {

        /// <summary>
        /// Work values for Search_btn_Click. Page fields live for one request only, so they carry
        /// nothing between postbacks.
        /// </summary>
        private string _starttime = string.Empty;
        private string _endtime = string.Empty;
        private string _unitId = string.Empty;
        private string _utype = string.Empty;
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.TextBox txtStartDate;
        protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
        protected System.Web.UI.WebControls.TextBox txtEndDate;
        protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator2;
        protected System.Web.UI.HtmlControls.HtmlSelect DLunittype;
        protected System.Web.UI.HtmlControls.HtmlSelect DLarticlesource;
        protected System.Web.UI.WebControls.TextBox txttype;
        protected System.Web.UI.WebControls.TextBox txtsource;
        protected System.Web.UI.WebControls.Button Search_btn;
        protected System.Web.UI.WebControls.Button btn_out;
        protected System.Web.UI.HtmlControls.HtmlTable table_one;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.DataGrid dg;
        protected System.Web.UI.WebControls.Label showPage;
        protected System.Web.UI.WebControls.Label Showmessage;
        protected System.Web.UI.WebControls.Label pass_count;
        protected System.Web.UI.WebControls.Label news_count;

        #region 成员变量
        private DataAccess.GetData Gets = new DataAccess.GetData();
        /// <summary>
        /// Holds Init's unpaged result for the export handler; it is filled again on every request
        /// that runs Init.
        /// </summary>
        private System.Data.DataSet dss;
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                Init();
            }
        }

        #region 初始化
        private void Init()
        {
            this.dg.Visible = true;
            this.showPage.Visible = true;
            this.Showmessage.Visible = false;
            // UnitId 0 with type 全部 is the unfiltered case. Otherwise the heading is the unit name
            // resolved from the id list and the current type.
            if (UnitId == "0" && Utype == "全部")
            {
                Label1.Text = "所有单位";
            }
            else
            {
                Label1.Text = GetUnitName(UnitId);
            }
            dss = new System.Data.DataSet();
            DataAccess.GetData Getinfo = new DataAccess.GetData();
            System.Data.DataSet datas = new System.Data.DataSet();
            // Missing dates widen the range: start defaults to 1900-01-01 and end to the current
            // time, so with no st or et every record up to now is included.
            DateTime startdatetime = Convert.ToDateTime("1900-01-01");
            DateTime enddatetime = DateTime.Now;

            int pass;
            int newsnum;
            int sinNum;
            int sNum;

            pass = 0;
            newsnum = 0;
            sinNum = 0;
            sNum = 0;

            // Query dates are written back into the text boxes as yyyy-MM-dd so the next search
            // starts from the current filter; a date that cannot be parsed throws here.
            if (StartTime != string.Empty)
            {
                startdatetime = Convert.ToDateTime(this.StartTime);
                this.txtStartDate.Text = startdatetime.ToString("yyyy-MM-dd");
            }
            if (EndTime != string.Empty)
            {
                enddatetime = Convert.ToDateTime(this.EndTime);
                this.txtEndDate.Text = enddatetime.ToString("yyyy-MM-dd");
            }
            // The unit and type boxes are set from the query string so Search_btn_Click sees the
            // current selection.
            this.txtsource.Text = UnitId;
            this.txttype.Text = Utype;

            // The paged call fills the grid and returns the totals shown below. The second call
            // asks for page 1 with Int32.MaxValue rows, so it returns every matching row for the
            // export, and its totals are not used.
            datas = Getinfo.GetUnitsNewsList(PageIndex, Common.Config.pageSize, startdatetime, enddatetime, this.UnitId, out pass, out newsnum);
            dss = Gets.GetUnitsNewsList(1, Int32.MaxValue, startdatetime, enddatetime, UnitId, out sinNum, out sNum);
            // A single empty table hides the grid and pager and shows the not-found message.
            // Otherwise the pager is built from newsnum, the page size and currentUrl.
            if (datas.Tables.Count == 1 && datas.Tables[0].Rows.Count == 0)
            {
                dg.Visible = false;
                showPage.Visible = false;
                Showmessage.Visible = true;
                Showmessage.Text = "未找到相应的记录！";
            }
            else
            {
                TurnOverPage(this.PageIndex, newsnum, Common.Config.pageSize, this.currentUrl, this.showPage);
            }
            this.dg.DataSource = datas;
            this.dg.DataBind();
            this.pass_count.Text = pass.ToString();
            this.news_count.Text = newsnum.ToString();
        }
        #endregion

        #region 查询按钮
        /// <summary>
        /// Copies only the dates that were entered, passing them through DateTime and
        /// ToShortDateString in the current culture's format. For example, a start date alone
        /// leaves et empty, and Init later defaults the end to now.
        /// </summary>
        protected void Search_btn_Click(object sender, System.EventArgs e)
        {

            if (txtStartDate.Text.Trim() != string.Empty && txtEndDate.Text.Trim() == string.Empty)
            {
                DateTime d1 = Convert.ToDateTime(txtStartDate.Text.Trim());
                _starttime = d1.ToShortDateString();
            }
            else if (txtStartDate.Text.Trim() == string.Empty && txtEndDate.Text.Trim() != string.Empty)
            {
                DateTime d2 = Convert.ToDateTime(txtEndDate.Text.Trim());
                _endtime = d2.ToShortDateString();
            }
            else if (txtStartDate.Text.Trim() != string.Empty && txtEndDate.Text.Trim() != string.Empty)
            {

                DateTime d1 = Convert.ToDateTime(txtStartDate.Text.Trim());
                DateTime d2 = Convert.ToDateTime(txtEndDate.Text.Trim());
                _starttime = d1.ToShortDateString();
                _endtime = d2.ToShortDateString();
            }
            // Unit 0 with a specific type means all units of that type, so the id list is built
            // from the type; otherwise the entered unit id is used as it stands.
            if (txtsource.Text == "0" && txttype.Text != "全部")
            {
                _unitId = Common.BrineRia.GetUnitIds(txttype.Text.Trim());
            }
            else
            {
                _unitId = txtsource.Text.Trim();
            }
            _utype = txttype.Text.Trim();
            // The date strings pass through the keyword filter before going into the URL. The type
            // is URL-encoded as UTF-8, and the unit id is appended unchanged.
            _starttime = Common.DataSecurity.FilterSqlKeyword(_starttime);
            _endtime = Common.DataSecurity.FilterSqlKeyword(_endtime);
            // Redirecting puts the new filter into the URL, which Init, the pager links and the
            // export all read from.
            Response.Redirect(PathPrefix + "Customize/BrineRia/UnitStat.aspx?st=" + _starttime + "&et=" + _endtime + "&utype=" + System.Web.HttpUtility.UrlEncode(_utype, System.Text.Encoding.GetEncoding("utf-8")) + "&un=" + _unitId);

        }
        #endregion

        //获取地址参数(截止日期)
        private string EndTime
        {
            get
            {
                try
                {
                    // A missing et makes QueryString return null and Trim throw; the catch turns
                    // that into an empty string, which Init treats as no end date.
                    return Request.QueryString["et"].Trim();
                }
                catch
                {
                    return "";
                }
            }
        }

        //获取地址参数(开始日期)
        private string StartTime
        {
            get
            {
                try
                {
                    return Request.QueryString["st"].Trim();
                }
                catch
                {
                    return "";
                }
            }
        }

        //获取地址参数(单位类型)
        private string Utype
        {
            get
            {
                try
                {
                    // The value is URL-decoded on top of the request's own decoding; a missing
                    // utype gives 全部, the value Init checks for the unfiltered case.
                    return System.Web.HttpUtility.UrlDecode(Request.QueryString["utype"].Trim());
                }
                catch
                {
                    return "全部";
                }
            }
        }

        //获取地址参数(单位Id)
        private string UnitId
        {
            get
            {
                try
                {
                    // An empty or missing un both become 0, the all-units value.
                    string unit = Request.QueryString["un"].Trim();
                    if (unit == "")
                    {
                        return "0";
                    }
                    return unit;
                }
                catch
                {
                    return "0";
                }

            }
        }
        protected int PageSize
        {
            get { return Common.Config.pageSize; }
        }

        protected int PageIndex
        {
            get
            {
                try
                {
                    // A missing or non-numeric currentPageIndex gives page 1; other numbers,
                    // including 0 or negatives, are returned unchanged.
                    int p = Convert.ToInt32(Request.QueryString["currentPageIndex"].ToString());
                    return p;
                }
                catch
                {
                    return 1;
                }
            }
        }

        #region 返回发布文章或信息的状态：被审核通过或未被审核通过
        /// <summary>
        /// Maps the pass column to a label for the export: 0 gives 否 and any other value gives 是.
        /// </summary>
        protected string Getpass(int Id)
        {
            if (Id == 0)
            {
                return "否";
            }
            else
            {
                return "是";
            }
        }
        #endregion

        #region 显示文章标题的前16个字
        /// <summary>
        /// Titles longer than 16 characters are cut to 16 with ... appended, so a 20-character
        /// title becomes 19 characters; titles of 16 or fewer are returned whole.
        /// </summary>
        protected string GetintactTitle(string Title)
        {
            if (Title.Length > 16)
            {
                return Title.Substring(0, 16) + "...";
            }
            else
            {
                return Title;
            }
        }
        #endregion

        #region 获取单位名称
        private string GetUnitName(string Ids)
        {
            return Common.BrineRia.GetUnitName(Ids, Utype);
        }
        #endregion

        /// <summary>
        ///得到翻页功能的URL
        /// </summary>
        private string currentUrl
        {
            get
            {
                // Rebuilds the current filter URL from the query-string properties for the pager,
                // encoding the type the same way Search_btn_Click does.
                return PathPrefix + "Customize/BrineRia/UnitStat.aspx?st=" + StartTime + "&et=" + EndTime + "&utype=" + System.Web.HttpUtility.UrlEncode(Utype, System.Text.Encoding.GetEncoding("utf-8")) + "&un=" + UnitId;
            }
        }

        #region 将数据集转换为Execl表格

        /// <summary>
        /// dss is empty on a postback, so Init runs first to requery the full list; this also
        /// rebinds the grid.
        /// </summary>
        protected void btn_out_Click(object sender, EventArgs e)
        {
            Init();
            
            if (dss != null && dss.Tables.Count > 0)
            {
                // Display-named columns are added, filled row by row from the source columns, and
                // then the source columns are removed. The sheet therefore shows the new headers
                // in place of bigClassName, intactTitle, times, Author, UserName and pass, while
                // any other columns from the query stay.
                dss.Tables[0].Columns.Add("所属栏目");
                dss.Tables[0].Columns.Add("文章标题");
                dss.Tables[0].Columns.Add("发布时间");
                dss.Tables[0].Columns.Add("作者");
                dss.Tables[0].Columns.Add("审核人");
                dss.Tables[0].Columns.Add("审核通过(是否)");

                for (int i = 0; i < dss.Tables[0].Rows.Count; i++)
                {
                    dss.Tables[0].Rows[i]["所属栏目"] = dss.Tables[0].Rows[i]["bigClassName"];
                    dss.Tables[0].Rows[i]["文章标题"] = GetintactTitle(dss.Tables[0].Rows[i]["intactTitle"].ToString());
                    dss.Tables[0].Rows[i]["发布时间"] = dss.Tables[0].Rows[i]["times"];
                    dss.Tables[0].Rows[i]["作者"] = dss.Tables[0].Rows[i]["Author"];
                    dss.Tables[0].Rows[i]["审核人"] = dss.Tables[0].Rows[i]["UserName"];
                    dss.Tables[0].Rows[i]["审核通过(是否)"] = Getpass(Convert.ToInt32(dss.Tables[0].Rows[i]["pass"]));
                }
                dss.Tables[0].Columns.Remove("bigClassName");
                dss.Tables[0].Columns.Remove("intactTitle");
                dss.Tables[0].Columns.Remove("times");
                dss.Tables[0].Columns.Remove("Author");
                dss.Tables[0].Columns.Remove("UserName");
                dss.Tables[0].Columns.Remove("pass");
            }
            System.Data.DataTable dt = dss.Tables[0];
            // The file name is the heading set by Init, for example 所有单位 followed by 新闻明细表 when no
            // unit is selected.
            string fileName = Label1.Text + "新闻明细表";
            Common.BrineRia.ToExcel(dt, fileName);
        }
        #endregion
    }
}
