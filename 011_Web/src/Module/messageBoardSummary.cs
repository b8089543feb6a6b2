/*
 * Renders one page of message-board posts for a big class into the newsGrid DataGrid, either as a
 * compact title list or as a wide table or panel layout. Page_Load calls getAparams, which parses
 * the itemParameters text into the width, paging, menu and class fields. It then calls init, which
 * loads the rows, passes text columns through FilterJavaScript, binds the grid and post-processes
 * each bound item. The wide layout is chosen when Width is at least the ListWidth site parameter;
 * the menu's contributeSortType then picks the tabular columns (0) or the single panel column 10
 * (any other value). Whether replies, reply state, admin panels and IP labels show depends on
 * IsManage, IsShowReply, IsViewer, IsShowIp and each row's gate value.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DataAccess;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Web.Services;

namespace Web.Module
{
    public class MessageBoardSummary : ModuleBase
    {
        /// <summary>
        /// Pixel width from the width parameter, or 200 for auto. init overwrites it while trimming
        /// titles and restores it from a saved copy at the start of every grid item.
        /// </summary>
        public int Width;
        /// <summary>
        /// Row count taken from recorderNum, used only when PageSize is 0.
        /// </summary>
        public int num;
        public int CurrentPage;
        /// <summary>
        /// A non-zero PageSize replaces num as the row count and stops the more link from being
        /// built.
        /// </summary>
        public int PageSize;
        /// <summary>
        /// Must be non-zero, together with enableMore, for the more link to be built.
        /// </summary>
        public int layoutTemplateId;
        public int bigClassPkId;
        protected string messageBoardCss;
        protected string nsyName;
        /// <summary>
        /// Text of the more link; it is read from the parameters only when the table has exactly 29
        /// entries.
        /// </summary>
        protected string topMoreInfoImageVar;
        /// <summary>
        /// 0 hides the more link, 1 places it at rightTop and any other value at rightBottom; it is
        /// also read only in the 29-entry case.
        /// </summary>
        protected int enableMore;
        /// <summary>
        /// Menu whose contributeSortType picks the wide layout style and whose id is put in the
        /// more link.
        /// </summary>
        protected int MenuId;
        /// <summary>
        /// HTML for the more link, or empty when it is not shown.
        /// </summary>
        protected string showMore;
        protected DataGrid newsGrid;
        protected TextBox itemParameters;
        private string SearchType = "";
        private string SearchKey = "";
        protected int click = 0;
        /// <summary>
        /// Set from the t parameter only when the table does not have 29 entries.
        /// </summary>
        int isView;
        /// <summary>
        /// Passed by reference to the page query in init.
        /// </summary>
        private int recordCount;
        /// <summary>
        /// getAparams must run first, because init reads every field it sets.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            getAparams();
            init();
        }
        private void init()
        {
            int replyShow = 0;
            // ListWidth is the showlistwidth site parameter; widths at or above it get the wide
            // layout, and narrower ones get the title-only list.
            if (Width >= ListWidth)
            {
                this.newsGrid.HorizontalAlign = HorizontalAlign.Center;
                DataSet menuDs = new GetData().MenuByPkId(MenuId);
                // Any failure reading contributeSortType, such as a missing menu row or a
                // non-numeric value, falls back to 0, the tabular style.
                try
                {
                    replyShow = Convert.ToInt32(menuDs.Tables[0].Rows[0]["contributeSortType"]);
                }
                catch { replyShow = 0; }

                // Tabular style: the header, grid lines and column 0 are turned on, while the
                // other columns keep their markup settings.
                if (replyShow == 0)
                {
                    this.newsGrid.ShowHeader = true;
                    this.newsGrid.GridLines = GridLines.Both;
                    this.newsGrid.Columns[0].Visible = true;
                }
                else
                {
                    // Panel style: columns 0 to 9 are hidden and only column 10 is shown, with no
                    // header or grid lines.
                    this.newsGrid.ShowHeader = false;
                    this.newsGrid.GridLines = GridLines.None;
                    this.newsGrid.Columns[0].Visible = false;
                    this.newsGrid.Columns[1].Visible = false;
                    this.newsGrid.Columns[2].Visible = false;
                    this.newsGrid.Columns[3].Visible = false;
                    this.newsGrid.Columns[4].Visible = false;
                    this.newsGrid.Columns[5].Visible = false;
                    this.newsGrid.Columns[6].Visible = false;
                    this.newsGrid.Columns[7].Visible = false;
                    this.newsGrid.Columns[8].Visible = false;
                    this.newsGrid.Columns[9].Visible = false;
                    this.newsGrid.Columns[10].Visible = true;
                }
            }
            // The grid width follows Width in both the wide and the narrow layout.
            newsGrid.Width = Width;

            GetData gd = new GetData();

            DataSet ds = new DataSet();
            int _num;
            // PageSize takes priority: with num 10 and PageSize 20 the query fetches 20 rows, and
            // with PageSize 0 it fetches 10.
            if (this.PageSize == 0)
            {
                _num = num;
            }
            else {
                _num = this.PageSize;
            }

            // Loads posts for bigClassPkId, with CurrentPage and _num as the paging arguments.
            ds = gd.MessageBoardSummaryByBigClassIdAndpassed(GradeId, -1, bigClassPkId, CurrentPage, _num, 1, ref recordCount);

            DataView dv = new DataView();
            dv.Table = ds.Tables["table"];
            // Each text column is passed through FilterJavaScript before binding, so the grid
            // shows the filtered values.
            foreach (DataRowView rows in dv)
            {
                rows["title"] = FilterJavaScript(rows["title"].ToString());
                rows["author"] = FilterJavaScript(rows["author"].ToString());
                rows["tel"] = FilterJavaScript(rows["tel"].ToString());
                rows["homePage"] = FilterJavaScript(rows["homePage"].ToString());
                rows["content"] = FilterJavaScript(rows["content"].ToString());
                rows["reContent"] = FilterJavaScript(rows["reContent"].ToString());
                rows["userName"] = FilterJavaScript(rows["userName"].ToString());
            }
            newsGrid.DataSource = dv;
            newsGrid.DataBind();
            this.DataBind();

            // The more link is built only for an unpaged summary shown in a layout template with
            // enableMore set.
            if (this.PageSize == 0 && this.layoutTemplateId != 0 && this.enableMore != 0)
            {
                if (this.topMoreInfoImageVar.Trim() == "")
                {
                    this.topMoreInfoImageVar = "更多&gt;&gt;";
                }
                string floatVar = "";
                if (this.enableMore == 1)
                {
                    floatVar = "rightTop";
                }
                else
                {
                    floatVar = "rightBottom";
                }
                // A '#' in the link text becomes '='. The link opens moreInfo.aspx for MenuId in a
                // new window and is as wide as the module.
                this.showMore = "<div class=\"nsy-newsMore\" style=\"width:" + this.Width + "px;\" ><a class=\"nsy-aMore " + floatVar + "\" target=\"_blank\" href=\"" + this.PathPrefix + "moreInfo.aspx?menuId=" + this.MenuId.ToString() + "\" >" + this.topMoreInfoImageVar.Replace('#', '=') + "</a></div>";
            }
            else
            {
                this.showMore = "";
            }


            // j indexes the table rows in step with newsGrid.Items, so grid item k is read
            // together with table row k.
            int j = 0;
            // Saved because the branches below may raise Width, e.g. to 30, 400 or 300, and each
            // item must start from the configured value.
            int width = this.Width;
            foreach (DataGridItem item in this.newsGrid.Items)
            {
                this.Width = width;
                DataRow row = ds.Tables["table"].Rows[j];
                // Narrow list: the full title becomes the tooltip and the text is cut to Width
                // minus 6, with Width at least 30, so a width of 20 cuts to 24.
                if (Width < this.ListWidth)
                {
                    string s = row["title"].ToString();
                    if (Width < 30) Width = 30;
                    ((HyperLink)item.FindControl("TitleHyperLink")).ToolTip = s;
                    s = this.GetSubString(s, Width - 6);
                    ((HyperLink)item.FindControl("TitleHyperLink")).Text = s;
                }
                else
                {
                    // Tabular style: cell 7 shows the reply state, cell 9 the replying user and
                    // ReTimeLabel the reply date.
                    if (replyShow == 0)
                    {
                        // A blank reply time means no reply. A reply whose reAudit is 0 is also
                        // shown as not replied, and its user and time are cleared.
                        if (((Label)item.FindControl("ReTimeLabel")).Text.Trim() == string.Empty)
                        {
                            item.Cells[7].Text = "未回复";
                        }
                        else
                        {
                            if (row["reAudit"].ToString().Trim() == "0")
                            {
                                item.Cells[7].Text = "未回复";
                                item.Cells[9].Text = "";
                                ((Label)item.FindControl("ReTimeLabel")).Text = "";
                            }
                            else
                            {
                                item.Cells[7].Text = "已回复";
                                // Cell 9 holds a user id that is replaced by the user's fullName,
                                // or by an empty string when the lookup fails.
                                item.Cells[9].Text = this.ReplyUserName(item.Cells[9].Text);
                                ((Label)item.FindControl("ReTimeLabel")).ToolTip = ((Label)item.FindControl("ReTimeLabel")).Text;
                                ((Label)item.FindControl("ReTimeLabel")).Text = Convert.ToDateTime(((Label)item.FindControl("ReTimeLabel")).Text).ToShortDateString();
                            }
                        }
                        // The full post time stays in the tooltip while the cell shows only the
                        // short date.
                        item.Cells[6].ToolTip = item.Cells[6].Text;
                        item.Cells[6].Text = Convert.ToDateTime(item.Cells[6].Text).ToShortDateString();
                        ((Label)item.FindControl("TimeLabel")).Visible = false;
                        ((HyperLink)item.FindControl("TitleHyperLink")).ToolTip = Server.HtmlDecode(((HyperLink)item.FindControl("TitleHyperLink")).Text);
                        // The title is cut to Width minus 350; widths under 350 are raised to 400
                        // so at least 50 remain, e.g. 300 becomes 400 and the cut length is 50.
                        if (Width < 350)
                        {
                            Width = 400;
                        }
                        ((HyperLink)item.FindControl("TitleHyperLink")).Text = this.GetSubString(((HyperLink)item.FindControl("TitleHyperLink")).Text, Width - 350);
                    }
                    else {
                        ((HyperLink)item.FindControl("PTitleHyperLink")).ToolTip = Server.HtmlDecode(((HyperLink)item.FindControl("PTitleHyperLink")).Text);
                        // The same rule applies with 250 for the panel title: a width of 200
                        // becomes 300, giving a cut length of 50.
                        if (Width < 250)
                        {
                            Width = 300;
                        }
                        ((HyperLink)item.FindControl("PTitleHyperLink")).Text = this.GetSubString(((HyperLink)item.FindControl("PTitleHyperLink")).Text, Width - 250);
                        // A blank retime means there is no reply, so the reply panel is hidden for
                        // everyone.
                        if (row["retime"].ToString().Trim() == string.Empty)
                        {
                            ((Panel)item.FindControl("preply")).Visible = false;
                        }
                        else
                        {
                            // Managers see every reply. Others need IsShowReply or IsViewer and an
                            // audited reply, after which the row's gate value decides.
                            if (this.IsManage)
                            {
                                ((Panel)item.FindControl("preply")).Visible = true;
                            }
                            else if (this.IsShowReply || this.IsViewer)
                            {
                                if (row["reAudit"].ToString().Trim() == "0")
                                {
                                    ((Panel)item.FindControl("preply")).Visible = false;
                                }
                                else
                                {
                                    // Gate 1 shows the reply only when GateId is 2 and otherwise
                                    // shows a notice. Gate 2, and gate 3 when GateId is not 2,
                                    // replace the reply with a login link for users without a
                                    // UserName; for signed-in users they leave the panel as the
                                    // markup set it.
                                    switch (row["gate"].ToString())
                                    {
                                        case "1":
                                            if (GateId.ToString() == "2")//信箱只允许内网播放
                                                ((Panel)item.FindControl("preply")).Visible = true;
                                            else
                                            {
                                                ((Panel)item.FindControl("preply")).Visible = false;
                                                ((Label)item.FindControl("replyMessage")).Visible = true;
                                                ((Label)item.FindControl("replyMessage")).Text = "当前回复内容只能内网用户访问";
                                            }
                                            break;
                                        case "2":
                                            if (UserName == "")
                                            {
                                                // Passport login: the link carries the server id,
                                                // the encoded current URL, the root and auth. Auth
                                                // is the lowercase hex MD5 of the server key, server
                                                // id, raw URL and root joined together.
                                                if (Common.Config.SSOLoginMode)
                                                {
                                                    string url;
                                                    string authStr;
                                                    url = HttpContext.Current.Request.Url.ToString();
                                                    authStr = Common.Config.SSOServerKey + Common.Config.SSOServerId + url + Common.Config.SSORoot;
                                                    // Encoding comes after authStr is built, so the hash
                                                    // covers the raw URL while the link carries the
                                                    // encoded form.
                                                    url = HttpContext.Current.Server.UrlEncode(url);
                                                    authStr = FormsAuthentication.HashPasswordForStoringInConfigFile(authStr, "MD5").ToLower();
                                                    ((Panel)item.FindControl("preply")).Visible = false;
                                                    ((Label)item.FindControl("replyMessage")).Visible = true;
                                                    ((Label)item.FindControl("replyMessage")).Text = "浏览此回复内容需要身份认证！<a class='passportlogin' href='" + Common.Config.SSOPassportUrl + "/login?server=" + Common.Config.SSOServerId + "&url=" + url + "&root=" + Common.Config.SSORoot + "&auth=" + authStr + "' >请登录！</a>";
                                                }
                                                else
                                                {
                                                    // Without passport mode the link goes to the local
                                                    // login page with the encoded current URL.
                                                    string url;
                                                    url = HttpContext.Current.Request.Url.ToString();
                                                    url = HttpContext.Current.Server.UrlEncode(url);
                                                    ((Panel)item.FindControl("preply")).Visible = false;
                                                    ((Label)item.FindControl("replyMessage")).Visible = true;
                                                    ((Label)item.FindControl("replyMessage")).Text = "浏览此回复内容需要身份认证！<a class='userlogin' href='/user/zmkm.aspx?url=" + url + "' >请登录！</a>";
                                                }
                                            }
                                            break;
                                        case "3"://跨单位允许内外网访问
                                            if (GateId.ToString() == "2")//信箱只允许内网播放
                                                ((Panel)item.FindControl("preply")).Visible = true;
                                            else
                                            {

                                                // Outside GateId 2 this repeats the gate 2 login
                                                // handling.
                                                if (UserName == "")
                                                {
                                                    if (Common.Config.SSOLoginMode)
                                                    {
                                                        string url;
                                                        string authStr;
                                                        url = HttpContext.Current.Request.Url.ToString();
                                                        authStr = Common.Config.SSOServerKey + Common.Config.SSOServerId + url + Common.Config.SSORoot;
                                                        url = HttpContext.Current.Server.UrlEncode(url);
                                                        authStr = FormsAuthentication.HashPasswordForStoringInConfigFile(authStr, "MD5").ToLower();
                                                        ((Panel)item.FindControl("preply")).Visible = false;
                                                        ((Label)item.FindControl("replyMessage")).Visible = true;
                                                        ((Label)item.FindControl("replyMessage")).Text = "浏览此回复内容需要身份认证！<a class='passportlogin' href='" + Common.Config.SSOPassportUrl + "/login?server=" + Common.Config.SSOServerId + "&url=" + url + "&root=" + Common.Config.SSORoot + "&auth=" + authStr + "' >请登录！</a>";
                                                    }
                                                    else
                                                    {
                                                        string url;
                                                        url = HttpContext.Current.Request.Url.ToString();
                                                        url = HttpContext.Current.Server.UrlEncode(url);
                                                        ((Panel)item.FindControl("preply")).Visible = false;
                                                        ((Label)item.FindControl("replyMessage")).Visible = true;
                                                        ((Label)item.FindControl("replyMessage")).Text = "浏览此回复内容需要身份认证！<a class='userlogin' href='/user/zmkm.aspx?url=" + url + "' >请登录！</a>";
                                                    }
                                                }

                                            }
                                            break;
                                        // Any other gate value, including an empty one, shows the
                                        // reply.
                                        default:
                                            ((Panel)item.FindControl("preply")).Visible = true;
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                ((Panel)item.FindControl("preply")).Visible = false;
                            }
                        }
                        // The admin panel stays visible only for managers.
                        if (!this.IsManage)
                        {
                            ((Panel)item.FindControl("padmin")).Visible = false;
                        }
                        // Managers see the reply state from retime alone. Viewers allowed by
                        // IsShowReply or IsViewer see unaudited replies as not replied, and all
                        // others get no label.
                        if (this.IsManage)
                        {
                            ((Label)item.FindControl("PReplyLabel")).Visible = true;
                            if (row["retime"].ToString().Trim() == "")
                            {
                                ((Label)item.FindControl("PReplyLabel")).Text = "回复状态：未回复";
                            }
                            else
                            {

                                ((Label)item.FindControl("PReplyLabel")).Text = "回复状态：已回复";
                            }
                        }
                        else if (this.IsShowReply || this.IsViewer)
                        {
                            ((Label)item.FindControl("PReplyLabel")).Visible = true;
                            if (row["retime"].ToString().Trim() == "")
                            {
                                ((Label)item.FindControl("PReplyLabel")).Text = "回复状态：未回复";
                            }
                            else if (row["reAudit"].ToString().Trim() == "0")
                            {
                                ((Label)item.FindControl("PReplyLabel")).Text = "回复状态：未回复";
                            }
                            else
                            {
                                ((Label)item.FindControl("PReplyLabel")).Text = "回复状态：已回复";
                            }
                        }
                        else
                        {
                            ((Label)item.FindControl("PReplyLabel")).Visible = false;
                        }
                        // The poster's IP label is hidden unless the IsShowIp site parameter
                        // allows it.
                        if (!this.IsShowIp)
                        {
                            ((Label)item.FindControl("IpLabel")).Visible = false;
                        }



                    }
                }
                j++;
            }
        }
        //主要
        private void getAparams()
        {
            // getAparamsBase turns the itemParameters text into a table. Exactly 29 entries
            // selects the full set with the more link text and em; any other count selects the
            // shorter set with t.
            Hashtable TestHash = getAparamsBase(this.itemParameters.Text.Trim());
            if (TestHash.Count == 29)
            {
                // auto maps to a width of 200 pixels.
                if (TestHash["width"].ToString() == "auto")
                {
                    Width = 200;
                }
                else
                {
                    Width = Convert.ToInt32(TestHash["width"]);
                }
                bigClassPkId = Convert.ToInt32(TestHash["bigClassId"]);
                num = Convert.ToInt32(TestHash["recorderNum"]);
                layoutTemplateId = Convert.ToInt32(TestHash["layoutTemplateId"]);

                topMoreInfoImageVar = TestHash["topMoreInfoImageVar"].ToString();

                CurrentPage = Convert.ToInt32(TestHash["currentPage"].ToString());
                PageSize = Convert.ToInt32(TestHash["pageSize"].ToString());
                MenuId = Convert.ToInt32(TestHash["menuId"]);
                enableMore = Convert.ToInt32(TestHash["em"]);
                nsyName = TestHash["name"].ToString();
                messageBoardCss = TestHash["cssname"].ToString();

            }
            else
            {
                // In the shorter set, a missing or non-numeric value shows an alert, writes a
                // script that goes back in history and ends the response.
                try
                {
                    if (TestHash["width"].ToString() == "auto")
                    {
                        Width = 200;
                    }
                    else
                    {
                        Width = Convert.ToInt32(TestHash["width"]);
                    }
           
                    bigClassPkId = Convert.ToInt32(TestHash["bigClassId"]);
                    num = Convert.ToInt32(TestHash["recorderNum"]);
                    layoutTemplateId = Convert.ToInt32(TestHash["layoutTemplateId"]);
                    isView = Convert.ToInt32(TestHash["t"]);
                    CurrentPage = Convert.ToInt32(TestHash["currentPage"].ToString());
                    PageSize = Convert.ToInt32(TestHash["pageSize"].ToString());
                    MenuId = Convert.ToInt32(TestHash["menuId"]);
                    nsyName = TestHash["name"].ToString();
                    messageBoardCss = TestHash["cssname"].ToString();
                }
                catch
                {
                    alert("您输入的参数有误!");
                    Response.Write("<script>history.back()</script>");
                    Response.End();
                }
            }
        }
        /// <summary>
        /// 当前用户是否为管理员
        /// </summary>
        private bool IsManage
        {
            get
            {
                // True when any module assignment row exists for the current UserId and
                // bigClassPkId. Each access runs the query again, and init may read it up to three
                // times per grid item.
                GetData gd = new GetData();
                DataSet ds = gd.ModuleAssignByUsersIdAndBigClassId(this.UserId, this.bigClassPkId);
                if (ds.Tables["table"].Rows.Count != 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// 是否允许显示回复信息
        /// </summary>
        private bool IsShowReply
        {
            get
            {
                // Scans the messageBoard site parameters for isshowrespondflag in any letter case.
                // pvalue 1 gives true, other numbers give false, and a missing row or any failure
                // gives true; when several rows match, the last one wins.
                DataSet ds;
                try
                {
                    ds = new GetData().GetSiteparaData("messageBoard");
                    bool bln = true;
                    foreach (DataRow dr in ds.Tables["table"].Rows)
                    {
                        switch (dr["pcode"].ToString().ToLower())
                        {
                            case "isshowrespondflag":
                                bln = (Convert.ToInt32(dr["pvalue"].ToString()) == 1 ? true : false);
                                break;
                        }
                    }
                    return bln;
                }
                catch
                {
                    return true;
                }
            }
        }
        /// <summary>
        /// 是否允许显示留言人Ip地址信息
        /// </summary>
        private bool IsShowIp
        {
            get
            {
                // Same rule as IsShowReply, applied to the isshowip parameter.
                DataSet ds;
                try
                {
                    ds = new GetData().GetSiteparaData("messageBoard");
                    bool bln = true;
                    foreach (DataRow dr in ds.Tables["table"].Rows)
                    {
                        switch (dr["pcode"].ToString().ToLower())
                        {
                            case "isshowip":
                                bln = (Convert.ToInt32(dr["pvalue"].ToString()) == 1 ? true : false);
                                break;
                        }
                    }
                    return bln;
                }
                catch
                {
                    return true;
                }
            }
        }
        /// <summary>
        /// 表格列表时留言标题裁减的长度
        /// </summary>
        private int ListWidth
        {
            get
            {
                // Returns the showlistwidth value, or 0 when it is absent, in which case every
                // non-negative Width takes the wide layout. There is no try here, so a query
                // failure or a non-numeric value throws.
                DataSet ds = new GetData().GetSiteparaData("messageBoard");
                int _Value = 0;
                foreach (DataRow dr in ds.Tables["table"].Rows)
                {
                    switch (dr["pcode"].ToString().ToLower())
                    {
                        case "showlistwidth":
                            _Value = Convert.ToInt32(dr["pvalue"].ToString());
                            break;
                    }
                }
                return _Value;
            }
        }
        /// <summary>
        /// 将空格和<,>过滤
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public string FormatString(string str)
        {
            // Order matters: angle brackets are escaped before carriage returns become <br>, so
            // the new tags are not escaped; e.g. "a", CR, "<b" becomes "a<br>&lt;b". Line feeds
            // are left as they are.
            str = str.Replace(" ", "&nbsp;");
            str = str.Replace("<", "&lt;");
            str = str.Replace(">", "&gt;");
            str = str.Replace("\r", "<br>");
            return str;
        }
        /// <summary>
        /// 回复人员
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        protected string ReplyUserName(string userId)
        {
            try
            {
                // Returns fullName only when exactly one user matches; a non-numeric id, no match
                // or any error yields an empty string.
                DataSet ds = new GetData().UsersByPkId(Convert.ToInt32(userId));
                if (ds.Tables["table"].Rows.Count == 1)
                {
                    return ds.Tables["table"].Rows[0]["fullName"].ToString();
                }
                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        private bool ProcessSqlStr(string Str, ref string outStr)
        {
            // Returns false and sets outStr to the first listed fragment found in the URL-decoded
            // input. Empty input returns true with outStr unchanged, and any exception returns
            // false.
            bool ReturnValue = true;

            try
            {
                if (Str != "")
                {
                    string SqlStr = "'| and |exec |insert |select |delete |update |count | * |chr |mid |master " +
                                  "|truncate |char |declare |xp_ |% |@ |& |; |: ";
                    string[] anySqlStr = SqlStr.Split('|');
                    foreach (string ss in anySqlStr)
                    {
                        // The search uses the trimmed fragment, so outStr keeps the listed
                        // spacing, e.g. " and ", while the match was made on "and".
                        if (HttpUtility.UrlDecode(Str).IndexOf(ss.Trim()) >= 0)
                        {
                            ReturnValue = false;
                            outStr = ss;
                            break;
                        }
                    }
                }
            }
            catch
            {
                ReturnValue = false;
            }
            return ReturnValue;
        }
        private bool IsViewer
        {
            get
            {
                try
                {
                    // A missing session value converts to false, and a value that cannot be
                    // converted is caught and also gives false.
                    return Convert.ToBoolean(Session["IsViewer"]);
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                Session["IsViewer"] = value;
            }
        }

    }
}
