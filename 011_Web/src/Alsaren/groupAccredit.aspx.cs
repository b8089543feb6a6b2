/*
 * Shows a tree of menu modules for one user group, pre-checked from stored assignments, and saves
 * the admin's choices back as group assignments. Page_Load loads the menu table (menu), the
 * group's current assignments (groupInit) and builds the tree (InitTree). BindTreeNode then hangs
 * per-module privilege nodes with HTML select boxes under eligible leaves. The selects' starting
 * values are gathered in selNames and placed in Hidden1, and on save the edited pairs come back in
 * Hidden2. checkButton_Click rejects any checked node under an unchecked parent, then deletes and
 * re-inserts an assignment per node.
 */
namespace Web.Alsaren
{
	using System;
	using System.Data;
	using System.Collections;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	
	/// <summary>
	///	Summary description for groupAccredit.
	/// </summary>
	public class groupAccredit : AdminPageBase
	{	
		#region Pageid
		/// <summary>
		/// Menu configuration table filled by menu() and read by all tree building;
		/// checkButton_Click later replaces it with the assignment schema.
		/// </summary>
		protected DataSet ds;
		protected DataSet groupAccreditDS;		
		/// <summary>
		/// Path of node texts joined with '--&gt;', built up by checkTree for the error message.
		/// </summary>
		protected string errorMessage;
		/// <summary>
		/// One empty assignment row that addModuleAssign reuses for every insert.
		/// </summary>
		protected System.Data.DataRow row;
		/// <summary>
		/// Accumulates 'selectId=value|' pairs for every rendered select; Hidden1 receives it
		/// without the trailing '|'.
		/// </summary>
		string selNames;
		protected System.Web.UI.WebControls.Label groupName;
		protected System.Web.UI.WebControls.TreeView treeMenu;
		protected System.Web.UI.WebControls.Label checkLabel;
		protected System.Web.UI.WebControls.Button selectTrue;
		protected System.Web.UI.WebControls.Button selectFalse;
		protected System.Web.UI.WebControls.Button checkButton;
		protected System.Web.UI.HtmlControls.HtmlInputHidden Hidden1;
		protected System.Web.UI.HtmlControls.HtmlInputHidden Hidden2;

		#endregion

		#region Page_Load
		protected void Page_Load(object sender, System.EventArgs e)
		{				
			authorizationAdmin();
			if(!IsPostBack)
			{
				// QueryString[0] is the group id and [1] the group name, read by position rather
				// than by key.
				int pkId = Convert.ToInt32(Request.QueryString[0]);
                string strGroupName = Convert.ToString(Request.QueryString[1]);
                // The group named admin is labelled as the default registered-user permission set.
                if (strGroupName.Trim() != "admin")
                {
					strGroupName = "用户帐号："+strGroupName;
				}
				else
				{
					strGroupName = "默认注册用户权限";
				}
				groupName.Text = HttpUtility.HtmlEncode(strGroupName);
				menu();
				groupInit(pkId);
				InitTree(treeMenu.Nodes,0);

				//得到所有树节点支持的权限集合
				TemplatePrivilegeSet templatePrivilegeSet = new TemplatePrivilegeSet();
				DataSet privilegeSet = templatePrivilegeSet.GetTemplatePrivilegeSet() ;
				BindTreeNode(treeMenu.Nodes,privilegeSet);

				// += keeps any existing onclick, and the client setValues() runs before the
				// postback.
				checkButton.Attributes["onclick"] += "javascript:setValues();";
				treeMenu.Attributes["onclick"] = "javascript:OnTreeNodeChecked(20,event)";
			}
		}
		#endregion

		#region GenerateTreeNodes
		private void GenerateTreeNodes(TreeNodeCollection Nds,ArrayList nodeTable)
		{
			DataView dv = new DataView();
			dv.Table = ds.Tables["table"];
			TreeNode tempNode;
			foreach(TreeNode NowNode in Nds)
			{
				dv.RowFilter = "pkId="+NowNode.Value;
				// Uses the same leaf test as BindTreeNode.
				if (NowNode.ChildNodes.Count == 0 && (NowNode.Parent != null && dv[0]["parentId"].ToString() != "0") ||  NowNode.Value == "0")
				{
					tempNode = new TreeNode();	
					SetNodesPrivilege(NowNode,Convert.ToInt32(NowNode.Value),nodeTable,NowNode.Text, tempNode);
				}
				else
				{
					GenerateTreeNodes(NowNode.ChildNodes, nodeTable);
				}
			}
			try
			{
				// Every recursive call overwrites Hidden1, so the value left by the outermost call
				// is what remains.
				Hidden1.Value =this.selNames.Remove(selNames.Length-1,1);
			}
			catch
			{
				Hidden1.Value =this.selNames;
			}
		}
		#endregion

