/*
 * Lists the link groups of the current bigClassId in GridView1 through the pageNavi pager, and
 * lets the user save edits, delete groups or open one group's links. Page_Load keeps the current
 * URL in ret and fills canManage on every request. On the first request it binds the page given by
 * currentPageIndex, or redirects to manageInfos.aspx when bigClassId is 0. Deleting a group first
 * removes its links through DeleteLinkGang, and only then removes the group row. The editLinkGang
 * row command stores the page index in ret and opens manageLinkGang.aspx with the group's pkId as
 * groupId, which that page reads back.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ICSharpCode.SharpZipLib.Zip;
using DataAccess;
using System.Data.SqlClient;

namespace Web.User
{
    public partial class manageLinkGroup : UserPageBase
    {
        
        #region 私有变量声明
        private bool canManage;
        #endregion

        #region 事件

        protected void Page_Load(object sender, EventArgs e)
        {
            // Set on every request, so a later value assigned in GridView1_RowCommand replaces it
            // only for that request.
            ret = Request.Url.ToString();
            authorizationUser(menuId, ref canManage);
            Common.DelRubbishFile.delRubbishFiles();
            if (!IsPostBack)
            {
                if (bigClassId != 0)
                {
                    init();
                    // Binds the page from currentPageIndex rather than always page 1, so returning
                    // to this page keeps its place.
                    bindData(currentPageIndex);
                }
                else
                {
                    Response.Redirect("manageInfos.aspx");
                }
            }
        }
        #endregion

        #region init
        /// <summary>
        /// 页面初始化
        /// </summary>
        private void init()
        {
            lbpageNav.Text = GetPageNav(menuId);
            InitButtonCanManage(btnAdd, btnDel, null, null, null, canManage);
            IC.InitButton(btnAdd, btnDel, null, MenuPurviewData);
        }
        #endregion

        #region 数据绑定
        private void bindData(int currentPage)
        {
            GetData gd = new GetData();
            string query = "";
            if (ManageAll == 1)
            {
                // Both branches pass -1 as the last argument. The two differ only in using 0 or
                // the current UserId.
                query = gd.LinkGroupByBigClassId(GradeId, backGateId, bigClassId, 0, -1);
            }
            else
            {
                query = gd.LinkGroupByBigClassId(GradeId,backGateId,bigClassId, UserId, -1);
            }
            pageNavi.query = query;
            pageNavi.currentPage = currentPage;
            pageNavi.bind();

        }

        #endregion

        #region 点击事件按钮
        protected void Btn_Click(object sender, EventArgs e)
        {
            int c = 0;
            string idStr = hfidstr.Value.Trim(',');
            string titleStr = hftitlestr.Value;

            switch (((Control)sender).ID)
            {
                case "btnSave":
                    if (idStr == string.Empty)
                        return;
                    // Grid row i is written into dt.Rows[i] by position, so dtRecords must hold
                    // the rows in the order shown.
                    DataTable dt = pageNavi.dtRecords;
                    for (int i = 0; i < GridView1.Rows.Count; i++)
                    {
                        GridViewRow gvr = GridView1.Rows[i];
                        if (((CheckBox)GridView1.Rows[i].FindControl("cbthis")).Checked == true)
                        {
                            string name = ((TextBox)(gvr.FindControl("ordering"))).Text;
                            int ordering;
                            // A failed parse of ordering or Priority leaves the stored value
                            // unchanged instead of writing 0.
                            if (int.TryParse(name, out ordering))
                                dt.Rows[i]["ordering"] = ordering;
                            // Convert.ToInt32 throws if a drop-down's selected value is not an
                            // integer, which ends the whole save.
                            dt.Rows[i]["gradeId"] = Convert.ToInt32(((DropDownList)gvr.FindControl("gradeDrop")).SelectedItem.Value);
                            dt.Rows[i]["isShow"] = Convert.ToInt32(((DropDownList)gvr.FindControl("isShowDropDownList")).SelectedItem.Value);
                            int priority;
                            if (int.TryParse(((TextBox)gvr.FindControl("Priority")).Text, out priority))
                                dt.Rows[i]["priority"] = priority;
                            if (DataAccess.ModifyData.updateRow(dt.Rows[i], "linkGroup", "pkId"))
                                c++;
                        }

                    }
                    if (c >= 1)
                    {
                        lbTip.Text = "保存成功 " + c.ToString() + " 行！";
                        SetOperationLog("文字链接组管理：保存文字链接组", "操作成功", "保存文字链接组：" + titleStr, 1);
                        bindData(pageNavi.currentPage);
                    }
                    break;
                case "btnDel":
                    if (idStr == string.Empty)
                        return;
                    string query = "";
                    string[] idArr = idStr.Split(',');

                    // Each piece must be an integer; an empty piece from "3,,7" makes
                    // Convert.ToInt32 throw and stops the loop, and groups already deleted stay
                    // deleted.
                    foreach (string idRow in idArr)
                    {
                        GetData gd = new GetData();
                        int pkId = Convert.ToInt32(idRow);
                        if (ManageAll == 1)
                        {
                            query = gd.LinkGangsByGroupId(GradeId,backGateId,pkId, 0);
                        }
                        else
                        {
                            // The link query for a group is built with 0 under ManageAll,
                            // otherwise with the current UserId.
                            query = gd.LinkGangsByGroupId(GradeId,backGateId,pkId, UserId);
                            // The full group list for this user and bigClassId is run again for
                            // every id. An id missing from that list is skipped without deleting
                            // its links or counting it.
                            DataSet ownDs = gd.FillDataSet(gd.LinkGroupByBigClassId(GradeId, backGateId, bigClassId, UserId, -1), CommandType.Text, (SqlParameter[])null);
                            if (ownDs.Tables[0].Select("pkId = " + pkId).Length == 0)
                                continue;
                        }
                        // DeleteLinkGang runs only when the link query returns rows. The group row
                        // is then deleted either way, and c counts only deletes that return true.
                        DataSet ds = gd.FillDataSet(query, CommandType.Text, (SqlParameter[])null);
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            DeleteData dd = new DeleteData();
                            dd.DeleteLinkGang(pkId);
                        }
                        if (DataAccess.DeleteData.delRow(pkId
                            , "linkGroup"
                            , "pkid"))
                            c++;
                    }
                    // When no group row was deleted, no message, log entry or rebind happens.
                    if (c >= 1)
                    {
                        lbTip.Text = "已删除 " + c.ToString() + " 行！";
                        SetOperationLog("文字链接组管理：删除文字链接组", "操作成功", "删除文字链接组：" + titleStr, 1);
                        bindData(pageNavi.currentPage);
                    }
                    break;
            }
        }
        #endregion

        #region 行绑定数据
        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView drv = (DataRowView)e.Row.DataItem;
                LinkButton editLink = (LinkButton)e.Row.FindControl("edit");
                DropDownList ddlgradeDrop = (DropDownList)e.Row.FindControl("gradeDrop");
                IC.InitDropDownList(null, null, ddlgradeDrop, null, MenuPurviewData);

                if (MenuPurviewData.CanAudit || MenuPurviewData.CanEdit)
                {
                    editLink.Visible = true;
                    // The edit link carries bigClassId, menuId and the row's pkId; users without
                    // audit or edit rights see the "edit1" control instead.
                    editLink.Attributes["href"] = "addlinkgroup.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&pkId=" + drv["pkId"].ToString();
                }
                else
                {
                    ((LinkButton)e.Row.FindControl("edit1")).Visible = true;
                }
            }
            
        }

        #endregion

        /// <summary>
        /// Only the editLinkGang command does anything; all other commands fall through to default.
        /// </summary>
        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            switch (e.CommandName)
            {

                case "editLinkGang":
                    // ret is updated before the redirect so that the current page number is kept.
                    ret = UrlSetCurrentPageIndex(pageNavi.currentPage);
                    // CommandArgument must hold the group's integer pkId; any other text makes
                    // Convert.ToInt32 throw before the redirect.
                    int pkId = Convert.ToInt32(e.CommandArgument.ToString());
                    string editUrl = "manageLinkGang.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&groupId=" + pkId;
                    Response.Redirect(editUrl);
                    break;

                default:
                    break;
            }
        }

        #region 排序
        protected void GridView1_Sorting(object sender, GridViewSortEventArgs e)
        {
            DataView dv = pageNavi.dtRecords.DefaultView;
            // A direction that is unset, empty or "desc" becomes "asc", and any other becomes
            // "desc". The first click sorts ascending, and later clicks flip the direction
            // whichever column is clicked.
            if (ViewState["sortDirection"] == null || ViewState["sortDirection"].ToString() == "" || ViewState["sortDirection"].ToString() == "desc") ViewState["sortDirection"] = "asc"; else ViewState["sortDirection"] = "desc";
            dv.Sort = e.SortExpression + " " + ViewState["sortDirection"].ToString();
            GridView1.DataSource = dv;
            GridView1.DataBind();
            // Stores the sorted copy back so a later save matches grid rows to table rows in the
            // order now shown.
            pageNavi.dtRecords = dv.ToTable();
        }
        #endregion
    }
}
