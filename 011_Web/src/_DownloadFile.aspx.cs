/*
 * Sends the browser to a stored file's path for the record named by the pkId query value, after
 * recording a click on that resource.
 */
using System; 
using System.Web; 
using System.Web.UI; 
using System.Web.UI.HtmlControls; 
using System.Web.UI.WebControls;
using System.Data;

namespace Web
{
    public class DownloadFile : Page
    {
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // A missing pkId converts to 0, while non-numeric text throws here, as nothing
                // catches it.
                int pkId = Convert.ToInt32(Request.QueryString["pkId"]);
                DataAccess.GetData sda = new DataAccess.GetData();
                DataSet sdsi = sda.DownloadFileBypkId(pkId);
                // Only an exact single match redirects; zero or several rows leave the page
                // rendering normally.
                if (sdsi.Tables[0].Rows.Count == 1)
                {
                    DataAccess.ModifyData mda = new DataAccess.ModifyData();
                    mda.ResourceClick(pkId);
                    Response.Write("<script>window.location.href='"+ sdsi.Tables["table"].Rows[0]["FilePath"].ToString() +"';</script>");
                    // Stops the response so no page markup follows the script.
                    Response.End();
                }
            }
        }
    }
}
