/*
 * Lists contribution records for one menu and big class in a paged grid, filtered by a state
 * drop-down, and lets the user edit, audit, submit, view or delete them. Page_Load checks
 * authorization on every request, and on first load calls init to set up the controls and then
 * bindData. bindData builds a query string from the current user's role and the selected state and
 * hands it to pageNavi, which binds the grid. Each grid row then gets its controls enabled or
 * hidden in GridView1_RowDataBound, using a purview computed from that row's state. The chosen
 * state filter is kept in Session so that it carries over between visits.
 */
namespace Web.User
{
    using Common;
    using DataAccess;
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Web.Module;

    public class manageContribute : UserPageBase
    {
        /// <summary>
        /// Filled by authorizationUser in Page_Load only when menuId is nonzero; otherwise it keeps
        /// its default false, which disables row edit links and is passed on to
        /// InitButtonCanManage.
        /// </summary>
        private bool canManage;
        protected Button btnAdd;
        protected Button btnSave;
        protected DropDownList ddlState;
        protected GridView GridView1;
        protected HyperLink AuditMore;
        protected HiddenField hfidstr;
        protected HiddenField hftitlestr;
        protected Label lbpageNav;
        protected Label lbTip;
        protected pageNavi pageNavi;

        /// <summary>
        /// A state of -1 is the "all" entry that init inserts, so no state filter is added. Role 1
        /// passes 0 as the last argument where role 2 passes base.UserId. Any other role binds an
        /// empty query.
        /// </summary>
        private void bindData(int currentPage)
        {
            string query;
            int state = Convert.ToInt32(this.ddlState.SelectedValue);
            GetData data = new GetData();
            if (base.MenuPurviewData.Role == 1)
            {
                if (state != -1)
                {
                    query = data.ContributeByMenuIdAndBigClassIdAndState(base.menuId, this.bigClassId, state, 0);
                }
                else
                {
                    query = data.ContributeByMenuIdAndBigClassId(base.menuId, this.bigClassId, 0);
                }
            }
            else if (base.MenuPurviewData.Role == 2)
            {
                if (state != -1)
                {
                    query = data.ContributeByMenuIdAndBigClassIdAndState(base.menuId, this.bigClassId, state, base.UserId);
                }
                else
                {
                    query = data.ContributeByMenuIdAndBigClassId(base.menuId, this.bigClassId, base.UserId);
                }
            }
            else
            {
                query = "";
            }
            this.pageNavi.query = query;
            this.pageNavi.currentPage = currentPage;
            this.pageNavi.bind();
        }

        /// <summary>
        /// The Session value is read back in init, so the filter survives a later fresh load of the
        /// page. The rebind stays on the page index pageNavi already holds.
        /// </summary>
        protected void ddlState_SelectedIndexChanged(object sender, EventArgs e)
        {
            base.Session["currentState"] = Convert.ToInt32(this.ddlState.SelectedValue);
            this.bindData(this.pageNavi.currentPage);
        }

        /// <summary>
        /// "edit" is handled at the end of the method; every other command name returns before
        /// reaching it.
        /// </summary>
        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            string ret = "";
            int pkId = 0;
            int cId = 0;
            string commandName;
            if ((commandName = e.CommandName) != null)
            {
                if (!(commandName == "edit"))
                {
                    if (commandName == "audit")
                    {
                        pkId = Convert.ToInt32(e.CommandArgument.ToString());
                        ret = "auditContribute.aspx?pkId=" + pkId;
                        base.edit = false;
                        // Response.Redirect(string) ends the response, so nothing after this line
                        // runs for an audit command.
                        this.Response.Redirect(ret);
                    }
                    if (commandName == "contribute")
                    {
                        // Sets the record's state to 2 and writes the row back by its pkId.
                        // Rows[0] assumes the lookup found the record. The grid is then rebound so
                        // the row shows its new state.
                        cId = Convert.ToInt32(e.CommandArgument.ToString());
                        DataSet contribute = new GetData().ContributeByPkId(cId);
                        DataRow row = contribute.Tables[0].Rows[0];
                        row["state"] = 2;
                        ModifyData.updateRow(row, "contribute", "pkId");
                        this.bindData(this.pageNavi.currentPage);
                    }
                    return;
                }
                pkId = Convert.ToInt32(e.CommandArgument.ToString());
                base.edit = true;
                // Stores a return URL built from the current page index before moving to the edit
                // page.
                base.ret = base.UrlSetCurrentPageIndex(this.pageNavi.currentPage);
                ret = "addContribute.aspx?bigClassId=" + this.bigClassId + "&menuId=" + base.menuId + "&pkId=" + pkId;
                this.Response.Redirect(ret);
            }
        }