		#region SetNodesPrivilege
		private void SetNodesPrivilege(TreeNode parentNode,int menuId,ArrayList nodeTable,string nodeText, TreeNode nd1)
		{
			TemplatePrivilegeSet templatePrivilegeSet = new TemplatePrivilegeSet ();
			int templateId = templatePrivilegeSet.GetTemplateIdByMenuId(menuId);
			ArrayList alist = (ArrayList)nodeTable[0];
			// Adds ten copies of the first template node in nodeTable[0], with '@menuId' replaced
			// by this menu id in both value and text.
			for(int i=0;i<10;i=i+1)
			{
				nd1 = (TreeNode)alist[0];
				TreeNode NewNode1 = new TreeNode();
				NewNode1.ToolTip = "l"; 
				NewNode1.ShowCheckBox = nd1.ShowCheckBox.Value ;
				NewNode1.Checked= nd1.Checked;
				NewNode1.NavigateUrl="javascript:";
				NewNode1.Value= nd1.Value.Replace("@menuId",menuId.ToString());
				NewNode1.Text= nd1.Text.Replace("@menuId",menuId.ToString());
				parentNode.ChildNodes.Add(NewNode1);
			}
			// Appends the template output for this menu's template id to selNames, again
			// substituting '@menuId'.
			selNames +=TemplatePrivilegeSet.outputTable[templateId.ToString()].ToString().Replace("@menuId",menuId.ToString());
			Response.Flush();
		}
		#endregion
	
		private void menu()
		{
			DataSet menuConfigSet = new DataSet();
				
			DataAccess.GetData myData = new DataAccess.GetData();
			// Admin level 4 sees every menu; everyone else sees only those available to their own
			// UserId.
			if(IsEqualAdmin == 4)
			{
                menuConfigSet = myData.Accredit();
			}
			else
			{
				menuConfigSet = myData.Accredit(UserId);
			}
			DataRowCollection drc=menuConfigSet.Tables["table"].Rows;
			foreach(DataRow dr in drc)
			{
				// A null parentId becomes 0 so that top-level rows match InitTree's 'ParentId=0'
				// filter.
				if(dr.IsNull("parentId"))
				{
					dr["parentId"]=0;
				}
			}
			// When SupportASP() is not 1, rows named '子站投稿' are left out by importing the
			// remaining rows into an empty clone of the table.
			if(calderoFunctionControle.SupportASP() != 1)
			{
				DataRow[] dr=menuConfigSet.Tables[0].Select("name<>'子站投稿'");
				ds=new DataSet();
				DataTable dt=menuConfigSet.Tables[0].Clone();
				dt.Clear();
				foreach(DataRow drow in dr)
				{
					dt.ImportRow(drow);
				}
				ds.Tables.Add(dt);
				return;
			}
			ds = menuConfigSet;
		}
		#region WebFormDesigner generated code
		private void groupInit(int pkId)
		{
			groupAccreditDS = new DataSet();
			DataAccess.GetData MyCommand=new DataAccess.GetData();
			groupAccreditDS = MyCommand.GroupAssignByGroupId(pkId);
		}			
		#endregion

