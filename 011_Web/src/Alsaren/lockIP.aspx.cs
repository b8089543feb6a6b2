/*
 * Lists LockIp records in GridView1. The only grid command handled is "del", which removes the
 * record from table LockIP by pkid through DeleteData.delRow, logs the delete and rebinds the
 * grid.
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
	public class lockIP : AdminPageBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm grade;
		protected System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
		protected System.Web.UI.WebControls.GridView GridView1;

		protected void Page_Load(object sender, System.EventArgs e)
		{		
			authorizationAdmin();
			if(!IsPostBack)
			{
				if(IsEqualAdmin == 1)
				{
					// When IsEqualAdmin is 1 the add button is hidden.
					btnAdd.Visible = false;
				}
				init();
			}
		}

		#region 初始化数据

		private void init()
		{
		
			GetData getService = new GetData();

			DataSet ds = getService.LockIp();

			GridView1.DataSource = ds;
			GridView1.DataBind();


		}


		#endregion
			
		#region gridview中command发出的事件

		protected void GridView1_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
		{
			string arg = e.CommandArgument.ToString();
			// CommandArgument has the form "id&name"; for example, "7&Office" gives id 7 and the
			// name "Office" used in the log.
			string[] args = arg.Split('&');
			int pkid = Convert.ToInt32(args[0]);
			string name = args[1];

			switch(e.CommandName)
			{
				case "del":

					delRow(pkid,name);
					break;
			}

		}
		#endregion

		#region 删除动作

		private void delRow(int lockipid,string name)
		{
			
			try
			{
				if(lockipid!=0)
				{
					
					
					if(DeleteData.delRow(lockipid,"LockIP","pkid"))
					{	
						SetOperationLog("内网IP地址管理：删除内网IP地址管理","操作成功","删除内网IP地址管理："+name,0);
					}
					else
					{
						alert("注意：删除失败！");
					}
				
				}
			}
			catch
			{
				alert("此项数据已与其它数据相关联不能删除！");
				SetOperationLog("内网IP地址管理：删除内网IP地址管理","操作失败","删除内网IP地址管理："+name+"  [此项数据已与其它数据相关联不能删除]",0);
			}


			// init sits outside the try, so the grid is rebound after a success, a false result
			// and an exception alike; an id of 0 just rebinds.
			init();

		}

		#endregion
	}
}
