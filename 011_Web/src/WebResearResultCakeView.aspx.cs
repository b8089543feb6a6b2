/*
 * Lets the user move from this view to the WebResearResultPole page, passing along the category id
 * kept in session.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Web
{
    public partial class WebResearResultCakeView : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void ViewPole_Click(object sender, EventArgs e)
        {
            int bigClassId = Convert.ToInt32(Session["WebResearBigClassPkId"]);
            // The id goes in the bigClassPkId query value; a missing session value sends 0.
            Response.Redirect("../Wpet/WebResearResultPole.aspx?bigClassPkId=" + bigClassId);
        }
    }
}
