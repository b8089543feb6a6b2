/*
 * Renders one page of the site from a layout template: either a single article chosen by the pkId
 * query value, or, when template=infosearch, the results of an information search, with the
 * template id read from a cookie. Page_Load runs the site's serial check on first load and then
 * always calls init, which finds the article and its template and hands the template's item names
 * and HTML pieces to layout. layout interleaves those pieces with the modules built by LoadModule,
 * and all of them are added to the left placeholder. The news field is set only in article mode,
 * and it decides whether the article-only items can render.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DataAccess;
using SystemFramework;

namespace Web
{
    /// <summary>
    /// 文章页：newsInfo.aspx?pkId= 显示一篇文章，按文章的内容页模板（itemType）排版；
    /// 模板中的文章页元素（100–116，201 为正文）取自文章本身，与 previewEffect 的示例值一一对应。
    /// newsInfo.aspx?template=infosearch 显示信息查询的结果（模板取自 infoSearch 写下的 cookie）。
    /// </summary>
    public partial class newsInfo : ArtDesign
    {
        /// <summary>
        /// Every piece of HTML and every module control of the page goes into this placeholder,
        /// because layout makes it the parent before anything is shown.
        /// </summary>
        protected System.Web.UI.WebControls.PlaceHolder left;
        protected string bgpic;

        /// <summary>
        /// Null in infosearch mode and before init finds the article; LoadModule uses null to skip
        /// the items that need article data.
        /// </summary>
        private DataRow news;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The serial check runs only on the first request and is not repeated on a postback.
            if (!IsPostBack)
            {
                int result = CheckSNCommonUser();
                if (result > 60)
                {
                    Response.Redirect("Error.aspx?type=expSN");
                }
                else if (result == -1)
                {
                    Response.Redirect("Error.aspx?type=err");
                }
                InitStopContextMenu();
            }
            // init runs on postbacks too, because controls added with LoadControl exist only for
            // the request that adds them and must be rebuilt each time for their state and events
            // to work.
            init();
        }

        private void init()
        {
            int layoutTemplateId;
            // In search mode no article is loaded, so news stays null and the template id comes
            // from the cookie.
            if (template == "infosearch")
            {
                try
                {
                    // A missing cookie, which gives a null reference, or a value that is not a
                    // number falls into the catch and gives template id 0.
                    layoutTemplateId = Convert.ToInt32(HttpUtility.UrlDecode(Request.Cookies["layouttemplateid"].Value.Trim()));
                }
                catch
                {
                    layoutTemplateId = 0;
                }
            }
            else
            {
                DataSet ds = new GetData().NewsByPkIdAndClick(newsId, GradeId, GateId);
                // newsId is 0 when pkId is missing or not a number; an empty result sends the
                // visitor to the 404 page.
                if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                {
                    // Response.Redirect with one argument ends the response, so nothing after it
                    // runs for this request.
                    Response.Redirect("Error.aspx?type=404");
                    return;
                }
                news = ds.Tables[0].Rows[0];
                // An article's itemType holds the id of its page template.
                layoutTemplateId = Convert.ToInt32(news["itemType"].ToString());
                Page.Title = news["intactTitle"].ToString() + "－" + ApplicationConfiguration.CompanyName;
            }

            DataSet ds1 = new GetData().LayoutTemplateByPkId(layoutTemplateId);
            if (ds1 == null || ds1.Tables.Count == 0 || ds1.Tables[0].Rows.Count == 0)
            {
                Response.Redirect("Error.aspx?type=404");
                return;
            }
            DataRow dr = ds1.Tables[0].Rows[0];
            string templateCode = dr["template"].ToString();
            string[] itemNames = splitNames(dr["itemName"].ToString());
            string[] layoutItems = splitItem(templateCode);
            // bgpic is either empty or a complete style attribute, so markup can place it inside a
            // tag as it is; e.g. a bgpic column of "img/a.jpg" gives
            // style="background:url(img/a.jpg)".
            if (dr["bgpic"].ToString() == "")
            {
                bgpic = "";
            }
            else
            {
                bgpic = "style=\"background:url(" + dr["bgpic"].ToString() + ")\"";
            }
            layout(itemNames, layoutItems);
        }

        /// <summary>
        /// Template piece i is written before module i, and the piece after the last module, if
        /// there is one, ends the page. For example, names ["001", "201"] and pieces ["&lt;a&gt;",
        /// "&lt;b&gt;", "&lt;c&gt;"] give &lt;a&gt;, the banner, &lt;b&gt;, the body, &lt;c&gt;.
        /// layoutItems must have at least as many entries as itemNames, or the loop throws.
        /// </summary>
        private void layout(string[] itemNames, string[] layoutItems)
        {
            parent = left;
            for (int i = 0; i < itemNames.Length; i++)
            {
                show(layoutItems[i]);
                // A name may carry parameters after a '?', as in "107?width=300"; the part before
                // it picks the module, and the part after it is passed on, or an empty string when
                // there is none.
                string[] nameParams = itemNames[i].Split('?');
                LoadModule(nameParams[0], nameParams.Length > 1 ? nameParams[1] : "");
            }
            // A template with no trailing piece makes this index out of range; the empty catch
            // lets the page render without it.
            try
            {
                show(layoutItems[itemNames.Length]);
            }
            catch
            {
            }
        }

        private void LoadModule(string itemName, string aParams)
        {
            // This first switch handles the items that work in both modes; codes found in neither
            // switch add nothing to the page.
            switch (itemName)
            {
                case "000":
                    showItem("OnlineStatistics", aParams);
                    break;
                case "001":
                    showItem("banner", aParams);
                    break;
                case "002":
                    showItem("menuLayout", aParams);
                    break;
                case "003":
                    showItem("library", aParams);
                    break;
                case "004":
                    showItem("AddToFavorite", aParams);
                    break;
                case "005":
                case "006":
                    showItem("remind", aParams);
                    break;
                case "007":
                    showItem("SetHomePage", aParams);
                    break;
                case "108":
                case "200":
                    // Each decorated column item starts from page 1 with page size 0 in the base
                    // page's paging fields, whatever an earlier item left in them.
                    currentPage = 1;
                    pageSize = 0;
                    beautifyItem(aParams);
                    break;
                case "201":
                    // In search mode the body slot shows the search-result module instead of
                    // article text.
                    if (news == null)
                    {
                        showItem("infoSearchResult", aParams);
                    }
                    else
                    {
                        show("<div class=\"nsy-newsContent\">" + content + "</div>");
                    }
                    break;
            }
            // The items below read article columns, so they are skipped in search mode.
            if (news == null)
            {
                return;
            }
            switch (itemName)
            {
                case "100":
                    // Module parameters are '@'-separated key=value pairs, so extra values are
                    // appended with '@', as in "width=300@menuId=4".
                    showItem("itemNav", aParams + "@menuId=" + news["MenuId"].ToString());
                    break;
                case "101":
                    showTitle(HttpUtility.HtmlEncode(news["subheading"].ToString()), aParams);
                    break;
                case "102":
                    showTitle(HttpUtility.HtmlEncode(news["intactTitle"].ToString()), aParams);
                    break;
                case "103":
                    string author = HttpUtility.HtmlEncode(news["Author"].ToString());
                    string mail = news["AuthorMail"].ToString();
                    // An empty author hides the item, since return leaves LoadModule with nothing
                    // shown; when there is a mail address, the name becomes a mailto link.
                    if (author == "")
                        return;
                    if (mail != "")
                        author = "<a href=\"mailto:" + HttpUtility.HtmlAttributeEncode(mail) + "\">" + author + "</a>";
                    showFont("作者：" + author);
                    break;
                case "104":
                    showFont("发表时间：" + news["updateTime"].ToString());
                    break;
                case "110":
                    showFont("访问次数：" + news["click"].ToString());
                    break;
                case "105":
                    string source = HttpUtility.HtmlEncode(news["CopyFrom"].ToString());
                    string from = news["copyFromLink"].ToString();
                    if (source == "")
                        return;
                    if (from != "" && from != "http://")
                        source = "<a href=\"" + HttpUtility.HtmlAttributeEncode(from) + "\">" + source + "</a>";
                    showFont("来源：" + source);
                    break;
                case "106":
                    showItem("itemReview", aParams + "@newsId=" + newsId);
                    break;
                case "107":
                    showItem("correlation", aParams + "@newsId=" + newsId + "@about=" + news["about"].ToString());
                    break;
                case "111":
                    showLockStepNews(aParams);
                    break;
                case "112":
                    showItem("set_font", aParams);
                    break;
                case "113":
                    showItem("set_print", aParams);
                    break;
                case "114":
                    showItem("set_close", aParams);
                    break;
                case "115":
                    showItem("set_scroll", aParams);
                    break;
                case "116":
                    showItem("set_zoom", aParams);
                    break;
            }
        }

        /// <summary>
        /// 正文：手工分页（pageType 2）时只显示当前页
        /// </summary>
        private string content
        {
            // A pageType of "2" or "0" passes the stored text to the base page's manualPaging; any
            // other value returns the whole text unchanged.
            get
            {
                string text = news["content"].ToString();
                string pageType = news["pageType"].ToString();
                if (pageType == "2" || pageType == "0")
                {
                    return manualPaging(pageType, text);
                }
                return text;
            }
        }

        /// <summary>
        /// 上一条/下一条：同栏目中按发布先后排在本文前后的文章
        /// </summary>
        private void showLockStepNews(string itemParameters)
        {
            // The display style is the value of the first parameter, so "style=2@..." gives "2";
            // with no '=' it is "0", and the default layout is used.
            string type = itemParameters.Split('@')[0].Split('=').Length > 1 ? itemParameters.Split('@')[0].Split('=')[1] : "0";
            // Reads up to 10000 articles of this article's column; the neighbours come from the
            // order of these rows.
            DataSet ds = new GetData().NewsByBigClassIdAndpassed(GradeId, GateId, Convert.ToInt32(news["bigClassId"].ToString()), 1, 10000, 1);
            DataRow up = null;
            DataRow down = null;
            DataRowCollection rows = ds.Tables[0].Rows;
            // For example, rows with pkId 9, 7 and 5 and current article 7 give 9 as previous and
            // 5 as next; if the article is not among the rows, both stay null.
            for (int i = 0; i < rows.Count; i++)
            {
                if (rows[i]["pkId"].ToString() == newsId.ToString())
                {
                    if (i > 0) up = rows[i - 1];
                    if (i < rows.Count - 1) down = rows[i + 1];
                    break;
                }
            }
            // A missing neighbour gives "#" as its link and 没有了 as its title.
            string upUrl = up == null ? "#" : "newsInfo.aspx?pkId=" + up["pkId"].ToString();
            string upTitle = up == null ? "没有了" : HttpUtility.HtmlEncode(up["intactTitle"].ToString());
            string downUrl = down == null ? "#" : "newsInfo.aspx?pkId=" + down["pkId"].ToString();
            string downTitle = down == null ? "没有了" : HttpUtility.HtmlEncode(down["intactTitle"].ToString());
            string text;
            // Style 1 stacks two bare links, style 2 also shows each neighbour's title, and any
            // other value puts both links on one line split by " | ".
            switch (type)
            {
                case "1":
                    text = "<div class=\"nsy-newsUpDown\" ><span class=\"nsy-newsUp\" style=\"display: block;\"><a href=\"" + upUrl + "\" target=\"_self\" title=\"" + upTitle + "\">上一条</a></span><span class=\"nsy-newsDown\"><a href=\"" + downUrl + "\" target=\"_self\" title=\"" + downTitle + "\">下一条</a></span></div>";
                    break;
                case "2":
                    text = "<div class=\"nsy-newsUpDown\" ><span class=\"nsy-newsUp\" style=\"display: block;\"><span>上一条：</span><a href=\"" + upUrl + "\" target=\"_self\" title=\"" + upTitle + "\" >" + upTitle + "</a></span><span class=\"nsy-newsDown\"><span>下一条：</span><a href=\"" + downUrl + "\" target=\"_self\" title=\"" + downTitle + "\" >" + downTitle + "</a></span></div>";
                    break;
                default:
                    text = "<div class=\"nsy-newsUpDown\" ><span class=\"nsy-newsUp\"><a href=\"" + upUrl + "\" target=\"_self\" title=\"" + upTitle + "\">上一条</a></span><span class=\"nsy-Split\"> | </span><span class=\"nsy-newsDown\"><a href=\"" + downUrl + "\" target=\"_self\" title=\"" + downTitle + "\">下一条</a></span></div>";
                    break;
            }
            show(text);
        }

        /// <summary>
        /// Text is not encoded here, because callers pass text that is already encoded and may hold
        /// a link.
        /// </summary>
        private void showFont(string str)
        {
            show("<span>" + str.Trim() + "</span>");
        }

        private void showTitle(string title, string itemParameters)
        {
            // The width is the value of the first parameter, so "width=400@..." gives a 400px
            // span; without '=' the width is left empty.
            string width = itemParameters.Split('@')[0].Split('=').Length > 1 ? itemParameters.Split('@')[0].Split('=')[1] : "";
            show("<span style=\"width:" + width + "px\">" + title.Trim() + "</span>");
        }

        /// <summary>
        /// 修饰栏目（108/200）：参数按位置 isArtDesign,width,searchType,bigClassId,recorderNum，同 previewEffect
        /// </summary>
        private void beautifyItem(string itemParameters)
        {
            // Values are taken by position, not by key, and each must be "key=value" with an
            // integer value; at least five are needed, or this throws. For example,
            // "isArtDesign=1@width=300@searchType=0@bigClassId=12@recorderNum=8" gives itemParams
            // "width=300@bigClassId=12@recorderNum=8@layoutTemplateId=0" and draws the column as a
            // decorated box.
            string[] parameters = itemParameters.Trim().Split('@');
            int[] value = new int[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                value[i] = Convert.ToInt32(parameters[i].Split('=')[1]);
            }
            int isArtDesign = value[0];
            int width = value[1];
            int bigClassId = value[3];
            int recorderNum = value[4];
            // A column id with no row throws here.
            DataRow row = new GetData().BigClassByPkId(bigClassId).Tables["table"].Rows[0];
            // name, item and itemParams are base-page fields, and they are set here before
            // SetDesignImage and the output call that follow.
            name = row["name"].ToString();
            item = row["code"].ToString().Trim();
            itemParams = "width=" + width + "@bigClassId=" + bigClassId + "@recorderNum=" + recorderNum + "@layoutTemplateId=0";
            SetDesignImage(bigClassId, false);
            if (isArtDesign == 1)
            {
                OutDiv(name);
            }
            else
            {
                loadMoudle();
            }
        }

        private void showItem(string item, string aParams)
        {
            // Each module is ./Module/<name>.ascx and must contain a TextBox with id
            // itemParameters, which is how the module receives its settings.
            Control control = Page.LoadControl("./Module/" + item + ".ascx");
            parent.Controls.Add(control);
            // ClientID is read after the control joins the page, because it depends on the
            // control's place in the control tree; e.g. "width=300" becomes "width=300@id="
            // followed by that id.
            aParams = aParams + "@id=" + control.ClientID;
            ((TextBox)control.FindControl("itemParameters")).Text = aParams;
        }

        private int newsId
        {
            get
            {
                try
                {
                    // A missing pkId converts to 0, and text that is not a number also gives 0
                    // through the catch.
                    return Convert.ToInt32(Request.QueryString["pkId"]);
                }
                catch
                {
                    return 0;
                }
            }
        }

        private string template
        {
            get
            {
                // A missing value gives ""; otherwise the value is trimmed and lower-cased, so
                // "InfoSearch" also matches.
                string value = Request.QueryString["template"];
                return value == null ? "" : value.Trim().ToLower();
            }
        }
    }
}
