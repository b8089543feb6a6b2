/*
 * Shows a top list of contributors with an optional "more" link. On first load getAparams copies
 * the module settings into fields. init then fetches one page of contributors in the configured
 * sort, builds each row's link to the contributor's moreInfo page and binds the rows to the
 * repeater. The showMore field holds the markup for the more link, or an empty string, for the
 * template to place. No pager is drawn.
 */
namespace Web.Module
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Common;
    using DataAccess;

    public class contributeTop : ModuleBase
    {
        protected Repeater newsRepeater;
        protected TextBox itemParameters;
        protected string Width;
        protected int num;
        protected int CurrentPage;
        protected int PageSize;
        protected int layoutTemplateId;
        protected int bigClassPkId;
        protected string topMoreInfoImageVar;
        protected string contributeTopCss;
        protected string nsyName;
        private int contributeSortType;
        protected string showMore;
        protected int enableMore;
        protected string menuId;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                this.getAparams();
                this.init();
            }
        }

        /// <summary>
        /// Takes the name and, from column index 7, the style of the big-class row for
        /// bigClassPkId; a missing row throws.
        /// </summary>
        private void GetCssName()
        {
            DataSet set = new GetData().BigClassByPkId(this.bigClassPkId);
            this.nsyName = set.Tables[0].Rows[0]["name"].ToString();
            this.contributeTopCss = set.Tables[0].Rows[0][7].ToString();
        }

        private void init()
        {
            GetData data = new GetData();
            DataSet set = new DataSet();
            int num;
            int total = 0;
            // A pageSize of 0 means a fixed list of recorderNum rows; otherwise pageSize rows are
            // fetched, starting at CurrentPage.
            if (this.PageSize == 0)
            {
                num = this.num;
            }
            else
            {
                num = this.PageSize;
            }
            set = data.GetContributeByPage(this.CurrentPage, num, ref total, this.contributeSortType);
            DataView view = new DataView();
            view.Table = set.Tables["table"];
            view.Table.Columns.Add("newHref");
            // The more link appears only for a fixed-length list (pageSize 0) in a layout template
            // other than 0 with em set to 1; any other combination leaves showMore empty.
            if ((this.PageSize == 0) && ((this.layoutTemplateId != 0) && (this.enableMore == 1)))
            {
                // A blank label falls back to the default text, which is already written with HTML
                // entities.
                if (this.topMoreInfoImageVar.Trim() == "")
                {
                    this.topMoreInfoImageVar = "更多&gt;&gt;";
                }
                string str = "";
                // Inside this branch enableMore is always 1, so the link gets the "rightTop"
                // class.
                if (this.enableMore == 1)
                {
                    str = "rightTop";
                }
                else
                {
                    str = "rightBottom";
                }
                // Any "#" in the label text becomes "=" before it goes into the anchor. The link
                // opens the menu's moreInfo page without a unitId.
                this.showMore = "<div class=\"nsy-newsMore\"><a class=\"nsy-aMore " + str + "\"target=\"_blank\" href=\"" + base.PathPrefix + "moreInfo.aspx?menuId=" + this.menuId + "\" >" + this.topMoreInfoImageVar.Replace("#", "=") + "</a></div>";
            }
            else
            {
                this.showMore = "";
            }
            foreach (DataRowView rowView in view)
            {
                // Same anchor form as the other contributor lists: the display name is
                // HTML-encoded and the userId becomes unitId.
                rowView.Row["newHref"] = "<a class=\"nsy-contributeTopUser\" target=\"_blank\" href=\"" + base.PathPrefix + "moreInfo.aspx?menuId=" + this.menuId + "&unitId=" + rowView.Row["userId"].ToString() + "\" >" + HttpUtility.HtmlEncode(rowView.Row["fullName"].ToString()) + "</a>";
            }
            this.newsRepeater.DataSource = view;
            this.newsRepeater.DataBind();
        }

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
            this.topMoreInfoImageVar = getAparamsBase["topMoreInfoImageVar"].ToString();
            this.CurrentPage = Convert.ToInt32(getAparamsBase["currentPage"].ToString());
            this.PageSize = Convert.ToInt32(getAparamsBase["pageSize"].ToString());
            this.contributeSortType = Convert.ToInt32(getAparamsBase["contributeSortType"]);
            // The "em" key supplies enableMore.
            this.enableMore = Convert.ToInt32(getAparamsBase["em"]);
            this.nsyName = getAparamsBase["name"].ToString();
            this.contributeTopCss = getAparamsBase["cssname"].ToString();
            this.menuId = getAparamsBase["menuId"].ToString();
        }
    }
}
