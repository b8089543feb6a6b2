/*
 * Lists the current user's news items for a date range, page by page, and lets the user change
 * their status, move them to another menu, edit or delete them. Filters travel in the query
 * string: Search_Click filters the inputs and redirects, and on the next GET the properties at the
 * end read them back for newsGridDataBind, which passes a condition from GenSearchStr to
 * GetData.SearchAllNewsByUserId. Each bound row's dropdowns and links follow the purview data of
 * its menu, and the postback handlers read the same grid items again, then redirect back to
 * infoSearch.aspx.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Web.UI.HtmlControls;

using DataAccess;
using Common ;
namespace Web.User
{
	/// <summary>
	/// infoSearch 的摘要说明。
	/// </summary>
	public class infoSearch : UserPageBase
	{
        protected string[] pageUrl;
		/// <summary>
		/// Holds the grade rows whose pkId is at most the user's GradeId; refilled on each bind.
		/// </summary>
		public DataView dv;//应用程序窗口
		/// <summary>
		/// Set by reference from SearchAllNewsByUserId; zero shows the isnull notice, and the value
		/// also feeds the pager.
		/// </summary>
		private int recordCount;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.DropDownList DDLpass;
		protected System.Web.UI.WebControls.TextBox txtbegin;
		protected System.Web.UI.WebControls.TextBox txtend;
		protected System.Web.UI.WebControls.DropDownList SearchTypeSelectBox;
		protected System.Web.UI.WebControls.TextBox SearchStrTextBox;
		protected System.Web.UI.WebControls.Button Search;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.HiddenField MoveTargetBigClassID;
		protected System.Web.UI.WebControls.HiddenField MoveTargetMenuID;
		protected System.Web.UI.WebControls.HiddenField MoveObjectId;
		protected System.Web.UI.WebControls.Button btnMoveSave;
		protected System.Web.UI.WebControls.HiddenField hfidstr;
		protected System.Web.UI.WebControls.HiddenField hftitlestr;
		protected System.Web.UI.WebControls.DataGrid newsGrid;
		protected System.Web.UI.HtmlControls.HtmlGenericControl isnull;
		protected System.Web.UI.WebControls.Label showPage;

		protected void Page_Load(object sender, System.EventArgs e)
		{
            ret = Request.Url.ToString();
            DelRubbishFile.delRubbishFiles();
			// Binding only on the first GET keeps postbacks from rebinding the grid, so the
			// handlers below see the dropdown choices the user made.
			if (!IsPostBack)
			{
                // A UserId of zero is sent to manageMain.aspx?count=0 instead of seeing the list.
                if (UserId != 0)
				{
					
					newsGridDataBind(currentPageIndex, beginTime,endTime);
                    TurnOverPageByManage(currentPageIndex, recordCount, pageSize, currentUrl, showPage);
				}
				else
				{
					Response.Redirect("manageMain.aspx?count=0");
				}
			}
		}
		//返回行政区划ID列表
		private System.String GetManageAllString()
		{
			// Builds a SQL condition over the audit list: menus with ManageAll 0 that are not
			// contribute classes match only the user's own items, and all others match by menu id.
			// With menu 5 of the first kind, menus 7 and 9 of the second and UserId 3, tmpWhere
			// trims to "or (n.menuId=5 and n.usersId=3)", the leading or is removed, ids becomes
			// "7,9", and the result is "( (n.menuId=5 and n.usersId=3) or (n.menuId in (7,9)))".
			// An empty list gives "1<>1", which matches no row.
			System.String strr=string.Empty;
			String tmpWhere=string.Empty;
			String ids=string.Empty;
			for(int i=0;i<PurviewSet.AuditList.Count;i++)
			{
				PurviewData pd = PurviewSet.AuditList[i] ;
				if( pd.ManageAll==0 && !PurviewSet.IsContributeClass(pd.MenuId) )
					tmpWhere =tmpWhere +" or (n.menuId="+pd.MenuId+" and n.usersId="+UserId+") ";
				else
					ids = ids +","+pd.MenuId;
			}
			tmpWhere = tmpWhere.Trim();
			if(tmpWhere.StartsWith("or"))
				tmpWhere=tmpWhere.Remove(0,2);
			if( ids.StartsWith(",") )
				ids = ids.Remove(0,1);
			
			if( string.IsNullOrEmpty(tmpWhere) )
			{
				if( string.IsNullOrEmpty(ids) )
					strr = "1<>1";
				else
					strr = "n.menuId in ("+ids+")";
			}
			else
			{
				if( string.IsNullOrEmpty(ids) )
					strr = "("+tmpWhere+")";
				else
					strr = "("+tmpWhere+" or (n.menuId in ("+ids+")))";
			}

			return strr;
		}
		
		/// <summary>
		/// Read from the query string on every access; a missing or non-numeric pageSize throws
		/// inside the try and yields 10.
		/// </summary>
		protected int pageSize
		{
			get
			{
				try
				{
					return Convert.ToInt32(Request.QueryString["pageSize"].ToString());
				}
				catch
				{
					return 10;
				}
			}
		}

		#region Web 窗体设计器生成的代码
		/// <summary>
		/// InitializeComponent hooks newsGrid's ItemCommand before base.OnInit runs, so the handler
		/// is in place when postback events fire.
		/// </summary>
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
			this.newsGrid.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.newsGrid_ItemCommand);
		
		}
        

		#endregion
        
        /// <summary>
        /// 绑定新闻列表
        /// </summary>
        /// <param name="currentPage">当前页面数</param>
        /// <param name="begintime">起始时间</param>
        /// <param name="endtime">结束时间</param>

        private void newsGridDataBind(int currentPage, string begintime,string endtime)
		{
			// An empty begin date falls back to 30 days before today, and the text box always
			// shows the begin date actually used.
			if(begintime=="")
			{
				begintime = DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd");				
			}
			txtbegin.Text=begintime;
			// The end box shows the chosen day, but the query uses the next day because
			// GenSearchStr compares updatetime with a strict "<". An end day D becomes D+1, so
			// items updated at any time on D are included. A given endtime must parse here.
			if(endtime=="")
			{
				endtime=DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
				txtend.Text=DateTime.Now.ToString("yyyy-MM-dd");
			}
			else
			{
				txtend.Text=endtime;
				DateTime tt=Convert.ToDateTime(endtime);
				endtime=tt.AddDays(1).ToString("yyyy-MM-dd");
			}
			
			DataSet ds=new DataSet();
			DataSet dstable=new DataSet();
			GetData getData=new GetData();
			GetData getagData=new GetData();
			dstable=getagData.Grade();
			dv=new DataView();
			dv.Table=dstable.Tables["table"];
			// Keeps only grades at or below the user's own GradeId; GradeId 2 leaves the rows with
			// pkId 1 and 2.
			dv.RowFilter="pkId<="+GradeId;			
			// recordCount is filled by reference, and the last argument is the condition built
			// from the current filters.
			ds=getData.SearchAllNewsByUserId(GradeId,backGateId ,"",currentPage,pageSize,UserId,ref recordCount,GenSearchStr(begintime,endtime,SearchType,SearchStr,newsPass));
			newsGrid.DataSource=ds;
			newsGrid.DataBind();
			if(recordCount==0)
			{
				isnull.Visible=true;
			}
			else
			{
				isnull.Visible=false;
				// Cells are read by position and must match the grid's column order: 1 is pkId, 13
				// the grade, 14 a flag that shows IsListTitle when non-zero, 16 the page code, 17
				// bigClassId, 18 menuId, and 19 a flag that shows the CC label when "1".
				foreach(DataGridItem item in newsGrid.Items)
				{

					dropDown((DropDownList)item.FindControl("gradeDrop"),item.Cells[13].Text.Trim());	//设置密级


					if(Convert.ToInt32(item.Cells [14].Text.Trim())==0)
					{
					}
					else
					{
						Label l=(Label)item.FindControl("IsListTitle");
						l.Visible=true;
					}
					
					((HyperLink)item.FindControl("intactTitle")).ToolTip=((HyperLink)item.FindControl("intactTitle")).Text;
					// Titles longer than 20 characters are cut to the first 19 plus "...", so 25
					// characters display as 22. The tooltip set just before keeps the full text.
					if(((HyperLink)item.FindControl("intactTitle")).Text.Length>20)
					{
						((HyperLink)item.FindControl("intactTitle")).Text=((HyperLink)item.FindControl("intactTitle")).Text.Substring(0,19)+"...";
					}
                    DropDownList pass = (DropDownList)item.FindControl("pass");
                    DropDownList isTop=(DropDownList)item.FindControl("isTop");
                    DropDownList isRecommand = (DropDownList)item.FindControl("isRecommand");
                    LinkButton edit = (LinkButton)item.FindControl("edit");//编辑
                    LinkButton del = (LinkButton)item.FindControl("del");//删除
                    LinkButton lbmove = (LinkButton)item.FindControl("lbmove");  // 移动
                    PurviewData md_pd = GetMenuPurviewData(Convert.ToInt32(item.Cells[18].Text.Trim()));
                    // With no purview entry for the row's menu, the first menu of its big class is
                    // used instead; that lookup needs at least one row.
                    if (md_pd == null)
                    {
                        DataSet _ds = new GetData().MenuByBigClassId(Convert.ToInt32(item.Cells[17].Text.Trim()));
                        int menuId = Convert.ToInt32(_ds.Tables[0].Rows[0]["pkId"]);
                        md_pd = GetMenuPurviewData(menuId);
                    }
                    // The purview data resolved above goes to every initializer, so the row's
                    // dropdowns and links all follow the same menu.
                    IC.InitStateDropDownList(pass,Convert.ToInt32(pass.SelectedValue),1,md_pd);
                    IC.InitStateDropDownList(isTop, Convert.ToInt32(isTop.SelectedValue),3, md_pd);
                    IC.InitStateDropDownList(isRecommand, Convert.ToInt32(isRecommand.SelectedValue) , 2, md_pd);
                    IC.InitEditLinkButton(edit, md_pd);
                    IC.InitDelLinkButton(del, md_pd);
                    confirm(del, "注意！您确定要删除此信息吗？");
                    IC.InitMoveLinkButton(lbmove, md_pd);
                    // The move link gets the client handler MoveSave(menuId, pkId) only when
                    // CanDelete holds; returning false keeps the click from posting back.
                    if (md_pd.CanDelete)
                    {
                        lbmove.Attributes["onclick"] = "javascript:MoveSave(" + item.Cells[18].Text + "," + item.Cells[1].Text + ");return false;";
                    }
                    // A "1" in cell 19 shows the CC label and adds a second confirmation to the
                    // edit link.
                    if (item.Cells[19].Text.Trim() == "1")
                    {
                        Label lbcc = (Label)item.FindControl("CC");
                        lbcc.Visible = true;
                        confirm(edit, "这条是抄送信息，源信息修改将会更新此条抄送信息！是否继续编辑？");
                    }
				}
			}

			
			//显示当前查询条件
			SearchStrTextBox.Text = HttpUtility.UrlDecode(SearchStr);
			SearchTypeSelectBox.SelectedValue = SearchType;
			DDLpass.SelectedValue=newsPass;

		}
        /// <summary>
        /// 保存(通过、推荐、置顶)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		protected void save_Click(object sender, System.EventArgs e)
		{
			int pkId,isRecommand,pass,grade,isTop,gataId;
			string resultStr="";
			
			// hfidstr holds a comma-separated id list. Outer commas are trimmed, so ",12,15,"
			// becomes "12,15", and an empty list does nothing.
			string idstr = hfidstr.Value;
			string titlestr = hftitlestr.Value;
			idstr=idstr.Trim(',');
			if(idstr == string.Empty)
				return ;

			string[] a=idstr.Split(',');
			
			foreach(string id in a)
			{
				// Each id is matched only against rows on the current page, taking the dropdown
				// values from the grid; an id not shown there is skipped.
				foreach(DataGridItem item in newsGrid.Items)
				{
					pkId =  Convert.ToInt32(item.Cells[1].Text);
					if(pkId==Convert.ToInt32(id))
					{
						string title=((HyperLink)item.FindControl("intactTitle")).Text;
						
						pass = Convert.ToInt32(((DropDownList)item.FindControl("pass")).SelectedItem.Value);
						isRecommand = Convert.ToInt32(((DropDownList)item.FindControl("isRecommand")).SelectedItem.Value);
						grade = Convert.ToInt32(((DropDownList)item.FindControl("gradeDrop")).SelectedItem.Value);
						isTop = Convert.ToInt32(((DropDownList)item.FindControl("isTop")).SelectedItem.Value);
						gataId = Convert.ToInt32(((DropDownList)item.FindControl("gate")).SelectedItem.Value);
						saveRow(pkId,isRecommand,pass,grade,isTop,gataId);
						// Titles come from the grid, so a long one is logged in its shortened
						// form.
						resultStr=resultStr+"，"+title;
					}
				}
			}
			SetOperationLog("最近发布管理：保存操作","操作成功","保存新闻："+resultStr);
			
			string str="infoSearch.aspx";
			// Redirecting to the bare page drops the query string, so filters and page number
			// return to their defaults.
			Response.Redirect(str);
		}
		protected void MoveSaveButton_Click(object sender, System.EventArgs e)
		{
			int BigClassID = 0 ;
			int MenuID = 0 ;
			int ObjectID = 0 ;
			// All three hidden fields must parse as integers; otherwise only an alert is shown.
			bool blBigClassID = int.TryParse(MoveTargetBigClassID.Value.Trim(),out BigClassID) ;
			bool blMenuID = int.TryParse(MoveTargetMenuID.Value.Trim(),out MenuID) ;
			bool blObjectID = int.TryParse(MoveObjectId.Value.Trim(),out ObjectID) ;
			if( ! blBigClassID  || ! blMenuID  || ! blObjectID  )
				alert("对不起,您没有选择正确的目标栏目!");			
			else
			{
                // The source item's rights come from its menu, falling back to the first menu of
                // its big class, as in newsGridDataBind.
                DataRow srcRow = new GetData().NewsByPkId(ObjectID, GradeId, backGateId).Tables["table"].Rows[0];
                PurviewData src_pd = GetMenuPurviewData(Convert.ToInt32(srcRow["menuId"]));
                if (src_pd == null)
                {
                    DataSet _ds = new GetData().MenuByBigClassId(Convert.ToInt32(srcRow["bigClassId"]));
                    src_pd = GetMenuPurviewData(Convert.ToInt32(_ds.Tables[0].Rows[0]["pkId"]));
                }
                // A move needs delete rights on the source and any purview entry at all for the
                // target menu.
                if (src_pd == null || !src_pd.CanDelete || GetMenuPurviewData(MenuID) == null)
                {
                    alert("对不起,您没有权限移动此信息!");
                    return;
                }
                string resultStr = "";//操作结果
				saveRow(ObjectID,BigClassID,MenuID,ref resultStr);
				if( resultStr != "" )
					SetOperationLog("待审信息移动：移动操作","操作成功","移动操作："+resultStr);					
				string str="infoSearch.aspx";
				Response.Redirect(str);
			}
		}
		
		private void saveRow(int pkId,int bci,int mi,ref string str)   
		{
            
			// Reloads the full row, changes only bigClassId and menuId, and writes it back through
			// ModifyData.news. The title is appended to str after a full-width comma.
			GetData getData=new GetData();
			DataSet ds=new DataSet();
			ds=getData.NewsByPkId(pkId,GradeId,backGateId);
			
			DataRow dr = ds.Tables["table"].Rows[0];
			dr["bigClassId"] = bci ;
			dr["menuId"] = mi;
			ModifyData md=new ModifyData();
			md.news(dr);
			
			str = str +"，"+ dr["intactTitle"].ToString();
		}
        private void saveRow(int pkId, int isRecommand, int pass, int grade, int isTop, int gate)
		{
		
			// Same load, change and write steps as the move overload, here for passed,
			// isRecommand, GradeId, isTop and gate; the two overloads are told apart by their
			// parameter lists.
			GetData getData=new GetData();
			DataSet ds=new DataSet();
            ds = getData.NewsByPkId(pkId, GradeId, backGateId);
			
			DataRow dr = ds.Tables["table"].Rows[0];
			dr["isRecommand"]=isRecommand;
			dr["passed"]=pass;
			dr["GradeId"]=grade;
			dr["isTop"]=isTop;
			dr["gate"]=gate;
		
			ModifyData md=new ModifyData();
			md.news(dr);
		}
		//删除
        private void delRow(int pkId)
		{
            

			GetData getData=new GetData();
			DataSet ds=new DataSet();
            ds = getData.NewsByPkId(pkId, GradeId, backGateId);
			
			DataRow dr = ds.Tables["table"].Rows[0];

			// The content is read before the record is deleted, because delRubbishFiles still
			// needs it afterwards.
			string content=dr["content"].ToString();
		
			DeleteData d=new DeleteData();
			d.News(pkId);
			
			Common.DelRubbishFile.delRubbishFiles(content);
		}
		//下面是超链接进行操作
		private void newsGrid_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
            
            // Row values come from fixed cell positions: pkId, page code, bigClassId and menuId.
            int id = Convert.ToInt32(e.Item.Cells[1].Text);
            string page = e.Item.Cells[16].Text;
            string bigclassId = e.Item.Cells[17].Text;
            string menuId = e.Item.Cells[18].Text;
            string jumppage = "#";
			switch(e.CommandName)
			{
				case "edit":
					// The lower-cased, trimmed page code picks the editor. "PicNews" becomes
					// "picnews" and goes to addpicnews.aspx with bigClassId, menuId, code=picnews
					// and pkId; an unknown code leaves jumppage as "#".
					switch (page.ToLower().Trim())
					{
						case "news":
						case "news1":
						case "bignews":
						case "scrollupnews":
						case "discuss":
                            jumppage = "addNews.aspx?bigClassId=" + bigclassId + "&menuId=" + menuId + "&code=" + page.ToLower().Trim() + "&pkId=" + id;
							break;
						case "medianews":
						case "picnews":
						case "scrollpicnews":
						case "scrollflashnews":                        
						case "scrollflashnews1":
                        case "picnews1":
                        case "picnews2":
                            jumppage = "addpicnews.aspx?bigClassId=" + bigclassId + "&menuId=" + menuId + "&code=" + page.ToLower().Trim() + "&pkId=" + id;
							break;
						case "board":
                            jumppage = "addboard.aspx?bigClassId=" + bigclassId + "&menuId=" + menuId + "&pkId=" + id;
							break;
                        case "infosearch1":
                            jumppage = "addInfoSearch.aspx?bigClassId=" + bigclassId + "&menuId=" + menuId + "&pkId=" + id;
                            break;
						default:
							break;
					}
                    edit = true;
					break;
				// Deletes, logs, then reloads the page without its filters.
				case "del":
					delRow(id);
					SetOperationLog("最近发布管理：删除新闻","操作成功","删除新闻ID："+id);
                    jumppage = "infoSearch.aspx";
					break;
				default:
					jumppage = "";
					break;
			}
			Response.Redirect(jumppage);
		}
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		protected void Search_Click(object sender, System.EventArgs e)
		{
			string searchType = SearchTypeSelectBox.SelectedValue;
			string searchStr = SearchStrTextBox.Text.Trim();
            string pass=DDLpass.SelectedValue;			
			// Each value is HTML-encoded, then run through both DataSecurity filters before it
			// goes into the query string.
			searchStr = HttpUtility.HtmlEncode(searchStr);
			searchStr = Common.DataSecurity.FilterBadChar(searchStr);
			searchStr = Common.DataSecurity.FilterSqlKeyword(searchStr);

			searchType = HttpUtility.HtmlEncode(searchType);
			searchType = Common.DataSecurity.FilterBadChar(searchType);
			searchType = Common.DataSecurity.FilterSqlKeyword(searchType);
			
			pass = HttpUtility.HtmlEncode(pass);
			pass = Common.DataSecurity.FilterBadChar(pass);
			pass = Common.DataSecurity.FilterSqlKeyword(pass);
                    
			// An empty date box ends the click without a redirect.
			if(txtbegin.Text.Trim()=="")
			{
				return;
			}
			if(txtend.Text.Trim()=="")
			{
				return;
			}
			string begintime;
			string endtime;
			DateTime dt;
			// Unparseable dates fall back to 30 days ago and to today.
			if (DateTime.TryParse(txtbegin.Text,out dt))
				begintime=txtbegin.Text;
			else
				begintime=DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd");
			if (DateTime.TryParse(txtend.Text,out dt))
				endtime=txtend.Text;
			else
				endtime=DateTime.Now.ToString("yyyy-MM-dd");
			// The redirect makes a GET, so Page_Load binds the grid from these parameters through
			// the properties below.
			Response.Redirect("infoSearch.aspx?begintime="+begintime+"&endtime="+endtime+"&newspass="+pass+"&searchType="+searchType+"&searchStr="+searchStr);
		}
        /// <summary>
        /// 生成查询条件
        /// </summary>
        /// <param name="begintime">起始日期</param>
        /// <param name="endtime">结束日期</param>
        /// <param name="searchType"></param>
        /// <param name="searchStr"></param>
        /// <param name="passed">信息状态</param>
        /// <returns>查询语句</returns>
        private String GenSearchStr(string begintime, string endtime, string searchType, string searchStr, string passed)
		{
			String strr="";
			DateTime beginDate;
			// Bad dates fall back to 30 days ago and tomorrow, both at midnight. Each date is
			// written as "yyyy-MM-dd HH:mm:ss", so a begin day B gives n.updatetime >'B 00:00:00'.
			if(!DateTime.TryParse(begintime, out beginDate))
				beginDate = DateTime.Now.AddDays(-30).Date;
			begintime = beginDate.ToString("yyyy-MM-dd HH:mm:ss");
			DateTime endDate;
			if(!DateTime.TryParse(endtime, out endDate))
				endDate = DateTime.Now.AddDays(1).Date;
			endtime = endDate.ToString("yyyy-MM-dd HH:mm:ss");
			// Every branch starts with " and " so the result can be appended to an existing
			// condition. With passed "1" and no keyword it reads " and n.passed=1 and n.updatetime
			// >'...' and n.updatetime <'...' ".
			if(searchStr.Trim().Length==0 )
			{
				if(passed.Trim().Length==0)
				{
					strr=" and n.updatetime >'"+begintime+"' and n.updatetime <'"+endtime+"' ";
				}
				else
				{
					passed = HttpUtility.HtmlEncode(passed);
					passed = Common.DataSecurity.FilterBadChar(passed);
					passed = Common.DataSecurity.FilterSqlKeyword(passed);
					
					strr=" and n.passed="+Convert.ToInt32(passed.Trim())+" and n.updatetime >'"+begintime+"' and n.updatetime <'"+endtime+"' ";
				}
			}
			else
			{
				// searchStr arrives URL-encoded from the SearchStr property and is decoded before
				// filtering.
				searchStr = HttpUtility.UrlDecode(searchStr);
				searchStr = HttpUtility.HtmlEncode(searchStr);
				searchStr = Common.DataSecurity.FilterBadChar(searchStr);
				searchStr = Common.DataSecurity.FilterSqlKeyword(searchStr);
				searchType = HttpUtility.HtmlEncode(searchType);
				searchType = Common.DataSecurity.FilterBadChar(searchType);
				searchType = Common.DataSecurity.FilterSqlKeyword(searchType);
				// The column name comes from the dropdown's own items. A searchType matching none
				// of them drops the keyword condition, and single quotes in the keyword are
				// doubled.
				string searchColumn = GetSearchColumn(searchType);
				string keywordCondition = searchColumn == null ? "" : " and "+searchColumn+" like '%"+searchStr.Replace("'", "''")+"%'";
				
				if(passed.Trim().Length==0)
				{
					strr=" and n.updatetime >'"+begintime+"' and n.updatetime <'"+endtime+"'"+keywordCondition;
				}
				else
				{
					passed = HttpUtility.HtmlEncode(passed);
					passed = Common.DataSecurity.FilterBadChar(passed);
					passed = Common.DataSecurity.FilterSqlKeyword(passed);

					strr=" and n.passed="+Convert.ToInt32(passed.Trim())+" and n.updatetime >'"+begintime+"' and n.updatetime <'"+endtime+"'"+keywordCondition;

				}
			}
			return strr;
		}
		/// <summary>
		/// 从查询类型下拉框中取得对应的字段名
		/// </summary>
		private string GetSearchColumn(string searchType)
		{
			// Comparison ignores case because SearchType lower-cases its value, and the item's own
			// Value is returned rather than the input.
			foreach(ListItem item in SearchTypeSelectBox.Items)
			{
				if(string.Equals(item.Value, searchType, StringComparison.OrdinalIgnoreCase))
					return item.Value;
			}
			return null;
		}
		//在返回按纽时需要得到那个当前的位置，以便像刷新一样返回!


        protected int currentPageIndex
        {
            // A missing or non-numeric currentPageIndex gives 1.
            get
            {
                try
                {
                    return System.Convert.ToInt32(Request.QueryString["currentPageIndex"].ToString());
                }
                catch
                {
                    return 1;
                }
            }
        }
        /// <summary>
        /// 返回信息管理当前页url
        /// </summary>
        private string currentUrl
        {
            get
            {
                // Rebuilds the filter query string handed to TurnOverPageByManage; pageSize and
                // currentPageIndex are not part of it.
                return "infoSearch.aspx?begintime="+beginTime+"&endtime="+endTime+"&newspass="+newsPass+"&searchType="+SearchType+"&searchStr="+SearchStr;
            }
        }
        /// <summary>
        /// 查询内容类型
        /// </summary>
        private string SearchType
        {
            get
            {
                try
                {
                    // A missing searchType throws on Trim and yields an empty string; present
                    // values are trimmed and lower-cased.
                    return Request.QueryString["searchType"].Trim().ToLower();
                }
                catch
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// 查询的字符串
        /// </summary>
        private string SearchStr
        {
            get
            {
                try
                {
                    // The raw value is URL-encoded, so code that uses it decodes it first.
                    return System.Web.HttpUtility.UrlEncode(Request.QueryString["searchStr"].Trim());
                }
                catch
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// 当前查询的时间范围
        /// </summary>
        private string beginTime
        {
            get
            {
                try
                {
                    // Defaults to 30 days ago as yyyy-MM-dd when absent; a present value is passed
                    // on unparsed.
                    return Request.QueryString["begintime"].ToString();
                }
                catch
                {
                    return System.DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd");
                }
            }
        }
        /// <summary>
        /// 当前查询的时间范围
        /// </summary>
        private string endTime
        {
            get
            {
                try
                {
                    // Defaults to today when absent; newsGridDataBind then moves the query end one
                    // day later.
                    return Request.QueryString["endtime"].ToString();
                }
                catch
                {
                    return System.DateTime.Now.ToString("yyyy-MM-dd");
                }
            }
        }
        /// <summary>
        /// 信息录入和管理页(infoSearch.aspx)信息状态
        /// </summary>
        private string newsPass
        {
            get
            {
                try
                {
                    // Filtered like the other search inputs. An absent value gives an empty
                    // string, which means no status filter in GenSearchStr.
                    string newspass = System.Web.HttpUtility.HtmlEncode(Request.QueryString["newspass"].Trim());
                    newspass = Common.DataSecurity.FilterBadChar(newspass);
                    newspass = Common.DataSecurity.FilterSqlKeyword(newspass);
                    return newspass;
                }
                catch
                {
                    return "";
                }
            }
        }
	}
}
