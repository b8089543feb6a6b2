/*
 * Renders image news items for one category through picnewsRepeater. Page_Load runs getAparams to
 * parse itemParameters and then calls init. init fetches passed image-news rows and builds an
 * optional "more" link into showMore. It fills link, target, tooltip and image-size columns for
 * each row, and a placeholder row is added when the query returns nothing, so the repeater still
 * has one item.
 */
namespace Web.Module
{
    using DataAccess;
    using System;
    using System.Collections;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class picnews : ModuleBase
    {
        protected Repeater picnewsRepeater;
        protected TextBox itemParameters;
        public string Width;
        public int bigClassPkId;
        public int num;
        public int CurrentPage;
        public int PageSize;
        public int layoutTemplateId;
        protected int enableMore;
        protected string showMore;
        protected string topMoreInfoImageVar;
        protected string picNewsCss;
        protected string nsyName;
        protected int NewsTip;
        protected string NewsTarget;
        protected int isRandom;
        protected int imgWidth;
        protected int imgHeight;
        protected string menuId;

        protected void Page_Load(object sender, EventArgs e)
        {
            this.getAparams();
            this.init();
        }

        private void init()
        {
            GetData d = new GetData();
            DataSet ds = new DataSet();
            int recorderNum = 0;
            // PageSize 0 asks for num records; otherwise PageSize records from page CurrentPage
            // are requested.
            if (this.PageSize == 0)
            {
                recorderNum = this.num;
            }
            else
            {
                recorderNum = this.PageSize;
            }
            // -1 is passed in the gate position, and isRandom carries the contributeSortType
            // parameter as the last argument.
            ds = d.NewsByBigClassIdAndisImageNewsAndPassed(base.GradeId, -1, this.bigClassPkId, this.CurrentPage, recorderNum, this.isRandom);
            DataView myDataView = new DataView();
            myDataView.Table = ds.Tables["table"];
            myDataView.Table.Columns.Add("aurl");
            myDataView.Table.Columns.Add("target");
            myDataView.Table.Columns.Add("newTip");
            // The more link appears only when PageSize is 0, a layout template is set and
            // enableMore is nonzero. An enableMore of 1 gives the class rightTop, and any other
            // nonzero value gives rightBottom. The label goes in as markup with '#' changed to
            // '='.
            if (((this.PageSize == 0) && (this.layoutTemplateId != 0)) && (this.enableMore != 0))
            {
                if (this.topMoreInfoImageVar.Trim() == "")
                {
                    this.topMoreInfoImageVar = "更多&gt;&gt;";
                }
                string cl = "";
                if (this.enableMore == 1)
                {
                    cl = "rightTop";
                }
                else
                {
                    cl = "rightBottom";
                }
                this.showMore = "<div class=\"nsy-picnewsMore\"><a class=\"nsy-aMore " + cl + "\" target=\"_blank\" href=\"" + this.PathPrefix + "moreInfo.aspx?menuId=" + this.menuId + "\" >" + this.topMoreInfoImageVar.Replace('#', '=') + "</a></div>";
            }
            else
            {
                this.showMore = "";
            }
            if (Common.Config.IsShowinfo)
            {
                this.NewsTip = 1;
            }
            else
            {
                this.NewsTip = 0;
            }
            if (Common.Config.newsOpenMode == 1)
            {
                this.NewsTarget = "_blank";
            }
            else
            {
                this.NewsTarget = "_self";
            }
            foreach (DataRowView myDataRowView in myDataView)
            {
                myDataRowView["target"] = this.NewsTarget;
                // The tooltip is built before the subheading swap, so with NewsTip 0 it shows the
                // original intactTitle. With NewsTip 1 it shows update time, author and click
                // count, HTML-encoded.
                if (this.NewsTip == 1)
                {
                    myDataRowView["newTip"] = HttpUtility.HtmlEncode("发表时间：" + myDataRowView["updateTime"].ToString() + "  作者：" + myDataRowView["Author"].ToString() + "  访问次数：" + myDataRowView["click"].ToString());
                }
                else
                {
                    myDataRowView["newTip"] = HttpUtility.HtmlEncode(myDataRowView["intactTitle"].ToString());
                }
                // The subheading replaces the title when useSubHeading is exactly "1", with no
                // trimming here.
                if (myDataRowView["useSubHeading"].ToString() == "1")
                {
                    myDataRowView["intactTitle"] = myDataRowView["subheading"].ToString();
                }
                if (myDataRowView["useListTitle"].ToString() == "1")
                {
                    if ((myDataRowView["listTitle"].ToString() == "") || (myDataRowView["listTitle"].ToString() == "http://"))
                    {
                        myDataRowView["aurl"] = "#";
                    }
                    else
                    {
                        myDataRowView["aurl"] = myDataRowView["listTitle"].ToString();
                    }
                }
                else if ((Common.Config.IsStatic == 2) && (myDataRowView["isStatic"].ToString() == "1"))
                {
                    myDataRowView["aurl"] = this.PathPrefix + "news/" + myDataRowView["staticurl"].ToString();
                }
                else
                {
                    myDataRowView["aurl"] = this.PathPrefix + "newsInfo.aspx?pkId=" + myDataRowView["pkId"].ToString();
                }
                // The configured size overwrites the width and height columns that the query must
                // already return. The ints are stored back as strings, so imgWidth 120 writes
                // "120".
                myDataRowView["width"] = this.imgWidth.ToString();
                myDataRowView["height"] = this.imgHeight.ToString();
                // An empty imageName is replaced by a relative placeholder image path.
                if (myDataRowView["imageName"].ToString() == "")
                {
                    myDataRowView["imageName"] = "../images/uploadfiles/nopic.gif";
                }
            }
            // The placeholder row sets only intactTitle, to ready-made span markup with the "no
            // data" text, and every other column stays empty.
            if (myDataView.Count == 0)
            {
                DataRowView drNew = myDataView.AddNew();
                drNew["intactTitle"] = "<span>暂无数据</span>";
            }
            this.picnewsRepeater.DataSource = myDataView;
            this.picnewsRepeater.DataBind();
        }

        private void getAparams()
        {
            Hashtable htmltab = base.getAparamsBase(this.itemParameters.Text.Trim());
            this.Width = htmltab["width"].ToString();
            if (this.Width != "auto")
            {
                this.Width = this.Width + "px";
            }
            this.bigClassPkId = Convert.ToInt32(htmltab["bigClassId"]);
            this.num = Convert.ToInt32(htmltab["recorderNum"]);
            this.layoutTemplateId = Convert.ToInt32(htmltab["layoutTemplateId"]);
            this.topMoreInfoImageVar = htmltab["topMoreInfoImageVar"].ToString();
            this.CurrentPage = Convert.ToInt32(htmltab["currentPage"].ToString());
            this.PageSize = Convert.ToInt32(htmltab["pageSize"].ToString());
            this.enableMore = Convert.ToInt32(htmltab["em"]);
            this.nsyName = htmltab["name"].ToString();
            this.picNewsCss = htmltab["cssname"].ToString();
            // The key contributeSortType is stored as isRandom. imgWidth and imgHeight are parsed
            // through ToString(), so a missing key throws NullReferenceException and non-numeric
            // text throws FormatException.
            this.isRandom = Convert.ToInt32(htmltab["contributeSortType"]);
            this.imgWidth = Convert.ToInt32(htmltab["imgWidth"].ToString());
            this.imgHeight = Convert.ToInt32(htmltab["imgHeight"].ToString());
            this.menuId = htmltab["menuId"].ToString();
        }
    }
}
