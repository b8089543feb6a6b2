/*
 * Shows the current user's reviews awaiting audit in a paged grid, and sends the user to the
 * management main page when there is nothing to audit. Page_Load hands the user and grade IDs to
 * the audit navigation control on every request, and builds the listing through pageNavi only on
 * the first load.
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
    public partial class AuditingReviews : UserPageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            ret = Request.Url.ToString();
            Common.DelRubbishFile.delRubbishFiles();

            AuditingNav.UserId = UserId;
            AuditingNav.GradeId = GradeId;

            if (!IsPostBack)
            {
                DataBind(currentPageIndex);
            }
        }
        private void DataBind(int currentPage)
        {
            //分栏目查询
            string query = new GetData().AuditingReviewsByUserId(GradeId,-1,UserId,UsersGroupId);
            // pageNavi runs the query itself, and totalRecords is only meaningful after bind(), so
            // setting the query and page must come before that call.
            pageNavi.query = query;
            pageNavi.currentPage = currentPage;
            pageNavi.bind();

            //权限为零或无待审或无此栏目权限：跳转
            if (pageNavi.totalRecords == 0 || PurviewSet.AuditList.Count == 0)
            {
                // With one argument, Response.Redirect ends the response, so nothing after it
                // runs.
                Response.Redirect("manageMain.aspx");
            }
        }
        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView dr = (DataRowView)e.Row.DataItem;
                // The value is compared as text, so only "1" shows the label; any other value
                // leaves it hidden.
                if (dr["useListTitle"].ToString() == "1")
                {
                    Label IsListTitle = (Label)e.Row.FindControl("IsListTitle");
                    IsListTitle.Visible = true;
                }
            }
        }
    }
}