		#region 添加数据库中存储的权限节点
		private void InitTree(TreeNodeCollection Nds, int parentId)
		{
			DataView dv = new DataView();
			TreeNode NewNode;
			DataView dvTemp = new DataView();
			// These are the group's assignments; a node is checked when any row carries its
			// menuId.
			dvTemp.Table=groupAccreditDS.Tables["table"];
			dv.Table = ds.Tables["table"];
			dv.RowFilter="ParentId="+parentId;
			dv.Sort="pkId";
			foreach (DataRowView drv in dv)
			{
				NewNode = new TreeNode();
				dvTemp.RowFilter = "menuId="+drv["pkId"].ToString();
				foreach (DataRowView drvTemp in dvTemp)
				{
					NewNode.Checked = true;
				}
				NewNode.Value = drv["pkId"].ToString();
				NewNode.Text = drv["name"].ToString();
				NewNode.NavigateUrl="javascript:";
				Nds.Add(NewNode);
				// A row with pkId 0 would lead back to the 'ParentId=0' root filter, so recursion
				// stops there to avoid an endless loop.
				if(drv["pkId"].ToString() !="0")
				{
					this.InitTree(NewNode.ChildNodes, Convert.ToInt32(NewNode.Value));
				}
			}
		}
		#endregion

		#region 递归判断选中情况
		private void checkTree(TreeNodeCollection Nds)
		{
			bool checkbox;
			foreach (TreeNode NowNode in Nds)
			{
				checkbox = NowNode.Checked;
				// Each top-level node starts a fresh error path with its own text.
				errorMessage = NowNode.Text;
				if(NowNode.ChildNodes.Count != 0)
				{
					this.checkTree(NowNode.ChildNodes,checkbox);
				}
			}
		}
		#endregion
		
		#region 
		private void checkTree(TreeNodeCollection Nds,bool check)
		{
			bool checkbox;
			foreach (TreeNode NowNode in Nds)
			{
				checkbox = NowNode.Checked;
				// A checked node under an unchecked parent is an error: the node is expanded,
				// checkLabel is shown and an alert is raised. checkButton_Click treats the visible
				// label as failure.
				if(!check)
				{
					if(checkbox)
					{
						NowNode.Expanded =true;
						this.checkLabel.Visible = true;
						errorMessage = errorMessage + "-->" +NowNode.Text;
						string message="在节点“" + errorMessage + "”处权限设置错误！"+"\\n\\r因为它在上级没有选择的情况下选中权限，请重新设置！";
						checkLabel.Text = "在节点“" + errorMessage + "”处权限设置错误！" +"<br>因为它在上级没有选择的情况下选中权限，请重新设置！";
						alert(message);
						return ;
					}
				}
				if(NowNode.ChildNodes.Count != 0)
				{
					// The path is extended for the descent and restored afterwards, so a sibling
					// reports 'A-->B' rather than 'A-->X-->B'.
					string temp = errorMessage;
					errorMessage = errorMessage + "-->" + NowNode.Text;
					this.checkTree(NowNode.ChildNodes,checkbox);
					errorMessage = temp;
				}
			}
		}
		#endregion

		#region 递归选中全部
		private void selectAll(TreeNodeCollection Nds,bool check)
		{
			foreach (TreeNode NowNode in Nds)
			{
				// Only nodes whose ShowCheckBox was never set are toggled, meaning the menu nodes
				// from InitTree; privilege nodes have it set to false and are skipped.
				if (!NowNode.ShowCheckBox.HasValue)
				{
					if(NowNode.Checked != check)
						NowNode.Checked = check;
				}
				if(NowNode.ChildNodes.Count != 0)
				{
					this.selectAll(NowNode.ChildNodes,check);
				}
			}
		}
		#endregion

		#region BindTreeNode
		private void BindTreeNode(TreeNodeCollection Nds, DataSet prililegeSet)
		{
			DataView dv = new DataView();
			dv.Table = ds.Tables["table"];
			foreach (TreeNode NowNode in Nds)
			{
				dv.RowFilter="pkId="+NowNode.Value;
				// Because && binds tighter than ||, this reads as (a leaf with a parent whose row
				// has parentId other than 0) or the node with value 0. dv[0] assumes every node's
				// pkId has a row in ds.
				if (NowNode.ChildNodes.Count == 0 && (NowNode.Parent != null && dv[0]["parentId"].ToString() != "0") ||  NowNode.Value == "0" )
				{
					addNodesPrivilege(NowNode.ChildNodes,Convert.ToInt32(NowNode.Value),prililegeSet);
				}
				else
				{
					BindTreeNode(NowNode.ChildNodes,prililegeSet);
				}
			}
			try
			{
				// Every recursive call overwrites Hidden1, so the value left by the outermost call
				// is what remains; a null selNames is copied as it is.
				Hidden1.Value =this.selNames.Remove(selNames.Length-1,1);
			}
			catch
			{
				Hidden1.Value =this.selNames;
			}
		}
		#endregion 

