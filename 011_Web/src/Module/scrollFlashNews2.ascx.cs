/*
 * Builds an image news list for a scrolling display. getAparams reads the control's settings into
 * fields, then init fetches image news rows for a class, adds computed columns and binds the rows
 * to a repeater. Each row gets a link target, encoded titles, optional truncation, and badge
 * markup for newest, hot and pinned items, plus click count, release time and department. Fields
 * such as showMore, showflagPic, boxId, dWidth and count hold values computed for the page rather
 * than inputs. Page_Load must call getAparams before init, because init reads every setting from
 * the fields.
 */
using System;
using System.Collections;
using System.Data;
using Common;
using DataAccess;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Web.Module
{
    public partial class scrollFlashNews2 : ModuleBase
    {
        /// <summary>
        /// Panel width in pixels; "auto" in the parameters becomes 200.
        /// </summary>
        protected int Width;
        protected int bigClassPkId = 0;
        protected int num = 0;
        protected int CurrentPage = 0;
        protected int PageSize = 0;
        protected int layoutTemplateId = 0;
        protected string topMoreInfoImageVar;
        protected string showCode, showMore;
        //图片框 宽 高
        protected int imgHeight, imgWidth, dWidth;
        //参数
        protected string scrollFlashNewsCss, privilioName, scrollType, boxId, itemId, numId;
        //截取设置
        protected int userIntercept = 0, interceptNums = 0, deslength = 0;
        //其它设置
        protected int enableFlag = 0, enableNews = 0, enableHot = 0, enableTop = 0, enableMore = 0, enableClick = 0, enableReleaseTime = 0, enableDepartment = 0;
        public string flagPic;
        protected string showflagPic, newImageVar, hotImageVar, topImageVar;

        /// <summary>
        /// Number of fetched rows, taken before the row loop; no rows are removed afterwards.
        /// </summary>
        protected int count = 0;

        protected string menuId;
        protected global::System.Web.UI.WebControls.Repeater listRepeater;
        protected global::System.Web.UI.WebControls.TextBox itemParameters;
        protected void Page_Load(object sender, EventArgs e)
        {
            getAparams();
            init();
        }
        /// <summary>
        /// Fetches up to showNum rows, then decorates each row in place before binding; every added
        /// column is assigned on every branch of the loop, so none is left DBNull.
        /// </summary>
        private void init() {
            GetData gd = new GetData();
            DataSet ds = new DataSet();
            DataView dv = new DataView();
            int showNum;
            // PageSize zero means unpaged, so recorderNum sets the row count; otherwise PageSize
            // does.
            if (PageSize == 0)
            {
                showNum = num;
            }
            else {
                showNum = PageSize;
            }
            ds = gd.NewsByBigClassIdAndisImageNewsAndPassed(GradeId, -1,bigClassPkId, CurrentPage, showNum, 0);
            // Rows come back in the table named "table", which the view wraps.
            dv.Table = ds.Tables["table"];
            // These columns must exist before the loop, because assigning through a DataRowView to
            // an unknown column name throws.
            dv.Table.Columns.Add("flashimg");
            dv.Table.Columns.Add("flashurl");
            dv.Table.Columns.Add("flashtitle");
            dv.Table.Columns.Add("newTip");
            dv.Table.Columns.Add("newsLiCss");
            dv.Table.Columns.Add("enableNews");
            dv.Table.Columns.Add("enableHot");
            dv.Table.Columns.Add("enableTop");
            dv.Table.Columns.Add("enableClick");
            dv.Table.Columns.Add("enableReleaseTime");
            dv.Table.Columns.Add("enableDepartment");
            
            count = dv.Table.Rows.Count;
            foreach (DataRowView DRV in dv)
            {
                // When useSubHeading is "1", the subheading replaces intactTitle for every later
                // step, including truncation and both encoded titles.
                if (DRV["useSubHeading"].ToString() == "1") {
                    DRV["intactTitle"] = DRV["subheading"];
                }
                // newTip is encoded before truncation, so it keeps the full title even when the
                // shown title is cut below.
                DRV.Row["newTip"] = HttpUtility.HtmlEncode(DRV["intactTitle"].ToString());
           
                // Truncation runs only when userIntercept is 1. Title and description are checked
                // separately against interceptNums and deslength. GetSubStringNew is given twice
                // the setting, e.g. interceptNums 10 passes 20, and an ellipsis is appended.
                if (userIntercept == 1) {
                    if(DRV["intactTitle"].ToString().Length > interceptNums){
                        DRV["intactTitle"] = this.GetSubStringNew(DRV["intactTitle"].ToString().Trim(), interceptNums * 2) + "…";
                    }
                    if (DRV["descript"].ToString().Length > deslength)
                    {
                        DRV["descript"] = this.GetSubStringNew(DRV["descript"].ToString().Trim(),deslength*2) + "…";
                    }
                }

                // flashimg copies the row's imageName.
                DRV["flashimg"] = DRV["imageName"].ToString();
                if (DRV["useListTitle"].ToString() == "1")
                {
                    if (DRV["listTitle"].ToString() == "" || DRV["listTitle"].ToString() == "http://")
                    {
                        DRV["flashurl"] = "#";
                    }
                    else {
                        DRV["flashurl"] = DRV["listTitle"].ToString();
                    }
                }
                else
                {
                    // The static page is linked only when Config.IsStatic is 2 and the row itself
                    // is marked static; otherwise the dynamic newsInfo.aspx page is linked by
                    // pkId.
                    if (Config.IsStatic == 2 && DRV["isStatic"].ToString() == "1")
                    {
                        DRV["flashurl"] = PathPrefix + "news/" + DRV["staticurl"];
                    }
                    else
                    {
                        DRV["flashurl"] = PathPrefix + "newsInfo.aspx?pkId=" + DRV["pkId"];
                    }
                }
                // flashtitle is encoded after truncation, so it matches the shortened text.
                DRV["flashtitle"] = HttpUtility.HtmlEncode(DRV["intactTitle"].ToString());
                
                
                //最新
                if (enableNews == 1)
                {
                    // updateTime is read through its string form, so it must parse as a date.
                    DateTime updateTime = Convert.ToDateTime(DRV.Row["updateTime"].ToString());
                    TimeSpan ts = DateTime.Now - updateTime;
                    // Only past updates within Config.showNewHours count: with 24, an item updated
                    // 5 hours ago is marked and one 30 hours ago is not; a future timestamp gives
                    // negative hours and is not marked.
                    if (ts.TotalHours > 0 && ts.TotalHours <= Convert.ToDouble(Config.showNewHours))
                    {
                        // newsLiCss starts as DBNull, which concatenates as an empty string, so
                        // badge classes accumulate; an item that is newest, hot and pinned ends
                        // with " privilio-newsLatest privilio-newsHot privilio-newsTop".
                        DRV.Row["newsLiCss"] = DRV.Row["newsLiCss"] + " privilio-newsLatest";
                        // A configured image replaces the text badge; the setting is trimmed for
                        // this check.
                        if (newImageVar.ToString().Trim() != "")
                        {
                            DRV.Row["enableNews"] = "<img alt=\"最新\" class=\"privilio-newsLatest\" src=\"" + newImageVar + "\" />";
                        }
                        else
                        {
                            DRV.Row["enableNews"] = "<span class=\"privilio-newsLatest\">最新</span>";
                        }
                    }
                    else
                    {
                        // Appending an empty string still stores a value, turning the initial
                        // DBNull into "" so later appends start from a string.
                        DRV.Row["newsLiCss"] = DRV.Row["newsLiCss"] + "";
                        DRV.Row["enableNews"] = "";
                    }
                }
                else
                {
                    DRV.Row["newsLiCss"] = DRV.Row["newsLiCss"] + "";
                    DRV.Row["enableNews"] = "";
                }

                //最热
                if (enableHot == 1)
                {
                    // Hot means a click count at or above Config.showHotClick, e.g. with 100 an
                    // item with 100 clicks is marked and one with 99 is not; click must hold an
                    // integer string.
                    if (Convert.ToInt32(DRV.Row["click"].ToString().Trim()) >= Config.showHotClick)
                    {
                        DRV.Row["newsLiCss"] = DRV.Row["newsLiCss"] + " privilio-newsHot";
                        if (hotImageVar != "")
                        {
                            DRV.Row["enableHot"] = "<img alt=\"最热\" class=\"privilio-newsHot\" src=\"" + hotImageVar + "\" />";
                        }
                        else
                        {
                            DRV.Row["enableHot"] = "<span class=\"privilio-newsHot\">最热</span>";
                        }
                    }
                    else
                    {
                        DRV.Row["newsLiCss"] = DRV.Row["newsLiCss"] + "";
                        DRV.Row["enableHot"] = "";
                    }
                }
                else
                {
                    DRV.Row["newsLiCss"] = DRV.Row["newsLiCss"] + "";
                    DRV.Row["enableHot"] = "";
                }

                //置顶
                if (enableTop == 1)
                {
                    // isTop must parse as an integer, and only 1 counts as pinned.
                    if (Convert.ToInt32(DRV.Row["isTop"].ToString().Trim()) == 1)
                    {
                        DRV.Row["newsLiCss"] = DRV.Row["newsLiCss"] + " privilio-newsTop";
                        if (topImageVar != "")
                        {
                            DRV.Row["enableTop"] = "<img alt=\"置顶\" class=\"privilio-newsTop\" src=\"" + topImageVar + "\" />";
                        }
                        else
                        {
                            DRV.Row["enableTop"] = "<span class=\"privilio-newsTop\">置顶</span>";
                        }
                    }
                    else
                    {
                        DRV.Row["newsLiCss"] = DRV.Row["newsLiCss"] + "";
                        DRV.Row["enableTop"] = "";
                    }
                }
                else
                {
                    DRV.Row["newsLiCss"] = DRV.Row["newsLiCss"] + "";
                    DRV.Row["enableTop"] = "";
                }

                //阅读次数
                if (enableClick == 1)
                {
                    // The click count is written as stored, without formatting.
                    DRV.Row["enableClick"] = "<span class=\"privilio-newsClick\">" + DRV.Row["click"] + "</span>";
                }
                else
                {
                    DRV.Row["enableClick"] = "";
                }



                //发布时间
                if (enableReleaseTime > 0)
                {
                    // Any positive enableReleaseTime shows a time; the value itself is handed to
                    // ConvertDate together with the timestamp text.
                    String showDate = ConvertDate(DRV.Row["updateTime"].ToString(), enableReleaseTime);

                    DRV.Row["enableReleaseTime"] = "<span class=\"privilio-newsTime\">" + showDate + "</span>";
                }
                else
                {
                    DRV.Row["enableReleaseTime"] = "";
                }

                //部门
                if (enableDepartment == 1)
                {
                    // The Department value is wrapped as stored.
                    DRV.Row["enableDepartment"] = "<span class=\"privilio-newsDepartment\">" + DRV.Row["Department"] + "</span>";
                }
                else
                {
                    DRV.Row["enableDepartment"] = "";
                }
            }
            // The more link needs an unpaged list, a nonzero layoutTemplateId and em equal to 1.
            if (PageSize == 0 && layoutTemplateId != 0 && enableMore == 1)
            {
                if (topMoreInfoImageVar.Trim() == "")
                {
                    topMoreInfoImageVar = "更多&gt;&gt;";
                }
                string moreCss = "";
                if (enableMore == 1)
                {
                    moreCss = "rightTop";
                }
                else
                {
                    moreCss = "rightBottom";
                }
                // The link box takes the panel width in pixels, and any # in the link text becomes
                // =.
                showMore = "<div class=\"privilio-scrollFlashNewsMore\" style=\"width:" + Width + "px;\" ><a class=\"privilio-aMore " + moreCss + "\" target=\"_blank\" href=\"" + PathPrefix + "moreInfo.aspx?menuId=" + menuId + "\" >" + topMoreInfoImageVar.Replace('#', '=') + "</a></div>";
            }
            else
            {
                showMore = "";
            }
           

            // showflagPic stays null unless the flag is enabled and a non-blank image is set.
            if (enableFlag == 1 && flagPic.ToString().Trim() != "")
            {
                showflagPic = "<img alt=\"\" class=\"privilio-newsFlag\" src=\"" + flagPic + "\" />";
            }
            listRepeater.DataSource = dv;
            listRepeater.DataBind();
        }

        /// <summary>
        /// Keys read through ToString() must be present, while Convert.ToInt32 on a missing key
        /// yields 0.
        /// </summary>
        private void getAparams() {
            Hashtable aparams = getAparamsBase(itemParameters.Text.Trim());
            // width must be "auto" or numeric; "auto" becomes a fixed 200 pixels, so dWidth can
            // still be computed.
            if (aparams["width"].ToString() == "auto") {
                Width = 200; 
            }
            else { Width = Convert.ToInt32(aparams["width"]); }
            bigClassPkId = Convert.ToInt32(aparams["bigClassId"]);
            num = Convert.ToInt32(aparams["recorderNum"]);
            layoutTemplateId = Convert.ToInt32(aparams["layoutTemplateId"]);
            topMoreInfoImageVar = aparams["topMoreInfoImageVar"].ToString();
            CurrentPage = Convert.ToInt32(aparams["currentPage"].ToString());
            PageSize = Convert.ToInt32(aparams["pageSize"].ToString());
            enableMore = Convert.ToInt32(aparams["em"]);

            privilioName = aparams["name"].ToString();
            scrollFlashNewsCss = aparams["cssname"].ToString();
            // scrollType keeps contributeSortType as text.
            scrollType = aparams["contributeSortType"].ToString();

            // Prefixing the control's ClientID keeps these element ids distinct when several
            // instances sit on one page.
            boxId = "Box01" + this.ClientID;
            itemId = "Content01" + this.ClientID;
            numId = "Num01" + this.ClientID;



            //截取设置
            userIntercept = Convert.ToInt32(aparams["userIntercept"].ToString());
            interceptNums = Convert.ToInt32(aparams["interceptNums"].ToString());
            deslength = Convert.ToInt32(aparams["deslength"].ToString());

            //其它设置
            enableFlag = Convert.ToInt32(aparams["ef"].ToString());
            enableNews = Convert.ToInt32(aparams["en"].ToString());
            enableHot = Convert.ToInt32(aparams["eh"]);
            enableTop = Convert.ToInt32(aparams["et"]);
            enableMore = Convert.ToInt32(aparams["em"]);
            enableClick = Convert.ToInt32(aparams["ec"]);
            enableReleaseTime = Convert.ToInt32(aparams["ert"]);
            enableDepartment = Convert.ToInt32(aparams["ed"]);
            flagPic = aparams["flagPic"].ToString();
            newImageVar = aparams["newImageVar"].ToString();
            hotImageVar = aparams["hotImageVar"].ToString();
            topImageVar = aparams["topImageVar"].ToString();

            //图片框
            imgWidth = Convert.ToInt32(aparams["imgWidth"].ToString());
            imgHeight = Convert.ToInt32(aparams["imgHeight"].ToString());


            menuId = aparams["menuId"].ToString();

            // dWidth is the panel width minus the image width, e.g. 500 and 300 give 200; with
            // auto width it is 200 minus imgWidth.
            dWidth = Width - imgWidth;
        }
    }
}
