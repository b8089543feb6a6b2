/*
 * Lists the ads of one category in a paged grid and lets the user add, edit, audit, re-rank, sort
 * and delete them. Page_Load checks the user's rights and, on first load, builds the page and
 * binds the current page through the pageNavi control. That control is handed a query and keeps
 * the loaded rows in dtRecords. Sorting, Save and Delete all work against dtRecords, so its row
 * order must match the grid's row order. Save and Delete read the ids of the checked rows from
 * hidden fields that the browser fills in.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Common;
using DataAccess;
using Web.User;
namespace Web.User
{
    public class manageAd : UserPageBase
    {
        /// <summary>
        /// Starts false and is set by authorizationUser on every request, before init passes it on
        /// to decide which buttons the user may use.
        /// </summary>
        private bool canManage = false;
        protected HtmlForm newsMange;
        protected Label lbpageNav;
        protected Button btnSave;
        protected Button btnAdd;
        protected Button btnDel;
        protected Label lbTip;
        protected HiddenField hfidstr;
        protected HiddenField hftitlestr;
        protected GridView GridView1;
        /// <summary>
        /// Holds the query, the current page number and the rows last loaded (dtRecords), which the
        /// handlers below read and replace.
        /// </summary>
        protected Web.Module.pageNavi pageNavi;



        protected void Page_Load(object sender, EventArgs e)
        {
            // Kept as the address to return to, and overwritten with a page-indexed address when
            // an edit starts.
            ret = Request.Url.ToString();
            authorizationUser(menuId, ref canManage);

            //删除缩略图中不用的图片
            DelRubbishFile.delRubbishFiles();

            if (!IsPostBack)
            {
                // Without a category id there is nothing to list, so the user is sent back to
                // manageInfos.aspx.
                if (bigClassId != 0)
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
            lbpageNav.Text = GetPageNav(menuId);
            IC.InitButton(this.btnAdd, this.btnDel, null, MenuPurviewData);
            InitButtonCanManage(btnAdd, btnDel, btnSave, null, null, canManage);
        }
        private void bindData(int currentPage)
        {
            string sql;
            GetData gd = new GetData();
            // When ManageAll is 1, the user id is passed as 0 instead of UserId, so the query is
            // built for all users rather than only the current user.
            if (ManageAll == 1)
            {
                sql = gd.AdByBigClassId(GradeId, backGateId, bigClassId,0);
            }
            else
            {
                sql = gd.AdByBigClassId(GradeId, backGateId, bigClassId, UserId);
            }

            // Setting query and currentPage must come before bind, because bind uses both of them.
            pageNavi.query = sql;
            pageNavi.currentPage = currentPage;
            pageNavi.bind();

        }
        protected void GridView1_RowDataBound(Object sender,
                       GridViewRowEventArgs e)
        {
            //如果时数据行，没有管理权限的人只能编辑自己发布的未审核的信息
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView drv = (DataRowView)e.Row.DataItem;
                DropDownList pass = (DropDownList)e.Row.FindControl("pass");
                DropDownList top = (DropDownList)e.Row.FindControl("isTop");
                LinkButton edit = (LinkButton)e.Row.FindControl("edit");

                DropDownList grade = (DropDownList)e.Row.FindControl("grade");
                DropDownList gate = (DropDownList)e.Row.FindControl("gate");
                IC.InitDropDownList(top , pass , grade , gate , MenuPurviewData);


                // The edit link shows for anyone who has edit rights. Without them, it shows only
                // for an unaudited row ("passed" is "0") when the user may audit. Every other row
                // gets the "edit1" control instead.
                if (MenuPurviewData.CanEdit)
                {
                    ((LinkButton)e.Row.FindControl("edit")).Visible = true;
                }
                else
                {
                    if (drv["passed"].ToString() == "0" && MenuPurviewData.CanAudit)
                    {
                        ((LinkButton)e.Row.FindControl("edit")).Visible = true;
                    }
                    else
                    {
                        ((LinkButton)e.Row.FindControl("edit1")).Visible = true;
                    }
                }

                // Only type codes 1, 2, 4, 7, 8 and 9 get a label. Any other code leaves the
                // hyperlink text as the template set it.
                switch (drv["type"].ToString())
                {
                    case "1":
                        ((HyperLink)e.Row.FindControl("type")).Text = "随机浮动";
                        break;
                    case "2":
                        ((HyperLink)e.Row.FindControl("type")).Text = "对联广告";
                        break;
                    case "4":
                        ((HyperLink)e.Row.FindControl("type")).Text = "弹出窗口";
                        break;
                    case "7":
                        ((HyperLink)e.Row.FindControl("type")).Text = "上下浮动显示－右";
                        break;
                    case "8":
                        ((HyperLink)e.Row.FindControl("type")).Text = "上下浮动显示－左";
                        break;
                    case "9":
                        ((HyperLink)e.Row.FindControl("type")).Text = "全屏幕逐渐消失";
                        break;
                    default:
                        break;
                }
            }
        }
        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            //发布管理中的编辑，将LinkButton的CommandArgument为此info的主键
            switch (e.CommandName)
            {
                case "edit":
                    // Sets edit to true and stores a return address that carries the current page
                    // index before leaving for addAd.aspx with the row's pkId. Convert.ToInt32
                    // throws if CommandArgument is not numeric.
                    edit = true;
                    ret = UrlSetCurrentPageIndex(pageNavi.currentPage);
                    int pkId = Convert.ToInt32(e.CommandArgument.ToString());
                    string url = "addAd.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId
                        + "&pkId=" + pkId;
                    Response.Redirect(url);
                    break;
                default:
                    break;
            }
        }
        protected void GridView1_Sorting(Object sender, GridViewSortEventArgs e)
        {
            DataView myDataView = pageNavi.dtRecords.DefaultView;

            // There is one direction for all columns, and it toggles on every click. A first click
            // sorts ascending (null becomes asc), a second click sorts descending, and switching
            // to a new column carries on from whatever the last direction was.
            if (this.ViewState["sortDirection"] == null || this.ViewState["sortDirection"].ToString() == "" || this.ViewState["sortDirection"].ToString() == "desc")
            {
                this.ViewState["sortDirection"] = "asc";
            }
            else
            {
                this.ViewState["sortDirection"] = "desc";
            }

            myDataView.Sort = e.SortExpression + " " + this.ViewState["sortDirection"].ToString();

            GridView1.DataSource = myDataView;
            GridView1.DataBind();

            // The sorted rows are written back so that row i of dtRecords again matches row i of
            // the grid, which btnSave depends on.
            pageNavi.dtRecords = myDataView.ToTable();
        }
        protected void Btn_Click(object sender, EventArgs e)
        {
            string url = "#";
            DataTable dt = pageNavi.dtRecords;
            int result = 0;
            // Leading and trailing commas are removed, so ",3,7," becomes "3,7". An empty result
            // means nothing was checked.
            string idstr = hfidstr.Value.Trim(',');
            string titlestr = hftitlestr.Value;

            //按钮判断
            switch (((Control)sender).ID)
            {
                case "btnAdd":
                    edit = false;
                    url = "addAd.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId;
                    Response.Redirect(url);
                    break;
                case "btnSave":
                    if (idstr == string.Empty)
                    {
                        return;
                    }
                    string saveTitle = "";

                    //遍历Gridview行，获取checkbox选中的行
                    for (int i = 0; i < GridView1.Rows.Count; i++)
                    {
                        // Only checked rows are updated. The grid row index i is also used to
                        // index dt, so the grid and dtRecords must be in the same order.
                        if (((CheckBox)GridView1.Rows[i].FindControl("cbthis")).Checked)
                        {
                            GridViewRow gr = GridView1.Rows[i];
                            string title;
                            title = ((HyperLink)gr.FindControl("title")).Text;
                            dt.Rows[i]["passed"] = Convert.ToInt32(((DropDownList)gr.FindControl("pass")).SelectedItem.Value);
                            dt.Rows[i]["GradeId"] = Convert.ToInt32(((DropDownList)gr.FindControl("grade")).SelectedItem.Value);
                            dt.Rows[i]["isTop"] = Convert.ToInt32(((DropDownList)gr.FindControl("isTop")).SelectedItem.Value);
                            dt.Rows[i]["gate"] = Convert.ToInt32(((DropDownList)gr.FindControl("gate")).SelectedItem.Value);
                            if( ModifyData.updateRow(dt.Rows[i] , "ad" , "pkId"))
                            {
                                result++;
                                // Each saved title is added after a full-width comma, so saving A
                                // and B gives "，A，B".
                                saveTitle = saveTitle + "，" + title;
                            }
                        }
                    }
                    if (result >= 1)
                    {
                        lbTip.Text = "保存成功 " + result.ToString() + " 行！";
                        SetOperationLog("广告管理：保存广告", "操作成功", "保存广告：" + saveTitle, 1);

                        // The page is rebound so the grid shows the values that were saved.
                        bindData(pageNavi.currentPage);
                    }
                    else
                    {
                        alert("注意：操作失败！");
                    }

                    break;
                case "btnDel":
                    if (idstr == string.Empty)
                    {
                        return;
                    }
                    result = 0;
                    // Each id is converted with Convert.ToInt32, which throws on any part that is
                    // not a number.
                    string[] delIdArray = idstr.Split(',');
                    foreach (string id in delIdArray)
                    {
                        int delId = Convert.ToInt32(id);
                        // An id is deleted only if it is among the rows currently loaded in
                        // dtRecords. Only successful deletes add to result.
                        if (dt != null && dt.Select("pkId=" + delId).Length > 0 && DeleteData.delRow(delId, "ad", "pkid"))
                        {
                            result++;
                        }
                    }
                    if (result > 0)
                    {
                        lbTip.Text = "已删除 " + result.ToString() + " 行！";
                        // The logged titles come straight from the hidden field, whether or not
                        // every delete succeeded.
                        SetOperationLog("广告管理：删除广告", "操作成功", "删除广告：" + titlestr, 1);

                        bindData(pageNavi.currentPage);
                    }
                    else
                    {
                        alert("注意：操作失败！");
                    }
                    break;
                default:
                    break;
            }

        }
    }
}
