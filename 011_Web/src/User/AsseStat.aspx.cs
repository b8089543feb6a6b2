/*
 * Reports, per auditor, the articles they handled within a date range, with paging and an Excel
 * export. Filters travel in the query string (st, et, un, currentPageIndex). The search button
 * turns the form input into a redirect URL, and Init reads those values back on the next GET. Init
 * fills the form, queries one page for the grid and queries the full result into dss. The export
 * button calls Init again on its postback and reshapes dss into display columns before handing it
 * to BrineRia.ToExcel, so the export follows the last search in the URL rather than unsubmitted
 * form edits.
 */
using System;
using System.Web;
using System.Data;
using System.Xml.Linq;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;

using DataAccess;
using System.Web.UI.WebControls.WebParts;
using COM.Excel;
using Common;

namespace Web.User
{
    public class AsseStat : Web.User.UserPageBase
    {
        private string _starttime = string.Empty;
        private string _endtime = string.Empty;
        private string _username = string.Empty;
        /// <summary>
        /// dss and Gets are plain instance fields, not kept in ViewState, so they hold data only
        /// within the request in which Init ran.
        /// </summary>
        private DataSet dss;
        private GetData Gets;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.TextBox txtStartDate;
        protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
        protected System.Web.UI.WebControls.TextBox txtEndDate;
        protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator2;
        protected System.Web.UI.WebControls.DropDownList dp_ass;
        protected System.Web.UI.WebControls.Button btn_Search;
        protected System.Web.UI.WebControls.Button btn_out;
        protected System.Web.UI.HtmlControls.HtmlTable tab_one;
        protected System.Web.UI.WebControls.DataGrid dg;
        protected System.Web.UI.WebControls.Label showPage;
        protected System.Web.UI.WebControls.Label Showmessage;
        protected System.Web.UI.WebControls.Label unit_count;

        private string EndTime
        {
            get
            {
                // A missing "et" key makes Trim throw on null; the catch turns that into an empty
                // string, meaning no end date.
                try
                {
                    return Request.QueryString["et"].Trim();
                }
                catch
                {
                    return "";
                }
            }
        }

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

        protected int PageSize
        {
            get
            {
                return Config.pageSize;
            }
        }

        #region 当前页码

        protected int PageIndex
        {
            get
            {
                try
                {
                    // A missing or non-numeric currentPageIndex falls back to page 1; other
                    // integers, including 0, pass through unchanged.
                    int currentPage = Convert.ToInt32(Request.QueryString["currentPageIndex"].ToString());
                    return currentPage;
                }
                catch
                {
                    return 1;
                }
            }
        }

        #endregion 当前页码
        //取审核人
        private string Username
        {
            get
            {
                try
                {
                    return Request.QueryString["un"].Trim();
                }
                catch
                {
                    return "";
                }
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                Init();
            }
        }

        private void Init()
        {
            dg.Visible = true;
            showPage.Visible = true;
            this.Showmessage.Visible = false;
            dss = new DataSet();
            Gets = new GetData();
            DataAccess.GetData GetResult = new GetData();
            GetData get = new GetData();
            DataSet ds = new DataSet();
            DataSet dsuser = new DataSet();
            // Without query values the range runs from this fixed lower bound up to the current
            // moment.
            DateTime dt = Convert.ToDateTime("1900-01-01");
            DateTime dt1 = DateTime.Now;
            int iCount = 0;
            int Count = 0;

            #region 取审核人列表
            dsuser = get.GetAuditUserName();

            dp_ass.DataSource = dsuser;
            dp_ass.DataBind();
            // The 全部 entry is inserted after binding with an empty value, matching the empty
            // Username used when no auditor filter applies.
            dp_ass.Items.Insert(0, new ListItem("全部", ""));

            #endregion

            #region 设置文本框的值

            if (StartTime != string.Empty)
            {
                dt = Convert.ToDateTime(StartTime);
                txtStartDate.Text = dt.ToString("yyyy-MM-dd");
            }
            if (EndTime != string.Empty)
            {
                dt1 = Convert.ToDateTime(EndTime);
                txtEndDate.Text = dt1.ToString("yyyy-MM-dd");
            }

            if (Username == "")
            {
                dp_ass.SelectedIndex = 0;
            }
            else
            {
                // The auditor is matched by item value; with no match the list keeps its default
                // selection.
                for (int i = 0; i < dp_ass.Items.Count; ++i)
                {
                    if (dp_ass.Items[i].Value == Username)
                    {
                        dp_ass.SelectedIndex = i;
                        break;
                    }
                }
            }

            #endregion 设置文本框的值

            ds = GetResult.GetAssessorNewsStat(this.PageIndex, Config.pageSize, dt, dt1, Username, out iCount);
            // The second query repeats the same filters from page 1 with int.MaxValue as page
            // size. dss therefore receives every matching row for the export, while ds holds only
            // the current page.
            dss = Gets.GetAssessorNewsStat(1, int.MaxValue, dt, dt1, Username, out Count);

            // A single empty table hides the grid and pager and shows a message. Otherwise
            // TurnOverPage builds the pager from the total iCount and currentUrl, so the pager
            // receives the active filters.
            if (ds.Tables.Count == 1 && ds.Tables[0].Rows.Count == 0)
            {
                dg.Visible = false;
                showPage.Visible = false;
                this.Showmessage.Visible = true;
                this.Showmessage.Text = "未找到相应的记录！";
            }
            else
            {
                TurnOverPage(this.PageIndex, iCount, Common.Config.pageSize, currentUrl, showPage);
            }

            dg.DataSource = ds;
            dg.DataBind();
            this.unit_count.Text = iCount.ToString();

        }

