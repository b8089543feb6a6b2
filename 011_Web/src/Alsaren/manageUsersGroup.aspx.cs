/*
 * Admin page that lists user groups in a grid and lets admins add, edit and delete them through
 * one shared form. HiddenField1 holds the pkId being edited, with "0" meaning add. The add
 * button's caption switches between "添 加" and "更 新" to tell add_Click which branch to take.
 * RowEditing sets both, and cancel_Click and groupDataBind reset them. checkItem blocks duplicate
 * names before saving, deletion is refused while users remain in the group, and the grid is
 * rebound after each save or delete.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DataAccess;
namespace Web.Alsaren
{ 
    public partial class manageUsersGroup : AdminPageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, before any binding or event handling.
            authorizationAdmin();
            if(!IsPostBack)
            {
                // Binds only on first load; later binds happen after a save or delete.
                groupDataBind();
            }
        }
        /// <summary>
        /// 绑定用户组信息
        /// </summary>
        private void groupDataBind()
        {
            // Every rebind also puts the form back into add mode, so a finished update does not
            // leave it in update mode.
            add.Text = "添 加";
            groupName.Text = "";
            explain.Text = "";
            cancel.Enabled = false;
            HiddenField1.Value = "0";

            GetData getData = new GetData();
            DataSet ds = new DataSet();
            ds = getData.usersGroup();
            GroupGridView.DataSource = ds;
            GroupGridView.DataBind();
            // Groups can be changed only when IsAdmin equals 4. For any other value the add button
            // is disabled and every row's edit and del links are hidden.
            if (IsAdmin != 4)
            {
                add.Enabled = false;
                for (int i = 0; i < GroupGridView.Rows.Count; i++)
                {
                    // Each row's template must hold LinkButtons with the IDs edit and del, or the
                    // as-casts give null and the next lines throw.
                    LinkButton btnEdit = GroupGridView.Rows[i].FindControl("edit") as LinkButton;
                    LinkButton btnDel = GroupGridView.Rows[i].FindControl("del") as LinkButton;
                    btnEdit.Visible = false;
                    btnDel.Visible = false;
                }
            }
        }
        /// <summary>
        /// 添加用户组信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void add_Click(object sender, EventArgs e)
        {
            ModifyData modifyData = new ModifyData();
            GetData getData = new GetData();
            DataSet ds = new DataSet();
            DataRow dr;
            // The caption, not a separate flag, picks update or insert, so this string must match
            // the one set in GroupGridView_RowEditing.
            if(add.Text=="更 新")
            {
                // An update needs the non-zero pkId recorded at edit time; "0" or empty means no
                // row was chosen, and the save is refused.
                if (HiddenField1.Value != "0" && HiddenField1.Value != "")
                {
                    if (groupName.Text.Trim() == "")
                    {
                        alert("用户组名称不能为空！");
                        return;
                    }

                    // Convert.ToInt32 throws if the hidden value is not numeric.
                    int pkid = Convert.ToInt32(HiddenField1.Value);
                    if (!checkItem(pkid, groupName.Text.Trim()))
                    {
                        alert("名称已存在，请重新输入！");
                        return;
                    }
                    // Loads the existing row and edits it in place. The table must be named
                    // "table" and hold the row, or Rows[0] throws.
                    ds = getData.usersGroupByPkId(pkid);
                    dr = ds.Tables["table"].Rows[0];
                    dr["groupName"] = groupName.Text.Trim();
                    dr["explain"] = explain.Text.Trim();
                }
                else
                {
                    alert("更新失败！");
                    return;
                }
            }
            else
            {
                if (groupName.Text.Trim() == "")
                {
                    alert("用户组名称不能为空！");
                    return;
                }

                if (!checkItem(0, groupName.Text.Trim()))
                {
                    alert("名称已存在，请重新输入！");
                    return;
                }
                // Querying pkId 0 serves here only to get a table with the right columns for
                // NewRow. The new row is not added to that table; it goes straight to
                // modifyData.UsersGroup.
                ds = getData.usersGroupByPkId(0);
                dr = ds.Tables["table"].NewRow();
                dr["pkId"] = 0;
                dr["groupName"] = groupName.Text.Trim();
                dr["explain"] = explain.Text.Trim();
                // A new group starts with all five of these flag columns at 0.
                dr["readInfoType"] = 0;//权限重新定义
                dr["Auditing"] = 0;
                dr["topRight"] = 0;
                dr["recommandRight"] = 0;
                dr["allowLogin"] = 0;
               
            }
            //添加或者修改保存后台数据;
            modifyData.UsersGroup(dr);
            //添加完成绑定数据
            groupDataBind();
        }
        /// <summary>
        /// 验证操作，true操作成功，false操作失败
        /// </summary>
        /// <param name="pkid"></param>
        /// <param name="groupname"></param>
        /// <returns></returns>
        private bool checkItem(int pkid,string groupname)
        {
            // Returns true when groupname may be used by pkid. For an add (pkid 0) that means no
            // group has the name. For an update, either no group has it or the single match is the
            // same row. For example, renaming group 5 to a name held only by group 5 gives true,
            // and by group 7 gives false. Two or more matches always give false.
            GetData getData = new GetData();
            DataSet ds = new DataSet();
            ds = getData.GetUsersGroupByGroupName(groupname);
            if (pkid == 0)
            {
                //添加
                if(ds.Tables["table"].Rows.Count>0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                if(ds.Tables["table"].Rows.Count>1)
                {
                    return false;
                   
                }
                else if (ds.Tables["table"].Rows.Count == 1)
                {
                    // Compares pkid with the first column of the matching row.
                    if (pkid == Convert.ToInt32(ds.Tables["table"].Rows[0][0]))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return true;
                }
            }
        }
        /// <summary>
        /// 用户组取消按钮，重置操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void cancel_Click(object sender, EventArgs e)
        {
            // Returns the form to add mode without touching the database or rebinding the grid.
            add.Text = "添 加";
            groupName.Text = "";
            explain.Text = "";
            HiddenField1.Value = "0";
            cancel.Enabled = false;
        }
        /// <summary>
        /// 删除该用户组操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void GroupGridView_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            try
            {
                // The pkId is read from the text of the row's first cell, so the grid's first
                // column must show it. A pkId of 0 deletes nothing, but the grid is still rebound.
                int pkid = Convert.ToInt32(GroupGridView.Rows[e.RowIndex].Cells[0].Text);
                if (pkid != 0)
                {
                    DataSet ds = new DataSet();
                    GetData geData = new GetData();
                    ds = geData.UsersByUsersGroupId(pkid);
                    // Deletion is refused while UsersByUsersGroupId returns any row.
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        alert("该用户组下还有用户，不能删除！");
                        return;
                    }
                    else
                    {
                        DeleteData deleteData = new DeleteData();
                        deleteData.usersGroup(pkid);
                    }
                }
                groupDataBind();
            }
            catch
            {
                // Any exception in the lookup, delete or rebind ends here, and the grid is not
                // rebound.
                alert("删除失败！请重试！");
            }
           
        }
        /// <summary>
        /// 修改用户组信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void GroupGridView_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // Copies the chosen group into the shared form and switches it to update mode; the
            // grid's EditIndex is left unchanged.
            int pkid = Convert.ToInt32(GroupGridView.Rows[e.NewEditIndex].Cells[0].Text);
            GetData getData = new GetData();
            DataSet ds = new DataSet();
            ds = getData.usersGroupByPkId(pkid);
            DataRow dr = ds.Tables["table"].Rows[0];
            groupName.Text = dr["groupName"].ToString();
            explain.Text = dr["explain"].ToString();
            add.Text = "更 新";
            // add_Click reads this pkId when saving the update.
            HiddenField1.Value = pkid.ToString();
            cancel.Enabled = true;
        }
    }
}
