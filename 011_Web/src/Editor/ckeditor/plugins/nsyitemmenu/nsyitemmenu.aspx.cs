/*
 * Binds the full MenuSet list to the CKEditor plugin dialog's drop-down on first load, then passes
 * it to dropDown with the id from the first query-string value. There is no filter by admin.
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
namespace Web.Editor.ckeditor.plugins.nsyitemmenu
{
	/// <summary>
	/// nsyitemmenu 的摘要说明
	/// </summary>
	public partial class nsyitemmenu : Web.Alsaren.AdminPageBase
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
            ds = gd.MenuSet();
            menuset.DataSource = ds;
            menuset.DataBind();
            dropDown(menuset, pkId);
        }

        /// <summary>
        /// The first query-string value by position, or 0 when it is absent or not a number.
        /// </summary>
        private int pkId
        {
            get
            {
                try
                {
                    return Convert.ToInt32(this.Request.QueryString[0].ToString());
                }catch {return 0;}
            }
        }
	}
}
