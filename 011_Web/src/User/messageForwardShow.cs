/*
 * Lists the message-board entries forwarded to the account named in the query string, lets an
 * editor open one for reply, and saves or deletes rows in bulk. On first load Page_Load checks the
 * bigClassId and authority query values. It then calls newsGridDataBind, which fetches the rows,
 * filters each text column through FilterJavaScript, binds the view to newsGrid and shortens long
 * titles. A grid command either redirects to the reply page or, for pager clicks, rebinds at the
 * chosen page; before redirecting it saves the current query in Session["backUrl"] so the reply
 * page can return here. save_Click walks the bound rows, deleting checked ones and saving the
 * drop-down values of the rest, then logs the deleted titles and reloads with the same query.
 */
namespace Web.User
{
	using System;
	using System.Data;
	using System.Configuration;
	using System.Web.Security;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
 
	public class messageForwardShow : UserPageBase
	{
		/// <summary>
		/// View over the fetched table; its rows are rewritten in place before the grid is bound to
		/// it.
		/// </summary>
		public DataView dv;
		/// <summary>
		/// Set from AppSettings["IsForward"]; it stays false when the setting is missing or not a
		/// boolean, because the parse error is swallowed.
		/// </summary>
		private bool _IsForward;

		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.HyperLink IsReply;
		protected System.Web.UI.WebControls.HyperLink NoReply;
		protected System.Web.UI.WebControls.DataGrid newsGrid;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(! IsPostBack)
			{
				// The grant token is the MD5 hash of "hasEditRightsOn" followed by bigClassId;
				// either a nonzero bigClassId or a matching authority value lets the grid bind.
				if(bigClassId != 0 || Authority == FormsAuthentication.HashPasswordForStoringInConfigFile("hasEditRightsOn"+bigClassId,"MD5"))
				{
					newsGridDataBind();
					// Keeps the userId query value in the session so replymessage can credit a
					// reply to that account when nobody is logged in.
					Session["AccountId"] = AccountID;
				}
			}
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			// InitializeComponent runs first so the ItemCommand handler is attached before the
			// base class raises control events.
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.newsGrid.ItemCommand    += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.newsGrid_ItemCommand);

		}
		#endregion

		private void newsGridDataBind()
		{
			// IsReply links back to this exact URL, while NoReply carries the same query over to
			// messageForwardShowReply.aspx.
			IsReply.NavigateUrl = Request.Url.ToString();
			NoReply.NavigateUrl = "messageForwardShowReply.aspx?"+Request.QueryString;
			try
			{
				this.IsForward= Boolean.Parse(System.Configuration.ConfigurationSettings.AppSettings["IsForward"].ToString());
			}
			catch
			{
			}

			DataSet ds = new DataSet();
			DataSet gds = new DataSet();
			DataAccess.GetData gd = new DataAccess.GetData();
			DataAccess.GetData csgd=new DataAccess.GetData();
			// Rows are fetched for AccountName within the current GradeId and backGateId only when
			// the authority token matches.
			if(Authority == FormsAuthentication.HashPasswordForStoringInConfigFile("hasEditRightsOn"+bigClassId,"MD5"))
			{
				ds = gd.MessageBoardByBigClassIdAndForwardUser(GradeId,backGateId,bigClassId,1,10000000,AccountName,2);
			}
			
			this.dv=ds.Tables["table"].DefaultView;			  
			foreach(DataRowView drvi in this.dv) 
			{	 
				// Each text column is replaced in the view by its FilterJavaScript result, so the
				// grid shows only the filtered text.
				drvi["title"] = FilterJavaScript(drvi["title"].ToString());
				drvi["author"] = FilterJavaScript(drvi["author"].ToString());
				drvi["tel"] = FilterJavaScript(drvi["tel"].ToString());
				drvi["homePage"] = FilterJavaScript(drvi["homePage"].ToString());
				drvi["content"] = FilterJavaScript(drvi["content"].ToString());
                drvi["reContent"] = FilterJavaScript(drvi["reContent"].ToString());
				// reContent is reduced to a flag, so the reply text itself never reaches the grid:
				// 否 (no) when it is empty after filtering, 是 (yes) otherwise.
				if(drvi["reContent"].ToString()=="")
				{
					drvi["reContent"]="否";
				}
				else
				{
					drvi["reContent"]="是";
				}
				drvi["userName"] = FilterJavaScript(drvi["userName"].ToString());
			}
			this.newsGrid.DataSource =this.dv;
			this.newsGrid.DataBind();
			// The full title is kept as the tooltip, and titles over 20 characters are cut to 19
			// plus "..."; a 25-character title shows as 22 characters.
			foreach(DataGridItem  item in this.newsGrid.Items   ) 
			{
				((HyperLink)item.FindControl("intactTitle")).ToolTip=((HyperLink)item.FindControl("intactTitle")).Text;			
				if (((HyperLink)item.FindControl("intactTitle")).Text.Length>20)
				{
					((HyperLink)item.FindControl("intactTitle")).Text=((HyperLink)item.FindControl("intactTitle")).Text.Substring(0,19)+"...";
				}
			}
		}


		private void newsGrid_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			int pkId = 0;

			// Cell 0 of a data item holds the row's primary key; pager items carry no key.
			if(e.Item.ItemType != ListItemType.Pager)
			{
				pkId = Convert.ToInt32(e.Item.Cells[0].Text);
				string commandName = e.CommandName;
				string url;

				switch(commandName)
				{
					case "reply":
						// Saved so that replymessage can redirect back to this page with the same
						// query.
						Session["backUrl"] = Request.QueryString.ToString();
						// The reply URL carries bigClassId, menuId, pkId and the current authority
						// value; the computed token is appended again when it matches.
						url = PathPrefix+"Customize/torsanex/replymessage.aspx?bigClassId="+this.bigClassId+"&menuId="+this.menuId+"&pkId="+pkId + "&authority=" + Authority;
						if(Authority == FormsAuthentication.HashPasswordForStoringInConfigFile("hasEditRightsOn"+bigClassId,"MD5"))
						{
							url = url + "&authority=" + FormsAuthentication.HashPasswordForStoringInConfigFile("hasEditRightsOn"+bigClassId,"MD5");
						}
						// Marks the session as editing before the redirect to the reply page.
						Session["edit"] = true;
						break;
					default:
						// Any command other than "reply" redirects to an empty URL.
						url = "";
						break;
				}
				Response.Redirect(url);
			}
			else
			{
				// The pager link text is the 1-based page number, so "3" sets CurrentPageIndex to
				// 2 before rebinding.
				newsGrid.CurrentPageIndex=Convert.ToInt32(((LinkButton)e.CommandSource).Text.ToString())-1;
				newsGridDataBind();	
			}
		}
		
		private void newsGrid_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
		}
		
		// 完成
		protected void save_Click(object sender, System.EventArgs e)
		{
			int advId;
			int isSecrecy;
			int pass;
			int grade;
			int top;
			int gate;
			string strText = "";
			bool tempCheck;   // 说明
            string Title;
			foreach(DataGridItem item  in newsGrid.Items)
			{
				tempCheck = ((CheckBox)item.FindControl("del")).Checked;
                advId =Convert.ToInt32(item.Cells[0].Text);
				Title=((HyperLink)item.FindControl("intactTitle")).Text;
				// Unchecked rows are saved with their five drop-down values; checked rows are
				// deleted, and each deleted title is appended to the log text after a "<br>".
				if(!tempCheck)
				{
					pass = Convert.ToInt32(((DropDownList)item.FindControl("pass")).SelectedItem.Value);
					isSecrecy = Convert.ToInt32(((DropDownList)item.FindControl("isSecrecy")).SelectedItem.Value);
					grade = Convert.ToInt32(((DropDownList)item.FindControl("gradeDrop")).SelectedItem.Value);
					top = Convert.ToInt32(((DropDownList)item.FindControl("isTop")).SelectedItem.Value);
					gate = Convert.ToInt32(((DropDownList)item.FindControl("gate")).SelectedItem.Value);
					saveRow(advId,isSecrecy,pass,grade,top,gate);
				}
				else
				{
					delRow(advId);
					strText = strText+"<br>"+Title;
				}
			}
			// One log entry covers the whole save; strText is empty when nothing was deleted.
			SetOperationLog("留言本管理：保存删除","操作成功","保存删除："+strText,1);

			// Redirecting with the same query makes the next request a first load, so Page_Load
			// rebinds the grid from fresh data.
			string urlString="messageForwardShow.aspx?"+Request.QueryString;
			Response.Redirect(urlString);
		}

		// 保存修改
		private void saveRow(int pkId,int isSecrecy,int pass,int grade,int isTop,int gate)
		{
			DataAccess.GetData gd = new DataAccess.GetData();
			DataSet dataSet = new DataSet();					// 数据集
			// The stored row is re-read by key, its five editable columns are overwritten, and it
			// is handed to ModifyData.MessageBoard.
			dataSet = gd.MessageBoardByPkId(pkId, GradeId,backGateId);
			DataRow dataRow = dataSet.Tables["table"].Rows[0];
			dataRow["isSecrecy"] = isSecrecy;
			dataRow["checked"] = pass;
			dataRow["gradeId"] = grade;
			dataRow["isTop"] = isTop;
			dataRow["gate"] = gate;
			
			DataAccess.ModifyData md = new DataAccess.ModifyData();
			md.MessageBoard(dataRow);
		}

		// 删除
		private void delRow(int pkId)
		{
			DataAccess.GetData gd = new DataAccess.GetData();
			DataSet dataSet = new DataSet();			// 返回数据集
			dataSet = gd.MessageBoardByPkId(pkId, GradeId, GateId);
			DataRow dataRow = dataSet.Tables["table"].Rows[0];
            // The content is read before the row is deleted, so DelRubbishFiles still receives it
            // after the row is gone.
            string contentString= dataRow["content"].ToString();
			DataAccess.DeleteData dd = new DataAccess.DeleteData();
            dd.MessageBoard(pkId);
            Common.DelRubbishFile.delRubbishFiles(contentString);
		}

		#region 属性

		// 栏目细类索引
		protected int bigClassId
		{	
			get
			{
				// The first query value is taken by position, whatever its key, and only when the
				// query has 2, 3 or 5 entries; "?bigClassId=7&menuId=3" gives 7, and any other
				// count gives 0.
				if(Request.QueryString.Count == 2 || Request.QueryString.Count == 3 || Request.QueryString.Count == 5)
				{
					return Convert.ToInt32(Request.QueryString[0]);
				}
				return 0;
			}
		}

		// 当前传递此页面的URL
		private string currentUrl
		{
			get
			{
				// Link to manageMessageBoard.aspx carrying the same bigClassId and menuId.
				return PathPrefix+"user/manageMessageBoard.aspx?bigClassId="+bigClassId+"&menuId="+menuId;
			}
		}

		public bool IsForward
		{
			get
			{
				return _IsForward;
			}
			set
			{
				_IsForward = value;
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
					// A missing key makes ToString throw on null, which is caught and turned into
					// an empty string.
					return Request.QueryString["authority"].ToString();
				}
				catch
				{
					return "";
				}
			}
		}

		/// <summary>
		/// 留言者姓名
		/// </summary>
		public string AccountName
		{
			get
			{
				try
				{
					return Request.QueryString["accountName"].ToString();
				}
				catch
				{
					return "";
				}
			}
		}

		/// <summary>
		/// 留言者编号
		/// </summary>
		public int AccountID
		{
			get
			{
				try
				{
					// A userId that is missing or not numeric gives 0.
					return Convert.ToInt32(Request.QueryString["userId"].ToString());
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
