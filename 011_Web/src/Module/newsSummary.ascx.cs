/*
 * Renders a list of news items for a page module. Parameters encoded in the itemParameters text
 * box are parsed into fields, and the module's big class name is looked up. That name selects a
 * fixed pipe-delimited list, which is passed to NewsByBigClassIds to fetch rows. Each returned row
 * then gets extra string columns holding ready-made HTML (link, tooltip, badges, CSS classes),
 * driven by the enable* flags and site-wide Config values, and the view is bound to newsRepeater.
 * Parameter parsing must run before init because init reads every field it sets, and both run only
 * on the first request, not on postbacks.
 */
using System;
using System.Data;
using System.Collections;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;
using Common;
using DataAccess;
namespace Web.Module
{
    public class newsSummary : ModuleBase
    {
        /// <summary>
        /// Either "auto" or a number with "px" appended by getAparams; for example, "300" becomes
        /// "300px".
        /// </summary>
        public string Width;
        /// <summary>
        /// Row count requested from the data layer when PageSize is 0.
        /// </summary>
        public int recNum;
        public string flagPic;

        public int CurrentPage;
        /// <summary>
        /// When non-zero, this replaces recNum as the row count and suppresses the more link.
        /// </summary>
        public int PageSize;
        /// <summary>
        /// Must be non-zero, together with PageSize 0 and a non-zero enableMore, for the more link
        /// to be built.
        /// </summary>
        public int layoutTemplateId;
        /// <summary>
        /// Key used to look up the class name that decides which list is passed to the data layer.
        /// </summary>
        public int bigClassPkId;


        protected string newImageVar;
        protected string hotImageVar;
        protected string topImageVar;
        /// <summary>
        /// Text or markup for the more link. An empty value falls back to a default label, and
        /// every '#' in it is rendered as '='.
        /// </summary>
        protected string topMoreInfoImageVar;

        /// <summary>
        /// A value of 1 turns on title truncation, and interceptNums sets the limit in double-width
        /// characters (see GetSubStringNew).
        /// </summary>
        protected int userIntercept;
        protected int interceptNums;

        protected string newListTitle;
        protected string newsCss;
        protected string nsyName;


        /// <summary>
        /// Each enable* switch is on only when it equals 1, except enableMore and
        /// enableReleaseTime, whose other values are handled where they are used.
        /// </summary>
        protected int enableFlag;
        protected int enableNews;
        protected int enableHot;
        protected int enableTop;
        protected int enableMore;
        protected int enableClick;
        protected int enableReleaseTime;
        protected int enableDepartment;

        /// <summary>
        /// Stays null unless enableFlag is 1 and flagPic is non-blank.
        /// </summary>
        protected string showflagPic;
        protected string NewsTarget;

        /// <summary>
        /// Set to 1 when Config.IsShowinfo is true, which gives each plain news link a title
        /// tooltip.
        /// </summary>
        protected int NewsTip;
        /// <summary>
        /// Finished HTML for the more link, or an empty string.
        /// </summary>
        protected string showMore;
        protected string menuId;

        protected string _className;

        protected Repeater newsRepeater;
        protected TextBox itemParameters;

        protected void Page_Load(object sender, EventArgs e)
        {
            // On postbacks neither method runs, so the fields parsed here keep their default
            // values for that request.
            if (!IsPostBack)
            {
                getAparams();
                init();
            }
        }

