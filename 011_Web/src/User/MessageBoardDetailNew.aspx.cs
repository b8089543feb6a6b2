/*
 * Shows one message-board entry with its reply, counts a view, and lets users who manage the
 * entry's category write or edit the reply. On the first request init looks the entry up, either
 * by two positional query-string values read as name and password or by primary key. It then fills
 * the labels, or ends the response if nothing matched. ReplyButton_Click swaps the display panel
 * for the edit panel, and AddButton_Click saves the reply, optionally emails the author, logs the
 * action, reloads the opener window and runs init again. The permission and display switches are
 * properties that query the database or session each time they are read.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Mail;
using Web;
using System.Net.Mail;
using Common.Net.MailSender;
using Common.NetMsg;

namespace Web.User
{
	public class MessageBoardDetailNew : UserPageBase
	{
		#region 窗体控件

		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Panel ShowPanel; 
		protected System.Web.UI.WebControls.Label NameLabel;
		protected System.Web.UI.WebControls.Label SexLabel;
		protected System.Web.UI.WebControls.Label TelLabel;
		protected System.Web.UI.WebControls.Label EmailLabel;
		protected System.Web.UI.WebControls.Label HomepageLabel;
		protected System.Web.UI.WebControls.Label TitleLabel;
		protected System.Web.UI.WebControls.Label ContentLabel;
		protected System.Web.UI.WebControls.Label TimeLabel;
		protected System.Web.UI.WebControls.Panel ReplyPanel;
		protected System.Web.UI.WebControls.Label ReContentLabel;
		protected System.Web.UI.WebControls.Label ReTimeLabel;
		protected System.Web.UI.WebControls.Label ReUserLabel;
		protected System.Web.UI.WebControls.Panel IpPanel;
		protected System.Web.UI.WebControls.Label IpLabel;
		protected System.Web.UI.WebControls.Panel AddPanel;
		protected System.Web.UI.WebControls.TextBox ReContentTextBox;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
		protected System.Web.UI.WebControls.CheckBox IsEmail;
		protected System.Web.UI.WebControls.Button AddButton;
		protected System.Web.UI.WebControls.Button ReplyButton;

		#endregion

		#region 页面加载
		/// <summary>
		/// Runs init only on the first request; on postbacks the already populated controls are
		/// left to the button handlers.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
            if (!Page.IsPostBack)
            {
                init();
            }
		}
		#endregion

		#region Web 窗体设计器生成的代码

		protected override void OnInit(EventArgs e)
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

		#region 初始化
		private void init()
		{
			ShowPanel.Visible=true;
			AddPanel.Visible=false;
			AddButton.Visible=false;
			// The IP panel shows when the site parameter allows it or when the current user
			// manages this entry's category.
			if(this.IsShowIp||this.IsManage)
			{
				IpPanel.Visible=true;
			}
			else
			{
				IpPanel.Visible=false;
			}
			// Reply text is shown if the site parameter allows it, the user manages the category,
			// or the session marks the user as a read-only viewer.
			if(this.IsShowReply||this.IsManage||this.IsViewer)
			{
				ReplyPanel.Visible=true;
			}
			else
			{
				ReplyPanel.Visible=false;
			}
			DataAccess.GetData getData=new DataAccess.GetData();
			DataSet ds=new DataSet();
            // Exactly two query-string values select the name-and-password lookup, read by
            // position; any other count treats the first value as the entry's primary key. The
            // edit button hidden here can be shown again by the IsManage check at the end of init.
            if(Request.QueryString.Count==2)
            {
                ds = getData.MessageBoardByNameAndPwd(this.SearchName, this.SearchPwd);
                ReplyButton.Visible = false;
            }
            else
            {
                ds = getData.MessageBoardByPkId(this.PkId, this.GradeId, this.GateId);
            }
			// No matching row means no permission or a wrong lookup: an alert is raised, a script
			// closing the window is written, and Response.End stops the request so nothing below
			// runs.
			if (ds.Tables["table"].Rows.Count == 0)
			{
                alert("查询出错，您没有权限，或查询帐号有误!");
                Response.Write("<script>window.close()</script>");
				Response.End();
				return;
			}
			DataRow row=ds.Tables["table"].Rows[0];
			// The view count goes up by one each time init runs, including the rerun after a reply
			// is submitted.
			this.AddClick(row);
            // Short text fields go through FilterJavaScript, the email through HTML encoding, and
            // the two message bodies through FormatString.
            NameLabel.Text = FilterJavaScript(row["author"].ToString());
			SexLabel.Text=row["sex"].ToString();
			TelLabel.Text=FilterJavaScript(row["tel"].ToString());
			EmailLabel.Text=Server.HtmlEncode(row["email"].ToString());
            HomepageLabel.Text = FilterJavaScript(row["homePage"].ToString());
            TitleLabel.Text = FilterJavaScript(row["title"].ToString());
			ContentLabel.Text=this.FormatString(row["content"].ToString());
			// An empty or whitespace reply time marks the entry as unanswered; the button caption
			// is then 回复 instead of 修改回复.
			if(row["retime"].ToString().Trim()==string.Empty)
			{
				ReContentLabel.Text="未回复";
				ReTimeLabel.Text="未回复";
				ReplyButton.Text="回复";
			}
			else
			{
				ReContentLabel.Text=this.FormatString(row["reContent"].ToString());
				ReTimeLabel.Text=row["retime"].ToString();
				ReplyButton.Text="修改回复";
			}
			TimeLabel.Text=row["updateTime"].ToString();
			ReUserLabel.Text=this.ReplyUserName(row["userId"].ToString());
			// The edit box is preloaded with the stored reply, so editing starts from the current
			// text.
			ReContentTextBox.Text=row["reContent"].ToString();
			IpLabel.Text=row["updateIp"].ToString();
			if(IsManage)
			{
				DataAccess.GetData get = new DataAccess.GetData();
				DataSet ds1 = get.MessageBoardByBeforePkId(this.PkId,this.GradeId,this.GateId);
				DataSet ds2 = get.MessageBoardByAfterPkId(this.PkId,this.GradeId,this.GateId);
				
			}
            else
            {
                DataAccess.GetData get = new DataAccess.GetData();
                DataSet ds1 = get.MessageBoardByBeforePkIdAndPassed(this.PkId, this.GradeId, this.GateId);
                DataSet ds2 = get.MessageBoardByAfterPkIdAndPassed(this.PkId, this.GradeId, this.GateId);
            }
			if(IsManage)
			{
				ReplyButton.Visible=true;
			}
			else
			{
				ReplyButton.Visible=false;
			}
		}
		#endregion

		#region 格式化回复
		/// <summary>
		/// Escapes text for display: "a &lt;b\r\n" becomes "a&amp;nbsp;&amp;lt;b&lt;br&gt;\n". The
		/// &lt;br&gt; step runs last so that its own angle brackets are not escaped by the earlier
		/// replacements.
		/// </summary>
		private string FormatString(string str)
		{
			str=str.Replace(" ","&nbsp;");
			str=str.Replace("<","&lt;");
			str=str.Replace(">","&gt;");
			str=str.Replace("\r","<br>");
			return str;
		}
		#endregion

		#region 返回回复人员姓名
		/// <summary>
		/// Looks up the user by the row's userId and returns fullName only when exactly one row
		/// matches. An empty or non-numeric id makes Convert.ToInt32 throw, and that or any lookup
		/// failure gives an empty string.
		/// </summary>
		protected string ReplyUserName(string userId)
		{
			try
			{
				DataSet ds=new DataAccess.GetData().UsersByPkId(Convert.ToInt32(userId));
				if(ds.Tables["table"].Rows.Count ==1)
				{
					return ds.Tables["table"].Rows[0]["fullName"].ToString();
				}
				else
				{
					return string.Empty;
				}
			}
			catch
			{
				return string.Empty;
			}
		}
		#endregion

		#region 回复按钮事件
		/// <summary>
		/// Switches to edit mode: the display panel and edit button hide, and the input panel and
		/// submit button show.
		/// </summary>
		protected void ReplyButton_Click(object sender, System.EventArgs e)
		{
			ShowPanel.Visible=false;
			AddPanel.Visible=true;
			ReplyButton.Visible=false;
			AddButton.Visible=true;
		}
		#endregion

		#region 提交回复
		/// <summary>
		/// Reloads the entry by primary key instead of reusing init's data, so it expects the query
		/// string to carry the key and the lookup to return at least one row.
		/// </summary>
		protected void AddButton_Click(object sender, System.EventArgs e)
		{
			//回复及回复时间
			DataAccess.GetData get =new DataAccess.GetData();
			DataSet ds=get.MessageBoardByPkId(this.PkId,this.GradeId,this.GateId);
			DataRow row=ds.Tables["table"].Rows[0];
			row["reContent"]=ReContentTextBox.Text;
			// The reply time is set only on the first reply. Later edits keep the original time
			// but replace the text and the replying user.
			if(row["retime"].ToString().Trim()==string.Empty)
			{
				row["retime"]=DateTime.Now;
			}
			row["userId"]=this.UserId;
			new DataAccess.ModifyData().MessageBoard(row);
			//发送邮件
			bool flag=false;
			// The mail goes to the author's stored address. flag stays false when the box is
			// unchecked and otherwise holds sendMail's result, which is written into the log
			// entry.
			if(this.IsEmail.Checked)
			{
				string to=row["email"].ToString();
				string theTitle=Common.Config.siteName+"管理员已经回复您的留言！";
				string theContent="亲爱的“"+row["author"].ToString()+"”："+"您在"+Common.Config .siteName+"上的留言信息已经回复，请登录查看。";
                flag = sendMail(to, theTitle, theContent);
			}
			this.SetOperationLog("留言本管理：编辑留言(torsanex)","操作成功","编辑留言：是否邮件通知："+flag.ToString(),(int )LogDictionary.OperationTableType.编辑);
            //----重新加载内容表--
            Response.Write(@"<script>window.opener.location.reload();</script>");
            init();
		}
		#endregion

		#region 点击率
		/// <summary>
		/// Adds one to the stored click count and saves the whole row. A non-numeric count or a
		/// failed save is ignored so that display continues.
		/// </summary>
		private void AddClick(DataRow row)
		{
			try
			{
				row["click"]=Convert.ToInt32(row["click"].ToString())+1;
				new DataAccess.ModifyData().MessageBoard(row);
			}
			catch{}
		}
		#endregion

		#region 是否有权管理此留言
		/// <summary>
		/// True when a module assignment exists for the current user and this entry's category.
		/// Each read runs this query plus the BigClassId lookup, and init reads the property
		/// several times.
		/// </summary>
		private bool IsManage
		{
			get
			{
				DataAccess.GetData get=new DataAccess.GetData();
				DataSet ds=get.ModuleAssignByUsersIdAndBigClassId(UserId,BigClassId);
				if(ds.Tables["table"].Rows.Count!=0)
				{
					return true;
				}
				return false;
				
			}
		}
		#endregion

		#region 留言的大类ID
		/// <summary>
		/// Reads bigClassId from the entry found by primary key; a missing row or a non-numeric
		/// value gives 0.
		/// </summary>
		private int BigClassId
		{
			get
			{
				DataAccess.GetData get =new DataAccess.GetData();
				DataSet ds=get.MessageBoardByPkId(this.PkId,this.GradeId,this.GateId);
				try
				{
					return Convert.ToInt32(ds.Tables["table"].Rows[0]["bigClassId"].ToString());
				}
				catch
				{
					return 0;
				}
			}
		}
		#endregion

		#region 获取主键值
		/// <summary>
		/// Takes the first query-string value by position, not by name; a missing or non-numeric
		/// value gives 0.
		/// </summary>
		private int PkId
		{
			get
			{
				try
				{
					return Convert.ToInt32(Request.QueryString[0].ToString());
				}
				catch
				{
					return 0;
				}
			}
		}
		#endregion
		#region 用于根据姓名和密码查询
		/// <summary>
		/// The same first positional value as PkId, read here as a name when init sees exactly two
		/// values.
		/// </summary>
		private string SearchName
		{
			get
			{
				try
				{
					return (Request.QueryString[0].ToString());
				}
				catch
				{
					return "";
				}
			}
		}
		private string SearchPwd
		{
			get
			{
				try
				{
					return (Request.QueryString[1].ToString());
				}
				catch
				{
					return "";
				}
			}
		}
		#endregion
		//获取是否显示回复
		private bool IsShowReply
		{

			// Scans the messageBoard site parameters for pcode isshowrespondflag, compared
			// case-insensitively. A pvalue of 1 gives true, any other number gives false, and the
			// last matching row wins. With no such row the result is true, and any exception also
			// gives true.
			get
			{
				try
				{
					DataAccess.GetData get=new DataAccess.GetData();
					DataSet ds=get.GetSiteparaData("messageBoard");
					bool flag=true;
					foreach(DataRow row in ds.Tables["table"].Rows)
					{
						switch(row["pcode"].ToString().ToLower())
						{
							case "isshowrespondflag":
                                flag = (Convert.ToInt32(row["pvalue"].ToString()) == 1 ? true : false);
								break;
						}
					}
					return flag;
				}
				catch
				{
					return true;
				}
			}
		}
		//获取用户是否是只读用户
		private bool IsViewer
		{
			// A missing session entry converts to false, and a value that cannot be converted is
			// caught and also gives false.
			get
			{
				try
				{
					return Convert.ToBoolean(Session["IsViewer"]);
				}
				catch
				{
					return false;
				}
			}
			set
			{
				Session["IsViewer"]=value;
			}
		}
		//获取是否显示Ip
		private bool IsShowIp
		{

			// The same scan as IsShowReply, but for pcode isshowip. With no matching row it
			// defaults to true, while an exception gives false instead of true.
			get
			{
				try
				{
					DataAccess.GetData get=new DataAccess.GetData();
					DataSet ds=get.GetSiteparaData("messageBoard");
					bool flag=true;
					foreach(DataRow row in ds.Tables["table"].Rows)
					{
						switch(row["pcode"].ToString().ToLower())
						{
							case "isshowip":
                                flag = (Convert.ToInt32(row["pvalue"].ToString()) == 1 ? true : false);
								break;
						}
					}
					return flag;
				}
				catch
				{
                    return false;
				}
			}
		}
	}
}
