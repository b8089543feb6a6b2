/*
 * Lists the records of one big class that carry info-search data and lets the user edit the state
 * of several rows at once, delete records along with their generated tables, or filter the list by
 * one search field. Page_Load checks authorization, and on first load it either binds the paged
 * grid or sends the user back to manageInfos.aspx. bindData combines a GetData query with the
 * where fragment from GenSearchStr and passes it to pageNavi, which keeps the loaded rows in
 * dtRecords. The save and sort handlers read and replace that same table, so grid row i must stay
 * row i of dtRecords. Btn_Click chooses its action by the sender's control ID.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Web.UI.HtmlControls;
namespace Web.User
{
    public partial class manageInfoSearch1 : UserPageBase
    {
        /// <summary>
        /// Stays false unless authorizationUser sets it; init passes it on so the buttons follow
        /// the authorization result.
        /// </summary>
        bool canManage;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Stores the full request URL in the inherited ret field; the edit command later
            // replaces it with a URL that carries the current page index.
            ret = Request.Url.ToString();
            // A menuId of -1 skips authorization, so canManage keeps its default of false.
            if (menuId != -1)
            {
                this.authorizationUser(menuId, ref canManage);
            }
            // Runs on every request, postbacks included, before the first-load branch.
            Common.DelRubbishFile.delRubbishFiles();
            if (!IsPostBack)
            {
                // A bigClassId of 0 means no class was chosen, so nothing is bound and the user
                // goes back to the info list.
                if (bigClassId != 0)
                {
                    init();
                    // Binds at currentPageIndex from the base page rather than page 1, so a
                    // request that names a page index opens on that page.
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
            this.lbpageNav.Text = this.GetPageNav(this.menuId);
            IC.InitButton(this.btnAdd, this.btnDel, null,MenuPurviewData);
            // Gives the add, delete, save and search buttons the authorization result in
            // canManage; null fills the slot this page has no button for.
            this.InitButtonCanManage(this.btnAdd, this.btnDel, this.btnSave, null,this.btnSerach, canManage);
        }

        /// <summary>
        /// When ManageAll is 1 the query gets 0 in the user slot, otherwise the current UserId; the
        /// same search fragment is passed in both cases.
        /// </summary>
        void bindData(int currentPage)
        {
            string query = null;
            DataAccess.GetData dg = new DataAccess.GetData();
            string strSearch = GenSearchStr();
            if (ManageAll == 1)
            {
                query = dg.NewsByBigClassId1(GradeId, backGateId, bigClassId, 0, strSearch);
            }
            else
            {
                query = dg.NewsByBigClassId1(GradeId, backGateId, bigClassId, UserId, strSearch);
            }
            // Query and page must both be set before bind, because bind uses them to load
            // dtRecords and fill the grid.
            this.pageNavi.query = query;
            this.pageNavi.currentPage = currentPage;
            this.pageNavi.bind();
        }
        /// <summary>
        /// For each data row, sets up the row's drop-downs and then shows exactly one of the edit
        /// and edit1 links. edit is shown when the user can edit, or when the record's passed value
        /// is "0" and the user can audit. Example: CanEdit false, CanAudit true, passed "1" gives
        /// edit1.
        /// </summary>
        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var dr = (DataRowView)e.Row.DataItem;
                DropDownList ddlPass = (DropDownList)e.Row.FindControl("pass");
                DropDownList ddlIsTop = (DropDownList)e.Row.FindControl("isTop");
                DropDownList ddlIsRecommand = (DropDownList)e.Row.FindControl("isRecommand");
                LinkButton edit = (LinkButton)e.Row.FindControl("edit");
                DropDownList ddlgate = (DropDownList)e.Row.FindControl("gate");
                DropDownList ddlgrade = (DropDownList)e.Row.FindControl("gradeDrop");
                IC.InitDropDownList(ddlIsTop, ddlPass, ddlgrade, ddlgate, MenuPurviewData);
                IC.InitStateDropDownList(ddlIsRecommand, Convert.ToInt32(dr["isRecommand"]), 2, MenuPurviewData);

                if (MenuPurviewData.CanEdit)
                {
                    ((LinkButton)e.Row.FindControl("edit")).Visible = true;
                }
                else if (dr["passed"].ToString() == "0" && MenuPurviewData.CanAudit)
                {
                    ((LinkButton)e.Row.FindControl("edit")).Visible = true;
                }
                else
                {
                    ((LinkButton)e.Row.FindControl("edit1")).Visible = true;
                }
                if (dr["useListTitle"].ToString() == "1")
                {
                    ((Label)e.Row.FindControl("L")).Visible = true;
                }
            }
        }
        /// <summary>
        /// Builds a redirect target from the command name; any other command leaves url empty, and
        /// then no redirect happens.
        /// </summary>
        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            string url;
            switch (e.CommandName)
            {
                case "infosearch":
                    // CommandArgument holds the record's pkId; Convert.ToInt32 throws if it is not
                    // a number.
                    int pkId = Convert.ToInt32(e.CommandArgument.ToString());
                    url = "manageInfoSearch.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&pkId=" + pkId;
                    break;
                case "edit":
                    // Sets the inherited edit flag to true before leaving, and the add button sets
                    // it to false, so the shared addInfoSearch.aspx target gets different flag
                    // values from the two paths.
                    edit = true;
                    // Replaces ret with a URL carrying pageNavi's current page index.
                    ret = UrlSetCurrentPageIndex(pageNavi.currentPage);
                    int pkId1 = Convert.ToInt32(e.CommandArgument.ToString());
                    url = "addInfoSearch.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&pkId=" + pkId1;
                    break;
                default:
                    url = "";
                    break;
            }
            if (url != "")
            {
                Response.Redirect(url);
            }
        }

        /// <summary>
        /// Toggles the sort direction kept in ViewState: missing, empty or "desc" becomes "asc",
        /// anything else becomes "desc". The first click on a column sorts ascending and the second
        /// sorts descending.
        /// </summary>
        protected void GridView1_Sorting(object sender, GridViewSortEventArgs e)
        {
            //排序
            DataView dView = this.pageNavi.dtRecords.DefaultView;
            if (this.ViewState["sortDirection"] == null || this.ViewState["sortDirection"].ToString() == "" || this.ViewState["sortDirection"].ToString() == "desc")
            {
                this.ViewState["sortDirection"] = "asc";
            }
            else
            {
                this.ViewState["sortDirection"] = "desc";
            }
            // Example: sort expression "priority" on a second click gives "priority desc".
            dView.Sort = e.SortExpression + " " + this.ViewState["sortDirection"].ToString();
            // Binds the grid directly from the view instead of calling pageNavi.bind, so the query
            // is not run again.
            this.GridView1.DataSource = dView;
            this.GridView1.DataBind();
            // Stores the sorted copy back so that Btn_Click's save loop, which matches grid row i
            // to dtRecords row i, sees rows in the order shown on screen.
            this.pageNavi.dtRecords = dView.ToTable();
        }


        protected void Btn_Click(object sender, EventArgs e)
        {
            // hfidstr holds the selected ids separated by commas; trimming the outer commas turns
            // ",12,15," into "12,15".
            string selectID = hfidstr.Value.Trim(',');
            string titlestr = hftitlestr.Value;
            string url = "#";
            DataTable dtRecords = pageNavi.dtRecords;
            int cnt = 0;
            switch (((Control)sender).ID)
            {
                case "btnAdd":
                    edit = false;
                    url = "addInfoSearch.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId;
                    Response.Redirect(url);
                    break;
                case "btnSave":
                    // With nothing selected the handler returns without any message.
                    if (selectID == string.Empty) { return; }
                    string titlestr1 = "";
                    cnt = 0;
                    // Walks the rendered grid rows by index and writes into the matching dtRecords
                    // row, so the two must be in the same order.
                    for (int i = 0; i < GridView1.Rows.Count; i++)
                    {
                        GridViewRow gr = GridView1.Rows[i];
                        bool c = ((CheckBox)GridView1.Rows[i].FindControl("cbthis")).Checked;
                        if (c)
                        {
                            string title = ((HyperLink)gr.FindControl("intactTitle")).Text;
                            int _pass = Convert.ToInt32(((DropDownList)gr.FindControl("pass")).SelectedItem.Value);
                            // The pass value is written only when the user can audit and it
                            // differs from the stored one, and then AuditUserID records the
                            // current user; otherwise the pass selection is ignored.
                            if (MenuPurviewData.CanAudit && dtRecords.Rows[i]["passed"].ToString() != _pass.ToString())
                            {
                                dtRecords.Rows[i]["passed"] = _pass;
                                dtRecords.Rows[i]["AuditUserID"] = UserId;
                            }
                            // The recommend, grade, top and gate selections are written for every
                            // checked row without a permission check.
                            dtRecords.Rows[i]["isRecommand"] = Convert.ToInt32(((DropDownList)gr.FindControl("isRecommand")).SelectedItem.Value);
                            dtRecords.Rows[i]["GradeId"] = Convert.ToInt32(((DropDownList)gr.FindControl("gradeDrop")).SelectedItem.Value);
                            dtRecords.Rows[i]["isTop"] = Convert.ToInt32(((DropDownList)gr.FindControl("isTop")).SelectedItem.Value);
                            dtRecords.Rows[i]["gate"] = Convert.ToInt32(((DropDownList)gr.FindControl("gate")).SelectedItem.Value);
                            int priority;
                            // Priority is written only when the text parses as an integer; a blank
                            // or non-numeric entry leaves the stored value as it was.
                            if (int.TryParse(((TextBox)gr.FindControl("Priority")).Text, out priority))
                            {
                                dtRecords.Rows[i]["priority"] = priority;
                            }
                            //update
                            if (DataAccess.ModifyData.updateRow(dtRecords.Rows[i], "news", "pkId"))
                            {
                                // Title and count grow only when updateRow returns true, so cnt
                                // counts rows that were actually saved.
                                titlestr1 = titlestr1 + "，" + title;
                                cnt++;
                            }
                        }
                    }
                    // After at least one save: shows the count, logs the saved titles, rebinds the
                    // current page and rebuilds the index for this big class. If every update
                    // failed, the user gets only the failure alert.
                    if (cnt >= 1)
                    {
                        lbTip.Text = "保存成功 " + cnt.ToString() + " 行！";
                        SetOperationLog("新闻管理：保存新闻", "操作成功", "保存新闻：" + titlestr1, 1);
                        bindData(pageNavi.currentPage);
                        CreateIndex(bigClassId.ToString());
                    }
                    else
                    {
                        alert("注意：操作失败！");
                    }
                    break;
                case "btnDel":
                    if (selectID == string.Empty) { return; }
                    // Each id is parsed with Convert.ToInt32, which throws on any non-numeric
                    // piece.
                    string[] ss = selectID.Split(',');

                    foreach (string s in ss)
                    {
                        DataAccess.GetData gd = new DataAccess.GetData();
                        DataSet ds = new DataSet();
                        // Looks up the record's InfoSearch row by news id to find its generated
                        // table name.
                        ds = gd.GetInfoSearchByNewsId(Convert.ToInt32(s));
                        if (ds.Tables[0].Rows.Count != 0)
                        {
                            DataRow dr = ds.Tables["table"].Rows[0];
                            string tableName = dr["tableName"].ToString();
                            // Only a non-blank table name leads to dropping the dynamic table's
                            // record and then the table itself.
                            if (tableName != "" && tableName.Trim() != "")
                            {
                                //删除动态生成的SQLtable
                                this.DynamicTableDelete(tableName);
                                //delete table tableName
                                this.DeleteTable(tableName);
                            }
                        }
                        // After the table cleanup, the InfoSearch row is removed by newsid and
                        // then the record itself through delRow.
                        ds.Dispose();
                        //删除类
                        DataAccess.DeleteData.delRow(Convert.ToInt32(s), "InfoSearch", "newsid");
                        //删除信息--
                        delRow(Convert.ToInt32(s));
                        // Counted for every id that is processed, whatever the individual delete
                        // calls returned.
                        cnt++;
                    }
                    if (cnt >= 1)
                    {

                        lbTip.Text = "已删除 " + cnt.ToString() + " 行！";
                        // The log text comes from hftitlestr, not from the deleted records.
                        SetOperationLog("新闻管理：删除新闻", "操作成功", "删除新闻：" + titlestr, 1);
                        bindData(pageNavi.currentPage);
                        CreateIndex(bigClassId.ToString());
                    }
                    else
                    {
                        alert("注意：操作失败！");
                    }
                    break;
                // A new search always restarts at page 1.
                case "btnSerach":
                    bindData(1);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 删除动态生成的表
        /// </summary>
        /// <param name="tablename"></param>
        private void DynamicTableDelete(string tablename)
        {
            // Hands the table name to DynamicTable's own delete, separate from dropping the SQL
            // table in DeleteTable.
            DataAccess.Model.DynamicTable dt = new DataAccess.Model.DynamicTable();
            dt.DynamicTableDelete(tablename);
        }
        /// <summary>
        /// Returns false on any exception and true otherwise; the caller here ignores the result.
        /// </summary>
        private bool DeleteTable(string tableName)
        {
            // Drops the table only when object_id finds a user table (type 'U') with that name, so
            // a missing table is a no-op. The name arrives as a parameter and is wrapped in
            // quotename before it goes into the dynamic drop statement.
            string sql = @"if exists (select 1 from sysobjects where id = object_id(@tableName) and type = 'U') begin declare @sql nvarchar(4000); set @sql = N'drop table ' + quotename(@tableName); exec sp_executesql @sql end";

            try
            {
                operateSql.ExecuteNonQuery(operateSql.SQLCON, CommandType.Text, sql, new System.Data.SqlClient.SqlParameter[] { new System.Data.SqlClient.SqlParameter("@tableName", tableName) });

            }
            catch
            {
                return false;
            }

            return true;
        }
        //删除Row
        void delRow(int pkId)
        {
            // Loads the record before deleting it so that its content is still available afterward
            // for the rubbish-file cleanup. Rows[0] throws if no record matches pkId.
            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet ds = new DataSet();
            ds = gd.NewsByPkId(pkId, GradeId, backGateId);
            DataRow dr = ds.Tables["table"].Rows[0];
            string content = dr["content"].ToString();
            DataAccess.DeleteData d = new DataAccess.DeleteData();
            d.News(pkId);
            Common.DelRubbishFile.delRubbishFiles(content);//删除not use文件
        }
        //生成搜索字符串
        private string GenSearchStr()
        {
            // Returns a fragment starting with " and " that bindData appends to its query, or ""
            // when the search box is blank or the search type is unknown.
            string searchType = ddlSearchType.SelectedValue;
            string searchKey = tbSearch.Text.Trim();
            string strWhere;
            if (searchKey.Trim().Length == 0)
            {
                strWhere = "";
            }
            else
            {
                // The key is URL-decoded, HTML-encoded and passed through both DataSecurity
                // filters, in that order, before it is used.
                searchKey = System.Web.HttpUtility.UrlDecode(searchKey);
                searchKey = System.Web.HttpUtility.HtmlEncode(searchKey);
                searchKey = Common.DataSecurity.FilterBadChar(searchKey);
                searchKey = Common.DataSecurity.FilterSqlKeyword(searchKey);
                // Single quotes are doubled for the LIKE literal, while the user-name branch uses
                // searchKey without this step.
                string likeKey = searchKey.Replace("'", "''");
                switch (searchType)
                {
                    // Finds the user by name and filters on the first match's pkId; an unknown
                    // name gives " and usersId = -1".
                    case "username":
                        {
                            DataAccess.GetData gd = new DataAccess.GetData();
                            DataSet ds = gd.UsersByName(searchKey);
                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                searchKey = ds.Tables[0].Rows[0]["pkId"].ToString();
                            }
                            else
                            {
                                searchKey = "-1";
                            }
                            strWhere = " and usersId = " + searchKey;
                            break;
                        }
                    case "fullname":
                        strWhere = " and fullName like '%" + likeKey + "%'";
                        break;
                    case "intacttitle":
                        strWhere = " and intactTitle like '%" + likeKey + "%'";
                        break;
                    case "content":
                        // Example: key "news" with type "content" gives " and content like
                        // '%news%'".
                        strWhere = " and content like '%" + likeKey + "%'";
                        break;
                    default:
                        strWhere = "";
                        break;
                }
            }
            return strWhere;
        }
    }
}
