/*
 * Two pages built on UserPageBase each load one database row, chosen by the first query-string
 * value, and render it into labels: introduce shows a person's profile, and MessageBoardDetail
 * shows one message-board entry with its reply, links to neighbouring entries and a reply form.
 * Both read data through DataAccess.GetData and use only row 0 of the table named "table". Access
 * is decided from the row's approval column and its "gate" column, checked against the inherited
 * GateId and UserName. When access is refused, a login link is built, and in SSO mode that link is
 * signed with an MD5 hash of config values and the current URL. Rendering happens only on first
 * load; MessageBoardDetail's postback handlers switch panels, save the reply and then call init
 * again.
 */
using System;
using System.Data;
using System.Web;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataAccess;
using Common;

namespace Web.User
{
	/// <summary>
	/// 单位人员介绍模块
	/// </summary>
	public class introduce : UserPageBase
	{
		/// <summary>
		/// 表格
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlTable show;

		/// <summary>
		/// 图片
		/// </summary>
		protected System.Web.UI.WebControls.Image Image1;
		/// <summary>
		/// 姓名（标签）
		/// </summary>
		protected System.Web.UI.WebControls.Label name;

		/// <summary>
		/// 显示姓名等其他基本信息标签
		/// </summary>
		protected System.Web.UI.WebControls.Label content;

		/// <summary>
		/// 显示未显示信息标签
		/// </summary>
		protected System.Web.UI.WebControls.Label noshow;

		/// <summary>
		/// 页面的加载事件
		/// </summary>
		/// <param name="sender">object型</param>
		/// <param name="e">System.EventArgs型</param>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Only the first request renders; on postback the labels keep what view state
			// restored.
			if(!IsPostBack)
			{
				init();
			} 
		}

