/*
 * Fills a CKEditor plugin dialog's library drop-down with templates on first load, either all of
 * them or only those for AdminId depending on readOthersAssign. The list is passed to dropDown
 * with the id taken from the first query-string value.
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

namespace Web.Editor.ckeditor.plugins.nsyitemlibrary
{
    /// <summary>
    /// nsyitemlibrary 的摘要说明
    /// </summary>
    public partial class nsyitemlibrary : Web.Alsaren.AdminPageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                init();
            }
        }

        private void init()
        {
            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet ds = new DataSet();
            if (readOthersAssign())
            {
                ds = gd.LibrariesTemplate();
            }
            else {
                ds = gd.LibrariesTemplateByAdminId(AdminId);
            }
            d_library.DataSource = ds;
            d_library.DataBind();

            dropDown(d_library, libraryId);
        }

        /// <summary>
        /// Uses the first query-string value by position. It falls back to 0 when that value is
        /// absent or not numeric.
        /// </summary>
        private int libraryId
        {
            get
            {
                try
                {
                    string tempstr = this.Request.QueryString[0].ToString();

                    return Convert.ToInt32(tempstr);
                }catch{ 
                    return 0;
                }
            }
        }

    }
}
