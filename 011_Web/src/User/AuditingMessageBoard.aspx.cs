/*
 * Lists message-board entries waiting for review for the signed-in user, and lets them save row
 * settings, approve, reject, delete or move entries. Page_Load checks the session, sets up the
 * navigation control and binds the first page. bindData fills the pager from a query and leaves
 * the page when nothing is pending. Row binding sets titles, reply status and permission-dependent
 * buttons for each row. The batch buttons and SaveRow write checked rows back by matching each
 * grid row to the same index in pageNavi.dtRecords, and GridView1_Sorting keeps that table in
 * displayed order.
 */
using System;
using System.Configuration;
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
    public partial class AuditingMessageBoard : UserPageBase
    {
        /// <summary>
        /// Backs IsForward. It stays false unless bindData reads an IsForward app setting that
        /// parses as a boolean.
        /// </summary>
        private bool _IsForward = false;

        protected void Page_Load(object sender, EventArgs e)
        {
            CheckSession();
            ret = Request.Url.ToString();
            Common.DelRubbishFile.delRubbishFiles();
            // The navigation control gets UserId and GradeId on every request, postbacks included.
            // Only the first request binds the grid here; on later requests the handlers call
            // bindData themselves.
            AuditingNav.UserId = UserId;
            AuditingNav.GradeId = GradeId;

            if (!IsPostBack)
            {
                bindData(currentPageIndex);
            }
        }

        private void bindData(int currentPage)
        {
           
            // A missing or non-boolean IsForward setting throws here and is swallowed, so
            // IsForward keeps its previous value.
            try
            {
                IsForward = bool.Parse(ConfigurationSettings.AppSettings["IsForward"].ToString());
            }
            catch { }
            //分栏目查询
            string query = new GetData().AuditingMessageBoardByUserId(GradeId, backGateId, UserId, UsersGroupId);
            // The pager runs the query for the requested page. The totalRecords and dtRecords
            // values used below and in SaveRow come from this bind.
            pageNavi.query = query;
            pageNavi.currentPage = currentPage;
            pageNavi.bind();

            //权限为零或无待审或无此栏目权限：跳转
            if (pageNavi.totalRecords == 0 || PurviewSet.AuditList.Count == 0)
            {
                // Fires when nothing is pending or the user's audit list is empty. A save or
                // delete that clears the last pending entry therefore also ends up at
                // manageMain.aspx.
                Response.Redirect("manageMain.aspx");
            }
        }

        /// <summary>
        /// Runs once for each bound row. url holds the edit link, which is built near the end.
        /// </summary>
        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            string url = "";

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView dr = (DataRowView)e.Row.DataItem;
                HyperLink intactTitle = (HyperLink)e.Row.FindControl("intactTitle");
               
                // GetSubString cuts the title to 120 and the result is HTML-encoded. An empty
                // title marks a questionnaire entry, so the encoded full content replaces it and
                // also becomes the tooltip.
                intactTitle.Text = HttpUtility.HtmlEncode(GetSubString(dr["title"].ToString(), 120));

                //如果title为空，说明为问卷调查类型，直接显示内容
                if (dr["title"].ToString() == "")
                {
                    intactTitle.Text = HttpUtility.HtmlEncode(dr["content"].ToString());
                    intactTitle.ToolTip = dr["content"].ToString();
                }

                // FilterJavaScript is applied to each text column and the result is written back
                // into the row's data. The empty-title test below runs on the filtered title.
                dr["title"] = FilterJavaScript(dr["title"].ToString());
                dr["author"] = FilterJavaScript(dr["author"].ToString());
                dr["tel"] = FilterJavaScript(dr["tel"].ToString());
                dr["homePage"] = FilterJavaScript(dr["homePage"].ToString());
                dr["content"] = FilterJavaScript(dr["content"].ToString());
                dr["reContent"] = FilterJavaScript(dr["reContent"].ToString());
                dr["userName"] = FilterJavaScript(dr["userName"].ToString());
                
                if (dr["title"].ToString() == "")
                    dr["IsAskAnswer"] = "1";     //问卷调查
                else
                {
                    dr["IsAskAnswer"] = "0";    //普通留言本
                }

                DropDownList isTop = (DropDownList)e.Row.FindControl("isTop");
                HyperLink edit = (HyperLink)e.Row.FindControl("edit");
                LinkButton del = (LinkButton)e.Row.FindControl("del");
                LinkButton lbmove = (LinkButton)e.Row.FindControl("move");

                // Permissions come from the entry's source menu. sourceMenuId must be an integer
                // string, or Convert throws.
                PurviewData md = GetMenuPurviewData(Convert.ToInt32(dr["sourceMenuId"].ToString()));
                IC.InitDropDownList(isTop, null, null, null, md);
                Label ContentLabel = (Label)e.Row.FindControl("ContentLabel");
                // Cell 8 shows reply status: an empty ContentLabel gives 未回复 and any text gives
                // 已回复.
                if (ContentLabel.Text.Trim() == "")
                {
                    e.Row.Cells[8].Text = "未回复";
                }
                else { e.Row.Cells[8].Text = "已回复"; }
                // Users who may delete get the working del and move buttons. Everyone else gets
                // del1 and move1 instead.
                if (md.CanDelete)
                {
                    LinkButton Delbutton = (LinkButton)e.Row.FindControl("del");
                    LinkButton Delbutton1 = (LinkButton)e.Row.FindControl("move");
                    Delbutton.Visible = true;
                    Delbutton1.Visible = true;

                    confirm(del, "注意！您确定要删除此信息吗？");
                    // The move link calls the client MoveSave with the menu id and entry id, then
                    // returns false so the click causes no postback. MoveSaveButton_Click later
                    // reads the hidden target fields.
                    lbmove.Attributes["onclick"] = "javascript:MoveSave(" + dr["sourceMenuId"].ToString() + "," + dr["pkId"].ToString() + ");return false;";
                }
                else
                {
                    LinkButton Delbutton = (LinkButton)e.Row.FindControl("del1");
                    LinkButton Delbutton1 = (LinkButton)e.Row.FindControl("move1");
                    Delbutton.Visible = true;
                    Delbutton1.Visible = true;
                }

                // Questionnaire entries add IsAskAnswer=1 to the edit link, so
                // addMessageBoard.aspx receives that flag.
                if (dr["IsAskAnswer"].ToString() == "1")//常见问题页面
                    url = "addMessageBoard.aspx?bigClassId=" + dr["bigClassId"] + "&menuId=" + dr["sourceMenuId"] + "&pkId=" + dr["pkId"] + "&IsAskAnswer=1";
                else
                    url = "addMessageBoard.aspx?bigClassId=" + dr["bigClassId"] + "&menuId=" + dr["sourceMenuId"] + "&pkId=" + dr["pkId"];

                // The link is set, and this.edit raised, only when the edit control is visible.
                if (edit.Visible == true)
                {
                    edit.NavigateUrl = url;
                    this.edit = true;
                }
            }
        }

        protected void Btn_Click(object sender, EventArgs e)
        {
            string listnameStr = "";
            // hfidstr holds comma-separated selected ids. If nothing is left after trimming
            // commas, no row is chosen and the click does nothing.
            string idStr = hfidstr.Value.Trim(',');
            if (idStr == string.Empty) return;

            // The clicked button's ID picks the code passed to SaveRow: btnSave gives 0, btnPass
            // gives 1 and btnNopass gives 2. Any other ID does nothing.
            string control = ((Control)sender).ID;
            switch (control)
            {
                case "btnSave":
                    listnameStr = "待审留言本管理：";

                    listnameStr += "保存操作";
                    SaveRow(0, listnameStr);
                    break;

                case "btnPass":
                    listnameStr = "待审留言本管理：";

                    listnameStr += "审核通过";
                    SaveRow(1, listnameStr);
                    break;

                case "btnNopass":
                    listnameStr = "待审留言本管理：";

                    listnameStr += "审核不通过";
                    SaveRow(2, listnameStr);
                    break;
            }
        }

        private void SaveRow(int pass, string opration)
        {
            // Leading commas are stripped from the selected titles, which are used only in the log
            // text.
            string titleStr = hftitlestr.Value.TrimStart(',');
            DataTable table = pageNavi.dtRecords;

            int state = 0;
            // Grid row i is treated as row i of pageNavi.dtRecords, so the grid and that table
            // must be in the same order. GridView1_Sorting keeps this true.
            for (int i = 0; i < GridView1.Rows.Count; i++)
            {
                GridViewRow gr = GridView1.Rows[i];
                CheckBox cb = (CheckBox)gr.FindControl("cbthis");
                if (cb.Checked)
                {
                    // Code 0 copies isTop, gradeId and gate from the row's dropdowns. Codes 1 and
                    // 2 only set the checked column to the code.
                    if (pass == 0)
                    {
                        table.Rows[i]["isTop"] = Convert.ToInt32(((DropDownList)gr.FindControl("isTop")).SelectedItem.Value);
                        table.Rows[i]["gradeId"] = Convert.ToInt32(((DropDownList)gr.FindControl("gradeDrop")).SelectedItem.Value);
                        table.Rows[i]["gate"] = Convert.ToInt32(((DropDownList)gr.FindControl("gate")).SelectedItem.Value);
                    }
                    else
                        table.Rows[i]["checked"] = pass;

                    // state counts the rows that updateRow reports as written. For example, three
                    // checked rows with two successful updates give 操作成功 2 行！.
                    if (ModifyData.updateRow(table.Rows[i], "messageboard", "pkId"))
                        state++;
                }
            }

            if (state > 0)
            {
                lbTip.Text = "操作成功 " + state.ToString() + " 行！";

                // The action is logged, the grid rebound on the same page and the navigation
                // rebuilt only when at least one row was written.
                SetOperationLog(opration, "操作成功", opration + ":" + titleStr, 1);
                //重绑datagrid  
                bindData(pageNavi.currentPage);
                //重绑导航

                AuditingNav.UserId = UserId;
                AuditingNav.GradeId = GradeId;
                AuditingNav.initNav();
            }
            else
            {
                lbTip.Text = "保存失败 ";
            }
        }

        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "del":
                    {
                        // CommandArgument carries the entry's pkId. Delete, log, rebind and
                        // navigation refresh then follow the same order as a successful SaveRow.
                        int id = Convert.ToInt32(e.CommandArgument.ToString());
                        DeleteData.delRow(id, "messageBoard", "pkid");
                        //提示
                        lbTip.Text = "删除成功！";
                        SetOperationLog("待审留言本管理：删除操作", "操作成功", "删除留言本ID：" + id, 1);
                        bindData(pageNavi.currentPage);

                        AuditingNav.UserId = UserId;
                        AuditingNav.GradeId = GradeId;
                        AuditingNav.initNav();
                        break;
                    }
            }
        }

        protected void MoveSaveButton_Click(object sender, EventArgs e)
        {
            int bci = 0; int mi = 0; int pkId = 0;
            // The target big class, target menu and entry id come from hidden fields. If any of
            // them fails to parse, a script alert is written and the browser goes back one page
            // with nothing moved.
            bool bl1 = int.TryParse(MoveTargetBigClassID.Value.Trim(), out bci);
            bool bl2 = int.TryParse(MoveTargetMenuID.Value.Trim(), out mi);
            bool bl3 = int.TryParse(MoveObjectId.Value.Trim(), out pkId);

            if (!bl1 || !bl2 || !bl3)
            {
                Response.Write("<script>alert('对不起,您没有选择正确的目标栏目!');history.go(-1);</script>");
                return;
            }

            string str = "";
            // str collects the titles of moved entries for the log message.
            MovesaveRow(pkId, bci, mi, ref str);
            if (str != "")
            {
                SetOperationLog("留言信息管理：移动操作", "操作成功", "移动操作：" + str, 1);
            }
            bindData(pageNavi.currentPage);

        }

        private void MovesaveRow(int pkId, int bci, int mi, ref string str)
        {
            GetData get = new GetData();
            DataSet ds = new DataSet();
            // Loads the entry by pkId within the user's grade and backGateId. The first row of the
            // table named table is used, so an unknown pkId throws here.
            ds = get.MessageBoardByPkId(pkId, GradeId, backGateId);
            DataRow dr = ds.Tables["table"].Rows[0];
            // Only the class and menu columns change before the row is written back to
            // MessageBoard.
            dr["bigClassId"] = bci;
            dr["MenuId"] = mi;
            ModifyData.updateRow(dr, "MessageBoard", "pkId");
            str += "，" + dr["title"].ToString();
        }

        /// <summary>
        /// 获取或设置是否启用静态转向
        /// </summary>
        public bool IsForward
        {
            get { return _IsForward; }
            set { _IsForward = value; }
        }

        protected void GridView1_Sorting(object sender, GridViewSortEventArgs e)
        {
            // Sorts the records the pager already loaded, in memory, without running the query
            // again.
            DataView srtform = pageNavi.dtRecords.DefaultView;

            // Direction toggles in ViewState: no value, an empty value or desc becomes asc, and
            // asc becomes desc. So the first click on any column sorts ascending.
            if (this.ViewState["sortDirection"] == null || this.ViewState["sortDirection"].ToString() == "" || this.ViewState["sortDirection"].ToString() == "desc")
                this.ViewState["sortDirection"] = "asc";
            else
                this.ViewState["sortDirection"] = "desc";
            srtform.Sort = e.SortExpression + " " + this.ViewState["sortDirection"].ToString();

            GridView1.DataSource = srtform;
            GridView1.DataBind();

            // The sorted copy replaces dtRecords so that SaveRow's index matching follows the
            // displayed order.
            pageNavi.dtRecords=srtform.ToTable();
        }
    }
}
