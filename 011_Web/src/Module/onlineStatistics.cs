/*
 * Shows the application-wide currentOnline count in the Total label on every load. Loginout lowers
 * that same application value when a user logs out.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Web.Module
{
    public class OnlineStatistics : ModuleBase
    {
        public int bigClassPkId;
        protected Label Total;
        protected TextBox itemParameters;
        
        protected void Page_Load(object sender, EventArgs e)
        {
            init();
        }

        private void init()
        {
            Total.Text = Application["currentOnline"].ToString();
            this.DataBind();
        }

        private void getAparams()
        {
        }
    }
}
