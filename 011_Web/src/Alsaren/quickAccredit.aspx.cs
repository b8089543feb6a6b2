/*
 * Builds a checkbox tree of menu items for one user, marks the items already assigned to that user
 * and saves the checked set back with privilege strings. The user's pkId and account name come
 * from query-string positions 0 and 1. On first load, menu() puts the menu table into the shared
 * ds field and moduleInit loads the user's assignments. InitTree then builds the nodes by
 * parentId, and BindTreeNode collects one privilege group per leaf menu into two hidden fields. On
 * confirm, checkTree rejects a checked node under an unchecked parent. GetPrivilegeTable pairs the
 * hidden fields back up, and addCheckMenu deletes and rewrites each node's assignment.
 */
namespace Web.Alsaren {
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI;
	using System.Collections;
	using ICSharpCode.SharpZipLib.Zip;

	public class quickAccredit : AdminPageBase {
		protected System.Web.UI.WebControls.Label userName;
		protected System.Web.UI.WebControls.TreeView treeMenu;
		protected System.Web.UI.WebControls.Label checkLabel;
		protected System.Web.UI.WebControls.Button selectTrue;
		protected System.Web.UI.WebControls.Button selectFalse;
		protected System.Web.UI.WebControls.Button checkButton;
		protected System.Web.UI.HtmlControls.HtmlInputHidden Hidden1;
		protected System.Web.UI.HtmlControls.HtmlInputHidden Hidden2;
		protected System.Data.DataSet ds, moduleAssign;
		protected string errorMessage;
		protected System.Data.DataRow row;

		/// <summary>
		/// SetPrivilegeDialog builds both strings in the same order, so the nth id in nodeStr
		/// belongs to the nth group in privilegeStr. For example, menus 5 and 9 give "5|9|" and
		/// "a=1|b=0;c=1;".
		/// </summary>
		private string privilegeStr, nodeStr;

		//内容页面载入
		protected void Page_Load(object sender, System.EventArgs e) {
			
			authorizationAdmin();

			//在此处放置用户代码以初始化页面
			if(!IsPostBack) {
				// Parameters are read by position, so the URL must keep the user id first and the
				// account name second; checkButton_Click and SetPrivilegeDialog read position 0
				// the same way.
				int pkId = System.Convert.ToInt32(Request.QueryString[0]);
				string userName = System.Convert.ToString(Request.QueryString[1]);
				if(userName.Trim()=="admin") {
					userName = "默认注册用户权限";
				}
				else {
					userName = "用户帐号：" + userName;
				}
				this.userName.Text = userName;

				//初始化菜单
				menu();

				//初始化用户权限
				moduleInit(pkId);

				//初始化树
				InitTree(treeMenu.Nodes, 0);
				
				//填充权限集
				TemplatePrivilegeSet templatePrivilegeSet = new TemplatePrivilegeSet();
				// BindTreeNode needs the finished tree from InitTree and the menu table that
				// menu() left in ds, so it must run after those three calls.
				DataSet prililegeSet = templatePrivilegeSet.GetTemplatePrivilegeSet();

				//填充栏目权限维护SET集
				BindTreeNode(treeMenu.Nodes, prililegeSet);
			
				// ds is replaced here by the user's row, which is safe only because BindTreeNode
				// no longer needs the menu table; a group id of "1" lets the confirm button run
				// the client setValues(), otherwise the button is disabled.
				ds = new DataAccess.GetData().UsersByPkId(pkId);
				if(ds.Tables[0].Rows[0]["usersGroupId"].ToString()=="1") {	
					
					//选中确认
					checkButton.Attributes["onclick"] = checkButton.Attributes["onclick"] + "javascript:setValues();";
					
				}
				else {
					checkButton.Enabled= false;
					checkButton.ToolTip ="当前用户已使用用户组权限。";
				}
				
				//设置单击菜单节点触发函数
				treeMenu.Attributes["onclick"] = "javascript:OnTreeNodeChecked(20,event);";
				
			}
		}


