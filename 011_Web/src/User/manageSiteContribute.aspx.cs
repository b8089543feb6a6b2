/*
 * Lists site contributions filtered by review state, one page at a time, and sends each row to
 * edit, audit or a view popup. The filter lives in session state: the drop-down handler stores it
 * and redirects, and the fresh request's first-load path binds the grid with it. newsGridDataBind
 * fills recordCount by reference before the pager uses it, and row commands read the record id
 * from the grid's first cell.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DataAccess;

namespace Web.User
{
	public class manageSiteContribute : UserPageBase
	{
		protected string[] pageUrl;
		
		public System.Data.DataView dv;

		private int recordCount;

		private bool canManage;

		protected Label lbNav;
		protected DropDownList StateDropDownList;
		protected DataGrid newsGrid;
		protected Label showPage;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			ret = Request.Url.ToString();
			// Authorization runs only when a nonzero menu id is present; canManage receives its
			// result by reference.
			if(menuId!=0)
			{
				authorizationUser(menuId,ref canManage);
			}
			Common.DelRubbishFile.delRubbishFiles();
			if (!IsPostBack)
			{	
				
				lbNav.Text="子站投稿审核";
                
				newsGridDataBind(currentPageIndex);
				TurnOverPageByManage(currentPageIndex,recordCount,pageSize,currentUrl,showPage);
			}
	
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
		/// 设计器支持所需的方法 - 不要使用代码编辑器
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    

		}
		#endregion

		private void newsGridDataBind(int currentPage)
		{
			DataSet ds=new DataSet();
			GetData gd=new GetData();
			// The drop-down is synced with the session filter before querying, so after the
			// redirect from StateDropDownList_SelectedIndexChanged the list and the control show
			// the same state.
			StateDropDownList.SelectedValue=CurrentState.ToString();
			// The query returns only the requested page and writes the total row count into
			// recordCount, which the pager call at the end of this method needs.
			ds=gd.SiteContributeByState(currentPage,pageSize,CurrentState,ref recordCount);
			DataView dv=ds.Tables[0].DefaultView;
            
			newsGrid.DataSource=dv;
			newsGrid.DataBind();

			// Cells are read by position: cell 0 holds the record id, cell 7 the review state and
			// cell 8 the big class id.
			foreach(System.Web.UI.WebControls.DataGridItem di in newsGrid.Items)
			{
				Label lb=(Label)di.FindControl("lbBCName");
				int state=Convert.ToInt32(di.Cells[7].Text);
                int BigClassId = Convert.ToInt32(di.Cells[8].Text);
                DataSet bigClassDs = new DataAccess.GetData().BigClassByPkId(BigClassId);
                // If the big class lookup returns no row, the exception is swallowed and the label
                // keeps its template text.
                try
                {
                    lb.Text = bigClassDs.Tables[0].Rows[0]["name"].ToString();
                }
                catch { }
				HyperLink hyperLink=((HyperLink)di.FindControl("intactTitle"));
				hyperLink.ToolTip=hyperLink.Text;
				// Titles over 20 characters are cut to 19 plus "...": a 25-character title shows
				// 19 characters, while a 20-character title stays whole. The tooltip keeps the
				// full text.
				if(hyperLink.Text.Length>20)
				{
					hyperLink.Text=hyperLink.Text.Substring(0,19)+"...";
				}
	
				LinkButton btnAudit=(LinkButton)di.FindControl("audit");
				LinkButton btnEdit=(LinkButton)di.FindControl("edit");
				LinkButton btnView=(LinkButton)di.FindControl("view");
				Label LabelState=(Label)di.FindControl("LabelState");
				// State 0 (unreviewed) allows audit and edit, 1 (approved) disables every button,
				// and 2 (rejected) allows only view; any other value leaves buttons and label as
				// the template set them.
				switch(state)
				{
					case 0:
						LabelState.Text="未审核";
						btnAudit.Enabled=true;
						btnEdit.Enabled=true;
						btnView.Enabled=false;
						break;
					case 1:
						LabelState.Text="审核通过";
						btnAudit.Enabled=false;
						btnEdit.Enabled=false;
						btnView.Enabled=false;
						break;
					case 2:
						LabelState.Text="审核未通过";
						btnAudit.Enabled=false;
						btnEdit.Enabled=false;
						btnView.Enabled=true;
						// The view button opens the popup on the client with the row id and
						// returns false, so it causes no postback.
						btnView.Attributes["onclick"]="javascript:openViewWin("+di.Cells[0].Text.Trim()+");return false;";
						break;
				}

			}

			TurnOverPageByManage(currentPageIndex,recordCount,pageSize,currentUrl,showPage);
		}
		
			
		protected void newsGrid_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			int pkId=Convert.ToInt32(e.Item.Cells[0].Text);
			string tempUrl="";
			switch(e.CommandName)
			{
				case "edit"://编辑
					tempUrl=PathPrefix+"User/modifySiteContribute.aspx?bigClassId=&menuId="+menuId+"&pkId="+pkId;
					Response.Redirect(tempUrl);
					break;
				case "audit"://审核
					tempUrl=PathPrefix+"User/auditSiteContribute.aspx?pkId="+pkId;
					Response.Redirect(tempUrl);
					break;
				default:
					tempUrl="";
					break;
			}
		}
    
		private string currentUrl
		{
			get
			{
				return PathPrefix+"User/manageSiteContribute.aspx?bigClassId="+this.bigClassId+"&menuId="+menuId;
			}
		}
		 /// <summary>
		/// 0：未审核,1：审核通过,2:审核未通过
		/// </summary>
		private int CurrentState
		{
			get
			{
				try
				{
					// A missing or non-numeric session value falls back to 0, the unreviewed
					// state, so a new session starts on that filter.
					return Convert.ToInt32(Session["currentSiteContributeState"].ToString());
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				Session["currentSiteContributeState"]=value;
			}

		}

		protected void StateDropDownList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			CurrentState=Convert.ToInt32(StateDropDownList.SelectedValue);
			// Redirecting instead of rebinding makes the next request a first load, which binds
			// the grid with the new state.
			Response.Redirect(currentUrl);
		}
	}
}
