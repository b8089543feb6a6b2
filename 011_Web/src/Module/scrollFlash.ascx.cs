/*
 * Prepares image-news rows for a scrolling slideshow control. getAparams parses the itemParameters
 * text into fields and derives element ids from ClientID. init then fetches rows with
 * NewsByBigClassIdAndisImageNewsAndPassed for the configured big class and page. It adds columns
 * holding each slide's image name, target URL and encoded title, plus the same badge fragments
 * used by the news list, and binds the one view to both listRepeater and listRepeater1. Both steps
 * run on every request, postbacks included, and getAparams must come first because init depends on
 * the fields it sets.
 */
using System;
using System.Data;
using System.Collections;
using System.Data.SqlClient;
using Common;
using System.Text;
using DataAccess;
using System.Web.UI.WebControls;
using System.Web;

namespace Web.Module
{
    public class scrollFlashNews1 : ModuleBase
    {
        /// <summary>
        /// Pixel width as a number. "auto" becomes 200, and the value feeds the inline width of the
        /// more link.
        /// </summary>
        protected int Width;

        protected int bigClassPkId;
        protected int num;
        protected int CurrentPage;
        protected int PageSize;
        protected int layoutTemplateId;
        protected string topMoreInfoImageVar;

        protected string showCode;
        protected string showMore;
        protected int imgHeight;
        protected int imgWidth;

        protected string scrollFlashNewsCss;
        protected string nsyName;

        protected string scrollType;

        /// <summary>
        /// These element ids combine a fixed prefix with ClientID, so two instances of the control
        /// on one page get different ids.
        /// </summary>
        protected string boxId;
        protected string itemId;
        protected string numId;

        protected int userIntercept;
        protected int interceptNums;

        protected int enableFlag;
        protected int enableNews;
        protected int enableHot;
        protected int enableTop;
        protected int enableMore;
        protected int enableClick;
        protected int enableReleaseTime;
        protected int enableDepartment;

        public string flagPic;
        protected string showflagPic;
        protected string newImageVar;
        protected string hotImageVar;
        protected string topImageVar;
        /// <summary>
        /// Number of fetched rows, recorded before the rows are processed.
        /// </summary>
        protected int count;


        protected string menuId;

        protected Repeater listRepeater;
        protected Repeater listRepeater1;
        protected TextBox itemParameters;

        protected void Page_Load(object sender, EventArgs e)
        {
            getAparams();
            init();
        }

