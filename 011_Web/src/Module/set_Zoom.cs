/*
 * A UserControl rather than a ModuleBase, with just an itemParameters text box field and a
 * Page_Load that does nothing.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DataAccess;

namespace Web.Module
{
    public class Set_Zoom : System.Web.UI.UserControl
    {
        protected TextBox itemParameters;
        
        protected void Page_Load(object sender, EventArgs e)
        {
            
        }
        
    }
}