        private void init()
        {
            GetData gd = new GetData();
            DataSet ds = new DataSet();
            int dataSetRow;
            // A PageSize of 0 means no paging, so recNum sets the row count. For example, recNum 8
            // with PageSize 0 asks for 8 rows, while PageSize 20 asks for 20.
            if (PageSize == 0)
            {
                dataSetRow = recNum;
            }
            else
            {
                dataSetRow = PageSize;
            }

            DataSet dss = new DataSet();
            // Any failure in the lookup, such as an empty result with no row 0, leaves ClassName
            // empty. An empty name matches no case below and leaves ltCode empty.
            try
            {
                dss = new GetData().BigClassByPkId(bigClassPkId);
                ClassName = dss.Tables[0].Rows[0]["name"].ToString();
            }
            catch
            {
                ClassName = "";
            }
            string ltCode = "";
            // Only these four exact class names map to a list. Each list is pipe-delimited with a
            // pipe at both ends, and any other name passes an empty string.
            switch (ClassName)
            {
                case "江北教育动态栏目": { ltCode = "|112|217|"; break; }
                case "教育局通知文件栏目": { ltCode = "|210|273|359|"; break; }
                case "教育教研信息栏目": { ltCode = "|211|213|212|214|266519|"; break; }
                case "教育党建信息栏目": { ltCode = "|266585|266586|266587|"; break; }
                default: break;
            }

            // Only the table named "table" in the result is used. The view wraps that table, so
            // the columns added next go onto the table itself.
            ds = gd.NewsByBigClassIds(ltCode, dataSetRow);
            DataView dvUCInfo01 = new DataView();
            dvUCInfo01.Table = ds.Tables["table"];

            // The added columns default to string type and start as DBNull in every row. The loop
            // below fills them with HTML fragments for the repeater template.
            dvUCInfo01.Table.Columns.Add("newHref");
            dvUCInfo01.Table.Columns.Add("newTip");
            dvUCInfo01.Table.Columns.Add("newsLiCss");
            dvUCInfo01.Table.Columns.Add("enableNews");
            dvUCInfo01.Table.Columns.Add("enableHot");
            dvUCInfo01.Table.Columns.Add("enableTop");
            dvUCInfo01.Table.Columns.Add("enableClick");
            dvUCInfo01.Table.Columns.Add("enableReleaseTime");
            dvUCInfo01.Table.Columns.Add("enableDepartment");
            dvUCInfo01.Table.Columns.Add("enableLock");

            // The more link appears only for an unpaged list inside a layout template with
            // enableMore set. An enableMore of 1 places it at rightTop, and any other non-zero
            // value places it at rightBottom.
            if (PageSize == 0 && layoutTemplateId != 0 && enableMore != 0)
            {
                if (topMoreInfoImageVar.Trim() == "")
                {
                    topMoreInfoImageVar = "更多&gt;&gt;";
                }
                string postion = "";
                if (enableMore == 1)
                {
                    postion = "rightTop";
                }
                else
                {
                    postion = "rightBottom";
                }
                showMore = "<div class=\"nsy-newsMore\" ><a class=\"nsy-aMore " + postion + "\" target=\"_blank\" href=\"" + PathPrefix + "moreInfo.aspx?menuId=" + menuId + "\" >" + topMoreInfoImageVar.Replace("#", "=") + "</a></div>";
            }
            else
            {
                showMore = "";
            }
            // A Config.newsOpenMode of 1 opens articles in a new window, and any other value keeps
            // them in the same one.
            if (Common.Config.newsOpenMode == 1)
            {
                NewsTarget = "_blank";
            }
            else
            {
                NewsTarget = "_self";
            }
            if (Common.Config.IsShowinfo == true)
            {
                NewsTip = 1;
            }
            else
            {
                NewsTip = 0;
            }


            #region 条目循环
            // Each row is rewritten in place. The steps run in a fixed order because later steps
            // read intactTitle after earlier ones have changed it.
            foreach (DataRowView drv in dvUCInfo01)
            {
                // The tooltip is taken before the subheading swap and truncation, so it carries
                // the row's full original intactTitle. It is attribute-encoded and wrapped as a
                // complete title="..." attribute.
                if (NewsTip == 1)
                {
                    drv.Row["newTip"] = "title=\"" + HttpUtility.HtmlAttributeEncode(drv.Row["intactTitle"].ToString()) + "\"";
                }
                else
                {
                    drv.Row["newTip"] = "";
                }

                // A row flagged with useSubHeading shows its subheading instead of the title from
                // here on.
                if (drv.Row["useSubHeading"].ToString().Trim() == "1")
                {
                    drv.Row["intactTitle"] = drv.Row["subheading"];
                }

                // Truncation is tested against character count but cut by display width. For
                // example, interceptNums 5 and an eight-character Chinese title give a width limit
                // of 10, so five characters are kept and an ellipsis is appended.
                if (userIntercept == 1)
                {
                    if (drv.Row["intactTitle"].ToString().Length > interceptNums)
                    {
                        drv.Row["intactTitle"] = GetSubStringNew(drv.Row["intactTitle"].ToString().Trim(), interceptNums * 2) + "…";
                    }
                }

                // Rows with useListTitle 1 link to the URL stored in listTitle instead of the
                // article page, and they carry no tooltip attribute.
                if (drv.Row["useListTitle"].ToString().Trim() == "1")
                {
                    drv.Row["newsLiCss"] = " nsy-newsListTitle";

                    string IndexUrls = "";
                    if (drv.Row["listTitle"].ToString() == "" || drv.Row["listTitle"].ToString() == "http://")
                    {
                        IndexUrls = "#";
                    }
                    else
                    {
                        IndexUrls = LinkUrl(drv.Row["listTitle"].ToString());
                    }

                    drv.Row["newHref"] = "<a class=\"nsy-newsListTitle\" target=\"" + NewsTarget + "\" href=\"" + HttpUtility.HtmlAttributeEncode(IndexUrls) + "\" >" + HttpUtility.HtmlEncode(drv.Row["intactTitle"].ToString()) + "</a>";
                }
                else
                {
                    // Plain rows link to newsInfo.aspx by pkId and include the prepared tooltip
                    // attribute, with the title text HTML-encoded.
                    drv.Row["newHref"] = "<a class=\"nsy-newsTitle\" target=\"" + NewsTarget + "\" href=\"" + PathPrefix + "newsInfo.aspx?pkId=" + drv.Row["pkId"] + "\" " + drv.Row["newTip"] + " >" + HttpUtility.HtmlEncode(drv.Row["intactTitle"].ToString()) + "</a>";
                }

                // newsLiCss accumulates classes across the badge checks, starting from DBNull,
                // which concatenates as empty. For example, a list-title row that is also latest
                // and hot ends as " nsy-newsListTitle nsy-newsLatest nsy-newsHot".
                if (enableNews == 1)
                {
                    DateTime dt = Convert.ToDateTime(drv.Row["updateTime"].ToString());
                    TimeSpan date = DateTime.Now - dt;
                    // A row counts as latest when its age is above 0 and at most
                    // Config.showNewHours hours. With 48 configured, an update 30 hours old
                    // qualifies, while one 50 hours old or one dated in the future does not.
                    if ((date.TotalHours > 0) && (date.TotalHours <= Convert.ToDouble(Config.showNewHours)))
                    {
                        drv.Row["newsLiCss"] = drv.Row["newsLiCss"] + " nsy-newsLatest";
                        // A configured image replaces the text badge, and an empty setting falls
                        // back to a styled span.
                        if (newImageVar.ToString().Trim() != "")
                        {
                            drv.Row["enableNews"] = "<img alt=\"最新\" class=\"nsy-newsLatest\" src=\"" + newImageVar + "\" />";
                        }
                        else
                        {
                            drv.Row["enableNews"] = "<span class=\"nsy-newsLatest\">最新</span>";
                        }
                    }
                    else
                    {
                        drv.Row["newsLiCss"] = drv.Row["newsLiCss"];
                        drv.Row["enableNews"] = "";
                    }
                }
                else
                {
                    drv.Row["newsLiCss"] = drv.Row["newsLiCss"];
                    drv.Row["enableNews"] = "";
                }
                if (enableHot == 1)
                {
                    // A row is hot when its click count is at least Config.showHotClick. The click
                    // column must hold an integer string, or Convert.ToInt32 throws.
                    if (Convert.ToInt32(drv.Row["click"].ToString().Trim()) >= Config.showHotClick)
                    {
                        drv.Row["newsLiCss"] = drv.Row["newsLiCss"] + " nsy-newsHot";
                        if (hotImageVar != "")
                        {
                            drv.Row["enableHot"] = "<img alt=\"最热\" class=\"nsy-newsHot\" src=\"" + hotImageVar + "\" />";
                        }
                        else
                        {
                            drv.Row["enableHot"] = "<span class=\"nsy-newsHot\">最热</span>";
                        }
                    }
                    else
                    {
                        drv.Row["newsLiCss"] = drv.Row["newsLiCss"];
                        drv.Row["enableHot"] = "";
                    }
                }
                else
                {
                    drv.Row["newsLiCss"] = drv.Row["newsLiCss"];
                    drv.Row["enableHot"] = "";
                }
                if (enableTop == 1)
                {
                    // The top badge applies only when isTop parses to exactly 1.
                    if (Convert.ToInt32(drv.Row["isTop"].ToString().Trim()) == 1)
                    {
                        drv.Row["newsLiCss"] = drv.Row["newsLiCss"] + " nsy-newsTop";
                        if (topImageVar != "")
                        {
                            drv.Row["enableTop"] = "<img alt=\"置顶\" class=\"nsy-newsTop\" src=\"" + topImageVar + "\" />";
                        }
                        else
                        {
                            drv.Row["enableTop"] = "<span class=\"nsy-newsTop\">置顶</span>";
                        }
                    }
                    else
                    {
                        drv.Row["newsLiCss"] = drv.Row["newsLiCss"];
                        drv.Row["enableTop"] = "";
                    }
                }
                else
                {
                    drv.Row["newsLiCss"] = drv.Row["newsLiCss"];
                    drv.Row["enableTop"] = "";
                }
                if (enableClick == 1)
                {
                    drv.Row["enableClick"] = "<span class=\"nsy-newsClick\">" + drv.Row["click"] + "</span>";
                }
                else
                {
                    drv.Row["enableClick"] = "";
                }
                // Any positive enableReleaseTime is passed to ConvertDate as its second argument,
                // which decides how updateTime is shown.
                if (enableReleaseTime > 0)
                {
                    string cDate = ConvertDate(drv.Row["updateTime"].ToString(), enableReleaseTime);
                    drv.Row["enableReleaseTime"] = "<span class=\"nsy-newsTime\">" + cDate + "</span>";
                }
                else
                {
                    drv.Row["enableReleaseTime"] = "";
                }
                if (enableDepartment == 1)
                {
                    drv.Row["enableDepartment"] = "<span class=\"nsy-newsDepartment\">" + drv.Row["Department"] + "</span>";
                }
                else
                {
                    drv.Row["enableDepartment"] = "";
                }
                // A gate value above 0 adds a fixed lock icon.
                if (Convert.ToInt32(drv.Row["gate"]) > 0)
                {
                    drv.Row["enableLock"] = "<img alt=\"lock\" class=\"nsy-newsLock\" src=\"/images/resfile/lock.gif\" />";
                }
                else
                {
                    drv.Row["enableLock"] = "";
                }
            }
            #endregion

            // An empty result gets one placeholder row whose only filled column is newHref, so the
            // repeater still renders a single no-data item.
            if (dvUCInfo01.Count == 0)
            {
                DataRowView drv = dvUCInfo01.AddNew();
                drv["newHref"] = "<span>暂无数据</span>";
            }

            // showflagPic keeps its previous value, which is null on a fresh instance, unless both
            // conditions hold.
            if (enableFlag == 1)
            {
                if (flagPic.ToString().Trim() != "")
                {
                    showflagPic = "<img alt=\"\" class=\"nsy-newsFlag\" src=\"" + flagPic + "\" />";
                }
            }
            // Binding comes last so the repeater sees the finished columns and any placeholder
            // row.
            newsRepeater.DataSource = dvUCInfo01;
            newsRepeater.DataBind();
        }

