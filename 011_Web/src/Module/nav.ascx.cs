/*
 * Builds a navigation news list for the control. getAparams turns the module's parameter text into
 * fields, and newsBind then loads recommended news and recommended image news, merges them and
 * binds the result to newsRepeater. The first image-news row after sorting becomes a separate
 * picture-and-title block in showPic and showPicTitle, and Width1 holds the width left beside that
 * picture. Every remaining non-image row gets added string columns holding prebuilt HTML fragments
 * and CSS class lists, so the repeater template only has to print them. Page_Load must call
 * getAparams before init, because every later step reads the fields it sets.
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

/*
 * ================================
 * 说明:导航菜单，只有文章数据模块才可用本模块
 * ================================
 */
namespace Web.Module
{
    /// <summary>
    /// Relies on members not declared here, such as getAparamsBase, GetSubStringNew, ConvertDate,
    /// PathPrefix, GradeId and GateId.
    /// </summary>
    public class nav : ModuleBase
    {
        protected System.Web.UI.WebControls.Repeater newsRepeater;
        protected System.Web.UI.WebControls.TextBox itemParameters;
        /// <summary>
        /// Menu width in pixels from the width parameter; the value auto is turned into 200 so that
        /// Width1 can be computed from it.
        /// </summary>
        protected int Width = 0;
        /// <summary>
        /// 去掉图片宽度后剩余的宽度
        /// </summary>
        protected int Width1 = 0;
        /// <summary>
        /// Passed as the first argument to both recommendation queries in newsBind.
        /// </summary>
        protected int num = 0;                              //新闻行数
        /// <summary>
        /// Image URL for the flag icon; when non-empty it becomes the img tag in showflagPic.
        /// </summary>
        protected string flagPic = "";                      //表示图片
        protected int CurrentPage;                          //第几页
        protected int PageSize;                             //页面大小
        protected int layoutTemplateId = 0;                 //显示列数

        /// <summary>
        /// 栏目ID
        /// </summary>
        protected int bigClassPkId = 0;                     //栏目

        //========扩展功能配置========
        protected string hotImageVar = "";                  //最新图片
        protected int userIntercept = 0;                    //截取新闻标题
        protected int interceptNums;                        //截取长度
        protected string newImageVar = "";                  //最热图片
        protected string topImageVar = "";                  //置顶图片
        protected string topMoreInfoImageVar = "";          //查看更多信息图片
        protected string newListTitle = "";                 //列新闻转向
        /// <summary>
        /// Only the value 1 enables the flag icon at the first check in newsBind.
        /// </summary>
        protected int enableFlag;                           //表示图片
        protected int enableNews = 0;                       //显示最新图片框
        protected int enableHot = 0;                        //显示最热图片框
        protected int enableTop = 0;                        //显示置顶图片框
        protected int enableMore = 0;                       //显示查看更多信息图片框
        protected int enableClick = 0;                      //显示访问次数
        /// <summary>
        /// Any value above zero turns the time on, and the value itself is passed to ConvertDate as
        /// its second argument.
        /// </summary>
        protected int enableReleaseTime = 0;                //显示发表时间
        protected int enableDepartment = 0;                 //显示发布部门

        /// <summary>
        /// 图标代码
        /// </summary>
        protected string showflagPic = "";

        /// <summary>
        /// 图片
        /// </summary>
        protected string showPic = "";

        /// <summary>
        /// 图片标题
        /// </summary>
        protected string showPicTitle = "";

        /// <summary>
        /// 压缩文件名
        /// </summary>
        protected string privilioName = "";

        /// <summary>
        /// css
        /// </summary>
        protected string navCss = "";



        //========扩展功能配置_End========

