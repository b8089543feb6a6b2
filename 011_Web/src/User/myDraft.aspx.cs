/*
 * Lists the current user's draft items in a paged, sortable grid and lets the user delete them or
 * open them for editing. Page_Load hands the query built by bindData to the pageNavi control,
 * which loads and binds the rows. Sorting and deleting both work on the pager's state: sorting
 * replaces its stored records, and deleting rebinds at its current page. An edit command picks the
 * editor page from the item's code and redirects to it.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
namespace Web.User
{
    public partial class myDraft : UserPageBase
    {
        protected string[] pageUrl;
        protected void Page_Load(object sender, EventArgs e)
        {
            CheckSession();
            // ret holds the page's own URL; the edit command replaces it with one that carries the
            // current pager page.
            ret = Request.Url.ToString();
            Common.DelRubbishFile.delRubbishFiles();
            AuditingNav.UserId = UserId;
            AuditingNav.GradeId = GradeId;
            if (!IsPostBack)
            {
                // Binding only on the first request leaves the grid, sorting and selection to view
                // state on postbacks.
                bindData(currentPageIndex);
            }
        }

        void bindData(int currentPage)
        {
            DataAccess.GetData gd = new DataAccess.GetData();
            // The returned value is a query string, not data; pageNavi runs it and pages the rows
            // itself.
            string query = gd.GetNewsByUserId("B", UserId, UsersGroupId, GradeId, "");

            this.pageNavi.query = query;
            this.pageNavi.currentPage = currentPage;
            this.pageNavi.bind();

        }
        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var dr = (DataRowView)e.Row.DataItem;
                // Label L shows when uselisttitle is above zero; a non-numeric value makes
                // Convert.ToInt32 throw.
                if (Convert.ToInt32(dr["uselisttitle"].ToString()) > 0)
                {
                    ((Label)(e.Row.FindControl("L"))).Visible = true;
                }

                if (dr["isDuplicated"].ToString() == "1")
                {
                    ((Label)(e.Row.FindControl("D"))).Visible = true;
                    LinkButton btn = (LinkButton)e.Row.FindControl("edit");
                    // For copied items, the edit link first asks for confirmation, warning that
                    // edits to the source item will update this copy.
                    this.confirm(btn, "这条是抄送信息，源信息修改将会更新此条抄送信息！是否继续编辑？");
                }
            }
        }

        protected void GridView1_Sorting(object sender, GridViewSortEventArgs e)
        {
            //排序
            DataView dView = this.pageNavi.dtRecords.DefaultView;
            // A missing, empty or "desc" value switches to "asc", so the first click on a column
            // sorts ascending and later clicks toggle.
            if (this.ViewState["sortDirection"] == null || this.ViewState["sortDirection"].ToString() == "" || this.ViewState["sortDirection"].ToString() == "desc")
            {
                this.ViewState["sortDirection"] = "asc";
            }
            else
            {
                this.ViewState["sortDirection"] = "desc";
            }
            dView.Sort = e.SortExpression + " " + this.ViewState["sortDirection"].ToString();
            this.GridView1.DataSource = dView;
            this.GridView1.DataBind();
            // Storing the sorted table back in the pager keeps the new order when the user changes
            // page.
            this.pageNavi.dtRecords = dView.ToTable();
        }

        protected void btnDel_Click(object sender, EventArgs e)
        {
            // hfidstr holds comma-separated IDs. For example, "3,7," trims to "3,7", which deletes
            // rows 3 and 7 and gives cnt = 2.
            string selectID = hfidstr.Value.Trim(',');
            string titlestr = hftitlestr.Value;
            if (selectID == string.Empty)
            {
                return;
            }
            string[] ss = selectID.Split(',');
            int cnt = 0;
            foreach (string s in ss)
            {
                // An empty segment, as in "3,,7", makes Convert.ToInt32 throw partway through,
                // after the earlier rows are already deleted.
                delRow(Convert.ToInt32(s));
                cnt++;
            }

            if (cnt > 0)
            {
                bindData(pageNavi.currentPage);
                SetOperationLog("我的草稿管理：删除草稿", "操作成功", "删除草稿：" + titlestr, 1);
            }
        }

        void delRow(int pkId)
        {
            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet ds = new DataSet();
            ds = gd.NewsByPkId(pkId, GradeId, backGateId);
            // Rows[0] requires the lookup to return at least one row for pkId.
            DataRow dr = ds.Tables["table"].Rows[0];
            // Files referenced in the content are cleaned up only for items that are not copies
            // (isDuplicated is not "1").
            if (dr["isDuplicated"].ToString() != "1")
            {
                string content = dr["content"].ToString();
                Common.DelRubbishFile.delRubbishFiles(content);//删除not use文件
            }
            DataAccess.DeleteData d = new DataAccess.DeleteData();
            d.News(pkId);
        }
        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            
            string url = "#";
            switch (e.CommandName)
            {
                case "edit":
                    {
                        string s = e.CommandArgument.ToString();
                        // CommandArgument has the form "pkId&code&bigClassId&menuId". For example,
                        // "42&PicNews&5&9" sends the user to
                        // addpicnews.aspx?bigClassId=5&menuId=9&code=picnews&pkId=42.
                        string[] ss = s.Split('&');
                        int pkId = Convert.ToInt32(ss[0]);
                        string code = ss[1];
                        string bigClassId = ss[2];
                        string menuId = ss[3];
                        switch (code.ToLower().Trim())
                        {
                            case "news":
                            case "news1":
                            case "bignews":
                            case "scrollupnews":
                            case "discuss":
                                url = "addNews.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&code=" + code.ToLower().Trim() + "&pkId=" + pkId;
                                break;
                            case "medianews":
                            case "picnews":
                            case "scrollpicnews":
                            case "scrollflashnews":
                            case "scrollflashnews1":
                            case "scrollflashnews2":
                            case "picnews1":
                            case "picnews2":
                                url = "addpicnews.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&code=" + code.ToLower().Trim() + "&pkId=" + pkId;
                                break;
                            case "board":
                                url = "addboard.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&pkId=" + pkId;
                                break;
                            case "album":
                                url = "addAlbum.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&pkId=" + pkId;
                                break;
                            // An unknown code leaves url as "#", so the redirect goes to that URL.
                            default:
                                break;
                        }

                        edit = true;
                        // These values are set before Response.Redirect, which ends the response
                        // by default, so no code after that call runs.
                        ret = UrlSetCurrentPageIndex(pageNavi.currentPage);
                        Response.Redirect(url);
                        break;
                    }
            }
        }
        
    }
}
