/*
 * Runs the comment area under a news item: it shows the approved-review count and the item's click
 * count, pages through approved reviews, handles login and logout, and accepts new reviews. review
 * builds the list on the first request and caches a paging template under "Reps" plus the news id.
 * lbPrev_Click and lbNext_Click copy that template at the page index kept in view state under
 * "RepsPage", step it and store the new index. okReview_Click applies the posting rules, fills a
 * new review row and saves it through ModifyData.
 */
namespace Web.Module {
    using System;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Collections;
    using System.Data;
    using DataAccess;
    using Common;

    /// <summary>
    ///    在线评论
    /// </summary>
    public class itemReview : ModuleBase {

        protected System.Web.UI.WebControls.Panel allowReview;
        protected System.Web.UI.WebControls.Label reviewNum;
        protected System.Web.UI.WebControls.Label reviewPartake;
        protected System.Web.UI.WebControls.Panel reviewInputbox;
        protected System.Web.UI.WebControls.TextBox reviewContent;
        protected System.Web.UI.WebControls.Panel loginDiv;
        protected System.Web.UI.WebControls.Label sucess;
        protected System.Web.UI.WebControls.LinkButton lblogout;
        protected System.Web.UI.WebControls.Panel notLoginDiv;
        protected System.Web.UI.WebControls.TextBox loginName;
        protected System.Web.UI.WebControls.TextBox loginPassword;
        protected System.Web.UI.WebControls.TextBox VerifyCode;
        protected System.Web.UI.WebControls.LinkButton lblogin;
        protected System.Web.UI.WebControls.LinkButton okReview;
        protected System.Web.UI.WebControls.Panel reviewShow;
        protected System.Web.UI.WebControls.Panel noreply;
        protected System.Web.UI.WebControls.Panel reply;
        protected System.Web.UI.WebControls.Repeater RepReview;
        protected System.Web.UI.WebControls.LinkButton lbPrev;
        protected System.Web.UI.WebControls.LinkButton lbNext;
        protected System.Web.UI.WebControls.Label lblCurrentPage;
        protected System.Web.UI.WebControls.Label lblTotalPage;
        protected System.Web.UI.WebControls.TextBox itemParameters;

        /// <summary>
        /// The default of 10 is replaced by the newsId parameter in getAparams, which runs before
        /// the value is used.
        /// </summary>
        public int newsId = 10;  //新闻Id

        //模块参数内容
        public string width;
        public int height;
        protected string id;

        /// <summary>
        /// Set by review when there are reviews, and by the paging handlers from the cached
        /// template.
        /// </summary>
        private PagedDataSource ps = null;


