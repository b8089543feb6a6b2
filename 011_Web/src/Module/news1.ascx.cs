/*
 * Renders a news list for one class id, with the first row pulled out as a headline. Page_Load
 * calls getAparams, which copies the settings text into fields, and then init. init fetches the
 * rows, adds display columns, fills them row by row and binds newsRepeater. The headline's title
 * link, summary, id and address go into the tt fields instead of the repeater. showMore and
 * showflagPic hold optional markup, left in fields for output.
 */
namespace Web.Module
{
    using DataAccess;
    using System;
    using System.Collections;
    using System.Data;
    using System.Web;

    public class news1 : ModuleBase
    {
        public int bigClassPkId;
        public int CurrentPage;
        public string flagPic;
        protected int enableClick;
        protected int enableDepartment;
        protected int enableFlag;
        protected int enableHot;
        protected int enableMore;
        protected int enableNews;
        protected int enableReleaseTime;
        protected int enableTop;
        protected int interceptNums;
        protected int jjLength;
        public int layoutTemplateId;
        protected int deslength;
        protected System.Web.UI.WebControls.TextBox itemParameters;
        protected string menuId;
        protected string NewsTarget;
        protected int NewsTip;
        protected string newImageVar;
        protected string newListTitle;
        protected System.Web.UI.WebControls.Repeater newsRepeater;
        protected string newsCss;
        protected string showflagPic;
        protected string showMore;
        public int recNum;
        public int PageSize;
        protected string nsyName;
        protected string hotImageVar;
        protected string topImageVar;
        protected int userIntercept;
        public String Width;
        protected string topMoreInfoImageVar;
        protected string ttJianjie;
        protected string ttJianjieUrl;
        protected string ttPkid;
        protected string ttTitle;

        /// <summary>
        /// Copies the settings from the itemParameters text into fields. Most flags (ef, en, eh,
        /// et, ec, ed) turn a feature on only when they equal 1. A positive ert is passed on to
        /// ConvertDate, and a nonzero em picks where the more link goes.
        /// </summary>
        private void getAparams()
        {
            Hashtable aparamsBase = this.getAparamsBase(this.itemParameters.Text.Trim());
            this.Width = aparamsBase["width"].ToString();
            // A numeric width gains a pixel unit, so 300 becomes "300px"; "auto" is kept as it is.
            if (this.Width != "auto")
            {
                this.Width = this.Width + "px";
            }
            this.bigClassPkId = Convert.ToInt32(aparamsBase["bigClassId"]);
            this.recNum = Convert.ToInt32(aparamsBase["recorderNum"]);
            this.layoutTemplateId = Convert.ToInt32(aparamsBase["layoutTemplateId"]);
            this.flagPic = aparamsBase["flagPic"].ToString();
            this.newImageVar = aparamsBase["newImageVar"].ToString();
            this.hotImageVar = aparamsBase["hotImageVar"].ToString();
            this.topImageVar = aparamsBase["topImageVar"].ToString();
            this.topMoreInfoImageVar = aparamsBase["topMoreInfoImageVar"].ToString();
            // Keys read through ToString need to be present, while keys read with plain
            // Convert.ToInt32 become 0 when missing.
            this.CurrentPage = Convert.ToInt32(aparamsBase["currentPage"].ToString());
            this.PageSize = Convert.ToInt32(aparamsBase["pageSize"].ToString());
            this.userIntercept = Convert.ToInt32(aparamsBase["userIntercept"].ToString());
            this.interceptNums = Convert.ToInt32(aparamsBase["interceptNums"].ToString());
            this.deslength = Convert.ToInt32(aparamsBase["deslength"].ToString());
            this.enableFlag = Convert.ToInt32(aparamsBase["ef"].ToString());
            this.enableNews = Convert.ToInt32(aparamsBase["en"].ToString());
            this.enableHot = Convert.ToInt32(aparamsBase["eh"]);
            this.enableTop = Convert.ToInt32(aparamsBase["et"]);
            this.enableMore = Convert.ToInt32(aparamsBase["em"]);
            this.enableClick = Convert.ToInt32(aparamsBase["ec"]);
            this.enableReleaseTime = Convert.ToInt32(aparamsBase["ert"]);
            this.enableDepartment = Convert.ToInt32(aparamsBase["ed"]);
            this.nsyName = aparamsBase["name"].ToString();
            this.newsCss = aparamsBase["cssname"].ToString();
            try
            {
                this.jjLength = Convert.ToInt32(aparamsBase["contributeSortType"]);
            }
            catch
            {
                this.jjLength = 140;
            }
            this.menuId = aparamsBase["menuId"].ToString();
        }

