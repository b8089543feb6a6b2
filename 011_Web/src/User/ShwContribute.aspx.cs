/*
 * Displays one contribution, chosen by the first query-string value, with its full title and its
 * content. The content first passes through RConvertUrl and then through manualPaging. For page
 * type "2", the content is split at paging-button markers and only the requested page is shown,
 * followed by numbered page links. For type "0", the markers are removed and everything is shown.
 * Any other type produces empty content.
 */
using System;
using System.Text.RegularExpressions;
using System.Data;
using DataAccess;
using Web.User;

namespace Web.User
{
    public partial class ShwContribute : UserPageBase
    {
        protected int pageIndex
        {
            // A missing or non-numeric pageIndex falls back to page 1.
            get { try { return Convert.ToInt32(Request.Params["pageIndex"].ToString()); } catch { return 1; } }
        }

        private int PkId
        {
            get { return Convert.ToInt32(Request.QueryString[0]); }
        }


        #region 事件****
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                init();
            }
        }



        #endregion


        #region 自定义方法*****
        private void init()
        {
            DataSet ds = new GetData().ContributeByPkId(PkId);
            DataRow dr = ds.Tables[0].Rows[0];
            TitleLabel.Text = dr["intactTitle"].ToString();
            ContentLabel.Text = manualPaging(dr["pageType"].ToString(), RConvertUrl(dr["content"].ToString()));
        }

        private string manualPaging(string pageType, string content)
        {
            string retPaging = string.Empty;
            // Matches, lazily and ignoring case, a whole button element whose id is
            // ZDSOFTPAGINGTAG; these elements act as page separators.
            Regex rgx = new Regex(@"<button.*?id=""ZDSOFTPAGINGTAG"".*?</button>", RegexOptions.IgnoreCase);
            if (pageType == "2")//手动分页
            {
                string[] splitCon = rgx.Split(content);
                int fenyeNum = splitCon.Length;
                if (fenyeNum > 1)
                {
                    // With three pieces and pageIndex 2, this builds "[1]" as a link, then a red
                    // bold "[2]", then "[3]" as a link, followed by a closing paragraph tag.
                    for (int i = 1; i < pageIndex; i++)
                    {
                        retPaging = retPaging + " [<a href='../ShwContribute.aspx?pkId=" + PkId.ToString() + "&pageIndex=" + i.ToString() + "'>" + i.ToString() + "</a>] ";
                    }
                    retPaging = retPaging + " [<font color='red'><b>" + pageIndex.ToString() + "</b></font>] ";
                    for (int i = (pageIndex + 1); i <= fenyeNum; i++)
                    {
                        retPaging = retPaging + " [<a href='../ShwContribute.aspx?pkId=" + PkId.ToString() + "&pageIndex=" + i.ToString() + "'>" + i.ToString() + "</a>] ";
                    }
                    retPaging = retPaging + "</p>";
                }
                // Also runs when there is only one piece; the links are then skipped and only the
                // opening right-aligned paragraph is appended. A pageIndex below 1 or above the
                // piece count makes the index out of range and throws.
                retPaging = splitCon[(pageIndex - 1)] + "<p align='right'>" + retPaging;
            }
            else if (pageType == "0")//不分页
            {
                retPaging = rgx.Replace(content, string.Empty);
            }
            return retPaging;
        }

        #endregion

    }
}
