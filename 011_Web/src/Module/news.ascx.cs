/*
 * Renders one column's article list. getAparams turns the module's parameter text into fields, and
 * init then fetches one page of the column's articles, adds HTML-fragment columns to each row and
 * binds the view to newsRepeater. Page_Load must call them in that order, since init reads the
 * page size, feature switches and image URLs that getAparams sets. init also fills the page-level
 * fields showMore, showflagPic, NewsTarget and NewsTip. An empty result still binds one
 * placeholder row.
 */
using System;
using System.Web;
using System.Data;
using System.Collections;
using System.Web.UI;

/*
 * ================================
 * 说明:文章模块，只有文章数据才可以使用此模块
 * ================================
 */
namespace Web.Module
{
    /// <summary>
    /// Uses members not declared here, including getAparamsBase, GetSubStringNew, ConvertDate,
    /// PathPrefix and GradeId.
    /// </summary>
    public class news : ModuleBase
    {
        protected System.Web.UI.WebControls.Repeater newsRepeater;
        protected System.Web.UI.WebControls.TextBox itemParameters;

        /// <summary>
        /// 显示宽度
        /// </summary>
        public string Width = "";


        /// <summary>
        /// 新闻行数
        /// </summary>
        public int recNum = 0;


        /// <summary>
        /// 表示图片
        /// </summary>
        public string flagPic = "";


        /// <summary>
        /// 第几页
        /// </summary>
        public int CurrentPage;

        /// <summary>
        /// 页面大小
        /// </summary>
        public int PageSize;


        /// <summary>
        /// 显示样式,1只显示标题;2显示标题发表时间;3显示标题标题日期作者;
        /// </summary>
        public int layoutTemplateId = 0;


        /// <summary>
        /// 栏目ID
        /// </summary>
        public int bigClassPkId = 0;


        //========扩展功能配置========
        /// <summary>
        /// 最新
        /// </summary>
        protected string newImageVar = "";

        /// <summary>
        /// 头条
        /// </summary>
        protected string hotImageVar = "";

        /// <summary>
        /// 置顶
        /// </summary>
        protected string topImageVar = "";

        /// <summary>
        /// 查看更过
        /// </summary>
        protected string topMoreInfoImageVar = "";

        /// <summary>
        /// 截取新闻标题
        /// </summary>
        protected int userIntercept = 0;


        /// <summary>
        /// 截取长度
        /// </summary>
        protected int interceptNums;


        /// <summary>
        /// 列新闻转向
        /// </summary>
        protected string newListTitle = "";

        /// <summary>
        /// css
        /// </summary>
        protected string newsCss = "";

        /// <summary>
        /// 压缩文件名
        /// </summary>
        protected string privilioName = "";




        /// <summary>
        /// 表示图片
        /// </summary>
        protected int enableFlag;
        /// <summary>
        /// 显示最新图片框
        /// </summary>
        protected int enableNews = 0;
        /// <summary>
        /// 显示最热图片框
        /// </summary>
        protected int enableHot = 0;
        /// <summary>
        /// 显示置顶图片框
        /// </summary>
        protected int enableTop = 0;
        /// <summary>
        /// 显示查看更多信息图片框
        /// </summary>
        protected int enableMore = 0;

        /// <summary>
        /// 显示访问次数
        /// </summary>
        protected int enableClick = 0;

        /// <summary>
        ///  显示发表时间
        /// </summary>
        protected int enableReleaseTime = 0;

        /// <summary>
        ///  显示发布部门
        /// </summary>
        protected int enableDepartment = 0;



        /// <summary>
        /// 图标代码
        /// </summary>
        protected string showflagPic = "";

        /// <summary>
        /// 新闻打开方式
        /// </summary>
        protected string NewsTarget = "";

        /// <summary>
        /// 启用悬浮气泡
        /// </summary>
        protected int NewsTip = 0;

        /// <summary>
        /// 查看更多
        /// </summary>
        protected string showMore = "";

