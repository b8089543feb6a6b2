/*
 * Builds a list of image news items for one page module. Page_Load first parses the module's
 * settings string into fields, then init fetches news rows through GetData, adds display columns,
 * fills them row by row and binds the view to picnews1Repeater. Each row gets an HTML-encoded
 * description and tooltip, a title cut to fit imgWidth, a link, and optional latest, hot, top,
 * click, time and department markup. The more link is built once into showMore, apart from the
 * rows.
 */
using System;
using System.Collections;
using System.Web;
using System.Data;
using DataAccess;

namespace Web.Module
{
    /// <summary>
    /// 图片新闻列表
    /// </summary>
    public class PicNews1 : ModuleBase
    {
        #region 字段定义

        protected System.Web.UI.WebControls.Repeater picnews1Repeater;//新闻列表的Repeater
        protected System.Web.UI.WebControls.TextBox itemParameters;//模块的属性

        /// <summary>
        /// Holds the configured width with px appended, or auto unchanged.
        /// </summary>
        protected string Width;

        protected int bigClassPkId;//模块中设置的要显示新闻的大类的Id
        protected int num;//模块中设置的要显示的新闻的总数
        protected int CurrentPage;//模块中设置的PicNews1当前显示页码
        protected int PageSize;//模块中设置的PicNews1每页分页数

        protected int layoutTemplateId; //从模块的属性参数里获得的，此值与所在的区域是否有“更多”链接有关，此值=0表示该模块没有栏目
        protected string NewsTarget;//从系统常量_Config中获得的，表示点击新闻是页内打开还是页外打开,_blank,表示页外打开，_self页内打开
        protected int NewsTip;//从系统常量_Config中获得的，表示是否显示新闻的提示信息，当为1的时候将显示提示信息
        protected string newImageVar;
        protected string hotImageVar;
        protected string topImageVar;
        protected string topMoreInfoImageVar;

        protected int enableNews;//主要设置“最新”显示，设置值1显示，设置值0为不显示，默认显示
        protected int enableHot;//主要设置“最热”显示，设置值1显示，设置值0为不显示，默认显示
        protected int enableTop;//主要设置“置顶”显示，设置值1显示，设置值0为不显示，默认显示
        protected int enableMore;//主要设置“更多”显示，设置值1栏目的右上显示，设置值0为不显示，设置值2栏目的右下显示，默认显示
        protected int enableClick;//主要设置“点击数”显示，设置值1显示，设置值0为不显示，默认显示
        protected int deslength;//简介长度
        protected int enableReleaseTime;//发布时间
        protected int enableDepartment;//栏目

        protected string showMore;//显示“更多”的字符串，在Ascx中调用
        protected string PicNews1Css;
        protected string privilioName;
        /// <summary>
        /// Passed unchanged as the last argument of the news query.
        /// </summary>
        protected int isRandom;//是否使用随机排序1为降序，0为不降序
        protected int imgWidth;//列表中图片的宽度
        protected int imgHeight;//列表中图片的高度
        protected string menuId;

        #endregion

        #region Page_Load
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // getAparams must run first, because init reads every field it sets and those fields
            // are zero or null until then.
            getAparams();
            init();
        }
        #endregion

