/*
 * Fills a CKEditor plugin dialog with an art-design template list and a big-class list, and passes
 * each to dropDown with an id read from the query string. The lists are bound only on the first
 * load, so selections survive postbacks.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace Web.Editor.ckeditor.plugins.nsyitembeautify
{
    /// <summary>
    /// nsyitembeautify 的摘要说明
    /// </summary>
    public partial class nsyitembeautify : Web.Alsaren.AdminPageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack) {
                init();
                init1();
            }
        }

        private void init()
        {
            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet ds = new DataSet();
            // The template list is loaded in full for every admin. readOthersAssign does not
            // filter it.
            ds = gd.ArtDesignTemplate();
            d_banner.DataSource = ds;
            d_banner.DataBind();

            dropDown(d_banner, bannerId);
        }

        private void init1()
        {
            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet ds = new DataSet();
            // When readOthersAssign is true all big classes are shown. Otherwise only those for
            // AdminId are shown.
            if (readOthersAssign())
            {
                ds = gd.BigClass();
            }
            else {
                ds = gd.BigClassByAdminId(AdminId);
            }
            d_grouping.DataSource = ds;
            d_grouping.DataBind();

            dropDown(d_grouping, groupingId);
        }

        /// <summary>
        /// Reads the first query-string value by position. It falls back to 0 when that value is
        /// absent or not a number.
        /// </summary>
        private int bannerId
        {
            get
            {
                try
                {
                    string tempstr = this.Request.QueryString[0].ToString();

                    return Convert.ToInt32(tempstr);
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Reads the second query-string value by position, with 0 as the fallback.
        /// </summary>
        private int groupingId
        {
            get
            {
                try
                {
                    return Convert.ToInt32(this.Request.QueryString[1].ToString());
                }
                catch
                {
                    return 0;
                }
            }
        }

        
    }
}
