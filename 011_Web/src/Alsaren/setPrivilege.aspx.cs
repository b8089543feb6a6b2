/*
 * Renders one tree node for each privilege in the pSet request value, for the menu given by
 * menuId, and does so only on the first load. Page_Load splits pSet into name=value pairs, narrows
 * the menu's privilege rows to each name in turn and asks SetNodeText for that node's HTML. The
 * menu id and the raw pSet are kept in two hidden inputs, and the menu name plus a suffix becomes
 * the title.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Web.Alsaren
{
    public class setPrivilege : AdminPageBase
    {
        protected string title;
        protected System.Data.DataSet ds;
        protected System.Data.DataRow row;
    
    
        protected System.Web.UI.HtmlControls.HtmlForm form1;
    
        protected System.Web.UI.WebControls.TreeView treeView;
    
        protected System.Web.UI.HtmlControls.HtmlInputHidden Hidden1;
    
        protected System.Web.UI.HtmlControls.HtmlInputHidden Hidden2;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                this.Hidden1.Value = this.menuId.ToString();
                this.Hidden2.Value = this.privilegeStr;
                TemplatePrivilegeSet templatePrivilegeSet = new TemplatePrivilegeSet();
                DataSet set = templatePrivilegeSet.GetTemplatePrivilegeSet();
                DataView drv = templatePrivilegeSet.GetNodesPrivilegeSetByMenuId(this.menuId, set);
                this.title = templatePrivilegeSet.GetMenuNameByMenuId(this.menuId) + "授权";
                // pSet is read as pairs separated by '|', each written name=value; empty pieces
                // are dropped, so "a=1||" gives one pair.
                string[] strArray = this.Hidden2.Value.Trim().Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                // With no pairs, a script that closes the window is sent and the response ends
                // there.
                if (strArray.Length == 0)
                {
                    base.Response.Write("<script>window.close();</script>");
                    base.Response.End();
                }
                else
                {
                    for (int i = 0; i < strArray.Length; i++)
                    {
                        string[] strArray2 = strArray[i].Split(new char[] { '=' });
                        // view2 is the same DataView object as drv, not a copy, so each pass
                        // replaces the filter set by the previous one.
                        DataView view2 = drv;
                        // Single quotes are doubled so that a name containing one stays inside the
                        // filter's string literal.
                        view2.RowFilter = "privilegeName='" + strArray2[0].Replace("'", "''") + "'";
                        TreeNode child = new TreeNode();
                        child.ShowCheckBox = false;
                        child.Checked = false;
                        child.Value = strArray2[0];
                        child.NavigateUrl = "javascript:";
                        child.Text = this.SetNodeText(this.menuId, view2, strArray2[0], strArray2[1]);
                        this.treeView.Nodes.Add(child);
                    }
                }
            }
        }

        /// <summary>
        /// Returns select HTML only when the first filtered row's showType is "select", ignoring
        /// case and surrounding spaces; otherwise it returns an empty string. accreditRemark and
        /// accreditValue are '|'-separated lists read in step, giving each option's label and
        /// value.
        /// </summary>
        private string SetNodeText(int menuId, DataView drv, string privilegeName, string privilegeValue)
        {
            string str = string.Empty;
            if (drv[0]["showType"].ToString().ToLower().Trim() == "select")
            {
                str = drv[0]["nameRemark"].ToString() + "<select id=\"" + HttpUtility.HtmlAttributeEncode(privilegeName) + "\" onchange=\"changeValue(this.id,this.options[this.selectedIndex].value)\">";
                string[] strArray = drv[0]["accreditRemark"].ToString().Split(new char[] { '|' });
                string[] strArray2 = drv[0]["accreditValue"].ToString().Split(new char[] { '|' });
                int num = 0;
                for (int i = 0; i < strArray.Length; i++)
                {
                    // An option is marked selected when its value equals privilegeValue, or when
                    // it is the second option, none has been marked yet and the name is not
                    // canAuditContribute. With values "0|1|2" and privilegeValue "0", option 0 is
                    // marked and the second is skipped because num is already 1.
                    if ((((num == 0) && (i == 1)) && (privilegeName != "canAuditContribute")) || (privilegeValue == strArray2[i].Trim()))
                    {
                        str = str + "<option value=\"" + strArray2[i].Trim() + "\" selected >" + strArray[i].Trim() + "</option>";
                        num = 1;
                    }
                    else
                    {
                        str = str + "<option value=\"" + strArray2[i].Trim() + "\">" + strArray[i].Trim() + "</option>";
                    }
                }
                str = str + "</select>";
            }
            return str;
        }

        /// <summary>
        /// Any failure reading or parsing menuId, including a missing parameter, yields -1; userId
        /// follows the same rule, and privilegeStr falls back to an empty string.
        /// </summary>
        private int menuId
        {
            get
            {
                try
                {
                    return Convert.ToInt32(this.Request.Params["menuId"].ToString());
                }
                catch
                {
                    return -1;
                }
            }
        }

        private string privilegeStr
        {
            get
            {
                try
                {
                    return this.Request.Params["pSet"].ToString();
                }
                catch
                {
                    return "";
                }
            }
        }

        private int userId
        {
            get
            {
                try
                {
                    return Convert.ToInt32(this.Request.Params["userId"].ToString());
                }
                catch
                {
                    return -1;
                }
            }
        }
    }
}
