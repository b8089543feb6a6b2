/*
 * Lists the board notices of one big class in a paged grid, and lets the user save status changes
 * on checked rows or delete selected rows. Page_Load runs the permission check on every request.
 * On first load it either sets up the buttons and binds the current page, or redirects away when
 * bigClassId is 0. bindData hands a query to pageNavi, which fills GridView1 and keeps the fetched
 * rows in dtRecords. Sorting, saving and deleting all read dtRecords and assume that grid row i is
 * table row i.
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
    /// <summary>
    /// manageBoard 的摘要说明。
    /// </summary>
    public class manageBoard : UserPageBase
    {
        /// <summary>
        /// Filled by authorizationUser in Page_Load, then passed to InitButtonCanManage so that it
        /// can switch the buttons, btnSave included.
        /// </summary>
        bool canManage = false;   //权限检查

        #region Start Page 控件声明
        protected System.Web.UI.HtmlControls.HtmlForm newsMange;
        protected System.Web.UI.WebControls.Label lbpageNav;//页面头部导航
        protected System.Web.UI.WebControls.Button btnSave;//保存按扭
        protected System.Web.UI.WebControls.Button btnAdd;//增加按扭
        protected System.Web.UI.WebControls.Button btnDel;//删除按扭
        protected System.Web.UI.WebControls.Label lbTip;//返回保存成功条数

        protected System.Web.UI.WebControls.HiddenField hfidstr;
        protected System.Web.UI.WebControls.HiddenField hftitlestr;
        protected System.Web.UI.WebControls.GridView GridView1;//公告内容数据列表
        protected Web.Module.pageNavi pageNavi;//自定义分页导航条,用来分页
        #endregion End Page 控件声明

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // ret holds the full request URL until an edit command replaces it with a URL carrying
            // the current page index.
            ret = Request.Url.ToString();
            // Runs before the IsPostBack test, so button handlers on postback also come after this
            // check.
            this.authorizationUser(menuId, ref canManage);   //权限判断
            Common.DelRubbishFile.delRubbishFiles();
            if (!this.IsPostBack)
            {
                // A bigClassId of 0 means no class was chosen, so the list is not built and the
                // user is sent to manageInfos.aspx.
                if (bigClassId != 0)
                {
                    this.init();
                    this.bindData(currentPageIndex);    //分页绑定数据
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
            // The buttons are set twice: first from the menu purview data, then from canManage.
            IC.InitButton(btnAdd, btnDel, null, base.MenuPurviewData);
            this.InitButtonCanManage(btnAdd, btnDel, btnSave, null, null, canManage);
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="currentPage">当前页数</param>
        private void bindData(int currentPage)
        {
            string query;
            GetData dataSource = new GetData();
            // The two branches differ only in the last argument: 0 when ManageAll is 1, otherwise
            // the current UserId.
            if (ManageAll == 1)
            {
                query=
                     dataSource.BoardByBigClassId(GradeId, backGateId,bigClassId, 0);
            }
            else
            {
                query = 
                    dataSource.BoardByBigClassId(GradeId, backGateId,bigClassId, UserId);
            }
            // The query and the page are set before bind, because bind reads both to fetch that
            // page and fill dtRecords.
            pageNavi.query = query;
            pageNavi.currentPage = currentPage;
            pageNavi.bind();
                   
        }

        protected void GridView1_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            // Header and footer rows are skipped. Data rows get their dropdowns set up, and
            // exactly one of "edit" or "edit1" is made visible.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView drv = (DataRowView)e.Row.DataItem;
                DropDownList pass = (DropDownList)e.Row.FindControl("pass");
                DropDownList isTop = (DropDownList)e.Row.FindControl("isTop");
                LinkButton edit = (LinkButton)e.Row.FindControl("edit");
                DropDownList gradeDrop = (DropDownList)e.Row.FindControl("gradeDrop");
                DropDownList gate = (DropDownList)e.Row.FindControl("gate");
                IC.InitDropDownList(isTop,pass,gradeDrop,gate, MenuPurviewData);
                //修改权限，加入状态检查
                if (MenuPurviewData.CanEdit)
                {
                    ((LinkButton)e.Row.FindControl("edit")).Visible = true;
                }
                else if (drv["passed"].ToString() == "0" && MenuPurviewData.CanAudit )
                {
                    ((LinkButton)e.Row.FindControl("edit")).Visible = true;
                }
                else
                {
                    ((LinkButton)e.Row.FindControl("edit1")).Visible = true;
                }
                //抄送信息标记及编辑确认
                if (drv["isDuplicated"].ToString() == "1")
                {
                    ((Label)e.Row.FindControl("D")).Visible = true;
                    // The confirm prompt is attached to the "edit" link even when that link stayed
                    // hidden and "edit1" is shown.
                    confirm((LinkButton)e.Row.FindControl("edit"), "本信息为抄送信息，源信息修改时会自动更新本信息！您是否继续编辑？");
                }
            }
        }

        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            string relate = "";
            string sender_name = e.CommandName;
            switch (sender_name)
            {
                case "edit":
                    this.edit = true;
                    // ret is rebuilt from pageNavi.currentPage before the redirect, so it refers
                    // to the page the user was on.
                    ret = UrlSetCurrentPageIndex(pageNavi.currentPage);
                    // CommandArgument must be a numeric pkId, or Convert.ToInt32 throws before any
                    // redirect happens.
                    int pkId = Convert.ToInt32(e.CommandArgument.ToString());
                    relate = "addBoard.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId+ "&pkId=" + pkId;
                    break;
                default:
                    relate = ""; break;
            }
            if (relate != "")
            {
                Response.Redirect(relate);
            }            
        }

        /// <summary>
        /// gridview排序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void GridView1_Sorting(object sender, GridViewSortEventArgs e)
        {
            // The direction toggles between clicks: no value, an empty value or "desc" gives
            // "asc", and anything else gives "desc". The first click sorts ascending and the
            // second descending.
            DataView myDataView = pageNavi.dtRecords.DefaultView;
            if (this.ViewState["sortDirection"] == null || this.ViewState["sortDirection"].ToString() == "" || this.ViewState["sortDirection"].ToString() == "desc")
                this.ViewState["sortDirection"] = "asc";
            else
                this.ViewState["sortDirection"] = "desc";

            myDataView.Sort = e.SortExpression + " " + this.ViewState["sortDirection"].ToString();
            GridView1.DataSource = myDataView;
            GridView1.DataBind();
            // The sorted view is copied back into dtRecords so that the save loop's index i still
            // points at the row shown at grid position i.
            pageNavi.dtRecords = myDataView.ToTable();
        }

        /// <summary>
        /// 新增、保存、删除操作按钮的相关代码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Btn_Click(object sender, System.EventArgs e)
        {
            // Leading and trailing commas are trimmed, for example ",3,7," becomes "3,7", so Split
            // yields no empty pieces at the ends.
            string strId = hfidstr.Value.Trim(',');
            string strTitle = hftitlestr.Value;
            DataTable dt = pageNavi.dtRecords;
            int affectNum = 0;
            
            switch (((Control)sender).ID)
            {
                case "btnAdd":    //新增操作
                    this.edit = false;
                    string relate = "addBoard.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId;
                    Response.Redirect(relate);
                    break;

                case "btnSave":    //保存操作
                    // If no ids were selected, the handler returns without any message.
                    if (strId == string.Empty)
                    {
                        return;
                    }
                    string content = "";
                    affectNum = 0;
                    //CheckBox选择	保存对记录的修改
                    for (int i = 0; i < GridView1.Rows.Count; i++)
                    {
                        GridViewRow row = GridView1.Rows[i];
                        if (((CheckBox)GridView1.Rows[i].FindControl("cbthis")).Checked == true)  //CheckBox选择
                        {
                            // The pkid is read from dt by grid index, which holds only while
                            // dtRecords keeps the grid's order, as the sort handler ensures.
                            int id = Convert.ToInt32(dt.Rows[i]["pkid"]);
                            string title = ((HyperLink)row.FindControl("title")).Text;
                            int pass = Convert.ToInt32(((DropDownList)row.FindControl("pass")).SelectedItem.Value);
                            int gradeId = Convert.ToInt32(((DropDownList)row.FindControl("gradeDrop")).SelectedItem.Value);
                            int isTop = Convert.ToInt32(((DropDownList)row.FindControl("isTop")).SelectedItem.Value);
                            int gate = Convert.ToInt32(((DropDownList)row.FindControl("gate")).SelectedItem.Value);
                            this.saveRow(id, pass, gradeId, isTop, gate);
                            // Each saved title is added after a full-width comma and the list is
                            // written to the operation log.
                            content += "，" + title;
                            affectNum++;
                        }
                    }
                    if (affectNum >= 1)
                    {
                        lbTip.Text = "保存成功 " + affectNum.ToString() + " 行！";
                        SetOperationLog("站点公告管理：保存修改", "操作成功", "保存修改：" + content, 1);
                        bindData(pageNavi.currentPage);
                    }
                    else
                    {
                        alert("注意：操作失败！");
                    }
                    break;

                case "btnDel":    //删除操作
                    if (strId == string.Empty)
                    {
                        return;
                    }
                    string[] strIdArr = strId.Split(new Char[] { ',' });
                    affectNum = 0;
                    foreach (string s in strIdArr)
                    {
                        int delId = Convert.ToInt32(s);
                        // Unless ManageAll is 1, ids that are not in the rows loaded now are
                        // skipped. For "3,7" with only row 3 loaded, only 3 is deleted and
                        // affectNum ends at 1.
                        if (ManageAll != 1 && pageNavi.dtRecords.Select("pkId = " + delId).Length == 0)
                            continue;
                        this.delRow(delId);
                        affectNum++;
                    }
                    if (affectNum >= 1)
                    {
                        lbTip.Text = "已删除 " + affectNum.ToString() + " 行！";
                        // The log records the titles from hftitlestr, not only those of the rows
                        // actually deleted.
                        SetOperationLog("站点公告管理：删除操作", "操作成功", "删除：" + strTitle, 1);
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

        //保存修改
        void saveRow(int pkId, int pass, int grade,int isTop,int gate)
        {
            // Loads the record again, changes passed, GradeId, isTop and gate on the first row of
            // table "table", then hands that row to ModifyData.board. Rows[0] throws if the query
            // returns no row.
            GetData gd1 = new GetData();
            DataSet myDs = new DataSet();
            myDs = gd1.BoardByPkId(pkId, GradeId, backGateId);
            DataRow myRow = myDs.Tables["table"].Rows[0];
            myRow["passed"] = pass;
            myRow["GradeId"] = grade;
            myRow["isTop"] = isTop;
            myRow["gate"] = gate;

            ModifyData md = new ModifyData();
            md.board(myRow);
        }

        //删除信息
        void delRow(int pkId)
        {
            GetData gd = new GetData();
            DataSet myDs = new DataSet();

            myDs = gd.BoardByPkId(pkId, GradeId, GateId);

            DataRow myRow = myDs.Tables["table"].Rows[0];
            // boardContent is read before the record is deleted, so that delRubbishFiles can still
            // be given the content to clear attachments from.
            string temp = myRow["boardContent"].ToString();
            DeleteData dd = new DeleteData();
            dd.Board(pkId);

            //删除附件
            Common.DelRubbishFile.delRubbishFiles(temp);
        }
    }
}
