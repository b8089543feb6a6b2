/*
 * Lists link groups (table "linkGang") waiting for audit by the current user, and lets the user
 * save flag edits, pass or reject checked rows, delete a row and sort the grid. The flow matches
 * the notice audit page: bindData feeds a query to pageNavi, the handlers work on
 * pageNavi.dtRecords by grid row index, and each change reloads the list and refreshes
 * AuditingNav. Here the first load always shows page 1, editing uses a plain link built during row
 * binding, and the delete argument is only the primary key.
 */
using System;
using Common;
using Web.Module;
using System.Web.UI.WebControls;

namespace Web.User
{
    /// <summary>
    /// 链接组
    /// </summary>
    public class AuditingLinkGang : UserPageBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected AuditingNav AuditingNav;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnPass;
        protected System.Web.UI.WebControls.Button btnNopass;
        protected System.Web.UI.WebControls.Label lbTip;
        protected System.Web.UI.WebControls.HiddenField hfidstr;
        protected System.Web.UI.WebControls.HiddenField hftitlestr;
        protected System.Web.UI.WebControls.GridView GridView1;
        protected Web.Module.pageNavi pageNavi;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            this.CheckSession();
            // ret keeps this page's URL on every request.
            this.ret = this.Request.Url.ToString();
            Common.DelRubbishFile.delRubbishFiles();
            // The nav control gets user and grade on every request, before any handler calls
            // initNav.
            this.AuditingNav.UserId = this.UserId;
            this.AuditingNav.GradeId = this.GradeId;

