/*
 * Shows per-user news statistics for a date range, a chosen set of big classes and an optional
 * user name, as a paged grid with three totals. All filters travel in the query string.
 * Search_Click reads the form, filters the values and redirects to this same page. init then reads
 * them back through the read-only properties, queries GetUserNewsStatistics and renders the grid,
 * counters and pager. InitSelect rebuilds both list boxes on every request from the
 * comma-separated ids in ResultValueList, so that text box is the state shared by the lists, the
 * query and the redirect.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.Sql;
using System.Data.SqlClient;

namespace Web.Customize.syretec
{
    public class Stat : PageBase
    {
       
        //开始日期
        private string _starttime=string.Empty;
      
        //结束日期
        private string _endtime=string.Empty;

        //查询的用户名
        private string _username=string.Empty;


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


        protected void Page_Load(object sender, System.EventArgs e)
        {

            // Runs on every request, including postbacks, so the list boxes are rebuilt from
            // whatever ResultValueList holds before any click handler reads bigclassId. On a first
            // load this call comes before init fills ResultValueList from the query string, which
            // is why init calls it again at the end.
            InitSelect();
            if (!IsPostBack)
            {
                init();
            }

        }

        private void init()
        {
            dg.Visible = true;
            showPage.Visible = true;
            Showmessage.Visible = false;
            DataAccess.GetData getData = new DataAccess.GetData();
            DataSet ds = new DataSet();
            //开始日期
            DateTime startTime = Convert.ToDateTime(DateTime.Now.Month.ToString() + "-01");  
            //结束日期
            DateTime endTime = DateTime.Now;
            //用户总数
            int userCount = 0;
            //信息总数
            int newsCount = 0;
            //审核通过信息总数
            int passtCount = 0;

            // Without st the start stays at the current month number followed by "-01", read by
            // Convert.ToDateTime under the server culture. Without et the end is the current
            // moment.
            if (this.StartTime != string.Empty)
            {
                //如果日期不为空，将string类型时间转换为datetime类型时间
                startTime = Convert.ToDateTime(this.StartTime);
                // Echoes the effective filter back into the box, so a later search resubmits it.
                txtStartDate.Text = startTime.ToString("yyyy-MM-dd");
            }
            if (this.EndTime != string.Empty)
            {
                //如果日期不为空，将string类型时间转换为datetime类型时间
                endTime = Convert.ToDateTime(this.EndTime);
                txtEndDate.Text = endTime.ToString("yyyy-MM-dd");
            }
            // Copies the validated query-string ids into ResultValueList. BigClassId returns ""
            // when any part is non-numeric, so the closing InitSelect only sees integer ids here.
            this.ResultValueList.Text = BigClassId;
            this.Username.Text = this.UserName;
            // userCount both fills user_count and is the record count given to the pager, so
            // paging runs over user rows, not news items.
            ds = getData.GetUserNewsStatistics(currentPageIndex, Common.Config.pageSize, BigClassId, startTime, endTime, this.UserName, out userCount, out newsCount, out passtCount);
            // Counts as empty only when exactly one table with no rows comes back. The pager is
            // still built and the grid still bound below, just hidden.
            if (ds.Tables.Count == 1 && ds.Tables[0].Rows.Count == 0)
            {

                dg.Visible = false;
                showPage.Visible = false;
                Showmessage.Visible = true;
                Showmessage.Text = "未找到相应的记录！";
            }
            // currentUrl carries all filters, and the pager appends &currentPageIndex=n to it, so
            // page links keep the search.
            this.TurnOverPage(currentPageIndex, userCount, Common.Config.pageSize, currentUrl, showPage);
            

            dg.DataSource = ds;
            dg.DataBind();
            this.news_count.Text = newsCount.ToString();
            this.user_count.Text = userCount.ToString();
            this.passed_count.Text = passtCount.ToString();
            // Second call, now that ResultValueList holds the ids, so the destination list shows
            // the selected classes.
            InitSelect();
        }


        #region 搜索


        //默认选择
        private void InitSelect()
        {      
          

                // Both lists are cleared first because this runs twice on a first load and again
                // on every postback. Without the clear, items would be appended repeatedly.
                this.SelectSourceList.Items.Clear();
                this.SelectDestinationList.Items.Clear();
                DataSet ds = new DataSet();
                DataAccess.GetData getData = new DataAccess.GetData();
                ds = getData.BigClass();
                DataView dv = new DataView();
                dv.Table = ds.Tables["table"];
                dv.Sort = "name";
                // Only big classes whose code is one of these six values are offered, sorted by
                // name.
                dv.RowFilter = " code = 'news'or code = 'picNews' or code = 'scrollPicNews' or code = 'scrollFlashNews' or code = 'PicNews1' or code = 'PicNews2'";
                this.SelectSourceList.DataSource = dv;
                this.SelectSourceList.DataTextField = "name";
                this.SelectSourceList.DataValueField = "pkId";
                this.SelectSourceList.DataBind();

                if (this.ResultValueList.Text.Trim() != "")
                {
                    // Each comma-separated id must be an integer that BigClassByPkId finds. A
                    // non-numeric part makes Convert.ToInt32 throw, and an unknown id leaves
                    // Rows[0] out of range.
                    string[] bigClassList = this.ResultValueList.Text.Trim().Split(',');
                    for (int i = 0; i < bigClassList.Length; i++)
                    {
                        DataSet bigClassNewDS = new DataSet();
                        DataAccess.GetData getBigClassNewData = new DataAccess.GetData();
                        int bigClassId = Convert.ToInt32(bigClassList[i].Trim());
                        bigClassNewDS = getBigClassNewData.BigClassByPkId(bigClassId);
                        // The text is the class name from the first returned row, and the value
                        // keeps the id string as written, so the list and ResultValueList stay in
                        // step.
                        this.SelectDestinationList.Items.Add(new ListItem(bigClassNewDS.Tables[0].Rows[0]["name"].ToString(), bigClassList[i]));
                    }

                }

            

        }
        protected void Search_Click(object sender, System.EventArgs e)
        {
            // Only a non-empty box sets its field. A blank box leaves the field empty, which init
            // reads as "use the default".
            if (this.txtStartDate.Text.Trim() != string.Empty && this.txtEndDate.Text.Trim() == string.Empty)
            {
                DateTime sTime = Convert.ToDateTime(this.txtStartDate.Text.Trim());
                // ToShortDateString formats in the server culture, and init parses the value back
                // with Convert.ToDateTime, so both sides rely on the same culture.
                this._starttime = sTime.ToShortDateString();
            }
            else if (this.txtStartDate.Text.Trim() == string.Empty && this.txtEndDate.Text.Trim() != string.Empty)
            {

                DateTime eTime = Convert.ToDateTime(this.txtEndDate.Text.Trim());
                this._endtime = eTime.ToShortDateString();

            }
            else if (this.txtStartDate.Text.Trim() != string.Empty && this.txtEndDate.Text.Trim() != string.Empty)
            {
                DateTime sTime = Convert.ToDateTime(this.txtStartDate.Text.Trim());
                DateTime eTime = Convert.ToDateTime(this.txtEndDate.Text.Trim());
                this._starttime = sTime.ToShortDateString();
                this._endtime = eTime.ToShortDateString();
            }
            this._username = Username.Text.Trim();
            
            //过滤非法关键字
            this._username = Common.DataSecurity.FilterBadChar(this._username);
            // The name is encoded here as GB2312 and encoded again in the redirect. ASP.NET
            // removes the outer layer when reading the query string, and the UserName property
            // removes the GB2312 layer. For example, a byte written %C4 becomes %25C4 in the URL,
            // arrives as %C4 and is decoded back to the character.
            string username = HttpUtility.UrlEncode(this._username, System.Text.Encoding.GetEncoding("GB2312"));
            //防止SQL注入
            this._starttime = Common.DataSecurity.FilterSqlKeyword(this._starttime);
            this._endtime = Common.DataSecurity.FilterSqlKeyword(this._endtime);
            // bigclassId comes from ResultValueList as posted, not from the query string, so the
            // ids chosen in the list boxes become the new filter. Response.Redirect ends the
            // current request.
            Response.Redirect(PathPrefix + "Customize/syretec/Stat.aspx?bigClassId=" + this.bigclassId + "&st=" + this._starttime + "&et=" + this._endtime + "&un=" + HttpUtility.UrlEncode(username));           
        }

        #endregion 搜索



        #region 属性


        protected string BigClassId
        {
            get
            {
                try
                {
                    // A missing parameter makes Trim throw, and the catch turns that into "".
                    // Every comma-separated part must parse as an int or the whole value is
                    // dropped: "3,5" is returned as is, while "3,x" or "" gives "".
                    string id = Request.QueryString["bigClassId"].Trim();
                    foreach (string part in id.Split(','))
                    {
                        int n;
                        if (!int.TryParse(part.Trim(), out n))
                        {
                            return "";
                        }
                    }
                    return id;
                }
                catch
                {
                    return "";
                }
            }
        }

        //大类id
        protected string bigclassId
        {
            get
            {
                try
                {
                    // Unlike BigClassId, this returns the text box content without checking it.
                    return this.ResultValueList.Text.Trim();
                }
                catch
                {
                    return "";
                }
            }
        }

        //每页记录数
        protected int PageSize
        {
            get
            {
                return Common.Config.pageSize;
            }

        }
        //分页-当前页码
        protected int currentPageIndex
        {
            get
            {
                try
                {
                    // A missing or non-numeric currentPageIndex falls back to page 1.
                    int i = Convert.ToInt32(Request.QueryString["currentPageIndex"].ToString());
                    return i;
                }
                catch
                {
                    return 1;
                }
            }
        }
        
        //url地址
        private string currentUrl
        {
            get
            {
                // Same layout as the redirect in Search_Click, with each value encoded for the
                // link. The user name keeps its double encoding so UserName decodes it the same
                // way.
                return PathPrefix + "Customize/syretec/Stat.aspx?bigClassId=" + HttpUtility.UrlEncode(bigclassId) + "&st=" + HttpUtility.UrlEncode(this.StartTime) + "&et=" + HttpUtility.UrlEncode(this.EndTime) + "&un=" + HttpUtility.UrlEncode(HttpUtility.UrlEncode(this.UserName, System.Text.Encoding.GetEncoding("GB2312"))); 
            }
        }
        
        /// <summary>
        /// 结束日期
        /// </summary>
        private string EndTime
        {
            get
            {
                try
                {
                    // An absent et gives "" through the caught exception. The value is trimmed but
                    // not parsed here; init converts it.
                    return Request.QueryString["et"].Trim();
                }
                catch
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// 开始日期
        /// </summary>
        private string StartTime
        {
            get
            {
                try
                {
                    // An absent st gives "" through the caught exception, which init treats as
                    // "use the month default".
                    return Request.QueryString["st"].Trim();
                }
                catch
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// 查询的用户名
        /// </summary>
        private string UserName
        {
            get
            {
                try
                {
                    // ASP.NET has already removed one encoding layer from QueryString. This decode
                    // removes the GB2312 layer added in Search_Click.
                    string un = Request.QueryString["un"].Trim();
                    un = HttpUtility.UrlDecode(un, System.Text.Encoding.GetEncoding("GB2312"));
                    return un;
                }
                catch
                {
                    return "";
                }
            }
        }
        #endregion 属性
    }
}
