/*
 * Shows a list of news items shared by a main site, fetched through a web service call. On the
 * first load only, Page_Load has getAparams copy the module's settings from the itemParameters
 * text into the fields, and init then relies on those fields for every decision. init asks the
 * service for one page of rows and adds display columns to the returned table. It fills those
 * columns for each row with a link, a tooltip and optional "latest", "top" and date markup, then
 * binds the table to shareNewsRepeater. Any exception from either step is caught and shown in
 * labMessage in place of the list.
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

namespace Web.Module
{
    public partial class shareNews : ModuleBase
    {
        public string Width = "";
        public int renum = 0;//显示条数
        public string flagPic = "";//新闻标志图片
        public int CurrentPage = 1;//当前页
        public int PageSize = 1;//信息内容每页记录数
        public int layoutTemplateId = 0;
        public int bigClassPkId = 0;
        protected string newImageVar = "";//最新标志图片url
        protected string hotImageVar = "";//最热标志图片url
        protected string topImageVar = "";//置顶标志图片url
        protected string topMoreInfoImageVar = "";//查看更多图片URL
        protected int userIntercept = 0;
        protected int interceptNums = 1;//截取数
        protected string newListTitle = "";
        protected string nsyName = "";
        protected int enableFlag = 0;//是否启用新闻标志图片
        protected int enableNews = 0;//是否启用最新标志图片
        protected int enableHot = 0;//是否启用最热标志图片
        protected int enableTop = 0;//是否启用置顶标志图片
        protected int enableMore = 0;//置顶信息列表后是否加上“查看更多...”
        protected int enableClick = 0;//是否启用pv数
        protected int enableReleaseTime = 0;//是否启用发布时间,0：不启用；1：只启用年月；2：启用年月日
        protected int enableDepartment = 0;//是否启用部门
        protected string showflagPic = "";//供显示的图片标志
        protected string NewsTarget = "";//新闻打开方式
        protected string showMore = "";//更多
        protected string shareNewsCss = "";//css名称
        protected string menuId = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // The list is bound only on the first request, so postbacks keep the repeater's
            // existing state and do not call the service again.
            if (!IsPostBack)
            {
                try
                {
                    getAparams();//得到属性参数
                    init();
                }
                catch (Exception ex)
                {
                    // Failures from parameter parsing, the service call and per-row conversions
                    // all end up here, with the service URL and the exception text shown to the
                    // user.
                    labMessage.Visible = true;
                    labMessage.Text = "获取共享新闻失败！请检查主站web服务（" + Common.Config.shareNewsUrlAddress + ")是否可用，及本站新闻模板是否正确。异常信息：" + ex.Message;
                }
            }
        }
        private void init()
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            int sn;
            // The row count asked of the service is the page size, or the configured record count
            // when paging is off. For example, PageSize 0 and renum 8 request 8 rows for
            // CurrentPage.
            if (PageSize == 0)
            {
                sn = renum;
            }
            else
            {
                sn = PageSize;
            }
            ds = (System.Data.DataSet)PageBase.InvokeWebservice(Common.Config.shareNewsUrlAddress, "WebApp", "shareNews", "GetShareNews", new object[] { CurrentPage, sn });
            // A null result returns without binding, so the repeater stays empty and no message is
            // shown.
            if (ds == null) return;
            System.Data.DataView dataView1 = new System.Data.DataView();
            dataView1.Table = ds.Tables["table"];
            // These columns are added to the service's table so each row can carry its own display
            // markup, filled in the loop below.
            dataView1.Table.Columns.Add("newHref");
            dataView1.Table.Columns.Add("newTip");
            dataView1.Table.Columns.Add("newsLiCss");
            dataView1.Table.Columns.Add("enableNews");
            dataView1.Table.Columns.Add("enableHot");
            dataView1.Table.Columns.Add("enableTop");
            dataView1.Table.Columns.Add("enableClick");
            dataView1.Table.Columns.Add("enableReleaseTime");
            dataView1.Table.Columns.Add("enableDepartment");
            dataView1.Table.Columns.Add("target");

            int shareNewsCount = dataView1.Count;


            // The "more" link appears only in non-paged mode, with a layout template set, when the
            // service returned exactly renum rows. For example, renum 8 with 8 rows shows it, but
            // 5 rows do not.
            if (shareNewsCount == renum && PageSize == 0 && layoutTemplateId != 0 && enableMore != 0)
            {
                if (topMoreInfoImageVar.Trim() == "")
                {
                    topMoreInfoImageVar = "更多&gt;&gt;";
                }
                string l = "";
                // enableMore 1 puts the link at the top right, and any other nonzero value puts it
                // at the bottom right.
                if (enableMore == 1)
                {
                    l = "rightTop";
                }
                else
                {
                    l = "rightBottom";
                }
                // Any '#' in the configured link text is turned into '=' before it is written into
                // the anchor.
                showMore = "<div class=\"nsy-newsMore\"><a class=\"nsy-aMore " + l + "\" target=\"_blank\" href=\"" + this.PathPrefix + "moreInfo.aspx?menuId=" + menuId + "\" >" + topMoreInfoImageVar.Replace('#', '=') + "</a></div>";
            }
            else
            {
                showMore = "";
            }
            // Global setting: open mode 1 opens news in a new window, and any other value opens it
            // in the same window.
            if (Common.Config.newsOpenMode == 1)
                NewsTarget = "_blank";
            else NewsTarget = "_self";
            foreach (DataRowView drv in dataView1)
            {
                drv.Row["target"] = NewsTarget;
                // The full title is HTML-encoded because it is used as tooltip text.
                drv.Row["newTip"] = HttpUtility.HtmlEncode(drv.Row["intactTitle"].ToString());
                // Links go to this site's newsInfo.aspx with template=sharenews. The ampersand is
                // written as &amp; because the value is placed in HTML.
                drv.Row["newHref"] = this.PathPrefix + "newsInfo.aspx?pkId=" + drv.Row["pkId"].ToString() + "&amp;template=sharenews";
                if (enableNews == 1)
                {
                    // An updateTime that cannot be parsed throws here and aborts the whole list
                    // through Page_Load's catch.
                    DateTime newsDate = Convert.ToDateTime(drv.Row["updateTime"].ToString());//得到共享新闻的更新时间
                    TimeSpan interVal = (DateTime.Now - newsDate);
                    // Only past timestamps within the configured window count as latest. For
                    // example, with showNewHours 24, an update 5 hours ago is marked, while one 30
                    // hours ago or in the future is not.
                    if (interVal.TotalHours > 0 && interVal.TotalHours <= Convert.ToDouble(Common.Config.showNewHours))
                    {
                        drv.Row["newsLiCss"] = drv.Row["newsLiCss"] + " nsy-newsLatest";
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
                        drv.Row["newsLiCss"] = drv.Row["newsLiCss"] + "";
                        drv.Row["enableNews"] = "";
                    }
                }
                else
                {
                    drv.Row["newsLiCss"] = drv.Row["newsLiCss"] + "";
                    drv.Row["enableNews"] = "";
                }

                if (enableTop == 1)
                {
                    // isTop must parse as an integer, and only the value 1 marks the row as
                    // pinned.
                    if (Convert.ToInt32(drv.Row["isTop"].ToString().Trim()) == 1)
                    {
                        drv.Row["newsLiCss"] = drv.Row["newsLiCss"] + " nsy-newsTop";
                        if (topImageVar != "")
                            drv.Row["enableTop"] = "<img alt=\"置顶\" class=\"nsy-newsTop\" src=\"" + topImageVar + "\" />";
                        else drv.Row["enableTop"] = "<span class=\"nsy-newsTop\">置顶</span>";
                    }
                    else
                    {
                        drv.Row["newsLiCss"] = drv.Row["newsLiCss"] + "";
                        drv.Row["enableTop"] = "";
                    }
                }
                else
                {
                    drv.Row["newsLiCss"] = drv.Row["newsLiCss"] + "";
                    drv.Row["enableTop"] = "";
                }
                // The release-time level (1 for year-month, 2 for the full date) is passed on to
                // ConvertDate to format updateTime.
                if (this.enableReleaseTime > 0)
                {
                    string date = this.ConvertDate(drv.Row["updateTime"].ToString(), this.enableReleaseTime);
                    drv.Row["enableReleaseTime"] = "<span class=\"nsy-newsTime\">" + date + "</span>";
                }
                else
                {
                    drv.Row["enableReleaseTime"] = "";
                }
            }
            // The flag image is emitted only when it is enabled and a path is configured.
            if (enableFlag == 1 && flagPic.ToString().Trim() != "")
            {
                showflagPic = "<img alt=\"\" class=\"nsy-newsFlag\" src=\"" + flagPic + "\" />";
            }
            shareNewsRepeater.DataSource = dataView1;
            shareNewsRepeater.DataBind();
        }
        /// <summary>
        /// The Hashtable indexer returns null for a missing key, so a missing string setting throws
        /// on ToString. Convert.ToInt32 on a missing key without ToString yields 0 instead.
        /// </summary>
        private void getAparams()
        {
            Hashtable ht = getAparamsBase(itemParameters.Text.Trim());
            Width = ht["width"].ToString();
            // A numeric width gets a pixel unit, for example "300" becomes "300px", while "auto"
            // is kept as is.
            if (Width != "auto")
            {
                Width = Width + "px";
            }
            bigClassPkId = Convert.ToInt32(ht["bigClassId"]);
            renum = Convert.ToInt32(ht["recorderNum"]);
            layoutTemplateId = Convert.ToInt32(ht["layoutTemplateId"]);
            flagPic = ht["flagPic"].ToString();
            newImageVar = ht["newImageVar"].ToString();
            hotImageVar = ht["hotImageVar"].ToString();
            topImageVar = ht["topImageVar"].ToString();
            topMoreInfoImageVar = ht["topMoreInfoImageVar"].ToString();
            CurrentPage = Convert.ToInt32(ht["currentPage"].ToString());
            PageSize = Convert.ToInt32(ht["pageSize"].ToString());
            userIntercept = Convert.ToInt32(ht["userIntercept"].ToString());
            interceptNums = Convert.ToInt32(ht["interceptNums"].ToString());
            enableFlag = Convert.ToInt32(ht["ef"].ToString());
            enableNews = Convert.ToInt32(ht["en"].ToString());
            enableHot = Convert.ToInt32(ht["eh"]);
            enableTop = Convert.ToInt32(ht["et"]);
            enableMore = Convert.ToInt32(ht["em"]);
            enableClick = Convert.ToInt32(ht["ec"]);
            enableReleaseTime = Convert.ToInt32(ht["ert"]);
            enableDepartment = Convert.ToInt32(ht["ed"]);
            nsyName = ht["name"].ToString();
            shareNewsCss = ht["cssname"].ToString();
            menuId = ht["menuId"].ToString();
        }
    }
}
