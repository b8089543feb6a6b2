/*
 * Serves a stored backup archive to an admin as a file download. Page_Load checks admin rights,
 * looks up the backup record by the id taken from the query string, and passes the record's name
 * and stored zip name to downBackup, which sets the response headers and streams the file from the
 * Wpbak folder.
 */
using System;
using System.Data;
using System.IO;

using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Web.Alsaren.Wpbak
{
	/// <summary>
	/// down 的摘要说明。
	/// </summary>
	public class down : AdminPageBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{	
			authorizationAdmin();
			if ( !IsPostBack )
			{
				// Only callers whose IsEqualAdmin is 4 or whose BackupAssign is nonzero get past
				// this check; all others are redirected with type=limited.
				if(IsEqualAdmin !=4 && BackupAssign==0)
				{
					Response.Redirect("~/ErrorSys.aspx?type=limited");
				}
				try{
				// The id is read from the first query-string value by position, whatever its key,
				// so down.aspx?id=12 gives 12.
				int PkId=Convert.ToInt32(Request.QueryString[0].ToString().Trim());
								
				DataAccess.GetData getData=new DataAccess.GetData(); 
				DataSet backupInfo=new DataSet();
				backupInfo=getData.BackupInfoByPkId(PkId);
				DataRow dr=backupInfo.Tables["table"].Rows[0];
				string fileName=dr["name"].ToString();
				// Colons and spaces are stripped before the name becomes the download file name,
				// so "a b:c" becomes "abc".
				fileName=fileName.Replace(":","");
				fileName=fileName.Replace(" ","");
				string zipName=dr["zipName"].ToString();
				downBackup(fileName,zipName);
				}
				catch
				{
				}
			}
		}

		private void downBackup(string fileName,string zipName)
		{
			//拼装文件名
			string zip = Server.MapPath("..\\..\\Wpbak\\"+zipName);
			FileInfo fi=new FileInfo(zip);
			//输送数据
			Response.Clear();
			
			//传送文件
			Response.AppendHeader("Content-Disposition","attachment;filename="+System.Web.HttpUtility.UrlEncode(fileName)+".zip");
			// The length is read from the file on disk, so the zip must exist here.
			Response.AppendHeader("Content-Length",fi.Length.ToString());
			Response.Charset="utf-8";
			// FileInfo.Extension includes the leading dot, so a ".zip" archive falls to the
			// default octet-stream type.
			string extension = fi.Extension;
			switch(extension)
			{
				case ".mp3": //媒体类型
					Response.ContentType="audio/mpeg3";
					break;
				case "mpeg":
					Response.ContentType="video/mpeg";
					break;
				case "jpg":
					Response.ContentType="image/jpeg";
					break;
				case "........等等":
					Response.ContentType="....";
					break;
				default: //浏览器判断是应用程序类型
					Response.ContentType="application/octet-stream";
					break;
			}
			Response.TransmitFile(fi.FullName);
			Response.End();
			Response.Write("<script>window.close();</script>"); 
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{

		}
		#endregion

	}
}
