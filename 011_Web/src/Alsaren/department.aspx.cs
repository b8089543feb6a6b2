/*
 * Lists departments in GridView1 and lets one text box serve both adding and renaming.
 * HiddenFieldDepId holds the id being edited ("0" when adding), and the ok button's caption, "添加"
 * or "更新", selects the mode. editRow sets both, while init and the cancel branch reset them. Grid
 * commands carry an "id&name" argument, and deletion goes through DeleteData.Department, which
 * reports its outcome through a ref string. Successful changes are logged with SetOperationLog,
 * and the grid is rebound.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataAccess;


namespace Web.Alsaren
{
	public class department : AdminPageBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm grade;
		protected System.Web.UI.WebControls.TextBox name;

		protected System.Web.UI.WebControls.HiddenField HiddenFieldDepId;
		protected System.Web.UI.WebControls.Button ok;
		protected System.Web.UI.WebControls.Button cancel;
		protected System.Web.UI.WebControls.GridView GridView1;
		
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
			
			authorizationAdmin();
			if(!IsPostBack)
			{
				// When IsEqualAdmin is 1 the ok button is disabled, so neither an add nor an
				// update can be submitted.
				if(IsEqualAdmin == 1)
				{
					ok.Enabled = false;
				}
				init();
			}
		}

		#region 初始化数据

		/// <summary>
		/// Rebinds the grid and returns the form to add mode; it is called after every save and
		/// after each successful delete.
		/// </summary>
		private void init()
		{
		
			GetData getService = new GetData();

			DataSet ds = getService.Department();

			GridView1.DataSource = ds;
			GridView1.DataBind();

			ok.Text = "添加";
			name.Text = "";
			cancel.Enabled = false;

			HiddenFieldDepId.Value = "0";

		}

		#endregion

		#region 数据绑定时多ageview进行操作

		protected void GridView1_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
		{
			if(e.Row.RowType == DataControlRowType.DataRow)
			{
				DataRowView dr = (DataRowView)e.Row.DataItem;

				// The row with pkId 1 gets no delete link; every other row gets a confirmation
				// prompt naming the department.
				if(Convert.ToInt32(dr["pkId"]) != 1)
				{
					confirm((LinkButton)e.Row.FindControl("lbdelete"),"你确定要删除“"+dr["name"].ToString()+"”吗？");
				}else
				{
					((LinkButton)e.Row.FindControl("lbdelete")).Enabled = false;
					((LinkButton)e.Row.FindControl("lbdelete")).Visible = false;
				}
			}

		}

		#endregion

		#region gridview中command发出的事件

		protected void GridView1_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
		{
			// An argument such as "5&Sales" gives depid 5 and name "Sales".
			string arg = e.CommandArgument.ToString();
			string[] args = arg.Split('&');
			int depid = Convert.ToInt32(args[0]);
			string name = args[1];

			switch(e.CommandName)
			{
				case "edit1":
					
					editRow(depid,name);
					break;
				case "del":

					delRow(depid,name);
					break;
			}

		}
		#endregion

		#region 确定按钮和取消按钮触发的事件

		protected void Btn_Click(object sender, System.EventArgs e)
		{
			switch(((Button)sender).ID)
			{
				case "ok":

					if(!checkItem())
					{
						alert("该名称已存在，请重新输入！");
						return;
					}

					GetData getService = new GetData();

					DataSet ds = new DataSet();

					int depId = Convert.ToInt32(HiddenFieldDepId.Value);

					ds = getService.DepartmentByPkId(depId);

					// The mode is chosen by comparing the button caption, so the captions set in
					// init, editRow and the cancel branch must stay exactly these strings.
					if(ok.Text == "更新")
					{
					

						DataRow dr = ds.Tables["Table"].Rows[0];

						string temp = dr["name"].ToString();

						dr["name"] = name.Text.Trim();
						dr["pkId"] = depId;

						// The log entry, for example "Old-->New", is written only when updateRow
						// reports success.
						if(ModifyData.updateRow(dr,"department","pkid"))
						{
						
							SetOperationLog("管理部门：更新管理部门","操作成功","更新管理部门：" + temp +"-->"+ dr["name"].ToString(),0);
						}
					}
					else
					{
						DataRow dr = ds.Tables["Table"].NewRow();
						dr["name"] = name.Text.Trim();
						ds.Tables[0].Rows.Add(dr);
						dr["pkId"] = 0;

						if(ModifyData.updateRow(dr,"department","pkid"))
						{
							SetOperationLog("管理部门：新增管理部门","操作成功","新增管理部门："+dr["name"].ToString(),0);
						}
						
					}

					init();

					HiddenFieldDepId.Value = "0";

				
					break;
				case "cancel":

					cancel.Enabled=false;
					name.Text = "";
					HiddenFieldDepId.Value = "0";				
					ok.Text = "添加";
	
					break;

			}
		}
		#endregion

		#region 删除动作

		private void delRow(int depid,string name)
		{
			try
			{
				
				if(depid!=0)
				{
					string tableName = "";

					DeleteData service = new DeleteData();

					// service.Department leaves "success" in tableName when the row was deleted;
					// any other value is shown in the alert as the related table that blocks the
					// delete.
					service.Department(depid,ref tableName);
					if(tableName == "success")
					{
						SetOperationLog("管理部门：删除管理部门","操作成功","删除管理部门："+name,0);
						init();
					}
					else
					{
						alert("此部门与"+ tableName +"表有数据关联，不能删除！");
						SetOperationLog("管理部门：删除管理部门","操作失败","删除管理部门："+name+"  [此项数据已与其它数据相关联不能删除]",0);
					}
				}
			}
			catch
			{
				alert("删除动作执行异常，请重试！");
				SetOperationLog("管理部门：删除管理部门","操作失败","删除管理部门："+name+"  [此项数据已与其它数据相关联不能删除]",0);
			}
		}

		#endregion

		#region 编辑动作

		private void editRow(int depid,string name)
		{
			this.name.Text = name;
			HiddenFieldDepId.Value = depid.ToString();
			ok.Text = "更新";
			cancel.Enabled = true;
		}

		#endregion

		#region 检查名称是否重复

		/// <summary>
		/// Compares each existing name, trimmed, with the trimmed input, exactly and
		/// case-sensitively, and returns false at the first match.
		/// </summary>
		private bool checkItem()
		{
			
			GetData getService = new GetData();

			DataSet ds = getService.Department();

			DataView dv = new DataView();
			dv.Table = ds.Tables["table"];

			foreach(DataRowView dr in dv)
			{
				if(dr["name"].ToString().Trim() ==name.Text.Trim() )
				{
					return false;

				}
			}

			return true;

		}

		#endregion
	}
}
