/*
 * Adds or edits one LockIp record: two names (sip1, sip2) and two IP addresses, each stored both
 * as typed and as the value from webBase.ConvertString.stringToIp. pkId comes from the first
 * query-string value and is 0 for a new record. On the first request an existing record fills the
 * text boxes. ok_Click runs checkItem and then takes a new row or the loaded one. It writes an
 * operation log, saves the row through ModifyData.LockIp and registers divClose() as a startup
 * script.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataAccess;
using Common;


namespace Web.Alsaren
{
	public class addIP : AdminPageBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.TextBox sip1;
		protected System.Web.UI.WebControls.TextBox sip2;
		protected System.Web.UI.WebControls.TextBox ip1;
		protected System.Web.UI.WebControls.TextBox ip2;

		protected System.Web.UI.WebControls.HiddenField HiddenFieldLockip;
		protected System.Web.UI.WebControls.Button ok;
		protected System.Web.UI.WebControls.Label labmsg;

		protected void Page_Load(object sender, System.EventArgs e)
		{		
			authorizationAdmin();
			if(!IsPostBack)
			{
				// When IsEqualAdmin is 1 the save button is disabled.
				if(IsEqualAdmin == 1)
				{
					ok.Enabled = false;
				}

				if(pkId!=0)
				{
					editNews(pkId);
				}
			}
		}

		private void editNews(int pkid)
		{
			GetData getService = new GetData();

			DataSet ds = new DataSet();

			ds = getService.LockIpByPkId(pkid);

			// The boxes are filled only when exactly one row comes back; otherwise they stay
			// empty.
			if(ds.Tables["table"].Rows.Count == 1)
			{
				DataRow dr = ds.Tables["table"].Rows[0];
				sip1.Text = dr["sip1"].ToString();
				sip2.Text = dr["sip2"].ToString();
				ip1.Text = dr["ipString1"].ToString();
				ip2.Text = dr["ipString2"].ToString();
			}
		}

		#region 添加操作

		protected void ok_Click(object sender, System.EventArgs e)
		{
			if(!checkItem())
			{
				labmsg.Text = "该网段定义与现有定义重复！请检查。";
				return;
			}

			GetData getService = new GetData();

			DataSet ds = new DataSet();

			ds = getService.LockIpByPkId(pkId);

			DataRow dr;

			if(pkId == 0)
			{
				dr = ds.Tables["table"].NewRow();
				dr["pkId"] = 0;
				SetOperationLog("内网IP地址管理：新增内网IP地址管理","操作成功","新增内网IP地址管理："+ sip1.Text.Trim()+"("+sip2.Text.Trim()+")",0);

			}
			else
			{
				dr = ds.Tables["table"].Rows[0];

				// The update log shows the old and new "sip1(sip2)" pairs, for example
				// "A(B)-->C(D)".
				string tempStr = dr["sip1"].ToString() + "("+dr["sip2"].ToString() +")";
				SetOperationLog("内网IP地址管理：更新内网IP地址管理","操作成功","更新内网IP地址管理："+tempStr + "-->" +sip1.Text.Trim()+"("+sip2.Text.Trim()+")",0);
			}

			dr["sip1"] = sip1.Text.Trim();
			dr["sip2"] = sip2.Text.Trim();
			dr["ip1"] = webBase.ConvertString.stringToIp(ip1.Text.Trim());
			dr["ip2"] = webBase.ConvertString.stringToIp(ip2.Text.Trim());
			dr["ipString1"] = ip1.Text.Trim();
			dr["ipString2"] = ip2.Text.Trim();
			ModifyData modify = new ModifyData();
			modify.LockIp(dr);
			System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "divClose();", true);
		}

		#endregion

		#region 检查操作

		/// <summary>
		/// Returns false only when some other row (one with a different pkId) matches all four
		/// trimmed inputs exactly, so saving a record over itself passes. Rows with the same names
		/// but a different address range are accepted.
		/// </summary>
		private bool checkItem()
		{
			GetData getService = new GetData();

			DataSet ds = new DataSet();

			ds = getService.LockIp();

			foreach(DataRow dr in ds.Tables[0].Rows)
			{
				if(dr["sip1"].ToString() == sip1.Text.Trim())
				{
					if(pkId.ToString() != dr["pkId"].ToString())
					{
						if(dr["sip2"].ToString() == sip2.Text.Trim())
						{
							if(dr["ipString1"].ToString() ==ip1.Text.Trim() && dr["ipString2"].ToString()==ip2.Text.Trim() )
							{
								return false;
								
							}
						}
					}
					

				}

			}
			return true;
		}

		#endregion

		#region 通过GET方法或POST方法传递某一参数的值

		public int pkId
		{
			get
			{
				try
				{
					// A missing or non-numeric first query value gives 0, which puts ok_Click into
					// add mode.
					return Convert.ToInt32(Request.QueryString[0]);
				}
				catch
				{
					return 0;
				}
			}
		}

		#endregion

	
	}
}
