/*
 * Lists the questionnaires of one big class through the pageNavi control and offers edit, delete
 * and question management per row according to the user's menu permissions. bindData hands
 * pageNavi a query from the data layer plus a page number, and each rebind after a delete reuses
 * the control's current page. A first load without a big class id is sent back to
 * manageInfos.aspx.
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
    public class manageWebResear : UserPageBase
    {
        protected int questionnaireSpecialId;
        bool canManage;
        protected HtmlForm newsMange;
        protected Label lbpageNav;
        protected HtmlInputButton btnAdd;
        protected GridView GridView1;
        protected Web.Module.pageNavi pageNavi;
        protected void Page_Load(object sender, EventArgs e)
        {
            CheckSession();
            ret = Request.Url.ToString();
            authorizationUser(menuId, ref canManage);
            Common.DelRubbishFile.delRubbishFiles();

            if (!IsPostBack)
            {
                if (bigClassId != 0)
                {
                    // Without add permission the Add button stays on the page but disabled.
                    if (!MenuPurviewData.CanAdd)
                    {
                        btnAdd.Disabled = true; //添加
                    }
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
            string query = gd.WebResearListUser(bigClassId);
            // Query and page must both be set before bind(), which does the paging.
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
                LinkButton QuestionManage = (LinkButton)e.Row.FindControl("QuestionManage");
                // Each action has a live control and a substitute with the same name plus "1";
                // permission decides which one is made visible, so a user without edit rights sees
                // edit1 instead of the link.
                if (this.MenuPurviewData.CanEdit)
                {
                    ((HyperLink)e.Row.FindControl("edit")).Visible = true;
                    // The edit link carries the row's pkId along with the pager's current page.
                    hyp.NavigateUrl = "addWebResear.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&pkId=" + drv["pkId"] + "&currentpage=" + this.pageNavi.currentPage + "";

                    ((LinkButton)e.Row.FindControl("QuestionManage")).Visible = true;

                }
                else
                {
                    ((LinkButton)e.Row.FindControl("edit1")).Visible = true;

                    ((LinkButton)e.Row.FindControl("QuestionManage1")).Visible = true;
                }
                if (this.MenuPurviewData.CanDelete)
                {
                    ((LinkButton)e.Row.FindControl("del")).Visible = true;
                }
                else
                {
                    ((LinkButton)e.Row.FindControl("del1")).Visible = true;
                }
            }
        }
        #endregion

        #region 执行编辑操作
        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            string[] commandArgs;
            int pkId;
            string name;
            switch (e.CommandName)
            {
                case "del":
                    // The delete argument has the form "pkId&name"; the name is only used in the
                    // log text, and if it contains '&' only the part before it is logged.
                    commandArgs = e.CommandArgument.ToString().Split('&');
                    pkId = Convert.ToInt32(commandArgs[0]);
                    name = commandArgs[1];
                    delRow(pkId, name);
                    bindData(this.pageNavi.currentPage);
                    break;
					
                case "Manage":
                    pkId = Convert.ToInt32(e.CommandArgument.ToString());
                    // The question page reads its query string by position, so pkId, menuId and
                    // bigClassId must stay in this order.
                    Response.Redirect("manageWebResearQuestion.aspx?pkId=" + pkId + "&menuId=" + menuId + "&bigClassId=" + bigClassId + "");
                    break;
            }

        }
        #endregion

        #region 删除一条记录
        private void delRow(int pkId, string name)
        {
            // A failed delete is written to the operation log with the exception message instead
            // of being rethrown, and the caller rebinds the list either way.
            try
            {
                DataAccess.DeleteData dd = new DataAccess.DeleteData();
                dd.WebResearList(pkId);
                SetOperationLog("问卷调查管理：删除问题", "操作成功", "删除问题：" + name, 1);

            }
            catch (Exception ex)
            {
                SetOperationLog("问卷调查管理：删除问题", "操作失败", ex.Message, 1);
            }

        }
        #endregion
    }
}
