/*
 * A web user control that renders a list of photo albums through a repeater. On each page load it
 * first parses its settings string from the hidden text box into the protected fields, then reads
 * those fields to fetch album rows and add display-only columns. It fills those columns row by row
 * with a news count, link target, encoded name, image size, placeholder image and "new"/"top"
 * markers, and then binds the view. It also builds the optional "more" link HTML into showMore.
 * getAparams must run before init, because init depends on every value getAparams sets.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Web.Module;

namespace Web.Module
{
    public class album : ModuleBase
    {



        #region 指定项控件参数变量
        protected string Width;//宽度
        protected int bigClassPkId;//大类Id
        protected int num;//信息条数
        protected int CurrentPage;//当前页
        protected int PageSize;//分页控件
        protected int layoutTemplateId;//显排模板
        protected string NewsTarget;//新闻打开方式
        protected string newImageVar;
        protected string hotImageVar;
        protected string topImageVar;
        protected string topMoreInfoImageVar;
        protected int enableNews;
        protected int enableHot;
        protected int enableTop;
        protected int enableMore;
        protected int enableClick;
        protected int enableReleaseTime;
        protected int enableDepartment;
        protected string showMore;
        protected string PicNews1Css;
        protected string privilioName;
        protected int isRandom;
        protected int imgWidth;
        protected int imgHeight;
        protected int menuId;
        #endregion

        protected int count;
        protected int albumid;
        #region 文件控件

        protected System.Web.UI.WebControls.Repeater albumRepeater;
        protected System.Web.UI.WebControls.TextBox itemParameters;

        #endregion

        #region 页面加载

        /// <summary>
        /// Order matters: init reads num, menuId, bigClassPkId and the enable flags, which hold
        /// defaults until getAparams has filled them.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            getAparams();//获取参数
            init();
        }

        /// <summary>
        /// 设定指定项控件的参数
        /// </summary>
        private void init()
        {
            DataAccess.GetData getData = new DataAccess.GetData();
            DataSet ds = new DataSet();
                //获取相册数据，返回的是DataSet类型
                ds = getData.GetAlbumData(num, menuId, bigClassPkId);
            DataView dv = new DataView();
            // Expects the returned DataSet to hold a table named "table"; the view wraps that
            // table directly, so the columns added below change the table itself.
            dv.Table = ds.Tables["table"];
            // DataColumnCollection.Add(name) creates string columns; they must exist before the
            // loop, because assigning drv["..."] to an unknown column throws.
            dv.Table.Columns.Add("enableNews");
            dv.Table.Columns.Add("enableTop");
            dv.Table.Columns.Add("target");
            dv.Table.Columns.Add("count");
            dv.Table.Columns.Add("width");
            dv.Table.Columns.Add("height");
            // The "more" link appears only without paging, with a layout template chosen and with
            // enableMore nonzero. For example, enableMore 1 puts it at rightTop, and enableMore 2
            // puts it at rightBottom.
            if ((PageSize == 0) && (layoutTemplateId != 0) && (enableMore != 0))
            {
                if (topMoreInfoImageVar.Trim() == "")
                {
                    topMoreInfoImageVar = "更多&gt;&gt;";
                }
                string cssString = "";
                if (enableMore == 1)
                {
                    cssString = "rightTop";
                }
                else
                {
                    cssString = "rightBottom";
                }
                // Every '#' in the configured label becomes '=' before the label is inserted into
                // the link HTML.
                showMore = "<div class=\"privilio-picnews1More\" ><a class=\"privilio-aMore " + cssString + "\" target=\"_blank\" href=\"" + PathPrefix + "moreInfo.aspx?menuId=" + menuId + "\" >" + topMoreInfoImageVar.Replace('#', '=') + "</a></div>";
            }
            else
            {
                showMore = "";
            }
            // The same target applies to every album row and is copied into each row's "target"
            // column below.
            if (Common.Config.newsOpenMode == 1)
            {
                NewsTarget = "_blank";
            }
            else
            {
                NewsTarget = "_self";
            }

            foreach (DataRowView drv in dv)
            {
                // One extra count query runs per album row, so the query count grows with the
                // number of albums returned.
                DataSet cds = new DataAccess.GetData().GetNewsCountByAlbumId(Convert.ToInt32(drv["pkid"].ToString()));
                // Takes the first cell of the first row as the count; an empty result table makes
                // this index throw.
                drv["count"] = Convert.ToInt32(cds.Tables[0].Rows[0][0].ToString());
                drv["target"] = NewsTarget;
                // The name is HTML-encoded in the table before binding, so the repeater can emit
                // it as-is.
                drv["albumname"] = HttpUtility.HtmlEncode(drv["albumname"].ToString());
                drv["width"] = imgWidth.ToString();
                drv["height"] = imgHeight.ToString();
                // Albums without an image get the placeholder picture instead of an empty src.
                if (drv["imageName"].ToString() == "")
                {
                    drv["imageName"] = "../images/uploadfiles/nopic.gif";
                }
                if (enableNews == 1)
                {//设置是否新信息
                    DateTime uTime = Convert.ToDateTime(drv.Row["updateTime"].ToString());
                    // A negative span, for a future updateTime, fails the > 0 test. Example:
                    // showNewHours 24 with an update 5 hours ago gives TotalHours 5, so the row is
                    // marked as new.
                    TimeSpan timeSpan = System.DateTime.Now - uTime;
                    if ((timeSpan.TotalHours > 0) && (timeSpan.TotalHours <= Convert.ToDouble(Common.Config.showNewHours)))
                    {
                        if (newImageVar.ToString().Trim() != "")
                        {
                            drv["enableNews"] = "<img alt=\"最新\" class=\"privilio-newsLatest\" src=\"" + newImageVar + "\" />";
                        }
                        else
                        {
                            drv["enableNews"] = "New";
                        }
                    }
                    else
                    {
                        drv["enableNews"] = "";
                    }
                }
                else
                {
                    drv["enableNews"] = "";
                }
                if (enableTop == 1)
                {//设置是否置顶
                    // isTop must parse as an integer; only the value 1 counts as pinned.
                    if (Convert.ToInt32(drv["isTop"].ToString().Trim()) == 1)
                    {
                        if (topImageVar != "")
                        {
                            drv["enableTop"] = "<img alt=\"置顶\" class=\"privilio-newsTop\" src=\"" + topImageVar + "\" />";
                        }
                        else
                        {
                            drv["enableTop"] = "Top";
                        }
                    }
                    else
                    {
                        drv["enableTop"] = "";
                    }
                }
                else
                {
                    drv["enableTop"] = "";
                }
            }

            // Binding the view lets the repeater template read the original columns together with
            // the added ones.
            albumRepeater.DataSource = dv;
            albumRepeater.DataBind();

        }

        /// <summary>
        /// 获取指定项控件的参数
        /// </summary>
        private void getAparams()
        {

            // The parsed hashtable is keyed by setting names such as width, bigClassId, en and
            // menuId.
            Hashtable hash = getAparamsBase(itemParameters.Text.Trim());
            // Keys read via hash[...].ToString() must be present, or a null reference is thrown.
            // Keys passed straight to Convert.ToInt32(object) yield 0 when missing.
            Width = hash["width"].ToString();
            // A numeric width gets a pixel unit, so "300" becomes "300px", while "auto" stays
            // unchanged.
            if (Width != "auto")
            {
                Width = Width + "px";
            }
            bigClassPkId = Convert.ToInt32(hash["bigClassId"]);
            num = (Convert.ToInt32(hash["recorderNum"]));
            layoutTemplateId = Convert.ToInt32(hash["layoutTemplateId"]);
            newImageVar = hash["newImageVar"].ToString();
            hotImageVar = hash["hotImageVar"].ToString();
            topImageVar = hash["topImageVar"].ToString();
            topMoreInfoImageVar = hash["topMoreInfoImageVar"].ToString();

            CurrentPage = Convert.ToInt32(hash["currentPage"].ToString());
            PageSize = Convert.ToInt32(hash["pageSize"].ToString());

            // The short keys en, eh, et, em, ec, ert and ed feed the enable flags; only en, et and
            // em are read by init.
            enableNews = Convert.ToInt32(hash["en"].ToString());
            enableHot = Convert.ToInt32(hash["eh"]);
            enableTop = Convert.ToInt32(hash["et"]);
            enableMore = Convert.ToInt32(hash["em"]);
            enableClick = Convert.ToInt32(hash["ec"]);
            enableReleaseTime = Convert.ToInt32(hash["ert"]);
            enableDepartment = Convert.ToInt32(hash["ed"]);
            privilioName = hash["name"].ToString();
            PicNews1Css = hash["cssname"].ToString();
            // The contributeSortType value is stored as isRandom.
            isRandom = Convert.ToInt32(hash["contributeSortType"]);  //是否随机
            imgWidth = Convert.ToInt32(hash["imgWidth"].ToString());
            imgHeight = Convert.ToInt32(hash["imgHeight"].ToString());
            menuId = Convert.ToInt32(hash["menuId"].ToString());
        }
        #endregion 页面加载
    }
}
