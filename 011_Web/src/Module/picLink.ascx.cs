/*
 * Renders image links for one category. Page_Load parses itemParameters with getAparams and then
 * calls init. init asks GetData for query text and runs it through FillDataSet, then builds, for
 * each row, an anchor around an img tag in the added newHref column. The link address is first
 * passed through LinkUrl, so only http, https, ftp and mailto addresses or relative ones are kept.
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

    public class picLink : ModuleBase
    {
        protected Repeater repeater1;
        protected TextBox itemParameters;
        protected string Width;
        protected int bigClassPkId;
        protected int num;
        protected int CurrentPage;
        protected int PageSize;
        protected int layoutTemplateId;
        protected string picLinkCss;
        protected string nsyName;

        protected void Page_Load(object sender, EventArgs e)
        {
            this.getAparams();
            this.init();
        }

        /// <summary>
        /// Reads the first row of the category record for its name and the value at column index 7.
        /// An empty result makes Rows[0] throw.
        /// </summary>
        private void GetCssName()
        {
            GetData d = new GetData();
            DataSet ds1 = d.BigClassByPkId(this.bigClassPkId);
            this.nsyName = ds1.Tables[0].Rows[0]["name"].ToString();
            this.picLinkCss = ds1.Tables[0].Rows[0][7].ToString();
        }

        private void init()
        {
            int recorderNum = 0;
            if (this.PageSize == 0)
            {
                recorderNum = this.num;
            }
            else
            {
                recorderNum = this.PageSize;
            }
            GetData d = new GetData();
            DataSet ds = new DataSet();
            // LinkByBigClassIdAndPassed returns command text rather than data, and FillDataSet
            // executes it as CommandType.Text with no parameters. The call passes 0 and 1 in its
            // middle positions and recorderNum as the row count.
            string commandText = d.LinkByBigClassIdAndPassed(base.GradeId, base.GateId, this.bigClassPkId, 0, 1, recorderNum);
            ds = d.FillDataSet(commandText, CommandType.Text, null);
            DataView myDataView = new DataView();
            myDataView.Table = ds.Tables["table"];
            myDataView.Table.Columns.Add("newHref");
            string imagetag;
            foreach (DataRowView myDataRowView in myDataView)
            {
                // Columns are read by position: 2 is the image source, 0x10 the width, 15 the
                // height, 3 the link and 1 the title. The img tag is built before column 3 is
                // rewritten, so it does not depend on the link.
                imagetag = "<img src=\"" + HttpUtility.HtmlAttributeEncode(myDataRowView[2].ToString()) + "\" width=\"" + HttpUtility.HtmlAttributeEncode(myDataRowView[0x10].ToString()) + "\" height=\"" + HttpUtility.HtmlAttributeEncode(myDataRowView[15].ToString()) + "\" />";
                // A bare "#" is turned into javascript:void(0) so that the anchor does nothing
                // when clicked.
                if (myDataRowView[3].ToString() == "#")
                {
                    myDataRowView[3] = "javascript:void(0)";
                }
                else
                {
                    myDataRowView[3] = LinkUrl(myDataRowView[3].ToString());
                }
                // The title attribute is written only when column 1 is non-empty. Both the href
                // and the title are attribute-encoded.
                if (myDataRowView[1].ToString().ToString() != "")
                {
                    myDataRowView["newHref"] = "<a class=\"nsy-picLinkImg\" target=\"_blank\" href=\"" + HttpUtility.HtmlAttributeEncode(myDataRowView[3].ToString()) + "\" title=\"" + HttpUtility.HtmlAttributeEncode(myDataRowView[1].ToString()) + "\" >" + imagetag + "</a>";
                }
                else
                {
                    myDataRowView["newHref"] = "<a class=\"nsy-picLinkImg\" target=\"_blank\" href=\"" + HttpUtility.HtmlAttributeEncode(myDataRowView[3].ToString()) + "\" >" + imagetag + "</a>";
                }
            }
            this.repeater1.DataSource = myDataView;
            this.repeater1.DataBind();
        }

        private static string LinkUrl(string url)
        {
            Uri uri;
            if (Uri.TryCreate(url.Trim(), UriKind.Absolute, out uri) && (uri.Scheme != Uri.UriSchemeHttp) && (uri.Scheme != Uri.UriSchemeHttps) && (uri.Scheme != Uri.UriSchemeFtp) && (uri.Scheme != Uri.UriSchemeMailto))
            {
                return "javascript:void(0)";
            }
            return url;
        }

        private void getAparams()
        {
            // A width of "auto" stays, and other values get "px". Keys read with ToString() throw
            // when missing, while those converted directly become 0.
            Hashtable htmltab = base.getAparamsBase(this.itemParameters.Text.Trim());
            this.Width = htmltab["width"].ToString();
            if (this.Width != "auto")
            {
                this.Width = this.Width + "px";
            }
            this.bigClassPkId = Convert.ToInt32(htmltab["bigClassId"]);
            this.num = Convert.ToInt32(htmltab["recorderNum"]);
            this.layoutTemplateId = Convert.ToInt32(htmltab["layoutTemplateId"]);
            this.CurrentPage = Convert.ToInt32(htmltab["currentPage"].ToString());
            this.PageSize = Convert.ToInt32(htmltab["pageSize"].ToString());
            this.nsyName = htmltab["name"].ToString();
            this.picLinkCss = htmltab["cssname"].ToString();
        }
    }
}
