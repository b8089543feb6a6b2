/*
 * Renders a list of news items selected by click count for one category. Page_Load runs
 * getAparams, which parses the control's itemParameters text into fields, and then init, which
 * depends on those fields. init fetches up to num rows from NewsByClick and adds computed string
 * columns to the returned table. It fills those columns row by row with link targets, tooltips,
 * truncated titles and optional badge HTML, then binds the view to newsTopRepeater. Site-wide
 * switches come from Common.Config, and per-instance switches come from the parsed parameters.
 */
namespace Web.Module
{
    using DataAccess;
    using System;
    using System.Collections;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public class newsTop : ModuleBase
    {
        protected Repeater newsTopRepeater;
        protected TextBox itemParameters;
        protected string Width;
        protected int num;
        protected string flagPic;
        protected int CurrentPage;
        protected int PageSize;
        protected int layoutTemplateId;
        protected int bigClassPkId;
        protected string newImageVar;
        protected string hotImageVar;
        protected string topImageVar;
        protected int userIntercept;
        protected int interceptNums;
        protected string newListTitle;
        protected int enableFlag;
        protected int enableNews;
        protected int enableHot;
        protected int enableTop;
        protected int enableClick;
        protected int enableReleaseTime;
        protected int enableDepartment;
        protected string showflagPic;
        protected string NewsTarget;
        protected int NewsTip;
        protected string newsTopCss;
        protected string nsyName;

        protected void Page_Load(object sender, EventArgs e)
        {
            // getAparams must run first because init reads num, bigClassPkId, the image paths and
            // every enable flag it sets. If the order were swapped, those fields would still hold
            // their defaults of 0 or null.
            this.getAparams();
            this.init();
        }

        private void init()
        {
            GetData Ginfo = new GetData();
            DataSet ds = new DataSet();
            ds = Ginfo.NewsByClick(base.GradeId, base.GateId, this.num, this.bigClassPkId);
            DataView myDataView = new DataView();
            myDataView.Table = ds.Tables["table"];
            // The added columns are untyped columns that receive finished HTML fragments or CSS
            // class lists for the repeater. Each row starts with DBNull in them, and the string
            // concatenation below turns DBNull into an empty string.
            myDataView.Table.Columns.Add("newHref");
            myDataView.Table.Columns.Add("newTip");
            myDataView.Table.Columns.Add("newsLiCss");
            myDataView.Table.Columns.Add("enableNews");
            myDataView.Table.Columns.Add("enableHot");
            myDataView.Table.Columns.Add("enableTop");
            myDataView.Table.Columns.Add("enableClick");
            myDataView.Table.Columns.Add("enableReleaseTime");
            myDataView.Table.Columns.Add("enableDepartment");
            myDataView.Table.Columns.Add("target");
            myDataView.Table.Columns.Add("aCss");
            // A newsOpenMode of 1 opens links in a new window and any other value opens them in
            // the same frame. The same choice is written to every row.
            if (Common.Config.newsOpenMode == 1)
            {
                this.NewsTarget = "_blank";
            }
            else
            {
                this.NewsTarget = "_self";
            }
            if (Common.Config.IsShowinfo)
            {
                this.NewsTip = 1;
            }
            else
            {
                this.NewsTip = 0;
            }
            // Rows are edited in place through Drv.Row, so the changes land in the underlying
            // DataTable that the repeater binds at the end.
            foreach (DataRowView Drv in myDataView)
            {
                Drv.Row["target"] = this.NewsTarget;
                // The tooltip is built before the subheading swap and before truncation, so with
                // NewsTip 0 it carries the full original title even when the shown title is
                // shortened. With NewsTip 1 it joins update time, author and click count behind
                // their fixed labels, and the whole string is HTML-encoded.
                if (this.NewsTip == 1)
                {
                    Drv.Row["newTip"] = HttpUtility.HtmlEncode("发表时间：" + Drv.Row["updateTime"].ToString() + "  作者：" + Drv.Row["Author"].ToString() + "  访问次数：" + Drv.Row["click"].ToString());
                }
                else
                {
                    Drv.Row["newTip"] = HttpUtility.HtmlEncode(Drv.Row["intactTitle"].ToString());
                }
                // When useSubHeading is "1", the displayed title becomes the subheading, and that
                // text is what gets truncated and encoded next.
                if (Drv.Row["useSubHeading"].ToString().Trim() == "1")
                {
                    Drv.Row["intactTitle"] = Drv.Row["subheading"].ToString();
                }
                // Length is counted in characters, but GetSubStringNew receives twice
                // interceptNums. For example, with interceptNums 10, a 15-character title becomes
                // GetSubStringNew(title, 20) plus "…", while a 10-character title is left whole.
                if ((this.userIntercept == 1) && (Drv.Row["intactTitle"].ToString().Length > this.interceptNums))
                {
                    Drv.Row["intactTitle"] = this.GetSubStringNew(Drv.Row["intactTitle"].ToString().Trim(), this.interceptNums * 2) + "…";
                }
                // Encoding comes after truncation, so the cut works on raw text and cannot split
                // an entity such as &amp;.
                Drv.Row["intactTitle"] = HttpUtility.HtmlEncode(Drv.Row["intactTitle"].ToString());
                if (Drv.Row["useListTitle"].ToString().Trim() == "1")
                {
                    Drv.Row["newsLiCss"] = " nsy-newsListTitle";
                    if ((Drv.Row["listTitle"].ToString() == "") || (Drv.Row["listTitle"].ToString() == "http://"))
                    {
                        Drv.Row["newHref"] = "#";
                    }
                    else
                    {
                        Drv.Row["newHref"] = Drv.Row["listTitle"].ToString();
                    }
                    Drv.Row["aCss"] = "nsy-newsListTitle";
                }
                else
                {
                    Drv.Row["aCss"] = "nsy-hotArticleTitle";
                    // A static page is linked only when the site's IsStatic mode is 2 and the
                    // row's isStatic is "1". Otherwise the link is newsInfo.aspx keyed by pkId,
                    // with PathPrefix in front of both forms.
                    if ((Common.Config.IsStatic == 2) && (Drv.Row["isStatic"].ToString() == "1"))
                    {
                        Drv.Row["newHref"] = this.PathPrefix + "news/" + Drv.Row["staticurl"];
                    }
                    else
                    {
                        Drv.Row["newHref"] = this.PathPrefix + "newsInfo.aspx?pkId=" + Drv.Row["pkId"];
                    }
                }
                // An item counts as new when its age in hours is above 0 and at most showNewHours.
                // With showNewHours 24, an item updated 5 hours ago gets the badge, while one
                // updated 30 hours ago or stamped in the future does not. Convert.ToDateTime
                // throws on an unparsable updateTime, and nothing in this control catches it.
                if (this.enableNews == 1)
                {
                    DateTime ictime = Convert.ToDateTime(Drv.Row["updateTime"].ToString());
                    TimeSpan ts = DateTime.Now - ictime;
                    if ((ts.TotalHours > 0.0) && (ts.TotalHours <= Convert.ToDouble(Common.Config.showNewHours)))
                    {
                        // Class names accumulate in the order list title, latest, hot, top. For
                        // example, a non-list row that is both new and pinned ends as "
                        // nsy-newsLatest nsy-newsTop", with the leading space coming from the
                        // empty DBNull start.
                        Drv.Row["newsLiCss"] = Drv.Row["newsLiCss"] + " nsy-newsLatest";
                        // A non-blank image path renders an img badge; otherwise a text span with
                        // the fixed label is used.
                        if (this.newImageVar.ToString().Trim() != "")
                        {
                            Drv.Row["enableNews"] = "<img alt=\"最新\" class=\"nsy-newsLatest\" src=\"" + this.newImageVar + "\" />";
                        }
                        else
                        {
                            Drv.Row["enableNews"] = "<span class=\"nsy-newsLatest\">最新</span>";
                        }
                    }
                    else
                    {
                        Drv.Row["newsLiCss"] = Drv.Row["newsLiCss"];
                        Drv.Row["enableNews"] = "";
                    }
                }
                else
                {
                    Drv.Row["newsLiCss"] = Drv.Row["newsLiCss"];
                    Drv.Row["enableNews"] = "";
                }
                if (this.enableHot == 1)
                {
                    // Hot means a click count at or above showHotClick, so a threshold of 100
                    // marks an item with exactly 100 clicks. A blank or non-numeric click value
                    // makes Convert.ToInt32 throw.
                    if (Convert.ToInt32(Drv.Row["click"].ToString().Trim()) >= Common.Config.showHotClick)
                    {
                        Drv.Row["newsLiCss"] = Drv.Row["newsLiCss"] + " nsy-newsHot";
                        if (this.hotImageVar != "")
                        {
                            Drv.Row["enableHot"] = "<img alt=\"最热\" class=\"nsy-newsHot\" src=\"" + this.hotImageVar + "\" />";
                        }
                        else
                        {
                            Drv.Row["enableHot"] = "<span class=\"nsy-newsHot\">最热</span>";
                        }
                    }
                    else
                    {
                        Drv.Row["newsLiCss"] = Drv.Row["newsLiCss"];
                        Drv.Row["enableHot"] = "";
                    }
                }
                else
                {
                    Drv.Row["newsLiCss"] = Drv.Row["newsLiCss"];
                    Drv.Row["enableHot"] = "";
                }
                if (this.enableTop == 1)
                {
                    // Only an isTop value that parses to exactly 1 marks the row as pinned; any
                    // other number leaves the badge empty.
                    if (Convert.ToInt32(Drv.Row["isTop"].ToString().Trim()) == 1)
                    {
                        Drv.Row["newsLiCss"] = Drv.Row["newsLiCss"] + " nsy-newsTop";
                        if (this.topImageVar != "")
                        {
                            Drv.Row["enableTop"] = "<img alt=\"置顶\" class=\"nsy-newsTop\" src=\"" + this.topImageVar + "\" />";
                        }
                        else
                        {
                            Drv.Row["enableTop"] = "<span class=\"nsy-newsTop\">置顶</span>";
                        }
                    }
                    else
                    {
                        Drv.Row["newsLiCss"] = Drv.Row["newsLiCss"];
                        Drv.Row["enableTop"] = "";
                    }
                }
                else
                {
                    Drv.Row["newsLiCss"] = Drv.Row["newsLiCss"];
                    Drv.Row["enableTop"] = "";
                }
                if (this.enableClick == 1)
                {
                    Drv.Row["enableClick"] = "<span class=\"nsy-newsClick\">" + Drv.Row["click"] + "</span>";
                }
                else
                {
                    Drv.Row["enableClick"] = "";
                }
                // Any positive enableReleaseTime turns the date on. That same value is handed,
                // together with the raw updateTime string, to the base class's ConvertDate, which
                // produces the shown text.
                if (this.enableReleaseTime > 0)
                {
                    string cdate = this.ConvertDate(Drv.Row["updateTime"].ToString(), this.enableReleaseTime);
                    Drv.Row["enableReleaseTime"] = "<span class=\"nsy-newsTime\">" + cdate + "</span>";
                }
                else
                {
                    Drv.Row["enableReleaseTime"] = "";
                }
                if (this.enableDepartment == 1)
                {
                    // This requires a Department column in the query result, because the DataRow
                    // indexer throws when the column is absent.
                    Drv.Row["enableDepartment"] = "<span class=\"nsy-newsDepartment\">" + Drv.Row["Department"] + "</span>";
                }
                else
                {
                    Drv.Row["enableDepartment"] = "";
                }
            }
            // showflagPic is assigned only here. When flags are off or flagPic is blank, it keeps
            // its previous value, which is null on a fresh control.
            if ((this.enableFlag == 1) && (this.flagPic.ToString().Trim() != ""))
            {
                this.showflagPic = "<img alt=\"\" class=\"nsy-newsFlag\" src=\"" + this.flagPic + "\" />";
            }
            this.newsTopRepeater.DataSource = myDataView;
            this.newsTopRepeater.DataBind();
        }

        private void getAparams()
        {
            // getAparamsBase turns the trimmed parameter text into a hashtable, and the keys read
            // below must match the ones it produces.
            Hashtable htmltab = base.getAparamsBase(this.itemParameters.Text.Trim());
            // A width of "auto" is kept as is, and any other value gets "px" appended, so "300"
            // becomes "300px". The comparison is case-sensitive, so "Auto" would become "Autopx".
            this.Width = htmltab["width"].ToString();
            if (this.Width != "auto")
            {
                this.Width = this.Width + "px";
            }
            // Keys passed straight to Convert.ToInt32 yield 0 when missing, because converting a
            // null object gives 0. Keys read through ToString(), such as "width", "flagPic",
            // "currentPage" or "en", throw NullReferenceException when missing.
            this.bigClassPkId = Convert.ToInt32(htmltab["bigClassId"]);
            this.num = Convert.ToInt32(htmltab["recorderNum"]);
            this.layoutTemplateId = Convert.ToInt32(htmltab["layoutTemplateId"]);
            this.flagPic = htmltab["flagPic"].ToString();
            this.newImageVar = htmltab["newImageVar"].ToString();
            this.hotImageVar = htmltab["hotImageVar"].ToString();
            this.topImageVar = htmltab["topImageVar"].ToString();
            this.CurrentPage = Convert.ToInt32(htmltab["currentPage"].ToString());
            this.PageSize = Convert.ToInt32(htmltab["pageSize"].ToString());
            this.userIntercept = Convert.ToInt32(htmltab["userIntercept"].ToString());
            this.interceptNums = Convert.ToInt32(htmltab["interceptNums"].ToString());
            // The short keys map to the switches as follows: ef is the flag image, en the new
            // badge, eh the hot badge, et the pinned badge, ec the click count, ert the release
            // time and ed the department. Each switch is compared against 1 in init, except ert,
            // which is checked for a value above 0.
            this.enableFlag = Convert.ToInt32(htmltab["ef"].ToString());
            this.enableNews = Convert.ToInt32(htmltab["en"].ToString());
            this.enableHot = Convert.ToInt32(htmltab["eh"]);
            this.enableTop = Convert.ToInt32(htmltab["et"]);
            this.enableClick = Convert.ToInt32(htmltab["ec"]);
            this.enableReleaseTime = Convert.ToInt32(htmltab["ert"]);
            this.enableDepartment = Convert.ToInt32(htmltab["ed"]);
            this.nsyName = htmltab["name"].ToString();
            this.newsTopCss = htmltab["cssname"].ToString();
        }
    }
}
