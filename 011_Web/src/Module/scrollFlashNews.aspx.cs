/*
 * Builds a scrolling image-news strip. Page_Load reads the settings, including a style name that
 * picks element ids and scroll values. init then fetches image news rows, fills flashimg, flashurl
 * and flashtitle for each row and binds them to listRepeater. At most 6 rows are kept: when more
 * arrive, the extras are deleted and titles are cut to Width with GetSubString, while with 6 or
 * fewer rows titles are cut by the interceptNums setting instead. showMore holds the optional more
 * link.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;

namespace Web.Module
{
    /// <summary>
    /// 滚动字幕字幕图片列表
    /// </summary>
    public class scrollFlashNews : ModuleBase
    {

        #region 字段定义

        protected System.Web.UI.WebControls.Repeater listRepeater;//字幕图片列表的Repeater
        protected System.Web.UI.WebControls.TextBox itemParameters;//模块的属性

        /// <summary>
        /// Width is an int here because it feeds GetSubString and the pixel width of the more link;
        /// auto becomes 200.
        /// </summary>
        protected int Width;

        protected int bigClassPkId;//模块中设置的要显示新闻的大类的Id
        protected int num;//模块中设置的要显示的新闻的总数
        protected int CurrentPage;//模块中设置的scrollFlashNews当前显示页码
        protected int PageSize;//模块中设置的scrollFlashNews每页分页数

        #region 字片属性
        protected int layoutTemplateId; //从模块的属性参数里获得的，此值与所在的区域是否有“更多”链接有关，此值=0表示该模块没有栏目
        protected int enableMore;//主要设置“更多”显示，设置值1栏目的右上显示，设置值0为不显示，设置值2栏目的右下显示，默认显示
        protected string topMoreInfoImageVar;
        protected string showCode;//要显示的code
        protected string showMore;//显示“更多”的字符串，在Ascx中调用
        protected int imgHeight;//滚动图片新闻列的高
        protected int imgWidth;//滚动图片新闻列的宽

        protected int userIntercept;//是否允许使用截取长度(即新闻标题的长度值)
        protected int interceptNums;//截取非滚动图片新闻标题的长度

        #endregion

        protected string scrollFlashNewsCss;
        protected string privilioName;
        protected string scrollType;
        protected string boxId;
        protected string itemId;
        protected string numId;
        /// <summary>
        /// Number of rows fetched, taken before any trimming.
        /// </summary>
        protected int count;

        protected string timer;
        protected string step;

        protected string menuId;

        #endregion

        #region Page_Load
        protected void Page_Load(object sender, System.EventArgs e)
        {
            getAparams();
            init();
        }
        #endregion

        #region init()
        //绑定Repeater
        private void init()
        {
            DataAccess.GetData getData = new DataAccess.GetData();
            DataSet ds = new DataSet();
            int pageSize;
            if (PageSize == 0)
            {
                // PageSize 0 means no paging, so num rows are requested.
                pageSize = num;
            }
            else
            {
                pageSize = PageSize;
            }
            // The last argument is fixed at 0 for this module.
            ds = getData.NewsByBigClassIdAndisImageNewsAndPassed(GradeId, -1, bigClassPkId, CurrentPage, pageSize, 0);

            DataView dv = new DataView();
            dv.Table = ds.Tables["table"];
            // count is read before rows are deleted below, so 9 fetched rows give count 9 even
            // though 6 are shown.
            count = dv.Count;

            #region 添加动态属性
            dv.Table.Columns.Add("flashimg");
            dv.Table.Columns.Add("flashurl");
            dv.Table.Columns.Add("flashtitle");
            #endregion

            if (dv.Count > 6)
            {
                //此处删除超出容器范围的数据
                while (dv.Count > 6) dv.Delete(dv.Count - 1);
                //一律取前6条图文新闻
                for (int i = 0; i < 6; i++)
                {
                    string flashtitle = dv[i]["intactTitle"].ToString();
                    if (dv[i]["useSubHeading"].ToString() == "1")
                    {
                        flashtitle = dv[i]["subheading"].ToString();
                    }
                    // If GetSubString throws for this title and Width, the full intactTitle is
                    // used, even when a subheading had been chosen.
                    try
                    {
                        flashtitle = GetSubString(flashtitle, Width);
                    }
                    catch
                    {
                        flashtitle = dv[i]["intactTitle"].ToString();
                    }
                    dv[i]["flashimg"] = dv[i]["imageName"].ToString();
                    if (dv[i]["useListTitle"].ToString() == "1")
                    {
                        // In this branch only an empty list title falls back to #.
                        if (dv[i]["listTitle"].ToString() == "")
                        {
                            dv[i]["flashurl"] = "#";
                        }
                        else
                        {
                            dv[i]["flashurl"] = dv[i]["listTitle"].ToString();
                        }
                    }
                    else
                    {
                        if (Common.Config.IsStatic == 2 && dv[i]["isStatic"].ToString() == "1")
                        {
                            dv[i]["flashurl"] = PathPrefix + "news/" + dv[i]["staticurl"].ToString();
                        }
                        else
                        {
                            dv[i]["flashurl"] = PathPrefix + "newsInfo.aspx?pkId=" + dv[i]["pkId"].ToString();
                        }
                    }
                    dv[i]["flashtitle"] = flashtitle;

                    // The title is encoded after it is cut, so the cut counts plain text.
                    dv[i]["flashtitle"] = HttpUtility.HtmlEncode(dv[i]["flashtitle"].ToString());
                }
            }
            else
            {
                foreach (DataRowView drv in dv)
                {
                    #region 标题长度控制
                    // This cut applies only when 6 or fewer rows arrived. Both title and
                    // subheading are cut so whichever one is shown fits. For example, with
                    // interceptNums 8 a 12-character title is passed to GetSubStringNew with 16
                    // and gets … appended.
                    if (userIntercept == 1)
                    {
                        if (drv["intactTitle"].ToString().Length > interceptNums)
                        {
                            drv["intactTitle"] = GetSubStringNew(drv["intactTitle"].ToString().Trim(), interceptNums * 2) + "…";
                        }
                        if (drv["subheading"].ToString().Length > interceptNums)
                        {
                            drv["subheading"] = GetSubStringNew(drv["subheading"].ToString().Trim(), interceptNums * 2) + "…";
                        }
                    }
                    #endregion

                    string strTitle = drv["intactTitle"].ToString();
                    if (drv["useSubHeading"].ToString() == "1")
                    {
                        strTitle = drv["subheading"].ToString();
                    }
                    drv["flashimg"] = drv["imageName"].ToString();
                    if (drv["useListTitle"].ToString() == "1")
                    {
                        if (drv["listTitle"].ToString() == "" || drv["listTitle"].ToString() == "http://")
                        {
                            drv["flashurl"] = "#";
                        }
                        else
                        {
                            drv["flashurl"] = drv["listTitle"].ToString();
                        }
                    }
                    else
                    {
                        // Static links need IsStatic 2 and a row marked static; otherwise
                        // newsInfo.aspx is linked by pkId.
                        if (Common.Config.IsStatic == 2 && drv["isStatic"].ToString() == "1")
                        {
                            drv["flashurl"] = PathPrefix + "news/" + drv["staticurl"].ToString();
                        }
                        else
                        {
                            drv["flashurl"] = PathPrefix + "newsInfo.aspx?pkId=" + drv["pkId"].ToString();
                        }
                    }

                    drv["flashtitle"] = strTitle;
                    drv["flashtitle"] = HttpUtility.HtmlEncode(drv["flashtitle"].ToString());
                }
            }

            #region 显示“更多”字符串
            // The more link needs no paging, a nonzero layoutTemplateId and enableMore exactly 1,
            // which yields rightTop.
            if (PageSize == 0 && layoutTemplateId != 0 && enableMore == 1)
            {
                //条件符合要求，显示“更多”
                if (topMoreInfoImageVar.Trim() == "")
                {
                    topMoreInfoImageVar = "更多&gt;&gt;";
                }
                string rightOrLeft = "";
                if (enableMore == 1)
                {
                    rightOrLeft = "rightTop";//右上，
                }
                else
                {
                    rightOrLeft = "rightBottom";//右下
                }
                // The wrapper div gets an inline width of Width pixels, for example 200px when
                // width is auto.
                showMore = "<div class=\"privilio-scrollFlashNewsMore\" style=\"width:" + Width + "px;\" ><a class=\"privilio-aMore " + rightOrLeft + "\" target=\"_blank\" href=\"" + PathPrefix + "moreInfo.aspx?menuId=" + menuId + "\" >" + topMoreInfoImageVar.Replace('#', '=') + "</a></div>";
            }
            else
            {
                showMore = "";
            }
            #endregion

            listRepeater.DataSource = dv;
            listRepeater.DataBind();
        }
        #endregion

        #region getAparams();
        private void getAparams()
        {
            Hashtable ht = getAparamsBase(itemParameters.Text.Trim());
            // auto maps to 200 because Width must be a number here; any other value must convert
            // to an int, or Convert.ToInt32 throws.
            if (ht["width"].ToString() == "auto")
            {
                Width = 200;
            }
            else
            {
                Width = Convert.ToInt32(ht["width"]);
            }
            bigClassPkId = Convert.ToInt32(ht["bigClassId"]);
            num = Convert.ToInt32(ht["recorderNum"]);
            layoutTemplateId = Convert.ToInt32(ht["layoutTemplateId"]);
            topMoreInfoImageVar = ht["topMoreInfoImageVar"].ToString();

            CurrentPage = Convert.ToInt32(ht["currentPage"].ToString());
            PageSize = Convert.ToInt32(ht["pageSize"].ToString());

            //滚动图片新闻截取长度设置开始
            userIntercept = Convert.ToInt32(ht["userIntercept"].ToString());
            interceptNums = Convert.ToInt32(ht["interceptNums"].ToString());
            //滚动图片新闻截取长度设置结束

            enableMore = Convert.ToInt32(ht["em"]);

            privilioName = ht["name"].ToString();
            scrollFlashNewsCss = ht["cssname"].ToString();
            scrollType = ht["contributeSortType"].ToString();
            // Each style has its own id prefixes, step and timer. ClientID is appended so that two
            // instances of the module on one page get distinct element ids. An unknown style name
            // is replaced by privilio-scrollFlashNews01 with that style's values.
            if (scrollFlashNewsCss == "privilio-scrollFlashNews01")
            {
                boxId = "Box01" + this.ClientID;
                itemId = "Content01" + this.ClientID;
                numId = "Num01" + this.ClientID;
                step = "0.5";
                timer = "40";
            }
            else if (scrollFlashNewsCss == "privilio-scrollFlashNews02")
            {
                boxId = "Box02" + this.ClientID;
                itemId = "Content02" + this.ClientID;
                numId = "Num02" + this.ClientID;
                step = "0.2";
                timer = "20";
            }
            else
            {
                scrollFlashNewsCss = "privilio-scrollFlashNews01";
                boxId = "Box01" + this.ClientID;
                itemId = "Content01" + this.ClientID;
                numId = "Num01" + this.ClientID;
                step = "0.5";
                timer = "40";
            }
            // Image sizes are read through ToString, so both keys must be present.
            imgWidth = Convert.ToInt32(ht["imgWidth"].ToString());
            imgHeight = Convert.ToInt32(ht["imgHeight"].ToString());

            menuId = ht["menuId"].ToString();
        }
        #endregion
    }
}
