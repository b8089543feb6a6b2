/*
 * Code-behind for a user-area page that shows the discussion topics of one big class in a paged
 * grid and lets the user add, edit, bulk-save or delete them. Page_Load checks permissions and, on
 * first load, builds the nav and button states, then calls bindData. bindData combines a query
 * with the search condition from GenSearchStr and hands it to pageNavi. Row binding, sorting and
 * the Save handler all work on pageNavi.dtRecords, where table row i is taken to be grid row i, so
 * sorting must write the reordered table back. Add and Edit redirect to addNews.aspx with
 * code=discuss, and deletes go through delRow.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Common;

namespace Web.User
{
    public partial class discussManage : UserPageBase
    {
        /// <summary>
        /// Filled by authorizationUser on every request and then passed to InitButtonCanManage; it
        /// stays false when menuId is 0.
        /// </summary>
        private bool canManage=false; //在列表编辑和删除

        protected void Page_Load(object sender, EventArgs e)
        {
            // Holds the current URL; the edit command later replaces it with the value from
            // UrlSetCurrentPageIndex.
            ret = Request.Url.ToString();

            //权限控制
            if (menuId != 0)
                authorizationUser(menuId, ref canManage);

            // Runs on every request, postbacks included, before any binding.
            DelRubbishFile.delRubbishFiles(); //删除垃圾图片或文件
            if (!IsPostBack)
            {
                // The test is on bigClassId, not menuId; when it is 0 nothing is bound and the
                // request is redirected.
                if (bigClassId != 0) //menuId不为0，有菜单id传入
                {
                    init();
                    bindData(currentPageIndex);
                }
                else
                    Response.Redirect("manageInfos.aspx"); //菜单为0,转向首页						
            }
        }

        protected void init()
        {
            lbpageNav.Text = GetPageNav(menuId);

            //页面按钮状态
            IC.InitButton(btnAdd, btnDel, btnMove, MenuPurviewData);

            //初始化按钮状态
            InitButtonCanManage(btnAdd, btnDel, btnSave, btnMove, btnSerach, canManage);


        }

        /// <summary>
        /// A ManageAll of 1 passes 0 in place of UserId to NewsByBigClassId2, and any other value
        /// passes UserId. pageNavi gets the query text and the page number, and both must be set
        /// before bind() is called.
        /// </summary>
        private void bindData(int currentPage)
        {
            DataAccess.GetData get = new DataAccess.GetData();
      
            string query;
            string tj = GenSearchStr();
            if (ManageAll == 1)
                query = get.NewsByBigClassId2(GradeId, backGateId, bigClassId, 0, tj);
            else
                query = get.NewsByBigClassId2(GradeId, backGateId, bigClassId, UserId, tj);

            pageNavi.query = query;
            pageNavi.currentPage = currentPage;
            pageNavi.bind();
        }
        /// <summary>
        /// For each data row, this fills the dropdowns from MenuPurviewData, chooses which edit
        /// link to show, preselects the two flag lists and shows the marker labels.
        /// </summary>
        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView row = (DataRowView)e.Row.DataItem;
                DropDownList DropDownListPass = (DropDownList)e.Row.FindControl("pass");
                DropDownList DropDownListTop = (DropDownList)e.Row.FindControl("isTop");
                DropDownList DropDownListRecommend = (DropDownList)e.Row.FindControl("isRecommand");
                LinkButton hyperLinkEdit = (LinkButton)e.Row.FindControl("edit");
                DropDownList DropDownListGate = (DropDownList)e.Row.FindControl("gate");
                DropDownList gradeDropDownList = (DropDownList)e.Row.FindControl("gradeDrop");
                DropDownList DropDownListMustLogin = (DropDownList)e.Row.FindControl("mustlogin");
                DropDownList DropDownListMustCheck = (DropDownList)e.Row.FindControl("mustcheck");
                IC.InitDropDownList(DropDownListTop,DropDownListPass, gradeDropDownList, DropDownListGate, MenuPurviewData);

                IC.InitStateDropDownList(DropDownListRecommend, Convert.ToInt32(row["isRecommand"]), 2, MenuPurviewData);

                // With CanEdit, "edit" is always shown. Otherwise "edit" appears only on rows
                // whose passed value is "0" when the user can audit, and "edit1" is shown in every
                // other case.
                if (MenuPurviewData.CanEdit) //可编辑
                {
                    ((LinkButton)e.Row.FindControl("edit")).Visible = true;
                }
                else
                {
                    if (row["passed"].ToString() == "0" && MenuPurviewData.CanAudit) //本人信息或管理信息且待审
                        ((LinkButton)e.Row.FindControl("edit")).Visible = true;
                    else
                        ((LinkButton)e.Row.FindControl("edit1")).Visible = true;
                }
                // The row's value must match an item in the list, or ASP.NET throws
                // ArgumentOutOfRangeException during binding.
                DropDownListMustLogin.SelectedValue = row["mustlogin"].ToString();
                DropDownListMustCheck.SelectedValue = row["mustcheckpass"].ToString();
                if (row["validDays"].ToString() == "0") //已经过期
                    ((Label)e.Row.FindControl("V")).Visible = true;
                if (row["useListTitle"].ToString() == "1")
                    ((Label)e.Row.FindControl("L")).Visible = true;
                if (row["isDuplicated"].ToString() == "1")
                {
                    ((Label)e.Row.FindControl("D")).Visible = true;
                    // Duplicated rows get a confirmation prompt on the edit button before it posts
                    // back.
                    confirm((LinkButton)e.Row.FindControl("edit"), "本信息为抄送信息，源信息修改时会自动更新本信息！您是否继续编辑？");
                }
            }
        }

        /// <summary>
        /// Only the "edit" command is handled. The pkId comes from CommandArgument, and
        /// Response.Redirect ends the request, so the break is never reached.
        /// </summary>
        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "edit":
                    // edit is set to true here and to false in the Add branch, before both
                    // redirect to addNews.aspx.
                    edit = true;
                    ret = UrlSetCurrentPageIndex(pageNavi.currentPage);
                    int id = Convert.ToInt32(e.CommandArgument.ToString());
                    string strlink = "addNews.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&code=discuss&pkId=" + id;
                    Response.Redirect(strlink);
                    break;
            }
        }

        /// <summary>
        /// The direction is kept page-wide in ViewState, not per column. It starts at asc and then
        /// alternates, so sorting column A and then column B gives A ascending and B descending.
        /// </summary>
        protected void GridView1_Sorting(object sender, GridViewSortEventArgs e)
        {

            DataView view = pageNavi.dtRecords.DefaultView;
            //排序定义     
            if ((this.ViewState["sortDirection"] == null) ||
                (this.ViewState["sortDirection"].ToString() == "") ||
                (this.ViewState["sortDirection"].ToString() == "desc"))
            {
                this.ViewState["sortDirection"] = "asc";
            }
            else
            {
                this.ViewState["sortDirection"] = "desc";
            }
            view.Sort = e.SortExpression + " " + this.ViewState["sortDirection"].ToString();
            GridView1.DataSource = view;
            GridView1.DataBind();
            // Saving the sorted copy keeps dtRecords in displayed order, so the index pairing in
            // Save and paging still matches the grid.
            pageNavi.dtRecords = view.ToTable(); //排序后保存，解决下页按钮排序问题
        }

        protected void Btn_Click(object sender, EventArgs e)
        {
            // hfidstr holds comma-separated ids. Trimming commas turns ",12,15," into "12,15".
            string idStr = this.hfidstr.Value.Trim(new char[] { ',' });
            string titleStr = this.hftitlestr.Value;
            DataTable dt = pageNavi.dtRecords;
            int rowCount = 0;
            switch (((Control)sender).ID)
            {
                case "btnAdd":
                    edit = false;
                    string strlink = "addNews.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&code=discuss&aa=1&bb=2";
                    Response.Redirect(strlink);
                    break;
                case "btnSave":
                    // idStr only guards against an empty selection. The rows actually saved are
                    // chosen by their checkboxes.
                    if (idStr == string.Empty)
                        return;
                    rowCount = 0;
                    string tmpstr = "";
                    for (int i = 0; i < GridView1.Rows.Count; i++) //遍历所有行
                    {
                        GridViewRow row = GridView1.Rows[i];
                        if (((CheckBox)GridView1.Rows[i].FindControl("cbthis")).Checked) //具体行被选中，更新
                        {
                            // Reads the key from dtRecords at the same index as the grid row,
                            // which relies on the table holding exactly the displayed rows in the
                            // same order.
                            int pk = Convert.ToInt32(dt.Rows[i]["pkid"]);
                            string title= ((HyperLink)row.FindControl("intactTitle")).Text;
                            int mustlogin = Convert.ToInt32(((DropDownList)row.FindControl("mustlogin")).SelectedItem.Value);
                            int mustcheck = Convert.ToInt32(((DropDownList)row.FindControl("mustcheck")).SelectedItem.Value);
                            int isPass = Convert.ToInt32(((DropDownList)row.FindControl("pass")).SelectedItem.Value);
                            // passed and AuditUserID change only when the user can audit and
                            // picked a different state. Otherwise the stored state is kept.
                            if (MenuPurviewData.CanAudit && dt.Rows[i]["passed"].ToString() != isPass.ToString()) //编辑权限必须在呼审状态切换下才能应用，避免不对的人员修改文章内容
                            {
                                dt.Rows[i]["passed"] = isPass;
                                dt.Rows[i]["AuditUserID"] = UserId;
                            }
                            dt.Rows[i]["isRecommand"] = Convert.ToInt32(((DropDownList)row.FindControl("isRecommand")).SelectedItem.Value);
                            dt.Rows[i]["GradeId"] = Convert.ToInt32(((DropDownList)row.FindControl("gradeDrop")).SelectedItem.Value);
                            dt.Rows[i]["isTop"] = Convert.ToInt32(((DropDownList)row.FindControl("isTop")).SelectedItem.Value);
                            dt.Rows[i]["gate"] = Convert.ToInt32(((DropDownList)row.FindControl("gate")).SelectedItem.Value);
                            // The property flags are written before the news row, and they are
                            // written even when updateRow then returns false. Only successful news
                            // updates are counted.
                            saveProperty(pk, mustlogin, mustcheck);
                            if (DataAccess.ModifyData.updateRow(dt.Rows[i], "news", "pkId"))
                            {
                                // Collects titles for the log, each prefixed with a full-width
                                // comma, for example "，A，B".
                                tmpstr +="，"+ title;
                                rowCount++;
                            }
                        }
                    }
                    if (rowCount >= 1)
                    {
                        lbTip.Text = "保存成功 " + rowCount.ToString() + " 行！";//此处是提示信息
                        SetOperationLog("主题讨论管理：保存操作", "操作成功", "保存主题：" + tmpstr, 1); //写操作日志
                        bindData(pageNavi.currentPage);
                    }
                    else
                        alert("注意：操作失败！");
                    break;
                case "btnDel":
                    // Deleting needs CanDelete as well as a non-empty id list. If either is
                    // missing, the handler returns without any message.
                    if (idStr == string.Empty || !MenuPurviewData.CanDelete)
                        return;
                    rowCount = 0;
                    string[] ids = idStr.Split(new char[] { ',' });
                    foreach (string id in ids)
                    {
                        // Each piece must be an integer; Convert.ToInt32 throws on an empty or
                        // non-numeric piece, such as one left by two adjacent commas.
                        int delId = Convert.ToInt32(id);
                        // Ids not present in the loaded table are skipped and not counted.
                        if (dt == null || dt.Select("pkid = " + delId).Length == 0) //只能删除当前列表中可见的记录
                            continue;
                        delRow(delId);
                        DataAccess.DeleteData.delRow(delId, "discussProperty", "pkid"); //删除扩展属性
                        rowCount++;
                    }
                    if (rowCount >= 1)
                    {
                        lbTip.Text = "已删除 " + rowCount.ToString() + " 行！";//此处是提示信息
                        // The log uses titleStr as posted in hftitlestr, not the titles of the
                        // rows that were actually deleted.
                        SetOperationLog("主题讨论管理：删除操作", "操作成功", "删除主题：" + titleStr, 1); //写操作日志
                        bindData(pageNavi.currentPage);
                    }
                    else
                        alert("注意：操作失败！");
                    break;
                case "btnSerach":
                    bindData(1);
                    break;
            }


        }

        /// <summary>
        /// The topic is read first so its content is still available after da.News removes the row;
        /// files referenced in that content are then cleaned up. Rows[0] requires the lookup to
        /// find the topic.
        /// </summary>
        private void delRow(int pkId)
        {
            //先删主题中上载的附件和内容里的文件
            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet ds = new DataSet();
            ds = gd.NewsByPkId(pkId, GradeId, backGateId);
            DataRow topic = ds.Tables["table"].Rows[0];
            string content = topic["content"].ToString();
            DataAccess.DeleteData da = new DataAccess.DeleteData();
            da.News(pkId); //删除主题的地植级联删除扩展属性
            DelRubbishFile.delRubbishFiles(content); //删除内容中上载的附件和图片，若有
        }

        /// <summary>
        /// Passes the two flags for the topic's pkId to ModifyData.discussProperty.
        /// </summary>
        private void saveProperty(int pkId, int mustlogin, int mustcheck)
        {
            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet ds = new DataSet();
            DataAccess.ModifyData md = new DataAccess.ModifyData();
            md.discussProperty(pkId, mustlogin, mustcheck);
        }


        /// <summary>
        /// Queries on every access and returns templateId from the first row; if there are no rows,
        /// indexing throws.
        /// </summary>
        protected int TemplateID
        {
            get
            {
                DataAccess.GetData getData = new DataAccess.GetData();
                DataSet tds = getData.GetTemplateByMenuId(menuId);
                DataRow dr = tds.Tables[0].Rows[0];
                return Convert.ToInt32(dr["templateId"]);
            }
        }

        /// <summary>
        /// Returns 0 when there is no query string at all. With other keys but no menuId, as in
        /// "?bigClassId=3", Convert.ToInt32(null) also gives 0, and a non-numeric value throws
        /// FormatException.
        /// </summary>
        protected int menuId
        {
            get
            {
                if (Request.QueryString.Count != 0)
                {
                    return Convert.ToInt32(Request.QueryString["menuId"]);
                }
                return 0;
            }
        }

        protected void MoveSaveButton_Click(object sender, EventArgs e)
        {

        }

        private string GenSearchStr()
        {
            string searchType = ddlSearchType.SelectedValue;
            string searchKey = tbSearch.Text.Trim();
            // An empty or blank key adds no condition at all.
            if (searchKey.Trim().Length == 0)
                return "";
            // The key is URL-decoded, HTML-encoded and passed through both DataSecurity filters,
            // in that order, before it is placed in the condition.
            searchKey = HttpUtility.UrlDecode(searchKey); //UrlDecode解码，
            searchKey = System.Web.HttpUtility.HtmlEncode(searchKey); //HtmlEncode编码，解决客户端上传， replace(/(^\s*)|(\s*$)/g, "");问题
            searchKey = DataSecurity.FilterBadChar(searchKey);
            searchKey = DataSecurity.FilterSqlKeyword(searchKey);
            switch (searchType)
            {
                case "username":
                    // A user name is turned into the first matching user's pkId, or into -1 when
                    // there is none; for example, an unknown name gives " and usersId = -1".
                    DataAccess.GetData gd = new DataAccess.GetData();
                    DataSet ds = gd.UsersByName(searchKey);
                    if (ds.Tables[0].Rows.Count > 0)
                        searchKey = ds.Tables[0].Rows[0]["pkId"].ToString();
                    else
                        searchKey = "-1";

                    // Every non-empty result starts with " and " so bindData can append it to the
                    // query's existing conditions.
                    return " and usersId = " + searchKey;
                case "fullname":
                    return " and fullName like '%" + searchKey + "%'";
                case "intacttitle":
                    return " and intactTitle like '%" + searchKey + "%'";
                case "content":
                    return " and content like '%" + searchKey + "%'";
                default:
                    return "";
            }
        }


    }
}