		//绑定树节点
		private void BindTreeNode(TreeNodeCollection Nds, DataSet prililegeSet) {
			DataView nodeView = new DataView();
			nodeView.Table = ds.Tables["table"];
			foreach(TreeNode nd in Nds) {
				nodeView.RowFilter = "pkId=" + nd.Value;
				// Because && binds tighter than ||, a node gets a dialog either when it is a leaf
				// with a parent whose menu row has a non-zero parentId and modeId 4, or whenever
				// its value is "0"; every other node is descended into.
				if(nd.ChildNodes.Count == 0 && nd.Parent != null && nodeView[0]["parentId"].ToString() != "0" && nodeView[0]["modeId"].ToString() == "4" || nd.Value == "0") {	//修改树形弹出权限窗体
					SetPrivilegeDialog(nd, Convert.ToInt32(nd.Value), prililegeSet);
				}
				else {
					BindTreeNode(nd.ChildNodes, prililegeSet);
				}
			}
			// This runs at every recursion level, but each run rebuilds the fields from the whole
			// accumulated string, so the outermost call leaves the complete value; Remove throws
			// on a null or empty string, and the catch then copies the raw value.
			try {
				Hidden1.Value = nodeStr.Remove(nodeStr.Length-1,1);
			}catch{
				Hidden1.Value = nodeStr;
			}
			try{
				Hidden2.Value = privilegeStr.Remove(privilegeStr.Length-1,1);
			}catch{
				Hidden2.Value = privilegeStr;
			}
		}

		//为需要设置权限的节点设置权限弹出窗口
		private void SetPrivilegeDialog(TreeNode nd, int menuId, DataSet prililegeSet) {
			nd.ToolTip = "要设置该栏目权限，请单击该栏目，并在弹出的新窗口进行维护！";
			// Clicking the node calls the client setPrivilege with this menu id and the user id
			// from query position 0.
			nd.NavigateUrl = "javascript:setPrivilege(" + menuId + "," + Convert.ToInt32(Request.QueryString[0]) + ");";
			nd.Target = "_self";
			//获得已经添加的权限
			DataAccess.GetData dSet = new DataAccess.GetData();

			DataSet ds = dSet.ModuleAssignByUsersIdAndMenuId(Convert.ToInt32(Request.QueryString[0]), menuId);
			// A stored non-empty privilegeSet for this user and menu is reused as is; otherwise
			// the template defaults for the menu are built in "name=value|" form.
			if(ds.Tables[0].Rows.Count != 0) {
				if(ds.Tables[0].Rows[0]["privilegeSet"].ToString().Trim() != String.Empty || ds.Tables[0].Rows[0]["privilegeSet"].ToString().Trim() != "") {
					privilegeStr = privilegeStr + ds.Tables[0].Rows[0]["privilegeSet"].ToString() + ";";
					nodeStr = nodeStr + menuId.ToString() + "|";
				}
				else {
					TemplatePrivilegeSet templateSet = new TemplatePrivilegeSet();
					DataView dv1 = templateSet.GetNodesPrivilegeSetByMenuId(menuId,prililegeSet);//加载权限集合
					string str1 = string.Empty;
					foreach(DataRowView dr1 in dv1) {
						string privilegeText = dr1["privilegeName"].ToString();
						string[] accValue = dr1["accreditValue"].ToString().Split(new char[]{'|'});
						// Element 1 of the '|' split is taken, so every accreditValue needs at
						// least one '|'. For example, privilegeName "add" with accreditValue "x|1"
						// adds "add=1|", and the last '|' is removed below.
						str1 = str1 + privilegeText + "=" + accValue[1] + "|";
					}
					try {
						privilegeStr = privilegeStr + str1.Remove(str1.Length-1,1) + ";";
					}catch {
						privilegeStr = privilegeStr + str1 + ";";
					}
					nodeStr = nodeStr + menuId.ToString() + "|";
				}
			}
			else {
				TemplatePrivilegeSet templateSet = new TemplatePrivilegeSet();
				DataView dv1 = templateSet.GetNodesPrivilegeSetByMenuId(menuId,prililegeSet);//加载权限集合
				string str1 = string.Empty;
				foreach(DataRowView dr1 in dv1) {
					string privilegeText = dr1["privilegeName"].ToString();
					string[] accValue = dr1["accreditValue"].ToString().Split(new char[]{'|'});
					str1 = str1 + privilegeText + "=" + accValue[1] + "|";
				}
				try {
					privilegeStr = privilegeStr + str1.Remove(str1.Length-1,1) + ";";
				}catch {
					privilegeStr = privilegeStr + str1 + ";";
				}
				nodeStr = nodeStr + menuId.ToString() + "|";
			}
		}