        protected void Page_Load(object sender, EventArgs e)
        {
            // Must run first, because init and newsBind read every field that getAparams fills.
            getAparams();//获取参数
            init();
        }
        private void init()
        {
            newsBind();
        }
        private void newsBind()
        {
            DataAccess.GetData MyStaff = new DataAccess.GetData();
            DataSet ds = new DataSet();
            // First query: recommended news for num, GradeId and GateId.
            ds = MyStaff.NewsByRecommand(num, GradeId, GateId);

            DataSet ds2 = new DataSet();
            // Second query with the same arguments returns recommended image news.
            ds2 = new DataAccess.GetData().ImageNewsByRecommand(num, GradeId, GateId);

            // Merge folds ds2 into ds by table name, so the view below sees both sets of rows in
            // the single table named table.
            ds.Merge(ds2);
            System.Data.DataView dataView = new DataView();
            dataView.Table = ds.Tables["table"];
            // Sorting descending on IsImageNews puts rows with the value 1 ahead of rows with 0,
            // so row 0 is an image news item whenever one exists.
            dataView.Sort = "IsImageNews desc";


            // The flag icon needs both the ef switch equal to 1 and a non-empty image URL.
            if (enableFlag == 1 && flagPic.ToString().Trim() != "")
            {
                showflagPic = "<img alt=\"\" class=\"privilio-newsFlag\" src=\"" + flagPic + "\" />";
            }
            //显示图片条
            if (dataView.Count != 0)
            {
                // Only the first sorted row is examined, so at most one picture block is shown.
                DataRowView drv = dataView[0];
                if (drv["isImageNews"].ToString().Trim() == "1")
                {
                    // Any failure while building the picture, such as a width that Convert.ToInt32
                    // cannot parse, falls back to no picture and the full width.
                    try
                    {
                        showPic = "<a class=\"privilio-navpic\" target=\"_blank\" href=\"" + PathPrefix + "newsInfo.aspx?pkId=" + drv["pkId"] + "\" ><img src=\"" + System.Web.HttpUtility.HtmlAttributeEncode(drv["imageName"].ToString()) + "\" width=\"" + System.Web.HttpUtility.HtmlAttributeEncode(drv["width"].ToString()) + "\" height=\"" + System.Web.HttpUtility.HtmlAttributeEncode(drv["height"].ToString()) + "\" /></a>";
                        showPicTitle = "<a class=\"privilio-navpicTitle\" target=\"_blank\" href=\"" + PathPrefix + "newsInfo.aspx?pkId=" + drv["pkId"] + "\" width=\"" + System.Web.HttpUtility.HtmlAttributeEncode(drv["width"].ToString()) + "\" >" + System.Web.HttpUtility.HtmlEncode(drv["intactTitle"].ToString()) + "</a>";
                        // Width left for the text list beside the picture; for example, a menu
                        // width of 200 and an image width of 60 give Width1 = 140.
                        Width1 = Width - Convert.ToInt32(drv["width"].ToString());
                    }
                    catch
                    {
                        showPic = "";
                        showPicTitle = "";
                        Width1 = Width;
                    }
                }
                else
                {
                    // The top row is not image news, so there is no picture block and the list
                    // keeps the full width.
                    showPic = "";
                    showPicTitle = "";
                    Width1 = Width;
                }
            }
            else
            {
                // No rows at all, so the same fallback applies: no picture and the full width.
                showPic = "";
                showPicTitle = "";
                Width1 = Width;
            }
            //除去图片新闻
            dataView.RowFilter = "isImageNews=0";

            //扩展列
            dataView.Table.Columns.Add("newHref");
            dataView.Table.Columns.Add("newTip");

            dataView.Table.Columns.Add("newsLiCss");
            dataView.Table.Columns.Add("enableNews");
            dataView.Table.Columns.Add("enableHot");
            dataView.Table.Columns.Add("enableTop");
            dataView.Table.Columns.Add("enableClick");
            dataView.Table.Columns.Add("enableReleaseTime");
            dataView.Table.Columns.Add("enableDepartment");
            dataView.Table.Columns.Add("aCss");

            // Visits only the rows that pass the filter and writes into each underlying DataRow.
            foreach (DataRowView drowView in dataView)
            {
                //==========扩展数据==========
                //使用副标题
                if (drowView.Row["useSubHeading"].ToString().Trim() == "1")
                {
                    // From here on the subheading stands in for the title, so truncation and the
                    // tooltip both use it.
                    drowView.Row["intactTitle"] = drowView.Row["subheading"];
                }

                //截取新闻标题
                if (userIntercept == 1 && drowView.Row["intactTitle"].ToString().Length > interceptNums)
                {
                    // Only titles longer than interceptNums characters are cut; GetSubStringNew
                    // receives twice that number and an ellipsis is appended. This runs before the
                    // tooltip and the HTML encoding, so the tooltip shows the shortened text and
                    // the cut counts raw characters rather than entities.
                    drowView.Row["intactTitle"] = GetSubStringNew(drowView.Row["intactTitle"].ToString().Trim(), interceptNums * 2) + "…";
                }

                //tip
                drowView.Row["newTip"] = System.Web.HttpUtility.HtmlEncode(drowView.Row["intactTitle"].ToString());

                //转义
                drowView.Row["intactTitle"] = System.Web.HttpUtility.HtmlEncode(drowView.Row["intactTitle"].ToString());

                //使用列新闻转向时
                if (drowView.Row["useListTitle"].ToString().Trim() == "1")
                {
                    // List-title rows start their class list here; other rows begin with an empty
                    // cell that the feature checks below extend.
                    drowView.Row["newsLiCss"] = " privilio-navListTitle";
                    if (drowView.Row["listTitle"].ToString() == "" || drowView.Row["listTitle"].ToString() == "http://")
                    {
                        drowView.Row["newHref"] = "#";
                    }
                    else
                    {
                        // ListTitleHref checks the scheme and attribute-encodes the address.
                        drowView.Row["newHref"] = ListTitleHref(drowView.Row["listTitle"].ToString());
                    }
                    drowView.Row["aCss"] = "privilio-navListTitle";
                }
                else
                {
                    drowView.Row["aCss"] = "privilio-navTitle";
                    // With Config.IsStatic equal to 2 and a row marked isStatic 1, the link uses
                    // the row's staticurl under news/; otherwise it uses newsInfo.aspx with pkId.
                    if (Common.Config.IsStatic == 2 && drowView.Row["isStatic"].ToString() == "1")
                    {
                        //开启伪静态，且此文章为伪静态页面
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
                    // Convert.ToDateTime throws on an unparsable updateTime, so this feature needs
                    // a valid date in every row.
                    DateTime newxsj = Convert.ToDateTime(drowView.Row["updateTime"].ToString());
                    TimeSpan ts = DateTime.Now - newxsj;
                    // The age must be positive and at most showNewHours. With 24 configured, a row
                    // updated 5 hours ago is marked new, and a row dated in the future is not.
                    if (ts.TotalHours > 0 && ts.TotalHours <= Convert.ToDouble(Common.Config.showNewHours))
                    {
                        // Appending builds a space-separated class list. A null starting cell
                        // concatenates as an empty string, so a row that is both new and hot ends
                        // with " privilio-newsLatest privilio-newsHot".
                        drowView.Row["newsLiCss"] = drowView.Row["newsLiCss"] + " privilio-newsLatest";
                        // A configured image replaces the text badge.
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
                    // A row is hot when its click count reaches showHotClick; with 100 configured,
                    // 100 clicks qualifies and 99 does not.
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
                    // isTop must parse as an integer, and only 1 marks the row as pinned.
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
                    // Wraps the click count in a span for the template.
                    drowView.Row["enableClick"] = "<span class=\"privilio-newsClick\">" + drowView.Row["click"] + "</span>";
                }
                else
                {
                    drowView.Row["enableClick"] = "";
                }

                //显示发表时间
                if (enableReleaseTime > 0)
                {
                    // The ert value doubles as the argument handed to ConvertDate.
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
                    // The department text is HTML-encoded before it is wrapped.
                    drowView.Row["enableDepartment"] = "<span class=\"privilio-newsDepartment\">" + System.Web.HttpUtility.HtmlEncode(drowView.Row["Department"].ToString()) + "</span>";
                }
                else
                {
                    drowView.Row["enableDepartment"] = "";
                }

                //==========扩展功能_End==========
            }

            // Here the image URL alone decides, so a non-empty flagPic yields the icon whatever
            // enableFlag holds.
            if (flagPic.ToString().Trim() != "")
            {
                showflagPic = "<img alt=\"\" class=\"privilio-newsFlag\" src=\"" + flagPic + "\" />";
            }



            // Binds the filtered, sorted view, so the repeater shows only non-image rows together
            // with their added columns.
            newsRepeater.DataSource = dataView;
            newsRepeater.DataBind();


        }

        /// <summary>
        /// Returns the address attribute-encoded when it has no scheme or its scheme is http,
        /// https, ftp or mailto, and returns # otherwise. The scheme is the text before the first
        /// colon, collected while whitespace and control characters are skipped; the scan stops
        /// early at /, ? or #, which mark a relative address. Examples: "Mailto:x@y" gives mailto
        /// and is kept, "java script:x" collapses to javascript and yields #, and "page/a:b" stops
        /// at / and is kept.
        /// </summary>
        private static string ListTitleHref(string url)
        {
            System.Text.StringBuilder scheme = new System.Text.StringBuilder();
            foreach (char c in url)
            {
                if (c == ':')
                {
                    string s = scheme.ToString().ToLowerInvariant();
                    // The comparison uses the lowercased scheme, so HTTP and Http also pass.
                    if (s != "http" && s != "https" && s != "ftp" && s != "mailto") return "#";
                    break;
                }
                if (c == '/' || c == '?' || c == '#') break;
                if (!char.IsWhiteSpace(c) && !char.IsControl(c)) scheme.Append(c);
            }
            // Reached for an accepted scheme, or when no colon comes before /, ?, # or the end, as
            // in a plain relative path.
            return System.Web.HttpUtility.HtmlAttributeEncode(url);
        }

        /// <summary>
        /// Parses the itemParameters text through getAparamsBase into a Hashtable and copies each
        /// entry into a field. A missing key yields null: entries read with ToString() then throw,
        /// while entries passed straight to Convert.ToInt32 become 0.
        /// </summary>
        private void getAparams()
        {
            Hashtable returnHash = getAparamsBase(itemParameters.Text.Trim());//获取参数
            // The width entry must be present; auto maps to a fixed 200 so that the Width1
            // arithmetic stays numeric.
            if (returnHash["width"].ToString() == "auto")
            {
                Width = 200;
            }
            else
            {
                Width = Convert.ToInt32(returnHash["width"]);//菜单宽度
            }
            bigClassPkId = Convert.ToInt32(returnHash["bigClassId"]);
            num = Convert.ToInt32(returnHash["recorderNum"]);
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
            // The short keys ef, en, eh, et, em, ec, ert and ed fill the enable switches in that
            // order.
            enableFlag = Convert.ToInt32(returnHash["ef"].ToString());
            enableNews = Convert.ToInt32(returnHash["en"].ToString());
            enableHot = Convert.ToInt32(returnHash["eh"]);
            enableTop = Convert.ToInt32(returnHash["et"]);
            enableMore = Convert.ToInt32(returnHash["em"]);
            enableClick = Convert.ToInt32(returnHash["ec"]);
            enableReleaseTime = Convert.ToInt32(returnHash["ert"]);
            enableDepartment = Convert.ToInt32(returnHash["ed"]);

            privilioName = returnHash["name"].ToString();
            navCss = returnHash["cssname"].ToString();
        }
    }
}