        /// <summary>
        /// Runs once for each bound row. Every permission here comes from PurviewSet for that row's
        /// state, not from the page-level MenuPurviewData.
        /// </summary>
        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView row = (DataRowView) e.Row.DataItem;
                Label bigClassLabel = (Label) e.Row.FindControl("lbBCName");
                CheckBox delBox = (CheckBox) e.Row.FindControl("del");
                LinkButton editButton = (LinkButton) e.Row.FindControl("edit");
                LinkButton auditButton = (LinkButton) e.Row.FindControl("audit");
                LinkButton contributeButton = (LinkButton) e.Row.FindControl("contribute");
                LinkButton viewButton = (LinkButton) e.Row.FindControl("view");
                Label stateLabel = (Label) e.Row.FindControl("LabelState");
                DropDownList stateList = (DropDownList) e.Row.FindControl("state");
                DataSet bigClass = new GetData().BigClassByPkId(Convert.ToInt32(row["contributeId"]));
                try
                {
                    bigClassLabel.Text = bigClass.Tables[0].Rows[0]["name"].ToString();
                }
                catch
                {
                }
                PurviewData purView = null;
                purView = PurviewSet.GetPurView(base.menuId, Convert.ToInt32(row["state"]));
                InitControl control = new InitControl(base.menuId);
                control.InitStateDropDownList(stateList, Convert.ToInt32(row["state"]), 1, purView);
                // The label shows whatever item InitStateDropDownList selected for the row's state
                // value.
                stateLabel.Text = stateList.SelectedItem.Text;
                control.InitDelCheckBox(delBox, purView);
                auditButton.Enabled = purView.CanAudit;
                if (!purView.CanAudit)
                {
                    auditButton.ToolTip = " 对不起，您没有权限审核信息！";
                }
                control.InitEditLinkButton(editButton, purView);
                // The edit link stays enabled only when InitEditLinkButton enabled it and the
                // page-level canManage is also true.
                editButton.Enabled = editButton.Enabled ? this.canManage : false;
                control.InitViewLinkButtonInContributeClass(viewButton, Convert.ToInt32(row["state"]), purView, Convert.ToInt32(row["pkId"]));
                if (viewButton.Enabled)
                {
                    viewButton.Attributes["onclick"] = "javascript:openViewWin(" + row["pkId"].ToString() + ");return false;";
                }
                // Only states 3 and 5 can be submitted, and a confirm prompt is attached before
                // submission. The "contribute" command then moves the record to state 2, after
                // which this button is disabled.
                if ((Convert.ToInt32(row["state"]) == 3) || (Convert.ToInt32(row["state"]) == 5))
                {
                    contributeButton.Enabled = true;
                    this.confirm(contributeButton, "投稿后将不能再进行编辑操作，确定继续投稿？");
                }
                else
                {
                    contributeButton.Enabled = false;
                }
                // Role 2 loses the audit link. Role 1 loses the submit and view links. Any other
                // role keeps all three.
                if (purView.Role == 2)
                {
                    auditButton.Visible = false;
                }
                else if (purView.Role == 1)
                {
                    contributeButton.Visible = false;
                    viewButton.Visible = false;
                }
            }
        }

        /// <summary>
        /// There is a single sortDirection key for every column, so each sort click flips the
        /// direction even when the column changes. The first click is asc, then desc, then asc
        /// again.
        /// </summary>
        protected void GridView1_Sorting(object sender, GridViewSortEventArgs e)
        {
            DataView defaultView = this.pageNavi.dtRecords.DefaultView;
            if ((this.ViewState["sortDirection"] == null) || (this.ViewState["sortDirection"].ToString() == ""))
            {
                this.ViewState["sortDirection"] = "asc";
            }
            else if (this.ViewState["sortDirection"].ToString() == "desc")
            {
                this.ViewState["sortDirection"] = "asc";
            }
            else
            {
                this.ViewState["sortDirection"] = "desc";
            }
            defaultView.Sort = e.SortExpression + " " + this.ViewState["sortDirection"].ToString();
            this.GridView1.DataSource = defaultView;
            this.GridView1.DataBind();
            // The sorted rows are copied back into pageNavi.dtRecords, replacing the unsorted
            // table it held.
            this.pageNavi.dtRecords = defaultView.ToTable();
        }

        protected void Btn_Click(object sender, EventArgs e)
        {
            DataSet menus;
            string ret;
            int deletedCount;
            bool hasPurview;
            int pkId;
            string deletedTitles;
            string title;
            switch (((Control) sender).ID)
            {
                case "btnAdd":
                    // Adding is refused when this lookup returns no rows. 0xf4240 is passed
                    // through unchanged.
                    menus = new GetData().MenuByContributeId(base.menuId, 0xf4240);
                    if (menus.Tables[0].Rows.Count == 0)
                    {
                        this.alert("该投稿栏目没有指定具体投稿的栏目，暂时不能投稿！");
                        return;
                    }
                    base.edit = false;
                    ret = "addContribute.aspx?bigClassId=" + this.bigClassId + "&menuId=" + base.menuId;
                    this.Response.Redirect(ret);
                    return;

                case "btnSave":
                    deletedCount = 0;
                    deletedTitles = "";
                    // hasPurview actually holds whether the row's del box is checked. Because of
                    // &&, delRow is called only for checked rows.
                    foreach (GridViewRow row in this.GridView1.Rows)
                    {
                        hasPurview = ((CheckBox) row.FindControl("del")).Checked;
                        // The first cell must hold the numeric pkId; Convert.ToInt32 throws on
                        // non-numeric text.
                        pkId = Convert.ToInt32(row.Cells[0].Text);
                        title = ((HyperLink) row.FindControl("intactTitle")).Text;
                        if (hasPurview && DeleteData.delRow(pkId, "contribute", "pkid"))
                        {
                            deletedCount++;
                            // Titles are prefixed with the separator each time. For example,
                            // deleting titles A and B gives "，A，B", with a leading separator.
                            deletedTitles = deletedTitles + "，" + title;
                        }
                    }
                    // When nothing was deleted, the grid is not rebound and neither the tip nor
                    // the log is written.
                    if (deletedCount > 0)
                    {
                        this.bindData(this.pageNavi.currentPage);
                        this.lbTip.Text = "已删除 " + deletedCount.ToString() + " 行！";
                        this.SetOperationLog("投稿模板管理：删除操作", "操作成功", "删除：" + deletedTitles, 1);
                    }
                    return;
            }
        }

        protected void init()
        {
            this.lbpageNav.Text = this.GetPageNav(base.menuId);
            this.AuditMore.Visible = base.MenuPurviewData.CanAudit;
            this.AuditMore.NavigateUrl = "auditMore.aspx?bigClassId=" + this.bigClassId + "&menuId=" + base.menuId;
            // The list is filled first and "-1" is then inserted at index 0, so SelectedIndex 0 is
            // the "all" filter that bindData recognizes.
            new InitControl(base.menuId).InitStateDropDownList(this.ddlState, 0, 1, base.MenuPurviewData);
            this.ddlState.Items.Insert(0, new ListItem("全部", "-1"));
            this.ddlState.Enabled = true;
            // Role 1 hides the add button when CanAdd is false and always hides btnSave. Other
            // roles keep btnAdd visible but disabled without CanAdd. InitButtonCanManage runs
            // afterwards with canManage.
            if (base.MenuPurviewData.Role == 1)
            {
                this.btnAdd.Visible = base.MenuPurviewData.CanAdd;
                this.btnSave.Visible = false;
            }
            else
            {
                this.btnAdd.Enabled = base.MenuPurviewData.CanAdd;
            }
            this.InitButtonCanManage(this.btnAdd, this.btnSave, null, null, null, this.canManage);
            // Restores the filter saved by ddlState_SelectedIndexChanged. Because this runs before
            // bindData, the first bind already uses the saved state.
            if (base.Session["currentState"] != null)
            {
                this.ddlState.SelectedValue = base.Session["currentState"].ToString();
            }
            else
            {
                this.ddlState.SelectedIndex = 0;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // base.ret is reset to the current URL on every request, including postbacks.
            base.ret = base.Request.Url.ToString();
            if (base.menuId != 0)
            {
                base.authorizationUser(base.menuId, ref this.canManage);
            }
            DelRubbishFile.delRubbishFiles();
            // Controls and grid are set up only on the first request. Postbacks rely on view state
            // and on the event handlers to rebind.
            if (!base.IsPostBack)
            {
                if (this.bigClassId != 0)
                {
                    this.init();
                    this.bindData(this.currentPageIndex);
                }
                else
                {
                    // A zero bigClassId means there is nothing to list, so the user is sent to
                    // manageInfos.aspx instead.
                    base.Response.Redirect("manageInfos.aspx");
                }
            }
        }
    }
}
