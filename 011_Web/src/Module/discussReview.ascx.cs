/*
 * Shows one item's title and content with its approved reviews in a paged DataGrid, and accepts
 * new reviews for it. Page_Load reads newsId from the parameter string and calls review. review
 * loads the login and moderation settings, applies the item's "gate" access rule, and then binds
 * the reviews and paging. Because that runs before postback events, okReview_Click can rely on
 * mustlogin and mustcheck being set. A new review must pass the login rule, a per-session posting
 * interval and, when enabled, the sensitive-word filter before it is stored.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.Security;
using DataAccess.Model;

namespace Web.Module
{
    public partial class discussReview : ModuleBase
    {
        /// <summary>
        /// Set in review from the item's discuss settings; both stay 0 when no settings row exists.
        /// They are then read by okReview_Click.
        /// </summary>
        protected int mustlogin;
        protected int mustcheck;
        public string width;//宽度
        public int newsId;//信息ID

        public string newstitle = "";//信息标题
        public string newscontent = "";//信息内容


        /// <summary>
        /// Starts at 10 and is replaced by Common.Config.pageSize in review whenever that setting
        /// is non-zero.
        /// </summary>
        protected int pagesize = 10;//pagesize

        protected int PageSize;//页码大小

        protected string id;//id
        /// <summary>
        /// Filled by reference by TopicReviewByNewsId and then passed to TurnOverPage to build the
        /// page links.
        /// </summary>
        protected static int recordCount = 0;
        protected static int pageCount = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            // newsId must be parsed before review runs.
            getAparams();
            review(newsId);

            reviewName.Text = UserName;
        }
        override protected void OnInit(EventArgs e)
        {
            // The page-change handler is attached before base.OnInit, so it is in place for the
            // rest of the page lifecycle.
            InitializeComponent();
            base.OnInit(e);
        }
        /// <summary>
        /// 创建
        /// </summary>
        private void InitializeComponent()
        {
            this.reviewInfo.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.reviewInfoGrid_PageIndexChanged);
        }

        /// <summary>
        /// 信息评论
        /// </summary>
        /// <param name="pkId">信息ID</param>
        private void review(int pkId)
        {
            reviewName.Text = UserName;

            DataSet ds1 = new DataSet();
            DataAccess.GetData getUser = new DataAccess.GetData();
            ds1 = getUser.discussPropertyByPkId(pkId);
            // Only the first settings row is read.
            if (ds1.Tables[0].Rows.Count > 0)
            {
                mustlogin = Convert.ToInt32(ds1.Tables[0].Rows[0]["mustlogin"]);
                mustcheck = Convert.ToInt32(ds1.Tables[0].Rows[0]["mustCheckPass"]);
            }

            // Only reviews with passed = 1 are listed, so reviews held for moderation stay hidden.
            string where = " newsId = " + newsId + " and passed = 1 ";

            PageSize = Common.Config.pageSize;
            if (PageSize != 0)
            {
                pagesize = PageSize;
            }
            DataSet ds = new DataSet();
            DataAccess.GetData getData = new DataAccess.GetData();
            ds = getData.TopicReviewByNewsId(where, currentPageIndex, Common.Config.pageSize, ref recordCount, ref pageCount);

            #region 浏览权限
            DataSet ds2 = new DataSet();
            DataAccess.GetData getData1 = new DataAccess.GetData();
            ds2 = getData1.NewsByPkId(pkId, this.GradeId,-1);
            // A null result, a missing table or no row means the item is not visible at this
            // grade, and the request is sent to the 404 error page.
            if (ds2 == null || ds2.Tables.Count == 0 || ds2.Tables[0].Rows.Count == 0)
            {
                Response.Redirect("Error.aspx?type=404");
                return;//不存在同级用户未审核信息
            }
            DataRow dr = ds2.Tables["table"].Rows[0];
            // Gate "1" admits only GateId 2. Gate "2" requires a non-empty UserName. Gate "3"
            // admits either GateId 2 or a signed-in user, and any other value is open.
            if (dr["gate"].ToString() == "1")
            {
                if (this.GateId != 2)
                {
                    discussReviewDiv.Visible = false;
                    discussReviewLable.Visible = true;
                    this.discussReviewLable.Text = "此信息只能内网用户访问！";
                    return;
                }
            }
            else if (dr["gate"].ToString() == "2")
            {
                if (this.UserName == "")
                {
                    if (Common.Config.SSOLoginMode)
                    {
                        string returnUrl = HttpContext.Current.Request.Url.ToString();
                        // The auth value is the lowercase MD5 hex of key, server id, the raw
                        // return URL and root concatenated in that order. It is computed before
                        // the URL is encoded, so the hash covers the unencoded URL while the link
                        // carries the encoded one.
                        string authsomething = Common.Config.SSOServerKey + Common.Config.SSOServerId + returnUrl + Common.Config.SSORoot;
                        returnUrl = HttpContext.Current.Server.UrlEncode(returnUrl);
                        authsomething = FormsAuthentication.HashPasswordForStoringInConfigFile(authsomething, "MD5").ToLower();

                        discussReviewDiv.Visible = false;
                        discussReviewLable.Visible = true;
                        discussReviewLable.Text = "此信息浏览需要身份认证！<a class='passportlogin' href='" + Common.Config.SSOPassportUrl + "/login?server=" + Common.Config.SSOServerId + "&url=" + returnUrl + "&root=" + Common.Config.SSORoot + "&auth=" + authsomething + "' >请登录！</a>";
                        return;
                    }
                    else
                    {
                        // Without SSO, the login link points at the local login page with the
                        // current URL encoded as its return target.
                        string url = HttpContext.Current.Request.Url.ToString();
                        url = HttpContext.Current.Server.UrlEncode(url);
                        discussReviewDiv.Visible = false;
                        discussReviewLable.Visible = true;
                        discussReviewLable.Text = "此信息浏览需要身份认证！<a class='userlogin' href='/user/zmkm.aspx?url=" + url + "' >请登录！</a>";
                        return;
                    }
                }
            }
            else if (dr["gate"].ToString() == "3")
            {
                if (this.GateId != 2 && this.UserName == "")
                {
                    if (Common.Config.SSOLoginMode)
                    {
                        string returnUrl = HttpContext.Current.Request.Url.ToString();
                        string authsomething = Common.Config.SSOServerKey + Common.Config.SSOServerId + returnUrl + Common.Config.SSORoot;
                        returnUrl = HttpContext.Current.Server.UrlEncode(returnUrl);
                        authsomething = FormsAuthentication.HashPasswordForStoringInConfigFile(authsomething, "MD5").ToLower();

                        discussReviewDiv.Visible = false;
                        discussReviewLable.Visible = true;
                        discussReviewLable.Text = "此信息浏览需要身份认证！<a class='passportlogin' href='" + Common.Config.SSOPassportUrl + "/login?server=" + Common.Config.SSOServerId + "&url=" + returnUrl + "&root=" + Common.Config.SSORoot + "&auth=" + authsomething + "' >请登录！</a>";
                        return;
                    }
                    else
                    {
                        string url = HttpContext.Current.Request.Url.ToString();
                        url = HttpContext.Current.Server.UrlEncode(url);
                        discussReviewDiv.Visible = false;
                        discussReviewLable.Visible = true;
                        discussReviewLable.Text = "此信息浏览需要身份认证！<a class='userlogin' href='/user/zmkm.aspx?url=" + url + "' >请登录！</a>";
                        return;
                    }
                }
            }
            #endregion
            newstitle = ds2.Tables[0].Rows[0]["intactTitle"].ToString();
            newscontent = ds2.Tables[0].Rows[0]["content"].ToString();
            this.title.Text = newstitle;
            this.content.Text = newscontent;

            // Rows are counted from the review query, not from recordCount, to decide whether the
            // grid is shown.
            int records = ds.Tables["table"].Rows.Count;
            if (records != 0)
            {
                noReview.Visible = false;
                DataView dv = ds.Tables[0].DefaultView;
                foreach (DataRowView rowview in dv)
                {
                    // Each display field goes through FilterJavaScript before binding, because
                    // these values are written by visitors.
                    rowview["name"] = FilterJavaScript(rowview["name"].ToString());
                    rowview["content"] = FilterJavaScript(rowview["content"].ToString());
                    rowview["title"] = FilterJavaScript(rowview["title"].ToString());
                    rowview["userPhoto"] = FilterJavaScript(rowview["userPhoto"].ToString());
                    // An empty photo becomes the default image path, and others get a ".." prefix:
                    // "/upload/a.jpg" becomes "../upload/a.jpg".
                    rowview["userPhoto"] = rowview["userPhoto"].ToString() == "" ? "..\\Images\\userphoto\\noUserPhoto.jpg" : ".." + rowview["userPhoto"];
                }
                this.reviewInfo.DataSource = dv;
                this.reviewInfo.DataBind();
                // Column 0 is always hidden; showIp 1 shows column 1, otherwise column 2 is shown.
                this.reviewInfo.Columns[0].Visible = false;
                if (Common.Config.showIp == 1)
                {
                    this.reviewInfo.Columns[1].Visible = true;
                }
                else
                {
                    this.reviewInfo.Columns[2].Visible = true;
                }
            }
            else
            {
                // With no reviews, the grid and pager are hidden while noReview stays visible;
                // TurnOverPage still runs below.
                this.turnover.Visible = false;
                this.reviewInfo.Visible = false;
            }
            TurnOverPage(currentPageIndex, recordCount, Common.Config.pageSize, currentUrl, showPage);
        }

        private string returnUrl
        {
            get
            {
                // Encoded for use inside the single-quoted JavaScript strings that okReview_Click
                // writes to the response.
                return HttpUtility.JavaScriptStringEncode(this.Page.Request.Url.ToString());
            }
        }
        private string currentUrl
        {
            get
            {
                // Pager links point back to newsInfo.aspx for the same item.
                return PathPrefix + "newsInfo.aspx?pkId=" + newsId;
            }
        }
        protected int currentPageIndex
        {
            get
            {
                try
                {
                    // A missing or non-numeric currentPageIndex in the query string falls into the
                    // catch and yields 1.
                    return Convert.ToInt32(Request.QueryString["currentPageIndex"].ToString());
                }
                catch
                {
                    return 1;
                }
            }
        }
        /// <summary>
        /// 评论过滤
        /// </summary>
        /// <returns></returns>
        private bool reviewCheck()
        {
            // Returns true as soon as any '|'-separated entry of reviewFiltrate occurs in the
            // content. An empty entry, such as one left by a trailing '|', matches at index 0 and
            // makes the result true.
            string reviewContenta = reviewContent.Text.Trim();
            string[] strarray = Common.Config.reviewFiltrate.Split('|');
            int i = -1;
            foreach (string filtrate in strarray)
            {
                i = reviewContenta.IndexOf(filtrate.Trim(), 0);
                if (i != -1)
                {
                    break;
                }
            }
            if (i != -1)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 发表评论
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void okReview_Click(object sender, EventArgs e)
        {
            // This relies on review having set mustlogin during Page_Load of the same postback.
            if (mustlogin == 1 && UserName == "")
            {
                Response.Write("<script>alert('本站只允许会员发表评论!');location.href='" + returnUrl + "'</script>");
                return;
            }

            #region 发帖间隔限制
            // A reviewAlternation of 0 disables the interval check.
            if (Common.Config.reviewAlternation != 0)
            {
                // The first post in a session only records the time and goes through.
                if (Session["pl_timespan"] == null)//为空
                {
                    Session["pl_timespan"] = DateTime.Now;
                }
                else if (Session["pl_timespan"] != null)
                {
                    DateTime date = Convert.ToDateTime(Session["pl_timespan"]);
                    // The interval is in seconds: with 30, a post 12 s after the last accepted one
                    // gives 12000 < 30000 ms and is refused. A refusal does not reset the stamp,
                    // so the wait counts from the last accepted post.
                    double timespan = DateTime.Now.Subtract(date).TotalMilliseconds;
                    double ss = Convert.ToDouble(Common.Config.reviewAlternation);
                    double aa = ss * 1000;
                    if (timespan < aa)
                    {
                        
                        Response.Write("<script>alert('您发布评论的频率过于频繁，请稍后再试!');location.href='" + returnUrl + "'</script>");
                        return;
                    }
                    else
                    {
                        Session["pl_timespan"] = DateTime.Now;
                    }
                }
            }
            #endregion

            DataSet dst = new DataSet();
            string userphoto = "";
            // The photo is looked up by the signed-in name; for an anonymous poster it stays empty
            // unless a row is found.
            dst = new DataAccess.GetData().UsersByName(UserName);
            if (dst.Tables["table"].Rows.Count > 0)
            {
                userphoto = dst.Tables["table"].Rows[0]["photo"].ToString();
            }

            DataSet ds = new DataSet();
            DataAccess.ModifyData addneworeview = new DataAccess.ModifyData();
            DataAccess.GetData ReviewByPkIdds = new DataAccess.GetData();
            // This result is used only for its table schema, from which the new row is created.
            ds = ReviewByPkIdds.ReviewByPkId(0, 0);
            DataRow rewite = ds.Tables["table"].NewRow();
            rewite["name"] = reviewName.Text;
            string coment = reviewContent.Text.Trim();
            rewite["content"] = coment;
            // The title is a shortened copy of the content, taken through GetSubString with 180.
            coment = GetSubString(coment, 180);

            rewite["title"] = coment;

            rewite["updateTime"] = DateTime.Now;
            rewite["ipAddress"] = Request.UserHostAddress.ToString();
            rewite["gradeId"] = this.GradeId;
            // With moderation on, the review is stored unapproved and does not appear in the list
            // until passed becomes 1.
            rewite["passed"] = mustcheck == 1 ? 0 : 1;
            rewite["newsId"] = newsId;
            rewite["pkId"] = 0;
            // The account photo is attached only when the name typed in the form still matches the
            // signed-in user.
            if (reviewName.Text != UserName)
            {
                rewite["UserPhoto"] = "";
            }
            else
            {
                rewite["UserPhoto"] = userphoto;
            }
            #region 敏感词屏蔽
            if (Common.Config.SensitiveWordMonitorEnable)
            {
                // Title and content are analysed together first. The analysis is posted to the
                // monitoring service only when that option is on.
                SensitiveWordMonitorData data = SensitiveWords.Filter(rewite["title"].ToString(), rewite["content"].ToString(), this.AccountId, Request.UserHostAddress.ToString(), "");
                if (Common.Config.SensitiveWordMonitorPostPlatform)
                    SensitiveWords.Monitor(Common.Config.SensitiveWordMonitorPostPlatformServiceUrl, data, this.ApplicationId);
                SensitiveWordMonitorDataRecord record = null;
                // Each field is filtered in turn, and a level-3 match in either field stops the
                // post before anything is stored.
                rewite["title"] = SensitiveWords.Filter(rewite["title"].ToString(), data, out record);
                if (record.WordLevel == 3)
                {
                    Response.Write("<script>alert('对不起，您发的信息中存在敏感词(" + record.Word + ")!');location.href='" + returnUrl + "'</script>");
                    return;
                }
                rewite["content"] = SensitiveWords.Filter(rewite["content"].ToString(), data, out record);
                if (record.WordLevel == 3)
                {
                    Response.Write("<script>alert('对不起，您发的信息中存在敏感词(" + record.Word + ")!');location.href='" + returnUrl + "'</script>");
                    return;
                }
            }
            #endregion
            // The row is written only after every check above has passed.
            addneworeview.review(rewite);
            string jsStr;
            if (mustcheck == 0)
            {
                jsStr = "<script>alert('评论发表成功！');</script>";
            }
            else
            {
                jsStr = "<script>alert('评论发表成功，审核通过后将发布到网上！');</script>";
            }

            reviewName.Text = "";
            reviewContent.Text = "";


            // Redirects through script to the same page and ends the response, so a page refresh
            // does not resubmit the form.
            Response.Write(jsStr + "<script>location.href='" + returnUrl + "'</script>");
            Response.End();
        }

        protected void reviewButton_Click(object sender, EventArgs e)
        {
            // Reapplies the same column visibility rule as review.
            this.reviewInfo.Columns[0].Visible = false;
            if (Common.Config.showIp == 1)
            {
                this.reviewInfo.Columns[1].Visible = true;
            }
            else
            {
                this.reviewInfo.Columns[2].Visible = true;
            }
        }

        protected void reviewInfoGrid_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            // Rebinds through review with the new grid page index; review therefore runs twice on
            // this postback, once from Page_Load.
            reviewInfo.CurrentPageIndex = e.NewPageIndex;
            review(newsId);
        }

        /// <summary>
        /// 获取配置参数
        /// </summary>
        private void getAparams()
        {
            // Uses the same getAparamsBase parsing as the other modules; width and id must be
            // present, while a missing newsId gives 0.
            Hashtable aparams = getAparamsBase(itemParameters.Text.Trim());

            width = aparams["width"].ToString();
            newsId = Convert.ToInt32(aparams["newsId"]);
            id = aparams["id"].ToString();

        }


        private string AccountId
        {
            get
            {
                try
                {
                    // Session takes precedence over the cookie. A missing cookie throws inside the
                    // try, so the property returns an empty string.
                    object tempValue = Session["AccountId"];
                    if (tempValue == null)
                    {
                        tempValue = Request.Cookies["AccountId"].Value;
                        if (tempValue == null)
                            tempValue = string.Empty;
                    }
                    return tempValue.ToString();
                }
                catch
                {
                    return string.Empty;
                }
            }
        }
        public int ApplicationId
        {
            get
            {
                try
                {
                    // Any failure while creating the service or reading AppId gives 0.
                    var pp = new PPService();
                    return pp.AppId;
                    
                }
                catch
                {
                    return 0;
                }
            }
        }
    }
}