        protected void Page_Load(object sender, System.EventArgs e) {

            // Runs on postbacks too, before any click handler, so newsId and the panel width are
            // in place for them.
            getAparams();

            if(!this.Page.IsPostBack) {

                // The list is built only on the first request; after that the paging handlers
                // rebind it.
                this.review(this.newsId);

                //如果评论已关闭，则无法发表评论
                if(Common.Config.review == 0) {
                    // A review setting of 0 hides the input panel; the value 2 is checked in
                    // okReview_Click so that only members may post.
                    this.reviewInputbox.Visible = false;
                }

                // The trailing "return false;" cancels the LinkButton's own postback, so login
                // goes through the CheckUserLogin client function with these control ids.
                lblogin.Attributes["onClick"] = "javascript: CheckUserLogin('" + this.loginName.ClientID + "', '" + this.loginPassword.ClientID + "', '" + this.notLoginDiv.ClientID + "','" + this.loginDiv.ClientID + "', '" + this.sucess.ClientID + "','" + this.VerifyCode.ClientID + "'); return false;";
            }
            // Registered on every request under the loginDiv ClientID key, so the client check of
            // whether the visitor is logged in runs after each page load, postbacks included.
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), this.loginDiv.ClientID, "CheckUserIsLogin('" + this.notLoginDiv.ClientID + "','" + this.loginDiv.ClientID + "', '" + this.sucess.ClientID + "',0);", true);
            this.DataBind();

        }




        /// <summary>
        /// Fills the counters and the first page of reviews for pkId. The paging handlers also fall
        /// back to it when the cached template is gone.
        /// </summary>
        private void review(int pkId) {
            DataSet ds = new DataSet();
            GetData obj = new DataAccess.GetData();

            ds = obj.ReviewByNewsIdAndPassed(pkId, this.GradeId);

            int reps = ds.Tables["table"].Rows.Count;
            if(reps != 0) {
                this.reviewNum.Text = reps.ToString();
            } else {
                this.reviewNum.Text = "0";
            }

            DataSet ds1 = new DataSet();
            GetData obj1 = new DataAccess.GetData();

            ds1 = obj1.NewsByPkId(pkId, this.GradeId, this.GateId);
            // Defaults to "0" when the news lookup fails, for example when no row comes back for
            // pkId.
            string recorders = "0";
            try {
                recorders = ds1.Tables[0].Rows[0]["click"].ToString();
            } catch { }
            this.reviewPartake.Text = recorders;

            if(reps != 0) {

                this.noreply.Visible = false;
                this.reply.Visible = true;
                this.reviewNum.Text = reps.ToString();
                DataView myDataView1 = ds.Tables[0].DefaultView;
                int _showIp = Common.Config.showIp;//是否显示ip
                foreach(DataRowView myRow in myDataView1) {
                    myRow["name"] = FilterJavaScript(myRow["name"].ToString());
                    myRow["content"] = FilterJavaScript(myRow["content"].ToString());
                    myRow["title"] = FilterJavaScript(myRow["title"].ToString());
                    if(_showIp == 1) {
                        myRow["ipAddress"] = "IP:" + myRow["ipAddress"];
                    } else {
                        myRow["ipAddress"] = "";
                    }
                    // Each photo path is prefixed with PathPrefix, so stored values such as
                    // "Images/userphoto/nouserphoto.jpg" resolve under the site prefix.
                    myRow["userPhoto"] = PathPrefix + myRow["userPhoto"];
                }

                ps = new PagedDataSource();
                ps.DataSource = myDataView1;
                ps.AllowPaging = true;
                // The page size comes from the reviewpage site parameter, 3 by default; 7 reviews
                // at size 3 give three pages.
                ps.PageSize = this.reviewpage;

                // The pager is cached per news id so the Prev and Next handlers can page through
                // it later. This key is shared by all visitors to the same article, so each visitor
                // pages through a copy and keeps their own page index in view state.
                Cache.Insert("Reps" + pkId, CopyPager(ps, 0));
                this.lblCurrentPage.Text = (ps.CurrentPageIndex + 1).ToString();
                this.lblTotalPage.Text = ps.PageCount.ToString();
                // The list starts on page 0, so Prev is off; Next stays on only when there are two
                // or more pages.
                this.lbPrev.Enabled = false;

                if(ps.PageCount < 2) {
                    this.lbNext.Enabled = false;
                }
                // Binds the cached copy, which sits at page 0 like ps.
                RepReview.DataSource = (PagedDataSource)Cache["Reps" + pkId];
                RepReview.DataBind();
            } else {
                this.noreply.Visible = true;
                this.reply.Visible = false;
                this.reviewNum.Text = "0";
            }

        }

        /// <summary>
        /// Steps back one page. The cached template is copied at the index saved in view state, or
        /// 0 if none, so each visitor's position survives postbacks; when the cache entry is
        /// missing, review rebuilds the list at page 0.
        /// </summary>
        protected void lbPrev_Click(object sender, EventArgs e) {
            getAparams();
            if(Cache["Reps" + this.newsId] != null) {
                ps = CopyPager((PagedDataSource)Cache["Reps" + this.newsId], ViewState["RepsPage"] == null ? 0 : (int)ViewState["RepsPage"]);

                DataSet ds = new DataSet();
                GetData obj = new DataAccess.GetData();

                // The counts are queried again on each click, so the labels reflect reviews and
                // clicks added since the last request.
                ds = obj.ReviewByNewsIdAndPassed(this.newsId, this.GradeId);

                int reps = ds.Tables["table"].Rows.Count;
                if(reps != 0) {
                    this.reviewNum.Text = reps.ToString();
                } else {
                    this.reviewNum.Text = "0";
                }

                DataSet ds1 = new DataSet();
                GetData obj1 = new DataAccess.GetData();

                ds1 = obj1.NewsByPkId(this.newsId, this.GradeId, this.GateId);
                string recorders = "0";
                try {
                    recorders = ds1.Tables[0].Rows[0]["click"].ToString();
                } catch { }
                this.reviewPartake.Text = recorders;
                this.lblTotalPage.Text = ps.PageCount.ToString();
            } else {
                this.review(this.newsId);
            }
            // Page_Load sets the client login handler only on the first request, so it is set
            // again here.
            lblogin.Attributes["onClick"] = "javascript: CheckUserLogin('" + this.loginName.ClientID + "', '" + this.loginPassword.ClientID + "', '" + this.notLoginDiv.ClientID + "','" + this.loginDiv.ClientID + "', '" + this.sucess.ClientID + "','" + this.VerifyCode.ClientID + "'); return false;";
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), this.loginDiv.ClientID, "CheckUserIsLogin('" + this.notLoginDiv.ClientID + "','" + this.loginDiv.ClientID + "', '" + this.sucess.ClientID + "',0);", true);
            this.noreply.Visible = false;
            // From index 2 this moves to 1 with both buttons on; from 1 it moves to 0 and Prev is
            // turned off. On the first page nothing is rebound and only the button states change.
            if(!ps.IsFirstPage) {
                this.lbNext.Enabled = true;
                this.lbPrev.Enabled = true;
                // This changes the page index on this visitor's copy; it is kept in view state so
                // the new position is what the next click starts from.
                ps.CurrentPageIndex -= 1;
                if(ps.CurrentPageIndex == 0) {
                    this.lbPrev.Enabled = false;
                }
                RepReview.DataSource = ps;
                RepReview.DataBind();
            } else {
                this.lbPrev.Enabled = false;
                this.lbNext.Enabled = true;
            }
            // Saving the index after stepping lets the next Prev or Next click start from the page
            // now shown.
            ViewState["RepsPage"] = ps.CurrentPageIndex;
            this.lblCurrentPage.Text = (ps.CurrentPageIndex + 1).ToString();
        }

        /// <summary>
        /// Mirrors lbPrev_Click in the other direction, with the same cache copy, view-state index
        /// and fallback to review.
        /// </summary>
        protected void lbNext_Click(object sender, EventArgs e) {
            getAparams();

            if(Cache["Reps" + this.newsId] != null) {
                ps = CopyPager((PagedDataSource)Cache["Reps" + this.newsId], ViewState["RepsPage"] == null ? 0 : (int)ViewState["RepsPage"]);

                DataSet ds = new DataSet();
                GetData obj = new DataAccess.GetData();

                ds = obj.ReviewByNewsIdAndPassed(this.newsId, this.GradeId);

                int reps = ds.Tables["table"].Rows.Count;
                if(reps != 0) {
                    this.reviewNum.Text = reps.ToString();
                } else {
                    this.reviewNum.Text = "0";
                }

                DataSet ds1 = new DataSet();
                GetData obj1 = new DataAccess.GetData();

                ds1 = obj1.NewsByPkId(this.newsId, this.GradeId, this.GateId);
                string recorders = "0";
                try {
                    recorders = ds1.Tables[0].Rows[0]["click"].ToString();
                } catch { }
                this.reviewPartake.Text = recorders;
                this.lblTotalPage.Text = ps.PageCount.ToString();
            } else {
                this.review(this.newsId);
            }
            lblogin.Attributes["onClick"] = "javascript: CheckUserLogin('" + this.loginName.ClientID + "', '" + this.loginPassword.ClientID + "', '" + this.notLoginDiv.ClientID + "','" + this.loginDiv.ClientID + "', '" + this.sucess.ClientID + "','" + this.VerifyCode.ClientID + "'); return false;";
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), this.loginDiv.ClientID, "CheckUserIsLogin('" + this.notLoginDiv.ClientID + "','" + this.loginDiv.ClientID + "', '" + this.sucess.ClientID + "',0);", true);
            this.noreply.Visible = false;
            // With three pages, index 0 moves to 1 with both buttons on. Index 1 moves to 2, the
            // last index (PageCount - 1), which turns Next off.
            if(!ps.IsLastPage) {
                this.lbNext.Enabled = true;
                this.lbPrev.Enabled = true;
                ps.CurrentPageIndex += 1;
                if(ps.CurrentPageIndex == ps.PageCount - 1) {
                    this.lbNext.Enabled = false;
                }
                RepReview.DataSource = ps;
                RepReview.DataBind();
            } else {
                this.lbNext.Enabled = false;
                this.lbPrev.Enabled = true;
            }
            ViewState["RepsPage"] = ps.CurrentPageIndex;
            this.lblCurrentPage.Text = (ps.CurrentPageIndex + 1).ToString();
        }

        /// <summary>
        /// Builds a new pager over the same data source and page size at pageIndex, so stepping a
        /// visitor's copy leaves the CurrentPageIndex of the cached instance unchanged.
        /// </summary>
        private PagedDataSource CopyPager(PagedDataSource source, int pageIndex) {
            PagedDataSource copy = new PagedDataSource();
            copy.DataSource = source.DataSource;
            copy.AllowPaging = true;
            copy.PageSize = source.PageSize;
            copy.CurrentPageIndex = pageIndex;
            return copy;
        }

        /// <summary>
        /// Reads the named module parameters. "auto" leaves the panel width alone, while a number
        /// such as "600" sets it to 600 pixels; missing height or newsId keys give 0.
        /// </summary>
        private void getAparams() {
            Hashtable aparams = this.getAparamsBase(this.itemParameters.Text.Trim());
            this.width = aparams["width"].ToString();
            if(this.width != "auto") {
                this.allowReview.Width = Convert.ToInt32(this.width);
            }

            this.height = Convert.ToInt32(aparams["height"]);
            this.newsId = Convert.ToInt32(aparams["newsId"]);
        }

        /// <summary>
        /// Looks in session first and falls back to the AccountId cookie. When the cookie is
        /// absent, Request.Cookies returns null and the resulting exception is caught, giving an
        /// empty string.
        /// </summary>
        private string AccountId {
            get {
                try {
                    object accountid = Session["AccountId"];
                    if(accountid == null) {
                        accountid = Request.Cookies["AccountId"].Value;
                        if(accountid == null) {
                            accountid = string.Empty;
                        }
                    }

                    return accountid.ToString();
                } catch {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Any failure creating PPService or reading AppId yields 0.
        /// </summary>
        public int ApplicationId {
            get {
                try {
                    PPService svc = new PPService();
                    return svc.AppId;
                } catch {
                    return 0;
                }
            }
        }

        /// <summary>
        /// The current URL is JavaScript-string-encoded so it can sit inside the single-quoted
        /// location.href literals that the posting alerts write.
        /// </summary>
        private string returnUrl {
            get {
                return HttpUtility.JavaScriptStringEncode(this.Page.Request.Url.ToString());
            }
        }

        /// <summary>
        /// Only SSO type "1" triggers the PPService logout. Any error from it is swallowed, so the
        /// local session is still abandoned before the page redirects to its own raw URL.
        /// </summary>
        protected void lblogout_Click(object sender, EventArgs e) {
            //通行证注销
            try {
                if(Common.Config.SSOControl) {
                    string ssotype = Common.Config.SSOType;
                    switch(ssotype) {
                        case "1":
                            {
                                PPService svc = new PPService();
                                svc.FpfLogout();
                            }

                            break;
                    }
                }
            } catch { }
            Session.Abandon();
            Response.Redirect(Request.RawUrl);

        }

        /// <summary>
        /// Posts a review for newsId. The checks run in order: member-only rule, posting interval,
        /// empty title or content, then sensitive words; each failure writes an alert script that
        /// reloads the page and returns.
        /// </summary>
        protected void okReview_Click(object sender, EventArgs e) {
            getAparams();
            if(Common.Config.review == 2 && this.UserName == "") {
                Response.Write("<script>alert('本站只允许会员发表评论!');location.href='" + this.returnUrl + "'</script>");
                return;
            }
            // reviewAlternation is a minimum gap in seconds, kept per session. The first post only
            // records the time; with a gap of 30, a post 12 seconds later compares 12000 ms
            // against 30000 and is rejected without resetting the stored time.
            if(Common.Config.reviewAlternation != 0) {
                if(Session["pl_timespan"] == null) {
                    Session["pl_timespan"] = DateTime.Now;
                } else {
                    System.DateTime cDateTime = Convert.ToDateTime(Session["pl_timespan"]);
                    double totalSeconds = DateTime.Now.Subtract(cDateTime).TotalMilliseconds;
                    double hadSpan = Convert.ToDouble(Common.Config.reviewAlternation);
                    double totalSpan = hadSpan * 1000;
                    if(totalSeconds < totalSpan) {
                        Response.Write("<script>alert('您发布评论的频率过于频繁，请稍后再试!');location.href='" + this.returnUrl + "'</script>");
                        return;
                    } else {
                        Session["pl_timespan"] = DateTime.Now;
                    }
                }
            }

            DataSet ds = new DataSet();
            GetData obj = new DataAccess.GetData();

            // The lookup with ids 0 and 0 supplies the "table" result whose NewRow carries the
            // review columns filled below.
            ds = obj.ReviewByPkId(0, 0);
            DataRow dr = ds.Tables["table"].NewRow();

            // Under the member-only setting FullName is used as is; otherwise a blank FullName
            // becomes the anonymous label.
            if(Common.Config.review == 2) {
                dr["name"] = this.FullName;
            } else if(this.FullName == "") {
                dr["name"] = "匿名用户";
            } else {
                dr["name"] = FullName;
            }
            dr["content"] = this.reviewContent.Text.Trim();

            DataSet ds2 = new DataSet();
            GetData obj2 = new DataAccess.GetData();

            ds2 = obj2.NewsByPkId(this.newsId, this.GradeId, this.GateId);
            // The review title is the news row's seventh column, passed through GetSubString with
            // a length of 180.
            string reviewTitle = ds2.Tables[0].Rows[0][6].ToString();
            reviewTitle = this.GetSubString(reviewTitle, 180);
            dr["title"] = reviewTitle;

            dr["updateTime"] = System.DateTime.Now;
            dr["ipAddress"] = Request.UserHostAddress.ToString();

            dr["gradeId"] = this.GradeId;
            // reviewCheck sets the initial passed state, and the same value picks the success
            // message below.
            dr["passed"] = Common.Config.reviewCheck;

            dr["newsId"] = this.newsId;
            dr["pkId"] = 0;

            // Guests get the default photo path; members get column 17 of their user row.
            if(this.UserName == "") {
                dr["userPhoto"] = "Images/userphoto/nouserphoto.jpg";
            } else {
                DataSet ds3 = new DataSet();
                GetData obj3 = new DataAccess.GetData();

                ds3 = obj3.UsersByPkId(this.UserId);
                dr["userPhoto"] = ds3.Tables[0].Rows[0][17].ToString();
            }
            if(string.IsNullOrEmpty(dr["title"].ToString()) || string.IsNullOrEmpty(dr["content"].ToString())) {

                Response.Write("<html><head><script>alert('对不起，评论标题和内容不能为空!');location.href='" + this.returnUrl + "'</script></head></html>");
                return;
            }

            // Filter scans title and content once; the result is optionally posted to the monitor
            // service, then applied to each field. A level-3 word in the title stops the post
            // before the content is filtered, and the alert names the word.
            if(Common.Config.SensitiveWordMonitorEnable) {
                var sensitiveData = DataAccess.Model.SensitiveWords.Filter(dr["title"].ToString(), dr["content"].ToString(), this.AccountId, Request.UserHostAddress.ToString(), "");
                if(Common.Config.SensitiveWordMonitorPostPlatform) {
                    DataAccess.Model.SensitiveWords.Monitor(Common.Config.SensitiveWordMonitorPostPlatformServiceUrl, sensitiveData, this.ApplicationId);
                }

                DataAccess.Model.SensitiveWordMonitorDataRecord record = null;
                dr["title"] = DataAccess.Model.SensitiveWords.Filter(dr["title"].ToString(), sensitiveData, out record);
                if(record.WordLevel == 3) {
                    Response.Write("<html><head><script>alert('对不起，您发的信息中存在敏感词(" + record.Word + ")!');location.href='" + this.returnUrl + "'</script></head></html>");
                    return;
                }

                dr["content"] = DataAccess.Model.SensitiveWords.Filter(dr["content"].ToString(), sensitiveData, out record);
                if(record.WordLevel == 3) {
                    Response.Write("<html><head><script>alert('对不起，您发的信息中存在敏感词(" + record.Word + ")!');location.href='" + this.returnUrl + "'</script></head></html>");
                    return;
                }
            }

            ModifyData mobj = new DataAccess.ModifyData();
            mobj.review(dr);

            string msg;
            // A reviewCheck of 1 tells the poster the review is published; any other value says it
            // awaits approval.
            if(Common.Config.reviewCheck == 1) {
                msg = "<script>alert('评论发表成功！');</script>";
            } else {
                msg = "<script>alert('评论发表成功，审核通过后将发布到网上！');</script>";
            }

            this.reviewContent.Text = "";
            Response.Write(msg + "<script>location.href='" + this.returnUrl + "'</script>");

            // Response.End stops the page after the script is written, so no further page output
            // follows it.
            Response.End();
        }

        /// <summary>
        /// Reads the "sysOther" site parameters and takes the pvalue of the row whose pcode is
        /// "reviewpage", matched without regard to case. With no such row or an unparsable value
        /// the page size is 3, and if several rows match, the last one wins.
        /// </summary>
        private int reviewpage { get { try { string pagestr = "3"; DataSet ds = new DataSet(); ds = new DataAccess.GetData().GetSiteparaData("sysOther"); if(ds.Tables["table"].Rows.Count > 0) { foreach(DataRow noderow in ds.Tables["table"].Rows) { string pcode = noderow["pcode"].ToString().ToLower(); switch(pcode) { case "reviewpage": pagestr = noderow["pvalue"].ToString(); break; } } } else { pagestr = "3"; } return Convert.ToInt32(pagestr); } catch { return 3; } } }

    }
}
