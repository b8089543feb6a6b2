/*
 * Maintains the list of site grades with the same add/edit pattern as the department page.
 * HiddenFieldGradeId keeps the id under edit ("0" means add), and the ok caption "添加" or "更新"
 * tells Btn_Click whether to insert or update. editRow switches to update mode, and init or cancel
 * switch back. Deleting calls DeleteData.grade, whose ref string returns "success" or the name of
 * a related table. Every successful change is logged, and the grid is rebound.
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
	public class grade : AdminPageBase
	{

		protected System.Web.UI.WebControls.TextBox name;

		protected System.Web.UI.WebControls.HiddenField HiddenFieldGradeId;
		protected System.Web.UI.WebControls.Button ok;
		protected System.Web.UI.WebControls.Button cancel;
		protected System.Web.UI.WebControls.GridView GridView1;

		#region 页面加载时触发的事件

		protected void Page_Load(object sender, System.EventArgs e)
		{

			authorizationAdmin();
			if(!IsPostBack)
			{
				// When IsEqualAdmin is 1, ok is disabled for both adding and updating.
				if(IsEqualAdmin == 1)
				{
					ok.Enabled = false;
				}
				init();
			}
		}

		#endregion

		#region 初始化数据

		/// <summary>
		/// Reloads the grid from getService.Grade() and clears the form back to add mode.
		/// </summary>
		private void init()
		{
		
			GetData getService = new GetData();

			DataSet ds = getService.Grade();

			GridView1.DataSource = ds;
			GridView1.DataBind();

			ok.Text = "添加";
			cancel.Enabled = false;
			name.Text = "";
			HiddenFieldGradeId.Value = "0";

		}
		#endregion

		#region 数据绑定时多ageview进行操作

		protected void GridView1_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
		{
			if(e.Row.RowType == DataControlRowType.DataRow)
			{
				DataRowView dr = (DataRowView)e.Row.DataItem;

				// The grade with pkId 1 cannot be deleted from the grid: its link is hidden and
				// disabled, while every other row asks for confirmation first.
				if(Convert.ToInt32(dr["pkId"]) != 1)
				{
					confirm((LinkButton)e.Row.FindControl("lbdelete"),"你确定要删除“"+dr["name"].ToString()+"”吗？");
				}
				else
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
			string arg = e.CommandArgument.ToString();
			// The argument has the form "id&name"; for example, "3&Gold" yields id 3 and name
			// "Gold".
			string[] args = arg.Split('&');
			int departmentId = Convert.ToInt32(args[0]);
			string name = args[1];

			switch(e.CommandName)
			{
				case "edit1":
					
					editRow(departmentId,name);
					break;
				case "del":

					delRow(departmentId,name);
					break;
			}

		}
		#endregion

		#region 增加按钮触发的事件

		protected void Btn_Click(object sender, System.EventArgs e)
		{
			switch(((Button)sender).ID)
			{
				case "ok":

					//判断是否重复

					if(!checkItem())
					{
						alert("该名称已存在，请重新输入！");
						return;
					}

					GetData getService = new GetData();

					DataSet ds = new DataSet();

					int gradeId = Convert.ToInt32(HiddenFieldGradeId.Value);

					// For an insert, gradeId is 0, and the returned table still supplies the
					// schema for NewRow.
					ds = getService.GradeByPkId(gradeId);


					if(ok.Text == "更新")
					{
						DataRow dr = ds.Tables["table"].Rows[0];

						string temp = dr["name"].ToString();

						dr["name"] = name.Text.Trim();
						dr["pkId"] = gradeId;

						// updateRow writes the row to table "grade" keyed by "pkid"; the log,
						// showing "old-->new", is written only when it returns true.
						if(ModifyData.updateRow(dr,"grade","pkid"))
						{
							SetOperationLog("网站等级设置：更新网站等级","操作成功","更新网站等级："+temp+"-->"+dr["name"].ToString(),0);
						}

					}
					else
					{
						DataRow dr = ds.Tables["Table"].NewRow();
						ds.Tables[0].Rows.Add(dr);
						dr["name"] = name.Text.Trim();
						dr["pkId"] = 0;

						if(ModifyData.updateRow(dr,"grade","pkid"))
						{
							SetOperationLog("网站等级设置：新增网站等级","操作成功","新增网站等级："+name.Text.Trim(),0);

						}
						
					}

					// init runs whether or not updateRow succeeded, so the form always returns to
					// add mode after ok.
					init();

					HiddenFieldGradeId.Value = "0";


					break;
				case "cancel":

					cancel.Enabled = false;
					name.Text = "";
					HiddenFieldGradeId.Value = "0";					
					ok.Text = "添加";
					break;

			}
		}
		#endregion

		#region 删除动作

		private void delRow(int gradeid,string name)
		{
			
			try
			{
				
				if(gradeid!=0)
				{
					DeleteData service = new DeleteData();

					string tableName = "";

					// tableName comes back "success" after a delete; any other value names the
					// table with related data and is put in the alert.
					service.grade(gradeid,ref tableName);
					if(tableName == "success")
					{
						SetOperationLog("网站等级设置：删除网站等级","操作成功","删除网站等级："+name,0);
                        init();
					}
					else
					{
						alert("此等级与"+ tableName +"表数据关联，不能删除！");
						SetOperationLog("网站等级设置：删除网站等级","操作失败","删除网站等级："+name+" 此项数据已与其它数据相关联不能删除",0);
					}
				}
			}
			catch
			{
				// An exception is reported with the same related-data text as a refused delete.
				alert("此项数据已与其它数据相关联不能删除！");
				SetOperationLog("网站等级设置：删除网站等级","操作失败","删除网站等级："+name+" 此项数据已与其它数据相关联不能删除",0);

			}
		}

		#endregion

		#region 编辑动作

		private void editRow(int gradeid,string name)
		{
			this.name.Text = name;
			HiddenFieldGradeId.Value = gradeid.ToString();
			ok.Text = "更新";
			cancel.Enabled = true;
		}

		#endregion

		#region 检查名称是否重复

		/// <summary>
		/// Returns false if any existing grade's trimmed name equals the trimmed input exactly; the
		/// check is case-sensitive.
		/// </summary>
		private bool checkItem()
		{
			
			GetData getService = new GetData();

			DataSet ds = getService.Grade();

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