		//初始化菜单
		private void menu() {
			DataSet ds = new DataSet();	
			DataAccess.GetData menu = new DataAccess.GetData();
			// With IsEqualAdmin equal to 4 all menus are loaded, otherwise only those tied to the
			// current UserId.
			if(IsEqualAdmin == 4) {
				ds = menu.Accredit();
			}
			else {
				ds = menu.Accredit(UserId);
			}
			DataRowCollection rows = ds.Tables["table"].Rows;
			foreach(DataRow row in rows) {
				// A null parentId is set to 0 so that InitTree's first "ParentId=0" filter picks
				// the row up as a top-level item.
				if(row.IsNull("parentId")) {
					row["parentId"] = 0;
				}
			}

			if(calderoFunctionControle.SupportASP() != 1) {
				// The rows to keep are copied into a clone of the table; Clone keeps the table
				// name, so later lookups of Tables["table"] still work.
				DataRow[] drList = ds.Tables[0].Select("name<>'子站投稿'");
				this.ds = new DataSet();
				DataTable dt = ds.Tables[0].Clone();
				dt.Clear();
				//将删除的行存到DataRow[]中
				foreach(DataRow dr in drList) {
					dt.ImportRow(dr);
				}
				this.ds.Tables.Add(dt);
			}
			else {
				this.ds = ds;
			}
		}

		//初始化用户栏目权限
		private void moduleInit(int pkId) {
			moduleAssign = new DataSet();
			DataAccess.GetData gData = new DataAccess.GetData();
			moduleAssign = gData.ModuleAssignByusersId(pkId);//根据用户id初始权限栏目表
		}

		//初始化树
		private void InitTree(System.Web.UI.WebControls.TreeNodeCollection Nds, int parentId) {
			DataView view = new DataView();
			TreeNode node;

			DataView view2 = new DataView();
			view2.Table = moduleAssign.Tables["table"];

			view.Table = ds.Tables["table"];
			// A node is checked when at least one assignment row has its pkId as menuId; recursion
			// stops at pkId "0", since that row under parent 0 would otherwise be fetched again
			// without end.
			view.RowFilter = "ParentId=" + parentId.ToString();
			view.Sort = "pkId";
			foreach(DataRowView drv in view) {
				node = new TreeNode();
				view2.RowFilter = "menuId=" + drv["pkId"].ToString();
				foreach(DataRowView drv1 in view2) {
					node.Checked = true;
				}
				node.Value = drv["pkId"].ToString();
				node.Text = drv["name"].ToString();
				node.ToolTip = "栏目权限维护，请单击本菜单下栏目节点！";
				node.NavigateUrl = "javascript:";
				Nds.Add(node);

				string parentGo = drv["ParentId"].ToString();

				if(drv["pkId"].ToString() != "0") {
					InitTree(node.ChildNodes, Convert.ToInt32(node.Value));
				}
			}
		}
		//递归查找复选框的选择情况
		private void checkTree(System.Web.UI.WebControls.TreeNodeCollection Nds) {
			// Starts the error path with each top-level node's text and checks that node's
			// children against its checked state.
			bool blChecked = false;
			foreach(TreeNode nd in Nds) {
				blChecked = nd.Checked;
				errorMessage = nd.Text;
				if(nd.ChildNodes.Count != 0)
					checkTree(nd.ChildNodes, blChecked);
			}
		}
		//递归查找复选框的选择情况
		private void checkTree(System.Web.UI.WebControls.TreeNodeCollection Nds, bool check) {
			bool blChecked = false;
			foreach(TreeNode nd in Nds) {
				blChecked = nd.Checked;
				//判断父节点如果没有选择则子节点不能选择
				if(!check) {
					if(blChecked == true) {
						nd.Expanded = true;
						checkLabel.Visible = true;
						errorMessage = errorMessage + "-->" + nd.Text;

						string alertErorr = "在节点“" + errorMessage + "”处权限设置错误！\\n\\r因为它在上级没有选择的情况下选中权限，请重新设置！";
						checkLabel.Text = "在节点“" + errorMessage + "”处权限设置错误！<br>因为它在上级没有选择的情况下选中权限，请重新设置！";

						this.alert(alertErorr);

						return;
					}
				}
				if(nd.ChildNodes.Count != 0) {
					// The path is saved and restored around the recursive call, so sibling nodes
					// report their own path and not one grown by an earlier sibling.
					string str1 = errorMessage;
					errorMessage = errorMessage + "-->" + nd.Text;
					checkTree(nd.ChildNodes, blChecked);
					errorMessage = str1;
				}
			}
		}

