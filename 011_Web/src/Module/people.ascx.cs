/*
 * Renders a list of people records for one category through peopleRepeater. Page_Load parses
 * itemParameters into fields with getAparams and then calls init. init fetches a block of passed
 * records for the category, builds an optional "more" link into showMore, and replaces each row's
 * image column with an img tag sized by the configured width and height.
 */
namespace Web.Module
{
    using DataAccess;
    using System;
    using System.Collections;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public class people : ModuleBase
    {
        protected Repeater peopleRepeater;
        protected TextBox itemParameters;
        protected string Width;
        protected int bigClassPkId;
        protected int num;
        protected int CurrentPage;
        protected int PageSize;
        protected int layoutTemplateId;
        protected string topMoreInfoImageVar;
        protected int enableMore;
        protected string peopleCss;
        protected string nsyName;
        protected string showMore;
        protected string imgWidth;
        protected string imgHeight;
        protected string menuId;

        protected void Page_Load(object sender, EventArgs e)
        {
            this.getAparams();
            this.init();
        }

        /// <summary>
        /// Reads the first row of the category record, taking its name and the value at column
        /// index 7 as the CSS class name. An empty result makes Rows[0] throw.
        /// </summary>
        private void GetCssName()
        {
            GetData d = new GetData();
            DataSet ds1 = d.BigClassByPkId(this.bigClassPkId);
            this.nsyName = ds1.Tables[0].Rows[0]["name"].ToString();
            this.peopleCss = ds1.Tables[0].Rows[0][7].ToString();
        }

        private void init()
        {
            GetData d = new GetData();
            DataSet ds = new DataSet();
            // A PageSize of 0 means a fixed list of num records; otherwise PageSize records of
            // page CurrentPage are requested. For example, num 8 with PageSize 0 asks for 8, and
            // PageSize 20 asks for 20.
            int recorderNum = 0;
            if (this.PageSize == 0)
            {
                recorderNum = this.num;
            }
            else
            {
                recorderNum = this.PageSize;
            }
            ds = d.PeopleByBigClassIdAndPassed(base.GradeId, base.GateId, this.bigClassPkId, this.CurrentPage, recorderNum, 1);
            DataView myDataView = new DataView();
            myDataView.Table = ds.Tables["table"];
            // The more link is built only for an unpaged list inside a layout template with
            // enableMore nonzero. An enableMore of 1 gives the class rightTop, and any other
            // nonzero value gives rightBottom.
            if (((this.PageSize == 0) && (this.layoutTemplateId != 0)) && (this.enableMore != 0))
            {
                if (this.topMoreInfoImageVar.Trim() == "")
                {
                    // The default label is already entity-encoded. Any label is inserted into the
                    // anchor as markup after every '#' in it is turned into '='.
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
                this.showMore = "<div class=\"nsy-peopleMore\"><a class=\"nsy-aMore " + cl + "\" target=\"_blank\" href=\"" + this.PathPrefix + "moreInfo.aspx?menuId=" + this.menuId + "\" >" + this.topMoreInfoImageVar.Replace('#', '=') + "</a></div>";
            }
            else
            {
                this.showMore = "";
            }
            foreach (DataRowView myDataRowView in myDataView)
            {
                // Column index 5 is treated as the image path and overwritten with a complete img
                // tag whose src, width and height are attribute-encoded. The repeater then
                // receives the tag rather than the raw path.
                myDataRowView[5] = "<img src=\"" + HttpUtility.HtmlAttributeEncode(myDataRowView[5].ToString()) + "\" width=\"" + HttpUtility.HtmlAttributeEncode(this.imgWidth.ToString()) + "\" height=\"" + HttpUtility.HtmlAttributeEncode(this.imgHeight.ToString()) + "\" />";
            }
            this.peopleRepeater.DataSource = myDataView;
            this.peopleRepeater.DataBind();
        }

        private void getAparams()
        {
            // A width of "auto" stays as is, and other values get "px" appended. Keys read through
            // ToString() throw when missing, while "bigClassId", "recorderNum", "layoutTemplateId"
            // and "em" become 0.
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
            this.peopleCss = htmltab["cssname"].ToString();
            this.imgWidth = htmltab["imgWidth"].ToString();
            this.imgHeight = htmltab["imgHeight"].ToString();
            this.menuId = htmltab["menuId"].ToString();
        }
    }
}
