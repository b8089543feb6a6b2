/*
 * Lets an administrator choose which menus another admin is assigned, using a check-box list. On
 * the first request it binds the menus from GetData.MenuByParentIdAndGradeId(0, 1000000) and puts
 * an extra item with value "0" first. It then ticks each item whose value matches a menuId in the
 * admin's saved assignments. On ok, it deletes every assignment for that admin and writes one row
 * per ticked item through ModifyData.AdminAssign, then logs the granted item texts.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using DataAccess;

namespace Web.Alsaren
{
    public class managerAccredit : AdminPageBase
    {
        /// <summary>
        /// Reads the first query string value by position, not by key, so the admin id must come
        /// first; a missing or non-numeric value throws.
        /// </summary>
        private int adminId
        {
            get
            {
                return Convert.ToInt32(Request.QueryString[0].ToString());
            }
        }
        //本ASP.NET文档类所对应的ASPX文档上若有文本框、按钮、下拉菜单、多选框等服务器端控件,必须在此添加定义
        protected HtmlForm Form1;
        protected CheckBoxList ckbAssign;
        protected Button ok;
        protected Label Label1;
        protected void Page_Load(object sender, EventArgs e)
        {
            authorizationAdmin();
            if (!IsPostBack)
            {
                // If the "name" parameter is absent the indexer gives null and ToString throws.
                this.ViewState["adminName"] = Request.QueryString["name"].ToString();
                // The list must be bound before initAdminAssign runs, because that method ticks
                // existing items.
                assignDataBind();
                initAdminAssign();
            }
        }
        private void assignDataBind()
        {
            DataSet parentMenu = new DataSet();
            GetData gd = new GetData();
            parentMenu = gd.MenuByParentIdAndGradeId(0, 1000000);
            ckbAssign.DataSource = parentMenu;
            ckbAssign.DataBind();
            ListItem valitem = new ListItem();
            valitem.Text = "弹出窗口";
            valitem.Value = "0";
            valitem.Selected = false;
            // The extra item sits at index 0 with value "0", so a saved menuId of 0 ticks it like
            // any other item.
            ckbAssign.Items.Insert(0, valitem);
        }
        private void initAdminAssign()
        {
            DataSet adminAssign = new DataSet();
            GetData gd = new GetData();
            adminAssign = gd.adminAssignByAdminId(adminId);
            DataView adminAssignType = new DataView();
            adminAssignType.Table = adminAssign.Tables["table"];
            foreach (DataRowView rowView in adminAssignType)
            {
                foreach (ListItem assign in ckbAssign.Items)
                {
                    // Values are compared as trimmed strings, so menuId 12 matches item value
                    // "12".
                    if (rowView["menuId"].ToString().Trim() == assign.Value.Trim())
                    {
                        assign.Selected = true;
                    }
                }
            }
        }
        private DataRow GetRow()
        {
            DataSet set = new DataSet();
            GetData data = new GetData();
            set = data.UsersByPkId(Convert.ToInt32(Request.QueryString[0].ToString()));
            DataRow row = set.Tables["table"].Rows[0];
            return row;
        }
        /// <summary>
        /// Returns a detached row carrying the assignment table's columns; the query only supplies
        /// that schema, and the row is never added to the table.
        /// </summary>
        private DataRow GetRowByAdminId()
        {
            DataSet set = new DataSet();
            GetData data = new GetData();
            set = data.adminAssignByAdminId(adminId);
            DataRow row = set.Tables["table"].NewRow();
            return row;
        }
        protected void ok_Click(object sender, EventArgs e)
        {
            string logStr = "";
            DeleteData deleAssign = new DeleteData();
            // Deleting first makes the saved set equal to the ticked items, so unticking
            // everything leaves the admin with no assignments.
            deleAssign.adminAssign(adminId);
            DataRow adminAssignRow = this.GetRowByAdminId();
            foreach (ListItem item in ckbAssign.Items)
            {
                if (item.Selected)
                {
                    // The one row object is refilled and passed to ModifyData.AdminAssign for each
                    // ticked item.
                    this.addAdminAssign(adminId, Convert.ToInt32(item.Value), adminAssignRow);
                    logStr += "<br>" + item.Text;
                }
            }
            Label1.Text = "授权成功！";
            // The logged name is the second query string value, read by position.
            base.SetOperationLog("管理员管理：授权", "操作成功", "授权：" + Request.QueryString[1] + logStr, 0);
        }
        private void addAdminAssign(int adminId, int menuId, DataRow row)
        {
            row["adminId"] = adminId;
            row["menuId"] = menuId;
            row["pkId"] = 0;
            ModifyData data = new ModifyData();
            data.AdminAssign(row);
        }
    }
}