		#region addNodesPrivilege
		private void addNodesPrivilege(TreeNodeCollection parentNode,int menuId,DataSet prililegeSet)
		{
			TemplatePrivilegeSet templatePrivilegeSet = new TemplatePrivilegeSet ();
			DataView dvPrililegeSet = templatePrivilegeSet.GetNodesPrivilegeSetByMenuId(menuId,prililegeSet) ;
			//得到模块的参数设置
			Hashtable modulePrivilegeSet = GetModuleParams(menuId);
			// Each privilege row becomes a child with no checkbox whose Value is privilegeName
			// plus menuId, e.g. 'canEdit12'. The group's stored value, if any, picks the selected
			// option.
			for (int i = 0 ;		i < dvPrililegeSet.Count	 ;	i++)
			{
				string privilegeValue = dvPrililegeSet[i]["privilegeName"].ToString(); 
				string privilegeName = dvPrililegeSet[i]["nameRemark"].ToString(); 
				string accreditValue = dvPrililegeSet[i]["accreditValue"].ToString(); 
				string accreditName = dvPrililegeSet[i]["accreditRemark"].ToString(); 
				string showType = dvPrililegeSet[i]["showType"].ToString(); 
				TreeNode NewNode1 = new TreeNode();
				NewNode1.ShowCheckBox = false;
				NewNode1.Checked= false;
				NewNode1.Value= privilegeValue+menuId.ToString();
				NewNode1.NavigateUrl="javascript:";
				if(modulePrivilegeSet.Count > 0 && modulePrivilegeSet.ContainsKey(privilegeValue))
				{				
					NewNode1.Text = SetNodeText(menuId,privilegeName,privilegeValue ,accreditName, accreditValue,modulePrivilegeSet[privilegeValue].ToString(),showType);
				}
				else
				{
					NewNode1.Text = SetNodeText(menuId,privilegeName,privilegeValue, accreditName, accreditValue,showType);
				}
				parentNode.Add(NewNode1);
			}
		}
		#endregion

		#region SetNodeText
		private string SetNodeText(int menuId, string privilegeName, string privilegeValue,string accreditRemark,string accreditValue,string modulePrivilegeValue,string showType)
		{
			string nodeText=string.Empty;
			// Only the 'select' show type renders anything; other types return empty text and add
			// nothing to selNames.
			if(showType.ToLower().Trim() == "select")
			{
				nodeText = privilegeName + "<select id=\"" + privilegeValue + menuId.ToString() + "\" onchange=\"changeValue(this.id," + menuId.ToString()  +", this.options[this.selectedIndex].value)\">" ;
				// Remarks and values pair up by index, so both '|' lists need the same count. With
				// values '0|1', remarks 'No|Yes' and stored value '1', the second option is
				// selected and selNames gains 'canEdit12=1|'.
				string[] accreditRemarks = accreditRemark.Split('|');
				string[] accredits = accreditValue.Split('|');
				int ok = 0;
				for(int i = 0 ; i< accreditRemarks.Length ; i++ )
				{
					if(accredits[i].Trim().ToLower() == modulePrivilegeValue.Trim().ToLower()  && ok == 0)
					{
						nodeText = nodeText +  "<option selected value=" + accredits[i].Trim()+ ">" + accreditRemarks[i].Trim() + "</option>" ; 
						ok = 1;
					}
					else
					{
						nodeText = nodeText +  "<option value=" + accredits[i].Trim()+ ">" + accreditRemarks[i].Trim() + "</option>" ; 
					}
				}
				nodeText = nodeText + "</select>";
				// If the stored value matched no option, the first option's value is recorded
				// instead.
				if(ok == 1)
				{
					selNames = selNames + privilegeValue + menuId.ToString() + "=" + modulePrivilegeValue + "|";
				}
				else
				{
					selNames = selNames + privilegeValue + menuId.ToString() + "=" + accredits[0] + "|";
				}
			}
			return nodeText;
		}

