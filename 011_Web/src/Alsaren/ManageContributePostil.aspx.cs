/*
 * Manages annotation entries shown in a grid, with one title and content form used for both adding
 * and editing. The id in ViewState["pkId"] sets the mode: 0 means the next save builds a new row,
 * and any other value means it updates the row loaded by that id. Grid commands either switch the
 * form to edit mode or delete a row. Each save or delete ends with adminDataBind, which reloads
 * the grid and returns the form to add mode.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using DataAccess;

namespace Web.Alsaren
{
    public class ManageContributePostil : AdminPageBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.TextBox txtTitle;
        protected System.Web.UI.WebControls.TextBox txtContent;
        protected System.Web.UI.WebControls.Button add;
        protected System.Web.UI.WebControls.DataGrid adminDataGrid;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Authorization runs on every request, postbacks included, before any handler can
            // change data.
            authorizationAdmin();

            if (!IsPostBack)
            {
                // Binding only on the first load keeps the grid items restored from ViewState, so
                // command events can find the clicked row.
                adminDataBind();
            }
        }

        //绑定数据
        private void adminDataBind()
        {
            this.txtTitle.Text = "";
            this.txtContent.Text = "";
            this.add.Text = "添 加";
            this.ViewState["pkId"] = 0;
           
            GetData get = new GetData();
            DataSet ds = new DataSet();
            ds = get.GetAllContributePostil();

            this.adminDataGrid.DataSource = ds;
            this.adminDataGrid.DataBind();

            foreach (DataGridItem _item in this.adminDataGrid.Items)
            {
                LinkButton _edit = (LinkButton)_item.FindControl("btnEdit");
                LinkButton _del = (LinkButton)_item.FindControl("btnDel");

                // Column 3 is read as a flag before it is overwritten with display text. A value
                // of "1" locks the row's edit and delete buttons and shows 是; any other value
                // leaves them enabled and shows 否.
                if (_item.Cells[3].Text.Trim() == "1")
                {
                    _edit.Enabled = false;
                    _del.Enabled = false;

                    _item.Cells[3].Text = "是";
                }
                else
                {
                    _edit.Enabled = true;
                    _del.Enabled = true;

                    _item.Cells[3].Text = "否";
                }
            }       
        }

        //添加修改按钮
        protected void add_Click(object sender, EventArgs e)
        {
            int pkId = Convert.ToInt32(this.ViewState["pkId"]);

            ModifyData ContributePostil = new ModifyData();
            GetData get = new GetData();
            DataSet ds = new DataSet();
            // The lookup also supplies the table's columns; with pkId 0 only those columns are
            // used, through NewRow.
            ds = get.GetContributePostilByPkId(pkId);

            DataRow dr;
            if (pkId == 0)
            {
                dr = ds.Tables["table"].NewRow();
                dr["pkId"] = 0;
                dr["title"] = this.txtTitle.Text;
                dr["content"] = this.txtContent.Text;
                dr["isSystem"] = 0;

                SetOperationLog("投稿批注管理：新增投稿批注", "操作成功", "新增投稿批注：" + txtTitle.Text, 0);   
            }
            else
            {
                // Edit mode expects the lookup to return the row whose id was saved in ViewState;
                // only title and content are replaced, and other columns keep their stored values.
                dr = ds.Tables["table"].Rows[0];
                dr["title"] = this.txtTitle.Text;
                dr["content"] = this.txtContent.Text;

                SetOperationLog("投稿批注管理：编辑投稿批注", "操作成功", "编辑投稿批注：" + txtTitle.Text, 0);   
            }

            ContributePostil.ContributePostil(dr);
            // Rebinding clears the form and resets pkId to 0, so the next click adds again.
            adminDataBind();
            this.ViewState["pkId"] = 0;
        }

        public void editAdmin(Object sender, DataGridCommandEventArgs e)
        {
            String _title = e.Item.Cells[1].Text;
            String _content = e.Item.Cells[2].Text;
            // Cells 0 to 2 are read as id, title and content, so the grid's first three columns
            // must stay in that order and cell 0 must hold an integer.
            int _pkId = Convert.ToInt32(e.Item.Cells[0].Text);

            switch (e.CommandName)
            {
                case "Edit":
                    this.ViewState["pkId"] = _pkId;
                    editRow(_title, _content);
                    break;
                case "del":
                    delRow(_pkId);
                    SetOperationLog("投稿批注管理：保存删除", "操作成功", "保存删除：" + _title, 0);  
                    adminDataBind();
                    break;
                default:
                    break;
            }
        }

        //编辑
        private void editRow(string title, string content)
        {
            txtTitle.Text = title;
            txtContent.Text = content;

            this.add.Text 

            = "更 新";
        }

        //删除
        private void delRow(int pkId)
        {
            DeleteData del = new DeleteData();
            del.ContributePostil(pkId);
        }


    }
}
