/*
 * Lists the news items the current user can see, filtered by a search form and paged by pageNavi.
 * Each row's controls depend on the permissions of the item's source menu. bindData combines the
 * user's query from GetData with the filter text built by GetSearchStr and hands it to pageNavi.
 * Later handlers read the loaded rows back from pageNavi.dtRecords. The batch save matches grid
 * rows to dtRecords rows by index, so sorting writes the sorted order back to keep the two
 * aligned. Saving, moving and deleting rebuild the affected column pages with CreateIndex and
 * record the action with SetOperationLog.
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
    public partial class myNews : UserPageBase
    {
        protected string[] pageUrl;
        public DataView dv;
        protected void Page_Load(object sender, EventArgs e)
        {
            CheckSession();
            // Stores this page's URL in ret. The edit command overwrites it with a URL that keeps
            // the current page index before leaving for an editor.
            ret = Request.Url.ToString();
            Common.DelRubbishFile.delRubbishFiles();
            // Passed on every request, postbacks included, so AuditingNav always gets the current
            // user and grade.
            this.AuditingNav.UserId = this.UserId;
            this.AuditingNav.GradeId = this.GradeId;
            if (!IsPostBack)
            {
                // Binds only on first load. Handlers that change data call bindData themselves
                // afterwards.
                bindData(currentPageIndex);
            }
        }
        private void bindData(int currentPage)
        {
            string strNews;
            GetData gd = new GetData();
            string searchStr = GetSearchStr();     
            // The search text is passed into the query built by GetNewsByUserId. pageNavi then
            // binds the requested page, and its rows become available as dtRecords.
            strNews = gd.GetNewsByUserId("A", UserId, UsersGroupId, GradeId, searchStr);
            pageNavi.query = strNews;
            pageNavi.currentPage = currentPage;
            pageNavi.bind();
        }
        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView drv = (DataRowView)e.Row.DataItem;               
                // Shows the "L" marker when uselisttitle is greater than 0.
                if (Convert.ToInt32(drv["uselisttitle"].ToString()) > 0)//线索条
                {
                    Label l = (Label)e.Row.FindControl("L");
                    l.Visible = true;
                }
                // For a duplicated item, shows the "D" marker and adds a confirm prompt to the
                // edit button warning that edits to the source overwrite this copy.
                if (drv["isDuplicated"].ToString() == "1")//抄送
                {
                    Label d = (Label)e.Row.FindControl("D");
                    d.Visible = true;
                    LinkButton lb = (LinkButton)e.Row.FindControl("edit");
                    confirm(lb, "这条是抄送信息，源信息修改将会更新此条抄送信息！是否继续编辑？");
                }
                if (drv["validDays"].ToString() == "0")//永久
                {
                    Label v = (Label)e.Row.FindControl("V");
                    v.Visible = true;
                }
                DropDownList tp = (DropDownList)e.Row.FindControl("isTop");               
                DropDownList ps = (DropDownList)e.Row.FindControl("pass");
                DropDownList gr = (DropDownList)e.Row.FindControl("grade");
                DropDownList ga = (DropDownList)e.Row.FindControl("gate");
                DropDownList isrecommand = (DropDownList)e.Row.FindControl("isRecommand");
                LinkButton ld = (LinkButton)e.Row.FindControl("del");
                LinkButton lbmove = (LinkButton)e.Row.FindControl("lbmove");
                // Permissions are looked up per row from the item's sourceMenuId, so neighbouring
                // rows can offer different actions.
                PurviewData data = GetMenuPurviewData(Convert.ToInt32(drv["sourceMenuId"].ToString()));
                IC.InitDropDownList(tp,ps,gr,ga,data);
                IC.InitStateDropDownList(isrecommand, Convert.ToInt32(drv["isRecommand"].ToString()), 2,data);
                // Exactly one of each pair is shown: edit or edit1, del or del1, lbmove or
                // lbmove1, depending on the row's permissions.
                if (data.CanEdit || data.CanAudit)
                {
                    ((LinkButton)e.Row.FindControl("edit")).Visible = true;
                }
                else
                {
                    ((LinkButton)e.Row.FindControl("edit1")).Visible = true;
                }
                if (data.CanDelete)
                {
                    ((LinkButton)e.Row.FindControl("del")).Visible = true;
                    ((LinkButton)e.Row.FindControl("lbmove")).Visible = true;
                    // Calls the client script MoveSave with the row's menu id and pkId; "return
                    // false" stops the link from posting back by itself.
                    lbmove.Attributes["onclick"] = "javascript:MoveSave(" + drv["sourceMenuId"].ToString() + "," + drv["pkId"].ToString() + ");return false;";
                }
                else
                {
                    ((LinkButton)e.Row.FindControl("del1")).Visible = true;
                    ((LinkButton)e.Row.FindControl("lbmove1")).Visible = true;
                }
            }

        }
        protected void GridView1_Sorting(object sender, GridViewSortEventArgs e)
        {
            DataView sortedView = pageNavi.dtRecords.DefaultView;
            // The sort direction toggles. An unset, empty or "desc" value becomes "asc" and "asc"
            // becomes "desc", so the first click sorts ascending.
            if (this.ViewState["sortDirection"] == null || this.ViewState["sortDirection"].ToString() == "" || this.ViewState["sortDirection"].ToString() == "desc")
                this.ViewState["sortDirection"] = "asc";
            else
                this.ViewState["sortDirection"] = "desc";
            // Forms the DataView sort string, e.g. "updatetime asc".
            sortedView.Sort = e.SortExpression + " " + this.ViewState["sortDirection"].ToString();
            this.GridView1.DataSource = sortedView;            
            this.GridView1.DataBind();
            // Stores the sorted copy so that dtRecords rows stay in the same order as the grid
            // rows, which Btn_Click relies on.
            pageNavi.dtRecords = sortedView.ToTable();
        }      
        protected void Btn_Click(object sender, EventArgs e)
        {
            // Used only to detect an empty selection. The rows actually saved are those whose
            // cbthis checkbox is ticked.
            string strId = hfidstr.Value.Trim(',');
            string titles = hftitlestr.Value;
            DataTable dt = pageNavi.dtRecords;
            int n = 0;
            int passed;
            switch (((Control)sender).ID)
            {
                case "btnSave":
                    if (strId == string.Empty) return;
                    string[] cid = strId.Split(',');
                    for (int i = 0; i < GridView1.Rows.Count; i++)
                    {
                        CheckBox cb = (CheckBox)GridView1.Rows[i].FindControl("cbthis");
                        if (cb.Checked)
                        {
                            GridViewRow gr = GridView1.Rows[i];
                            // Grid row i is paired with dt.Rows[i] by position. This is correct
                            // only while dtRecords holds the displayed page in grid order.
                            int pkId = Convert.ToInt32(dt.Rows[i]["pkId"].ToString());
                            passed = Convert.ToInt32(((DropDownList)gr.FindControl("pass")).SelectedItem.Value);
                            // passed and AuditUserID change only when the audit state differs, so
                            // re-saving an unchanged row keeps its original auditor.
                            if (passed.ToString() != dt.Rows[i]["passed"].ToString())
                            {
                                dt.Rows[i]["passed"] = passed;
                                dt.Rows[i]["AuditUserID"] = UserId;
                            }
                            dt.Rows[i]["gradeId"] = Convert.ToInt32(((DropDownList)gr.FindControl("grade")).SelectedItem.Value);
                            dt.Rows[i]["isTop"] = Convert.ToInt32(((DropDownList)gr.FindControl("isTop")).SelectedItem.Value);
                            dt.Rows[i]["gate"] = Convert.ToInt32(((DropDownList)gr.FindControl("gate")).SelectedItem.Value);
                            dt.Rows[i]["isRecommand"] = Convert.ToInt32(((DropDownList)gr.FindControl("isRecommand")).SelectedItem.Value);
                            // Only rows that updateRow reports as written are counted and have
                            // their column page rebuilt.
                            if (ModifyData.updateRow(dt.Rows[i], "news", "pkId"))
                            {
                                n++;
                                CreateIndex(dt.Rows[i]["bigClassId"].ToString());  //重建索引
                            }
                        }
                    }
                    // Rebinds and logs only when at least one row was written. The logged titles
                    // come from hftitlestr as sent.
                    if (n > 0)
                    {
                        bindData(pageNavi.currentPage);
                        SetOperationLog("新闻管理：保存新闻", "操作成功", "保存新闻：" + titles, 1);                       
                    }
                    break;
                case "btnMoveSave":
                    int bci = 0;
                    int mi=0;
                    int pkid = 0;
                    // All three hidden values must parse as integers; otherwise the move stops
                    // with an alert.
                    bool bbci = int.TryParse(MoveTargetBigClassID.Value.Trim(), out bci);
                    bool bmi = int.TryParse(MoveTargetMenuID.Value.Trim(), out mi);
                    bool bpkid=int.TryParse(MoveObjectId.Value.Trim(), out pkid);
                    if (!bbci || !bmi || !bpkid)
                    {
                        alert("对不起,您没有选择正确的目标栏目");
                        break;
                    }
                    string str = "";                   
                    // saveRow appends "，" plus the title to str. str stays empty when saveRow
                    // refuses on permission, which skips the rebind and the log entry.
                    saveRow(pkid, bci, mi, ref str);
                    if (str != "")
                    {
                        bindData(pageNavi.currentPage);
                        SetOperationLog("新闻管理：移动操作", "操作成功", "移动新闻：" + str, 1);                       
                    }                    
                    break;
                case "btnSerach":
                    bindData(1);
                    break;
                default:
                    break;
            }           
        }
        private void saveRow(int pkId, int bci, int mi, ref string str)
        {
            GetData gd = new GetData();
            DataSet ds = new DataSet();
            ds = gd.NewsByPkId(pkId, GradeId, backGateId);
            DataRow dr = ds.Tables["table"].Rows[0];
            // A move needs delete permission on the item's current menu and add permission on the
            // target menu.
            if (!GetMenuPurviewData(Convert.ToInt32(dr["menuId"].ToString())).CanDelete || !GetMenuPurviewData(mi).CanAdd)
            {
                alert("对不起,您没有权限移动该信息");
                return;
            }
            // The old column id is kept before being overwritten, so both the source and target
            // column pages can be rebuilt.
            string oldbigclassid = dr["bigClassId"].ToString();
            dr["bigClassId"] = bci;
            dr["menuId"] = mi;
            ModifyData md = new ModifyData();
            md.news(dr);
            str = str + "，" + dr["intactTitle"].ToString();
            CreateIndex(oldbigclassid);  //重建原始栏目页面
            CreateIndex(bci.ToString()); //重建目标栏目页面
        }
        private void delRow(int pkId)
        {
            GetData gd = new GetData();
            DataSet ds = new DataSet();
            ds = gd.NewsByPkId(pkId, GradeId, backGateId);
            DataRow dr = ds.Tables["table"].Rows[0];
            // Copies share attachments with their source, so static files are removed only for
            // items that are not copies.
            if (dr["isDuplicated"].ToString() != "1")   
            {
                //如果是抄送，则不删除图片等附件
                string cont = dr["content"].ToString();
                Common.DelRubbishFile.delRubbishFiles(cont);//删除正文静态资源文件
            }
            DeleteData dd = new DeleteData();
            dd.News(pkId);
            // The row was read before deletion, so its bigClassId is still available for the
            // rebuild.
            CreateIndex(dr["bigClassId"].ToString());  //重建索引            
        }
        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            string strlink = "#";
            switch (e.CommandName)
            {
                case "edit":
                    string argu = e.CommandArgument.ToString();
                    // The argument has the form "pkId&code&bigClassId&menuId". For example,
                    // "12&picnews&3&45" gives
                    // addpicnews.aspx?bigClassId=3&menuId=45&code=picnews&pkId=12.
                    string[] args = argu.Split('&');
                    int pkId = Convert.ToInt32(args[0]);
                    string code = args[1];
                    string bigclassId = args[2];
                    string menuId = args[3];
                    switch (code.ToLower().Trim())
                    {
                        case "news"://普通新闻
                        case "news1"://新闻（简约）
                        case "bignews"://大图新闻
                        case "scrollupnews":
                        case "discuss"://看法
                            strlink = "addNews.aspx?bigClassId=" + bigclassId + "&menuId=" + menuId + "&code=" + code.ToLower().Trim() + "&pkId=" + pkId;
                            break;
                        case "medianews"://视频新闻
                        case "picnews"://图片新闻
                        case "scrollpicnews"://图片滚动
                        case "scrollflashnews"://幻灯新闻
                        case "scrollflashnews1"://滚动条（新闻）
                        case "scrollflashnews2"://滚动条（新闻扩展）
                        case "picnews1": //tab图片新闻
                        case "picnews2": //图文新闻
                            strlink = "addpicnews.aspx?bigClassId=" + bigclassId + "&menuId=" + menuId + "&code=" + code.ToLower().Trim() + "&pkId=" + pkId;
                            break;
                        case "board":
                            strlink = "addboard.aspx?bigClassId=" + bigclassId + "&menuId=" + menuId + "&pkId=" + pkId;
                            break;
                        case "infosearch1":
                            strlink = "addInfoSearch.aspx?bigClassId=" + bigclassId + "&menuId=" + menuId + "&pkId=" + pkId;
                            break;
                        case "album":
                            strlink = "addPhoto.aspx?bigClassId=" + bigclassId + "&menuId=" + menuId + "&pkId=" + pkId;
                            break;
                        // An unknown code leaves strlink as "#", which is the redirect target.
                        default:
                            break;
                    }
                    // Sets edit and records the return URL with the current page index before
                    // leaving for the editor.
                    edit = true;
                    ret = UrlSetCurrentPageIndex(pageNavi.currentPage);
                    Response.Redirect(strlink);
                    break;
                case "del":
                    // For delete, the command argument is only the pkId.
                    int p = Convert.ToInt32(e.CommandArgument.ToString());
                    delRow(p);
                    SetOperationLog("最近发布管理：删除新闻", "操作成功", "删除新闻ID：" + p, 1);
                    // Rebinds using currentPageIndex, unlike the save and move paths, which use
                    // pageNavi.currentPage.
                    bindData(currentPageIndex);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Returns a filter fragment that starts with " and " and refers to the news table through
        /// the alias n. An empty keyword and status still give a date-range filter.
        /// </summary>
        private string GetSearchStr()
        {
            string searchType = SearchTypeSelectBox.SelectedValue;
            string keyWord = SearchStrTextBox.Text.Trim();
            string checks = DDLpass.SelectedValue; 
            //检索字段只允许下拉框中已有的选项
            if (SearchTypeSelectBox.Items.FindByValue(searchType) == null)
            {
                searchType = "";
                keyWord = "";
            }
            //过滤
            keyWord = Server.HtmlEncode(keyWord);
            keyWord = Common.DataSecurity.FilterBadChar(keyWord);
            //增加SQL关键字过滤
            keyWord = Common.DataSecurity.FilterSqlKeyword(keyWord);
            keyWord = keyWord.Replace("'", "''");
            searchType = Server.HtmlEncode(searchType);
            searchType = Common.DataSecurity.FilterBadChar(searchType);
            //增加SQL关键字过滤
            searchType = Common.DataSecurity.FilterSqlKeyword(searchType);
            checks = Server.HtmlEncode(checks);
            checks = Common.DataSecurity.FilterBadChar(checks);
            //增加SQL关键字过滤
            checks = Common.DataSecurity.FilterSqlKeyword(checks);
            int passedValue;
            // A status value that is not an integer is cleared, so no n.passed condition is added.
            if (!int.TryParse(checks, out passedValue))
            {
                checks = "";
            }
            string begins,ends;
            DateTime dtBegin,dtEnd;
            if (DateTime.TryParse(this.txtbegin.Text, out dtBegin))
            {
                begins = dtBegin.ToString("yyyy-MM-dd");
            }
            else
            {
                // Without a valid start date the range starts 30 days back, and that value is
                // written back into the textbox.
                begins = DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd");
                this.txtbegin.Text = begins;
            }
            if (DateTime.TryParse(this.txtend.Text, out dtEnd))
            {
                // The end bound is the day after the chosen date and is compared with "<", so the
                // whole end day is included.
                ends = dtEnd.AddDays(1).ToString("yyyy-MM-dd");
            }
            else
            {
                // Without a valid end date the range ends at today, which is shown in the textbox,
                // and the exclusive bound is tomorrow.
                ends = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
                this.txtend.Text = DateTime.Now.ToString("yyyy-MM-dd");
            }
            string strsearch = "";
            // There are four cases: keyword empty or not, and status empty or not. A "content"
            // search matches through a subquery on newscontent; any other search type is used
            // directly as the column name in the LIKE.
            if (keyWord.Trim().Length == 0)
            {
                if (checks.Trim().Length == 0)
                {
                    strsearch = " and n.updatetime >='" + begins + "' and n.updatetime <'" + ends + "' ";
                }
                else
                {
                    strsearch = " and n.passed=" + checks + " and n.updatetime >='" + begins + "' and n.updatetime <'" + ends + "' ";
                }
            }
            else
            {
                if (checks.Trim().Length == 0)
                {
                    if (searchType.ToLower() == "content")
                    {
                        strsearch = " and n.updatetime >='" + begins + "' and n.updatetime <'" + ends + "' and n.pkid in (select newsid from newscontent where content like '%" + keyWord + "%')";
                    }
                    else
                    {
                        strsearch = " and n.updatetime >='" + begins + "' and n.updatetime <'" + ends + "' and " + searchType + " like '%" + keyWord + "%'";
                    }
                    
                }
                else
                {
                    if (searchType.ToLower() == "content")
                    {
                        strsearch = " and n.passed=" + checks + " and n.updatetime >='" + begins + "' and n.updatetime <'" + ends + "' and n.pkid in (select newsid from newscontent where content like '%" + keyWord + "%')";
                    }
                    else
                    {
                        strsearch = " and n.passed=" + checks + " and n.updatetime >='" + begins + "' and n.updatetime <'" + ends + "' and " + searchType + " like '%" + keyWord + "%'";
                    }
                    
                }
            }
            return strsearch;
        }
    }
}