        /// <summary>
        /// 指定菜单ID（栏目多个菜单指向同一个文章模块的区分）
        /// </summary>
        protected string menuId = "";

        //========扩展功能配置_End========


        protected void Page_Load(object sender, EventArgs e)
        {
            // Fills every field that init depends on, so it must come first.
            getAparams();//获取参数
            init();
        }

        private static string ListTitleHref(string url)
        {
            System.Text.StringBuilder scheme = new System.Text.StringBuilder();
            foreach (char c in url)
            {
                if (c == ':')
                {
                    string s = scheme.ToString().ToLowerInvariant();
                    if (s != "http" && s != "https" && s != "ftp" && s != "mailto") return "#";
                    break;
                }
                if (c == '/' || c == '?' || c == '#') break;
                if (!char.IsWhiteSpace(c) && !char.IsControl(c)) scheme.Append(c);
            }
            return System.Web.HttpUtility.HtmlAttributeEncode(url);
        }

        /// <summary>
        /// Copies the parsed parameters into fields. Keys read through ToString() must be present,
        /// while entries passed straight to Convert.ToInt32 become 0 when missing, because a
        /// Hashtable returns null for an absent key.
        /// </summary>
        private void getAparams()
        {
            Hashtable returnHash = getAparamsBase(itemParameters.Text.Trim());//获取参数
            // Width stays a string because it is used as CSS text: 300 becomes 300px, and auto is
            // left as it is.
            Width = returnHash["width"].ToString();
            if (Width != "auto")
            {
                Width += "px";
            }
            bigClassPkId = Convert.ToInt32(returnHash["bigClassId"]);
            recNum = Convert.ToInt32(returnHash["recorderNum"]);
            layoutTemplateId = Convert.ToInt32(returnHash["layoutTemplateId"]);
            flagPic = returnHash["flagPic"].ToString();
            newImageVar = returnHash["newImageVar"].ToString();
            hotImageVar = returnHash["hotImageVar"].ToString();
            topImageVar = returnHash["topImageVar"].ToString();
            topMoreInfoImageVar = returnHash["topMoreInfoImageVar"].ToString();
            CurrentPage = Convert.ToInt32(returnHash["currentPage"].ToString());
            PageSize = Convert.ToInt32(returnHash["pageSize"].ToString());
            userIntercept = Convert.ToInt32(returnHash["userIntercept"].ToString());
            interceptNums = Convert.ToInt32(returnHash["interceptNums"].ToString());
            enableFlag = Convert.ToInt32(returnHash["ef"].ToString());
            enableNews = Convert.ToInt32(returnHash["en"].ToString());
            enableHot = Convert.ToInt32(returnHash["eh"]);
            enableTop = Convert.ToInt32(returnHash["et"]);
            enableMore = Convert.ToInt32(returnHash["em"]);
            enableClick = Convert.ToInt32(returnHash["ec"]);
            enableReleaseTime = Convert.ToInt32(returnHash["ert"]);
            enableDepartment = Convert.ToInt32(returnHash["ed"]);

            privilioName = returnHash["name"].ToString();
            newsCss = returnHash["cssname"].ToString();
            // menuId is copied verbatim into the query string of the more link that init builds.
            menuId = returnHash["menuId"].ToString();

        }

