/*
 * Shows one page of contributor rankings. On first load it reads the module settings from the
 * hidden parameter text box, fetches a page of contributors in the configured sort, adds a link
 * column to each row, binds the rows to the repeater and renders the pager into lblPage.
 * getAparams must run before init, because init depends on the page, size, sort and menu fields
 * that it fills. Postbacks skip both.
 */
namespace Web.Module
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Web;
    using System.Web.UI.WebControls;
    using Common;
    using DataAccess;

    public class contributeMore : ModuleBase
    {
        protected Repeater newsRepeater;
        protected Label lblPage;
        protected TextBox itemParameters;
        protected string Width;
        protected int num;
        protected int CurrentPage;
        protected int PageSize;
        protected int layoutTemplateId;
        protected int bigClassPkId;
        protected int contributeSortType;
        protected string contributeMoreCss;
        protected string nsyName;
        protected string menuId;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                this.getAparams();
                this.init();
            }
        }

        /// <summary>
        /// Parses the parameter string and copies its values into fields. A missing key throws from
        /// ToString. A width other than "auto" gets a "px" suffix, so "300" becomes "300px".
        /// </summary>
        private void getAparams()
        {
            Hashtable getAparamsBase = base.getAparamsBase(this.itemParameters.Text.Trim());
            this.Width = getAparamsBase["width"].ToString();
            if (this.Width != "auto")
            {
                this.Width = this.Width + "px";
            }
            this.bigClassPkId = Convert.ToInt32(getAparamsBase["bigClassId"]);
            this.num = Convert.ToInt32(getAparamsBase["recorderNum"]);
            this.layoutTemplateId = Convert.ToInt32(getAparamsBase["layoutTemplateId"]);
            this.CurrentPage = Convert.ToInt32(getAparamsBase["currentPage"].ToString());
            this.PageSize = Convert.ToInt32(getAparamsBase["pageSize"].ToString());
            this.contributeSortType = Convert.ToInt32(getAparamsBase["contributeSortType"]);
            this.nsyName = getAparamsBase["name"].ToString();
            this.contributeMoreCss = getAparamsBase["cssname"].ToString();
            this.menuId = getAparamsBase["menuId"].ToString();
        }

        private void init()
        {
            GetData data = new GetData();
            DataSet set = new DataSet();
            int total = 0;
            int size = 0;
            // A pageSize of 0 means a fixed-length list, so recorderNum sets the row count; for
            // example, pageSize 0 with recorderNum 10 fetches 10 rows.
            if (this.PageSize == 0)
            {
                size = this.num;
            }
            else
            {
                size = this.PageSize;
            }
            // The query fills total, which is passed to the pager along with the same size.
            set = data.GetContributeByPage(this.CurrentPage, size, ref total, this.contributeSortType);
            DataView view = new DataView();
            view.Table = set.Tables["table"];
            // Extra column for the prebuilt anchor. Only the display name is HTML-encoded; the
            // userId goes into the unitId of the moreInfo link.
            view.Table.Columns.Add("newHref");
            foreach (DataRowView rowView in view)
            {
                rowView.Row["newHref"] = "<a class=\"nsy-contributeTopUser\" target=\"_blank\" href=\"" + base.PathPrefix + "moreInfo.aspx?menuId=" + this.menuId + "&unitId=" + rowView.Row["userId"].ToString() + "\" >" + HttpUtility.HtmlEncode(rowView.Row["fullName"].ToString()) + "</a>";
            }
            this.newsRepeater.DataSource = view;
            this.newsRepeater.DataBind();
            base.TurnOverPage(this.CurrentPage, total, size, this.url, this.lblPage);
        }

        /// <summary>
        /// Base URL for paging with everything from "&amp;currentPageIndex" removed, so
        /// "x.aspx?menuId=3&amp;currentPageIndex=2" gives "x.aspx?menuId=3" and the current page
        /// index is not carried into the base.
        /// </summary>
        private string url
        {
            get
            {
                int index = this.Request.Url.ToString().IndexOf("&currentPageIndex");
                if (index != -1)
                {
                    return this.Request.Url.ToString().Substring(0, index);
                }
                return this.Request.Url.ToString();
            }
        }
    }
}