        #region init()
        //绑定Repeater
        private void init()
        {
            GetData getData = new GetData();
            DataSet ds = new DataSet();
            int pageSize;
            // A PageSize of 0 means no paging, so the row count comes from num: PageSize 0 with
            // num 8 asks for 8 rows, while PageSize 5 asks for 5 rows of page CurrentPage.
            if (PageSize == 0)
            {
                pageSize = num;
            }
            else
            {
                pageSize = PageSize;
            }
            // The result must contain a table named table, which the view below reads.
            ds = getData.NewsByBigClassIdAndisImageNewsAndPassed(GradeId, -1, bigClassPkId, CurrentPage, pageSize, isRandom);

            DataView dv = new DataView();
            dv.Table = ds.Tables["table"];
            // Columns added by name alone are string columns that start as DBNull in every row;
            // the loop below fills them for the repeater template.
            dv.Table.Columns.Add("picnews1LiCss");
            dv.Table.Columns.Add("enableNews");
            dv.Table.Columns.Add("enableHot");
            dv.Table.Columns.Add("enableTop");
            dv.Table.Columns.Add("enableClick");
            dv.Table.Columns.Add("enableReleaseTime");
            dv.Table.Columns.Add("enableDepartment");
            dv.Table.Columns.Add("aurl");
            dv.Table.Columns.Add("target");
            dv.Table.Columns.Add("newTip");

            // The more link appears only when there is no paging, layoutTemplateId is not 0 and
            // enableMore is not 0; in every other case showMore is empty.
            if (PageSize == 0 && layoutTemplateId != 0 && enableMore !=0)
            {
                //条件符合要求，显示“更多”
                if (topMoreInfoImageVar.Trim() == "")
                {
                    // The default text uses the &gt; entity so the arrows show literally in the
                    // page.
                    topMoreInfoImageVar = "更多&gt;&gt;";
                }
                string rightOrLeft = "";
                // enableMore 1 puts the link at the top right; any other nonzero value, such as 2,
                // gives rightBottom.
                if (enableMore == 1)
                {
                    rightOrLeft = "rightTop";//右上，
                }
                else
                {
                    rightOrLeft = "rightBottom";//右下
                }
                // Every # in the configured text becomes = before it goes into the link, which
                // opens moreInfo.aspx for menuId in a new window.
                showMore = "<div class=\"privilio-picnews1More\" ><a class=\"privilio-aMore " + rightOrLeft + "\" target=\"_blank\" href=\"" + PathPrefix + "moreInfo.aspx?menuId=" + menuId + "\" >" + topMoreInfoImageVar.Replace('#', '=') + "</a></div>";
            }
            else
            {
                showMore = "";
            }

            // Only newsOpenMode 1 opens items in a new window; any other value opens them in the
            // same frame.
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
            foreach (DataRowView drv in dv)
            {
                drv["target"] = NewsTarget;
                // The description is encoded here, before the length cut below, so that cut works
                // on the encoded text.
                drv["descript"] = HttpUtility.HtmlEncode(drv["descript"].ToString());

                // The tooltip is built before the subheading swap, so with tips off it shows the
                // original intactTitle even when a subheading is displayed.
                if (NewsTip == 1)
                {
                    drv["newTip"] = HttpUtility.HtmlEncode("发表时间：" + drv["updateTime"].ToString() + "  作者：" + drv["Author"].ToString() + "  访问次数：" + drv["click"].ToString());
                }
                else
                {
                    drv["newTip"] = HttpUtility.HtmlEncode(drv["intactTitle"].ToString());
                }
                if (drv["useSubHeading"].ToString() == "1")
                {
                    drv["intactTitle"] = drv["subheading"].ToString();
                }

                #region 标题长度控制
                // About 14 pixels per character decides whether to cut, and 17 per character
                // decides how much to keep. For example, with imgWidth 140 a 12-character title
                // (168 > 140) becomes its first 8 characters plus .... The cut only runs when the
                // length exceeds imgWidth/14, so imgWidth/17 never exceeds the title length. With
                // imgWidth 0 any nonempty title shrinks to ....
                if (drv["intactTitle"].ToString().Length * 14 > imgWidth)
                {
                    drv["intactTitle"] = drv["intactTitle"].ToString().Substring(0, imgWidth / 17) + "...";
                }
                //descript Length
                if (deslength > 0)
                {
                    // deslength is doubled before it is passed, and … is appended whatever
                    // GetSubStringNew returns, so even a short description ends with it.
                    drv["descript"] = GetSubStringNew(drv["descript"].ToString().Trim(), deslength * 2) + "…";
                }
                #endregion

                // Encoding comes after the cut, so the character count above is taken on plain
                // text.
                drv["intactTitle"] = HttpUtility.HtmlEncode(drv["intactTitle"].ToString());
                if (drv["useListTitle"].ToString() == "1")
                {
                    if (drv["listTitle"].ToString() == "" || drv["listTitle"].ToString() == "http://")
                    {
                        drv["aurl"] = "#";
                    }
                    else
                    {
                        drv["aurl"] = drv["listTitle"].ToString();
                    }
                }
                else
                {
                    // Static pages are linked only when IsStatic is 2 and the row itself is marked
                    // static; otherwise newsInfo.aspx is linked by pkId.
                    if (Common.Config.IsStatic == 2 && drv["isStatic"].ToString() == "1")
                    {
                        drv["aurl"] = PathPrefix + "news/" + drv["staticurl"].ToString();
                    }
                    else
                    {
                        drv["aurl"] = PathPrefix + "newsInfo.aspx?pkId=" + drv["pkId"].ToString();
                    }
                }

                // width and height are not among the columns added above, so the query result must
                // already carry them or these assignments throw.
                drv["width"] = imgWidth.ToString();
                drv["height"] = imgHeight.ToString();

                if (drv["imageName"].ToString() == "")
                {
                    // Rows without an image show a fixed placeholder picture.
                    drv["imageName"] = "../images/uploadfiles/nopic.gif";
                }

                #region 最新新闻处理
                if (enableNews == 1)
                {
                    // updateTime must parse as a date, or Convert.ToDateTime throws; this parse
                    // only happens when enableNews is 1.
                    System.DateTime startDate = System.Convert.ToDateTime((drv.Row["updateTime"].ToString()));
                    System.DateTime nowDate = System.DateTime.Now;
                    TimeSpan myTime = nowDate - startDate; //用当前时间减去新闻时间

                    //如果当前时间减去新闻产生的时间大于0(表示新闻最新时间大于当前时间，则属于新闻，暂时这样处理)
                    //并且小于配置文件里(小时)的时间限制，就要对其设置相应的其他属性
                    if (myTime.TotalHours > 0 && myTime.TotalHours <= System.Convert.ToDouble(Common.Config.showNewHours))
                    {
                        // An item counts as latest when its age is above 0 and at most
                        // showNewHours hours. With showNewHours 24, an item updated 5 hours ago
                        // qualifies, while one dated in the future or 30 hours old does not.
                        // Concatenating the DBNull cell yields an empty string, so the cell
                        // becomes " privilio-newsLatest".
                        drv.Row["picnews1LiCss"] = drv.Row["picnews1LiCss"] + " privilio-newsLatest";
                        if (newImageVar.ToString().Trim() != "")
                        {
                            drv["enableNews"] = "<img alt=\"最新\" class=\"privilio-newsLatest\" src=\"" + newImageVar + "\" />";
                        }
                        else
                        {
                            drv["enableNews"] = "<span class=\"privilio-newsLatest\">最新</span>";
                        }
                    }
                    else
                    {
                        // Appending an empty string turns the DBNull cell into an empty string, so
                        // later appends and the template see text.
                        drv["picnews1LiCss"] = drv["picnews1LiCss"] + "";
                        drv["enableNews"] = "";
                    }

                }
                else
                {
                    drv["picnews1LiCss"] = drv["picnews1LiCss"] + "";
                    drv["enableNews"] = "";
                }
                #endregion
                #region 最热处理
                if (enableHot == 1)
                {
                    // click must hold an integer string. An item at or above showHotClick clicks
                    // is hot, so with a threshold of 100 an item with exactly 100 clicks is
                    // marked. Classes accumulate: a row that is both latest and hot ends with "
                    // privilio-newsLatest privilio-newsHot".
                    if (System.Convert.ToInt32(drv["click"].ToString().Trim()) >= Common.Config.showHotClick)
                    {
                        drv.Row["picnews1LiCss"] = drv.Row["picnews1LiCss"] + " privilio-newsHot";
                        if (hotImageVar != "")
                        {
                            drv["enableHot"] = "<img alt=\"最热\" class=\"privilio-newsHot\" src=\"" + hotImageVar + "\" />";
                        }
                        else
                        {
                            drv["enableHot"] = "<span class=\"privilio-newsHot\">最热</span>";
                        }
                    }
                    else
                    {
                        drv["picnews1LiCss"] = drv["picnews1LiCss"] + "";
                        drv["enableHot"] = "";
                    }
                }
                else
                {
                    drv["picnews1LiCss"] = drv["picnews1LiCss"] + "";
                    drv["enableHot"] = "";
                }
                #endregion
                #region 置顶
                if (enableTop == 1)
                {
                    // isTop is compared as an integer, so only a value of 1 marks the row as top.
                    if (System.Convert.ToInt32(drv["isTop"].ToString().Trim()) == 1)
                    {
                        drv.Row["picnews1LiCss"] = drv.Row["picnews1LiCss"] + " privilio-newsTop";
                        if (topImageVar != "")
                        {
                            drv["enableTop"] = "<img alt=\"置顶\" class=\"privilio-newsTop\" src=\"" + topImageVar + "\" />";
                        }
                        else
                        {
                            drv["enableTop"] = "<span class=\"privilio-newsTop\">置顶</span>";
                        }
                    }
                    else
                    {
                        drv["picnews1LiCss"] = drv["picnews1LiCss"] + "";
                        drv["enableTop"] = "";
                    }
                }
                else
                {
                    drv["picnews1LiCss"] = drv["picnews1LiCss"] + "";
                    drv["enableTop"] = "";
                }
                #endregion
                #region 点击数
                if (enableClick == 1)
                {
                    drv.Row["enableClick"] = "<span class=\"privilio-newsClick\">" + drv.Row["click"] + "</span>";
                }
                else
                {
                    drv.Row["enableClick"] = "";
                }
                #endregion
                #region 发布时间
                // Any positive enableReleaseTime shows the time, and that value is handed to
                // ConvertDate along with the raw updateTime.
                if (enableReleaseTime > 0)
                {
                    string time = ConvertDate(drv.Row["updateTime"].ToString(), enableReleaseTime);
                    drv.Row["enableReleaseTime"] = "<span class=\"privilio-newsTime\">" + time + "</span>";
                }
                else
                {
                    drv.Row["enableReleaseTime"] = "";
                }
                #endregion

                #region 栏目
                if (enableDepartment == 1)
                {
                    drv.Row["enableDepartment"] = "<span class=\"privilio-newsDepartment\">" + drv.Row["Department"] + "</span>";
                }
                else
                {
                    drv.Row["enableDepartment"] = "";
                }
                #endregion
            }
            // With no rows, one placeholder row is added whose title is unencoded span markup, so
            // the repeater still renders a single item saying there is no data; its other columns
            // get no values here.
            if (dv.Count == 0)
            {
                DataRowView drv = dv.AddNew();
                drv["intactTitle"] = "<span>暂无数据</span>";
            }

            picnews1Repeater.DataSource = dv;
            picnews1Repeater.DataBind();
        }
        #endregion

