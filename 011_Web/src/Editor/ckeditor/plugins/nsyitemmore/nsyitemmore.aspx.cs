/*
 * Binds the art-design template list to the CKEditor plugin dialog's drop-down on first load and
 * passes it to dropDown with the id from the first query-string value. The list is the same for
 * every admin.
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
using Common;

namespace Web.Editor.ckeditor.plugins.nsyitemmore
{
    /// <summary>
    /// nsyitemmore 的摘要说明
    /// </summary>
    public partial class nsyitemmore : Web.Alsaren.AdminPageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack) {
                init();
            }
        }
        private void init()
        {
            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet ds = new DataSet();
            ds = gd.ArtDesignTemplate();
            d_banner.DataSource = ds;
            d_banner.DataBind();

            dropDown(d_banner, bannerId);
        }
        /// <summary>
        /// Reads the first query-string value by position. Anything missing or non-numeric yields
        /// 0.
        /// </summary>
        private int bannerId
        {
            get
            {
                try
                {
                    return Convert.ToInt32(this.Request.QueryString[0].ToString());
                }
                catch { return 0; }
            }
        }
    }
}
