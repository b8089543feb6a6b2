/*
 * Renders a list of news items from one category into newsRepeater, with each row decorated
 * according to switches read from the module's parameter string. Page_Load calls getAparams first,
 * which parses itemParameters into the public and protected fields, and then calls init. init
 * fetches the rows and adds display-only columns to the returned table. It fills those columns row
 * by row with link targets, titles, CSS classes and HTML badge fragments, builds the optional
 * "more" link and flag image, and binds the view last.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Security;
using System.Collections;

namespace Web.Module
{
    public partial class discuss : ModuleBase
    {
        public string Width;
        public int renum = 0;
        public string flagPic;
        /// <summary>
        /// CurrentPage and PageSize come from the parameter string; PageSize 0 means an unpaged
        /// list of renum items, and only that case can show the "more" link.
        /// </summary>
        public int CurrentPage = 1;
        public int PageSize = 0;
        public int layoutTemplateId = 0;
        public int bigClassPkId;

        protected int enableFlag;
        protected string newImageVar;
        protected string hotImageVar;
        protected string topImageVar;
        protected string topMoreInfoImageVar;

        /// <summary>
        /// userIntercept 1 turns on title truncation, with interceptNums as the character limit.
        /// </summary>
        protected int userIntercept = 0;
        protected int interceptNums = 0;
        protected string newListTitle;

        protected string discussCss;


        protected string privilioName;
        /// <summary>
        /// Each switch is compared with 1 to turn a row decoration on, except enableMore and
        /// enableReleaseTime. For enableMore, 1 aligns the link top right and any other non-zero
        /// value bottom right. enableReleaseTime enables the time on any positive value and passes
        /// that value on to ConvertDate.
        /// </summary>
        protected int enableNews;
        protected int enableHot;
        protected int enableTop;
        protected int enableMore;
        protected int enableClick;
        protected int enableReleaseTime;
        protected int enableDepartment;

        /// <summary>
        /// HTML fragments built in init for output; showflagPic stays null unless the flag is
        /// enabled and flagPic is non-empty.
        /// </summary>
        protected string showflagPic;
        protected string NewsTarget;
        protected string showMore;

        protected string menuId;

        protected void Page_Load(object sender, EventArgs e)
        {
            // getAparams must run before init, because init reads every field that getAparams
            // sets.
            getAparams();
            init();
        }
        /// <summary>
        /// Loads one page of items and adds the per-row display columns. It fills them from the
        /// switches and the Common.Config thresholds, then binds the result to newsRepeater.
        /// </summary>
        private void init()
        {

            DataAccess.GetData getData = new DataAccess.GetData();
            DataSet dataset = new DataSet();
            int currentSize = 0;
            // The number of rows requested is PageSize when paging is set, otherwise renum:
            // PageSize 0 with renum 8 asks for 8 rows of page CurrentPage.
            if (PageSize == 0)
            {
                currentSize = renum;
            }
            else
            {
                currentSize = PageSize;
            }

            dataset = getData.NewsByBigClassIdAndpassed(GradeId, -1, bigClassPkId, CurrentPage, currentSize, 1);
            DataView dv = new DataView();
            dv.Table = dataset.Tables["table"];
            // These columns do not come from the query. They are added to the table so the loop
            // below can write a value into each row before binding.
            dv.Table.Columns.Add("newHref");
            dv.Table.Columns.Add("newTip");
            dv.Table.Columns.Add("newsLiCss");
            dv.Table.Columns.Add("enableNews");
            dv.Table.Columns.Add("enableHot");
            dv.Table.Columns.Add("enableTop");
            dv.Table.Columns.Add("enableClick");
            dv.Table.Columns.Add("enableReleaseTime");
            dv.Table.Columns.Add("enableDepartment");
            dv.Table.Columns.Add("target");
            dv.Table.Columns.Add("aCss");

            int rowcount = dv.Count;

            #region 代码块内容
            // The "more" link appears only for an unpaged list inside a layout template with
            // enableMore switched on; in every other case showMore is empty.
            if (PageSize == 0 && layoutTemplateId != 0 && enableMore != 0)
            {
                string showMoreclass = "";

                if (topMoreInfoImageVar.Trim() == "")
                {
                    // An empty or blank label falls back to the default text with an HTML-escaped
                    // ">>".
                    topMoreInfoImageVar = "更多&gt;&gt;";

                }

                #region 获取对齐方式css
                if (enableMore == 1)
                {
                    showMoreclass = "rightTop";
                }
                else
                {
                    showMoreclass = "rightBottom";
                }
                #endregion
                #region 显示更多
                // Every '#' in the configured label is written out as '='. The link opens
                // moreInfo.aspx for menuId in a new window.
                showMore = "<div class=\"privilio-newsMore\"><a class=\"privilio-aMore " + showMoreclass + "\" target=\"_blank\" href=\"" + PathPrefix + "moreInfo.aspx?menuId=" + menuId + "\" >" + topMoreInfoImageVar.Replace('#', '=') + "</a></div>";
                #endregion
            }
            else
            {
                showMore = "";

            }
            #endregion


            #region 信息打开方式DAO,原地尾地
            // newsOpenMode 1 opens items in a new window, and any other value opens them in the
            // same window; the same target goes on every row.
            if (Common.Config.newsOpenMode == 1)
            {
                NewsTarget = "_blank";
            }
            else
            {
                NewsTarget = "_self";
            }
            #endregion

            foreach (DataRowView drv in dv)
            {
                #region 信息打开方式DAO,treeview与新闻栏目用新窗口打开

                drv.Row["target"] = NewsTarget;

                #endregion

                // The tooltip is taken from the full title before the subheading swap and
                // truncation below, so it keeps the complete original title, HTML-encoded.
                drv.Row["newTip"] = HttpUtility.HtmlEncode(drv.Row["intactTitle"].ToString());

                // When useSubHeading is "1", the subheading replaces the displayed title.
                // Truncation then applies to the subheading.
                if (drv.Row["useSubHeading"].ToString().Trim() == "1")
                {
                    drv.Row["intactTitle"] = drv.Row["subheading"];
                }

                #region 字数范围内
                //是否使用字符限制


                if (userIntercept == 1 && drv.Row["intactTitle"].ToString().Length > interceptNums)
                {
                    // Titles are cut only when longer than interceptNums. The limit passed to
                    // GetSubStringNew is doubled and an ellipsis appended, so interceptNums 10 and
                    // a 15-character title give GetSubStringNew(title, 20) + "…".
                    drv.Row["intactTitle"] = GetSubStringNew(drv.Row["intactTitle"].ToString().Trim(), interceptNums * 2) + "…";
                }

                #endregion


                if (drv.Row["useListTitle"].ToString().Trim() == "1")
                {
                    drv.Row["newsLiCss"] = " privilio-newsListTitle";

                if (drv.Row["listTitle"].ToString()==""||drv.Row["listTitle"].ToString()=="http://")
                {
                    drv.Row["newHref"] = "#";
                }
                else
                {
                    drv.Row["newHref"] = drv.Row["listTitle"].ToString();
                }
                    drv.Row["aCss"] = "privilio-newsListTitle";
                }
                else
                {
                    drv.Row["aCss"] = "privilio-newsTitle";
                    drv.Row["newHref"] = PathPrefix + "newsInfo.aspx?pkId=" + drv.Row["pkId"].ToString();
                    
                }




                //链接开关
                //new
                if (enableNews == 1)
                {
                     // updateTime must parse as a date here, because the age is measured from it.
                     DateTime d = System.Convert.ToDateTime(drv.Row["updateTime"].ToString());
                TimeSpan t = System.DateTime.Now - d;

                // An item counts as new when its age is above 0 and at most showNewHours. With
                // showNewHours 24, an item updated 3 hours ago is marked, while one stamped in the
                // future is not.
                if (t.TotalHours > 0 && t.TotalHours <= Convert.ToDouble(Common.Config.showNewHours))
                {
                // newsLiCss accumulates space-prefixed classes. A list-title row that is new and
                // top ends as " privilio-newsListTitle privilio-newsLatest privilio-newsTop".
                drv.Row["newsLiCss"] = drv.Row["newsLiCss"] + " privilio-newsLatest";

                    // A configured image replaces the text badge; the same pattern is used for the
                    // hot and top badges below.
                    if ((newImageVar.ToString().Trim()) != "")
                    {
                        drv.Row["enableNews"] = "<img alt=\"最新\" class=\"privilio-newsLatest\" src=\"" + newImageVar + "\" />";
                    }
                    else
                    {
                        drv.Row["enableNews"] = "<span class=\"privilio-newsLatest\">最新</span>";

                    }

                }
                else
                {
                drv.Row["newsLiCss"] = drv.Row["newsLiCss"] + "";
                    drv.Row["enableNews"] = "";
                }

                }
                else
                {
                drv.Row["newsLiCss"] = drv.Row["newsLiCss"] + "";
                    drv.Row["enableNews"] = "";
 
                }
            

                //hot
                if (enableHot == 1)
                {

                    // click must hold an integer; an item is hot once its count reaches
                    // showHotClick, so with a threshold of 100 a count of exactly 100 qualifies.
                    if (Convert.ToInt32(drv.Row["click"].ToString().Trim()) >= Common.Config.showHotClick)
                {
                drv.Row["newsLiCss"] = drv.Row["newsLiCss"] + " privilio-newsHot";

                    if (hotImageVar != "")
                    {
                        drv.Row["enableHot"] = "<img alt=\"最热\" class=\"privilio-newsHot\" src=\"" + hotImageVar + "\" />";
                    }
                    else
                    {
                        drv.Row["enableHot"] = "<span class=\"privilio-newsHot\">最热</span>";

                    }
                }
                else
                {
                drv.Row["newsLiCss"] = drv.Row["newsLiCss"] + "";
                    
                    drv.Row["enableHot"] = "";
                }

                }
                else
                {
                drv.Row["newsLiCss"] = drv.Row["newsLiCss"] + "";
                    
                    drv.Row["enableHot"] = "";
 

                }
              


                //top
                if (enableTop == 1)
                {

                    // Only an isTop value of exactly 1 marks the row as pinned.
                    if (Convert.ToInt32(drv.Row["isTop"].ToString().Trim()) == 1)
                {
                drv.Row["newsLiCss"] = drv.Row["newsLiCss"] + " privilio-newsTop";

                    if (topImageVar != "")
                    {
                        drv.Row["enableTop"] = "<img alt=\"置顶\" class=\"privilio-newsTop\" src=\"" + topImageVar + "\" />";
                    }
                    else
                    {
                        drv.Row["enableTop"] = "<span class=\"privilio-newsTop\">置顶</span>";

                    }

                }
                else
                {
                drv.Row["newsLiCss"] = drv.Row["newsLiCss"] + "";
                
                    drv.Row["enableTop"] = "";

                }
                }
                else
                {
                drv.Row["newsLiCss"] = drv.Row["newsLiCss"] + "";
                    drv.Row["enableTop"] = "";

                }


                //hits
                if (enableClick == 1)
                {

                    // The raw click count is wrapped in a span without encoding.
                    drv.Row["enableClick"] = "<span class=\"privilio-newsClick\">"+drv.Row["click"] + "</span>";

                }
                else
                {
                    drv.Row["enableClick"] = "";

                }

                //ReleaseTime
                if (enableReleaseTime>0)
                {

                    // The positive switch value is handed to ConvertDate together with the update
                    // time string.
                    String showtime = ConvertDate(drv.Row["updateTime"].ToString(),enableReleaseTime);
                    drv.Row["enableReleaseTime"] = "<span class=\"privilio-newsTime\">" + showtime + "</span>";

                }
                else
                {
                    drv.Row["enableReleaseTime"] = "";

                }


                //department
                if (enableDepartment == 1)
                {

                    drv.Row["enableDepartment"] = "<span class=\"privilio-newsDepartment\">" + drv.Row["Department"]  + "</span>";

                }
                else
                {
                    drv.Row["enableDepartment"] = "";

                }
                
            }


            #region 代码块内容
            // The flag image is set once for the whole list, not per row.
            if (enableFlag == 1 && (flagPic.ToString().Trim()) != "")
            {
                showflagPic = "<img alt=\"\" class=\"privilio-newsFlag\" src=\"" + flagPic + "\" />";
            }
            #endregion



            // Binding comes last so that the repeater sees every column filled in by the loop.
            newsRepeater.DataSource = dv;
            newsRepeater.DataBind();
        }

        /// <summary>
        /// Reads the module settings from the itemParameters text through getAparamsBase into the
        /// fields used by init.
        /// </summary>
        private void getAparams()
        {
            Hashtable aparams = getAparamsBase(itemParameters.Text.Trim());

            Width = aparams["width"].ToString();
            // "auto" is kept as is, and any other value gets a pixel unit: "300" becomes "300px".
            if (Width != "auto")
            {
                Width = Width + "px";
            }
            // Keys passed straight to Convert.ToInt32 give 0 when absent, because a Hashtable
            // returns null for a missing key. Keys read through ToString() must be present.
            bigClassPkId = Convert.ToInt32(aparams["bigClassId"]);
            renum = Convert.ToInt32(aparams["recorderNum"]);//显示新闻条数
            layoutTemplateId = Convert.ToInt32(aparams["layoutTemplateId"]);

            flagPic = aparams["flagPic"].ToString();//flagPic
            newImageVar = aparams["newImageVar"].ToString();
            hotImageVar = aparams["hotImageVar"].ToString();
            topImageVar = aparams["topImageVar"].ToString();
            topMoreInfoImageVar = aparams["topMoreInfoImageVar"].ToString();

            CurrentPage = Convert.ToInt32(aparams["currentPage"].ToString());//当前页
            PageSize = Convert.ToInt32(aparams["pageSize"].ToString());//页码大小

            userIntercept = Convert.ToInt32(aparams["userIntercept"].ToString());
            interceptNums= Convert.ToInt32(aparams["interceptNums"].ToString());

            // The short keys ef, en, eh, et, em, ec, ert and ed map in that order onto the enable
            // switches.
            enableFlag = Convert.ToInt32(aparams["ef"].ToString());
            enableNews = Convert.ToInt32(aparams["en"].ToString());
            enableHot = Convert.ToInt32(aparams["eh"]);
            enableTop = Convert.ToInt32(aparams["et"]);
            enableMore = Convert.ToInt32(aparams["em"]);
            enableClick = Convert.ToInt32(aparams["ec"]);
            enableReleaseTime = Convert.ToInt32(aparams["ert"]);
            enableDepartment = Convert.ToInt32(aparams["ed"]);

            privilioName = aparams["name"].ToString();//内容类型名称
            discussCss = aparams["cssname"].ToString();//显示类型css
            
            menuId = aparams["menuId"].ToString();
        }
    }
}
