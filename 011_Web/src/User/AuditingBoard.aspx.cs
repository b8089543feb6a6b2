/*
 * Lists site notices (table "board") waiting for audit by the current user, and lets the user save
 * flag edits, pass or reject checked rows, delete a row, open a row for editing, and sort the
 * grid. Page_Load checks the session, and on the first request bindData builds a query and hands
 * it to pageNavi, whose dtRecords holds the loaded rows. SaveRow, the row commands and sorting all
 * share that dtRecords and rely on grid row i matching table row i. After any change the list is
 * reloaded and AuditingNav is refreshed with the user and grade.
 */
using System;
using Common;
using Web.Module;
using System.Data;
using System.Web.UI.WebControls;

namespace Web.User
{
    /// <summary>
    /// 待审站点公告管理
    /// </summary>
    public class AuditingBoard : UserPageBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected AuditingNav AuditingNav;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnPass;
        protected System.Web.UI.WebControls.Button btnNopass;
        protected System.Web.UI.WebControls.Label lbTip;
        /// <summary>
        /// Read only as a selection check: after trimming commas its value must be non-empty for
        /// any button to act.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hfidstr;
        /// <summary>
        /// Its value, with leading commas trimmed, becomes the title text written to the operation
        /// log.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hftitlestr;
        protected System.Web.UI.WebControls.GridView GridView1;
        protected Web.Module.pageNavi pageNavi;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // ret holds this page's URL on every request; the edit command replaces it with a URL
            // carrying the current page index.
            this.ret = this.Request.Url.ToString();
            this.CheckSession();
            Common.DelRubbishFile.delRubbishFiles();
            // The nav control gets user and grade on every request, postbacks included, before any
            // handler calls initNav.
            this.AuditingNav.UserId = this.UserId;
            this.AuditingNav.GradeId = this.GradeId;
            if (!this.IsPostBack)
            {
                // Binding only on the first request lets the button handlers read the checkbox and
                // dropdown choices the user made, rather than a fresh binding.
                this.bindData(currentPageIndex);
            }
        }

        private void bindData(int currentPage)
        {
            // The query comes from AuditingInfoByUserId for kind "board" with -1 as its second
            // argument; pageNavi runs it for the requested page.
            string query = new DataAccess.GetData().AuditingInfoByUserId(this.GradeId, -1, this.UserId,this.UsersGroupId, "board");
            pageNavi.query = query;
            pageNavi.currentPage = currentPage;
            pageNavi.bind();
            // When nothing is pending or the user has no audit rights, the user is sent to
            // manageMain.aspx; this also happens after the last pending row is passed or deleted.
            if (pageNavi.totalRecords == 0 || this.PurviewSet.AuditList.Count == 0)
            {
                Response.Redirect("manageMain.aspx");
            }
        }

        protected void btn_Click(object sender, EventArgs e)
        {
            //在这里修改信息ID为主键的修改方法
            string idstr = hfidstr.Value.Trim(',');
            // Nothing happens when no id is present; for example ",,," trims to an empty string
            // and returns here.
            if (idstr == string.Empty)
                return;
            string logname = "待审站点公告管理：";

            // The clicked button's ID picks the action code (btnSave 0, btnPass 1, btnNopass 2)
            // and the text appended to the log label.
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

            // Data rows are taken by grid row index, so dtRecords must be in the grid's current
            // order; sorting writes its sorted copy back for this reason.
            DataTable dt = pageNavi.dtRecords;
            int count = 0;
            for (int i = 0; i < GridView1.Rows.Count; i++)
            {
                GridViewRow gr = this.GridView1.Rows[i];
                CheckBox cb = (CheckBox)gr.FindControl("cbthis");
                if (cb.Checked)
                {

                    // Code 0 saves the isTop, gradeId and gate dropdown values and leaves passed
                    // untouched; codes 1 and 2 set only passed.
                    if (pass == 0)
                    {
                        dt.Rows[i]["isTop"] = Convert.ToInt32(((DropDownList)gr.FindControl("isTop")).SelectedItem.Value);
                        dt.Rows[i]["gradeId"] = Convert.ToInt32(((DropDownList)gr.FindControl("gradeDrop")).SelectedItem.Value);
                        dt.Rows[i]["gate"] = Convert.ToInt32(((DropDownList)gr.FindControl("gate")).SelectedItem.Value);
                    }
                    else
                    {
                        dt.Rows[i]["passed"] = pass;
                    }
                    //修改相应ID的数据信息  
                    if (DataAccess.ModifyData.updateRow(dt.Rows[i], "board", "pkId"))
                    {
                        // Only rows whose update by pkId in table "board" reports success are
                        // counted.
                        count++;
                    }
                }
            }
            // With 3 rows checked and 2 updates succeeding, the tip reads "操作成功 2 行！" and one log
            // entry is written; with none succeeding, only the failure tip is shown and nothing is
            // reloaded.
            if (count > 0)
            {
                this.lbTip.Text = "操作成功 " + count.ToString() + " 行！";
                SetOperationLog(opration, "操作成功", opration + ":" + title, 1);
                // Reloading the same page refreshes the pending list, and it redirects away if
                // that list is now empty.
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
        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "editt")
            {
                //待审修改,带审查看均直接执行修改

                //此方式通过传值，让编辑页面判断来源，从而直接连接修改而无需删除待审记录
                this.edit = true;
                // CommandArgument has the form "pkId&menuId&bigClassId"; for example "15&7&3"
                // leads to addBoard.aspx?bigClassId=3&menuId=7&pkId=15.
                string[] keys = e.CommandArgument.ToString().Split('&');
                int pkId = Convert.ToInt32(keys[0]);
                string menuId = keys[1].ToString();
                string bigClassId = keys[2].ToString();
                // edit and ret are set before the redirect, so the edit page can tell the request
                // comes from audit and return to this page index.
                this.ret = UrlSetCurrentPageIndex(pageNavi.currentPage);
                string str = "addBoard.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&pkId=" + pkId;
                Response.Redirect(str);
            }
            else if (e.CommandName == "del")
            {
                string[] keys = e.CommandArgument.ToString().Split('&');
                int pkId = Convert.ToInt32(keys[0]);
                string menuId = keys[1].ToString();
                if (DataAccess.DeleteData.delRow(pkId, "board", "pkid"))
                {
                    lbTip.Text = "删除成功！";
                    #region 删除上传的图片数据
                    // After a successful delete, the uploaded files for the row's menuId are
                    // cleared; the list then reloads at currentPageIndex rather than
                    // pageNavi.currentPage.
                    Common.DelRubbishFile.delRubbishFiles(menuId);
                    #endregion 删除上传的图片数据
                    SetOperationLog("待审站点公告管理：删除操作", "操作成功", "删除公告ID：" + pkId, 1);
                    bindData(currentPageIndex);
                    this.AuditingNav.UserId = this.UserId;
                    this.AuditingNav.GradeId = this.GradeId;
                    this.AuditingNav.initNav();
                }
                else
                {
                    lbTip.Text = "注意：操作失败！";
                }
            }
        }


        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                //系统权限值
                System.Data.DataRowView drv = (System.Data.DataRowView)e.Row.DataItem;
                // Which delete link shows depends on the permission found below: "del" when
                // CanDelete is true, otherwise "del1".
                DropDownList drop = (DropDownList)e.Row.FindControl("isTop");
                LinkButton lbe = (LinkButton)e.Row.FindControl("edit");
                LinkButton lbd = (LinkButton)e.Row.FindControl("del");
                DropDownList ddg = (DropDownList)e.Row.FindControl("gate");
                DropDownList ddl = (DropDownList)e.Row.FindControl("gradeDrop");

                //2013-11-20 修改：用sourceid查权限
                PurviewData pd = this.GetMenuPurviewData(Convert.ToInt32(drv["sourceMenuId"].ToString()));
                // The dropdowns are filled from the permissions of the row's source menu
                // (sourceMenuId), not from this page's own menu.
                this.IC.InitDropDownList(drop, null,ddl,ddg, pd);
                this.confirm(lbd, "注意！您确定要删除此信息吗？");
                // A copied row (isDuplicated "1") shows the CC label and asks for confirmation
                // before editing, because changes to the source record update the copy.
                if (drv["isDuplicated"].ToString() == "1")
                {
                    Label lab = (Label)e.Row.FindControl("CC");
                    lab.Visible = true;
                    this.confirm(lbe, "这条是抄送信息，源信息修改将会更新此条抄送信息！是否继续编辑？");
                }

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
        protected void GridView1_Sorting(object sender, GridViewSortEventArgs e)
        {
            DataView dataView = pageNavi.dtRecords.DefaultView;
            // The first click, or a click after desc, sorts ascending and the next click sorts
            // descending; the direction toggles on each click whichever column is chosen.
            if (ViewState["sortDirection"] == null || ViewState["sortDirection"].ToString() == "" || ViewState["sortDirection"].ToString() == "desc")
                ViewState["sortDirection"] = "asc";
            else
                ViewState["sortDirection"] = "desc";
            dataView.Sort = e.SortExpression + " " + this.ViewState["sortDirection"].ToString();
            GridView1.DataSource = dataView;
            GridView1.DataBind();
            // The sorted copy replaces dtRecords, so SaveRow's lookups by grid index match the new
            // row order.
            pageNavi.dtRecords = dataView.ToTable();
        }
    }

}
