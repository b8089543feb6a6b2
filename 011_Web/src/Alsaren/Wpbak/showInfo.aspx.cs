/*
 * Looks up a backup record by the integer in the first query-string value, passes its zipName to
 * operate.getNsyInfo, and shows the returned text in the info label with line breaks turned into
 * <br> and any nsy= line removed.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using DataAccess;

namespace Web.Alsaren.Wpbak
{
	public class showInfo : AdminPageBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		protected System.Web.UI.WebControls.Label info;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
			authorizationAdmin();
			// A missing or non-numeric id, an empty result table, or an exception from getNsyInfo
			// all land in the catch, which shows the fixed error text instead.
			try
			{
				GetData getService = new GetData();

				DataSet ds = new DataSet();

				ds = getService.BackupInfoByPkId(PkId);

				DataRow dr = ds.Tables["table"].Rows[0];

				string backupInfo = dr["zipName"].ToString();

				operate select = new operate();

				backupInfo = select.getNsyInfo(backupInfo);

				//设置样式

				backupInfo = backupInfo.Replace("\n","<br>");

				// Drops everything from "nsy=" to the end of that line (its <br> now), so this entry is not
				// shown.
				backupInfo = Regex.Replace(backupInfo,@"nsy=.*?(<br>|$)","",RegexOptions.IgnoreCase);

				info.Text = backupInfo;
			}
			catch
			{
				info.Text = "压缩包不存在或压缩包错误！";
			}
			
		}

		#region 通过GET方法或POST方法传递某一参数的值

		private int PkId
		{
			get{return Convert.ToInt32(Request.QueryString[0].ToString());}
		}

		#endregion
	}
}
