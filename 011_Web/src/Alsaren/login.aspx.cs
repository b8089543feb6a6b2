/*
 * Web Forms page code-behind that holds the page's form control and does nothing when the page
 * loads.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Web.Alsaren
{
    public class login : System.Web.UI.Page
    {
        /// <summary>
        /// ASP.NET assigns this field from the markup control with the id form1.
        /// </summary>
        protected HtmlForm form1;
        protected void Page_Load(object sender, EventArgs e)
        {
            
        }
    }
}
