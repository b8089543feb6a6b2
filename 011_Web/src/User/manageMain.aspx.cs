/*
 * Sends a signed-in user from the management entry page to an auditing page, with no markup of its
 * own to show. On the first request it asks GetData for per-category pending counts through ref
 * parameters and stores their total in session. It then sends the user to the first category whose
 * count is non-zero, in a fixed order. If there is nothing to send them to, it falls back to the
 * news auditing page.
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
    public partial class manageMain : UserPageBase
    {

        #region 事件

        /// <summary>
        /// Postbacks do nothing past CheckSession; routing happens only on the initial GET.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            CheckSession();
            if (!IsPostBack)
            {
                if (PurviewSet.AuditList.Count != 0)
                {
                    int c = 0;
                    int d = 0;
                    int k = 0;
                    int p = 0;
                    int q = 0;
                    int i = 0;
                    int j = 0;
                    int all = 0;

                    DataSet ds = new DataSet();
                    GetData gd = new GetData();
                    // The returned DataSet is only disposed; the seven ref counters are what drive
                    // the redirect choice.
                    ds = gd.AuditingCountByUserId(GradeId, -1, "无效参数", UserId, ref c, ref d, ref k, ref p, ref q, ref i, ref j);
                    // For example, counts 0,2,0,1,0,0,0 give all = 3, which is stored under
                    // Session["add"] for later pages.
                    all = c + d + k + p + q + i + j;
                    Session["add"] = all;
                    // The chain checks the counts in order c, d, k, p, q, i, j, so with d = 2 and
                    // p = 1 the user goes to AuditingReviews.aspx.
                    if (c != 0)
                    {
                        ds.Dispose();
                        Server.Transfer("AuditingNews.aspx", true);
                    }
                    else if (d != 0)
                    {
                        ds.Dispose();
                        Response.Redirect("AuditingReviews.aspx");
                    }
                    else if (k != 0)
                    {
                        ds.Dispose();
                        Response.Redirect("AuditingMessageBoard.aspx");

                    }
                    else if (p != 0)
                    {
                        ds.Dispose();
                        Response.Redirect("AuditingLink.aspx");

                    }
                    else if (q != 0)
                    {
                        ds.Dispose();
                        Response.Redirect("AuditingPeople.aspx");

                    }
                    else if (i != 0)
                    {
                        ds.Dispose();
                        Response.Redirect("AuditingBoard.aspx");

                    }
                    else if (j != 0)
                    {
                        ds.Dispose();
                        Response.Redirect("AuditingLinkGang.aspx");

                    }
                    else
                    {

                        ds.Dispose();
                    }

                }
                // Reached when AuditList is empty or every count is zero, because
                // Response.Redirect(string) and Server.Transfer end the request before this line.
                Server.Transfer("AuditingNews.aspx", true);
            }



        }
        #endregion
    }
}
