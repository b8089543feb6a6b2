/*
 * Lists one page of articles by a single contributor, chosen by the unitId request value. On first
 * load getAparams reads the module settings. init then fetches that unit's contributions with
 * GradeId, prepares each row's title, link and list-item class, binds them to the repeater and
 * renders the pager. IsSafeLink screens external list-title links and turns rejected ones into
 * "#".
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

    public class contributorArticles : ModuleBase
    {
        protected Repeater newsRepeater;
        protected Label lblPage;
        protected TextBox itemParameters;
        protected int Width;
        protected int num;
        protected int CurrentPage;
        protected int PageSize;
        protected int layoutTemplateId;
        protected int bigClassPkId;
        protected string NewsTarget;
        protected int NewsTip;
        protected string contributorArticlesCss;
        protected string nsyName;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                this.getAparams();
                this.init();
            }
        }

        private void init()
        {
            GetData data = new GetData();
            DataSet set = new DataSet();
            int num;
            int total = 0;
            if (this.PageSize == 0)
            {
                num = this.num;
            }
            else
            {
                num = this.PageSize;
            }
            // GradeId and -1 go to the query as given; total receives the count over all pages for
            // the pager.
            set = data.GetContributesByUserId(this.CurrentPage, num, this.GradeId, -1, this.unitId, ref total);
            DataView view = new DataView();
            view.Table = set.Tables["table"];
            view.Table.Columns.Add("newHref");
            // newsLiCss lets the template mark list-title rows; it stays empty for ordinary
            // articles.
            view.Table.Columns.Add("newsLiCss");
            // A Config.newsOpenMode of 1 opens articles in a new window; any other value opens
            // them in the same one.
            if (Config.newsOpenMode == 1)
            {
                this.NewsTarget = "_blank";
            }
            else
            {
                this.NewsTarget = "_self";
            }
            foreach (DataRowView rowView in view)
            {
                // When the subheading flag is "1", the subheading replaces intactTitle, so both
                // the shown title and the link text use it.
                if (rowView.Row["useSubHeading"].ToString().Trim() == "1")
                {
                    rowView.Row["intactTitle"] = rowView.Row["subheading"];
                }
                if (rowView.Row["useListTitle"].ToString().Trim() == "1")
                {
                    rowView.Row["newsLiCss"] = " nsy-newsListTitle";
                    string url;
                    if ((rowView.Row["listTitle"].ToString() != "") && (rowView.Row["listTitle"].ToString() != "http://"))
                    {
                        url = IsSafeLink(rowView.Row["listTitle"].ToString()) ? rowView.Row["listTitle"].ToString() : "#";
                    }
                    else
                    {
                        url = "#";
                    }
                    rowView.Row["newHref"] = "<a class=\"nsy-newsListTitle\" target=\"" + this.NewsTarget + "\" href=\"" + HttpUtility.HtmlAttributeEncode(url) + "\" >" + HttpUtility.HtmlEncode(rowView.Row["intactTitle"].ToString()) + "</a>";
                }
                else
                {
                    // Ordinary articles link to newsInfo.aspx by pkId, with the title
                    // HTML-encoded.
                    rowView.Row["newHref"] = "<a class=\"nsy-newsTitle\" target=\"" + this.NewsTarget + "\" href=\"" + base.PathPrefix + "newsInfo.aspx?pkId=" + rowView.Row["pkId"] + "\" >" + HttpUtility.HtmlEncode(rowView.Row["intactTitle"].ToString()) + "</a>";
                }
            }
            this.newsRepeater.DataSource = view;
            this.newsRepeater.DataBind();
            base.TurnOverPage(this.CurrentPage, total, num, this.url, this.lblPage);
        }

        private static bool IsSafeLink(string link)
        {
            int colon = link.IndexOf(':');
            if (colon == -1)
            {
                return true;
            }
            int delimiter = link.IndexOfAny(new char[] { '/', '?', '#' });
            if ((delimiter != -1) && (delimiter < colon))
            {
                return true;
            }
            return link.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || link.StartsWith("https://", StringComparison.OrdinalIgnoreCase) || link.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase);
        }

        private void getAparams()
        {
            Hashtable getAparamsBase = base.getAparamsBase(this.itemParameters.Text.Trim());
            // Width is read as an integer here, with no "px" or "auto" handling.
            this.Width = Convert.ToInt32(getAparamsBase["width"]);
            this.bigClassPkId = Convert.ToInt32(getAparamsBase["bigClassId"]);
            this.num = Convert.ToInt32(getAparamsBase["recorderNum"]);
            this.layoutTemplateId = Convert.ToInt32(getAparamsBase["layoutTemplateId"]);
            this.CurrentPage = Convert.ToInt32(getAparamsBase["currentPage"].ToString());
            this.PageSize = Convert.ToInt32(getAparamsBase["pageSize"].ToString());
            this.nsyName = getAparamsBase["name"].ToString();
            this.contributorArticlesCss = getAparamsBase["cssname"].ToString();
        }

        /// <summary>
        /// Read from form or query values; a missing or non-numeric unitId raises an exception.
        /// </summary>
        private int unitId
        {
            get
            {
                return Convert.ToInt32(base.Request.Params["unitId"].ToString());
            }
        }

        /// <summary>
        /// Cuts the URL at the last "&amp;currentPageIndex" so the pager's base URL does not carry
        /// the current page index.
        /// </summary>
        private string url
        {
            get
            {
                int index = this.Request.Url.ToString().LastIndexOf("&currentPageIndex");
                if (index != -1)
                {
                    return this.Request.Url.ToString().Substring(0, index);
                }
                return this.Request.Url.ToString();
            }
        }
    }
}
