/*
 * Lets an administrator choose which menu modules a user (id and name taken by position from the
 * query string) may use, and set option values for each module's privileges. On first load, menu
 * fills ds with the menu rows and moduleInit loads the user's saved assignments. InitTree then
 * builds the checkbox tree from them, and BindTreeNode adds option nodes (HTML selects) under leaf
 * menus while gathering the chosen values into selNames and then Hidden1. ds must be filled before
 * InitTree and BindTreeNode read it. On save, checkTree rejects a checked node under an unchecked
 * parent, then addCheckMenu deletes and re-inserts each node's assignment using the pairs posted
 * in Hidden2.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;


using DataAccess;


namespace Web.Alsaren
{
    public class accredit : AdminPageBase
    {
        
        /// <summary>
        /// Holds the menu table ("table") on first load; in checkButton_Click it is replaced by an
        /// assignment table that is used only as the schema for row.
        /// </summary>
        protected DataSet ds;
        /// <summary>
        /// The user's saved assignments, one row per menuId, with the privilege values packed into
        /// privilegeSet.
        /// </summary>
        protected DataSet moduleAssign;
        /// <summary>
        /// Path of node texts joined by "--&gt;" that leads to the node currently being validated,
        /// used in the error message.
        /// </summary>
        protected string errorMessage;
        /// <summary>
        /// A single row that every addModuleAssign call overwrites and submits again.
        /// </summary>
        protected DataRow row;

        /// <summary>
        /// Collects "name+menuId=value|" pairs while option nodes are built; it starts out null on
        /// each request.
        /// </summary>
        private String selNames;

        protected System.Web.UI.WebControls.Label userName;
        protected System.Web.UI.WebControls.TreeView treeMenu;
        protected System.Web.UI.WebControls.Label checkLabel;
        protected System.Web.UI.WebControls.Button selectTrue;
        protected System.Web.UI.WebControls.Button selectFalse;
        protected System.Web.UI.WebControls.Button checkButton;
        protected HtmlInputHidden Hidden1;
        protected HtmlInputHidden Hidden2;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Runs on every request, postbacks included, before any tree or data work.
            this.authorizationAdmin();
            // 在此处放置用户代码以初始化页面
            if (!IsPostBack)
            {
                // The query string is read by position: index 0 must be the numeric user id and
                // index 1 the user name.
                int pkId = Convert.ToInt32(Request.QueryString[0]);
                string userName = Convert.ToString(Request.QueryString[1]);
                // The account named "admin" is shown with a fixed label instead of its name.
                if (userName.Trim() == "admin")
                {
                    userName = "默认注册用户权限";
                }
                else
                {
                    userName = "用户帐号：" + userName;
                }
                this.userName.Text = HttpUtility.HtmlEncode(userName);
                
                // The order matters: menu fills ds and moduleInit fills moduleAssign before
                // InitTree reads both, and BindTreeNode needs the finished tree.
                menu();
                moduleInit(pkId);
                InitTree(treeMenu.Nodes, 0);
                //构建节点权限
                TemplatePrivilegeSet set = new TemplatePrivilegeSet();
                DataSet prililegeSet = set.GetTemplatePrivilegeSet();
                BindTreeNode(treeMenu.Nodes, prililegeSet);

                GetData getData = new GetData();
                ds = getData.UsersByPkId(pkId);
                // The save button stays enabled, with setValues appended to its client onclick,
                // only when usersGroupId is "1"; otherwise it is disabled with a tooltip.
                if (ds.Tables[0].Rows[0]["usersGroupId"].ToString() == "1")
                {
                    checkButton.Attributes["onclick"] = checkButton.Attributes["onclick"] + "javascript:setValues();";
                }
                else
                {
                    checkButton.Enabled = false;
                    checkButton.ToolTip = "当前用户已使用用户组权限。";
                }
                treeMenu.Attributes["onclick"] = "javascript:OnTreeNodeChecked(20,event)";//父节点被选中时子节点被天选中
            }
        }


        private void GenerateTreeNodes(TreeNodeCollection Nds, ArrayList nodeTable)
        {
            DataView dv = new DataView();
            dv.Table = ds.Tables["table"];
            foreach (TreeNode Nd in Nds)
            {
                //子节点没有子节点，那么生成导航权限操作节点
                dv.RowFilter = "pkId=" + Nd.Value;
                if ((Nd.ChildNodes.Count == 0 && Nd.Parent!=null && dv[0]["parentId"].ToString() != "0") || Nd.Value == "0")
                {
                    TreeNode nd1 = new TreeNode();
                    SetNodesPrivilege(Nd, Convert.ToInt32(Nd.Value), nodeTable, Nd.Text, nd1);
                }
                else
                {
                    GenerateTreeNodes(Nd.ChildNodes, nodeTable);
                }
            }
            try
            {
                Hidden1.Value = selNames.Remove(selNames.Length - 1, 1);
            }
            catch
            {
                Hidden1.Value = selNames;
            }
        }


        //设置节点权限
        private void SetNodesPrivilege(TreeNode parentNode, int menuId, ArrayList nodeTable,string nodeText, TreeNode nd1)
        {
            TemplatePrivilegeSet set = new TemplatePrivilegeSet();
            int templateId = set.GetTemplateIdByMenuId(menuId);
            ArrayList rows = (ArrayList)nodeTable[0];

            //按钮权限操作
            for (int i = 0; i < 10; i++)
            {
                nd1 = (TreeNode)rows[0];
                TreeNode nd = new TreeNode();
                nd.ToolTip = "l";
                nd.ShowCheckBox = nd1.ShowCheckBox.Value;
                nd.Checked = nd1.Checked;
                nd.NavigateUrl = "javascript:";
                nd.Value = (nd1.Value).Replace("@menuId", menuId.ToString());
                nd.Text = (nd1.Text).Replace("@menuId", menuId.ToString());
                parentNode.ChildNodes.Add(nd);
            }

            selNames += TemplatePrivilegeSet.outputTable[templateId.ToString()].ToString().Replace("@menuId", menuId.ToString());

            Response.Flush();

        }


        private void menu()
        {
            DataSet mySds = new DataSet();
            GetData getData = new GetData();

            // An IsEqualAdmin value of 4 loads every menu; any other value loads only the menus
            // tied to UserId.
            if (IsEqualAdmin == 4)
            {
                mySds = getData.Accredit();
            }
            else
            {
                mySds = getData.Accredit(UserId);
            }

            DataRowCollection drc = mySds.Tables["table"].Rows;
            foreach (DataRow dr in drc)
            {
                // Null parents become 0 so that InitTree's "ParentId=0" filter picks these rows as
                // roots.
                if (dr.IsNull("parentId"))
                {
                    dr["parentId"] = 0;
                }
            }

            // When SupportASP() is not 1, the rows named '子站投稿' are dropped by copying the other
            // rows into a clone; Clone keeps the schema and table name, so later lookups of
            // ds.Tables["table"] still work.
            if (calderoFunctionControle.SupportASP() != 1)
            {
                DataRow[] dre = mySds.Tables[0].Select("name<>'子站投稿'");
                this.ds = new DataSet();
                DataTable dtable = mySds.Tables[0].Clone();
                dtable.Clear();
                foreach (DataRow dro in dre)
                {
                    dtable.ImportRow(dro);
                }
                this.ds.Tables.Add(dtable);
            }
            else
            {
                this.ds=mySds;
            }

        }

        /// <summary>
        /// Loads the saved assignments for the user being edited. InitTree uses them to pre-check
        /// nodes, and GetModuleParams uses them to restore option values.
        /// </summary>
        private void moduleInit(int pkId)
        {
            moduleAssign = new DataSet();
            GetData getData = new GetData();
            moduleAssign = getData.ModuleAssignByusersId(pkId);
        }

        /// <summary>
        /// Recursively adds the rows whose ParentId equals parentId, sorted by pkId, and then
        /// descends into each row's children.
        /// </summary>
        private void InitTree(TreeNodeCollection Nds, int parentId)
        {
            DataView dv = new DataView();

            TreeNode Nd;

            DataView dvMenu = new DataView();

            dvMenu.Table = moduleAssign.Tables["table"];

            dv.Table = ds.Tables["table"];
            dv.RowFilter = "ParentId=" + parentId;
            dv.Sort = "pkId";
            foreach (DataRowView drv in dv)
            {
                Nd = new TreeNode();
                // A node starts checked if any saved assignment row has this menu's pkId as its
                // menuId.
                dvMenu.RowFilter = "menuId=" + drv["pkId"].ToString();
                foreach (DataRowView drvMenu in dvMenu)
                {
                    Nd.Checked = true;
                }
                Nd.Value = drv["pkId"].ToString();
                Nd.Text = drv["name"].ToString();
                Nd.NavigateUrl = "javascript:";
                Nds.Add(Nd);
                string pId = drv["ParentId"].ToString();
                // A row with pkId 0 would filter on "ParentId=0" again and re-read the root level,
                // so recursion stops there.
                if (drv["pkId"].ToString() != "0")
                {
                    InitTree(Nd.ChildNodes, Convert.ToInt32(Nd.Value));
                }
            }
        }

        /// <summary>
        /// Starts validation at the roots: errorMessage is set to the root's text, and the root's
        /// checked state becomes the parent state for its children.
        /// </summary>
        private void checkTree(TreeNodeCollection Nds)
        {
            foreach (TreeNode Nd in Nds)
            {
                bool check = Nd.Checked;
                errorMessage = Nd.Text;

                if (Nd.ChildNodes.Count != 0)
                {
                    checkTree(Nd.ChildNodes, check);
                }
            }
        }

        /// <summary>
        /// The check argument is the parent's checked state. A checked node whose parent is
        /// unchecked shows checkLabel and an alert and stops scanning its siblings;
        /// checkButton_Click reads checkLabel.Visible as the failure flag.
        /// </summary>
        private void checkTree(TreeNodeCollection Nds, bool check)
        {
            foreach (TreeNode Nd in Nds)
            {
                bool cd = Nd.Checked;

                if (check == false)
                {
                    if (cd)
                    {
                        Nd.Expanded = true;
                        checkLabel.Visible = true;
                        // Example: unchecked root "A" with checked child "B" gives the path
                        // "A-->B".
                        errorMessage = errorMessage + "-->" + Nd.Text;
                        // The doubled backslashes put a literal \n\r escape into the client-side
                        // alert string, while the label uses <br>.
                        string alertMessage="在节点“" + errorMessage + "”处权限设置错误！\\n\\r因为它在上级没有选择的情况下选中权限，请重新设置！";
                        checkLabel.Text = "在节点“" + errorMessage + "”处权限设置错误！<br>因为它在上级没有选择的情况下选中权限，请重新设置！";
                        alert(alertMessage);
                        break;
                    }
                }


                if (Nd.ChildNodes.Count != 0)
                {
                    // errorMessage is saved and restored around the recursion, so each sibling's
                    // path starts from the same parent prefix.
                    string temp = errorMessage;
                    errorMessage = errorMessage + "-->" + Nd.Text;
                    checkTree(Nd.ChildNodes, cd);
                    errorMessage = temp;
                }
            }
        }

        private void selectAll(TreeNodeCollection Nds, bool check)
        {
            foreach (TreeNode Nd in Nds)
            {
                // Only nodes whose ShowCheckBox was never set are changed; option nodes have it
                // explicitly set to false, so they keep their state.
                if (!Nd.ShowCheckBox.HasValue)
                {
                    Nd.Checked = check;
                }
                if (Nd.ChildNodes.Count != 0)
                {
                    selectAll(Nd.ChildNodes, check);
                }
            }
        }

        /// <summary>
        /// Walks the tree and adds privilege option nodes under each leaf menu. A leaf is a node
        /// with no children, a parent and a non-zero parentId in its menu row, or any node whose
        /// value is "0".
        /// </summary>
        private void BindTreeNode(TreeNodeCollection Nds, DataSet prililegeSet)
        {
            DataView dv = new DataView();
            dv.Table = ds.Tables["table"];
            foreach (TreeNode Nd in Nds)
            {
                //子节点没有子节点，那么生成导航权限操作节点
                dv.RowFilter = "pkId=" + Nd.Value;
                if ((Nd.ChildNodes.Count == 0 && Nd.Parent != null && dv[0]["parentId"].ToString() != "0") || Nd.Value == "0")
                {
                    addNodesPrivilege(Nd.ChildNodes, Convert.ToInt32(Nd.Value), prililegeSet);
                }
                else
                {
                    BindTreeNode(Nd.ChildNodes, prililegeSet);
                }
            }
            // Each level of recursion rewrites Hidden1, so the outermost call writes the complete
            // list last. Dropping the trailing '|' turns "a12=1|b12=0|" into "a12=1|b12=0". If
            // selNames is still null, Remove throws and the catch stores it unchanged.
            try
            {
                Hidden1.Value = selNames.Remove(selNames.Length - 1, 1);
            }
            catch
            {
                Hidden1.Value = selNames;
            }
        }

        //设置节点权限
        private void addNodesPrivilege(TreeNodeCollection parentNode, int menuId, DataSet prililegeSet)
        {
            TemplatePrivilegeSet set = new TemplatePrivilegeSet();

            // Returns the privilege definitions for this menu; each one becomes a node without a
            // checkbox whose value is privilegeName followed by the menuId.
            DataView dv = set.GetNodesPrivilegeSetByMenuId(menuId, prililegeSet);
            //模块已授权的权限参数
            Hashtable nodePrivilegeParams = GetModuleParams(menuId);
            //按钮权限操作
            for (int i = 0; i < dv.Count; i++)
            {
                string privilegeName = dv[i]["privilegeName"].ToString();
                string nameRemark = dv[i]["nameRemark"].ToString();
                string accreditValue = dv[i]["accreditValue"].ToString();
                string accreditRemark = dv[i]["accreditRemark"].ToString();
                string showType = dv[i]["showType"].ToString();
                TreeNode nd = new TreeNode();
                nd.ShowCheckBox = false;
                nd.Checked = false;
                nd.Value = privilegeName + menuId;
                nd.NavigateUrl = "javascript:";
                // When a value was saved for this privilege, the seven-argument SetNodeText
                // preselects it; otherwise the six-argument overload applies its default.
                if (nodePrivilegeParams.Count != 0 && nodePrivilegeParams[privilegeName] != null)
                {
                    // Note the argument mapping: nameRemark goes into SetNodeText's privilegeName
                    // parameter and privilegeName into its privilegeValue parameter.
                    nd.Text = SetNodeText(menuId, nameRemark, privilegeName, accreditRemark, accreditValue, nodePrivilegeParams[privilegeName].ToString(), showType);
                }
                else
                {
                    nd.Text = SetNodeText(menuId, nameRemark, privilegeName, accreditRemark, accreditValue,  showType);
                }

                parentNode.Add(nd);
            }
        }

        /// <summary>
        /// Only showType "select" (trimmed, any case) produces text; any other type gives an empty
        /// string and adds nothing to selNames. The select id is privilegeValue+menuId, the same
        /// key used in selNames and later looked up in Hidden2.
        /// </summary>
        private string SetNodeText(int menuId, string privilegeName, string privilegeValue, string accreditRemark, string accreditValue, string modulePrivilegeValue, string showType)
        {
            string nodeText = string.Empty;
            if (showType.ToLower().Trim() == "select")
            {
                nodeText = privilegeName + "<select id=\"" + privilegeValue + menuId.ToString() + "\" onchange=\"changeValue(this.id," + menuId.ToString() + ", this.options[this.selectedIndex].value)\">";

                // Labels and values are paired by index, so accreditValue needs at least as many
                // '|'-separated entries as accreditRemark.
                string[] arrayRemark = accreditRemark.Split('|');

                string[] arrayValue = accreditValue.Split('|');
                int select = 0;
                for (int i = 0; i < arrayRemark.Length; i++)
                {
                    // Only the first value that equals the saved value (trimmed, case-insensitive)
                    // is marked selected. Example: values "0|1" with saved "1" selects the second
                    // option.
                    if (arrayValue[i].Trim().ToLower() == modulePrivilegeValue.Trim().ToLower() && select == 0)
                    {
                        nodeText = nodeText + "<option selected value=" + arrayValue[i].Trim() + ">" + arrayRemark[i].Trim() + "</option>";
                        select = 1;
                    }
                    else
                    {

                        nodeText = nodeText + "<option value=" + arrayValue[i].Trim() + ">" + arrayRemark[i].Trim() + "</option>";
                    }
                }

                nodeText = nodeText + "</select>";

                // If a saved value matched, it is recorded as-is; otherwise the first option's
                // value is recorded. Example: privilegeValue "p", menuId 12, saved "1" adds
                // "p12=1|".
                if (select == 1)
                {
                    selNames = selNames + privilegeValue + menuId.ToString() + "=" + modulePrivilegeValue + "|";
                }
                else
                {
                    selNames = selNames + privilegeValue + menuId.ToString() + "=" + arrayValue[0] + "|";
                }



            }


            return nodeText;
        }

        /// <summary>
        /// The default used when nothing is saved: the second option (index 1) is preselected and
        /// recorded, so accreditValue needs at least two entries.
        /// </summary>
        private string SetNodeText(int menuId, string privilegeName, string privilegeValue, string accreditRemark, string accreditValue, string showType)
        {
            string nodeText = string.Empty;
            if (showType.ToLower().Trim() == "select")
            {
                nodeText = privilegeName + "<select id=\"" + privilegeValue + menuId.ToString() + "\" onchange=\"changeValue(this.id," + menuId.ToString() + ", this.options[this.selectedIndex].value)\">";

                string[] arrayRemark = accreditRemark.Split('|');


                string[] arrayValue = accreditValue.Split('|');
                int select = 0;

                for (int i = 0; i < arrayRemark.Length; i++)
                {
                    // For canAuditContribute no option gets the selected attribute, so the browser
                    // shows the first one, and the first value is what gets recorded.
                    if (select == 0 && i == 1 && privilegeValue != "canAuditContribute")
                    {
                        nodeText = nodeText + "<option selected value=" + arrayValue[i].Trim() + ">" + arrayRemark[i].Trim() + "</option>";
                        select = 1;
                    }
                    else
                    {

                        nodeText = nodeText + "<option value=" + arrayValue[i].Trim() + ">" + arrayRemark[i].Trim() + "</option>";

                    }
                }

                nodeText = nodeText + "</select>";

                if (privilegeValue == "canAuditContribute")
                {
                    selNames = selNames + privilegeValue + menuId.ToString() + "=" + arrayValue[0] + "|";
                }
                else
                {
                    selNames = selNames + privilegeValue + menuId.ToString() + "=" + arrayValue[1] + "|";//初始选中
                }


            }


            return nodeText;
        }


        //得到以前保存的栏目模块权限参数
        private Hashtable GetModuleParams(int menuId)
        {
            // Parses the saved privilegeSet "name=value|name=value" into a table keyed by name. A
            // missing row or an empty string gives an empty table; a repeated name makes
            // Hashtable.Add throw.
            Hashtable nodePrivilegeParams = new Hashtable();

            DataView dv = new DataView();
            dv.Table = moduleAssign.Tables["table"];
            dv.RowFilter = "menuId=" + menuId;
            if (dv.Count != 0)
            {
                string prililegeStr = dv[0]["privilegeSet"].ToString();

                if (prililegeStr.Trim() != string.Empty)
                {
                    foreach (string str in prililegeStr.Split('|'))
                    {
                        string[] array = str.Split('=');
                        nodePrivilegeParams.Add(array[0], array[1]);
                    }
                }
            }
            return nodePrivilegeParams;

        }

        /// <summary>
        /// Saves only if validation left checkLabel hidden. A fresh ds from
        /// ModuleAssignByusersId(0) supplies the column schema for row before any node is written.
        /// </summary>
        protected void checkButton_Click(object sender, System.EventArgs e)
        {
            checkLabel.Visible = false;
            checkTree(treeMenu.Nodes);

            if (!this.checkLabel.Visible)
            {
                int pkId = Convert.ToInt32(Request.QueryString[0]);

                GetData getData = new GetData();
                ds = getData.ModuleAssignByusersId(0);

                row = ds.Tables["table"].NewRow();

                TemplatePrivilegeSet set = new TemplatePrivilegeSet();
                DataSet prililegeSet = set.GetTemplatePrivilegeSet();
                // These are the posted option values keyed as privilegeName+menuId, which
                // SetNodePrivilegeStr looks up.
                Hashtable allNodesPrivilege = GetAllNodesPrivilege();
                string outputStr = "";
                addCheckMenu(prililegeSet, allNodesPrivilege, treeMenu.Nodes, pkId,ref outputStr);

                // Records the user name and the per-module privilege summary built by addCheckMenu
                // in the operation log, then registers delayClose as a startup script.
                this.SetOperationLog("普通用户管理：授权", "操作成功", "授权：" + Request.QueryString[1] + outputStr, 0);
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "delayClose();", true);
            }
        }

        //删除权限
        private void deleteMenu(int usersId, int menuId)
        {
            DeleteData deteleData = new DeleteData();
            deteleData.ModuleAssign(usersId, menuId);

        }

        /// <summary>
        /// Walks the tree, first deleting every node's assignment, so unchecked modules lose
        /// theirs, then inserting a row for each checked node.
        /// </summary>
        private void addCheckMenu(DataSet prililegeSet, Hashtable allNodesPrivilege, TreeNodeCollection Nds, int usersId, ref string str)
        {
            foreach (TreeNode Nd in Nds)
            {
                int id = -2;
                try
                {
                    // Option node values such as "p12" are not numbers, so they become -2 before
                    // the delete call.
                    id = Convert.ToInt32(Nd.Value);
                }
                catch
                {
                    id = -2;
                }

                deleteMenu(usersId, id);//清除模块

                //模块权限记录

                bool deleteLoop = false;
                if (Nd.Checked)
                {
                    string str1 = string.Empty;
                    //设置树节点权限：遍历当前节点下的所有子节点，找到分类操作按钮节点
                    foreach (TreeNode cNd in Nd.ChildNodes)
                    {
                        //树节点权限操作 按钮
                        if (cNd.ShowCheckBox == false && cNd.ChildNodes.Count == 0)//只有子节点可以有权限设置
                        {
                            TemplatePrivilegeSet set = new TemplatePrivilegeSet();
                            DataView dv = set.GetNodesPrivilegeSetByMenuId(Convert.ToInt32(Nd.Value), prililegeSet);
                            //设置权限参数值
                            str1 = SetNodePrivilegeStr(dv, allNodesPrivilege, Convert.ToInt32(Nd.Value));
                            // The rest of this node's children are option nodes, so descending
                            // below it is skipped.
                            deleteLoop = true;
                            break;
                        }
                    }

                   

                    //插入模块权限设置
                    addModuleAssign(usersId, Convert.ToInt32(Nd.Value), str1);

                    //输出日志
                    str += "<br>" + Nd.Text + "：" + str1;
                }

                if (Nd.ChildNodes.Count != 0 && !deleteLoop)
                {
                    addCheckMenu(prililegeSet, allNodesPrivilege, Nd.ChildNodes, usersId, ref str);
                }
            }
        }

        /// <summary>
        /// Builds "name=value|..." for one menu by looking up each privilege name plus menuId in
        /// the posted table. Example: names p and q for menu 12 give "p=1|q=0". The caller reaches
        /// this only after finding an option node, so there is at least one row and a trailing '|'
        /// for Remove to drop.
        /// </summary>
        private string SetNodePrivilegeStr(DataView nodePrivileges, Hashtable allNodePrivilege, int menuId)
        {
            string str = string.Empty;
            for (int j = 0; j < nodePrivileges.Count; j++)
            {
                str = str + nodePrivileges[j]["privilegeName"].ToString() + "=" + allNodePrivilege[nodePrivileges[j]["privilegeName"].ToString() + menuId.ToString()].ToString() + "|";
            }
            return str.Remove(str.Length - 1, 1);
        }

        private Hashtable GetAllNodesPrivilege()
        {
            Hashtable ht = new Hashtable();

            // Expects Hidden2 in the same "key=value|" format as selNames, ending with a '|' that
            // is removed before the split. Each key is privilegeName+menuId, and a repeated key
            // makes Add throw.
            string str = Hidden2.Value.Trim().Remove(Hidden2.Value.Trim().Length - 1, 1);
            foreach (string str1 in str.Split('|'))
            {
                string[] array = str1.Split('=');

                ht.Add(array[0], array[1]);
            }
            return ht;
        }

        /// <summary>
        /// Overwrites the shared row's fields for this user and menu, with pkId 0, and hands it to
        /// ModifyData.moduleAssign.
        /// </summary>
        private void addModuleAssign(int usersId, int menuId, string privilegeSet)
        {
            row["privilegeSet"] = privilegeSet;
            row["usersId"] = usersId;
            row["menuId"] = menuId;
            row["pkId"] = 0;

            ModifyData modifyData = new ModifyData();
            modifyData.moduleAssign(row);
        }

        /// <summary>
        /// Checks all menu nodes on the server side; option nodes are left alone by selectAll.
        /// </summary>
        protected void selectTrue_Click(object sender, EventArgs e)
        {
            this.selectAll(treeMenu.Nodes, true);

        }

        protected void selectFalse_Click(object sender, EventArgs e)
        {
            this.selectAll(treeMenu.Nodes, false);

        }
    }



}
