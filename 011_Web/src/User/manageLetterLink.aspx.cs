/*
 * Lists the rows of the link table for one big class in a paged grid. Users can edit the pass,
 * grade, top and priority values inline, save the checked rows, delete the checked rows, or follow
 * an edit link to addletterLink.aspx. Page_Load checks rights and, on the first request, binds
 * page 1 through pageNavi. pageNavi.dtRecords holds the bound rows and is shared by sorting,
 * saving and deleting. Saving maps grid row i to dtRecords row i, so sorting writes the sorted
 * table back to keep the two in the same order.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Web.User
{
    public partial class manageLetterLink : Web.User.UserPageBase
    {
        /// <summary>
        /// Set through the ref argument of authorizationUser and used by InitButtonCanManage to
        /// enable or disable the Add, Delete and Save buttons.
        /// </summary>
        private bool canManage = false;
        protected void Page_Load(object sender, EventArgs e)
        {
            authorizationUser(menuId, ref canManage);
            Common.DelRubbishFile.delRubbishFiles();
            if (!IsPostBack)
            {
                if (bigClassId != 0)
                {
                    init();
                    // The first request always starts on page 1.
                    bindData(1);
                }
                else
                {
                    Response.Redirect("manageInfos.aspx");
                }
            }
        }
        /// <summary>
        /// 按钮、下拉框初始化
        /// </summary>
        private void init()
        {
            lbpageNav.Text = GetPageNav(menuId);
            IC.InitButton(btnAdd, btnDel, null, MenuPurviewData);
            InitButtonCanManage(btnAdd, btnDel, btnSave, null, null, canManage);
        }


        /// <summary>
        /// 绑定表格
        /// </summary>
        /// <param name="currentPage"></param>
        private void bindData(int currentPage)
        {
            DataAccess.GetData data = new DataAccess.GetData();
            string query = "";
            // When ManageAll is 1, 0 is passed instead of UserId; the last two arguments are fixed
            // at 0 and -1.
            if (ManageAll == 1)
            {
                query = data.LinkByBigClassId(GradeId, backGateId, bigClassId, 0, 0, -1);
            }
            else
            {
                query = data.LinkByBigClassId(GradeId, backGateId, bigClassId, UserId, 0, -1);
            }
            pageNavi.query = query;
            pageNavi.currentPage = currentPage;
            pageNavi.bind();
        }

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // A url longer than 80 characters is shown in lbUrl as its first 79 characters
                // plus "...". For example, a 100-character url displays as 82 characters.
                DataRowView dr = (DataRowView)e.Row.DataItem;
                //添加标题加省略号Start
                if (dr["url"].ToString().Length > 80)
                {
                    ((Label)e.Row.FindControl("lbUrl")).Text = dr["url"].ToString().Substring(0, 79) + "...";
                }


                //断截标题加省略号结束
                DropDownList isPass = (DropDownList)e.Row.FindControl("pass");
                DropDownList isTop = (DropDownList)e.Row.FindControl("isTop");
                HyperLink lbedit = (HyperLink)e.Row.FindControl("edit");
                DropDownList gradeDrop = (DropDownList)e.Row.FindControl("gradeDrop");
                IC.InitDropDownList(isTop, isPass, gradeDrop, null, MenuPurviewData);

                // Users with either CanAudit or CanEdit get the edit hyperlink to
                // addletterLink.aspx with type=8 on every row; all other users get edit1 instead.
                if (MenuPurviewData.CanAudit || MenuPurviewData.CanEdit)
                {
                    lbedit.Visible = true;
                    lbedit.NavigateUrl = "addletterLink.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&pkId=" + dr["pkId"].ToString() + "&type=8";

                }
                else
                {
                    ((LinkButton)e.Row.FindControl("edit1")).Visible = true;
                }

            }
        }

        protected void Btn_Click(object sender, System.EventArgs e)
        {
            string ids = hfidstr.Value.Trim(new char[1] { ',' });
            string title = hftitlestr.Value;
            int iResult = 0;
            int iPriority = 0;
            int i;
            DataTable dt;
            switch (((Control)sender).ID)
            {
                case "btnSave":
                    // Saving is skipped when hftitlestr is empty; hfidstr is not checked in this
                    // branch.
                    if (title == String.Empty)
                    {
                        return;
                    }
                    dt = pageNavi.dtRecords;
                    for (i = 0; i < GridView1.Rows.Count; i++)
                    {
                        GridViewRow dr = GridView1.Rows[i];
                        if (((CheckBox)GridView1.Rows[i].FindControl("cbthis")).Checked)
                        {
                            // The row's pkid is taken from the text of grid cell 1, so that cell
                            // must hold the numeric id of the same record.
                            dt.Rows[i]["pkid"] = Convert.ToInt32(dr.Cells[1].Text);
                            dt.Rows[i]["passed"] = Convert.ToInt32(((DropDownList)dr.FindControl("pass")).SelectedItem.Value);
                            dt.Rows[i]["GradeId"] = Convert.ToInt32(((DropDownList)dr.FindControl("gradeDrop")).SelectedItem.Value);
                            dt.Rows[i]["isTop"] = Convert.ToInt32(((DropDownList)dr.FindControl("isTop")).SelectedItem.Value);
                            // Priority is written only when the text box holds a valid integer;
                            // otherwise the row keeps its current priority.
                            if (int.TryParse(((TextBox)dr.FindControl("Priority")).Text, out iPriority))
                            {
                                dt.Rows[i]["priority"] = iPriority;
                            }
                            // Each checked row is updated on its own in table link, keyed by pkid,
                            // and only successful updates are counted.
                            if (DataAccess.ModifyData.updateRow(dt.Rows[i], "link", "pkid"))
                            {
                                iResult++;
                            }
                        }

                    }
                    if (iResult >= 1)
                    {
                        lbTip.Text = "保存成功 " + iResult.ToString() + " 行！";
                        SetOperationLog("文字链接管理：保存文字链接", "操作成功", "保存文字链接：" + title, 1);
                        bindData(pageNavi.currentPage);
                    }
                    else
                    {
                        alert("注意：操作失败！");
                    }
                    break;

                case "btnDel":
                    if (ids == String.Empty)
                    {
                        return;
                    }
                    iResult = 0;

                    string[] id = ids.Split(new char[] { ',' });

                    dt = pageNavi.dtRecords;
                    foreach (string s in id)
                    {
                        int delId = Convert.ToInt32(s);
                        // Only ids found among the bound records are deleted; any other id in
                        // hfidstr is skipped.
                        if (!ContainsRecord(dt, delId))
                        {
                            continue;
                        }
                        if (DataAccess.DeleteData.delRow(delId, "link", "pkid"))
                        {
                            iResult++;
                        }
                    }
                    // An alert is shown when no row is deleted; otherwise the tip is set and the
                    // grid is rebound at the current page.
                    if (iResult >= 1)
                    {
                        lbTip.Text = "已删除 " + iResult.ToString() + " 行！";
                        SetOperationLog("文字链接管理：删除文字链接", "操作成功", "删除文字链接：" + title, 1);
                        bindData(pageNavi.currentPage);
                    }
                    else
                    {
                        alert("注意：操作失败！");
                    }
                    break;
            }
        }
        protected void GridView1_Sorting(object sender, GridViewSortEventArgs e)
        {
            DataView dataView = pageNavi.dtRecords.DefaultView;
            // The direction toggles in ViewState: a missing, empty or "desc" value becomes "asc",
            // and anything else becomes "desc".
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
            // The sorted rows are copied back to dtRecords so that saving by grid index matches
            // the new display order.
            pageNavi.dtRecords = dataView.ToTable();
        }

        private static bool ContainsRecord(DataTable dt, int pkId)
        {
            if (dt == null)
            {
                return false;
            }
            foreach (DataRow row in dt.Rows)
            {
                // Rows in the Deleted state are skipped, because reading a field of a deleted
                // DataRow throws; a null table returns false above.
                if (row.RowState != DataRowState.Deleted && Convert.ToInt32(row["pkId"]) == pkId)
                {
                    return true;
                }
            }
            return false;
        }

    }
}
