/*
 * Renders one news special column as a Repeater list. Page_Load runs on every request, postbacks
 * included. getAparams turns the settings string in itemParameters into fields. init then loads
 * the special's name and one page of its news through NewsBySpecialAndPassed, adds display columns
 * to the returned table, and fills them row by row before binding. Those columns carry link
 * targets, tooltips, CSS classes and the HTML for the new, hot, top, click, time and department
 * markers. The e* switches from the settings decide which markers appear, and the new and hot
 * thresholds come from Common.Config.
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
using System.Drawing.Imaging;

namespace Web.Module
{
    public class specialNews : ModuleBase
    {
        protected Repeater specialNewsRepeater;
        protected TextBox itemParameters;
        protected string Width;
        protected int bigClassPkId;//专栏Id
        protected int num;//浏览新闻 数
        protected string flagPic;//图片
        protected int CurrentPage;//当前页
        protected int PageSize;//页面数量

        protected int specialId;

        protected string specialName;

        protected int layoutTemplateId;

        protected string newImageVar;//最新图片

        protected string hotImageVar;//热门图片

        protected string topImageVar;//置顶图片

        protected string topMoreInfoImageVar;//更多图片

        protected int userIntercept;//是否需要截取新闻标题的文字个数

        protected int interceptNums;//截取新闻标题的文字个数

        protected string newListTitle;//目录(标题,文字内容展示) 属性

        protected string newsCss;//【分割多条新闻的】新闻样式  列表

        protected int enableFlag;//是否显示 图片

        protected int enableNews;//是否显示NEW
        protected int enableHot;//是否显示HOT

        protected int enableTop;//是否显示Top

        protected int enableMore;//是否显示More

        protected int enableClick;//是否显示点击量

        protected int enableReleaseTime;

        protected int enableDepartment;

        protected string showflagPic;
        protected string NewsTarget;
        protected int NewsTip;
        protected void Page_Load(object sender, EventArgs e)
        {
            getAparams();
            init();
        }
        /// <summary>
        /// 新闻显示
        /// </summary>
        private void init()
        {
            System.Data.DataSet ds = new DataSet();
            ds = new GetData().SpecialByPkId(specialId);
            try
            {
                // The name is column 1 of the first row; a missing row or any other exception
                // leaves it empty instead of failing the page.
                specialName = ds.Tables[0].Rows[0][1].ToString();
            }
            catch
            {
                specialName = "";
            }

            GetData getData = new GetData();
            DataSet dataSet = new DataSet();
            // Fetches page CurrentPage with PageSize rows for this special, using the inherited
            // GradeId.
            dataSet = getData.NewsBySpecialAndPassed(GradeId, -1, specialId, CurrentPage, PageSize, 1);
            DataView dataView = new DataView();
            dataView.Table = dataSet.Tables["table"];
            // These string columns hold per-row display values for the repeater and are all filled
            // in the loop below.
            dataView.Table.Columns.Add("newHref");
            dataView.Table.Columns.Add("newTip");
            dataView.Table.Columns.Add("newsLiCss");
            dataView.Table.Columns.Add("enableNews");
            dataView.Table.Columns.Add("enableHot");
            dataView.Table.Columns.Add("enableTop");
            dataView.Table.Columns.Add("enableClick");
            dataView.Table.Columns.Add("enableReleaseTime");
            dataView.Table.Columns.Add("enableDepartment");
            dataView.Table.Columns.Add("target");//表格显示位置
            dataView.Table.Columns.Add("aCss");

            // Config.newsOpenMode 1 opens news links in a new window; any other value keeps them
            // in the same window.
            if (Common.Config.newsOpenMode == 1)
            {
                NewsTarget = "_blank";
            }
            else
            {
                NewsTarget = "_self";
            }

            if (Common.Config.IsShowinfo)
            {
                NewsTip = 1;
            }
            else
            {
                NewsTip = 0;
            }

            foreach (DataRowView drv in dataView)
            {

                drv.Row["target"] = NewsTarget;

                // The tooltip is set before the subheading and truncation steps below, so with
                // tips off it still holds the full original title. Either text is HTML-encoded.
                if (NewsTip == 1)
                {
                    drv.Row["newTip"] = System.Web.HttpUtility.HtmlEncode("发表时间：" + drv.Row["updateTime"].ToString() + "  作者：" + drv.Row["Author"].ToString() + "  访问次数：" + drv.Row["click"].ToString());
                }
                else
                {
                    drv.Row["newTip"] = System.Web.HttpUtility.HtmlEncode(drv.Row["intactTitle"].ToString());
                }

                // useSubHeading 1 swaps the displayed title for the subheading before truncation,
                // so the length limit then applies to the subheading.
                if (drv.Row["useSubHeading"].ToString().Trim() == "1")
                {
                    drv.Row["intactTitle"] = drv.Row["subheading"];
                }

                // Truncation compares the character count with interceptNums but passes
                // interceptNums * 2 to GetSubStringNew, then appends an ellipsis. For example,
                // interceptNums 10 and a 15-character title call GetSubStringNew(title, 20).
                // Titles within the limit, or any title when userIntercept is not 1, stay whole.
                if (userIntercept == 1 && drv.Row["intactTitle"].ToString().Length > interceptNums)
                {
                    drv.Row["intactTitle"] = GetSubStringNew(drv.Row["intactTitle"].ToString().Trim(), interceptNums * 2) + "…";//截取条件文字
                }

                if (drv.Row["useListTitle"].ToString().Trim() == "1")//是否使用链接
                {
                    drv.Row["newsLiCss"] = " nsy-newsListTitle";//列表的样式 所有li
                    if (drv.Row["listTitle"].ToString() == "" || drv.Row["listTitle"].ToString() == "http://")
                    {
                        drv.Row["newHref"] = "#";
                    }
                    else
                    {
                        drv.Row["newHref"] = drv.Row["listTitle"].ToString();
                    }

                    drv.Row["aCss"] = "nsy-newsListTitle";//操作列表的样式  带链接的 <a />
                }
                else
                {
                    drv.Row["aCss"] = "nsy-specialNewsTitle";//操作列表的样式 不带链接的 <a />
                    // The prebuilt static page is used only when Config.IsStatic is 2 and this row
                    // has isStatic 1; otherwise the link is newsInfo.aspx with the row's pkId.
                    if (Common.Config.IsStatic == 2 && drv.Row["isStatic"].ToString() == "1")
                    {
                        drv.Row["newHref"] = PathPrefix + "news/" + drv.Row["staticurl"];
                    }
                    else
                    {
                        drv.Row["newHref"] = PathPrefix + "newsInfo.aspx?pkId=" + drv.Row["pkId"];
                    }
                }

                // newsLiCss gathers one class per active marker, so a list-title row that is both
                // new and hot ends as " nsy-newsListTitle nsy-newsLatest nsy-newsHot". Appending
                // an empty string leaves the class text as it was. Each marker uses the configured
                // image when its setting is non-blank and a text span otherwise.
                if (enableNews == 1)//最新
                {
                    DateTime dt1 = Convert.ToDateTime(drv.Row["updateTime"].ToString());
                    TimeSpan dtspan = DateTime.Now - dt1;
                    // Example: with Config.showNewHours 24, an item updated 5 hours ago is new.
                    // One dated in the future is not, because its TotalHours is not above 0.
                    if (dtspan.TotalHours > 0 && dtspan.TotalHours <= Convert.ToDouble(Common.Config.showNewHours))
                    {
                        drv.Row["newsLiCss"] = drv.Row["newsLiCss"] + " nsy-newsLatest";//列表的样式 所有li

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
                        drv.Row["newsLiCss"] = drv.Row["newsLiCss"] + "";//列表的样式 所有li
                        drv.Row["enableNews"] = "";
                    }
                }
                else
                {
                    drv.Row["newsLiCss"] = drv.Row["newsLiCss"] + "";//列表的样式 所有li
                    drv.Row["enableNews"] = "";
                }

                if (enableHot == 1)//最热
                {
                    // The click value must parse as an integer and is compared with
                    // Config.showHotClick inclusively.
                    if (Convert.ToInt32(drv.Row["click"].ToString().Trim()) >= Common.Config.showHotClick)
                    {
                        drv.Row["newsLiCss"] = drv.Row["newsLiCss"] + " nsy-newsHot";//列表的样式 所有li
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
                        drv.Row["newsLiCss"] = drv.Row["newsLiCss"] + "";//列表的样式 所有li
                        drv.Row["enableHot"] = "";
                    }
                }
                else
                {
                    drv.Row["newsLiCss"] = drv.Row["newsLiCss"] + "";//列表的样式 所有li
                    drv.Row["enableHot"] = "";
                }

                if (enableTop == 1)//置顶
                {
                    if (Convert.ToInt32(drv.Row["isTop"].ToString().Trim()) == 1)
                    {
                        drv.Row["newsLiCss"] = drv.Row["newsLiCss"] + " nsy-newsTop";//列表的样式 所有li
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
                        drv.Row["newsLiCss"] = drv.Row["newsLiCss"] + "";//列表的样式 所有li
                        drv.Row["enableTop"] = "";
                    }
                }
                else
                {
                    drv.Row["newsLiCss"] = drv.Row["newsLiCss"] + "";//列表的样式 所有li
                    drv.Row["enableTop"] = "";
                }

                //enable 开关的意思
                if (enableClick == 1)
                {
                    drv.Row["enableClick"] = "<span class=\"nsy-newsClick\">" + drv.Row["click"] + "</span>";
                }
                else
                {
                    drv.Row["enableClick"] = "";
                }

                // Any positive enableReleaseTime shows the time, and the value itself is passed to
                // ConvertDate along with the update time.
                if (enableReleaseTime > 0)
                {
                    string ResultDate = ConvertDate(drv.Row["updateTime"].ToString(), enableReleaseTime);
                    drv.Row["enableReleaseTime"] = "<span class=\"nsy-newsTime\">" + ResultDate + "</span>";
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

            // showflagPic stays unset unless the flag switch is 1 and flagPic is non-blank.
            if (enableFlag == 1)//图片
            {
                if (flagPic.ToString().Trim() != "")
                {
                    showflagPic = "<span><img class=\"nsy-newsFlag\" alt=\"\" src=\"" + flagPic + "\" /></span>";
                }
            }

            specialNewsRepeater.DataSource = dataView;
            specialNewsRepeater.DataBind();
        }
        private void getAparams()
        {
            // getAparamsBase returns a Hashtable, whose indexer yields null for a missing key.
            // Entries read with ToString() then throw NullReferenceException, while those passed
            // straight to Convert.ToInt32 become 0, which turns their switch off.
            Hashtable UrlParams = getAparamsBase(itemParameters.Text.Trim());

            Width = UrlParams["width"].ToString();
            // Numeric widths get a px unit, so 300 becomes 300px, while auto is kept as is.
            if (Width != "auto")
            {
                Width = Width + "px";
            }

            bigClassPkId = Convert.ToInt32(UrlParams["bigClassId"]);

            num = Convert.ToInt32(UrlParams["recorderNum"]);

            layoutTemplateId = Convert.ToInt32(UrlParams["layoutTemplateId"]);

            specialId = Convert.ToInt32(UrlParams["specialId"]);

            flagPic = UrlParams["flagPic"].ToString();

            newImageVar = UrlParams["newImageVar"].ToString();

            hotImageVar = UrlParams["hotImageVar"].ToString();

            topImageVar = UrlParams["topImageVar"].ToString();

            CurrentPage = Convert.ToInt32(UrlParams["currentPage"].ToString());

            PageSize = Convert.ToInt32(UrlParams["pageSize"].ToString());

            userIntercept = Convert.ToInt32(UrlParams["userIntercept"].ToString());

            interceptNums = Convert.ToInt32(UrlParams["interceptNums"].ToString());

            enableFlag = Convert.ToInt32(UrlParams["ef"].ToString());
            enableNews = Convert.ToInt32(UrlParams["en"].ToString());
            enableHot = Convert.ToInt32(UrlParams["eh"]);
            enableTop = Convert.ToInt32(UrlParams["et"]);
            //enableMore不使用
            enableMore = Convert.ToInt32(UrlParams["em"]);


            enableClick = Convert.ToInt32(UrlParams["ec"]);

            enableReleaseTime = Convert.ToInt32(UrlParams["ert"]);
            enableDepartment = Convert.ToInt32(UrlParams["ed"]);
        }
    }
}
