/*
 * Renders one page of approved contributions as a news-style list in a Repeater, only on the first
 * load. getAparams unpacks the module's settings from the itemParameters text box into the fields
 * below. init then reads those fields, pulls rows through GetData.GetContributesByPassed and adds
 * display columns to the returned table. It fills those columns row by row with hrefs, link
 * targets, badge markup and CSS class lists, then binds the view. init depends on every value
 * getAparams sets, so the two must run in that order.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using Common;
using DataAccess;
namespace Web.Module
{
    /// <summary>
    /// GradeId, PathPrefix, getAparamsBase, GetSubStringNew and ConvertDate are not declared here
    /// and are used as inherited members of ModuleBase.
    /// </summary>
    public class latestContribute : ModuleBase
    {
        #region 定义参数
        protected Repeater newsRepeater;
        /// <summary>
        /// Carries the serialized module settings; its trimmed text is the only input getAparams
        /// parses.
        /// </summary>
        protected TextBox itemParameters;
        protected string Width;
        /// <summary>
        /// Row count used when PageSize is 0, i.e. when the list is not paged.
        /// </summary>
        protected int num;
        protected string flagPic;
        protected int CurrentPage;
        protected int PageSize;
        protected int layoutTemplateId;
        protected int bigClassPkId;
        protected string newImageVar;
        protected string hotImageVar;
        protected string topImageVar;
        protected string topMoreInfoImageVar;
        protected int userIntercept;
        protected int interceptNums;
        protected string newListTitle;
        protected string newsCss;
        protected int enableFlag;
        protected int enableNews;
        protected int enableHot;
        protected int enableTop;
        protected int enableMore;
        protected int enableClick;
        protected int enableReleaseTime;
        protected int enableDepartment;
        /// <summary>
        /// Flag image markup; stays null unless init builds it.
        /// </summary>
        protected string showflagPic;
        protected string NewsTarget;
        /// <summary>
        /// More-link markup, set to an empty string when the link is not shown.
        /// </summary>
        protected string showMore;
        protected string latestContributeCss;
        protected string nsyName;
        protected string menuId;
        #endregion
        protected void Page_Load(object sender, EventArgs e)
        {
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
            int num2;
            // Page size 0 means a fixed-length list: with pageSize 0 and recorderNum 8, eight rows
            // are requested; with pageSize 20, twenty.
            if (PageSize == 0)
            {
                num2 = num;
            }
            else
            {
                num2 = PageSize;
            }
            int rows = 0;
            // rows is passed by reference so the data layer can write a count back through it.
            ds = gd.GetContributesByPassed(CurrentPage, num2, GradeId, -1, ref rows);

            DataView dv = new DataView();
            // Expects the DataSet to hold a table named "table"; if it is missing, dv.Table is
            // null and the Columns.Add calls below throw.
            dv.Table = ds.Tables["table"];

            // Columns added by name alone are string columns, and every existing row starts with
            // DBNull in each of them.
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

            // The more link appears only for an unpaged list with a layout template. enableMore 1
            // puts it at rightTop, and any other nonzero value puts it at rightBottom.
            if (this.PageSize == 0 && layoutTemplateId != 0 && enableMore != 0)
            {
                if (topMoreInfoImageVar.Trim() == "")
                {
                    // The default text is already HTML-escaped because it is concatenated straight
                    // into markup.
                    topMoreInfoImageVar = "更多&gt;&gt;";
                }
                string position = "";
                if (enableMore == 1)
                {
                    position = "rightTop";
                }
                else
                {
                    position = "rightBottom";
                }
                // Any '#' in the configured more text is turned into '=' before it is emitted.
                showMore = "<div class=\"nsy-newsMore\"><a class=\"nsy-aMore " + position + "\" target=\"_blank\" href=\"" + PathPrefix + "moreInfo.aspx?menuId=" + menuId + "\" >" + topMoreInfoImageVar.Replace('#', '=') + "</a></div>";
            }
            else
            {
                showMore = "";
            }

            if (Config.newsOpenMode == 1)
            {
                NewsTarget = "_blank";
            }
            else
            {
                NewsTarget = "_self";
            }

            // Writing through row.Row edits the underlying table, so the bound view sees every
            // change.
            foreach (DataRowView row in dv)
            {
                row.Row["target"] = NewsTarget;
                // The tooltip is taken from the full title before the subheading swap and
                // truncation, so it always keeps the unshortened text.
                row.Row["newTip"] = HttpUtility.HtmlEncode(row.Row["intactTitle"].ToString());
                if (row.Row["useSubHeading"].ToString().Trim() == "1")
                {
                    row.Row["intactTitle"] = row.Row["subheading"];
                }
                // The length test uses interceptNums, but GetSubStringNew is passed double that.
                // With interceptNums 10, a 15-character title becomes GetSubStringNew(title, 20)
                // followed by "…".
                if (userIntercept == 1 && row.Row["intactTitle"].ToString().Length > interceptNums)
                {
                    row.Row["intactTitle"] = GetSubStringNew(row.Row["intactTitle"].ToString().Trim(), interceptNums * 2) + "…";
                }
                if (row.Row["useListTitle"].ToString().Trim() == "1")
                {
                    row.Row["newsLiCss"] = " nsy-newsListTitle";
                    if (row.Row["listTitle"].ToString() == "" || row.Row["listTitle"].ToString() == "http://")
                    {
                        row.Row["newHref"] = "#";
                    }
                    else
                    {
                        row.Row["newHref"] = row.Row["listTitle"].ToString();
                    }
                    row.Row["aCss"] = "nsy-newsListTitle";
                }
                else
                {
                    row.Row["aCss"] = "nsy-newsTitle";
                    // An ordinary row links to the internal detail page by primary key.
                    row.Row["newHref"] = PathPrefix + "newsInfo.aspx?pkId=" + row.Row["pkId"];
                }

                if (enableNews == 1)
                {
                    // updateTime must parse as a date, or Convert.ToDateTime throws and the whole
                    // load fails.
                    DateTime updateTime = Convert.ToDateTime(row.Row["updateTime"].ToString());
                    TimeSpan ts = DateTime.Now - updateTime;
                    // A row counts as latest when its age is above zero and at most
                    // Config.showNewHours. With 24 configured, a row updated 5 hours ago
                    // qualifies, but one stamped in the future does not.
                    if (ts.TotalHours > 0 && ts.TotalHours <= Convert.ToDouble(Config.showNewHours))
                    {
                        row.Row["newsLiCss"] = row.Row["newsLiCss"] + " nsy-newsLatest";
                        if (newImageVar.ToString().Trim() != "")
                        {
                            row.Row["enableNews"] = "<img alt=\"最新\" class=\"nsy-newsLatest\" src=\"" + newImageVar + "\" />";
                        }
                        else
                        {
                            row.Row["enableNews"] = "<span class=\"nsy-newsLatest\">最新</span>";
                        }
                    }
                    else
                    {
                        row.Row["newsLiCss"] = row.Row["newsLiCss"] + "";
                        row.Row["enableNews"] = "";
                    }
                }
                else
                {
                    // Appending "" turns a still-DBNull cell into an empty string without changing
                    // a class list that is already set.
                    row.Row["newsLiCss"] = row.Row["newsLiCss"] + "";
                    row.Row["enableNews"] = "";
                }
                if (enableHot == 1)
                {
                    // The click count must parse as an integer. With showHotClick 100, a row with
                    // 120 clicks is marked hot and gets " nsy-newsHot" added to its class list.
                    if (Convert.ToInt32(row.Row["click"].ToString().Trim()) >= Config.showHotClick)
                    {
                        row.Row["newsLiCss"] = row.Row["newsLiCss"] + " nsy-newsHot";
                        if (hotImageVar != "")
                        {
                            row.Row["enableHot"] = "<img alt=\"最热\" class=\"nsy-newsHot\" src=\"" + hotImageVar + "\" />";
                        }
                        else
                        {
                            row.Row["enableHot"] = "<span class=\"nsy-newsHot\">最热</span>";
                        }
                    }
                    else
                    {
                        row.Row["newsLiCss"] = row.Row["newsLiCss"] + "";
                        row.Row["enableHot"] = "";
                    }
                }
                else
                {
                    row.Row["newsLiCss"] = row.Row["newsLiCss"] + "";
                    row.Row["enableHot"] = "";
                }

                if (enableTop == 1)
                {
                    // Only an isTop value of exactly 1 adds the pinned badge and class.
                    if (Convert.ToInt32(row.Row["isTop"].ToString().Trim()) == 1)
                    {
                        row.Row["newsLiCss"] = row.Row["newsLiCss"] + " nsy-newsTop";
                        if (topImageVar != "")
                        {
                            row.Row["enableTop"] = "<img alt=\"置顶\" class=\"nsy-newsTop\" src=\"" + topImageVar + "\" />";
                        }
                        else
                        {
                            row.Row["enableTop"] = "<span class=\"nsy-newsTop\">置顶</span>";
                        }
                    }
                    else
                    {
                        row.Row["newsLiCss"] = row.Row["newsLiCss"] + "";
                        row.Row["enableTop"] = "";
                    }
                }
                else
                {
                    row.Row["newsLiCss"] = row.Row["newsLiCss"] + "";
                    row.Row["enableTop"] = "";
                }

                if (enableClick == 1)
                {
                    row.Row["enableClick"] = "<span class=\"nsy-newsClick\">" + row.Row["click"] + "</span>";
                }
                else
                {
                    row.Row["enableClick"] = "";
                }
                if (enableReleaseTime > 0)
                {
                    // enableReleaseTime does two jobs: it switches the date on and it is the mode
                    // passed to ConvertDate.
                    string newTime = ConvertDate(row.Row["updateTime"].ToString(), enableReleaseTime);
                    row.Row["enableReleaseTime"] = "<span class=\"nsy-newsTime\">" + newTime + "</span>";
                }
                else
                {
                    row.Row["enableReleaseTime"] = "";
                }
                if (enableDepartment == 1)
                {
                    // The department text is HTML-encoded before it is wrapped in markup.
                    row.Row["enableDepartment"] = "<span class=\"nsy-newsDepartment\">" + HttpUtility.HtmlEncode(row.Row["Department"].ToString()) + "</span>";
                }
                else
                {
                    row.Row["enableDepartment"] = "";
                }
            }
            //set flag pic
            if (enableFlag == 1 && flagPic.ToString().Trim() != "")
            {
                showflagPic = "<img alt=\"\" class=\"nsy-newsFlag\" src=\"" + flagPic + "\" />";
            }

            // Binding happens once, after all rows are decorated, so the templates read the
            // finished columns.
            newsRepeater.DataSource = dv;
            newsRepeater.DataBind();
        }
        private void getAparams()
        {
            // Keys read with ToString() below must be present, because a missing key yields null
            // and throws. Keys passed straight to Convert.ToInt32 become 0 when absent.
            Hashtable ht = getAparamsBase(itemParameters.Text.Trim());

            Width = ht["width"].ToString();//宽
            // Numeric widths get a unit, so "300" becomes "300px", while "auto" is kept as-is.
            if (Width != "auto")
            {
                Width += "px";
            }
            bigClassPkId = Convert.ToInt32(ht["bigClassId"]); //得到班级ID			
            num = Convert.ToInt32(ht["recorderNum"]); //要显示的信息条数					
            layoutTemplateId = Convert.ToInt32(ht["layoutTemplateId"]);//模块版式id
            flagPic = ht["flagPic"].ToString();//得到flag的图片url
            newImageVar = ht["newImageVar"].ToString();//最新图片
            hotImageVar = ht["hotImageVar"].ToString();//最热图片
            topImageVar = ht["topImageVar"].ToString();//置顶图片
            topMoreInfoImageVar = ht["topMoreInfoImageVar"].ToString();//更多图片
            CurrentPage = Convert.ToInt32(ht["currentPage"].ToString());//分页:当前页
            PageSize = Convert.ToInt32(ht["pageSize"].ToString());//: 页大小
            userIntercept = Convert.ToInt32(ht["userIntercept"].ToString());//是否使用截取             		
            interceptNums = Convert.ToInt32(ht["interceptNums"].ToString());//截取个数
            enableFlag = Convert.ToInt32(ht["ef"].ToString());//flag
            enableNews = Convert.ToInt32(ht["en"].ToString());//new
            enableHot = Convert.ToInt32(ht["eh"]);//hot
            enableTop = Convert.ToInt32(ht["et"]);//top
            enableMore = Convert.ToInt32(ht["em"]);//more
            enableClick = Convert.ToInt32(ht["ec"]);//点击率
            enableReleaseTime = Convert.ToInt32(ht["ert"]);//日期
            enableDepartment = Convert.ToInt32(ht["ed"]);//来源单位
            nsyName = ht["name"].ToString();
            latestContributeCss = ht["cssname"].ToString();
            menuId = ht["menuId"].ToString();
        }
    }
}