        private void init()
        {
            GetData gd = new GetData();
            DataSet ds = new DataSet();
            int dataSetRow;
            // PageSize 0 means num, read from recorderNum, sets the row count; otherwise PageSize
            // does. For example, num 5 with PageSize 0 asks for 5 rows.
            if (PageSize == 0)
            {
                dataSetRow = num;
            }
            else
            {
                dataSetRow = PageSize;
            }

            ds = gd.NewsByBigClassIdAndisImageNewsAndPassed(GradeId, -1, bigClassPkId, CurrentPage, dataSetRow, 0);
            DataView dvScrollNews = new DataView();
            dvScrollNews.Table = ds.Tables["table"];

            // flashimg, flashurl and flashtitle carry one slide each. The remaining columns hold
            // the badge fragments and start as DBNull strings.
            dvScrollNews.Table.Columns.Add("flashimg");
            dvScrollNews.Table.Columns.Add("flashurl");
            dvScrollNews.Table.Columns.Add("flashtitle");

            dvScrollNews.Table.Columns.Add("newTip");
            dvScrollNews.Table.Columns.Add("newsLiCss");
            dvScrollNews.Table.Columns.Add("enableNews");
            dvScrollNews.Table.Columns.Add("enableHot");
            dvScrollNews.Table.Columns.Add("enableTop");
            dvScrollNews.Table.Columns.Add("enableClick");
            dvScrollNews.Table.Columns.Add("enableReleaseTime");
            dvScrollNews.Table.Columns.Add("enableDepartment");
            
            
            count = dvScrollNews.Table.Rows.Count;
            foreach (DataRowView drv in dvScrollNews)
            {
                // The subheading swap happens before newTip is taken. Here the tooltip therefore
                // holds the subheading when one is used, though still the untruncated text.
                if (drv["useSubHeading"].ToString() == "1")
                {
                    drv["intactTitle"] = drv["subheading"];
                }

                // newTip stores HTML-encoded plain text, not a complete title attribute.
                drv.Row["newTip"] = HttpUtility.HtmlEncode(drv["intactTitle"].ToString());


                // Truncation uses the same width rule as the news list. The check is on character
                // count, and GetSubStringNew cuts to interceptNums * 2 units before an ellipsis is
                // added.
                if (userIntercept == 1)
                {
                    if (drv["intactTitle"].ToString().Length > interceptNums)
                    {
                        drv["intactTitle"] = GetSubStringNew(drv["intactTitle"].ToString().Trim(), interceptNums * 2) + "…";
                    }
                }

                // imageName is copied as text, with no path added to it.
                drv["flashimg"] = drv["imageName"].ToString();

                if (drv["useListTitle"].ToString() == "1")
                {
                    if (drv["listTitle"].ToString() == "" || drv["listTitle"].ToString() == "http://")
                    {
                        drv["flashurl"] = "#";
                    }
                    else
                    {
                        drv["flashurl"] = LinkUrl(drv["listTitle"].ToString());
                    }
                }
                else
                {
                    // Static article pages are used only when Config.IsStatic is exactly 2 and the
                    // row's isStatic is "1"; otherwise the link goes to newsInfo.aspx by pkId.
                    if (Common.Config.IsStatic == 2 && drv["isStatic"].ToString() == "1")
                    {
                        drv["flashurl"] = PathPrefix + "news/" + drv["staticurl"].ToString();
                    }
                    else
                    {
                        drv["flashurl"] = PathPrefix + "newsInfo.aspx?pkId=" + drv["pkId"].ToString();
                    }
                }

                // The slide title is encoded after truncation, so the ellipsis is part of the
                // encoded text.
                drv["flashtitle"] = HttpUtility.HtmlEncode(drv["intactTitle"].ToString());

                // The badge logic matches the news list. Latest means an age in (0,
                // Config.showNewHours] hours, hot means click is at least Config.showHotClick, and
                // top means isTop equals 1. newsLiCss gathers one class for each badge that
                // applies.
                if (enableNews == 1)
                {
                    DateTime dt = Convert.ToDateTime(drv.Row["updateTime"].ToString());
                    TimeSpan date = DateTime.Now - dt;
                    if ((date.TotalHours > 0) && (date.TotalHours <= Convert.ToDouble(Config.showNewHours)))
                    {
                        drv.Row["newsLiCss"] = drv.Row["newsLiCss"] + " nsy-newsLatest";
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
                // Any positive value is handed to ConvertDate to pick how the date is displayed.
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

            }

            // The more block is built only for unpaged lists inside a layout template with
            // enableMore 1. With Width 300, its inline style reads width:300px.
            if (PageSize == 0 && layoutTemplateId != 0)
            {
                StringBuilder sb = new StringBuilder();
                if (enableMore == 1)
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
                    // Each '#' in the configured text is shown as '='.
                    sb.Append("<div class=\"nsy-scrollFlashNewsMore\" style=\"width:" + Width + "px;\" ><a class=\"nsy-aMore " + postion + "\" target=\"_blank\" href=\"" + PathPrefix + "moreInfo.aspx?menuId=" + menuId + "\" >" + topMoreInfoImageVar.Replace('#', '=') + "</a></div>");
                    showMore = sb.ToString();
                }
                else
                {
                    showMore = "";
                }
            }
            else
            {
                showMore = "";
            }
            // showflagPic is set only when enableFlag is 1 and flagPic is non-blank; otherwise it
            // keeps its prior value.
            if (enableFlag == 1)
            {
                if (flagPic.ToString().Trim() != "")
                {
                    showflagPic = "<img alt=\"\" class=\"nsy-newsFlag\" src=\"" + flagPic + "\" />";
                }
            }
            // Both repeaters bind the same view, so they list the same rows in the same order.
            listRepeater.DataSource = dvScrollNews;
            listRepeater.DataBind();
            listRepeater1.DataSource = dvScrollNews;
            listRepeater1.DataBind();
        }

        /// <summary>
        /// Uses the same filter as the news list. Absolute http and https URLs and relative paths
        /// pass unchanged. Other absolute URIs, and text with a colon before the first '/', '?' or
        /// '#', become "#".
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
        /// Keys read through ToString() must be present, and keys passed straight to
        /// Convert.ToInt32 give 0 when missing. "width" is special-cased so that "auto" becomes 200
        /// instead of failing conversion.
        /// </summary>
        private void getAparams()
        {
            Hashtable ht = getAparamsBase(itemParameters.Text.Trim());
            if (ht["width"].ToString() == "auto")
            {
                Width = 200;
            }
            else
            {
                Width = Convert.ToInt32(ht["width"]);
            }
            bigClassPkId = Convert.ToInt32(ht["bigClassId"]);
            num = Convert.ToInt32(ht["recorderNum"]);
            layoutTemplateId = Convert.ToInt32(ht["layoutTemplateId"]);
            topMoreInfoImageVar = ht["topMoreInfoImageVar"].ToString();

            CurrentPage = Convert.ToInt32(ht["currentPage"].ToString());
            PageSize = Convert.ToInt32(ht["pageSize"].ToString());

            enableMore = Convert.ToInt32(ht["em"]);

            nsyName = ht["name"].ToString();
            scrollFlashNewsCss = ht["cssname"].ToString();

            scrollType = ht["contributeSortType"].ToString();

            boxId = "Box01" + this.ClientID;
            itemId = "Content01" + this.ClientID;
            numId = "Num01" + this.ClientID;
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

            flagPic = ht["flagPic"].ToString();
            newImageVar = ht["newImageVar"].ToString();
            hotImageVar = ht["hotImageVar"].ToString();
            topImageVar = ht["topImageVar"].ToString();

            // The image size values are parsed as integers and must be numeric.
            imgWidth = Convert.ToInt32(ht["imgWidth"].ToString());
            imgHeight = Convert.ToInt32(ht["imgHeight"].ToString());

            // menuId stays a string and is inserted into the more link URL as it is.
            menuId = ht["menuId"].ToString();
        }
    }
}
