/*
 * Shows or edits the remark of one backup record, chosen by the first query-string value. The
 * first load calls init with view or edit mode taken from the second query-string value, and
 * EditButton switches to edit mode by calling init(true). UpdateButton_Click loads the record
 * again and copies the text box into remark. It then saves the record through
 * ModifyData.BackupInfo and writes script that alerts, reloads the opener window and closes this
 * one.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataAccess;

namespace Web.Alsaren.Wpbak
{
	public class ShowRemark : AdminPageBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		protected System.Web.UI.WebControls.Label info;
		protected System.Web.UI.WebControls.TextBox RemarkTextBox;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
		protected System.Web.UI.WebControls.Button UpdateButton;
		protected System.Web.UI.WebControls.Button EditButton;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
			authorizationAdmin();
			// Running init only on the first request keeps a postback from overwriting the text
			// typed in RemarkTextBox before UpdateButton_Click reads it.
			if(!Page.IsPostBack)
			{
				init(IsEdit);
			}
		}

		#region 初始化数据

		private void init(bool edit)
		{
			GetData getService = new GetData();

			DataSet ds = new DataSet();

			ds = getService.BackupInfoByPkId(PkId);

			DataRow dr = ds.Tables["table"].Rows[0];

			// In edit mode only the text box and UpdateButton are visible; in view mode only the
			// label and EditButton are.
			if(edit)
			{
				RemarkTextBox.Visible = true;
				info.Visible = false;
				EditButton.Visible = false;
				UpdateButton.Visible = true;

				RemarkTextBox.Text = dr["remark"].ToString();
			}
			else
			{
				RemarkTextBox.Visible = false;
				info.Visible = true;
				EditButton.Visible = true;
				UpdateButton.Visible = false;

				info.Text = FormatString(dr["remark"].ToString());
			}

			


		}

		#endregion

	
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

		protected void UpdateButton_Click(object sender, System.EventArgs e)
		{
			

			GetData getService = new GetData();

			DataSet ds = new DataSet();

			ds = getService.BackupInfoByPkId(PkId);

			DataRow dr = ds.Tables["table"].Rows[0];

			dr["remark"] = RemarkTextBox.Text;

			ModifyData modify = new ModifyData();

			modify.BackupInfo(dr);

			Response.Write("<script>alert('添加说明成功')</script>");
			Response.Write("<script>window.opener.location.reload();</script>");
			Response.Write("<script>window.close();</script>");
			Response.End();

		}


		#region 通过GET方法或POST方法传递某一参数的值

		private int PkId
		{
			get{return Convert.ToInt32(Request.QueryString[0].ToString());}
		}

		private bool IsEdit
		{
			get
			{
				try
				{
					// Convert.ToBoolean accepts "true" or "false" in any letter case; any other
					// value, or no second query value, gives view mode.
					return Convert.ToBoolean(Request.QueryString[1].ToString());
				}
				catch
				{
					return false;
				}
			}

		}


		/// <summary>
		/// For example, "a &lt;b&gt;\r\n" becomes "a&amp;nbsp;&amp;lt;b&amp;gt;&lt;br&gt;\n"; only
		/// \r turns into &lt;br&gt;, and \n stays as it is.
		/// </summary>
		private string FormatString(string str)
		{

			str = str.Replace(" ", "&nbsp;");
			str = str.Replace("<", "&lt;");
			str = str.Replace(">", "&gt;");
			str = str.Replace("\r", "<br>");
			return str;

		}

		#endregion

		protected void EditButton_Click(object sender, System.EventArgs e)
		{
			init(true);
		}
	}
}