        /// <summary>
        /// Builds every display value before binding. The headline row is used first and then
        /// deleted from the view. The remaining rows get their link, tooltip, css classes and badge
        /// markup written into the added columns.
        /// </summary>
        private void init()
        {
            GetData data = new GetData();
            // When PageSize is 0, recNum is passed in its place as the row count.
            DataSet dataSet = data.NewsByBigClassIdAndpassed(base.GradeId, -1, this.bigClassPkId, this.CurrentPage, (this.PageSize == 0) ? this.recNum : this.PageSize, 1);
            DataView dv = new DataView();
            dv.Table = dataSet.Tables["table"];
            // The added columns start as DBNull for each row; the loop below fills them before the
            // repeater reads them.
            dv.Table.Columns.Add("newHref");
            dv.Table.Columns.Add("newTip");
            dv.Table.Columns.Add("newsLiCss");
            dv.Table.Columns.Add("enableNews");
            dv.Table.Columns.Add("enableHot");
            dv.Table.Columns.Add("enableTop");
            dv.Table.Columns.Add("enableClick");
            dv.Table.Columns.Add("enableReleaseTime");
            dv.Table.Columns.Add("enableDepartment");
            dv.Table.Columns.Add("enableLock");
            dv.Table.Columns.Add("target");
            dv.Table.Columns.Add("aCss");
            // The more link appears only when PageSize is 0, a layout template is set and em is
            // nonzero. An em of 1 places it at the top right; any other nonzero value places it at
            // the bottom right.
            if (((this.PageSize == 0) && (this.layoutTemplateId != 0)) && (this.enableMore != 0))
            {
                if (this.topMoreInfoImageVar.Trim() == "")
                {
                    this.topMoreInfoImageVar = "更多&gt;&gt;";
                }
                string str = "";
                if (this.enableMore == 1)
                {
                    str = "rightTop";
                }
                else
                {
                    str = "rightBottom";
                }
                // In the link text every "#" becomes "=", and menuId selects what moreInfo.aspx
                // shows.
                this.showMore = "<div class=\"nsy-newsMore\" ><a class=\"nsy-aMore " + str + "\" target=\"_blank\" href=\"" + this.PathPrefix + "moreInfo.aspx?menuId=" + this.menuId + "\" >" + this.topMoreInfoImageVar.Replace("#", "=") + "</a></div>";
            }
            else
            {
                this.showMore = "";
            }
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
            // With no rows, a single placeholder row is added whose newHref holds the no-data
            // message; none of the other added columns are set for it.
            if (dv.Count == 0)
            {
                DataRowView view = dv.AddNew();
                view["newHref"] = "<span>暂无数据</span>";
            }
            else
            {
                if (dv.Table.Rows.Count > 0)
                {
                    // The first table row becomes the headline. Its summary is encoded before the
                    // truncation below, so ttJianjie keeps the full text.
                    DataRow row = dv.Table.Rows[0];
                    this.ttJianjie = HttpUtility.HtmlEncode(row["descript"].ToString());
                    this.ttPkid = row["pkId"].ToString();
                    // Static pages are used only when Common.Config.IsStatic is 2 and the row has
                    // isStatic 1. The headline address is relative with "../" and is not built
                    // from PathPrefix.
                    if ((Common.Config.IsStatic == 2) && (row["isStatic"].ToString() == "1"))
                    {
                        this.ttJianjieUrl = "../news/" + row["staticurl"].ToString();
                    }
                    else
                    {
                        this.ttJianjieUrl = "../newsInfo.aspx?pkId=" + this.ttPkid.ToString();
                    }
                    if (row["useSubHeading"].ToString().Trim() == "1")
                    {
                        row["intactTitle"] = row["subheading"].ToString();
                    }
                    // Truncation needs userIntercept 1. A title longer than interceptNums is
                    // passed to GetSubStringNew with twice that limit and gets an ellipsis; a
                    // limit of 10 passes 20. Descriptions follow the same rule with deslength.
                    if (this.userIntercept == 1)
                    {
                        if (row["intactTitle"].ToString().Length > this.interceptNums)
                        {
                            row["intactTitle"] = this.GetSubStringNew(row["intactTitle"].ToString().Trim(), this.interceptNums * 2) + "…";
                        }
                        if (row["descript"].ToString().Length > this.deslength)
                        {
                            row["descript"] = this.GetSubStringNew(row["descript"].ToString().Trim(), this.deslength * 2) + "…";
                        }
                    }
                    if (row["useListTitle"].ToString().Trim() == "1")
                    {
                        if ((row["listTitle"].ToString() == "") || (row["listTitle"].ToString() == "http://"))
                        {
                            this.ttTitle = "<a class=\"nsy-newsListTitle\" target=\"" + this.NewsTarget + "\" href=\"#\" >" + HttpUtility.HtmlEncode(row["intactTitle"].ToString()) + "</a>";
                        }
                        else
                        {
                            this.ttTitle = "<a class=\"nsy-newsListTitle\" target=\"" + this.NewsTarget + "\" href=\"" + HttpUtility.HtmlAttributeEncode(row["listTitle"].ToString()) + "\" >" + HttpUtility.HtmlEncode(row["intactTitle"].ToString()) + "</a>";
                        }
                    }
                    else if ((Common.Config.IsStatic == 2) && (row["isStatic"].ToString() == "1"))
                    {
                        this.ttTitle = "<a class=\"nsy-newsTitle\" target=\"" + this.NewsTarget + "\" href=\"" + HttpUtility.HtmlAttributeEncode(this.PathPrefix + "news/" + row["staticurl"].ToString()) + "\" title=\"" + HttpUtility.HtmlEncode(row["intactTitle"].ToString()) + "\" >" + HttpUtility.HtmlEncode(row["intactTitle"].ToString()) + "</a>";
                    }
                    else
                    {
                        this.ttTitle = "<a class=\"nsy-newsTitle\" target=\"" + this.NewsTarget + "\" href=\"" + HttpUtility.HtmlAttributeEncode(this.PathPrefix + "newsInfo.aspx?pkId=" + row["pkId"].ToString()) + "\" title=\"" + HttpUtility.HtmlEncode(row["intactTitle"].ToString()) + "\" >" + HttpUtility.HtmlEncode(row["intactTitle"].ToString()) + "</a>";
                    }
                    // Deleting marks the headline row Deleted, and the view's default row state
                    // filter hides it. The loop and the repeater therefore see only the other
                    // rows, and a one-row result leaves the repeater empty.
                    dv.Delete(0);
                }
                foreach (DataRowView view2 in dv)
                {
                    view2.Row["target"] = this.NewsTarget;
                    if (this.NewsTip == 1)
                    {
                        // newTip is set before the subheading swap and truncation, so it carries
                        // either the original full title or the time, author and click count.
                        view2.Row["newTip"] = HttpUtility.HtmlEncode("发表时间：" + view2.Row["updateTime"].ToString() + "  作者：" + view2.Row["Author"].ToString() + "  访问次数：" + view2.Row["click"].ToString());
                    }
                    else
                    {
                        view2.Row["newTip"] = HttpUtility.HtmlEncode(view2.Row["intactTitle"].ToString());
                    }
                    if (view2.Row["useSubHeading"].ToString().Trim() == "1")
                    {
                        view2.Row["intactTitle"] = view2.Row["subheading"].ToString();
                    }
                    if (this.userIntercept == 1)
                    {
                        if (view2.Row["intactTitle"].ToString().Length > this.interceptNums)
                        {
                            view2.Row["intactTitle"] = this.GetSubStringNew(view2.Row["intactTitle"].ToString().Trim(), this.interceptNums * 2) + "…";
                        }
                        if (view2.Row["descript"].ToString().Length > this.deslength)
                        {
                            view2.Row["descript"] = this.GetSubStringNew(view2.Row["descript"].ToString().Trim(), this.deslength * 2) + "…";
                        }
                    }
                    // newsLiCss collects classes in this order: list title, latest, hot, top. A
                    // list-title row that is new and hot ends as " nsy-newsListTitle
                    // nsy-newsLatest nsy-newsHot". Appending to the DBNull starting value works
                    // because DBNull converts to empty text.
                    if (view2.Row["useListTitle"].ToString().Trim() == "1")
                    {
                        view2.Row["newsLiCss"] = " nsy-newsListTitle";
                        if ((view2.Row["listTitle"].ToString() == "") || (view2.Row["listTitle"].ToString() == "http://"))
                        {
                            view2.Row["newHref"] = "#";
                        }
                        else
                        {
                            view2.Row["newHref"] = view2.Row["listTitle"].ToString();
                        }
                        view2.Row["aCss"] = "nsy-newsListTitle";
                    }
                    else
                    {
                        view2.Row["aCss"] = "nsy-newsTitle";
                        if ((Common.Config.IsStatic == 2) && (view2.Row["isStatic"].ToString() == "1"))
                        {
                            view2.Row["newHref"] = this.PathPrefix + "news/" + view2.Row["staticurl"];
                        }
                        else
                        {
                            view2.Row["newHref"] = this.PathPrefix + "newsInfo.aspx?pkId=" + view2.Row["pkId"];
                        }
                    }
                    if (this.enableNews == 1)
                    {
                        DateTime time = Convert.ToDateTime(view2.Row["updateTime"].ToString());
                        TimeSpan span = (TimeSpan) (DateTime.Now - time);
                        // Latest means updated within Common.Config.showNewHours. With 24, a row 5
                        // hours old qualifies and one 30 hours old does not; a future time gives
                        // negative hours and never qualifies.
                        if ((span.TotalHours > 0.0) && (span.TotalHours <= Convert.ToDouble(Common.Config.showNewHours)))
                        {
                            view2.Row["newsLiCss"] = view2.Row["newsLiCss"] + " nsy-newsLatest";
                            // An image path in newImageVar replaces the text badge. The hot and
                            // top badges below follow the same rule with hotImageVar and
                            // topImageVar.
                            if (this.newImageVar.ToString().Trim() != "")
                            {
                                view2.Row["enableNews"] = "<img alt=\"最新\" class=\"nsy-newsLatest\" src=\"" + this.newImageVar + "\" />";
                            }
                            else
                            {
                                view2.Row["enableNews"] = "<span class=\"nsy-newsLatest\">最新</span>";
                            }
                        }
                        else
                        {
                            // Appending an empty string turns a DBNull starting value into empty
                            // text without adding a class.
                            view2.Row["newsLiCss"] = view2.Row["newsLiCss"] + "";
                            view2.Row["enableNews"] = "";
                        }
                    }
                    else
                    {
                        view2.Row["newsLiCss"] = view2.Row["newsLiCss"] + "";
                        view2.Row["enableNews"] = "";
                    }
                    if (this.enableHot == 1)
                    {
                        // Hot means a click count at or above Common.Config.showHotClick.
                        if (Convert.ToInt32(view2.Row["click"].ToString().Trim()) >= Common.Config.showHotClick)
                        {
                            view2.Row["newsLiCss"] = view2.Row["newsLiCss"] + " nsy-newsHot";
                            if (this.hotImageVar != "")
                            {
                                view2.Row["enableHot"] = "<img alt=\"最热\" class=\"nsy-newsHot\" src=\"" + this.hotImageVar + "\" />";
                            }
                            else
                            {
                                view2.Row["enableHot"] = "<span class=\"nsy-newsHot\">最热</span>";
                            }
                        }
                        else
                        {
                            view2.Row["newsLiCss"] = view2.Row["newsLiCss"] + "";
                            view2.Row["enableHot"] = "";
                        }
                    }
                    else
                    {
                        view2.Row["newsLiCss"] = view2.Row["newsLiCss"] + "";
                        view2.Row["enableHot"] = "";
                    }
                    if (this.enableTop == 1)
                    {
                        if (Convert.ToInt32(view2.Row["isTop"].ToString().Trim()) == 1)
                        {
                            view2.Row["newsLiCss"] = view2.Row["newsLiCss"] + " nsy-newsTop";
                            if (this.topImageVar != "")
                            {
                                view2.Row["enableTop"] = "<img alt=\"置顶\" class=\"nsy-newsTop\" src=\"" + this.topImageVar + "\" />";
                            }
                            else
                            {
                                view2.Row["enableTop"] = "<span class=\"nsy-newsTop\">置顶</span>";
                            }
                        }
                        else
                        {
                            view2.Row["newsLiCss"] = view2.Row["newsLiCss"] + "";
                            view2.Row["enableTop"] = "";
                        }
                    }
                    else
                    {
                        view2.Row["newsLiCss"] = view2.Row["newsLiCss"] + "";
                        view2.Row["enableTop"] = "";
                    }
                    if (this.enableClick == 1)
                    {
                        view2.Row["enableClick"] = "<span class=\"nsy-newsClick\">" + view2.Row["click"] + "</span>";
                    }
                    else
                    {
                        view2.Row["enableClick"] = "";
                    }
                    // Any positive ert is passed to ConvertDate together with the update time, and
                    // the result is wrapped in a time span.
                    if (this.enableReleaseTime > 0)
                    {
                        string str = this.ConvertDate(view2.Row["updateTime"].ToString(), this.enableReleaseTime);
                        view2.Row["enableReleaseTime"] = "<span class=\"nsy-newsTime\">" + str.ToString() + "</span>";
                    }
                    else
                    {
                        view2.Row["enableReleaseTime"] = "";
                    }
                    if (this.enableDepartment == 1)
                    {
                        view2.Row["enableDepartment"] = "<span class=\"nsy-newsDepartment\">" + view2.Row["Department"] + "</span>";
                    }
                    else
                    {
                        view2.Row["enableDepartment"] = "";
                    }
                    // A gate value above 0 adds the lock image to the row.
                    if (Convert.ToInt32(view2.Row["gate"]) > 0)
                    {
                        view2.Row["enableLock"] = "<img alt=\"lock\" class=\"nsy-newsLock\" src=\"/images/resfile/lock.gif\" />";
                    }
                    else
                    {
                        view2.Row["enableLock"] = "";
                    }
                }
            }
            // showflagPic is set only here; when the flag is off or flagPic is blank, it keeps its
            // earlier value, which is null on a fresh control.
            if ((this.enableFlag == 1) && (this.flagPic.ToString().Trim() != ""))
            {
                this.showflagPic = "<img alt=\"\" class=\"nsy-newsFlag\" src=\"" + this.flagPic + "\" />";
            }
            // Binding comes last so the repeater sees every computed column, with the headline
            // already removed.
            this.newsRepeater.DataSource = dv;
            this.newsRepeater.DataBind();
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            this.getAparams();
            this.init();
        }
    }
}