		private string SetNodeText(int menuId, string privilegeName, string privilegeValue, string accreditRemark,string accreditValue, string showType)
		{
			string nodeText=string.Empty;
			if(showType.ToLower().Trim() == "select")
			{
				nodeText = privilegeName + "<select id=\"" + privilegeValue + menuId.ToString() + "\" onchange=\"changeValue(this.id," + menuId.ToString()  +", this.options[this.selectedIndex].value)\">" ;
				string[] accreditRemarks = accreditRemark.Split('|');
				string[] accredits = accreditValue.Split('|');
				int ok = 0;
				for(int i = 0 ; i< accreditRemarks.Length ; i++ )
				{
					// Without a stored value the second option is preselected, except for
					// canAuditContribute, which keeps the first. selNames records the matching
					// default, so at least two options are needed.
					if(ok == 0 && i == 1 && privilegeValue != "canAuditContribute")
					{
						nodeText = nodeText +  "<option selected value=" + accredits[i].Trim()+ ">" + accreditRemarks[i].Trim() + "</option>" ; 
						ok = 1;
					}
					else
					{
						nodeText = nodeText +  "<option value=" + accredits[i].Trim()+ ">" + accreditRemarks[i].Trim() + "</option>" ; 
					}
				}
				nodeText = nodeText + "</select>";
				if(privilegeValue == "canAuditContribute")
				{
					selNames += privilegeValue + menuId.ToString() + "=" + accredits[0] + "|";
				}
				else
				{
					selNames += privilegeValue + menuId.ToString() + "=" + accredits[1] + "|";
				}
			}
			return nodeText;
		}
		#endregion

		//取得当前模块选中节点可操作的权限集合
		private Hashtable GetModuleParams(int menuId)
		{
			Hashtable ht = new Hashtable();
			DataView dv=new DataView();
			dv.Table =groupAccreditDS.Tables["table"];
			dv.RowFilter = "menuId="+menuId;
			// Only the first assignment row for the menu is read. Its privilegeSet 'a=1|b=2'
			// becomes {a:1, b:2}, and a repeated name makes Hashtable.Add throw.
			if(dv.Count !=0)
			{
				string privilegeSet = dv[0]["privilegeSet"].ToString();
				if(privilegeSet.Trim() != String.Empty)
				{
					string [] moudleStr =privilegeSet.Split('|');
					foreach(string moduleparam in moudleStr)
					{
						string[] temp = moduleparam.Split('=');
						ht.Add(temp[0],temp[1]);
					}
				}
			}
			return ht;
		}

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

		#region Button_Click
		protected void checkButton_Click(object sender, System.EventArgs e)
		{	
			this.checkLabel.Visible = false;
			checkTree(treeMenu.Nodes);
			// checkTree leaves checkLabel hidden only when it found no error.
			if (!checkLabel.Visible)
			{
				int groupId = Convert.ToInt32(Request.QueryString[0]);
				DataAccess.GetData myData1=new DataAccess.GetData();
				// Group id 0 is loaded only for its schema, and row becomes the template reused by
				// every addModuleAssign call.
				ds = myData1.GroupAssignByGroupId(0);
				row = ds.Tables["table"].NewRow();

				TemplatePrivilegeSet privilegeSetTable = new TemplatePrivilegeSet ();
				DataSet prililegeSet = privilegeSetTable.GetTemplatePrivilegeSet() ;

				Hashtable allNodesPrivilege = GetAllNodesPrivilege();

				string str = "";
				// str collects '<br>node：privileges' fragments for the operation log entry.
				addCheckMenu(prililegeSet,allNodesPrivilege,this.treeMenu.Nodes,groupId,ref str);
				SetOperationLog("普通用户组管理：授权","操作成功", "授权："+Request.QueryString[1]+str,0);

				// Registers the client function delayClose() to run when the response reaches the
				// browser.
				System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "delayClose();", true);
			}
		}

		//删除
		private void deleteMenu(int groupId,int menuId)
		{
			DataAccess.DeleteData deleteData=new DataAccess.DeleteData();
			deleteData.GroupAssign(groupId,menuId);
		}