		//判断复选框的选择情况
		private void selectAll(System.Web.UI.WebControls.TreeNodeCollection Nds, bool check) {
			foreach(TreeNode nd in Nds) {
				nd.Checked = check;
				if(nd.ChildNodes.Count != 0) {
					selectAll(nd.ChildNodes, check);
				}
			}
		}
		
		//确认授权
		protected void checkButton_Click(object sender, System.EventArgs e) {
			checkLabel.Visible = false;
			//判断节点选择是否正确
			checkTree(treeMenu.Nodes);
			//如果正确则
			if(!checkLabel.Visible) {
				int pkId = System.Convert.ToInt32(Request.QueryString[0]);
				//加载空层moduleAssign表
				DataAccess.GetData gm = new DataAccess.GetData();
				// Loading assignments for user 0 gives the table schema; this one new row is then
				// filled and reused by addModuleAssign for every insert.
				ds = gm.ModuleAssignByusersId(0);
				row = ds.Tables["table"].NewRow();
				//从treeView中取因添加了哪些权限菜单
				string str = "";
				Hashtable hash = this.GetPrivilegeTable();
				addCheckMenu(treeMenu.Nodes, pkId, hash,ref str);
				this.SetOperationLog("普通用户管理：快速授权", "操作成功", "快速授权：" + Request.QueryString[1] + str, 0);
				
				ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "delayClose();", true);
			}
		}

		/// <summary>
		/// 获取菜单与权限键值对集合
		/// </summary>
		/// <returns>菜单与权限键值对集合</returns>
		private Hashtable GetPrivilegeTable() {
			Hashtable privilegeTable=new Hashtable();

			string[] menuString=Hidden1.Value.Trim().Split(new char[]{'|'});
			// Menu ids and privilege groups are paired by index; a duplicate menu id makes
			// Hashtable.Add throw, and fewer groups than ids makes the index throw.
			string[] privilegeString=Hidden2.Value.Trim().Remove(Hidden2.Value.Trim().Length-1,1).Split(new char[]{';'});
			for(int i=0;i<menuString.Length;i++) {
				privilegeTable.Add(menuString[i],privilegeString[i]);
			}

			return privilegeTable;
		}

		//删除栏目权限
		private void deleteMenu(int usersId, int menuId) {
			DataAccess.DeleteData dData = new DataAccess.DeleteData();
			dData.ModuleAssign(usersId, menuId);
		}
		//递归从treeView中取因添加了哪些权限菜单
		private void addCheckMenu(System.Web.UI.WebControls.TreeNodeCollection Nds, int usersId, Hashtable privilegeTable,ref string str) {
			int menuId;
			string privilege;
			foreach(TreeNode nd in Nds) {
				menuId = -1;
				try {
					menuId = System.Convert.ToInt32(nd.Value);
				}catch {
					menuId = -1;
				}
				// Each node's assignment is deleted first and only checked nodes are inserted
				// again, so unchecking a node removes its assignment; a non-numeric value deletes
				// with menu id -1.
				deleteMenu(usersId, menuId);
				if(nd.Checked) {
					privilege=string.Empty;
					try {
						// A menu missing from the table returns null, ToString throws, and the
						// empty privilege is kept.
						privilege=privilegeTable[menuId.ToString()].ToString();
					}catch{}
					
					addModuleAssign(usersId, Convert.ToInt32(nd.Value),privilege);
					str+= "<br>" + nd.Text + "："+privilege;
				}
				if(nd.ChildNodes.Count != 0)
					addCheckMenu(nd.ChildNodes, usersId, privilegeTable, ref str);
			}
		}
		//添加栏目权限
		private void addModuleAssign(int usersId,int menuId,string privilegeSet) {
			row["privilegeSet"] = privilegeSet;
			row["usersId"] = usersId;
			row["menuId"] = menuId;
			// The same shared row is overwritten for each call, with pkId set to 0 each time.
			row["pkId"] = 0;
			DataAccess.ModifyData mod = new DataAccess.ModifyData();
			mod.moduleAssign(row);
		}

		//选择所有
		protected void selectTrue_Click(object sender, System.EventArgs e) {
			selectAll(treeMenu.Nodes, true);
		}

		//取消所有
		protected void selectFalse_Click(object sender, System.EventArgs e) {
			selectAll(treeMenu.Nodes, false);
		}
	}
}
