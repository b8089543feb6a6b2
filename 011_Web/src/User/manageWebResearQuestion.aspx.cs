/*
 * Manages the questions of one questionnaire: a paged list plus an inline form that both adds and
 * edits questions, with links to each question's options and vote review. The form's mode is
 * carried by the update button's caption, "添 加" for add and "修 改" for edit, and the id of the row
 * being edited is kept in ViewState between the editt command and the save click. saveRow loads or
 * creates a DataRow, copies the form into it and passes it to ModifyData.updateRow. Questionnaire
 * id, menu id and big class id come from an exactly three-parameter query string read by position.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DataAccess;

namespace Web.User
{
    public class manageWebResearQuestion : UserPageBase
    {
        protected string[] pageUrl;
        bool canManage;
        protected HtmlForm newsMange;
        protected Label lbpageNav;
        protected Button BackToResear;
        protected TextBox txtName;
        protected RequiredFieldValidator RequiredFieldValidator4;
        protected DropDownList ddlType;
        protected DropDownList ddlAllowNull;
        protected Button update;
        protected Button Cancel;
        protected GridView GridView1;
        protected Web.Module.pageNavi pageNavi;
        protected void Page_Load(object sender, EventArgs e)
        {
            ret = Request.Url.ToString();
            authorizationUser(menuId, ref canManage);
            Common.DelRubbishFile.delRubbishFiles();

            if (!IsPostBack)
            {
                // ResearId is 0 whenever the query does not have exactly three entries, so such
                // requests end up on manageInfos.aspx.
                if (ResearId != 0)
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
            this.lbpageNav.Text = GetPageNav(menuId);
            this.IC.InitButton(update, null, null, this.MenuPurviewData);
            this.InitButtonCanManage(update, Cancel, BackToResear, null, null, canManage);
        }
        private void bindData(int currentPage)
        {
            string query;
            DataAccess.GetData gd = new DataAccess.GetData();
            // Questions are selected by the questionnaire id from the first query parameter.
            query = gd.WebResearQuestionByBigClassId1(ResearId);
            pageNavi.query = query;
            pageNavi.currentPage = currentPage;
            pageNavi.bind();
        }
        #region 数据显示列表的datagrid 中添加按钮，绑定事件

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView drv = (DataRowView)e.Row.DataItem;

                LinkButton hyp = (LinkButton)e.Row.FindControl("edit");
                LinkButton buttonDel = (LinkButton)e.Row.FindControl("del");

                // Audit permission alone is enough to show the edit button, while the delete
                // button needs delete permission.
                if (this.MenuPurviewData.CanEdit || this.MenuPurviewData.CanAudit)
                {
                    ((LinkButton)e.Row.FindControl("edit")).Visible = true;
                }
                else
                {
                    ((LinkButton)e.Row.FindControl("edit1")).Visible = true;
                }
                if (this.MenuPurviewData.CanDelete)
                {
                    ((LinkButton)e.Row.FindControl("del")).Visible = true;
                }
                else
                {
                    ((LinkButton)e.Row.FindControl("del1")).Visible = true;
                }

                // Stored type codes 1, 2 and 3 are shown as single choice, multiple choice and
                // fill-in; the same codes map to radio, check and text in the form.
                switch (drv["optionsType"].ToString())
                {
                    case "1":
                        ((Label)e.Row.FindControl("optionsType")).Text = "单选";
                        break;
                    case "2":
                        ((Label)e.Row.FindControl("optionsType")).Text = "多选";
                        break;
                    case "3":
                        ((Label)e.Row.FindControl("optionsType")).Text = "填空";
                        break;

                }

                switch (drv["NotNull"].ToString())
                {
                    case "0":
                        ((Label)e.Row.FindControl("NotNull")).Text = "否";
                        break;
                    case "1":
                        ((Label)e.Row.FindControl("NotNull")).Text = "是";
                        break;

                }
            }
        }

        #endregion

        #region 执行编辑操作
        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "editt":
                    // The edit argument is "pkId&name&type&notNull" with fields read by position;
                    // the pkId goes to ViewState so it survives until Btn_Click saves.
                    string arguments = e.CommandArgument.ToString();
                    string[] newArray = arguments.Split('&');
                    int pkId = Convert.ToInt32(newArray[0]);
                    this.ViewState["pkId"] = pkId;
                    this.txtName.Text = newArray[1];
                    // Codes outside 1 to 3 leave the drop-down's current selection, which saveRow
                    // then writes back.
                    switch (newArray[2].ToString())
                    {
                        case "1":
                            this.ddlType.SelectedValue = "radio";
                            break;
                        case "2":
                            this.ddlType.SelectedValue = "check";
                            break;
                        case "3":
                            this.ddlType.SelectedValue = "text";
                            break;
                    }

                    switch (newArray[3].ToString())
                    {
                        case "1":
                            this.ddlAllowNull.SelectedValue = "1";
                            break;
                        case "0":
                            this.ddlAllowNull.SelectedValue = "0";
                            break;
                    }
                    // Switching the caption puts updateRow into modify mode on the next click.
                    update.Text = "修 改";
                    break;
                case "del":
                    arguments = e.CommandArgument.ToString();
                    string[] del = arguments.Split('&');
                    // The argument starts with the question id; the part after '&' is only used in
                    // the log.
                    int del1 = Convert.ToInt32(del[0]);
                    string del2 = del[1];
                    try
                    {
                        DeleteData dd = new DeleteData();
                        dd.WebResear(del1);
                        SetOperationLog("问卷调查管理：删除问题", "操作成功", "删除问题：" + del2, 1);
                    }
                    catch (Exception ex)
                    {
                        SetOperationLog("问卷调查管理：删除问题", "操作失败", ex.Message, 1);
                    }
                    bindData(this.pageNavi.currentPage);
                    break;
                case "AddOptions":
                    string arguments1 = e.CommandArgument.ToString();
                    string[] News = arguments1.Split('&');
                    int pkId1 = Convert.ToInt32(News[0]);
                    // type becomes 1 when the second argument part is "填空" (fill-in) and 0
                    // otherwise. The five parameters are in the order the options page reads by
                    // index: question id, menu id, questionnaire id, big class id, type.
                    Response.Redirect("manageWebResearOptions.aspx?pkId=" + pkId1 + "&menuId=" + Request.QueryString[1] + "&researId=" + ResearId + "&bigClassPkId=" + bigClassPkId + "&type=" + (News[1].ToString() == "填空" ? 1 : 0) + "");
                    break;
				
                case "VoteReview":
                    int questionId = Convert.ToInt32(e.CommandArgument.ToString());
                    // menuId is taken straight from the second query entry, the same entry the
                    // menuId property reads.
                    Response.Redirect("VoteReview.aspx?questionId=" + questionId + "&menuId=" + Request.QueryString[1] + "&researId=" + ResearId + "&bigClassId=" + bigClassPkId + "");
                    break;
            }

        }
        #endregion

        #region 执行按钮按下操作
        protected void Btn_Click(object sender, EventArgs e)
        {
            // One handler serves three buttons, told apart by control ID; other IDs do nothing.
            switch (((Control)sender).ID)
            {
                case "update":
                    updateRow();
                    break;
                case "Cancel":
                    // Cancel resets to add mode but leaves ViewState["pkId"]; that value is only
                    // read in edit mode, which the editt command sets afresh.
                    update.Text = "添 加";
                    txtName.Text = "";
                    bindData(this.pageNavi.currentPage);
                    break;
                case "BackToResear":
                    // The questionnaire list is reached with bigClassPkId passed as its first
                    // parameter, named type.
                    Response.Redirect("manageWebResear.aspx?type=" + bigClassPkId + "&menuId=" + menuId + "");
                    break;
                default:
                    break;
            }
        }
        protected void updateRow()
        {
            // The mode test compares the caption exactly, space included; any other caption is
            // treated as edit.
            if (update.Text == "添 加")
            {
                try
                {
                    saveRow(0);
                    SetOperationLog("问卷调查管理：添加问题", "操作成功", "添加问题：" + txtName.Text.Trim(), 1);
                }
                catch (Exception ex)
                {
                    SetOperationLog("问卷调查管理：添加问题", "操作失败", ex.Message, 1);
                }
            }
            else
            {
                try
                {
                    // Edit mode needs ViewState["pkId"] from the editt command; if it is absent
                    // the exception is caught and logged like any save error.
                    saveRow(Convert.ToInt32(this.ViewState["pkId"].ToString()));
                    SetOperationLog("问卷调查管理：修改问题", "操作成功", "修改问题：" + txtName.Text.Trim(), 1);
                }
                catch (Exception ex)
                {
                    SetOperationLog("问卷调查管理：修改问题", "操作失败", ex.Message, 1);
                }
                // The form returns to add mode even when the save failed.
                update.Text = "添 加";
            }
            // Both paths clear the name and rebind the current page so the list shows the saved
            // row.
            txtName.Text = "";
            bindData(this.pageNavi.currentPage);
        }

        private void saveRow(int RowId)
        {
            DataAccess.GetData gd = new DataAccess.GetData();
            // The same lookup serves both modes: for 0 a new row is built from the returned table,
            // otherwise its first row is updated, and an id with no row throws, which updateRow
            // logs.
            DataSet ds = gd.WebResearByPkId(RowId);
            DataRow myRow;
            if (RowId == 0)
            {
                // The new row is created from the table named "table" and added to Tables[0]; pkId
                // 0 and optionsCount 0 are its starting values and questionnaireSpecialId ties it
                // to the current questionnaire.
                myRow = ds.Tables["table"].NewRow();
                ds.Tables[0].Rows.Add(myRow);
                myRow["pkId"] = 0;
                myRow["questionnaireSpecialId"] = ResearId;
                myRow["optionsCount"] = 0;
            }
            else
            {
                myRow = ds.Tables["table"].Rows[0];
            }
            myRow["questionName"] = txtName.Text.Trim();

            // The drop-down values map back to stored codes: "1"/"0" for NotNull, and radio 1,
            // check 2, text 3 for optionsType, the inverse of the editt command.
            switch (this.ddlAllowNull.SelectedValue)
            {
                case "1":
                    myRow["NotNull"] = 1;
                    break;
                case "0":
                    myRow["NotNull"] = 0;
                    break;
            }
            switch (this.ddlType.SelectedValue)
            {
                case "radio":
                    myRow["optionsType"] = 1;
                    break;
                case "check":
                    myRow["optionsType"] = 2;
                    break;
                case "text":
                    myRow["optionsType"] = 3;
                    break;
            }

            // The row is handed to ModifyData.updateRow with table name "question" and key column
            // "pkid".
            ModifyData.updateRow(myRow, "question", "pkid");
        }
        #endregion

        /// <summary>
        /// These getters read by index only when the query has exactly three entries, otherwise 0.
        /// For "?pkId=7&amp;menuId=3&amp;bigClassId=5", as built by manageWebResear and the options
        /// page's back button, ResearId is 7, menuId 3 and bigClassPkId 5.
        /// </summary>
        protected int ResearId
        {
            get
            {
                if (Request.QueryString.Count == 3)
                {
                    return Convert.ToInt32(Request.QueryString[0]);
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// This page declares its own menuId from the second query entry, and each use of menuId in
        /// this class reads that value.
        /// </summary>
        protected int menuId
        {
            get
            {
                if (Request.QueryString.Count == 3)
                {
                    return Convert.ToInt32(Request.QueryString[1]);
                }
                else
                {
                    return 0;
                }
            }
        }
        protected int bigClassPkId
        {
            get
            {
                if (Request.QueryString.Count == 3)
                {
                    return Convert.ToInt32(Request.QueryString[2]);
                }
                else
                {
                    return 0;
                }
            }
        }
    }
}
