/*
 * Shows contribution counts per unit for a chosen year or month, with a year box, a month list and
 * a query button. On first load it reads the settings and takes the period from the statTime
 * request value, or the current date, and the page from currentPageIndex. init then fills the
 * controls, fetches stats for that date range and binds them with a pager whose links carry
 * statTime. The query button binds nothing itself: it checks the year, builds a date that encodes
 * whole year versus month, and redirects to the same page with that statTime, so the next GET load
 * shows the result.
 */
namespace Web.Module
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Common;
    using DataAccess;

    public class contributeStat : ModuleBase
    {
        protected TextBox txtYear;
        protected DropDownList ddlMonth;
        protected Button btnQuery;
        protected System.Web.UI.WebControls.Label lblInfo;
        protected Repeater newsRepeater;
        protected Label lblPage;
        protected TextBox itemParameters;
        protected string contributeStatCss;
        protected string nsyName;
        protected string Width;
        protected int num;
        protected int CurrentPage;
        protected int PageSize;
        protected int layoutTemplateId;
        protected int bigClassPkId;
        protected int contributeSortType;
        protected string menuId;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, before the postback check, so the month list exists both when
            // init selects a value and when the button handler reads it.
            this.BindMonth();
            if (!this.Page.IsPostBack)
            {
                this.getAparams();
                this.init(this.statTime, this.currentPageIndex);
            }
        }

        private void BindMonth()
        {
            for (int i = 1; i <= 12; i++)
            {
                ListItem item = new ListItem();
                item.Text = i.ToString();
                item.Value = i.ToString();
                this.ddlMonth.Items.Add(item);
            }
            // The entry at index 0 with value "0" stands for the whole year; init and
            // btnQuery_Click both test for this value.
            this.ddlMonth.Items.Insert(0, new ListItem("--全年--", "0"));
        }

        /// <summary>
        /// Reads the display name and, from column index 7, the style of the big-class row found by
        /// bigClassPkId; it throws if no row comes back.
        /// </summary>
        private void GetCssName()
        {
            DataSet set = new GetData().BigClassByPkId(this.bigClassPkId);
            this.nsyName = set.Tables[0].Rows[0]["name"].ToString();
            this.contributeStatCss = set.Tables[0].Rows[0][7].ToString();
        }

        private void getAparams()
        {
            Hashtable getAparamsBase = base.getAparamsBase(this.itemParameters.Text.Trim());
            this.Width = getAparamsBase["width"].ToString();
            if (this.Width != "auto")
            {
                this.Width = this.Width + "px";
            }
            this.bigClassPkId = Convert.ToInt32(getAparamsBase["bigClassId"]);
            this.num = Convert.ToInt32(getAparamsBase["recorderNum"]);
            this.layoutTemplateId = Convert.ToInt32(getAparamsBase["layoutTemplateId"]);
            this.CurrentPage = Convert.ToInt32(getAparamsBase["currentPage"].ToString());
            this.PageSize = Convert.ToInt32(getAparamsBase["pageSize"].ToString());
            this.contributeSortType = Convert.ToInt32(getAparamsBase["contributeSortType"]);
            this.nsyName = getAparamsBase["name"].ToString();
            this.contributeStatCss = getAparamsBase["cssname"].ToString();
            this.menuId = getAparamsBase["menuId"].ToString();
        }

        private void init(DateTime statTime, int pageIndex)
        {
            DateTime startTime;
            DateTime endTime;
            // The day of statTime carries the period choice. btnQuery_Click builds day 1 for a
            // whole year and day 2 for a single month, so "2024-01-01" selects all of 2024 and
            // "2024-03-02" selects March 2024.
            if (statTime.Day.ToString() == "1")
            {
                this.ddlMonth.SelectedValue = "0";
            }
            else
            {
                this.ddlMonth.SelectedValue = statTime.Month.ToString();
            }
            this.txtYear.Text = statTime.Year.ToString();
            if (this.ddlMonth.SelectedValue == "0")
            {
                // Bounds are built as text and parsed back; for the year 2024 they are 2024-1-1 to
                // 2024-12-31.
                startTime = Convert.ToDateTime(statTime.Year.ToString() + "-1-1");
                endTime = Convert.ToDateTime(statTime.Year.ToString() + "-12-31");
            }
            else
            {
                startTime = Convert.ToDateTime(statTime.Year.ToString() + "-" + statTime.Month.ToString() + "-1");
                // DaysInMonth gives the last day, so February 2024 ends on 2024-2-29.
                endTime = Convert.ToDateTime(statTime.Year.ToString() + "-" + statTime.Month.ToString() + "-" + DateTime.DaysInMonth(statTime.Year, statTime.Month).ToString());
            }
            TimeSpan span = new TimeSpan(1, 0, 0, 0, 0);
            // Moving the end one day forward makes the range end on the day after the last day;
            // March 2024 becomes 2024-03-01 to 2024-04-01.
            endTime += span;
            GetData data = new GetData();
            DataSet set = new DataSet();
            int total = 0;
            int size = 0;
            if (this.PageSize == 0)
            {
                size = this.num;
            }
            else
            {
                size = this.PageSize;
            }
            // Dates go to the query as yyyy-MM-dd strings; total receives the row count over all
            // pages.
            set = data.GetContributeStat(startTime.ToString("yyyy-MM-dd"), endTime.ToString("yyyy-MM-dd"), pageIndex, size, ref total, this.contributeSortType);
            DataView view = new DataView();
            view.Table = set.Tables["table"];
            view.Table.Columns.Add("newHref");
            // With no rows, the message reports no contributions for the period and both the pager
            // and the repeater are hidden.
            if (total == 0)
            {
                if (this.ddlMonth.SelectedValue == "0")
                {
                    this.lblInfo.Text = statTime.ToString("yyyy年") + "全年无投稿记录";
                }
                else
                {
                    this.lblInfo.Text = statTime.ToString("yyyy年MM月") + "无投稿记录";
                }
                this.lblPage.Visible = false;
                this.newsRepeater.Visible = false;
            }
            else
            {
                if (this.ddlMonth.SelectedValue == "0")
                {
                    this.lblInfo.Text = statTime.ToString("yyyy年") + "全年各单位投稿情况统计";
                }
                else
                {
                    this.lblInfo.Text = statTime.ToString("yyyy年MM月") + "各单位投稿情况统计";
                }
                // Set visible again because an empty result hides it.
                this.lblPage.Visible = true;
                foreach (DataRowView rowView in view)
                {
                    rowView.Row["newHref"] = "<a class=\"nsy-contributeTopUser\" target=\"_blank\" href=\"" + base.PathPrefix + "moreInfo.aspx?menuId=" + this.menuId + "&unitId=" + rowView.Row["userId"].ToString() + "\" >" + HttpUtility.HtmlEncode(rowView.Row["fullName"].ToString()) + "</a>";
                }
                this.newsRepeater.DataSource = view;
                this.newsRepeater.DataBind();
                // Pager links keep the period by adding statTime to the base URL, so moving
                // between pages stays in the same year or month.
                base.TurnOverPage(pageIndex, total, size, this.url + "&statTime=" + statTime.ToString("yyyy-MM-dd"), this.lblPage);
            }
        }

        protected void btnQuery_Click(object sender, EventArgs e)
        {
            if (this.Page.IsPostBack)
            {
                // The year is compared as text with "1900". A lower value shows an alert and
                // reloads the current URL, which is escaped for the script string.
                if (this.txtYear.Text.CompareTo("1900") < 0)
                {
                    this.Response.Write("<script>alert('年份输入错误，有效值从1900-2900！');location.href='" + HttpUtility.JavaScriptStringEncode(this.Request.Url.ToString()) + "'</script>");
                }
                else
                {
                    DateTime time;
                    try
                    {
                        // A whole year becomes 1 January and a month becomes the 2nd of that
                        // month; init reads that day back to restore the choice. Text that cannot
                        // form a date lands in the catch, which shows an alert instead of
                        // redirecting.
                        if (this.ddlMonth.SelectedValue.ToString() == "0")
                        {
                            time = Convert.ToDateTime(this.txtYear.Text.Trim() + "-1-1");
                        }
                        else
                        {
                            time = Convert.ToDateTime(this.txtYear.Text.Trim() + "-" + this.ddlMonth.SelectedValue.ToString() + "-2");
                        }
                    }
                    catch
                    {
                        base.alert("输入的年份有误，请检查！");
                        return;
                    }
                    // Settings and the big-class name and style are refreshed. The browser is then
                    // sent to the same page with the new statTime, where a fresh GET load runs
                    // init.
                    this.getAparams();
                    this.GetCssName();
                    this.Response.Redirect(this.url + "&statTime=" + time.ToString("yyyy-MM-dd"));
                }
            }
        }

        /// <summary>
        /// Base URL for the query and the pager. With a query string, everything from the first
        /// "&amp;" is dropped, so "stat.aspx?pkId=5&amp;statTime=2024-03-02&amp;currentPageIndex=2"
        /// becomes "stat.aspx?pkId=5". Without one, pkId from GetPkId is added so that later
        /// "&amp;" parameters follow a "?".
        /// </summary>
        private string url
        {
            get
            {
                int index = this.Request.Url.ToString().IndexOf("?");
                if (index != -1)
                {
                    index = this.Request.Url.ToString().IndexOf("&");
                    if (index != -1)
                    {
                        return this.Request.Url.ToString().Substring(0, index);
                    }
                    return this.Request.Url.ToString();
                }
                return (this.Request.Url.ToString() + "?pkId=" + this.GetPkId().ToString());
            }
        }

        /// <summary>
        /// Returns the pkId of the first menu with modeId 1 among those fetched with parent 0 and
        /// grade int.MaxValue, or 0 if there is none.
        /// </summary>
        protected int GetPkId()
        {
            int num = 0;
            DataSet set = new DataSet();
            set = new GetData().MenuByParentIdAndGradeId(0, 0x7fffffff);
            if (set.Tables["table"].Rows.Count != 0)
            {
                DataView view = new DataView();
                view.Table = set.Tables["table"];
                view.RowFilter = "modeId='1'";
                // This checks the unfiltered table, so when rows exist but none has modeId 1, the
                // loop runs zero times and num stays 0.
                if (view.Table.Rows.Count != 0)
                {
                    foreach (DataRowView rowView in view)
                    {
                        num = Convert.ToInt32(rowView["pkId"]);
                        break;
                    }
                    return num;
                }
                return 0;
            }
            return 0;
        }

        /// <summary>
        /// A missing or unparsable statTime falls back to the current date and time.
        /// </summary>
        private DateTime statTime
        {
            get
            {
                try
                {
                    return Convert.ToDateTime(this.Request.Params["statTime"].ToString());
                }
                catch
                {
                    return DateTime.Now;
                }
            }
        }

        /// <summary>
        /// A missing or non-numeric currentPageIndex falls back to page 1.
        /// </summary>
        protected int currentPageIndex
        {
            get
            {
                try
                {
                    return Convert.ToInt32(this.Request.QueryString["currentPageIndex"].ToString());
                }
                catch
                {
                    return 1;
                }
            }
        }
    }
}