		/// <summary>
		/// 初始化函数
		/// </summary>
		private void init()
		{
			DataAccess.GetData getData = new GetData();
			DataSet ds =new DataSet();

			// pkId is 0 both when the first query value is missing and when it is not an integer,
			// so either case shows noshow with its markup text and hides the profile table.
			if(pkId==0)
			{
				noshow.Visible=true;
				show.Visible=false;
				return;
			}
			// The inherited GradeId and GateId are passed along with the id; the result is not
			// otherwise filtered here.
			ds=getData.PeopleByPkId(pkId,this.GradeId,this.GateId);
			if(ds.Tables["table"].Rows.Count==0)
			{
				noshow.Visible=true;
				show.Visible=false;
				return ;

			
			}
			// Only the first row is used, even if the query returned more.
			DataRow row=ds.Tables["table"].Rows[0];

			// Any value other than "1", including empty, falls to the last else, which hides the
			// table without setting noshow's text.
			if(row["passed"].ToString()=="1")//判断个人简介是通过审核
			{
				
				if(row["gate"].ToString()=="1")//判断简介信息只能内网访问
				{
					// Gate "1" rows render only when the page's GateId is 2; any other GateId gets
					// the refusal text in noshow.
					if(this.GateId.ToString()=="2")
					{
						// The profile block builds name.Text as HTML: the name, then a space and
						// sex when introduceType is 0, then department, honorType and honorGrade,
						// each closed by <br /> and each only when non-empty. Example: name "A",
						// type 0, sex "M", department "D", the rest empty gives "A M<br />D<br
						// />". This block appears in four branches, so every change must be made
						// in all four.
						name.Text=row["name"].ToString();
						
						// An empty or non-numeric introduceType makes Convert.ToInt32 throw out of
						// init.
						if(Convert.ToInt32(row["introduceType"].ToString())== 0 )
						{
							name.Text=name.Text+" "+ row["sex"].ToString()+"<br />" ;
						}
						else
						{
							name.Text=name.Text+"<br />" ;
						}
						if(row["department"].ToString()!="")
						{
							name.Text=name.Text+row["department"].ToString()+"<br />" ;
						}
						if(row["honorType"].ToString()!="")
						{
							name.Text=name.Text+row["honorType"].ToString()+"<br />" ;
						}
						if(row["honorGrade"].ToString()!="")
						{
							name.Text=name.Text+row["honorGrade"].ToString()+"<br />" ;
						}
						content.Text=row["introduce"].ToString();
						// The stored path loses its first character before it becomes the image
						// URL, e.g. "~/pic/1.jpg" becomes "/pic/1.jpg"; a one-character value
						// becomes empty.
						if(row["pic"].ToString()!="")
							Image1.ImageUrl=row["pic"].ToString().Substring(1,row["pic"].ToString().Length-1);
					}
					else
					{
						noshow.Visible=true;
						show.Visible=false;
						noshow.Text="此信息只能内网用户访问！";
					}
				}
				else if(row["gate"].ToString()=="2")//判断简介信息只能外网访问
				{
					// Gate "2" ignores GateId and only requires a non-empty UserName.
					if(this.UserName=="")//判断用户是否登录
					{
						if(Common.Config.SSOLoginMode) //新登录方式
						{
							// The raw URL is hashed before it is URL-encoded, so auth covers the
							// unencoded URL while the link carries the encoded one. Swapping the
							// two steps would change the signature. The hash input is SSOServerKey
							// + SSOServerId + url + SSORoot, turned into lowercase hex MD5.
							string tempurl=HttpContext.Current.Request.Url.ToString();
							string auth=Common.Config.SSOServerKey+Common.Config.SSOServerId+tempurl+Common.Config.SSORoot;
	
							tempurl=HttpContext.Current.Server.UrlEncode(tempurl);
							auth=System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(auth,"MD5").ToLower();
							noshow.Visible=true;
							show.Visible=false;
							noshow.Text="此信息浏览需要身份认证！<a class='passportlogin' href='"+Common.Config.SSOPassportUrl+ "/login?server="+Common.Config.SSOServerId+"&url="+tempurl+"&root="+Common.Config.SSORoot+"&auth="+auth+"' >请登录！</a>";
						}
						else
						{
							// Without SSO, the link points to the local login page and passes the
							// encoded current URL as url.
							string tempurl=HttpContext.Current.Request.Url.ToString();
							tempurl=HttpContext.Current.Server.UrlEncode(tempurl);
							noshow.Visible=true;
							show.Visible=false;
							noshow.Text="此信息浏览需要身份认证！<a class='userlogin' href='/user/zmkm.aspx?url="+tempurl+"' >请登录！</a>";
						}


					}
					else
					{
					
						name.Text=row["name"].ToString();
						if(Convert.ToInt32(row["introduceType"].ToString())== 0 )
						{
							name.Text=name.Text+" "+ row["sex"].ToString()+"<br />" ;
						}
						else
						{
							name.Text=name.Text+"<br />" ;
						}
						if(row["department"].ToString()!="")
						{
							name.Text=name.Text+row["department"].ToString()+"<br />" ;
						}
						if(row["honorType"].ToString()!="")
						{
							name.Text=name.Text+row["honorType"].ToString()+"<br />" ;
						}
						if(row["honorGrade"].ToString()!="")
						{
							name.Text=name.Text+row["honorGrade"].ToString()+"<br />" ;
						}
						content.Text=row["introduce"].ToString();
						if(row["pic"].ToString()!="")
							Image1.ImageUrl=row["pic"].ToString().Substring(1,row["pic"].ToString().Length-1);
					}
				}
				else if(row["gate"].ToString()=="3")//判断简介信息可以内外网访问
				{
					// Gate "3" shows the profile straight away for GateId 2; other gates fall
					// through to the same login check used for gate "2".
					if(this.GateId.ToString()=="2")
					{
						name.Text=row["name"].ToString();
						
						if(Convert.ToInt32(row["introduceType"].ToString())== 0 )
						{
							name.Text=name.Text+" "+ row["sex"].ToString()+"<br />" ;
						}
						else
						{
							name.Text=name.Text+"<br />" ;
						}
						if(row["department"].ToString()!="")
						{
							name.Text=name.Text+row["department"].ToString()+"<br />" ;
						}
						if(row["honorType"].ToString()!="")
						{
							name.Text=name.Text+row["honorType"].ToString()+"<br />" ;
						}
						if(row["honorGrade"].ToString()!="")
						{
							name.Text=name.Text+row["honorGrade"].ToString()+"<br />" ;
						}
						content.Text=row["introduce"].ToString();
						if(row["pic"].ToString()!="")
							Image1.ImageUrl=row["pic"].ToString().Substring(1,row["pic"].ToString().Length-1);
					}
					else
					{
						if(this.UserName=="")
						{
							if(Common.Config.SSOLoginMode) //新登录方式
							{
								string tempurl=HttpContext.Current.Request.Url.ToString();
								string auth=Common.Config.SSOServerKey+Common.Config.SSOServerId+tempurl+Common.Config.SSORoot;

								tempurl=HttpContext.Current.Server.UrlEncode(tempurl);
								auth=System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(auth,"MD5").ToLower();
								noshow.Visible=true;
								show.Visible=false;
								noshow.Text="此信息浏览需要身份认证！<a class='passportlogin' href='"+Common.Config.SSOPassportUrl+ "/login?server="+Common.Config.SSOServerId+"&url="+tempurl+"&root="+Common.Config.SSORoot+"&auth="+auth+"' >请登录！</a>";
							}
							else
							{
								string tempurl=HttpContext.Current.Request.Url.ToString();
								tempurl=HttpContext.Current.Server.UrlEncode(tempurl);
								noshow.Visible=true;
								show.Visible=false;
								noshow.Text="此信息浏览需要身份认证！<a class='userlogin' href='/user/zmkm.aspx?url="+tempurl+"' >请登录！</a>";
							}


						}
						else
						{
					
							name.Text=row["name"].ToString();
							if(Convert.ToInt32(row["introduceType"].ToString())== 0 )
							{
								name.Text=name.Text+" "+ row["sex"].ToString()+"<br />" ;
							}
							else
							{
								name.Text=name.Text+"<br />" ;
							}
							if(row["department"].ToString()!="")
							{
								name.Text=name.Text+row["department"].ToString()+"<br />" ;
							}
							if(row["honorType"].ToString()!="")
							{
								name.Text=name.Text+row["honorType"].ToString()+"<br />" ;
							}
							if(row["honorGrade"].ToString()!="")
							{
								name.Text=name.Text+row["honorGrade"].ToString()+"<br />" ;
							}
							content.Text=row["introduce"].ToString();
							if(row["pic"].ToString()!="")
								Image1.ImageUrl=row["pic"].ToString().Substring(1,row["pic"].ToString().Length-1);
						}
					}
				}
				else
				{
					// Any other gate value, including empty, renders the profile with no access
					// check.
					name.Text=row["name"].ToString();
						
					if(Convert.ToInt32(row["introduceType"].ToString())== 0 )
					{
						name.Text=name.Text+" "+ row["sex"].ToString()+"<br />" ;
					}
					else
					{
						name.Text=name.Text+"<br />" ;
					}
					if(row["department"].ToString()!="")
					{
						name.Text=name.Text+row["department"].ToString()+"<br />" ;
					}
					if(row["honorType"].ToString()!="")
					{
						name.Text=name.Text+row["honorType"].ToString()+"<br />" ;
					}
					if(row["honorGrade"].ToString()!="")
					{
						name.Text=name.Text+row["honorGrade"].ToString()+"<br />" ;
					}
					content.Text=row["introduce"].ToString();
					if(row["pic"].ToString()!="")
						Image1.ImageUrl=row["pic"].ToString().Substring(1,row["pic"].ToString().Length-1);
				}

			}
			else
			{
				noshow.Visible=true;
				show.Visible=false;
			}
			
		}

