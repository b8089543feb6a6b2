/*
 * Lists a news column's items through a repeater. The page size or count comes from the module
 * parameters, and each row gets added columns of precomputed link, CSS and badge HTML that the
 * template binds to. Each enable flag decides whether its badge or text is produced for a row.
 * When nothing is returned, one placeholder row is added so the repeater still renders. Parameters
 * must be parsed before init, because every flag and image path it reads is set there.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataAccess;

namespace Web.Module
{
    /// <summary>
    ///		bigNews 的摘要说明。
    /// </summary>
    public partial class bigNews : ModuleBase
    {
        protected System.Web.UI.WebControls.Repeater bigNewsRepeater;
        protected System.Web.UI.WebControls.TextBox itemParameters;

        protected int Width;
        protected int num;
        protected string flagPic; //栏目图片路径
        protected int CurrentPage;
        protected int PageSize;
        protected int layoutTemplateId;
        protected int bigClassPkId;
        protected string newImageVar;
        protected string hotImageVar;
        protected string topImageVar;
        protected string topMoreInfoImageVar;

        protected int enableFlag;
        protected int enableNews;
        protected int enableHot;
        protected int enableTop;
        protected int enableMore;
        protected int enableClick;
        protected int enableReleaseTime;
        protected int enableDepartment;
        protected string showflagPic;

        protected string NewsTarget;	//新闻打开方式
        protected string nsyName;	//模块标题名称
        protected string bigNewsCss;
        protected void Page_Load(object sender, System.EventArgs e)
        {
            getAparams();
            init();
        }

        private void init()
        {
            GetData gd = new GetData();
            DataSet ds = new DataSet();
            int recorderNum;
            // A page size of 0 means no paging, and the fixed recorderNum count is fetched
            // instead.
            if (PageSize == 0)
            {
                recorderNum = num;
            }
            else
            {
                recorderNum = PageSize;
            }
            // Fetches items of bigClassPkId allowed for GradeId, for CurrentPage, with recorderNum
            // rows.
            ds = gd.NewsByBigClassIdAndpassed(GradeId, -1, bigClassPkId, CurrentPage, recorderNum, 1);
            //news表取出的是定制信息表的数据
            DataView dataview = new DataView();
            dataview.Table = ds.Tables["table"];
            // The added columns exist only in this table copy and carry precomputed HTML and
            // values for the repeater template.
            dataview.Table.Columns.Add("newHref");
            dataview.Table.Columns.Add("newsLiCss");
            dataview.Table.Columns.Add("enableNews");
            dataview.Table.Columns.Add("enableHot");
            dataview.Table.Columns.Add("enableTop");
            dataview.Table.Columns.Add("enableClick");
            dataview.Table.Columns.Add("enableReleaseTime");
            dataview.Table.Columns.Add("enableDepartment");
            dataview.Table.Columns.Add("target");
            dataview.Table.Columns.Add("aCss");

            if (Common.Config.newsOpenMode == 1)
                NewsTarget = "_blank";
            else
                NewsTarget = "_self";

            foreach (DataRowView row in dataview)
            {
                row["target"] = NewsTarget;

                // When useSubHeading is "1", the subheading replaces the title before encoding, so
                // both are shown HTML-encoded.
                if (row["useSubHeading"].ToString().Trim() == "1")
                {
                    row["intactTitle"] = row["subheading"];
                }
                row["intactTitle"] = System.Web.HttpUtility.HtmlEncode(row["intactTitle"].ToString());//解决标题的直接引入js
                if (row["useListTitle"].ToString().Trim() == "1")
                {
                    row["newsLiCss"] = " nsy-newsListTitle";
                    if (row["listTitle"].ToString() == "" || row["listTitle"].ToString() == "http://")
                    {
                        row["newHref"] = "#";
                    }
                    else
                    {
                        row["newHref"] = row["listTitle"].ToString();
                    }
                    row["aCss"] = "nsy-newsListTitle";
                }
                else
                {
                    row["aCss"] = "nsy-bigNewsTitle";
                    //如果是开启静态模式，并且是静态页就执行
                    if (Common.Config.IsStatic == 2 && row["isStatic"].ToString() == "1")
                    {
                        row["newHref"] = PathPrefix + "news/" + row["staticurl"];
                    }
                    else
                    {
                        row["newHref"] = PathPrefix + "newsInfo.aspx?pkId=" + row["pkId"];
                    }
                }

                // An item is "new" when its updateTime is strictly in the past and no more than
                // showNewHours ago. E.g. with a limit of 24, an item 5 hours old gets the badge,
                // while one 30 hours old or dated in the future does not.
                if (enableNews == 1)
                {
                    DateTime newsdatetime = Convert.ToDateTime(row["updateTime"].ToString());
                    TimeSpan datetims = DateTime.Now - newsdatetime;
                    if (datetims.TotalHours > 0 && datetims.TotalHours <= Convert.ToDouble(Common.Config.showNewHours))
                    {
                        row["newsLiCss"] = row["newsLiCss"] + " nsy-newsLatest";
                        // A configured image path gives an img badge. An empty one falls back to a
                        // styled text span.
                        if (newImageVar.ToString().Trim() != "")
                        {
                            row["enableNews"] = "<img alt=\"最新\" class=\"nsy-newsLatest\" src=\"" + newImageVar + "\" />";
                        }
                        else
                        {
                            row["enableNews"] = "<span class=\"nsy-newsLatest\">最新</span>";
                        }
                    }
                    else
                    {
                        row["newsLiCss"] = row["newsLiCss"];
                        row["enableNews"] = "";
                    }
                }
                else
                {
                    row["newsLiCss"] = row["newsLiCss"];
                    row["enableNews"] = "";
                }

                if (enableHot == 1)
                {

                    // The badge appears when the click count reaches the configured threshold,
                    // equal counts included. A non-numeric click value throws.
                    if (Convert.ToInt32(row["click"].ToString().Trim()) >= Common.Config.showHotClick)
                    {
                        row["newsLiCss"] = row["newsLiCss"] + " nsy-newsHot";
                        if (hotImageVar != "")
                        {
                            row["enableHot"] = "<img alt=\"最热\" class=\"nsy-newsHot\" src=\"" + hotImageVar + "\" />";
                        }
                        else
                        {
                            row["enableHot"] = "<span class=\"nsy-newsHot\">最热</span>";
                        }
                    }
                    else
                    {
                        row["newsLiCss"] = row["newsLiCss"];
                        row["enableHot"] = "";
                    }
                }
                else
                {
                    row["newsLiCss"] = row["newsLiCss"];
                    row["enableHot"] = "";
                }

                if (enableTop == 1)
                {

                    // Only an isTop value of exactly 1 adds the pinned class and badge.
                    if (Convert.ToInt32(row["isTop"].ToString().Trim()) == 1)
                    {
                        row["newsLiCss"] = row["newsLiCss"] + " nsy-newsTop";
                        if (topImageVar != "")
                        {
                            row["enableTop"] = "<img alt=\"置顶\" class=\"nsy-newsTop\" src=\"" + topImageVar + "\" />";
                        }
                        else
                        {
                            row["enableTop"] = "<span class=\"nsy-newsTop\">置顶</span>";
                        }
                    }
                    else
                    {
                        row["newsLiCss"] = row["newsLiCss"];
                        row["enableTop"] = "";
                    }
                }
                else
                {
                    row["newsLiCss"] = row["newsLiCss"];
                    row["enableTop"] = "";
                }

                if (enableClick == 1)
                {
                    row["enableClick"] = "<span class=\"nsy-newsClick\">" + row["click"] + "</span>";
                }
                else
                {
                    row["enableClick"] = "";
                }

                // Any positive enableReleaseTime is passed to ConvertDate as its second argument,
                // and the returned text is wrapped in a time span.
                if (enableReleaseTime > 0)
                {
                    string releaseTime = ConvertDate(row["updateTime"].ToString(), enableReleaseTime);

                    row["enableReleaseTime"] = "<span class=\"nsy-newsTime\">" + releaseTime + "</span>";

                }
                else
                {
                    row["enableReleaseTime"] = "";
                }

                if (enableDepartment == 1)
                {
                    row["enableDepartment"] = "<span class=\"nsy-newsDepartment\">" + row["Department"] + "</span>";
                }
                else
                {
                    row["enableDepartment"] = "";
                }
            }

            if (dataview.Count == 0)
            {
                // When no items are returned, the placeholder row's newHref holds a "no data" span
                // instead of a URL, for the template to output.
                DataRowView row1 = dataview.AddNew();
                row1["newHref"] = "<span>暂无数据</span>";

            }

            // The flag image appears only when it is enabled and a path is given. Otherwise
            // showflagPic stays null.
            if (enableFlag == 1 && flagPic.ToString().Trim() != "")
            {
                showflagPic = "<img alt=\"\" class=\"nsy-newsFlag\" src=\"" + flagPic + "\" />";
            }

            bigNewsRepeater.DataSource = dataview;
            bigNewsRepeater.DataBind();
        }

        private void getAparams()
        {
            Hashtable aparams = getAparamsBase(itemParameters.Text.Trim());

            // "auto" maps to a fixed 200. Any other value must be an integer string, or Convert
            // throws.
            if (aparams["width"].ToString() == "auto")
            {
                Width = 200;
            }
            else
            {
                Width = Convert.ToInt32(aparams["width"].ToString());
            }


            bigClassPkId = Convert.ToInt32(aparams["bigClassId"]);
            num = Convert.ToInt32(aparams["recorderNum"]);
            layoutTemplateId = Convert.ToInt32(aparams["layoutTemplateId"]);

            flagPic = aparams["flagPic"].ToString();
            newImageVar = aparams["newImageVar"].ToString();
            hotImageVar = aparams["hotImageVar"].ToString();
            topImageVar = aparams["topImageVar"].ToString();
            topMoreInfoImageVar = aparams["topMoreInfoImageVar"].ToString();

            // currentPage, pageSize, ef and en are read with ToString(), so these keys must exist.
            // The keys converted directly from the object turn a missing value into 0.
            CurrentPage = Convert.ToInt32(aparams["currentPage"].ToString());
            PageSize = Convert.ToInt32(aparams["pageSize"].ToString());

            enableFlag = Convert.ToInt32(aparams["ef"].ToString());
            enableNews = Convert.ToInt32(aparams["en"].ToString());
            enableHot = Convert.ToInt32(aparams["eh"]);
            enableTop = Convert.ToInt32(aparams["et"]);
            enableMore = Convert.ToInt32(aparams["em"]);
            enableClick = Convert.ToInt32(aparams["ec"]);
            enableReleaseTime = Convert.ToInt32(aparams["ert"]);
            enableDepartment = Convert.ToInt32(aparams["ed"]);
            nsyName = aparams["name"].ToString();
            bigNewsCss = aparams["cssname"].ToString();
        }
    }
}
