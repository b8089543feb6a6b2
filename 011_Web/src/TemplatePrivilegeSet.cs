/*
 * Reads template privilege definitions from the database and turns them into per-template
 * permission editors. GetTemplatePrivilegeSet and privilegeTable cache their results in static
 * fields shared by every instance, so the data is loaded once and reused. outputTable is filled
 * only as a side effect of privilegeTable. For each "select" privilege, SetNodes builds a tree
 * node holding an HTML drop-down and appends the default name=value pair to a '|'-separated
 * string, the same format ConvertToPurviewData parses. The nested enums give numeric codes for
 * manuscript states and for the recommend and top flags.
 */
using System;
using System.Data;
using System.Collections;
using System.Web.UI.WebControls;
namespace Web
{
	public class TemplatePrivilegeSet
	{
		private static DataSet privilegeSet;
		public static Hashtable outputTable;
		private static ArrayList privileges;
		public TemplatePrivilegeSet()
		{
		}
		public DataSet GetTemplatePrivilegeSet()
		{
            if (privilegeSet == null)
			{
				DataAccess.GetData inMenu = new DataAccess.GetData();
                privilegeSet = inMenu.GetTemplatePrivilegeSet();
			}
            return privilegeSet;
		}
        public DataView GetNodesPrivilegeSetByMenuId(int menuId, DataSet templatePrivilegeSet)
		{
			DataView dvNodesPrivilege = new DataView();
			int templateId = -1;
			// Menu id 0 uses the fixed template id 5, as GetTemplateIdByMenuId does; a menu
			// without a template row filters on -1.
			if(menuId != 0)
			{
				templateId = GetTemplateIdByMenuId(menuId);
			}
			else
			{
				templateId = 5;
			}
            dvNodesPrivilege.Table = templatePrivilegeSet.Tables[0];
			dvNodesPrivilege.RowFilter = "templateId=" + templateId.ToString();
			return dvNodesPrivilege;
		}
        public int GetTemplateIdByMenuId(int menuId)
		{
            if (menuId == 0)
            {
                return 5;
            }
            DataAccess.GetData inMenu = new DataAccess.GetData();
            DataSet ds = inMenu.GetTemplateByMenuId(menuId);
            if (ds.Tables[0].Rows.Count != 0)
            {
                return (int)ds.Tables[0].Rows[0]["templateId"];
            }
            return -1;
		}
		public string GetMenuNameByMenuId(int menuId)
		{
			DataAccess.GetData inMenu = new DataAccess.GetData();
			DataSet ds = inMenu.GetTemplateByMenuId(menuId);
			if (ds.Tables[0].Rows.Count != 0)
			{
				return ds.Tables[0].Rows[0]["menuName"].ToString();
			}
			return "弹出窗口";
		}
		public ArrayList privilegeTable()
		{
			// Rebuilds only when the cache is empty, so a load that found nothing is retried on
			// the next call.
			if (privileges == null || privileges.Count == 0)
			{
				ArrayList nodesArray = new ArrayList();
				Hashtable outTable = new Hashtable();
				DataSet dataSet = null;
				DataAccess.GetData s = new DataAccess.GetData();
				dataSet = s.Template();
				DataView templateDataView = dataSet.Tables[0].DefaultView;
				DataSet privilegeSet = GetTemplatePrivilegeSet();
				DataView dvTemplatePrivilege = privilegeSet.Tables[0].DefaultView;
				if (dvTemplatePrivilege.Count != 0)
				{
					foreach (DataRowView dr in templateDataView)  
					{
						// dv is the same view object for every template; its RowFilter is replaced
						// on each pass before it is read.
						DataView dv = dvTemplatePrivilege;
						string templateId = dr["pkId"].ToString();
						dv.RowFilter = "templateId=" + templateId;
						if (dv.Count != 0)
						{
							string outStr = string.Empty;
							ArrayList nodes = new ArrayList();
							nodes = SetNodes(templateId, dv, ref outStr);
							nodesArray.Add(nodes);
							outTable.Add(templateId, outStr);
						}
					}
				}
				privileges = nodesArray;
				outputTable = outTable;
			}
			return privileges;
		}
        private ArrayList SetNodes(string templateId, DataView dvPrivilege, ref string outStr)
		{
			ArrayList nodes = new ArrayList();
			foreach (DataRowView dr in dvPrivilege)    
			{
				string nodeText = string.Empty;
				if (dr["showType"].ToString().ToLower() == "select")
				{
					TreeNode node = new TreeNode();
					node.ShowCheckBox = false;
					node.Checked = false;
					node.NavigateUrl = "http://#";
					// The literal text @menuId stays in the value, the select id and the onchange
					// call.
					node.Value = dr["privilegeName"].ToString() + "@menuId";
					nodeText = dr["nameRemark"] + "<select id=\"" + dr["privilegeName"].ToString() + "@menuId\" onchange=\"changeValue(this.id, @menuId, this.options[this.selectedIndex].value)\">"; 
					string[] tempArray = dr["accreditRemark"].ToString().Split('|');
					string[] tempArrayValue = dr["accreditValue"].ToString().Split('|');
					int selectedFlag=0;
					for (int i = 0; i < tempArray.Length; i++)
					{
                        // Preselects the second option for every privilege except
                        // canAuditContribute, which keeps the first; the default written to outStr
                        // below mirrors this. E.g. accreditValue "0|1" records canAdd@menuId=1 but
                        // canAuditContribute@menuId=0.
                        if (selectedFlag == 0 && i == 1 && dr["privilegeName"].ToString().Trim() != "canAuditContribute")
						{
							nodeText += "<option selected value=" + tempArrayValue[i].Trim() + ">" + tempArray[i].Trim() + "</option>";
							selectedFlag=1;
						}
						else
						{
							nodeText += "<option value=" + tempArrayValue[i].Trim() + ">" + tempArray[i].Trim() + "</option>";
						}
					}
					nodeText += "</select>";
					node.Text = nodeText;
					nodes.Add(node);
                    if (dr["privilegeName"].ToString().Trim() == "canAuditContribute")
                    {
                        outStr += dr["privilegeName"].ToString().Trim() + "@menuId=" + tempArrayValue[0] + "|";
                    }
                    else
                    {
                        outStr += dr["privilegeName"].ToString().Trim() + "@menuId=" + tempArrayValue[1] + "|";
                    }
				}
			}
			return nodes;
		}
        public enum ContributeAudit : int
        {
            forAuditing =0,
            audited = 1,
            notAudit = 2,
            rejected = 3,
            locked = 4,
            onEdit = 5
        }
        public enum NewsAudit : int
        {
            forAuditing = 0,
            audited = 1
        }
        public enum Recommand : int
        {
            noRecomend = 0,
            recommend = 1
        }
        public enum Top : int
        {
            noTop = 0,
            top = 1
        }
	}
}
