/*
 * Page base class with helpers that send browser script: an alert queued as a startup script, a
 * window.close written straight into the response, and a confirm prompt added to a button's click.
 */
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Common
{
	public class JavaScripts : System.Web.UI.Page
	{
		protected void alert(string message)
		{
			ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "alert('" + message + "');", true);
		}
		protected void close()
		{
			string message = "<script>window.close();</script>";
			Response.Write(message);
		}
		protected void confirm(Button sender, string info)
		{
			// The prompt is appended to any existing onclick, and its return value cancels the
			// click when the user declines.
			sender.Attributes["onclick"] += "javascript:return window.confirm('" + info + "');";
		}
		protected void confirm(LinkButton sender, string info)
		{
			sender.Attributes["onclick"] += "javascript:return window.confirm('" + info + "');";
		}
	}
}
