/*
 * Lists the links of one group in GridView1 through the pageNavi pager, and lets the user save
 * edits to checked rows or delete the rows whose ids are posted in hfidstr. Page_Load fills
 * canManage on every request. On the first request it either builds the navigation and buttons and
 * binds page 1, or redirects to manageInfos.aspx when bigClassId is 0. Saving, deleting and
 * sorting all work on pageNavi.dtRecords, whose rows must stay in the same order as the grid's
 * rows. After a save or delete that succeeds at least once, the current page is queried and bound
 * again.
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
using System.Data.SqlClient;

namespace Web.User
{
    public partial class manageLinkGang : UserPageBase
    {

        #region 属性
        /// <summary>
        /// 类Id
        /// </summary>
        protected int groupId
        {
            // Missing groupId gives 0, because Convert.ToInt32 of a null string returns 0; text
            // that is not a number or is out of range, e.g. "abc", throws and is caught, also
            // giving 0.
            get
            {
                int currentPageIndex;
                try
                {
                    currentPageIndex = Convert.ToInt32(Request.QueryString["groupId"]);
                }
                catch
                {
                    return 0;
                }
                return currentPageIndex;
            }
        }
        #endregion
        /// <summary>
        /// Filled by authorizationUser through ref and passed on to InitButtonCanManage.
        /// </summary>
        private bool canManage;
        #region 事件
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs before the IsPostBack test, so it happens on postbacks too.
            authorizationUser(menuId, ref canManage);
            Common.DelRubbishFile.delRubbishFiles();
            if (!IsPostBack)
            {
                if (bigClassId != 0)
                {
                    init();
                    bindData(1);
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
            IC.InitButton(btnAdd,btnDel,null,MenuPurviewData);
            InitButtonCanManage(btnAdd, btnDel, btnSave, null, null, canManage);
        }
        #endregion

        #region 数据绑定
        private void bindData(int currentPage)
        {

            DataSet ds=new DataSet();
            DataAccess.GetData gd = new DataAccess.GetData();
            string query = "";
            // With ManageAll equal to 1 the query is built with 0 in place of the current UserId;
            // only the query text is built here, and pageNavi runs it.
            if (ManageAll == 1)
            {
                query = gd.LinkGangsByGroupId(GradeId, backGateId, groupId, 0);
            }
            else
            {
                query = gd.LinkGangsByGroupId(GradeId, backGateId, groupId, UserId);
            }

            pageNavi.query = query;
            pageNavi.currentPage = currentPage;
            pageNavi.bind();

        }
        #endregion

        #region 点击事件按钮
        protected void Btn_Click(object sender, EventArgs e)
        {
            DataTable dt = pageNavi.dtRecords;
            // Trim(',') drops outer commas, so ",3,7," becomes "3,7" and a value of only commas
            // becomes empty, which both handlers treat as nothing selected.
            string idStr = hfidstr.Value.Trim(',');

            string titleStr = hftitlestr.Value;
            int c = 0;
            switch (((Control)sender).ID)
            {
                case "btnCancel":
                    Response.Redirect(ret);
                    break;
                case "btnSave":
                    if (idStr == string.Empty)
                        return;
                    // Grid row i is written into dt.Rows[i] by position. Only checked boxes decide
                    // which rows are saved; hfidstr only decides whether saving runs at all.
                    for (int i = 0; i < GridView1.Rows.Count; i++)
                    {
                        if (((CheckBox)GridView1.Rows[i].FindControl("cbthis")).Checked == true)
                        {
                            GridViewRow gvr = GridView1.Rows[i];
                            string name = ((HyperLink)(gvr.FindControl("name"))).Text;
                            dt.Rows[i]["isTop"] = Convert.ToInt32(((DropDownList)gvr.FindControl("isTop")).SelectedItem.Value);

                            dt.Rows[i]["gradeId"] = Convert.ToInt32(((DropDownList)gvr.FindControl("gradeDrop")).SelectedItem.Value);
                            dt.Rows[i]["passed"] = Convert.ToInt32(((DropDownList)gvr.FindControl("pass")).SelectedItem.Value);
                            int priority;
                            // A failed parse leaves priority at 0, so a blank or non-numeric
                            // Priority box is saved as 0.
                            int.TryParse(((TextBox)gvr.FindControl("Priority")).Text, out priority);
                            dt.Rows[i]["Priority"] = priority;
                            if (DataAccess.ModifyData.updateRow(dt.Rows[i], "linkGang", "pkId"))
                                c++;
                        }

                    }

                    // When no row was saved, no message, log entry or rebind happens.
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

                    string[] idArr = idStr.Split(',');
                    foreach (string idRow in idArr)
                    {
                        // Every piece of idStr must be an integer; "3,,7" yields an empty piece,
                        // and Convert.ToInt32 throws on it.
                        int delId = Convert.ToInt32(idRow);
                        // Without ManageAll equal to 1, an id is deleted only if it is among the
                        // rows currently loaded in dtRecords. Other ids are skipped without being
                        // counted.
                        if (ManageAll != 1 && (dt == null || dt.Select("pkId=" + delId).Length == 0))
                            continue;
                        if (DataAccess.DeleteData.delRow(delId
                            , "linkGang"
                            , "pkid"))
                            c++;
                    }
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
            
             // Header, footer and pager rows get no controls set up.
             if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView drv = (DataRowView)e.Row.DataItem;
                DropDownList ddlpass = (DropDownList)e.Row.FindControl("pass");
                DropDownList ddltop = (DropDownList)e.Row.FindControl("isTop");
                DropDownList ddlgradeDrop = (DropDownList)e.Row.FindControl("gradeDrop");
                LinkButton editLink = (LinkButton)e.Row.FindControl("edit");
                IC.InitDropDownList(ddltop, ddlpass, ddlgradeDrop, null, MenuPurviewData);
                // With audit or edit rights, the "edit" link points to addlinkgang.aspx and
                // carries bigClassId, menuId, groupId, the row's pkId and isAudit=0. Otherwise the
                // "edit1" control is shown instead.
                if (MenuPurviewData.CanAudit || MenuPurviewData.CanEdit)
                {
                    editLink.Visible = true;
                    editLink.Attributes["href"] = "addlinkgang.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&groupId=" + groupId + "&pkId=" + drv["pkId"].ToString() + "&isAudit=0";
                }
                else
                {
                    ((LinkButton)e.Row.FindControl("edit1")).Visible = true;
                }
            }
            
        }

        #endregion

        #region 排序
        protected void GridView1_Sorting(object sender, GridViewSortEventArgs e)
        {
            DataView dv = pageNavi.dtRecords.DefaultView;
            // A direction that is unset, empty or "desc" becomes "asc", and any other becomes
            // "desc". The first click therefore sorts ascending, and each later click flips the
            // direction whichever column is clicked.
            if (ViewState["sortDirection"] == null || ViewState["sortDirection"].ToString() == "" || ViewState["sortDirection"].ToString() == "desc") ViewState["sortDirection"] = "asc"; else ViewState["sortDirection"] = "desc";
            dv.Sort = e.SortExpression + " " + ViewState["sortDirection"].ToString();
            GridView1.DataSource = dv;
            GridView1.DataBind();
            // Stores the sorted copy back so later saves match grid rows to table rows in the
            // order now shown.
            pageNavi.dtRecords = dv.ToTable();
        }
        #endregion

    }
} 
