/*
 * Lists the answer options of one questionnaire question and lets permitted users edit or delete
 * them. All context comes from a five- or six-parameter query string read by position: the
 * question id, questionnaire id, big class id and type feed the data query, the per-row edit links
 * and the back button. Row binding also turns the stored 0/1 flags into Yes/No labels and rewrites
 * the name of picture options with RConvertUrl.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Web.User
{
    public class manageWebResearOptions : UserPageBase
    {
        protected int questionnaireSpecialId;
        bool canManage;
        protected HtmlForm newsMange;
        protected Label lbpageNav;
        protected Button BackToQuestion;
        protected HtmlInputButton btnAdd;
        protected GridView GridView1;
        protected Web.Module.pageNavi pageNavi;
        protected void Page_Load(object sender, EventArgs e)
        {
            ret = Request.Url.ToString();
            authorizationUser(menuId, ref canManage);
            if (!IsPostBack)
            {
                // Here the cleanup runs only on the first load, not on postbacks.
                Common.DelRubbishFile.delRubbishFiles();
                // bigClassId comes from the base page and is checked here even though the options
                // query below is keyed by questionId.
                if (bigClassId != 0)
                {
                    this.lbpageNav.Text = GetPageNav(menuId);
                    bindData(currentPageIndex);
                }
                else
                {
                    Response.Redirect("manageInfos.aspx");
                }

            }
        }

        private void bindData(int currentPage)
        {
            DataAccess.GetData gd = new DataAccess.GetData();
            // Options are selected by questionId, the first query parameter, not by the big class.
            string query = gd.WebResearOptionsByBigClassId1(questionId);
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

                HyperLink hyp = (HyperLink)e.Row.FindControl("edit");
                LinkButton buttonDel = (LinkButton)e.Row.FindControl("del");

                if (this.MenuPurviewData.CanEdit)
                {
                    ((HyperLink)e.Row.FindControl("edit")).Visible = true;
                    // The edit link forwards every context value, so the option editor receives
                    // question, questionnaire, big class, type, option pkId and current page.
                    hyp.NavigateUrl = "addWebResearOption.aspx?questionId=" + questionId + "&menuId=" + menuId + "&researId=" + researId + "&bigClassPkId=" + bigClassPkId + "&type=" + type + "&pkId=" + drv["pkId"].ToString() + "&currentpage=" + this.pageNavi.currentPage + "";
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

                // Flag values other than "0" or "1" leave the label with its template text.
                switch (drv["IsTextBox"].ToString())
                {
                    case "0":
                        ((Label)e.Row.FindControl("IsTextBox")).Text = "否";
                        break;
                    case "1":
                        ((Label)e.Row.FindControl("IsTextBox")).Text = "是";
                        break;
                }

                // For picture options the visible name is replaced by RConvertUrl applied to the
                // stored optionsName; other options show the name as bound.
                switch (drv["isPic"].ToString())
                {
                    case "0":
                        ((Label)e.Row.FindControl("isPic")).Text = "否";
                        break;
                    case "1":
                        ((Label)e.Row.FindControl("isPic")).Text = "是";
                        ((Label)e.Row.FindControl("optionsName")).Text = RConvertUrl(drv["optionsName"].ToString());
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
                case "del":
                    string arguments = e.CommandArgument.ToString();
                    // The argument is "pkId&name" as on the questionnaire page; the name only
                    // appears in the log.
                    string[] newArray = arguments.Split('&');
                    int pkId = Convert.ToInt32(newArray[0]);
                    string name = newArray[1];
                    try
                    {
                        DataAccess.DeleteData dd = new DataAccess.DeleteData();
                        dd.WebResearOptions(pkId);
                        SetOperationLog("问卷调查管理：删除选项", "操作成功", "删除选项:" + name, 1);

                    }
                    catch (Exception ex)
                    {
                        // Failures are logged, not rethrown, and the list is rebound from the
                        // pager's current page in both cases.
                        SetOperationLog("问卷调查管理：删除选项", "操作失败", "删除选项:" + ex.Message, 1);
                    }
                    bindData(this.pageNavi.currentPage);
                    break;
            }

        }
        #endregion

        #region 返回上个页面 Click
        protected void BackToQuestion_Click(object sender, EventArgs e)
        {
            // Rebuilds the three-parameter URL manageWebResearQuestion expects, in its order:
            // researId as pkId, then menuId, then bigClassPkId as bigClassId.
            Response.Redirect("manageWebResearQuestion.aspx?pkId=" + researId + "&menuId=" + menuId + "&bigClassId=" + bigClassPkId + "");
        }
        #endregion

        /// <summary>
        /// These getters ignore parameter names and read by index, and only when the query has 5 or
        /// 6 entries; any other count gives 0. For
        /// "?pkId=12&amp;menuId=3&amp;researId=7&amp;bigClassPkId=5&amp;type=0" from the question
        /// page, questionId is 12, researId 7, bigClassPkId 5 and type 0; a sixth entry is never
        /// read. A non-numeric value throws FormatException.
        /// </summary>
        protected int questionId
        {
            get
            {
                if (Request.QueryString.Count == 5 || Request.QueryString.Count == 6)
                {
                    return Convert.ToInt32(Request.QueryString[0]);
                }
                else
                {
                    return 0;
                }
            }
        }

        protected int researId
        {
            get
            {
                if (Request.QueryString.Count == 5 || Request.QueryString.Count == 6)
                {
                    return Convert.ToInt32(Request.QueryString[2]);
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
                if (Request.QueryString.Count == 5 || Request.QueryString.Count == 6)
                {
                    return Convert.ToInt32(Request.QueryString[3]);
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// type is 1 when the question page marked the question as fill-in, 0 otherwise.
        /// </summary>
        protected int type
        {
            get
            {
                if (Request.QueryString.Count == 5 || Request.QueryString.Count == 6)
                {
                    return Convert.ToInt32(Request.QueryString[4]);
                }
                else
                {
                    return 0;
                }
            }
        }
    }
}