        #region getAparams();
        private void getAparams()
        {
            // Keys read through ToString must be present, since a missing Hashtable key yields
            // null. Keys passed straight to Convert.ToInt32, such as bigClassId or eh, become 0
            // when absent.
            Hashtable ht = getAparamsBase(itemParameters.Text.Trim());
            Width = ht["width"].ToString();
            // Any value other than auto gets px appended, so 300 becomes 300px.
            if (Width != "auto")
            {
                Width = Width + "px";
            }
            bigClassPkId = Convert.ToInt32(ht["bigClassId"]);
            num = Convert.ToInt32(ht["recorderNum"]);
            layoutTemplateId = Convert.ToInt32(ht["layoutTemplateId"]);

            newImageVar = ht["newImageVar"].ToString();
            hotImageVar = ht["hotImageVar"].ToString();
            topImageVar = ht["topImageVar"].ToString();
            topMoreInfoImageVar = ht["topMoreInfoImageVar"].ToString();

            CurrentPage = Convert.ToInt32(ht["currentPage"].ToString());
            PageSize = Convert.ToInt32(ht["pageSize"].ToString());

            // The short keys en, eh, et, em, ec, ert and ed set the enable flags in the order
            // listed.
            enableNews = Convert.ToInt32(ht["en"].ToString());
            enableHot = Convert.ToInt32(ht["eh"]);
            enableTop = Convert.ToInt32(ht["et"]);
            enableMore = Convert.ToInt32(ht["em"]);
            enableClick = Convert.ToInt32(ht["ec"]);
            enableReleaseTime = Convert.ToInt32(ht["ert"]);
            enableDepartment = Convert.ToInt32(ht["ed"]);

            deslength = Convert.ToInt32(ht["deslength"].ToString());

            privilioName = ht["name"].ToString();
            PicNews1Css = ht["cssname"].ToString();

            isRandom = Convert.ToInt32(ht["contributeSortType"]);

            imgWidth = Convert.ToInt32(ht["imgWidth"].ToString());
            imgHeight = Convert.ToInt32(ht["imgHeight"].ToString());

            menuId = ht["menuId"].ToString();
        }
        #endregion

    }
}
