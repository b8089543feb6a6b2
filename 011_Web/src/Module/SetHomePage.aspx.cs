/*
 * Builds an onclick script for a hyperlink that asks the browser to make the site root its home
 * page. Page_Load first reads width and height from the item parameter text, then assembles the
 * root URL from the host, any non-default port and the application path.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Web.Module
{
	public class SetHomePage : ModuleBase
	{
		protected global::System.Web.UI.WebControls.HyperLink SetHomePageHyperLink;
		protected global::System.Web.UI.WebControls.TextBox itemParameters;
		public string Url;
		public int Width;
		public int Height;


		protected void Page_Load(object sender, System.EventArgs e)
		{
			getAparams();
			string dir=this.Context.Request.ApplicationPath;
			int port=this.Context.Request.Url.Port;
			if(dir=="/")
			{
				dir="";
			}
			string domain;
			if(port==80)
			{
				domain=this.Context.Request.Url.Host+dir;
			}
			else
			{
				domain=this.Context.Request.Url.Host+":"+port.ToString()+dir;
			}
			string domainUrl="http://"+domain+"/";
			Url="this.style.behavior='url(#default#homepage)';this.setHomePage('"+domainUrl+"')"	;
			SetHomePageHyperLink.Attributes["onclick"]=Url;
		}

		private void getAparams()
		{
			Hashtable htItemParams=this.getAparamsBase(itemParameters.Text.Trim());
			Width=System.Convert.ToInt32(htItemParams["width"]);
			Height=System.Convert.ToInt32(htItemParams["height"]);
		}
	}
}
