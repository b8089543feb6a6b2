/*
 * Sends the browser to a template's static preview at Wpbak/PreviewTemplate/<name>/index.htm. The
 * backup record is chosen by the first query-string value. If the page does not exist yet,
 * operate.getTemplatePreview is asked to build it from the record's zipName, and the file check is
 * repeated. When the file is still missing, or anything throws, the label says the template cannot
 * be previewed.
 */
using System;
using System.Data;
using System.IO;
using DataAccess;

namespace Web.Alsaren
{
	public class showTemplatePreview : AdminPageBase
	{
		public string templateName ;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		protected System.Web.UI.WebControls.Label info;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
			authorizationAdmin();
			try
			{
				int pkId = Convert.ToInt32(Request.QueryString[0].ToString());

                GetData getService = new GetData();

				DataSet ds = new DataSet();

                ds = getService.BackupInfoByPkId(pkId);

				DataRow dr = ds.Tables["table"].Rows[0];

				string backupInfo = dr["zipName"].ToString();

				templateName = dr["name"].ToString();

				string path = Server.MapPath("..\\..\\Wpbak\\PreviewTemplate\\"+dr["name"].ToString()+"\\index.htm");

				string show = "";
				if(File.Exists(path))
				{
					show = this.PathPrefix +"/Wpbak/PreviewTemplate/"+ templateName+"/index.htm";
					// JavaScriptStringEncode escapes the URL for use inside the single-quoted
					// script string, and Response.End then ends the response.
					this.Page.Response.Write("<script>location='" + System.Web.HttpUtility.JavaScriptStringEncode(show) + "'</script>");
					this.Page.Response.End();
				}

				operate select = new operate();

				select.getTemplatePreview(backupInfo, dr["name"].ToString());

				if(File.Exists(path))
				{
					show = this.PathPrefix +"/Wpbak/PreviewTemplate/"+ templateName+"/index.htm";
					this.Page.Response.Write("<script>location='" + System.Web.HttpUtility.JavaScriptStringEncode(show) + "'</script>");
					this.Page.Response.End();
				}

				info.Text = "此模板不能预览！";

				


			}
			catch
			{
				info.Text = "此模板不能预览！";
			}
			
		}



	}
}