        /// <summary>
        /// Returns url unchanged when it is an absolute http or https address or a relative path,
        /// and "#" otherwise. Text with a colon before the first '/', '?' or '#', such as
        /// "mailto:x", is rejected. In "/a/b?x=1:2" the colon comes after '/', so it passes. The
        /// checks use a trimmed copy, but the untrimmed input is what gets returned.
        /// </summary>
        private static string LinkUrl(string url)
        {
            string u = url.Trim();
            Uri parsed;
            if (Uri.TryCreate(u, UriKind.Absolute, out parsed))
            {
                return (parsed.Scheme == Uri.UriSchemeHttp || parsed.Scheme == Uri.UriSchemeHttps) ? url : "#";
            }
            int colon = u.IndexOf(':');
            int end = u.IndexOfAny(new char[] { '/', '?', '#' });
            if (colon >= 0 && (end < 0 || colon < end))
            {
                return "#";
            }
            return url;
        }

        /// <summary>
        /// Cuts str to at most length display units, counting 2 for each character that encodes to
        /// two bytes in GB2312 and 1 for any other. For "ab中文c" with length 4, 'a' and 'b' reach 2
        /// and '中' reaches 4, so "ab中" is returned. With length 3, '中' would reach 4, so it is not
        /// kept and "ab" is returned. A string whose total width stays below length comes back
        /// whole.
        /// </summary>
        public string GetSubStringNew(string str, int length)
        {
            string RetVal = str;
            int Counter = 0;
            int CutPos = 0;
            System.Text.Encoding tmpEncode = System.Text.Encoding.GetEncoding("gb2312");

            for (int i = 0; i < RetVal.Length; i++)
            {
                if (tmpEncode.GetBytes(RetVal.Substring(i, 1)).Length == 2)
                {
                    Counter += 2;
                }
                else
                {
                    Counter++;
                }

                if (Counter <= length)
                {
                    CutPos++;
                }

                if (Counter >= length)
                {
                    return RetVal.Substring(0, CutPos);
                }
            }

            return RetVal;
        }

