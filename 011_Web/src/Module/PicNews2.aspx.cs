/*
 * Builds a list of image news items for one page module, in the same way as the first image list.
 * Page_Load parses settings into fields, then init fetches rows, adds display columns, fills
 * links, tooltips and latest, hot, top, click, time and department markup row by row, and binds
 * the view to picnews2Repeater. Here titles are cut by the userIntercept and interceptNums
 * settings rather than by image width. The style name is limited to three known values.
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
    public class PicNews2 : ModuleBase
    {
        #region 字段定义

        protected System.Web.UI.WebControls.Repeater picnews2Repeater;//新闻列表的Repeater
        protected System.Web.UI.WebControls.TextBox itemParameters;//模块的属性

        protected string Width;

        protected int bigClassPkId;//模块中设置的要显示新闻的大类的Id
        protected int num;//模块中设置的要显示的新闻的总数
        protected int CurrentPage;//模块中设置的PicNews2当前显示页码
        protected int PageSize;//模块中设置的PicNews2每页分页数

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
        protected int enableReleaseTime;//发布时间
        protected int enableDepartment;//栏目

        protected string showMore;//显示“更多”的字符串，在Ascx中调用
        protected string PicNews2Css;
        protected string privilioName;
        /// <summary>
        /// Passed unchanged as the last argument of the news query.
        /// </summary>
        protected int isRandom;//是否使用随机排序1为降序，0为不降序
        protected int userIntercept;//是否允许使用截取长度(即新闻标题的长度值)
        protected int interceptNums;//截取非滚动图片新闻标题的长度

        protected int deslength;//简介长度
        protected int imgWidth;//列表中图片的宽度
        protected int imgHeight;//列表中图片的高度
        protected string menuId;

        #endregion

        #region Page_Load
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // getAparams must run first, because init reads every field it sets.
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
            // PageSize 0 means no paging, so num rows are requested: num 6 with PageSize 0 asks
            // for 6 rows, while PageSize 4 asks for 4 rows of page CurrentPage.
            if (PageSize == 0)
            {
                pageSize = num;
            }
            else
            {
                pageSize = PageSize;
            }
            ds = getData.NewsByBigClassIdAndisImageNewsAndPassed(GradeId, -1, bigClassPkId, CurrentPage, pageSize, isRandom);

            DataView dv = new DataView();
            dv.Table = ds.Tables["table"];
            // Name-only columns are string columns holding DBNull until the loop fills them; the
            // template reads them by these names.
            dv.Table.Columns.Add("picnews2LiCss");
            dv.Table.Columns.Add("enableNews");
            dv.Table.Columns.Add("enableHot");
            dv.Table.Columns.Add("enableTop");
            dv.Table.Columns.Add("enableClick");
            dv.Table.Columns.Add("enableReleaseTime");
            dv.Table.Columns.Add("enableDepartment");
            dv.Table.Columns.Add("aurl");
            dv.Table.Columns.Add("target");
            dv.Table.Columns.Add("newTip");

            // The more link needs no paging, a nonzero layoutTemplateId and a nonzero enableMore;
            // otherwise showMore stays empty.
            if (PageSize == 0 && layoutTemplateId != 0 && enableMore != 0)
            {
                //条件符合要求，显示“更多”
                if (topMoreInfoImageVar.Trim() == "")
                {
                    topMoreInfoImageVar = "更多&gt;&gt;";
                }
                string rightOrLeft = "";
                // enableMore 1 places the link at the top right; any other nonzero value gives
                // rightBottom.
                if (enableMore == 1)
                {
                    rightOrLeft = "rightTop";//右上，
                }
                else
                {
                    rightOrLeft = "rightBottom";//右下
                }
                // Each # in the configured text is replaced by = before it goes into the link to
                // moreInfo.aspx for menuId.
                showMore = "<div class=\"privilio-picnews2More\" ><a class=\"privilio-aMore " + rightOrLeft + "\" target=\"_blank\" href=\"" + PathPrefix + "moreInfo.aspx?menuId=" + menuId + "\" >" + topMoreInfoImageVar.Replace('#', '=') + "</a></div>";
            }
            else
            {
                showMore = "";
            }

            // Only newsOpenMode 1 opens items in a new window; any other value uses the same
            // frame.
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
                // The description is encoded before the deslength cut further down, so that cut
                // counts encoded text.
                drv["descript"] = HttpUtility.HtmlEncode(drv["descript"].ToString());

                // The tooltip is built before the subheading swap, so with tips off it carries the
                // original intactTitle.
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
                    // Static page links need both IsStatic 2 and a row marked static; otherwise
                    // newsInfo.aspx is linked by pkId.
                    if (Common.Config.IsStatic == 2 && drv["isStatic"].ToString() == "1")
                    {
                        drv["aurl"] = PathPrefix + "news/" + drv["staticurl"].ToString();
                    }
                    else
                    {
                        drv["aurl"] = PathPrefix + "newsInfo.aspx?pkId=" + drv["pkId"].ToString();
                    }
                }

                // width and height are not added above, so the query result must already contain
                // these columns or the assignments throw.
                drv["width"] = imgWidth.ToString();
                drv["height"] = imgHeight.ToString();

                if (drv["imageName"].ToString() == "")
                {
                    drv["imageName"] = "../images/uploadfiles/nopic.gif";
                }

                #region 标题长度控制
                // Cutting happens only when userIntercept is 1 and the title is longer than
                // interceptNums characters. With interceptNums 10, a 15-character title is passed
                // to GetSubStringNew with 20 and gets … appended, while a 10-character title stays
                // whole. It runs after the subheading swap, so a displayed subheading is cut the
                // same way.
                if (userIntercept == 1 && drv["intactTitle"].ToString().Length > interceptNums)
                {
                    drv["intactTitle"] = GetSubStringNew(drv["intactTitle"].ToString().Trim(), interceptNums * 2) + "…";
                }
                //descript Length
                if (deslength > 0)
                {
                    // deslength is doubled before it is passed, and … is appended unconditionally.
                    drv["descript"] = GetSubStringNew(drv["descript"].ToString().Trim(), deslength * 2) + "…";
                }
                #endregion

                #region 最新新闻处理
                if (enableNews == 1)
                {
                    // updateTime must parse as a date, or this throws; the parse runs only when
                    // enableNews is 1.
                    System.DateTime startDate = System.Convert.ToDateTime((drv.Row["updateTime"].ToString()));
                    System.DateTime nowDate = System.DateTime.Now;
                    TimeSpan myTime = nowDate - startDate; //用当前时间减去新闻时间

                    //如果当前时间减去新闻产生的时间大于0(表示新闻最新时间大于当前时间，则属于新闻，暂时这样处理)
                    //并且小于配置文件里(小时)的时间限制，就要对其设置相应的其他属性
                    if (myTime.TotalHours > 0 && myTime.TotalHours <= System.Convert.ToDouble(Common.Config.showNewHours))
                    {
                        // Latest means an age above 0 and at most showNewHours hours. With a limit
                        // of 24, an item updated 3 hours ago qualifies and one dated in the future
                        // does not. Concatenating the DBNull cell gives " privilio-newsLatest".
                        drv.Row["picnews2LiCss"] = drv.Row["picnews2LiCss"] + " privilio-newsLatest";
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
                        // Appending an empty string converts the DBNull cell to an empty string
                        // for later appends and the template.
                        drv["picnews2LiCss"] = drv["picnews2LiCss"] + "";
                        drv["enableNews"] = "";
                    }

                }
                else
                {
                    drv["picnews2LiCss"] = drv["picnews2LiCss"] + "";
                    drv["enableNews"] = "";
                }
                #endregion
                #region 最热处理
                if (enableHot == 1)
                {
                    // click must hold an integer string; reaching showHotClick marks the row hot,
                    // and the class is added after any latest class already there.
                    if (System.Convert.ToInt32(drv["click"].ToString().Trim()) >= Common.Config.showHotClick)
                    {
                        drv.Row["picnews2LiCss"] = drv.Row["picnews2LiCss"] + " privilio-newsHot";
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
                        drv["picnews2LiCss"] = drv["picnews2LiCss"] + "";
                        drv["enableHot"] = "";
                    }
                }
                else
                {
                    drv["picnews2LiCss"] = drv["picnews2LiCss"] + "";
                    drv["enableHot"] = "";
                }
                #endregion
                #region 置顶
                if (enableTop == 1)
                {
                    // Only an isTop value of 1 adds the top class and badge.
                    if (System.Convert.ToInt32(drv["isTop"].ToString().Trim()) == 1)
                    {
                        drv.Row["picnews2LiCss"] = drv.Row["picnews2LiCss"] + " privilio-newsTop";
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
                        drv["picnews2LiCss"] = drv["picnews2LiCss"] + "";
                        drv["enableTop"] = "";
                    }
                }
                else
                {
                    drv["picnews2LiCss"] = drv["picnews2LiCss"] + "";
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
                // Any positive enableReleaseTime shows the time; the value itself goes to
                // ConvertDate with the raw updateTime.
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
            // An empty result gets one placeholder row whose title is raw span markup, so the
            // repeater still shows a single no-data item.
            if (dv.Count == 0)
            {
                DataRowView drv = dv.AddNew();
                drv["intactTitle"] = "<span>暂无数据</span>";
            }

            picnews2Repeater.DataSource = dv;
            picnews2Repeater.DataBind();
        }
        #endregion

        #region getAparams();
        private void getAparams()
        {
            // Keys read through ToString must exist in the parsed settings; keys passed directly
            // to Convert.ToInt32 become 0 when missing.
            Hashtable ht = getAparamsBase(itemParameters.Text.Trim());
            Width = ht["width"].ToString();
            // Any value other than auto gets px appended, so 250 becomes 250px.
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

            enableNews = Convert.ToInt32(ht["en"].ToString());
            enableHot = Convert.ToInt32(ht["eh"]);
            enableTop = Convert.ToInt32(ht["et"]);
            enableMore = Convert.ToInt32(ht["em"]);
            enableClick = Convert.ToInt32(ht["ec"]);
            enableReleaseTime = Convert.ToInt32(ht["ert"]);
            enableDepartment = Convert.ToInt32(ht["ed"]);

            privilioName = ht["name"].ToString();
            PicNews2Css = ht["cssname"].ToString();
            // Only the three listed style names are accepted; any other value, including an empty
            // one, falls back to privilio-picnews201.
            if (PicNews2Css != "privilio-picnews201" && PicNews2Css != "privilio-picnews202" && PicNews2Css != "privilio-picnews203")
            {
                PicNews2Css = "privilio-picnews201";
            }

            isRandom = Convert.ToInt32(ht["contributeSortType"]);
            // userIntercept and interceptNums drive the title cut in init and must be present and
            // numeric.
            userIntercept = Convert.ToInt32(ht["userIntercept"].ToString());
            interceptNums = Convert.ToInt32(ht["interceptNums"].ToString());
            deslength = Convert.ToInt32(ht["deslength"].ToString());

            imgWidth = Convert.ToInt32(ht["imgWidth"].ToString());
            imgHeight = Convert.ToInt32(ht["imgHeight"].ToString());

            menuId = ht["menuId"].ToString();
        }
        #endregion

    }
}
