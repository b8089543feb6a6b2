/*
 * Lists the includePage records of one big class in a paged grid and lets the user save the edited
 * row dropdowns in bulk, delete the checked rows, or open the add/edit page. Page_Load checks
 * rights and, on the first request, builds a query through GetData and hands it to pageNavi.
 * pageNavi.dtRecords then holds the bound rows and is shared by sorting, saving and deleting.
 * Saving writes grid row i into dtRecords row i, so the table's row order must match the grid's
 * display order. Sorting keeps that order aligned by writing the sorted table back. Checked ids
 * and titles reach the server as comma-joined text in the hidden fields hfidstr and hftitlestr.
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

namespace Web.User
{
    public partial class manageIncludePage : Web.User.UserPageBase
    {
        /// <summary>
        /// Filled through the ref argument of authorizationUser on every request, then passed to
        /// InitButtonCanManage to set the Add, Delete and Save buttons.
        /// </summary>
        private bool canManage = false;

        protected void Page_Load(object sender, EventArgs e)
        {
            ret = Request.Url.ToString();
            authorizationUser(menuId, ref canManage);
            Common.DelRubbishFile.delRubbishFiles();
            if (!IsPostBack)
            {
                // A bigClassId of 0 means no class was supplied, so the user is sent back to
                // manageInfos.aspx instead of seeing an empty grid.
                if (bigClassId != 0)
                {
                    init();
                    bindData(currentPageIndex);
                }
                else
                {
                    Response.Redirect("manageInfos.aspx");
                }
            }
        }

        protected void init()
        {
            lbpageNav.Text = GetPageNav(menuId);
            IC.InitButton(btnAdd, btnDel, null, MenuPurviewData);
            InitButtonCanManage(btnAdd, btnDel, btnSave, null, null, canManage);
        }

        private void bindData(int currentPage)
        {
            string query;
            GetData data = new GetData();
            // When ManageAll is 1, 0 is passed in place of UserId; otherwise the current UserId
            // goes into the query.
            if (ManageAll == 1)
            {
                query = data.IncludePageByBigClassId1(GradeId, backGateId,bigClassId, 0);
            }
            else
            {
                query = data.IncludePageByBigClassId1(GradeId,backGateId, bigClassId, UserId);
            }
            // pageNavi gets the query text and the page number before bind is called, so both must
            // be set first.
            pageNavi.query = query;
            pageNavi.currentPage = currentPage;
            pageNavi.bind();
        }

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows are skipped; only data rows carry the dropdowns and
            // edit links.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView dr = (DataRowView)e.Row.DataItem;
                DropDownList isPass = (DropDownList)e.Row.FindControl("pass");
                DropDownList isTop = (DropDownList)e.Row.FindControl("isTop");
                LinkButton lbedit = (LinkButton)e.Row.FindControl("lbedit");
                DropDownList gradeDrop = (DropDownList)e.Row.FindControl("gradeDrop");
                DropDownList gate = (DropDownList)e.Row.FindControl("gate");
                IC.InitDropDownList(isTop, isPass, gradeDrop, gate, MenuPurviewData);
                // The edit link is chosen per row. CanEdit shows lbedit on every row. Without
                // CanEdit, lbedit appears only on rows whose passed value is "0" when the user
                // also has CanAudit. For example, an auditor without CanEdit gets lbedit on an
                // unpassed row and edit1 on a row with passed = 1.
                if (MenuPurviewData.CanEdit)
                {
                    ((LinkButton)e.Row.FindControl("lbedit")).Visible = true;
                }
                else if (dr["passed"].ToString() == "0" && MenuPurviewData.CanAudit)
                {
                    ((LinkButton)e.Row.FindControl("lbedit")).Visible = true;
                }
                else
                {
                    ((LinkButton)e.Row.FindControl("edit1")).Visible = true;
                }
            }
        }

        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            int pkId;
            string Returl;
            switch (e.CommandName)
            {
                case "editt":
                    // CommandArgument carries the row's pkId as text; a non-numeric value makes
                    // Convert.ToInt32 throw.
                    pkId = Convert.ToInt32(e.CommandArgument.ToString());
                    edit = true;
                    // ret is set to the current URL with its page index, and edit is set to true,
                    // before redirecting to addIncludePage.aspx with bigClassId, menuId and the
                    // row's pkId.
                    ret = UrlSetCurrentPageIndex(pageNavi.currentPage);
                    Returl = "addIncludePage.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&pkId=" + pkId ;
                    Response.Redirect(Returl);
                    break;
                default://不处理
                    break;

            }
        }

        protected void GridView1_Sorting(object sender, GridViewSortEventArgs e)
        {
            DataView dataView = pageNavi.dtRecords.DefaultView;
            // The direction toggles in ViewState. A missing, empty or "desc" value becomes "asc",
            // and anything else becomes "desc", so the first click sorts ascending and the second
            // descending.
            if (this.ViewState["sortDirection"] == null || this.ViewState["sortDirection"].ToString() == "" || this.ViewState["sortDirection"].ToString() == "desc")
            {
                this.ViewState["sortDirection"] = "asc";
            }
            else
            {
                this.ViewState["sortDirection"] = "desc";
            }
            dataView.Sort = e.SortExpression + " " + this.ViewState["sortDirection"].ToString();
            GridView1.DataSource = dataView;
            GridView1.DataBind();
            // The sorted rows are copied back into dtRecords so that Btn_Click's index-based
            // mapping from grid rows to table rows matches the new display order.
            pageNavi.dtRecords = dataView.ToTable();
        }

        protected void Btn_Click(object sender, System.EventArgs e)
        {
            // Leading and trailing commas are removed, for example ",12,15," becomes "12,15".
            string ids = hfidstr.Value.Trim(new char[1] { ',' });
            string title = hftitlestr.Value;
            DataTable dt = pageNavi.dtRecords;
            int iResult = 0;

            switch (((Control)sender).ID)
            {
                //添加
                case "btnAdd":
                    string url1 = "addIncludePage.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId;
                    edit = false;
                    Response.Redirect(url1);
                    break;
                case "btnSave":
                    // Saving needs at least one checked id; with none, the method returns without
                    // a message.
                    if (ids == String.Empty)
                    {
                        return;
                    }
                    string titles = "";
                    for (int i = 0; i < GridView1.Rows.Count; i++)
                    {
                        if (((CheckBox)GridView1.Rows[i].FindControl("cbthis")).Checked)
                        {
                            GridViewRow dr = (GridViewRow)GridView1.Rows[i];
                            string title1 = ((HyperLink)dr.FindControl("IncludePage")).Text;
                            // Grid row i is written into dtRecords row i. This is only correct
                            // while both hold the same rows in the same order.
                            dt.Rows[i]["passed"] = Convert.ToInt32(((DropDownList)dr.FindControl("pass")).SelectedItem.Value);
                            dt.Rows[i]["gradeId"] = Convert.ToInt32(((DropDownList)dr.FindControl("gradeDrop")).SelectedItem.Value);
                            dt.Rows[i]["isTop"] = Convert.ToInt32(((DropDownList)dr.FindControl("isTop")).SelectedItem.Value);
                            dt.Rows[i]["gate"] = Convert.ToInt32(((DropDownList)dr.FindControl("gate")).SelectedItem.Value);
                            // Each checked row is updated on its own in table includePage, keyed
                            // by pkId. Only rows that update successfully are counted and have
                            // their title added to the log text.
                            if (ModifyData.updateRow(dt.Rows[i], "includePage", "pkId"))
                            {
                                iResult++;
                                titles = titles + "，" + title1;
                            }
                        }
                    }
                    if (iResult >= 1)
                    {
                        lbTip.Text = "保存成功 " + iResult.ToString() + " 行！";
                        SetOperationLog("框架模板管理：保存操作", "操作成功", "保存：" + titles, 1);
                        // Rebinding at the current page reloads the saved values from the query.
                        bindData(pageNavi.currentPage);
                    }
                    else
                    {
                        alert("注意：操作失败！");
                    }
                    break;
                //删除
                case "btnDel":
                    if (ids == String.Empty)
                    {
                        return;
                    }
                    // Every piece must be an integer string, because each is passed to
                    // Convert.ToInt32.
                    string[] id = ids.Split(new char[] { ',' });

                    foreach (string s in id)
                    {
                        int delId = Convert.ToInt32(s);
                        // Only ids found among the bound records are deleted; any other id in the
                        // hidden field is skipped.
                        if (!ContainsRecord(dt, delId))
                        {
                            continue;
                        }
                        if (DeleteData.delRow(delId, "includePage", "pkid"))
                        {
                            iResult++;
                        }
                    }
                    if (iResult > 0)
                    {
                        lbTip.Text = "已删除 " + iResult.ToString() + " 行！";
                        // The log text uses the titles sent in hftitlestr, not the titles of the
                        // rows actually deleted.
                        SetOperationLog("框架模板管理：删除操作", "操作成功", "删除：" + title, 1);
                        bindData(pageNavi.currentPage);
                    }
                    // When nothing is deleted, no message is shown and the grid is not rebound.
                    break;
            }
        }

        private static bool ContainsRecord(DataTable dt, int pkId)
        {
            // A null table means no records are bound, so no id can match.
            if (dt == null)
            {
                return false;
            }
            foreach (DataRow row in dt.Rows)
            {
                // Rows in the Deleted state are skipped, because reading a field of a deleted
                // DataRow throws.
                if (row.RowState != DataRowState.Deleted && Convert.ToInt32(row["pkId"]) == pkId)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
