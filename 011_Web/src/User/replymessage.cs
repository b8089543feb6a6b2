/*
 * Form for adding a message-board entry or replying to an existing one. Page_Load calls init,
 * which fills the grade list, applies the site settings for anonymous posting and prefills the
 * author fields from the logged-in user. In reply mode Page_Load checks manage rights or an
 * authority token, loads the entry through EditMessageBoard and shows the reply panel; otherwise
 * it refuses to go on when the board is suspended. Save_Click repeats the rights check and calls
 * SaveRow, which either builds a new row or updates the reply fields of the existing one. SaveRow
 * then writes the form fields, saves through ModifyData, shows alerts and returns to
 * messageForwardShow using Session["backUrl"].
 */
namespace Web.User
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.Security;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	// 完成回复
	public class replymessage : UserPageBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.TextBox AuthorTextBox;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
		protected System.Web.UI.WebControls.TextBox name;
		protected System.Web.UI.WebControls.RadioButtonList Sex;
		protected System.Web.UI.WebControls.TextBox TelTextBox;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
		protected System.Web.UI.WebControls.TextBox EmailTextBox;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;
		protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
		protected System.Web.UI.WebControls.TextBox HomePageTextBox;
		protected System.Web.UI.WebControls.DropDownList grade;
		protected System.Web.UI.WebControls.DropDownList gate;
		protected System.Web.UI.WebControls.CheckBox isTop;
		protected System.Web.UI.WebControls.Label IpLabel;
		protected System.Web.UI.WebControls.TextBox TitleTextBox;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator4;
		protected System.Web.UI.WebControls.TextBox ContentTextBox;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator5;
		protected System.Web.UI.WebControls.CheckBox IsSecrecy;
		protected System.Web.UI.WebControls.Panel RePanel;
		protected System.Web.UI.WebControls.TextBox ReContentTextBox;
		protected System.Web.UI.WebControls.RequiredFieldValidator Requiredfieldvalidator6;
		protected System.Web.UI.WebControls.CheckBox IsEmail;
		protected System.Web.UI.WebControls.Button Save;
		protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;

		// 页面加载
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!Page.IsPostBack)
			{
				init();
				Save.Text = "添 加";
				// Reply mode needs both the edit flag and at least three query values; otherwise
				// the page acts as a new-entry form.
				if(edit && Request.QueryString.Count    >=3)
				{
					// Authority may hold several comma-separated tokens, and access passes when
					// the user manages this menu or any token equals the MD5 of "hasEditRightsOn"
					// plus BigClassId; a token repeated by messageForwardShow still matches after
					// the split.
					if(!IsManage && Array.IndexOf(Authority.Split(','), FormsAuthentication.HashPasswordForStoringInConfigFile("hasEditRightsOn"+BigClassId,"MD5")) < 0)
					{
						alert("警告，你没有权限!");
						Response.Write("<script>history.back()</script>");
						// Ends the request right after the script that sends the browser back, so
						// nothing below runs.
						Response.End();
					}
					// The secrecy flag of an existing entry cannot be changed while replying.
					IsSecrecy.Enabled = false;
					EditMessageBoard();
					RePanel.Visible = true;
					Save.Text = "回 复";
				}
				else
				{
					// Non-managers neither see the poster's IP nor choose grade or gate.
					if(!IsManage)
					{
						IpLabel.Visible = false;
						gate.Enabled = false;
						grade.Enabled = false;
					}
					
					// Site settings arrive as pcode/pvalue rows, and pcode is lowercased before
					// the match; only the value "1" for suspenduse blocks new posts, so a missing
					// row allows them.
					DataSet siteparaDataSet = new DataAccess.GetData().GetSiteparaData("messageBoard");	// 网站功能设置
					string suspendUse = "";	// 是否暂停 0：不暂时 1:暂停
					foreach (DataRow siteparaRow in siteparaDataSet.Tables["table"].Rows)
					{
						string siteparaFlag	= siteparaRow["pcode"].ToString().ToLower();
						switch(siteparaFlag)
						{
								// 是否暂停 0：不暂停	1:暂停
							case "suspenduse":
								suspendUse = siteparaRow["pvalue"].ToString();
								break;
							default:
								break;
						}
					}
					
					if(suspendUse =="1")
					{
						alert("留言功能已经暂停!");
						Response.Write("<script>history.back();</script>");
						Response.End();
					}
				}
				// Only a TopRight of 1 allows pinning an entry.
				if(TopRight != 1)
				{
					isTop.Enabled = false;
				}
			}
		}

		// 初始化
		private void init()
		{
			DataSet usersDataSet = new DataSet();		// 用户DataSet
			usersDataSet = new DataAccess.GetData().UsersByPkId(UserId);	// 读用户
			DataAccess.GetData gd = new DataAccess.GetData();

			DataSet gradeDataSet = new DataSet();	// 区域DataSet
			DataAccess.GetData gateData = new DataAccess.GetData();   
			gradeDataSet = gateData.Grade();	// 读区域

			DataView gradeDataView = new DataView();	// 区域DataView
			gradeDataView.  Table = gradeDataSet.Tables["table"];
			// Only grades up to the user's own level are offered; with GradeId 3 the list holds
			// grades whose pkId is at most 3.
			gradeDataView.RowFilter  = "pkId<="+GradeId;
			grade.DataSource = gradeDataView;
			grade.DataBind();

			// Evaluates the page's binding expressions after the grade source has been set.
			DataBind();

			DataSet siteparaDataSet = new DataAccess.GetData().GetSiteparaData("messageBoard");	// 网站功能设置
			string allowAnonymityAppear = "";	// 能否发布匿名留言 0：不能	1:能
			string isAllowSecrecy = "";         // 是否允许保密发布信息 0：不能	1:能

			foreach (DataRow siteparaRow in siteparaDataSet.Tables["table"].Rows)
			{
				string siteparaFlag	= siteparaRow["pcode"].ToString().ToLower();
				switch(siteparaFlag)
				{
						// 能否发布匿名留言 0：不能	1:能
					case "allowanonymityappear":
						allowAnonymityAppear = siteparaRow["pvalue"].ToString();
						break;
						// 匿名用户是否允许保密发布信息  0：不能	1:能
					case "isallowsecrecy":
						isAllowSecrecy = siteparaRow["pvalue"].ToString();
						break;
					default:
						break;
				}
			}
			// For anonymous visitors (UserId 0), posting is refused only when allowanonymityappear
			// is "0". The secrecy box is enabled only when isallowsecrecy is "1"; a missing
			// setting leaves an empty string, which refuses nothing and disables secrecy.
			if(UserId == 0)
			{
				if(allowAnonymityAppear == "0")
				{
					alert("抱歉，匿名用户不能发布留言，请先登录!");
					Response.Write("<script>history.back();</script>");
					Response.End();
				}
                
				if(isAllowSecrecy == "1")
				{
					IsSecrecy.Enabled = true;
				}
				else
				{
					IsSecrecy.Enabled = false;
				}
			}

			// Fields are prefilled only when exactly one user row is found for UserId.
			if(usersDataSet.Tables["table"].Rows.Count == 1)
			{
				DataRow usersRow = usersDataSet.Tables["table"].Rows[0];
				AuthorTextBox.Text = usersRow["fullName"].ToString();
				name.Text = usersRow["username"].ToString();
				Sex.SelectedValue = usersRow["sex"].ToString();
				TelTextBox.Text = usersRow["tel"].ToString();
				EmailTextBox.Text = usersRow["email"].ToString();
			}
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit.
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

		// 完成
		protected void Save_Click(object sender, System.EventArgs e)
		{
			// The same rights check as in Page_Load runs again on the postback; when it fails, an
			// alert is shown and nothing is saved.
			if(edit && Request.QueryString.Count    >=3)
			{
				if(!IsManage && Array.IndexOf(Authority.Split(','), FormsAuthentication.HashPasswordForStoringInConfigFile("hasEditRightsOn"+BigClassId,"MD5")) < 0)
				{
					alert("警告，你没有权限!");
					return;
				}
				SaveRow(PkId);
			}
			else
			{
				SaveRow(0);
			}
            // Resets Common.DelRubbishFile.RubbishFileNames once the save has finished.
            Common.DelRubbishFile.RubbishFileNames="";
		}
		
		// 保存添加或修改
		private void SaveRow(int pkId)
		{
			DataAccess.GetData gd = new DataAccess.GetData();
			DataSet dataSet = new DataSet();					// 数据集
			DataAccess.ModifyData md = new DataAccess.ModifyData();

			// For pkId 0 this lookup still supplies the table whose schema NewRow uses.
			dataSet = gd.MessageBoardByPkId(pkId, GradeId,backGateId);

			DataRow dataRow;	// 行
			string checkName = "";
			// A new row starts with pkId 0, the audit state from Checked, a click count of 0, the
			// menu and class from the query, the current time and the caller's IP.
			if(pkId == 0)
			{
				dataRow = dataSet.Tables["table"].NewRow();
				dataRow["pkId"] = 0;
				dataRow["checked"] = Checked;
				dataRow["click"] = 0;
				dataRow["MenuId"] = MenuId;
				dataRow["bigClassId"] = BigClassId;
				dataRow["updateTime"] = DateTime.Now;
				dataRow["updateIp"] = Request.UserHostAddress.ToString();
				next = Request.Url.ToString();
				// The poster is identified by the login name field, or by the author name when
				// that field is blank.
				if (name.Text.Trim().Equals(string.Empty))
				{
					checkName = AuthorTextBox.Text.Trim();
				}
				else
				{
					checkName = name.Text.Trim();
				}

				// For a secret post with no registered user matching that name and email, a random
				// 8-character view name and 6-character password are stored; when a user matches,
				// that user's own name and password are copied instead.
				if (IsSecrecy.Checked && IsUser(checkName,EmailTextBox.Text.Trim()) == null)
				{
					dataRow["username"] = webBase.ConvertString.RndString(8);
					dataRow["password"] = webBase.ConvertString.RndString(6);
				}
				else if (IsSecrecy.Checked && IsUser(checkName,EmailTextBox.Text.Trim()) != null)
				{
					dataRow["username"] = IsUser(checkName,EmailTextBox.Text.Trim())["userName"].ToString();
					dataRow["password"] = IsUser(checkName,EmailTextBox.Text.Trim())["password"].ToString();
				}
				SetOperationLog("留言本管理：新增留言","操作成功","新增留言："+TitleTextBox.Text,1);
				
			}
			else
			{
				// The reply branch overwrites reContent and sets retime only on the first reply.
				// It credits the reply to Session["AccountId"] when nobody is logged in, otherwise
				// to UserId, and resets checked to 0.
				int Count=dataSet.Tables["table"].Rows.Count;
				dataRow= dataSet.Tables["table"].Rows[0];
				dataRow["reContent"] = this.ReContentTextBox.Text;
				if(dataRow["retime"].ToString() == string.Empty)
				{
					dataRow["retime"] = DateTime.Now;
				}
				if(UserId == 0 && Session["AccountId"] != null)
				{
					dataRow["userId"] = Convert.ToInt32(Session["AccountId"].ToString());
				}
				else
				{
					dataRow["userId"] = UserId;
				}
				dataRow["checked"] = 0;

				bool isNotify = false;
				// Mail is sent only when IsEmail is ticked; the send result is recorded in the log
				// and stays false otherwise.
				if(IsEmail.Checked)
				{
					string toEmail = EmailTextBox.Text.Trim();	// 收信人Email
					string subject = Common.Config.siteName + "管理员已经回复您的留言！";
					string content = "亲爱的“"+dataRow["author"].ToString()+"”：您在"+Common.Config.siteName+"上的留言信息已经回复，请登录查看。";
					isNotify = sendMail(toEmail,subject,content);
				}

				SetOperationLog("留言本管理：编辑留言(torsanex)","操作成功","编辑留言："+TitleTextBox.Text+"。是否邮件通知："+isNotify,1);
			}
			// These form fields are written for both new entries and replies.
			dataRow["author"] = AuthorTextBox.Text.Trim();
			dataRow["sex"] = Sex.SelectedValue;
			dataRow["tel"] = TelTextBox.Text.Trim();
			dataRow["email"] = EmailTextBox.Text.Trim();
			dataRow["homepage"] = HomePageTextBox.Text.Trim();
			dataRow["title"] = TitleTextBox.Text.Trim();
			dataRow["content"] = ContentTextBox.Text.Trim();
			dataRow["isSecrecy"] = IsSecrecy.Checked?1:0;
			dataRow["isTop"] = isTop.Checked?1:0;
			dataRow["gradeId"] = grade.SelectedValue;
			dataRow["gate"] = gate.SelectedValue;
			md.MessageBoard(dataRow);

			// Secret new posts get two alerts; posters without a matching account are shown the
			// generated view name and password.
			if(IsSecrecy.Checked && pkId == 0)
			{
				if(IsUser(checkName,EmailTextBox.Text.Trim()) == null)
				{
					alert("您的信息已保密，请记录以下信息!!!!\\r\\n准备好后请按[确定]继续....!");
					alert("谢谢您的关注，留言已添加，管理员会尽快处理!\\r\\n我们已按您的要求将信息保密，请记录以下信息：\\r\\n\\r\\n查看编号："+dataRow["username"].ToString()+"\\r\\n查看密码："+dataRow["password"].ToString()+"\\r\\n\\r\\n管理员答复后，请用以上信息登录查看");
				}
				else
				{
					alert("您的信息已保密，请记录以下信息!!!!\\r\\n准备好后请按[确定]继续....!");
					alert("谢谢您的关注，留言已添加，管理员会尽快处理!\\r\\n我们已按您的要求将信息保密，由于您是注册用户，管理员答复后，请您在保密留言查看中输入您的用户帐号进行查看");
				}
			}

			alert("留言回复成功");
			// Navigates back to messageForwardShow with the query that its reply command stored in
			// Session["backUrl"].
			Response.Write("<script>window.location.href=\"messageForwardShow.aspx?" + Session["backUrl"].ToString() + "\"</script>");

		}

		// 编辑
		private void EditMessageBoard()
		{
			DataAccess.GetData gd = new DataAccess.GetData();
			DataSet dataSet = new DataSet();
			dataSet = gd.MessageBoardByPkId(PkId, GradeId,backGateId);

			// The form is filled only when exactly one row matches PkId.
			if(dataSet.Tables["table"].Rows.Count == 1)
			{
				DataRow dataRow = dataSet.Tables["table"].Rows[0];
				dropDown(grade,dataRow["gradeId"].ToString());
				// Gate is selected by index, so a stored gate of 2 selects the third list item;
				// grade is matched by value through dropDown.
				gate.SelectedIndex = Convert.ToInt32(dataRow["gate"]);
				AuthorTextBox.Text = dataRow["author"].ToString();
				Sex.SelectedValue = dataRow["sex"].ToString();
				TelTextBox.Text = dataRow["tel"].ToString();
				EmailTextBox.Text = dataRow["email"].ToString();
				HomePageTextBox.Text = dataRow["homePage"].ToString();
				TitleTextBox.Text = dataRow["title"].ToString();
				ContentTextBox.Text = dataRow["Content"].ToString();
				ReContentTextBox.Text = dataRow["reContent"].ToString();
				if(dataRow["isTop"].ToString() == "1")
				{
					isTop.Checked = true;
				}
				if(dataRow["isSecrecy"].ToString() == "1")
				{
					IsSecrecy.Checked = true;
				}
				IpLabel.Text = "留言者IP："+dataRow["updateIp"].ToString();
			}
		}

		#region 属性

		// 栏目细类索引
		private int BigClassId
		{
			get
			{
				// Taken by position: the first query value, whatever its key.
				return Convert.ToInt32(Request.QueryString[0]);
			}
		}

		// 栏目大类索引
		private int MenuId
		{
			get      
			{
				try
				{
					// The second query value by position, or 0 when it is missing or not numeric.
					return Convert.ToInt32(Request.QueryString[1]);
				}
				catch
				{
					return 0;
				}
			}
		}

		// 索引
		private int PkId
		{
			get
			{
				// A missing pkId gives 0, which sends SaveRow into the new-entry branch.
				if(Request.QueryString["pkId"]    != null)
				{
					return Convert.ToInt32(Request.QueryString["pkId"]);
				}
				else
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// 作文索引
		/// </summary>
		public int IsAskAnswer
		{
			get
			{
				if(Request.QueryString["IsAskAnswer"]     != null)
				{
					return Convert.ToInt32(Request.QueryString["IsAskAnswer"]);
				}
				else
				{
					return 0;
				}
			}
		}

		// 区域索引
		private int GradePkId
		{
			get
			{
				// Always 1.
				return 1;
			}
		}

		// 门口索引
		private int Gate
		{
			get
			{
				// Reads the gate column of the menu named by MenuId, or 0 when the lookup yields
				// no usable value.
				DataAccess.GetData gd = new DataAccess.GetData();
				DataSet ds = gd.MenuById(MenuId);
				try
				{
					return Convert.ToInt32(ds.Tables["table"].Rows[0]["gate"].ToString());
				}
				catch
				{
					return 0;
				}
			}
		}

		// 审核
		private int Checked
		{
			get
			{
				DataSet siteparaDataSet = new DataAccess.GetData().GetSiteparaData("messageBoard");	// 网站功能设置
				string isAnonymityAuditing = "";    // 匿名用户发布信息是否需要审核 0：不需要	1:需要
				string isRegisterAuditing = "";     // 注册用户发布信息是否需要审核 0：不需要	1:需要

				foreach (DataRow siteparaRow in siteparaDataSet.Tables["table"].Rows)
				{
					string siteparaFlag	= siteparaRow["pcode"].ToString().ToLower();
					switch(siteparaFlag)
					{
							// 匿名用户发布信息是否需要审核 0：不需要	1:需要
						case "isanonymityauditing":
							isAnonymityAuditing = siteparaRow["pvalue"].ToString();
							break;
							// 注册用户发布信息是否需要审核 0：不需要	1:需要
						case "isregisterauditing":
							isRegisterAuditing = siteparaRow["pvalue"].ToString();
							break;
						default:
							break;
					}
				}

				// Returns 0 when the matching auditing setting is "1", otherwise 1; a registered
				// user under isregisterauditing "1" gets 0, an anonymous one under a missing
				// isanonymityauditing gets 1.
				if(UserId == 0)
				{
					if(isAnonymityAuditing == "1")
					{
						return 0;
					}
					else
					{
						return 1;
					}
				}
				else
				{
					if(isRegisterAuditing == "1")
					{
						return 0;
					}
					else
					{
						return 1;
					}
				}
			}
		}

		private DataRow IsUser(string name,string email)
		{
			DataAccess.GetData gd = new DataAccess.GetData();
			DataSet ds = gd.UsersByName(name);
			// Returns the user row only when exactly one user has this name and its stored email
			// equals the given one exactly; otherwise null.
			if(ds.Tables["table"].Rows.Count == 1)
			{
				if(ds.Tables["table"].Rows[0]["email"].ToString() == email)
				{
					return ds.Tables["table"].Rows[0];
				}
				else
				{
					return null;
				}
			}
			else
			{
				return null;
			}
		}

		// 判断点击者是否栏目管理者
		private bool IsManage
		{
			get
			{
				DataAccess.GetData gd = new DataAccess.GetData();
				// 栏目管理用户Dataset
				DataSet ds=gd.ModuleAssignByUsersIdAndMenuId(UserId,MenuId);
				// True when any module assignment links UserId to MenuId.
				if(ds.Tables["table"].Rows.Count != 0)
				{
					return true;
				}
				return false;
			}
		}
		
		/// <summary>
		/// 通过验证者
		/// </summary>
		public string Authority
		{
			get
			{
				try
				{
					// A missing authority key gives an empty string, since the null ToString is
					// caught.
					return Request.QueryString["authority"].ToString();
				}
				catch
				{
					return "";
				}
			}
		}

		#endregion
	}
}
