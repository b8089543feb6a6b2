/*
 * A user control with an itemParameters text box and an empty Page_Load, so its code-behind does
 * no work of its own.
 */
using System;
using Common;
using DataAccess;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Web.Module
{
    public partial class remind : ModuleBase
    {
        protected global::System.Web.UI.WebControls.TextBox itemParameters;
        protected void Page_Load(object sender, EventArgs e) {
        }
    }
}