        /// <summary>
        /// Fetches one page of articles, decorates each row with HTML fragments in added columns,
        /// sets the more link, link target and tooltip mode, and binds the view.
        /// </summary>
        private void init()
        {
            DataAccess.GetData MyTeaching = new DataAccess.GetData();
            DataSet ds = new DataSet();
            int num = -1;
            // A PageSize of 0 means recNum is used instead. For example, PageSize 0 with recNum 8
            // gives num = 8, while PageSize 20 gives 20; num then goes to the query together with
            // CurrentPage.
            if (PageSize == 0)
            {
                num = recNum;
            }
            else
            {
                num = PageSize;
            }
            // The call takes GradeId, -1, the column id, the page number, num and 1; the table
            // named table in the result feeds the view.
            ds = MyTeaching.NewsByBigClassIdAndpassed(GradeId, -1, bigClassPkId, CurrentPage, num, 1);
            System.Data.DataView dataView = new DataView();
            dataView.Table = ds.Tables["table"];
            //扩展列
            dataView.Table.Columns.Add("newHref");
            // The added columns start empty for every row and are filled by the loop below with
            // HTML fragments, class lists, the link target and the link address.
            dataView.Table.Columns.Add("newTip");

            dataView.Table.Columns.Add("newsLiCss");
            dataView.Table.Columns.Add("enableNews");
            dataView.Table.Columns.Add("enableHot");
            dataView.Table.Columns.Add("enableTop");
            dataView.Table.Columns.Add("enableClick");
            dataView.Table.Columns.Add("enableReleaseTime");
            dataView.Table.Columns.Add("enableDepartment");

            dataView.Table.Columns.Add("enableLock");//锁定页面

            dataView.Table.Columns.Add("target");//打开方式
            dataView.Table.Columns.Add("aCss");//a 的样式

            //查看更多
            //当显示更多时留更多，不显示时留空
            if (PageSize == 0 && layoutTemplateId != 0 && enableMore != 0)
            {
                // The more link appears only without paging, with a non-zero layout and a non-zero
                // em switch. An empty label falls back to text that already contains &gt;
                // entities.
                if (topMoreInfoImageVar.Trim() == "") { topMoreInfoImageVar = "更多&gt;&gt;"; }

                string DivCss = "";
                // em equal to 1 selects the rightTop class, and any other non-zero value selects
                // rightBottom.
                if (enableMore == 1)
                {
                    DivCss = "rightTop";
                }
                else
                {
                    DivCss = "rightBottom";
                }

                // The label is inserted as markup with every # turned into =; the link opens in a
                // new window and carries menuId.
                showMore = "<div class=\"privilio-newsMore\" ><a class=\"privilio-aMore " + DivCss + "\" target=\"_blank\" href=\"" + PathPrefix + "moreInfo.aspx?menuId=" + menuId + "\" >" + topMoreInfoImageVar.Replace("#", "=") + "</a></div>";
            }
            else
            {
                showMore = "";
            }

            //新闻打开方式
            if (Common.Config.newsOpenMode == 1)
            {
                // Config.newsOpenMode equal to 1 gives _blank and anything else gives _self; the
                // loop copies this choice into each row's target column.
                NewsTarget = "_blank";
            }
            else
            {
                NewsTarget = "_self";
            }

            //是否启用悬浮气泡
            if (Common.Config.IsShowinfo)
            {
                // NewsTip decides below whether each tooltip shows publication details or only the
                // title.
                NewsTip = 1;
            }
            else
            {
                NewsTip = 0;
            }

            foreach (DataRowView drowView in dataView)
            {
                drowView.Row["target"] = NewsTarget;//打开方式

                //tip
                if (NewsTip == 1)
                {
                    // Detail tooltip: update time, author and click count, encoded as a single
                    // string.
                    drowView.Row["newTip"] = System.Web.HttpUtility.HtmlEncode("发表时间：" + drowView.Row["updateTime"].ToString() + "  作者：" + drowView.Row["Author"].ToString() + "  访问次数：" + drowView.Row["click"].ToString());
                }
                else
                {
                    // The title tooltip is taken before the subheading swap and truncation below,
                    // so it shows the full original title.
                    drowView.Row["newTip"] = System.Web.HttpUtility.HtmlEncode(drowView.Row["intactTitle"].ToString());
                }

                //==========扩展数据==========
                //使用副标题
                if (drowView.Row["useSubHeading"].ToString().Trim() == "1")
                {
                    // The subheading replaces only the displayed title, because the tooltip has
                    // already been set above.
                    drowView.Row["intactTitle"] = drowView.Row["subheading"].ToString();
                }
                //截取新闻标题
                if (userIntercept == 1 && drowView.Row["intactTitle"].ToString().Length > interceptNums)
                {
                    // Only titles longer than interceptNums characters are cut; GetSubStringNew
                    // gets twice that number and an ellipsis follows. Encoding comes afterwards,
                    // so the cut counts raw characters.
                    drowView.Row["intactTitle"] = GetSubStringNew(drowView.Row["intactTitle"].ToString().Trim(), interceptNums * 2) + "…";
                }

                //转义
                drowView.Row["intactTitle"] = System.Web.HttpUtility.HtmlEncode(drowView.Row["intactTitle"].ToString());

                //使用列新闻转向时
                if (drowView.Row["useListTitle"].ToString().Trim() == "1")
                {
                    // List-title rows start their class list here; other rows begin with an empty
                    // cell that the feature checks extend.
                    drowView.Row["newsLiCss"] = " privilio-newsListTitle";
                    if (drowView.Row["listTitle"].ToString() == "" || drowView.Row["listTitle"].ToString() == "http://")
                    {
                        drowView.Row["newHref"] = "#";
                    }
                    else
                    {
                        drowView.Row["newHref"] = ListTitleHref(drowView.Row["listTitle"].ToString());
                    }
                    drowView.Row["aCss"] = "privilio-newsListTitle";
                }
                else
                {
                    drowView.Row["aCss"] = "privilio-newsTitle";

                    // The rewritten address under news/ is used only when Config.IsStatic is 2 and
                    // the row has isStatic 1; otherwise the link is newsInfo.aspx with pkId.
                    if (Common.Config.IsStatic == 2 && drowView.Row["isStatic"].ToString() == "1")
                    {
                        drowView.Row["newHref"] = PathPrefix + "news/" + drowView.Row["staticurl"];
                    }
                    else
                    {
                        drowView.Row["newHref"] = PathPrefix + "newsInfo.aspx?pkId=" + drowView.Row["pkId"];
                    }
                }
                //==========扩展数据_End==========

                //==========扩展功能==========
                //显示最新
                if (enableNews == 1)
                {
                    DateTime newxsj = Convert.ToDateTime(drowView.Row["updateTime"].ToString());
                    TimeSpan ts = DateTime.Now - newxsj;
                    // A row is new when its age in hours is above 0 and at most showNewHours. With
                    // 48 configured, an item updated yesterday qualifies, while one updated three
                    // days ago or dated in the future does not.
                    if (ts.TotalHours > 0 && ts.TotalHours <= Convert.ToDouble(Common.Config.showNewHours))
                    {
                        // Appending yields a space-separated class list. A null starting cell
                        // concatenates as empty, so a row that is both new and pinned gets "
                        // privilio-newsLatest privilio-newsTop".
                        drowView.Row["newsLiCss"] = drowView.Row["newsLiCss"] + " privilio-newsLatest";
                        if (newImageVar.ToString().Trim() != "")
                        {
                            drowView.Row["enableNews"] = "<img alt=\"最新\" class=\"privilio-newsLatest\" src=\"" + newImageVar + "\" />";
                        }
                        else
                        {
                            drowView.Row["enableNews"] = "<span class=\"privilio-newsLatest\">最新</span>";
                        }

                    }
                    else
                    {
                        drowView.Row["newsLiCss"] = drowView.Row["newsLiCss"];
                        drowView.Row["enableNews"] = "";
                    }
                }
                else
                {
                    drowView.Row["newsLiCss"] = drowView.Row["newsLiCss"];
                    drowView.Row["enableNews"] = "";
                }

                //显示最热
                if (enableHot == 1)
                {
                    // A row is hot when its clicks reach showHotClick; click must parse as an
                    // integer, or the conversion throws.
                    if (Convert.ToInt32(drowView.Row["click"].ToString().Trim()) >= Common.Config.showHotClick)
                    {
                        drowView.Row["newsLiCss"] = drowView.Row["newsLiCss"] + " privilio-newsHot";
                        if (hotImageVar != "")
                        {
                            drowView.Row["enableHot"] = "<img alt=\"最热\" class=\"privilio-newsHot\" src=\"" + hotImageVar + "\" />";
                        }
                        else
                        {
                            drowView.Row["enableHot"] = "<span class=\"privilio-newsHot\">最热</span>";
                        }

                    }
                    else
                    {
                        drowView.Row["newsLiCss"] = drowView.Row["newsLiCss"];
                        drowView.Row["enableHot"] = "";
                    }
                }
                else
                {
                    drowView.Row["newsLiCss"] = drowView.Row["newsLiCss"];
                    drowView.Row["enableHot"] = "";
                }

                //显示置顶
                if (enableTop == 1)
                {
                    // isTop 1 marks the row as pinned; the badge is an image when topImageVar is
                    // set and text otherwise.
                    if (Convert.ToInt32(drowView.Row["isTop"].ToString().Trim()) == 1)
                    {
                        drowView.Row["newsLiCss"] = drowView.Row["newsLiCss"] + " privilio-newsTop";
                        if (topImageVar != "")
                        {
                            drowView.Row["enableTop"] = "<img alt=\"置顶\" class=\"privilio-newsTop\" src=\"" + topImageVar + "\" />";
                        }
                        else
                        {
                            drowView.Row["enableTop"] = "<span class=\"privilio-newsTop\">置顶</span>";
                        }

                    }
                    else
                    {
                        drowView.Row["newsLiCss"] = drowView.Row["newsLiCss"];
                        drowView.Row["enableTop"] = "";
                    }
                }
                else
                {
                    drowView.Row["newsLiCss"] = drowView.Row["newsLiCss"];
                    drowView.Row["enableTop"] = "";
                }

                //显示访问次数
                if (enableClick == 1)
                {
                    drowView.Row["enableClick"] = "<span class=\"privilio-newsClick\">" + drowView.Row["click"] + "</span>";
                }
                else
                {
                    drowView.Row["enableClick"] = "";
                }

                //显示发表时间
                if (enableReleaseTime > 0)
                {
                    // The ert value is both the switch and the argument handed to ConvertDate.
                    string dateString = ConvertDate(drowView.Row["updateTime"].ToString(), enableReleaseTime);
                    drowView.Row["enableReleaseTime"] = "<span class=\"privilio-newsTime\">" + dateString + "</span>";
                }
                else
                {
                    drowView.Row["enableReleaseTime"] = "";
                }


                //显示发布部门
                if (enableDepartment == 1)
                {
                    // The department text is encoded before it is wrapped.
                    drowView.Row["enableDepartment"] = "<span class=\"privilio-newsDepartment\">" + System.Web.HttpUtility.HtmlEncode(drowView.Row["Department"].ToString()) + "</span>";
                }
                else
                {
                    drowView.Row["enableDepartment"] = "";
                }

                //是文章详细页面绑定加密图片
                if (Convert.ToInt32(drowView.Row["gate"]) > 0)
                {
                    // A positive gate value adds a fixed lock icon to the row.
                    drowView.Row["enableLock"] = "<img alt=\"lock\" class=\"privilio-newsLock\" src=\"/images/resfile/lock.gif\" />";
                }
                else
                {
                    drowView.Row["enableLock"] = "";
                }
                //==========扩展功能_End==========

            }

            //没有数据是添加
            if (dataView.Count == 0)
            {
                // With no rows, one placeholder row is added after the loop so the repeater still
                // renders an item; its intactTitle holds markup and its other columns stay empty.
                DataRowView newRow = dataView.AddNew();
                newRow["intactTitle"] = "<span>暂无数据</span>";
            }

            // The flag icon requires ef equal to 1 and a non-empty flagPic.
            if (enableFlag == 1 && flagPic.ToString().Trim() != "")
            {
                showflagPic = "<img alt=\"\" class=\"privilio-newsFlag\" src=\"" + flagPic + "\" />";
            }

            // Binding comes last so the repeater sees every added column and any placeholder row.
            newsRepeater.DataSource = dataView;
            newsRepeater.DataBind();
        }


    }
}
