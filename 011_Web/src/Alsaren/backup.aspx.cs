/*
 * Fetches the HTML returned by /alsaren/ShareBackup/operate.aspx?action=view on the site set in
 * Common.Config.shareNewsUrl and shows it unchanged in lbShareBackup.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Net;
using System.Xml.Serialization;
using Common;
namespace Web.Alsaren
{
    public class ShareBackup : AdminPageBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected System.Web.UI.WebControls.Label lbShareBackup;
        protected void Page_Load(object sender, EventArgs e)
        {
            authorizationAdmin();
            if (!IsPostBack)
            {
                // Unless IsEqualAdmin is 4 or BackupAssign is nonzero, the user is redirected;
                // Response.Redirect ends the response, so init is not reached.
                if (IsEqualAdmin != 4 && BackupAssign == 0)
                {
                    Response.Redirect("~/ErrorSys.aspx?type=limited");

                }

                init();
            }
        }

        private void init()
        {
           
            string results = "";
            // The config value is joined directly to a path that begins with "/", so a trailing
            // slash on the config value gives "//".
            Uri url = new Uri(string.Format("{0}{1}", Common.Config.shareNewsUrl, "/alsaren/ShareBackup/operate.aspx?action=view"));

            WebRequest webReq = WebRequest.Create(url);

            WebResponse webRes = webReq.GetResponse();

            StreamReader sr = new StreamReader(webRes.GetResponseStream());

            results = sr.ReadToEnd();
            lbShareBackup.Text = results;


        }
    }
}