        /// <summary>
        /// Reads settings from the Hashtable that getAparamsBase builds from the itemParameters
        /// text. Keys read through ToString() must be present, or a NullReferenceException is
        /// thrown. Keys passed straight to Convert.ToInt32, such as "eh" or "ed", give 0 when
        /// missing. Non-numeric values throw FormatException either way.
        /// </summary>
        private void getAparams()
        {
            Hashtable ht = getAparamsBase(itemParameters.Text.Trim());

            Width = ht["width"].ToString();
            if (Width != "auto")
            {
                Width = Width + "px";
            }
            bigClassPkId = Convert.ToInt32(ht["bigClassId"]);
            recNum = Convert.ToInt32(ht["recorderNum"]);
            layoutTemplateId = Convert.ToInt32(ht["layoutTemplateId"]);
            flagPic = ht["flagPic"].ToString();
            newImageVar = ht["newImageVar"].ToString();
            hotImageVar = ht["hotImageVar"].ToString();
            topImageVar = ht["topImageVar"].ToString();
            topMoreInfoImageVar = ht["topMoreInfoImageVar"].ToString();

            CurrentPage = Convert.ToInt32(ht["currentPage"].ToString());
            PageSize = Convert.ToInt32(ht["pageSize"].ToString());

            userIntercept = Convert.ToInt32(ht["userIntercept"].ToString());
            interceptNums = Convert.ToInt32(ht["interceptNums"].ToString());

            enableFlag = Convert.ToInt32(ht["ef"].ToString());
            enableNews = Convert.ToInt32(ht["en"].ToString());
            enableHot = Convert.ToInt32(ht["eh"]);
            enableTop = Convert.ToInt32(ht["et"]);
            enableMore = Convert.ToInt32(ht["em"]);
            enableClick = Convert.ToInt32(ht["ec"]);
            enableReleaseTime = Convert.ToInt32(ht["ert"]);
            enableDepartment = Convert.ToInt32(ht["ed"]);

            nsyName = ht["name"].ToString();
            newsCss = ht["cssname"].ToString();
            menuId = ht["menuId"].ToString();
        }
        /// <summary>
        /// Exposes the class name that init looked up, which is empty when the lookup failed.
        /// </summary>
        public string ClassName
        {
            get
            {
                return _className;
            }
            set
            {
                _className = value;
            }
        }
    }
}
