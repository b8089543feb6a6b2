/*
 * Renders one page of news items for a big class as an HTML list bound to a repeater. On page
 * load, getAparams parses the parameter text from a text box into fields. init then reads those
 * fields, so the two must run in that order. init fetches the news table, adds display-only
 * columns and fills them row by row with links, CSS class lists and HTML badge fragments.
 * Page-level pieces such as the "more" link and the flag picture go into fields, not into rows.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using ICSharpCode.SharpZipLib.Zip;
using System.Net.Mail;
using System.Net.Mime;
using System.Web.UI.WebControls;
using Common;
using DataAccess;

namespace Web.Module
{
    public class infoSearch1 :ModuleBase
    {
        
        #region 变量定义

        /// <summary>
        /// "auto" is kept as is, and any other value gets "px" appended, so "300" becomes "300px".
        /// </summary>
        public string Width;
        public int recNum;
        public string flagPic;

        /// <summary>
        /// A PageSize of 0 means unpaged mode: init then uses recNum as the row count, and only in
        /// this mode can the "more" link appear.
        /// </summary>
        public int CurrentPage;
        public int PageSize;

        public int layoutTemplateId;
        public int bigClassPkId;

        protected string newImageVar;
        protected string hotImageVar;
        protected string topImageVar;
        protected string topMoreInfoImageVar;
        protected int userIntercept;
        protected int interceptNums;
        protected string newListTitle;
        protected string newsCss;
        protected string nsyName;

        /// <summary>
        /// Most of these switches are compared with 1. enableMore instead uses 1 versus any other
        /// nonzero value to pick a position, and enableReleaseTime passes any positive value on to
        /// ConvertDate.
        /// </summary>
        protected int enableFlag;
        protected int enableNews;
        protected int enableHot;
        protected int enableTop;
        protected int enableMore;
        protected int enableClick;
        protected int enableReleaseTime;
        protected int enableDepartment;

        protected string showflagPic;
        protected string NewsTarget;
        protected string showMore;
        protected string menuId;

        #endregion

        #region Page Event

        protected System.Web.UI.WebControls.Repeater newsRepeater;

        protected System.Web.UI.WebControls.TextBox itemParameters;

        /// <summary>
        /// getAparams must come first, because init reads every field it sets.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

            getAparams();
            init();
        }

        #endregion

        #region 获得参数

        private void getAparams()
        {
            // A key missing from the parsed table yields null. Keys read through ToString() then
            // throw, while keys passed straight to Convert.ToInt32 become 0.
            Hashtable aparams = base.getAparamsBase(itemParameters.Text.Trim());

            Width = aparams["width"].ToString();
            if (Width != "auto") Width += "px";
            bigClassPkId = Convert.ToInt32(aparams["bigClassId"]);
            recNum = Convert.ToInt32(aparams["recorderNum"]);
            layoutTemplateId = Convert.ToInt32(aparams["layoutTemplateId"]);
            flagPic = aparams["flagPic"].ToString();

            newImageVar = aparams["newImageVar"].ToString();
            hotImageVar = aparams["hotImageVar"].ToString();
            topImageVar = aparams["topImageVar"].ToString();
            topMoreInfoImageVar = aparams["topMoreInfoImageVar"].ToString();

            CurrentPage = Convert.ToInt32(aparams["currentPage"].ToString());
            PageSize = Convert.ToInt32(aparams["pageSize"].ToString());

            userIntercept = Convert.ToInt32(aparams["userIntercept"].ToString());
            interceptNums = Convert.ToInt32(aparams["interceptNums"].ToString());

            enableFlag = Convert.ToInt32(aparams["ef"].ToString());
            enableNews = Convert.ToInt32(aparams["en"].ToString());
            enableHot = Convert.ToInt32(aparams["eh"]);
            enableTop = Convert.ToInt32(aparams["et"]);
            enableMore = Convert.ToInt32(aparams["em"]);
            enableClick = Convert.ToInt32(aparams["ec"]);
            enableReleaseTime = Convert.ToInt32(aparams["ert"]);
            enableDepartment = Convert.ToInt32(aparams["ed"]);
            nsyName = aparams["name"].ToString();

            newsCss = aparams["cssname"].ToString();

            menuId = aparams["menuId"].ToString();
        }

        #endregion


        #region init

        private void init()
        {
            GetData getData=new GetData();
            DataSet ds = new DataSet();

            // Picks the row count for the query: for example, PageSize 0 with recNum 8 fetches 8
            // rows, while PageSize 20 fetches 20.
            int _size = 0;
            if (PageSize == 0)
            {
                _size = recNum;
            }
            else
            {
                _size = PageSize;
            }
            // The result is read below as the table named "table".
            ds = getData.NewsByBigClassIdAndpassed(GradeId, -1, bigClassPkId, CurrentPage, _size, 1);

            DataView dv = new DataView();
            dv.Table = ds.Tables["table"];

            // These untyped columns exist only for display; the repeater template reads them after
            // the loop below fills them.
            dv.Table.Columns.Add("newHref");
            dv.Table.Columns.Add("newTip");
            dv.Table.Columns.Add("newsLiCss");
            dv.Table.Columns.Add("enableNews");
            dv.Table.Columns.Add("enableHot");
            dv.Table.Columns.Add("enableTop");
            dv.Table.Columns.Add("enableClick");
            dv.Table.Columns.Add("enableReleaseTime");
            dv.Table.Columns.Add("enableDepartment");
            dv.Table.Columns.Add("enableLock");
            dv.Table.Columns.Add("target");
            dv.Table.Columns.Add("aCss");

            // The "more" link needs unpaged mode, a nonzero layout template and enableMore
            // nonzero. enableMore 1 places it at rightTop, and any other nonzero value places it
            // at rightBottom.
            if ((PageSize == 0) && (layoutTemplateId != 0) && (enableMore != 0))
            {
                // A blank link text falls back to an already HTML-encoded "更多>>".
                if (topMoreInfoImageVar.Trim() == "") topMoreInfoImageVar = "更多&gt;&gt;";
                string ed = "";
                if (enableMore == 1)
                    ed = "rightTop";
                else ed = "rightBottom";

                // Any '#' in the configured link text is turned into '=' before it is written into
                // the markup.
                showMore = "<div class=\"nsy-newsMore\" ><a class=\"nsy-aMore " + ed +
                    "\" target=\"_blank\" href=\"" + PathPrefix + "moreInfo.aspx?menuId=" + menuId + "\" >" + topMoreInfoImageVar.Replace("#", "=") + "</a></div>";
            }
            else
            {
                showMore = "";
            }

            // Config.newsOpenMode 1 opens news in a new window; any other value uses the same
            // window.
            if (Config.newsOpenMode == 1)
                NewsTarget = "_blank";
            else
                NewsTarget = "_self";

            foreach (DataRowView dr in dv)
            {

                dr.Row["target"] = NewsTarget;
                // The tooltip is taken before the subheading swap and the truncation below, so it
                // keeps the full original title, HTML-encoded.
                dr.Row["newTip"] = System.Web.HttpUtility.HtmlEncode(dr.Row["intactTitle"].ToString());
                //使用副标题

                if (dr.Row["useSubHeading"].ToString().Trim() == "1")
                    dr.Row["intactTitle"] = dr.Row["subheading"];

                //截取
                if ((userIntercept == 1) && (dr.Row["intactTitle"].ToString().Length > interceptNums))
                {
                    //按汉字长截取
                    dr.Row["intactTitle"] = GetSubStringNew(dr.Row["intactTitle"].ToString().Trim(), (interceptNums * 2)) + "…";
                }

                //使用列表标题
                if (dr.Row["useListTitle"].ToString().Trim() == "1")
                {
                    // The leading space lets the " nsy-…" classes appended later form a
                    // space-separated class list.
                    dr.Row["newsLiCss"] = " nsy-newsListTitle";
                    if ((dr.Row["listTitle"].ToString() == "") ||
                        (dr.Row["listTitle"].ToString() == "http://"))
                        dr.Row["newHref"] = "#";
                    else
                        dr.Row["newHref"] = dr.Row["listTitle"].ToString();
                    dr.Row["aCss"] = "nsy-newsListTitle";

                }
                else
                {
                    dr.Row["aCss"] = "nsy-newsTitle";
                    // Without a list title, the item links to the detail page by its pkId.
                    dr.Row["newHref"] = PathPrefix + "newsInfo.aspx?pkId=" + dr.Row["pkId"];
                }

                //最新
                if (enableNews == 1)
                {
                    // The age in hours comes from updateTime. The row is marked only if 0 < age ≤
                    // showNewHours, so future-dated rows are not marked. With showNewHours 24, a
                    // row updated 5 hours ago is marked.
                    DateTime ctime = Convert.ToDateTime(dr.Row["updateTime"].ToString());
                    TimeSpan timediff = DateTime.Now.Subtract(ctime);
                    if ((timediff.TotalHours > 0) && (timediff.TotalHours <= Convert.ToDouble(Config.showNewHours)))
                    {
                        dr.Row["newsLiCss"] = dr.Row["newsLiCss"] + " nsy-newsLatest";
                        if (newImageVar.ToString().Trim() != "")
                            dr.Row["enableNews"] = "<img alt=\"最新\" class=\"nsy-newsLatest\" src=\"" + newImageVar + "\" />";
                        else
                            dr.Row["enableNews"] = "<span class=\"nsy-newsLatest\">最新</span>";
                    }
                    else
                    {
                        // Appending "" leaves the class text unchanged but turns a DBNull cell
                        // into an empty string. The badge cell is set to "" for the same reason.
                        dr.Row["newsLiCss"] = dr.Row["newsLiCss"] + "";
                        dr.Row["enableNews"] = "";
                    }
                }
                else
                {
                    dr.Row["newsLiCss"] = dr.Row["newsLiCss"] + "";
                    dr.Row["enableNews"] = "";
                }

                //最热
                if (enableHot == 1)
                {
                    // A row counts as hot when its click count is at least Config.showHotClick;
                    // for example, with a threshold of 100, 100 clicks qualifies.
                    if (Convert.ToInt32(dr.Row["click"].ToString().Trim()) >= Config.showHotClick)
                    {
                        dr.Row["newsLiCss"] = dr.Row["newsLiCss"] + " nsy-newsHot";
                        if (hotImageVar != "")
                            dr.Row["enableHot"] = "<img alt=\"最热\" class=\"nsy-newsHot\" src=\"" + hotImageVar + "\" />";
                        else
                            dr.Row["enableHot"] = "<span class=\"nsy-newsHot\">最热</span>";
                    }
                    else
                    {
                        dr.Row["newsLiCss"] = dr.Row["newsLiCss"] + "";
                        dr.Row["enableHot"] = "";
                    }
                }
                else
                {
                    dr.Row["newsLiCss"] = dr.Row["newsLiCss"] + "";
                    dr.Row["enableHot"] = "";
                }

                //置顶
                if (enableTop == 1)
                {
                    // Only an isTop value of exactly 1 gets the pinned badge and class.
                    if (Convert.ToInt32(dr.Row["isTop"].ToString().Trim()) == 1)
                    {
                        dr.Row["newsLiCss"] = dr.Row["newsLiCss"] + " nsy-newsTop";
                        if (topImageVar != "")
                            dr.Row["enableTop"] = "<img alt=\"置顶\" class=\"nsy-newsTop\" src=\"" + topImageVar + "\" />";
                        else
                            dr.Row["enableTop"] = "<span class=\"nsy-newsTop\">置顶</span>";
                    }
                    else
                    {
                        dr.Row["newsLiCss"] = dr.Row["newsLiCss"] + "";
                        dr.Row["enableTop"] = "";
                    }
                }
                else
                {
                    dr.Row["newsLiCss"] = dr.Row["newsLiCss"] + "";
                    dr.Row["enableTop"] = "";
                }


                //点击量
                if (enableClick == 1)
                {
                    // Shows the raw click count inside a span.
                    dr.Row["enableClick"] = "<span class=\"nsy-newsClick\">" + dr.Row["click"] + "</span>";
                }
                else
                {
                    dr.Row["enableClick"] = "";
                }

                //发布时间
                if (enableReleaseTime > 0)
                {
                    // The switch value itself is passed to ConvertDate as its second argument, so
                    // different positive values can produce different date texts.
                    string ctime = ConvertDate(dr.Row["updateTime"].ToString(), enableReleaseTime);
                    dr.Row["enableReleaseTime"] = "<span class=\"nsy-newsTime\">" + ctime + "</span>";
                }
                else
                {
                    dr.Row["enableReleaseTime"] = "";
                }

                //信息部门
                if (enableDepartment == 1)
                {
                    // Shows the row's Department value inside a span.
                    dr.Row["enableDepartment"] = "<span class=\"nsy-newsDepartment\">" + dr.Row["Department"] + "</span>";
                }
                else
                {
                    dr.Row["enableDepartment"] = "";
                }

                //信息锁
                if (System.Convert.ToInt32(dr.Row["gate"]) > 0)
                {
                    // Any gate value above 0 shows the lock icon; the image path is fixed rather
                    // than taken from the parameters.
                    dr.Row["enableLock"] = "<img alt=\"lock\" class=\"nsy-newsLock\" src=\"/images/resfile/lock.gif\" />";
                }
                else
                {
                    dr.Row["enableLock"] = "";
                }
            }

            // An empty result gets one placeholder row whose newHref cell carries a "暂无数据" span.
            // Every other column of that row is left unset.
            if (dv.Count == 0)
            {
                DataRowView dr2 = dv.AddNew();
                dr2["newHref"] = "<span>暂无数据</span>";
            }

            //showflagPic
            if (enableFlag == 1)
                if (flagPic.ToString().Trim() != "")
                    showflagPic = "<img alt=\"\" class=\"nsy-newsFlag\" src=\"" + flagPic + "\" />";

            // Binding the view rather than the DataSet lets the repeater see the added columns and
            // any placeholder row.
            newsRepeater.DataSource = dv;
            newsRepeater.DataBind();
            

        }
        #endregion
    }
}