		/// <summary>
		/// 获取用户编号的属性
		/// </summary>
		private int pkId
		{
			// The id is read by position from the first query value, whatever its key; a missing,
			// empty, non-integer or out-of-range value is caught and yields 0.
			get 
			{
				try
				{
					return Convert.ToInt32( Request.QueryString[0].ToString());
				}
				catch
				{
					return 0;
				}
			}
		}
	}

	/// <summary>
	/// 留言详细信息页面
	/// </summary>
	public class MessageBoardDetail: UserPageBase
	{
		/// <summary>
		/// Form1 表单
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		/// <summary>
		/// 显示回复的面板
		/// </summary>
		protected System.Web.UI.WebControls.Panel ShowPanel;
		/// <summary>
		/// 姓名标签
		/// </summary>
		protected System.Web.UI.WebControls.Label NameLabel;
		/// <summary>
		/// 性别的行
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlTableRow mSex;		

		/// <summary>
		/// 性别标签
		/// </summary>
		protected System.Web.UI.WebControls.Label SexLabel;

		/// <summary>
		/// 联系方式的行
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlTableRow contact;
		
		/// <summary>
		/// 联系方式标签
		/// </summary>
		protected System.Web.UI.WebControls.Label TelLabel;		
		
		/// <summary>
		/// Email的行
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlTableRow email;		

		/// <summary>
		/// email标签
		/// </summary>
		protected System.Web.UI.WebControls.Label EmailLabel;
		
		/// <summary>
		/// HomePage的行
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlTableRow homepage;

		/// <summary>
		/// HomePage标签
		/// </summary>
		protected System.Web.UI.WebControls.Label HomepageLabel;

		/// <summary>
		/// Title标签
		/// </summary>
		protected System.Web.UI.WebControls.Label TitleLabel;

		/// <summary>
		/// Content标签
		/// </summary>
		protected System.Web.UI.WebControls.Label ContentLabel;
		
		/// <summary>
		/// Time标签
		/// </summary>
		protected System.Web.UI.WebControls.Label TimeLabel;
		
		/// <summary>
		/// 回复内容受限时显示提示信息的面板
		/// </summary>
		protected System.Web.UI.WebControls.Panel ReplyPanelMessage;

		/// <summary>
		/// 信息内容标签
		/// </summary>
		protected System.Web.UI.WebControls.Label ReContentLabelMessage;

		/// <summary>
		/// 面板
		/// </summary>
		protected System.Web.UI.WebControls.Panel ReplyPanel;

		/// <summary>
		/// 内容标签
		/// </summary>
		protected System.Web.UI.WebControls.Label ReContentLabel;

		/// <summary>
		/// 时间标签
		/// </summary>
		protected System.Web.UI.WebControls.Label ReTimeLabel;		

		/// <summary>
		/// 回复人行
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlTableRow replyuser;

		/// <summary>
		/// 回复人标签
		/// </summary>
		protected System.Web.UI.WebControls.Label ReUserLabel;

		/// <summary>
		/// 回复部门的行
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlTableRow redept;
		
		/// <summary>
		/// 回复部门标签
		/// </summary>
		protected System.Web.UI.WebControls.Label lbredept;
		
		/// <summary>
		/// IP面板
		/// </summary>
		protected System.Web.UI.WebControls.Panel IpPanel;		

		/// <summary>
		/// IP标签
		/// </summary>
		protected System.Web.UI.WebControls.Label IpLabel;		

		/// <summary>
		/// 上一条HyperLink控件
		/// </summary>
		protected System.Web.UI.WebControls.HyperLink BeforeHyperLink;
		
		/// <summary>
		/// 下一条HyperLink控件
		/// </summary>
		protected System.Web.UI.WebControls.HyperLink AfterHyperLink;		

		/// <summary>
		/// 添加面板
		/// </summary>
		protected System.Web.UI.WebControls.Panel AddPanel;

		/// <summary>
		/// 回复文本框
		/// </summary>
		protected System.Web.UI.WebControls.TextBox ReContentTextBox;

		/// <summary>
		/// 回复文本框不能为空的验证
		/// </summary>
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;

		/// <summary>
        /// 是否通过邮件通知留言人的CheckBox
		/// </summary>
		protected System.Web.UI.WebControls.CheckBox IsEmail;
		
		/// <summary>
		/// 回复部门
		/// </summary>
		protected System.Web.UI.WebControls.TextBox txtRedept;
		
		/// <summary>
		/// 回复部门不能为空的验证
		/// </summary>
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;		

		/// <summary>
		/// 提交按钮
		/// </summary>
		protected System.Web.UI.WebControls.Button AddButton;
		
		/// <summary>
		/// 回复按钮
		/// </summary>
		protected System.Web.UI.WebControls.Button ReplyButton;		

		/// <summary>
		/// 页面的加载事件
		/// </summary>
		/// <param name="sender">object型</param>
		/// <param name="e">System.EventArgs型</param>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Rendering only on first load lets the reply handlers run on postback without the
			// display being rebuilt first.
			if(! this.Page.IsPostBack)
			{
				init();
			}
		}

		/// <summary>
		/// 重写OnInit函数
		/// </summary>
		/// <param name="e">System.EventArgs型</param>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法。
		/// </summary>
		private void InitializeComponent()
		{    

		}

		/// <summary>
		/// 初始化函数
		/// </summary>
		private void init()
		{
			// These three lines reset the page to display mode. AddButton_Click depends on this
			// when it calls init again after saving.
			ShowPanel.Visible=true;
			AddPanel.Visible=false;
			AddButton.Visible=false;
			// IpPanel ends up hidden on both branches. Each read of IsManage runs two database
			// queries, and init reads it several times.
			if(IsShowIp || IsManage)
			{
				IpPanel.Visible=false;
			}
			else
			{
				IpPanel.Visible=false; //不显示IP
			}
			// The reply is shown if the site parameter allows it, if the user manages this entry's
			// class, or if the session marks a viewer.
			if(IsShowReply || IsManage || IsViewer)
			{
				ReplyPanel.Visible=true;//显示回复
			}
			else
			{
				ReplyPanel.Visible=false;//不显示回复
			}
			if(IsViewer)
			{
				BeforeHyperLink.Visible=false;
				AfterHyperLink.Visible=false;
			}

			DataAccess.GetData getData = new GetData();
			DataSet ds =new DataSet();
			// Exactly two query values switch to a lookup by name and password (positions 0 and 1)
			// and hide the reply button and navigation. Any other count looks up by PkId. In
			// name/password mode, PkId, which is still used later for neighbours and BigClassId,
			// parses the name and is 0 unless the name is numeric.
			if(Request.QueryString.Count==2)
			{
				ds=getData.MessageBoardByNameAndPwd(SearchName,SearchPwd);
				ReplyButton.Visible=false;
				BeforeHyperLink.Visible=false;
				AfterHyperLink.Visible=false;
			}
			else
			{
				ds=getData.MessageBoardByPkId(PkId,this.GradeId,-1);
			}
			// An empty result writes a standalone HTML page and ends the response. Response.End
			// stops the request at that point, so nothing below it runs.
			if(ds.Tables["table"].Rows.Count==0)
			{
				Response.Write("<html><head><title>查询数据不存在</title></head><body>查询数据不存在，可能您没有权限，或查询帐号有误！<a href=\"javascript:window.close();\">点此关闭</a></body></html>");
				Response.End();	
				return;
			}

			DataRow row=ds.Tables["table"].Rows[0];
			// Entries with "checked" equal to "0" are shown only to logged-in managers; anonymous
			// users and non-managers get different refusal pages.
			if(row["checked"].ToString()=="0")
			{
                if(UserName=="")
                {
					Response.Write("<html><head><title>已限制访问</title></head><body>已限制访问，此条留言还未审核通过！<a href=\"javascript:window.close();\">点此关闭</a></body></html>");
					Response.End();	
					return;
                }
                else
                {
                    if(!IsManage)
                    {
						Response.Write("<html><head><title>已限制访问</title></head><body>已限制访问，此条留言还未审核通过！您没有审核权限暂时无法查看此条内容。<a href=\"javascript:window.close();\">点此关闭</a></body></html>");
						Response.End();	
                        return;
                    }
                }
			}
			//增加点击率
			AddClick(row);	
			// The fields are encoded differently: most go through FilterJavaScript, email is
			// HTML-encoded, and content goes through FormatString.
			NameLabel.Text = FilterJavaScript(row["author"].ToString());
			SexLabel.Text = row["sex"].ToString();
			TelLabel.Text =FilterJavaScript(row["tel"].ToString());
			EmailLabel.Text = HttpUtility.HtmlEncode(row["email"].ToString());
			HomepageLabel.Text =FilterJavaScript(row["homePage"].ToString());
			TitleLabel.Text =FilterJavaScript(row["title"].ToString()) ;
			ContentLabel.Text =FormatString(row["content"].ToString());
		
			// A reAudit value of "0" or "2" counts as not replied; any other value shows the
			// stored reply and turns the button into "修改回复".
			if(row["reAudit"].ToString()=="0" || row["reAudit"].ToString()=="2")
			{
				ReContentLabel.Text="未回复";
				ReTimeLabel.Text="未回复";
				ReplyButton.Text="回复";
				lbredept.Text="未回复";
			}
			else
			{
				ReContentLabel.Text=FormatString(row["reContent"].ToString());
				ReTimeLabel.Text=row["retime"].ToString();
				ReplyButton.Text="修改回复";
				lbredept.Text=row["redept"].ToString();

				// Reply gating mirrors introduce. Gate "1" hides the reply unless GateId is 2; "2"
				// requires a login; "3" requires a login only outside GateId 2; any other value
				// shows it. A hidden reply is replaced by ReplyPanelMessage.
				switch(row["gate"].ToString())
				{
					case "1":
    	                if(this.GateId.ToString()!="2")
						{
							ReplyPanel.Visible=false;
							ReplyPanelMessage.Visible=true;
							ReContentLabelMessage.Text="当前回复内容只能内网用户访问";
						}
						break;
					case "2":
						if(this.UserName=="")
						{
							if(Common.Config.SSOLoginMode) //新登录方式
							{
								// This builds the same signed SSO link as in introduce: the hash
								// is taken over the unencoded URL before encoding.
								string tempurl=HttpContext.Current.Request.Url.ToString();
								string auth=Common.Config.SSOServerKey+Common.Config.SSOServerId+tempurl+Common.Config.SSORoot;

								tempurl=HttpContext.Current.Server.UrlEncode(tempurl);
								auth=System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(auth,"MD5").ToLower();
								ReplyPanel.Visible=false;
								ReplyPanelMessage.Visible=true;
								ReContentLabelMessage.Text="浏览此回复内容需要身份认证！<a class='passportlogin' href='"+Common.Config.SSOPassportUrl+ "/login?server="+Common.Config.SSOServerId+"&url="+tempurl+"&root="+Common.Config.SSORoot+"&auth="+auth+"' >请登录！</a>";
							}
							else
							{
								string tempurl=HttpContext.Current.Request.Url.ToString();
								tempurl=HttpContext.Current.Server.UrlEncode(tempurl);
								ReplyPanel.Visible=false;
								ReplyPanelMessage.Visible=true;
								ReContentLabelMessage.Text="浏览此回复内容需要身份认证！<a class='userlogin' href='/user/zmkm.aspx?url="+tempurl+"' >请登录！</a>";
							}			   
						}
						break;
					case "3":
						if(this.GateId.ToString()!="2" && this.UserName=="")
						{
							if(Common.Config.SSOLoginMode) //新登录方式
							{
								string tempurl=HttpContext.Current.Request.Url.ToString();
								string auth=Common.Config.SSOServerKey+Common.Config.SSOServerId+tempurl+Common.Config.SSORoot;

								tempurl=HttpContext.Current.Server.UrlEncode(tempurl);
								auth=System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(auth,"MD5").ToLower();
								ReplyPanel.Visible=false;
								ReplyPanelMessage.Visible=true;
								ReContentLabelMessage.Text="浏览此回复内容需要身份认证！<a class='passportlogin' href='"+Common.Config.SSOPassportUrl+ "/login?server="+Common.Config.SSOServerId+"&url="+tempurl+"&root="+Common.Config.SSORoot+"&auth="+auth+"' >请登录！</a>";
							}
							else
							{
								string tempurl=HttpContext.Current.Request.Url.ToString();
								tempurl=HttpContext.Current.Server.UrlEncode(tempurl);
								ReplyPanel.Visible=false;
								ReplyPanelMessage.Visible=true;
								ReContentLabelMessage.Text="浏览此回复内容需要身份认证！<a class='userlogin' href='/user/zmkm.aspx?url="+tempurl+"' >请登录！</a>";
							}			     
						}
						break;
					default:
						break;
				}
			}
           
			// These fields are filled even when the reply panel was hidden above. The stored reply
			// and department also preload the edit form, which ReplyButton_Click later reveals.
			TimeLabel.Text =row["updateTime"].ToString();
			// Returns an empty name when userId is empty, non-numeric or matches no user.
			ReUserLabel.Text = ReplyUserName(row["userId"].ToString());
		
			ReContentTextBox.Text = row["reContent"].ToString();
			IpLabel.Text = row["updateIp"].ToString();
			txtRedept.Text =row["redept"].ToString(); 
		
			//设置上下条链接
			DataSet before,after;
			// Managers navigate with the unfiltered neighbour queries, and everyone else with the
			// ...AndPassed ones. A link is enabled only when exactly one row comes back.
			if(IsManage)
			{
				before = (new DataAccess.GetData()).MessageBoardByBeforePkId(PkId,this.GradeId,-1);
				after = (new DataAccess.GetData()).MessageBoardByAfterPkId(PkId,this.GradeId,-1);
			}
			else
			{
				before = (new DataAccess.GetData()).MessageBoardByBeforePkIdAndPassed(PkId,this.GradeId,-1);
				after = (new DataAccess.GetData()).MessageBoardByAfterPkIdAndPassed(PkId,this.GradeId,-1);
			}
			if(before.Tables["table"].Rows.Count==1)
			{
				BeforeHyperLink.Enabled=true;
				// The link carries pkId as its only query value, which PkId reads back from
				// position 0.
				BeforeHyperLink.NavigateUrl = "MessageBoardDetail.aspx?pkId="+before.Tables["table"].Rows[0]["pkId"].ToString();
			}
			else
			{
				BeforeHyperLink.Enabled=false;
			}
			if(after.Tables["table"].Rows.Count==1)
			{
				AfterHyperLink.Enabled=true;
				AfterHyperLink.NavigateUrl = "MessageBoardDetail.aspx?pkId="+after.Tables["table"].Rows[0]["pkId"].ToString();
			}
			else
			{
				AfterHyperLink.Enabled=false;
			}
			// This runs last, so for managers it overrides every earlier ReplyButton setting,
			// including the hide done in name/password mode. Non-managers also lose the sex,
			// contact, email and homepage rows.
			if(IsManage)
			{
				ReplyButton.Visible=true;

			}
			else
			{
				ReplyButton.Visible=false;
				mSex.Visible=false;
				contact.Visible=false;
				email.Visible=false;
				homepage.Visible=false;
			}

		}
		
		/// <summary>
		/// 格式化字符串格式
		/// </summary>
		/// <param name="str">要格式化的字符串</param>
		/// <returns>格式化后的字符串</returns>
		private string FormatString(string str)
		{
			// Spaces and angle brackets are escaped before "\r" becomes "<br>", so the inserted
			// tag is not escaped itself. Example: "a <b>\r\n" becomes "a&nbsp;&lt;b&gt;<br>\n",
			// and "\n" is left as it is.
			str=str.Replace(" ","&nbsp;");
			str=str.Replace("<","&lt;");
			str=str.Replace(">","&gt;");
			str=str.Replace("\r","<br>");
			return str;
		}

		/// <summary>
		/// 回复人属性
		/// </summary>
		/// <param name="userId">人编号</param>
		/// <returns>返回人</returns>
		protected string ReplyUserName(string userId)
		{
			// Any failure, such as a non-numeric id or a query error, gives an empty string
			// instead of an exception.
			try
			{
				DataSet ds = (new DataAccess.GetData()).UsersByPkId(Convert.ToInt32(userId));
				if(ds.Tables["table"].Rows.Count==1)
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

		/// <summary>
		/// 回复按钮的单击事件
		/// </summary>
		/// <param name="sender">object型</param>
		/// <param name="e">System.EventArgs型</param>
		protected void ReplyButton_Click(object sender, System.EventArgs e)
		{
			// No data is reloaded here; the form shows the values init put into the textboxes,
			// which view state keeps.
			ShowPanel.Visible=false;
			AddPanel.Visible=true;
			ReplyButton.Visible=false;
			AddButton.Visible=true;
		}

		/// <summary>
		/// 添加按钮的单击事件
		/// </summary>
		/// <param name="sender">object型</param>
		/// <param name="e">System.EventArgs型</param>
		protected void AddButton_Click(object sender, System.EventArgs e)
		{
			// The row is fetched again by PkId, its reply columns are overwritten, and the whole
			// row is saved through ModifyData.MessageBoard.
			DataAccess.GetData getData = new GetData();
			DataAccess.ModifyData modifyData = new ModifyData();
			DataSet ds =new DataSet();
			
			ds= getData.MessageBoardByPkId(PkId,this.GradeId,-1);
		
			DataRow row =ds.Tables["table"].Rows[0];
			row["reContent"]= ReContentTextBox.Text;
			row["redept"]=txtRedept.Text;
			// retime is set only when it is empty, so editing a reply keeps the time of the first
			// reply.
			if(row["retime"].ToString().Trim()==string.Empty)
			{
				row["retime"]=DateTime.Now;
			}
			// userId becomes the current user, so ReplyUserName later shows whoever saved the
			// reply last.
			row["userId"]=this.UserId ;
			// reAudit takes the inherited auditMessage. init treats "0" and "2" as not replied, so
			// this value decides whether the saved reply is displayed.
			row["reAudit"]=this.auditMessage;
  		
			modifyData.MessageBoard(row);

            // The notice goes to the email stored on the entry, through the inherited sendMail.
            if(IsEmail.Checked)//向留言者发邮件
			{
				string to=row["email"].ToString();
				string subject=Common.Config.siteName+"管理员已经回复您的留言！";
				string content="亲爱的“"+row["author"].ToString()+"”：您在"+Common.Config.siteName+"上的留言信息已经回复，请登录查看。";
				sendMail(to,subject,content);
			}
			
			// This reloads the window that opened this page, so it picks up the new reply.
			Response.Write("<script>window.opener.location.reload();</script>");	        
			          
			// init re-renders from the database, returns the panels to display mode and counts
			// another click.
			init();
		}


		/// <summary>
		/// 添加点击率
		/// </summary>
		/// <param name="row">添加点击率的数据行</param>
		private void AddClick(DataRow row)
		{
			//增加点击率
			try
			{
				// The click count goes up by one and the whole row is written back. The empty
				// catch means a non-numeric count or a failed save never stops the page.
				row["click"]=Convert.ToInt32(row["click"].ToString())+1;
				(new ModifyData()).MessageBoard(row);
			}
			catch
			{}
		}

		/// <summary>
		/// 该用户是否是管理者属性
		/// </summary>
		private bool IsManage
		{
			get
			{
				// True when any ModuleAssign row links the current UserId to this entry's
				// BigClassId. Nothing is cached, so every read queries again.
				DataAccess.GetData getData = new GetData();
				DataSet ds =new DataSet();			
				ds= getData.ModuleAssignByUsersIdAndBigClassId(UserId,BigClassId);
				if(ds.Tables["table"].Rows.Count==0)
				{
					return false;
				}
				else
				{
					return true;
				}
			}
		}

		/// <summary>
		/// 大类编号
		/// </summary>
		private int BigClassId
		{
			get
			{
				// The entry is queried again by PkId; an empty result or a value that does not
				// parse gives 0.
				DataSet ds = new DataAccess.GetData().MessageBoardByPkId(PkId,this.GradeId,-1);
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
		
		/// <summary>
		/// 编号
		/// </summary>
		private int PkId
		{
			get 
			{
				try
				{
					// Same positional rule as introduce.pkId: the first query value, or 0 on any
					// failure.
					return Convert.ToInt32( Request.QueryString[0].ToString());
				}
				catch
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// 查询指定留言字符串的属性
		/// </summary>
		private string SearchName
		{
			get 
			{
				try
				{
					// Shares position 0 with PkId; the name/password mode is told apart only by
					// the query count in init.
					return  Request.QueryString[0].ToString();
				}
				catch
				{
					return "";
				}
			}
		}
		
		/// <summary>
		/// 查询指定留言取查询密码的属性
		/// </summary>
		private string SearchPwd
		{
			get 
			{
				try
				{
					// Reads the second query value by position; it is empty when there is none.
					return Request.QueryString[1].ToString();
				}
				catch
				{
					return "";
				}
			}
		}

		/// <summary>
		/// 指定留言时是否回复的属性
		/// </summary>
		private bool IsShowReply
		{
			get
			{
				try
				{
					// Scans the messageBoard site parameters. The last row whose pcode equals
					// "isshowrespondflag", ignoring case, wins. A pvalue of 1 gives true and any
					// other integer gives false. When no such row exists, or anything throws (such
					// as a non-numeric pvalue), the result is true.
					DataSet ds = (new DataAccess.GetData()).GetSiteparaData("messageBoard");
                    bool flag = true;
					foreach(DataRow row in ds.Tables["table"].Rows)
					{
                        switch (row["pcode"].ToString().ToLower())
						{
                            case "isshowrespondflag":
								flag = (Convert.ToInt32(row["pvalue"].ToString())==1)?true:false;
								break;
							default:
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
		
		/// <summary>
		/// 是否是访客属性
		/// </summary>
		private bool IsViewer
		{
			get
			{
				try
				{
					// A missing session key converts to false; a value that cannot convert is
					// caught and also gives false.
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

		/// <summary>
		/// 指定留言中是否显示IP的属性
		/// </summary>
		private bool IsShowIp
		{
			get
			{
				try
				{
					// Same scan as IsShowReply but for "isshowip". Here a failure gives false,
					// while a missing row still gives true.
					DataSet ds = (new DataAccess.GetData()).GetSiteparaData("messageBoard");
					bool flag=true;
					foreach(DataRow row in ds.Tables["table"].Rows)
					{
						
						switch (row["pcode"].ToString().ToLower())
						{
                            case "isshowip":
								flag = (Convert.ToInt32(row["pvalue"].ToString())==1)?true:false;
								break;
							default:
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