		//添加
		private void addCheckMenu(DataSet prililegeSet, Hashtable allNodesPrivilege, TreeNodeCollection Nds, int groupId,ref string str)
		{
			foreach (TreeNode NowNode in Nds)
			{
				int menuId = -2;				
				
				try
				{
					// Privilege child nodes have values like 'canEdit12', which fail conversion
					// and become -2.
					menuId =Convert.ToInt32(NowNode.Value);
				}
				catch
				{
					menuId = -2;
				}
				// Every node's old assignment is deleted first, so unchecked nodes lose their
				// rights and checked nodes are rewritten.
				deleteMenu(groupId,menuId);
				{
					//添加
					bool check=false;
					if(NowNode.Checked)
					{
						string result=string.Empty;
						foreach (TreeNode ChildrenNode in NowNode.ChildNodes )
						{
							// A child with ShowCheckBox explicitly false and no children is a
							// privilege node. One such child is enough to build this menu's whole
							// privilege string, and check then stops descent into those children.
							if(ChildrenNode.ShowCheckBox != null && ChildrenNode.ShowCheckBox == false && ChildrenNode.ChildNodes.Count == 0 )
							{
								TemplatePrivilegeSet templatePrivilegeSet = new TemplatePrivilegeSet ();
								DataView dvPrililegeSet = templatePrivilegeSet.GetNodesPrivilegeSetByMenuId(Convert.ToInt32(NowNode.Value),prililegeSet) ;
								result = SetNodePrivilegeStr(dvPrililegeSet,allNodesPrivilege,Convert.ToInt32(NowNode.Value));
								check=true;
								break;
							}
						}
						// A checked node without privilege children is stored with an empty
						// privilege set.
						addModuleAssign(groupId, Convert.ToInt32(NowNode.Value), result);
					    str=str+"<br>"+NowNode.Text+"："+result;
					}
					if(NowNode.ChildNodes.Count != 0&& !check)
					{
						this.addCheckMenu(prililegeSet,allNodesPrivilege,NowNode.ChildNodes,groupId,ref str);
					}
				}
			}
		}
		#endregion

		//取得选中节点的权限集合
		private string SetNodePrivilegeStr(DataView nodePrivileges, Hashtable allNodePrivilege, int menuId)
		{
			string privilegeStr = string.Empty;
			for(int i = 0 ; i < nodePrivileges.Count ; i++)
			{
				// Looks up each privilege under name plus menuId, e.g. 'canEdit12', in the posted
				// values, giving 'canEdit=1|...' with the trailing '|' removed; at least one
				// privilege row is required.
				privilegeStr = privilegeStr + nodePrivileges[i]["privilegeName"].ToString() + "=" + allNodePrivilege[nodePrivileges[i]["privilegeName"].ToString() + menuId.ToString()].ToString() + "|";
			}
			return privilegeStr.Remove(privilegeStr.Length-1,1);
		}

		//取得全部节点的权限,并存入另一个哈希表中
		private Hashtable GetAllNodesPrivilege()
		{
			Hashtable allNodesPrivilegeTable=new Hashtable();
			// Hidden2 holds pairs like 'canEdit12=1|canAdd12=0|'; the trailing '|' is dropped
			// before the text is split into a key/value table.
			string allNodesPrivilegeStr = Hidden2.Value.Trim().Remove(this.Hidden2.Value.Trim().Length -1,1);

			string [] moudleStr =allNodesPrivilegeStr.Split('|');
			foreach(string moduleparam in moudleStr)
			{
				string[] temp = moduleparam.Split('=');
				allNodesPrivilegeTable.Add(temp[0],temp[1]);
			}
			return allNodesPrivilegeTable;
		}


		//在权限表中添加记录
		private void addModuleAssign(int groupId, int menuId, string privilegeSet)
		{
			// The shared row is overwritten on each call, and pkId 0 is passed to
			// ModifyData.groupAssign for every new assignment.
			row["privilegeSet"] =	privilegeSet; 
			row["groupId"] =groupId; 
			row["menuId"]  =menuId;
			row["pkId"]  =0;
			//添加权限表
			DataAccess.ModifyData myData = new DataAccess.ModifyData();
			myData.groupAssign(row);			
		}

		//全选
		protected void selectTrue_Click(object sender, System.EventArgs e)
		{
			// Only menu nodes change here; selectAll skips the privilege nodes.
			selectAll(this.treeMenu.Nodes,true);
		}

		protected void selectFalse_Click(object sender, System.EventArgs e)
		{
			selectAll(this.treeMenu.Nodes,false);
		}
	}
}
