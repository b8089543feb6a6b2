/*
 * Code-behind for a page that adds or edits one link group row. On first load it fills the grade
 * list, enables the button according to the user's rights for menuId, and loads the row for pkId
 * when the query string has exactly three entries. Saving reloads the row through the same query,
 * or appends a new row when pkId is 0, and fills it from the form. It then writes the row with
 * ModifyData.updateRow, logs the action, and closes the dialog by script.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data.SqlClient;

namespace Web.User
{
    /// <summary>
    /// 文字链接组添加（manageLinkGroup 的新增与编辑：addlinkgroup.aspx?bigClassId=&amp;menuId=[&amp;pkId=]）
    /// </summary>
    public class addlinkgroup : UserPageBase
    {
        protected HtmlForm addLinkGroup;
        protected TextBox name;
        protected CheckBox isShow;
        protected TextBox ordering;
        protected DropDownList grade;
        protected Button add;
        protected Label lbTip;

        protected void Page_Load(object sender, EventArgs e)
        {
            next = Request.Url.ToString();
            bool canManage = true;
            // canManage starts as true and is passed by ref. Whatever value authorizationUser
            // leaves in it decides whether the button is enabled.
            authorizationUser(menuId, ref canManage);
            if (!IsPostBack)
            {
                dropDownGrade(grade);
                add.Enabled = canManage;
                add.Text = "添 加";
                // Only the number of entries is checked, not their keys. With three entries the
                // page loads a row and labels the button as an update; otherwise it stays in add
                // mode.
                if (Request.QueryString.Count == 3)
                {
                    getData();
                    add.Text = "更 新";
                }
            }
        }

        private void getData()
        {
            DataAccess.GetData gd = new DataAccess.GetData();
            string sql = gd.LinkGroupByPkId(pkId, GradeId, backGateId);
            DataSet ds = gd.FillDataSet(sql, CommandType.Text, null);
            // The form is filled only when exactly one row comes back. Otherwise the fields stay
            // empty.
            if (ds.Tables[0].Rows.Count == 1)
            {
                DataRow dr = ds.Tables[0].Rows[0];
                name.Text = dr["name"].ToString();
                ordering.Text = dr["ordering"].ToString();
                dropDown(grade, dr["grade"].ToString());
                // isShow is stored as 1 or 0. Any other value leaves the box unchecked.
                isShow.Checked = dr["isShow"].ToString() == "1";
            }
        }

        protected void add_Click(object sender, EventArgs e)
        {
            if (name.Text.Trim() == "")
            {
                alert("链接组名称不能为空!");
                return;
            }
            // pkId is 0 when the query string has no valid id, and SaveRow then inserts a new row.
            SaveRow(pkId);
        }

        private void SaveRow(int pkId)
        {
            DataAccess.GetData gd = new DataAccess.GetData();
            string sql = gd.LinkGroupByPkId(pkId, GradeId, backGateId);
            DataSet ds = gd.FillDataSet(sql, CommandType.Text, null);
            DataRow dr;
            if (pkId == 0)
            {
                dr = ds.Tables[0].NewRow();
                ds.Tables[0].Rows.Add(dr);
                // Only a new group gets the menu, class and a priority of 0. An edit keeps the
                // stored values for these.
                dr["pkId"] = 0;
                dr["MenuId"] = menuId;
                dr["bigClassId"] = bigClassId;
                dr["priority"] = 0;
            }
            else
            {
                dr = ds.Tables[0].Rows[0];
            }
            int order;
            // TryParse sets order to 0 when the text is not a number, so a blank or invalid
            // ordering is saved as 0.
            int.TryParse(ordering.Text.Trim(), out order);
            dr["name"] = name.Text.Trim();
            dr["ordering"] = order;
            dr["isShow"] = isShow.Checked ? 1 : 0;
            dr["gate"] = 0;
            dr["gradeId"] = Convert.ToInt32(grade.SelectedItem.Value);
            dr["updateTime"] = DateTime.Now;
            dr["updateIp"] = Request.UserHostAddress;
            dr["userId"] = UserId;
            if (DataAccess.ModifyData.updateRow(dr, "linkGroup", "pkid"))
            {
                lbTip.Text = "操作成功！(...1秒后自动关闭)";
                // The log entry differs between new and edited groups. Both are written only after
                // updateRow succeeds.
                if (pkId == 0)
                {
                    SetOperationLog("文字链接组管理：新增文字链接组", "操作成功", "新增文字链接组：" + name.Text, 1);
                }
                else
                {
                    SetOperationLog("文字链接组管理：编辑文字链接组", "操作成功", "编辑文字链接组：" + name.Text, 1);
                }
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "delayClose();", true);
            }
            else
            {
                lbTip.Text = "操作失败！";
            }
        }

        public int pkId
        {
            get
            {
                try
                {
                    // Convert.ToInt32 returns 0 for a missing (null) value. A non-numeric or
                    // overflowing value throws and is caught below, so it also gives 0.
                    return Convert.ToInt32(Request.QueryString["pkId"]);
                }
                catch
                {
                    return 0;
                }
            }
        }
    }
}
