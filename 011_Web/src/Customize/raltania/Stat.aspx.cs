/*
 * Shows per-user news statistics for one or more columns over a date range, with paging, and lets
 * the user pick columns by moving them between two list boxes. Filter state travels in the query
 * string as bigClassId, st, et, un and currentPageIndex. The search button turns the form into
 * that URL and redirects back to the same page, and the first load of that URL reads it back,
 * queries the data layer and fills the grid, the counts and the pager. The chosen column ids sit
 * as a comma-separated list in ResultValueList, which both the selector rebuild and the redirect
 * read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Web.Customize.raltania
{
    public class Stat : PageBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.TextBox txtStartDate;
        protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
        protected System.Web.UI.WebControls.TextBox txtEndDate;
        protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator2;
        protected System.Web.UI.WebControls.Button ResultClientButton;
        protected System.Web.UI.WebControls.TextBox Username;
        protected System.Web.UI.WebControls.Button Button2;
        protected System.Web.UI.WebControls.DataGrid dg;
        protected System.Web.UI.WebControls.Label showPage;
        protected System.Web.UI.WebControls.Label Showmessage;
        protected System.Web.UI.WebControls.Label user_count;
        protected System.Web.UI.WebControls.Label news_count;
        protected System.Web.UI.WebControls.Label passed_count;
        protected System.Web.UI.WebControls.ListBox SelectSourceList;
        protected System.Web.UI.WebControls.ListBox SelectDestinationList;
        protected System.Web.UI.WebControls.TextBox ResultValueList;

        protected void Page_Load(object sender, EventArgs e)
        {
            // This runs on every request, before init, so both list boxes are rebuilt from the
            // data layer even on postback. Init runs it again once ResultValueList holds the ids
            // from the URL.
            InitSelect();
            if (!IsPostBack)
            {
                init();
            }
        }

        #region 定义函数
        private void init()
        {
            this.dg.Visible = true;
            this.showPage.Visible = true;
            this.Showmessage.Visible = false;

            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet ds = new DataSet();

            // The default range is January 1 of the current year to now, used for whichever of st
            // or et is absent.
            DateTime starttime = Convert.ToDateTime(System.DateTime.Now.Year.ToString() + "-01-01");
            DateTime endtime = System.DateTime.Now;

            int _userCount = 0;
            int _newsCount = 0;
            int _passedCount = 0;

            if (StartTime != string.Empty)
            {
                starttime = Convert.ToDateTime(StartTime);
                this.txtStartDate.Text = starttime.ToString("yyyy-MM-dd");
            }
            if (EndTime != string.Empty)
            {
                endtime = Convert.ToDateTime(EndTime);
                this.txtEndDate.Text = endtime.ToString("yyyy-MM-dd");
            }

            // The id list and user name from the URL go back into the form, so a further search
            // keeps them unless the user changes them.
            ResultValueList.Text = BigClassId;
            Username.Text = UserName;

            // The three out values give the totals shown in the labels. The user count also drives
            // the pager, so paging counts user rows, not news items.
            ds = gd.GetUserNewsStatistics(currentPageIndex, Common.Config.pageSize, BigClassId, starttime, endtime, UserName,
            out _userCount, out _newsCount, out _passedCount);

            // The result counts as empty only when exactly one table comes back with no rows. The
            // pager call and binding below still run in that case.
            if (ds.Tables.Count == 1 && ds.Tables[0].Rows.Count == 0)
            {
                this.dg.Visible = false;
                this.showPage.Visible = false;
                this.Showmessage.Visible = true;
                this.Showmessage.Text = "未找到相应的记录！";
            }

            TurnOverPage(currentPageIndex, _userCount, Common.Config.pageSize, currentUrl, showPage);

            this.dg.DataSource = ds;
            this.dg.DataBind();
            news_count.Text = _newsCount.ToString();
            user_count.Text = _userCount.ToString();
            passed_count.Text = _passedCount.ToString();

            InitSelect();
        }

        private void InitSelect()
        {
            //清空原有数据
            SelectSourceList.Items.Clear();
            SelectDestinationList.Items.Clear();

            //新闻表集合的存储
            DataSet ds = new DataSet();

            //取得专栏数据
            DataAccess.GetData gd = new DataAccess.GetData();
            ds = gd.BigClass();

            DataView dv = new DataView();
            dv.Table = ds.Tables["table"];

            //绑定选择器
            dv.Sort = "name";
            dv.RowFilter = " code = 'news'"
                            + "or code = 'picNews' or code = 'scrollPicNews' or code = 'scrollFlashNews' or code = 'PicNews1' or code = 'PicNews2'";
            this.SelectSourceList.DataSource = dv;
            this.SelectSourceList.DataTextField = "name";
            this.SelectSourceList.DataValueField = "pkId";
            this.SelectSourceList.DataBind();

            //已有专栏
            if (ResultValueList.Text.Trim() != "")
            {
                // Each id is looked up on its own to get its display name, and the destination
                // list keeps the ids in the order given.
                string[] sArray = ResultValueList.Text.Trim().Split(',');
                for (int i = 0; i < sArray.Length; i++)
                {
                    DataSet ds2 = new DataSet();

                    //取得专栏数据
                    DataAccess.GetData gd2 = new DataAccess.GetData();

                    int pkid = Convert.ToInt32(sArray[i].Trim());
                    ds2 = gd2.BigClassByPkId(pkid);
                    SelectDestinationList.Items.Add(new ListItem(ds2.Tables[0].Rows[0]["name"].ToString(), sArray[i]));
                }
            }
        }
        #endregion

        #region 事件操作
        protected void Search_Click(object sender, EventArgs e)
        {
            // Only dates actually typed are copied. A blank box leaves its field empty, and init
            // then uses its default for that end of the range.
            if ((this.txtStartDate.Text.Trim() != string.Empty && this.txtEndDate.Text.Trim() == string.Empty))
            {
                DateTime starttime = Convert.ToDateTime(this.txtStartDate.Text.Trim());
                // ToShortDateString formats with the current culture, so the st and et values
                // follow the server's short date format.
                this._starttime = starttime.ToShortDateString();
            }
            else if ((this.txtStartDate.Text.Trim() == string.Empty && this.txtEndDate.Text.Trim() != string.Empty))
            {
                DateTime endtime = Convert.ToDateTime(this.txtEndDate.Text.Trim());
                this._endtime = endtime.ToShortDateString();
            }
            else if (this.txtStartDate.Text.Trim() != string.Empty && this.txtEndDate.Text.Trim() != string.Empty)
            {
                DateTime starttime = Convert.ToDateTime(this.txtStartDate.Text.Trim());
                DateTime endtime = Convert.ToDateTime(this.txtEndDate.Text.Trim());
                this._starttime = starttime.ToShortDateString();
                this._endtime = endtime.ToShortDateString();
            }

            this._username = Username.Text.Trim();
            this._username = Common.DataSecurity.FilterBadChar(_username);
            // The name is encoded twice: first as GB2312 percent escapes, then again by the
            // default UrlEncode in the redirect, which turns each '%' into '%25'. ASP.NET removes
            // the outer layer when it reads the query string, and UserName removes the GB2312
            // layer.
            string strRedirect = System.Web.HttpUtility.UrlEncode(_username,System.Text.Encoding.GetEncoding("GB2312"));

            _starttime = Common.DataSecurity.FilterSqlKeyword(_starttime);
            _endtime = Common.DataSecurity.FilterSqlKeyword(_endtime);
            // bigclassId here is the selector's text box, not the incoming query, so the redirect
            // carries whatever columns the user picked.
            Response.Redirect(PathPrefix + "Customize/raltania/Stat.aspx?bigClassId=" + this.bigclassId + "&st=" + this._starttime + "&et=" + this._endtime + "&un=" + System.Web.HttpUtility.UrlEncode(strRedirect));
        }
        #endregion

        #region 处理页面相关变量

        protected string BigClassId
        {
            get
            {
                try
                {
                    // A missing bigClassId throws on Trim and yields an empty string. Otherwise
                    // ToIdList normalises the list.
                    return ToIdList(Request.QueryString["bigClassId"].Trim());
                }
                catch
                {
                    return "";
                }

            }
        }

        /// <summary>
        /// Splits on commas, drops empty pieces and re-prints each piece as an int, so ' 12, 007,,3
        /// ' gives '12,7,3'. Any piece that is not an integer, as in '12,x', makes the whole result
        /// empty.
        /// </summary>
        private static string ToIdList(string s)
        {
            List<string> ids = new List<string>();
            foreach (string part in s.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int id;
                if (!int.TryParse(part.Trim(), out id))
                {
                    return "";
                }
                ids.Add(id.ToString());
            }
            return string.Join(",", ids.ToArray());
        }
        /// <summary>
        /// Reads the posted selector value rather than the URL; BigClassId is the URL side.
        /// </summary>
        protected string bigclassId
        {
            get
            {
                try
                {
                    return ResultValueList.Text.Trim();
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
                return Common.Config.pageSize;
            }
        }
        protected int currentPageIndex
        {
            get
            {
                try
                {
                    // A missing or non-numeric currentPageIndex falls back to page 1.
                    int currentPageIndex =
                        System.Convert.ToInt32(Request.QueryString["currentPageIndex"].ToString());
                    return currentPageIndex;

                }
                catch
                {
                    return 1;
                }
            }
        }
        private string currentUrl
        {
            get
            {

                // This is the base URL handed to the pager. It repeats the current filters so that
                // page links keep them.
                return PathPrefix + "Customize/raltania/Stat.aspx?bigClassId=" + this.bigclassId + "&st=" + StartTime + "&et=" + EndTime + "&un=" + UserName;
            }
        }

        private string EndTime
        {
            get
            {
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
        private string UserName
        {
            get
            {
                try
                {

                    // ASP.NET has already URL-decoded QueryString once, and this second decode
                    // reverses the GB2312 layer added in Search_Click.
                    string s = Request.QueryString["un"].Trim();
                    s = System.Web.HttpUtility.UrlDecode(s,System.Text.Encoding.GetEncoding("GB2312"));
                    return s;
                }
                catch
                {
                    return "";
                }

            }
        }

        /// <summary>
        /// Search_Click fills these only to build the redirect URL. They start empty on each
        /// request, since the page object is created anew.
        /// </summary>
        private string _starttime = string.Empty;
        private string _endtime = string.Empty;
        private string _username = string.Empty;
        #endregion
    }
}