            if (!this.IsPostBack)
            {
                this.bindData(1);
            }
        }

        private void bindData(int currentPage)
        {
            //字串变量接收SQL查询数据
            string query = new DataAccess.GetData().AuditingLinkGangByUserId(this.GradeId, -1, this.UserId,this.UsersGroupId);
            pageNavi.query = query;
            pageNavi.currentPage = currentPage;
            pageNavi.bind();
            // When no link group is pending or the user has no audit rights, the user goes to
            // manageMain.aspx; this can also happen right after the last row is processed.
            if (pageNavi.totalRecords == 0 || this.PurviewSet.AuditList.Count == 0)
            {
                Response.Redirect("manageMain.aspx");
            }
        }

        protected void btn_Click(object sender, EventArgs e)
        {
            //在这里修改信息ID为主键的修改方法
            string logname = "待审链接组管理：";
            string idstr = hfidstr.Value.Trim(',');
            // Buttons act only when the hidden id list holds something once commas are trimmed.
            if (idstr == string.Empty)
                return;

            // btnSave maps to code 0, btnPass to 1 and btnNopass to 2; the matching text is added
            // to the log label.
            switch (((WebControl)sender).ID)
            {
                case "btnSave":
                    logname += "保存操作";
                    SaveRow(0, logname);
                    break;
                case "btnPass":
                    logname += "审核通过";
                    SaveRow(1, logname);
                    break;
                case "btnNopass":
                    logname += "审核不通过";
                    SaveRow(2, logname);
                    break;
                default:
                    break;
            }
        }

        private void SaveRow(int pass, string opration)
        {
            string title = hftitlestr.Value.TrimStart(',');

            // Row i of dtRecords is assumed to be the record shown in grid row i; sorting keeps
            // this true by storing its sorted copy.
            System.Data.DataTable dt = pageNavi.dtRecords;
            int count = 0;
            for (int i = 0; i < GridView1.Rows.Count; i++)
            {
                GridViewRow gr = this.GridView1.Rows[i];
                CheckBox cb = (CheckBox)gr.FindControl("cbthis");
                if (cb.Checked)
                {
                    // Code 0 saves only isTop and gradeId, since link groups have no gate
                    // dropdown; codes 1 and 2 write the code into passed.
                    if (pass == 0)
                    {
                        dt.Rows[i]["isTop"] = Convert.ToInt32(((DropDownList)gr.FindControl("isTop")).SelectedItem.Value);
                        dt.Rows[i]["gradeId"] = Convert.ToInt32(((DropDownList)gr.FindControl("gradeDrop")).SelectedItem.Value);
                    }
                    else
                    {
                        dt.Rows[i]["passed"] = pass;
                    }

                    //修改相应ID的数据信息  
                    if (DataAccess.ModifyData.updateRow(dt.Rows[i], "linkGang", "pkId"))
                    {
                        // Only updates by pkId in "linkGang" that report success are counted
                        // toward the tip.
                        count++;
                    }
                }
            }
            // For example, 4 checked rows with 4 successful updates show "操作成功 4 行！", log once
            // with the trimmed titles and reload the same page.
            if (count > 0)
            {
                this.lbTip.Text = "操作成功 " + count.ToString() + " 行！";
                SetOperationLog(opration, "操作成功", opration + ":" + title, 1);
                bindData(pageNavi.currentPage);
                this.AuditingNav.UserId = this.UserId;
                this.AuditingNav.GradeId = this.GradeId;
                this.AuditingNav.initNav();
            }
            else
            {
                this.lbTip.Text = "保存失败 ";
            }

        }

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                //系统权限值
                System.Data.DataRowView drv = (System.Data.DataRowView)e.Row.DataItem;
                DropDownList drop = (DropDownList)e.Row.FindControl("isTop");
                DropDownList ddl = (DropDownList)e.Row.FindControl("gradeDrop");
                //2013-11-20 修改：用sourceid查权限
                PurviewData pd = PurviewSet.GetPurView(Convert.ToInt32(drv["sourceMenuId"].ToString()));
                // null is passed where the gate dropdown would go.
                this.IC.InitDropDownList(drop, null, ddl, null, pd);

                LinkButton lb = (LinkButton)e.Row.FindControl("edit");
                // For bigClassId 3, sourceMenuId 7, groupId 2 and pkId 15, the link is
                // addLinkGang.aspx?bigClassId=3&menuId=7&groupId=2&pkId=15&isAudit=1.
                lb.Attributes["href"] = "addLinkGang.aspx?bigClassId=" + drv["bigClassId"].ToString() + "&menuId=" + drv["sourceMenuId"].ToString() + "&groupId=" + drv["groupId"].ToString() + "&pkId=" + drv["pkId"].ToString() + "&isAudit=1";

                //设置链接
                if (pd.CanDelete)
                {
                    ((LinkButton)e.Row.FindControl("del")).Visible = true;
                }
                else
                {
                    ((LinkButton)e.Row.FindControl("del1")).Visible = true;
                }
            }
        }
        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "del")
            {
                // The delete argument is the bare pkId, so the value is converted directly without
                // splitting.
                int pkId = Convert.ToInt32(e.CommandArgument.ToString());
                // A failed delete leaves the tip and the list unchanged.
                if (DataAccess.DeleteData.delRow(pkId, "linkGang", "pkid"))
                {
                    lbTip.Text = "删除成功！";
                    SetOperationLog("待审链接组管理：删除链接", "操作成功", "删除链接组ID：" + pkId, 1);
                    //此处待审删除，直接刷新当前页
                    bindData(pageNavi.currentPage);
                    this.AuditingNav.UserId = this.UserId;
                    this.AuditingNav.GradeId = this.GradeId;
                    this.AuditingNav.initNav();

                }
            }
        }
        protected void GridView1_Sorting(object sender, GridViewSortEventArgs e)
        {
            System.Data.DataView dataView = pageNavi.dtRecords.DefaultView;
            // Each click flips the direction, starting with ascending when no direction is stored
            // or the last one was desc.
            if (this.ViewState["sortDirection"] == null || this.ViewState["sortDirection"].ToString() == "" || this.ViewState["sortDirection"].ToString() == "desc")
                this.ViewState["sortDirection"] = "asc";
            else
                this.ViewState["sortDirection"] = "desc";

            dataView.Sort = e.SortExpression + " " + this.ViewState["sortDirection"].ToString();
            GridView1.DataSource = dataView;
            GridView1.DataBind();

            // Storing the sorted copy keeps later SaveRow lookups aligned with the displayed
            // order.
            pageNavi.dtRecords = dataView.ToTable();
        }

    }

}
