/*
 * Lists the answers given to one questionnaire question in a paged grid, and lets a user with
 * manage rights delete selected answers or go back to the question list. Page_Load records the URL
 * and checks rights. On first load it either binds the current page or redirects when no question
 * id can be read. bindData hands a query to pageNavi, and the row handler formats each answer,
 * turning stored IP digits into dotted form. Deletion reads comma-separated ids from a hidden
 * field, deletes them one at a time, logs the outcome and rebinds the current page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using DataAccess;
using Web.User;

namespace Web.User
{
    public partial class VoteReview : UserPageBase
    {
        static protected int questionnaireSpecialId;
        private bool canManage;

        #region 属性
        /// <summary>
        /// All three ids are read by position, and only when exactly four query values are present;
        /// otherwise they are 0. The value at index 1 is not read here.
        /// </summary>
        protected int questionId
        {
            get
            {
                if (Request.QueryString.Count == 4)
                    return System.Convert.ToInt32(Request.QueryString[0]);
                else
                    return 0;
            }
        }
        protected int researId
        {
            get
            {
                if (Request.QueryString.Count == 4)
                    return System.Convert.ToInt32(Request.QueryString[2]);
                else
                    return 0;
            }
        }
        protected int bigClassId
        {
            get
            {
                if (Request.QueryString.Count == 4)
                    return System.Convert.ToInt32(Request.QueryString[3]);
                else
                    return 0;
            }
        }
        #endregion

        #region 事件****
        protected void Page_Load(object sender, EventArgs e)
        {
            ret = Request.Url.ToString();
            // Fills canManage by reference, and the button setup below uses it for the delete and
            // return buttons.
            this.authorizationUser(menuId, ref this.canManage);
            Common.DelRubbishFile.delRubbishFiles();

            if (!IsPostBack)
            {
                if (questionId != 0)
                {
                    lbpageNav.Text = GetPageNav(menuId);

                    //绑定编辑栏
                    InitButtonCanManage(btnreturn, btnDel, null, null, null, canManage);

                    //绑定数据
                    bindData(currentPageIndex);
                }
                else
                {
                    Response.Redirect("manageInfos.aspx");
                }
            }
        }
        #endregion


        #region 自定义方法***
        //绑定数据
        private void bindData(int currentPage)
        {
            // The data layer returns a query rather than rows; pageNavi is given that query and
            // the page number, then its dtRecords table is checked.
            string query = new GetData().WebResearAnswerByBigClassId(questionId);
            pageNavi.query = query;
            pageNavi.currentPage = currentPage;
            pageNavi.bind();
            DataView dv = pageNavi.dtRecords.DefaultView;
            // The delete button is hidden when the bound page has no rows, since there is nothing
            // to select.
            if (dv.Table.Rows.Count == 0)
            {
                btnDel.Visible = false;
            }
            else
            {
                btnDel.Visible = true;
            }
        }


        #endregion


        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView drView = (DataRowView)e.Row.DataItem;
                ((Label)e.Row.FindControl("IP")).Text = longtoIP(drView["IP"].ToString());
                ((Label)e.Row.FindControl("optionsName")).Text = drView["optionsName"].ToString();
                ((Label)e.Row.FindControl("Message")).Text = HttpUtility.HtmlEncode(drView["Message"].ToString());

                // Option names starting with '<' are passed through RConvertUrl instead of being
                // shown as plain text.
                if (drView["optionsName"].ToString().StartsWith("<"))
                {
                    ((Label)e.Row.FindControl("optionsName")).Text = RConvertUrl(drView["optionsName"].ToString());
                }

                // A userName of exactly &nbsp; marks an anonymous answer, so the IP label shows
                // the anonymous text instead of the address.
                if (drView["userName"].ToString() == "&nbsp;")
                    ((Label)e.Row.FindControl("IP")).Text = "匿名用户";
                if (drView["IsTextbox"].ToString() == "0")
                    ((Label)e.Row.FindControl("Message")).Text = "";

            }
        }
        protected void Btn_Click(object sender, EventArgs e)
        {

            switch (((Button)sender).ID)
            {
                case "btnDel":
                    // Leading and trailing commas are trimmed, so "3,7," splits into 3 and 7; an
                    // empty selection returns without logging.
                    string ids = hfidstr.Value.Trim(new char[] { ',' });
                    string titles = hftitlestr.Value;
                    if (ids == string.Empty)
                    {
                        return;
                    }

                    string[] id = ids.Split(new char[] { ',' });
                    foreach (string mid in id)
                    {
                        DeleteData dp = new DeleteData();
                        try
                        {
                            dp.WebResearAnswerBypkId(Convert.ToInt32(mid));

                        }
                        catch (Exception ex)
                        {
                            // On the first failing id the error is logged and the loop stops; ids
                            // already deleted stay deleted and the grid is not rebound.
                            SetOperationLog("问卷调查管理：删除投票", "操作失败", ex.Message, 1);
                            return;
                        }
                    }
                    SetOperationLog("问卷调查管理：删除投票", "操作成功", "删除投票:" + titles, 1);
                    bindData(pageNavi.currentPage);
                    break;
                case "btnreturn":
                    Response.Redirect("manageWebResearQuestion.aspx?pkId=" + researId + "&menuId=" + menuId + "&bigClassId=" + bigClassId);
                    break;
            }
        }

        protected string longtoIP(String longIP)
        {
            int longIPLength = longIP.Length;
            int ip1 = Convert.ToInt32(longIP.Substring(0, 3 + (longIPLength - 12)));
            int ip2 = Convert.ToInt32(longIP.Substring(3 + (longIPLength - 12), 3));
            int ip3 = Convert.ToInt32(longIP.Substring(6 + (longIPLength - 12), 3));
            int ip4 = Convert.ToInt32(longIP.Substring(9 + (longIPLength - 12), 3));
            return ip1 + "." + ip2 + "." + ip3 + "." + ip4;
        }
    }
}
