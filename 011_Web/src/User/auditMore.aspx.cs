/*
 * Batch audit page for the contributions of one column, selected by bigClassId. On first load it
 * fills the option lists and reads the user's permission for menuId to choose the query that
 * pageNavi pages through. If nothing is waiting, the window is closed. Save applies the chosen
 * state and remark to every checked row. When the state is "1" it also publishes each checked row
 * as a news row and rebuilds the index. The batch is logged and the user is redirected. Row
 * commands and sorting work from the records pageNavi holds.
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
    public class auditMore : UserPageBase
    {
        protected System.Web.UI.WebControls.GridView GridView1;
        protected Web.Module.pageNavi pageNavi;
        protected System.Web.UI.WebControls.RadioButtonList StateRadioButtonList;
        protected System.Web.UI.WebControls.DropDownList special1;
        protected System.Web.UI.WebControls.DropDownList department;
        protected System.Web.UI.WebControls.DropDownList gate;
        protected System.Web.UI.WebControls.DropDownList grade;
        protected System.Web.UI.WebControls.DropDownList itemType;
        protected System.Web.UI.WebControls.DropDownList SetTop;
        protected System.Web.UI.WebControls.DropDownList Setrecommand;
        protected System.Web.UI.WebControls.DropDownList ddlContributePostil;
        protected System.Web.UI.WebControls.TextBox RemarkTextBox;
        protected System.Web.UI.WebControls.Button save;

        protected void Page_Load(object sender, EventArgs e)
        {
            ret = Request.Url.ToString();
            // Called on every request, postbacks included, before the first-load work.
            Common.DelRubbishFile.delRubbishFiles();
            if (!IsPostBack)
            {
                // A bigClassId of 0 means no column was given, so the user is sent back to the
                // info management page.
                if (bigClassId != 0)
                {
                    init();
                    DataBind(currentPageIndex);
                }
                else
                {
                    Response.Redirect(PathPrefix + "user/manageInfos.aspx");
                }
            }
        }

        private void init()
        {
            dropDownSpecial(special1);
            dropDownGrade(grade);
            dropDownDept(department, 0);

            DataAccess.GetData gd = new DataAccess.GetData();

            //栏目模板
            System.Data.DataSet ds = gd.LayoutTemplateByType(0);
            BindDdl(itemType, ds, "name", "pkId", "");
            ddlContributePostil.DataSource = new DataAccess.GetData().GetAllContributePostil();
            ddlContributePostil.DataBind();
            // The "not selected" entry with an empty value is inserted after DataBind, because
            // binding would replace any items added earlier.
            ddlContributePostil.Items.Insert(0, new ListItem("未选择", ""));
        }

        private void DataBind(int currentPage)
        {
            DataAccess.GetData gd = new DataAccess.GetData();
            
            // Rows are built with permission data for state 0. The radio list, recommend list and
            // top list share this pd, while each grid row gets its own pd in RowDataBound.
            PurviewData pd = PurviewSet.GetPurView(menuId, 0);
            InitControl ic = new InitControl(menuId);
            ic.InitAuditRadioButtonListInContributeClass(StateRadioButtonList, 0, pd);
            ic.InitStateDropDownList(Setrecommand, 0, 2, pd);
            ic.InitStateDropDownList(SetTop, 0, 3, pd);
            string sql = "";
            //栏目管理员
            if (pd.Role == 1)
            {
                sql = gd.ContributeByMenuIdAndBigClassIdForAudit(menuId, bigClassId, 0);
            }
            // 投稿管理员
            else if (pd.Role == 2)
            {
                sql = gd.ContributeByMenuIdAndBigClassIdForAudit(menuId, bigClassId, UserId);
            }

            pageNavi.query = sql;
            pageNavi.currentPage = currentPage;
            pageNavi.bind();
            // With no records the page writes its script and Response.End stops all further
            // processing of the request.
            if (pageNavi.totalRecords == 0)
            {
                Response.Write("<script>" +
                    "window.onload=function(){ " +
                    "alert('暂时没有要审核的投稿文章！');" +
                    "setTimeout(window.close(),5000)" +
                    "}" +
                    "</script>");
                Response.End();
            }
        }

        /// <summary>
        /// Permission is looked up for each row's own state, so rows in different states can show
        /// different controls. The state dropdown is filled first so its selected text can be
        /// copied into the label. "audit1" is shown when the row cannot be audited or the user has
        /// role 2; otherwise "audit" is shown.
        /// </summary>
        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView drv = (DataRowView)e.Row.DataItem;
                int state = Convert.ToInt32(drv["state"].ToString());
                PurviewData pd = PurviewSet.GetPurView(menuId, state);
                InitControl ic = new InitControl(menuId);
                DropDownList state1 = (DropDownList)e.Row.FindControl("state");
                Label LabelState = (Label)e.Row.FindControl("LabelState");
                ic.InitStateDropDownList(state1, state, 1, pd);
                LabelState.Text = state1.SelectedItem.Text;
                if (!pd.CanAudit || pd.Role == 2)	// 2 代表投稿管理员
                {
                    LinkButton la = (LinkButton)e.Row.FindControl("audit1");
                    la.Visible = true;
                }
                else
                {
                    LinkButton la = (LinkButton)e.Row.FindControl("audit");
                    la.Visible = true;
                }
            }
        }

        protected void save_Click(object sender, EventArgs e)
        {
            int pkId;
            CheckBox chk;
            int flag = 0;
            string newsTitle = "";
            // The remark check for states "3" and "4" runs before any row is touched, so a missing
            // remark rejects the whole batch. It also means the same check inside EditState is
            // never reached from this handler.
            if ((StateRadioButtonList.SelectedValue.Equals("3") || StateRadioButtonList.SelectedValue.Equals("4")) && RemarkTextBox.Text.Trim().Equals(string.Empty))
            {
                alert("退稿或锁定退稿时，请添加原因批注！");
                return;
            }
            foreach (GridViewRow gr in GridView1.Rows)
            {
                // DataKeys is indexed by the row's position, which gives that row's contribution
                // pkId.
                pkId = Convert.ToInt32(GridView1.DataKeys[gr.RowIndex].Value.ToString());

                chk = (CheckBox)gr.FindControl("chk");

                string intactTitle = ((HyperLink)gr.FindControl("intactTitle")).Text;
                if (chk.Checked)
                {
                    flag = 1;
                    EditState(pkId);
                    if (StateRadioButtonList.SelectedValue == "1")
                    {
                        PublishContribute(pkId);
                    }
                    // Collected titles are joined with <br> for the log entry. For example, two
                    // checked rows give "<br>A<br>B".
                    newsTitle = newsTitle + "<br>" + intactTitle;
                }
            }
            // The log entry is written even when no row was checked.
            SetOperationLog("投稿管理：批量审核投稿", "操作成功", "批量审核投稿：" + newsTitle, 1);
            if (flag == 1)
            {
                if (StateRadioButtonList.SelectedValue == "1")
                {
                    // The index is rebuilt once for the whole batch, and only when the chosen
                    // state is "1".
                    CreateIndex("");
                }
                Response.Redirect("successContribute.aspx");
            }
            else
                alert("您没有选择任何稿件！");
        }

        /// <summary>
        /// Reloads the stored contribution and sets its state. The remark is written only for
        /// states "3" and "4"; for any other state the stored auditRemark is kept.
        /// </summary>
        private void EditState(int pkId)
        {
            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet ds = gd.ContributeByPkId(pkId);
            DataRow dr = ds.Tables[0].Rows[0];
            dr["state"] = StateRadioButtonList.SelectedValue;
            if (StateRadioButtonList.SelectedValue.Equals("3") || StateRadioButtonList.SelectedValue.Equals("4"))
            {
                if (RemarkTextBox.Text.Trim().Equals(string.Empty))
                {
                    alert("退稿或锁定退稿时，请添加原因批注！");
                    return;
                }
                dr["auditRemark"] = RemarkTextBox.Text.Trim();
            }
            DataAccess.ModifyData.updateRow(dr, "Contribute", "pkid");
        }
        /// <summary>
        /// Called after EditState for the same pkId. NewsByPkId is used here for its table layout,
        /// since NewRow gives an empty row of the news schema. Values come from the stored
        /// contribution plus this page's dropdowns. The key returned by the insert through ref is
        /// written back to the contribution's newsId, which links the two rows.
        /// </summary>
        private void PublishContribute(int pkId)
        {
            int newPkId = 0;
            DataSet con = new DataAccess.GetData().ContributeByPkId(pkId);
            DataSet news = new DataAccess.GetData().NewsByPkId(pkId, GradeId, GateId);
            DataRow ccdr = con.Tables[0].Rows[0];
            DataRow nwdr = news.Tables[0].NewRow();
            nwdr["albumId"] = 0;
            nwdr["pkId"] = 0;
            nwdr["isReview"] = 0;
            nwdr["click"] = 0;
            nwdr["passed"] = 1;
            nwdr["MenuId"] = menuId;
            // The news row's bigClassId is taken from the contribution's contributeId column.
            nwdr["bigClassId"] = ccdr["contributeId"];
            nwdr["usersId"] = ccdr["userId"];
            nwdr["listTitle"] = "";
            nwdr["intactTitle"] = ccdr["intactTitle"];
            nwdr["subheading"] = "";
            nwdr["isRecommand"] = Setrecommand.SelectedValue;
            nwdr["isTop"] = SetTop.SelectedValue;
            nwdr["useListTitle"] = 0;
            nwdr["showReviewLink"] = 0;
            nwdr["author"] = ccdr["author"];
            nwdr["AuthorMail"] = ccdr["AuthorMail"];
            nwdr["CopyFrom"] = ccdr["CopyFrom"];
            nwdr["copyFromLink"] = ccdr["copyFromLink"];
            nwdr["about"] = ccdr["about"];
            nwdr["pageType"] = ccdr["pageType"];
            nwdr["autoPageCharNum"] = ccdr["autoPageCharNum"];
            nwdr["readPoint"] = 0;
            nwdr["itemType"] = Convert.ToInt32(itemType.SelectedValue);
            nwdr["content"] = ccdr["content"];
            nwdr["descript"] = ccdr["descript"];
            nwdr["editor"] = "," + UserName;
            nwdr["specialId"] = Convert.ToInt32(special1.SelectedItem.Value);
            nwdr["GradeId"] = Convert.ToInt32(grade.SelectedItem.Value);
            nwdr["updateTime"] = System.DateTime.Now;
            nwdr["updateIp"] = Request.UserHostAddress;
            nwdr["gate"] = Convert.ToInt32(gate.SelectedItem.Value);
            nwdr["imageName"] = ccdr["imageName"];
            int templateId = Convert.ToInt32(con.Tables[0].Rows[0]["templateId"].ToString());
            // Template ids are sorted into three groups: 1, 23, 36 and 76 give 0; the
            // picture-and-text ids give 1; 43 gives 2. Any other id leaves isImageNews as NewRow
            // created it.
            switch (templateId)
            {
                //普通文章模板
                case 1:
                case 23:
                case 36:
                case 76:
                    nwdr["isImageNews"] = 0;
                    break;
                //图文模板
                case 12:
                case 24:
                case 25:
                case 26:
                case 27:
                case 77:
                case 80:
                case 81:
                    nwdr["isImageNews"] = 1;
                    break;
                case 43:
                    nwdr["isImageNews"] = 2;
                    break;
            }
            nwdr["departmentId"] = Convert.ToInt32(department.SelectedItem.Value);
            nwdr["useSubHeading"] = 0;
            nwdr["AuditUserID"] = UserId;
            new DataAccess.ModifyData().news(nwdr, ref newPkId);
            ccdr["newsId"] = newPkId;

            DataAccess.ModifyData.updateRow(ccdr, "Contribute", "pkid");

        }

        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            string backUrl = "";
            switch (e.CommandName)
            {
                // Before redirecting to auditContribute.aspx with the row key, ret is replaced
                // with UrlSetCurrentPageIndex's result for the page now shown, and edit is set to
                // false.
                case "audit":
                    ret = UrlSetCurrentPageIndex(pageNavi.currentPage);
                    int pkId = Convert.ToInt32(e.CommandArgument.ToString());
                    backUrl = "auditContribute.aspx?pkId=" + pkId;
                    this.edit = false;
                    Response.Redirect(backUrl);
                    break;
                default:
                    backUrl = "";
                    break;
            }
        }

        protected void GridView1_Sorting(object sender, GridViewSortEventArgs e)
        {
            DataView dv = pageNavi.dtRecords.DefaultView;

            // The direction is kept per page, not per column. The first sort is "asc", then it
            // toggles on each click, and an empty value counts as "desc". Clicking a different
            // column therefore continues the toggle.
            if (ViewState["sortDirection"] == null)
                ViewState["sortDirection"] = "asc";
            else if (ViewState["sortDirection"].ToString() == "" ||
                ViewState["sortDirection"].ToString() == "desc")
                ViewState["sortDirection"] = "asc";
            else
                ViewState["sortDirection"] = "desc";
            string sortExpression = e.SortExpression;
            dv.Sort = sortExpression + " " + ViewState["sortDirection"].ToString();
            GridView1.DataSource = dv;
            GridView1.DataBind();
            // The sorted view is written back to pageNavi.dtRecords as a table, so later paging
            // uses the sorted order.
            pageNavi.dtRecords = dv.ToTable();
        }
    }
}
