/*
 * Lists link entries awaiting audit for the current user in a paged grid, and lets the user save
 * top and grade settings, pass, reject or delete selected rows. Page_Load checks the session and
 * hands the user and grade to the AuditingNav control. bindData loads rows through pageNavi from a
 * query built by GetData. Saves go through SaveRow and deletes through the grid's del command;
 * after a success each writes to the link table, logs the operation, rebinds the current page and
 * reinitializes AuditingNav. Sorting stores the sorted table back in pageNavi so that SaveRow's
 * index-based lookup matches the grid.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Common;

namespace Web.User
{
    public partial class AuditingLink : UserPageBase
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            CheckSession();
            // ret receives the full request URL, query string included, on every load, postbacks
            // too.
            ret = Request.Url.ToString();
            Common.DelRubbishFile.delRubbishFiles(); //删除垃圾图片或文件
            // The nav control gets the user and grade on every request before any event handler
            // runs, so the later initNav calls see current values.
            AuditingNav.UserId = UserId;
            AuditingNav.GradeId = GradeId;
            if (!IsPostBack)
            {
                // Only the first load binds here, and it always starts at page 1.
                bindData(1);
            }
        }

        private void bindData(int currentPage)
        {
            DataSet ds = new DataSet();
            DataAccess.GetData gd = new DataAccess.GetData();
            // The query string is not run here; pageNavi.bind uses it together with currentPage.
            string query = gd.AuditingInfoByUserId(GradeId, -1, UserId, UsersGroupId, "link");

            pageNavi.query = query;
            pageNavi.currentPage = currentPage;
            pageNavi.bind();
            // Leaves for manageMain.aspx when nothing is waiting or the user has no audit list. A
            // save or delete that empties the list ends here too, since both rebind through this
            // method.
            if (pageNavi.totalRecords == 0 || PurviewSet.AuditList.Count == 0) //无记录
                Response.Redirect("manageMain.aspx"); ;
        }

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView row = (DataRowView)e.Row.DataItem;
                DropDownList list1 = (DropDownList)e.Row.FindControl("isTop");
                LinkButton hyperLinkEdit = (LinkButton)e.Row.FindControl("edit");
                LinkButton hyperLinkDel = (LinkButton)e.Row.FindControl("del");
                DropDownList gradeDroplist = (DropDownList)e.Row.FindControl("gradeDrop");

                // Rights come from the row's own source menu, so dropdown contents and delete
                // buttons can differ row by row. The edit link points to addPicLink.aspx when
                // IsPicLink is "1" and to addletterLink.aspx otherwise, both carrying bigClassId,
                // menuId and pkId.
                PurviewData menuPD = GetMenuPurviewData(Convert.ToInt32(row["sourceMenuId"].ToString()));
                IC.InitDropDownList(list1, null, gradeDroplist, null, menuPD);
                //编辑链接
                if (row["IsPicLink"].ToString() == "1") //图片链接
                    hyperLinkEdit.Attributes["href"] = "addPicLink.aspx?bigClassId=" + row["bigClassId"].ToString() + "&menuId=" + row["sourceMenuId"].ToString() + "&pkId=" + row["pkId"].ToString();
                else
                    hyperLinkEdit.Attributes["href"] = "addletterLink.aspx?bigClassId=" + row["bigClassId"].ToString() + "&menuId=" + row["sourceMenuId"].ToString() + "&pkId=" + row["pkId"].ToString();
                // One of the two delete buttons is made visible: del when the menu allows
                // deletion, otherwise del1.
                if (menuPD.CanDelete)
                {
                    ((LinkButton)e.Row.FindControl("del")).Visible = true;
                }
                else
                {
                    ((LinkButton)e.Row.FindControl("del1")).Visible = true;
                }
            }
        }

        protected void Btn_Click(object sender, EventArgs e)
        {
            // Outer commas are trimmed, so a value such as ",," counts as empty and nothing is
            // saved; beyond this check the ids are unused, and SaveRow reads the checkboxes
            // instead.
            string idStr = this.hfidstr.Value.Trim(new char[] { ',' });
            if (idStr == string.Empty)
                return;
            string navStr1 = "待审文字链接管理：";
            // The clicked button picks the pass code: btnSave 0, btnPass 1, btnNopass 2. The text
            // built here becomes the log operation name.
            switch (((Control)sender).ID)
            {
                case "btnSave":
                    navStr1 += "保存操作";
                    SaveRow(0, navStr1);
                    break;
                case "btnPass":
                    navStr1 += "审核通过";
                    SaveRow(1, navStr1);
                    break;
                case "btnNopass":
                    navStr1 += "审核不通过";
                    SaveRow(2, navStr1);
                    break;
            }
        }

        private void SaveRow(int pass, string opration)
        {
            string titleStr = this.hftitlestr.Value.TrimStart(new char[] { ',' });
            // dt row i is updated for grid row i, so dtRecords must hold the displayed rows in
            // grid order; Sorting keeps this true by saving the sorted table back.
            DataTable dt = pageNavi.dtRecords;
            int rowCount = 0;
            for (int i = 0; i < GridView1.Rows.Count; i++) //遍历所有行
            {
                GridViewRow row = GridView1.Rows[i];
                if (((CheckBox)row.FindControl("cbthis")).Checked) //具体行被选中，更新
                {
                    // Code 0 saves isTop and gradeId from the row's dropdowns and leaves passed
                    // alone; codes 1 and 2 only set passed.
                    if (pass == 0)
                    {
                        dt.Rows[i]["isTop"] = Convert.ToInt32(((DropDownList)row.FindControl("isTop")).SelectedItem.Value);
                        dt.Rows[i]["gradeId"] = Convert.ToInt32(((DropDownList)row.FindControl("gradeDrop")).SelectedItem.Value);

                    }
                    else
                        dt.Rows[i]["passed"] = pass;
                    
                    // Each checked row is written to the link table, keyed by pkId, on its own; a
                    // failed row is not retried, and only true results are counted.
                    if (DataAccess.ModifyData.updateRow(dt.Rows[i], "link", "pkId"))
                        rowCount++;
                }
            }
            // Example: three rows checked and two updates succeed gives the success tip with 2. No
            // checked rows, or all updates failing, gives the failure tip with no log and no
            // rebind.
            if (rowCount > 0)
            {
                lbTip.Text = "操作成功 " + rowCount.ToString() + " 行！";//此处是提示信息
                SetOperationLog(opration, "操作成功", opration + ":" + titleStr, 1); //写操作日志
                bindData(pageNavi.currentPage);
                AuditingNav.UserId = UserId;
                AuditingNav.GradeId = GradeId;
                AuditingNav.initNav();
            }
            else
                lbTip.Text = "保存失败 ";
        }
        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "del":
                    // CommandArgument holds the row's pkId as an integer string; a non-numeric
                    // value throws here.
                    int id = Convert.ToInt32(e.CommandArgument.ToString());
                    if (DataAccess.DeleteData.delRow(id, "link", "pkid"))
                    {
                        lbTip.Text = "删除成功！";
                        SetOperationLog("待审文字链接管理：删除操作", "操作成功", "删除文字链接ID：" + id, 1); //写操作日志
                        bindData(currentPageIndex);
                        AuditingNav.UserId = UserId;
                        AuditingNav.GradeId = GradeId;
                        AuditingNav.initNav();
                    }
                    else
                        lbTip.Text = "注意：操作失败！";
                    break;
            }
        }

        /// <summary>
        /// Direction is a single view-state toggle shared by all columns: null, empty or desc
        /// becomes asc, anything else becomes desc. A first click on any column sorts asc, and a
        /// next click on another column sorts desc.
        /// </summary>
        protected void GridView1_Sorting(object sender, GridViewSortEventArgs e)
        {
            DataView view = pageNavi.dtRecords.DefaultView;
            //排序定义     
            if ((this.ViewState["sortDirection"] == null) ||
                (this.ViewState["sortDirection"].ToString() == "") ||
                (this.ViewState["sortDirection"].ToString() == "desc"))
            {
                this.ViewState["sortDirection"] = "asc";
            }
            else
            {
                this.ViewState["sortDirection"] = "desc";
            }
            view.Sort = e.SortExpression + " " + this.ViewState["sortDirection"].ToString();
            // The grid is bound straight to the view, bypassing pageNavi.bind.
            GridView1.DataSource = view;
            GridView1.DataBind();
            pageNavi.dtRecords = view.ToTable(); //排序后保存，解决下页按钮排序问题
        }
    }
}