        #region 开始搜索
        protected void btn_Search_Click(object sender, EventArgs e)
        {

            #region 判断时间
            // Only the filled boxes are parsed, and ToShortDateString formats in the server's
            // current culture. With both boxes empty, both fields stay empty and Init uses its
            // default range.
            if (this.txtStartDate.Text.Trim() != string.Empty && this.txtEndDate.Text.Trim() == string.Empty)
            {
                DateTime dt = Convert.ToDateTime(this.txtStartDate.Text.Trim());
                _starttime = dt.ToShortDateString();
            }
            else if (this.txtStartDate.Text.Trim() == string.Empty && this.txtEndDate.Text.Trim() != string.Empty)
            {
                DateTime dt = Convert.ToDateTime(this.txtEndDate.Text.Trim());
                _endtime = dt.ToShortDateString();
            }
            else if (this.txtStartDate.Text.Trim() != string.Empty && this.txtEndDate.Text.Trim() != string.Empty)
            {
                DateTime dt = Convert.ToDateTime(this.txtStartDate.Text.Trim());
                DateTime dt1 = Convert.ToDateTime(this.txtEndDate.Text.Trim());
                _starttime = dt.ToShortDateString();
                _endtime = dt1.ToShortDateString();
            }
            #endregion 判断时间

            // The inserted all entry has an empty value, so choosing it also reaches the else
            // branch and gives an empty _username.
            if (dp_ass.SelectedItem.Value.Trim() == "全部")
            {
                _username = "";
            }
            else
            {
                _username = dp_ass.SelectedItem.Value.Trim();
            }

            _username = DataSecurity.FilterBadChar(_username);
            _starttime = DataSecurity.FilterSqlKeyword(_starttime);
            _endtime = DataSecurity.FilterSqlKeyword(_endtime);

            // The redirect carries no currentPageIndex, so every new search starts at page 1. Only
            // the user name is URL-encoded, as UTF-8.
            Response.Redirect(PathPrefix + "Customize/BrineRia/AsseStat.aspx?" + "st=" + _starttime + "&et=" + _endtime + "&un=" + HttpUtility.UrlEncode(_username, System.Text.Encoding.GetEncoding("utf-8")));

        }

        #endregion 开始搜索

        protected void btn_out_Click(object sender, EventArgs e)
        {
            // On a postback Page_Load skips Init, so it is called here to reload dss from the
            // current query string.
            Init();
            if (dss != null && dss.Tables.Count > 0)
            {
                // Six display columns are added, filled row by row from the source columns, and
                // the source columns are removed afterwards. The copy must therefore finish before
                // any Remove.
                dss.Tables[0].Columns.Add("所属栏目");
                dss.Tables[0].Columns.Add("文章标题");
                dss.Tables[0].Columns.Add("发布时间");
                dss.Tables[0].Columns.Add("作者");
                dss.Tables[0].Columns.Add("作者单位");
                dss.Tables[0].Columns.Add("审核通过(是/否)");
                

                for (int i = 0; i < dss.Tables[0].Rows.Count; ++i)
                {
                    dss.Tables[0].Rows[i]["所属栏目"] = dss.Tables[0].Rows[i]["bigClassName"];
                    dss.Tables[0].Rows[i]["文章标题"] = GetintactTitle(dss.Tables[0].Rows[i]["intactTitle"].ToString());
                    dss.Tables[0].Rows[i]["发布时间"] = dss.Tables[0].Rows[i]["times"];
                    dss.Tables[0].Rows[i]["作者"] = dss.Tables[0].Rows[i]["Author"];
                    dss.Tables[0].Rows[i]["作者单位"] = GetUnitName(dss.Tables[0].Rows[i]["UnitId"].ToString());
                    // A pass value of 0 becomes 否 and any other number becomes 是, via Getpass.
                    dss.Tables[0].Rows[i]["审核通过(是/否)"] =  Getpass(Convert.ToInt32(dss.Tables[0].Rows[i]["pass"]));

                }

                dss.Tables[0].Columns.Remove("bigClassName");
                dss.Tables[0].Columns.Remove("intactTitle");
                dss.Tables[0].Columns.Remove("times");
                dss.Tables[0].Columns.Remove("Author");
                dss.Tables[0].Columns.Remove("UnitId");
                dss.Tables[0].Columns.Remove("pass");

            }

            System.Data.DataTable dt = dss.Tables[0];
            BrineRia.ToExcel(dt, "教育局科室审核人发文统计");
        }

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

        protected string GetintactTitle(string Title)
        {
            // Titles longer than 16 characters are cut to their first 16 plus "...". A
            // 20-character title becomes 19 characters, and one of exactly 16 stays as is.
            if (Title.Length > 16)
            {
                return Title.Substring(0, 16) + "...";
            }
            else
            {
                return Title;
            }
        }

        protected string GetUnitName(string Ids)
        {
            // Delegates the unit lookup to BrineRia with an empty second argument.
            return BrineRia.GetUnitName(Ids, "");
        }

        private string currentUrl
        {
            get
            {

                // Rebuilds the search redirect's URL from the current query values, without a page
                // index, so the pager is given the same filters.
                return PathPrefix + "Customize/BrineRia/AsseStat.aspx?" + "st=" + StartTime + "&et=" + EndTime + "&un=" + HttpUtility.UrlEncode(Username, System.Text.Encoding.GetEncoding("utf-8"));

            }
        }
    }
}
