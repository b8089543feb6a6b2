/*
 * Searches news or message-board records by a field the user picks, shows the hits in a paged
 * grid, and exposes edit and delete controls per row according to menu permissions. Page_Load
 * checks the session, clears leftover upload files and binds once on first load; the search button
 * rebinds from page one. bindData builds a WHERE fragment with GetSearchStr, gets a query string
 * from GetData and hands it to pageNavi, whose dtRecords table Sorting later reorders.
 * GridView1_RowDataBound decides which row controls appear, and the CommandArgument it builds is
 * what GridView1_RowCommand splits for edit and delete.
 */
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DataAccess;
using Common;

namespace Web.User
{
    public partial class search : UserPageBase
    {
        public DataView dv;
        protected string[] pageUrl;

        protected void Page_Load(object sender, EventArgs e)
        {
            CheckSession();

            // ret gets the full current URL on every request; the edit command overwrites it with
            // a URL carrying the pager's current page just before redirecting.
            this.ret = this.Request.Url.ToString();

            #region 去掉上传中产生垃圾文件
            // Runs with no argument on every request, postbacks included, unlike delRow, which
            // passes one record's content.
            Common.DelRubbishFile.delRubbishFiles();
            #endregion 去掉上传中产生垃圾文件

            // Set on every request, not only the first, so the nav control has the ids whichever
            // event handler runs next.
            AuditingNav.UserId = this.UserId;
            AuditingNav.GradeId = this.GradeId;

            // Postbacks do not rebind here; the search button, the delete command and sorting
            // rebind on their own. If the search box is empty, this first bind only hides the
            // pager.
            if (!IsPostBack)
            {
                this.bindData(this.currentPageIndex);
            }
        }

        /// <summary>
        /// Two guards return early with the pager hidden and the grid left as it was: blank trimmed
        /// text, and a blank fragment from GetSearchStr. Otherwise the drop-down chooses the query
        /// builder and pageNavi loads the requested page.
        /// </summary>
        private void bindData(int currentPage)
        {
            string searchStr = this.SearchStrTextBox.Text.Trim();
            if (searchStr == "")
            {
                pageNavi.Visible = false;
                return;
            }

            // Can still be blank for non-blank text, when the filters strip the text to nothing or
            // the chosen field name fails the word-character check.
            string whereSqlStr = GetSearchStr();
            if (whereSqlStr == "")
            {
                pageNavi.Visible = false;
                return;
            }

            pageNavi.Visible = true;

            string query;

            GetData data = new GetData();
            string bigclassType = this.ddlBigclasstype.SelectedValue;
            // Compared case-insensitively; every other value, including unexpected ones, takes the
            // news search, which is also scoped by UserId.
            if (bigclassType.ToLower() == "messageboard")
            {
                query = data.SearchAllMessageboard(GradeId, whereSqlStr);
            }
            else
            {
                query = data.SearchAllNews(GradeId, UserId, whereSqlStr);
            }

            // pageNavi receives the query text and page number rather than data; bind() does the
            // loading.
            pageNavi.query = query;
            pageNavi.currentPage = currentPage;
            pageNavi.bind();
        }

        /// <summary>
        /// Only data rows are handled. Every branch here only turns controls on, so which ones
        /// start visible depends on the grid's template.
        /// </summary>
        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView _rowView = (DataRowView)e.Row.DataItem;

                // Rows whose code is askanswer or messageboard get the messageboardTitle link;
                // every other row gets intactTitle plus up to three marker labels.
                if (_rowView["code"].ToString().ToLower() == "askanswer" || _rowView["code"].ToString().ToLower() == "messageboard")
                {
                    ((HyperLink)e.Row.FindControl("messageboardTitle")).Visible = true;
                }
                else
                {
                    ((HyperLink)e.Row.FindControl("intactTitle")).Visible = true;

                    // The marker L shows only when uselisttitle parses to a positive number.
                    if (System.Convert.ToInt32(_rowView["uselisttitle"].ToString()) > 0)
                    {
                        ((Label)e.Row.FindControl("L")).Visible = true;
                    }
                    // isDuplicated of "1" marks a copied record: it shows D and attaches the
                    // confirmation prompt to the edit button.
                    if (_rowView["isDuplicated"].ToString() == "1")
                    {
                        ((Label)e.Row.FindControl("D")).Visible = true;
                        LinkButton edit = (LinkButton)e.Row.FindControl("edit");
                        confirm(edit, "这条是抄送信息，源信息修改将会更新此条抄送信息！是否继续编辑？");
                    }

                    // V shows only when validDays is exactly the string "0".
                    if (_rowView["validDays"].ToString() == "0")
                    {
                        ((Label)e.Row.FindControl("V")).Visible = true;
                    }
                }


                // Permissions come from the row's own sourceMenuId unless that menu is a
                // contribution menu; if that yields nothing, the first menu of the row's
                // bigclassid is used instead.
                PurviewData purviewData = null;
                PurviewUtility putil = new PurviewUtility();

                if (putil.IsContributeClass(System.Convert.ToInt32(_rowView["sourceMenuId"].ToString())) == false) //是否稿件目录，如果是稿件目录，跳过本级处理，执行上级判断
                {
                    purviewData = this.GetMenuPurviewData(System.Convert.ToInt32(_rowView["sourceMenuId"].ToString()));
                }

                // Fallback branch: purviewData is null, either because the source menu was skipped
                // or because it returned no permission data.
                if (purviewData == null) //上级判断
                {
                    GetData data = new GetData();
                    DataSet dsMenu = data.MenuByBigClassId(System.Convert.ToInt32(_rowView["bigclassid"].ToString()));
                    // A big class with no menu shows edit1 and del1 and stops handling this row.
                    if (dsMenu.Tables[0].Rows.Count == 0)
                    {
                        ((LinkButton)e.Row.FindControl("edit1")).Visible = true;
                        ((LinkButton)e.Row.FindControl("del1")).Visible = true;
                        return;
                    }

                    // Only the first returned menu row is consulted, so its order decides which
                    // menu's permissions apply.
                    int menuId = System.Convert.ToInt32(dsMenu.Tables[0].Rows[0]["pkId"]);
                    purviewData = this.GetMenuPurviewData(menuId);
                    if (purviewData == null)
                    {
                        ((LinkButton)e.Row.FindControl("edit1")).Visible = true;
                        ((LinkButton)e.Row.FindControl("del1")).Visible = true;
                        return;
                    }

                    // Edit rule: with CanEdit or CanAudit, message-board types get the edit2 link;
                    // other rows get the edit button when the row belongs to the user or ManageAll
                    // is 1, and edit1 otherwise. The argument joins four fields with '&', for
                    // example pkId 42, code news, bigClassId 7, menuId 3 gives "42&news&7&3",
                    // which RowCommand splits.
                    if (purviewData.CanEdit || purviewData.CanAudit)
                    {
                        if (_rowView["code"].ToString().ToLower() == "askanswer" || _rowView["code"].ToString().ToLower() == "messageboard")
                        {
                            ((HyperLink)e.Row.FindControl("edit2")).Visible = true;
                            ((HyperLink)e.Row.FindControl("edit2")).NavigateUrl = "addMessageBoard.aspx?bigClassId=" + _rowView["bigClassId"].ToString() + "&menuId=" + _rowView["sourceMenuId"].ToString() + "&pkId=" + _rowView["pkid"].ToString() + "&authority=";
                        }
                        else if (System.Convert.ToInt32(_rowView["usersId"].ToString()) == this.UserId)
                        {
                            ((LinkButton)e.Row.FindControl("edit")).Visible = true;
                            ((LinkButton)e.Row.FindControl("edit")).CommandArgument = _rowView["pkId"].ToString() + "&" + _rowView["code"].ToString() + "&" + _rowView["bigClassId"].ToString() + "&" + menuId;
                        }
                        else if (purviewData.ManageAll == 1)
                        {
                            ((LinkButton)e.Row.FindControl("edit")).Visible = true;
                            ((LinkButton)e.Row.FindControl("edit")).CommandArgument = _rowView["pkId"].ToString() + "&" + _rowView["code"].ToString() + "&" + _rowView["bigClassId"].ToString() + "&" + menuId;
                        }

                        else
                        {
                            ((LinkButton)e.Row.FindControl("edit1")).Visible = true;
                        }
                    }
                    else
                    {
                        ((LinkButton)e.Row.FindControl("edit1")).Visible = true;
                    }

                    // Delete rule mirrors the edit rule: with CanDelete, message-board types
                    // always get del, and other rows get del when they belong to the user or
                    // ManageAll is 1; every remaining case shows del1.
                    if (purviewData.CanDelete)
                    {
                        if (_rowView["code"].ToString().ToLower() == "askanswer" || _rowView["code"].ToString().ToLower() == "messageboard")
                        {
                            ((LinkButton)e.Row.FindControl("del")).Visible = true;
                        }
                        else if (System.Convert.ToInt32(_rowView["usersId"].ToString()) == UserId)
                        {
                            ((LinkButton)e.Row.FindControl("del")).Visible = true;
                        }
                        else if (purviewData.ManageAll == 1)
                        {
                            ((LinkButton)e.Row.FindControl("del")).Visible = true;
                        }
                        else
                        {
                            ((LinkButton)e.Row.FindControl("del1")).Visible = true;
                        }
                    }
                    else
                    {
                        ((LinkButton)e.Row.FindControl("del1")).Visible = true;
                    }
                }
                else
                {
                    // Permission data came from the row's own menu, and the same edit and delete
                    // rules as the fallback branch apply.
                    if (purviewData.CanEdit || purviewData.CanAudit)
                    {
                        if (_rowView["code"].ToString().ToLower() == "askanswer" || _rowView["code"].ToString().ToLower() == "messageboard")
                        {
                            ((HyperLink)e.Row.FindControl("edit2")).Visible = true;
                            ((HyperLink)e.Row.FindControl("edit2")).NavigateUrl = "addMessageBoard.aspx?bigClassId=" + _rowView["bigClassId"].ToString() + "&menuId=" + _rowView["sourceMenuId"].ToString() + "&pkId=" + _rowView["pkid"].ToString() + "&authority=";
                        }
                        else if (System.Convert.ToInt32(_rowView["usersId"].ToString()) == this.UserId)
                        {
                            ((LinkButton)e.Row.FindControl("edit")).Visible = true;
                        }
                        else if (purviewData.ManageAll == 1)
                        {
                            ((LinkButton)e.Row.FindControl("edit")).Visible = true;
                        }
                        else
                        {
                            ((LinkButton)e.Row.FindControl("edit1")).Visible = true;
                        }
                    }
                    else
                    {
                        ((LinkButton)e.Row.FindControl("edit1")).Visible = true;
                    }

                    if (purviewData.CanDelete)
                    {
                        if (_rowView["code"].ToString().ToLower() == "askanswer" || _rowView["code"].ToString().ToLower() == "messageboard")
                        {
                            ((LinkButton)e.Row.FindControl("del")).Visible = true;
                        }
                        else if (System.Convert.ToInt32(_rowView["usersId"].ToString()) == UserId)
                        {
                            ((LinkButton)e.Row.FindControl("del")).Visible = true;
                        }
                        else if (purviewData.ManageAll == 1)
                        {
                            ((LinkButton)e.Row.FindControl("del")).Visible = true;
                        }
                        else
                        {
                            ((LinkButton)e.Row.FindControl("del1")).Visible = true;
                        }
                    }
                    else
                    {
                        ((LinkButton)e.Row.FindControl("del1")).Visible = true;
                    }

                }
            }
        }

        /// <summary>
        /// Reorders the records pageNavi already holds without querying again, binds GridView1
        /// directly, and stores the sorted copy back into dtRecords.
        /// </summary>
        protected void GridView1_Sorting(object sender, GridViewSortEventArgs e)
        {
            DataView dataView = pageNavi.dtRecords.DefaultView;

            // One direction in ViewState is shared by all columns. A missing, empty or "desc"
            // value becomes "asc", anything else becomes "desc", so clicks alternate even when the
            // column changes: title gives asc, then date gives desc.
            if (this.ViewState["sortDirection"] == null || this.ViewState["sortDirection"].ToString() == "" || this.ViewState["sortDirection"].ToString() == "desc")
            {
                this.ViewState["sortDirection"] = "asc";
            }
            else
            {
                this.ViewState["sortDirection"] = "desc";
            }
            // The sort expression joins the column and direction, for example "title asc".
            dataView.Sort = e.SortExpression + " " + this.ViewState["sortDirection"].ToString();
            GridView1.DataSource = dataView;
            GridView1.DataBind();
            pageNavi.dtRecords = dataView.ToTable();
        }

        protected void Btn_Click(object sender, EventArgs e)
        {
            // A shared handler dispatched on the sender's ID; only btnSerach acts, restarting at
            // page 1, and any other ID does nothing.
            switch (((Control)sender).ID)
            {
                case "btnSerach":
                    this.bindData(1);
                    break;
            }
        }

        /// <summary>
        /// Deletes one news record. The record is read first, because its content and bigClassId
        /// are still needed after the delete.
        /// </summary>
        private void delRow(int pkId)
        {


            GetData data = new GetData();
            DataSet ds = new DataSet();
            ds = data.NewsByPkId(pkId, this.GradeId, this.backGateId);
            // Uses the first row of the table named "table" returned for this pkId, GradeId and
            // backGateId.
            System.Data.DataRow dr = ds.Tables["table"].Rows[0];
            string content;
            // Content files are cleaned only for records that are not copies.
            if (dr["isDuplicated"].ToString() != "1") //抄送的不能删除内容图片
            {
                content = dr["content"].ToString();
                #region 去掉上传中产生垃圾文件
                Common.DelRubbishFile.delRubbishFiles(content);
                #endregion 去掉上传中产生垃圾文件
            }

            DeleteData delete = new DeleteData();
            delete.News(pkId);
            // Called with the deleted record's bigClassId, which was taken from the row read
            // before deletion.
            CreateIndex(dr["bigClassId"].ToString());
        }

        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // Codes that match no case below leave the redirect target as "#".
            string url = "#";
            switch (e.CommandName)
            {
                case "edit":
                    string param = e.CommandArgument.ToString();
                    // Expects the four-part "pkId&code&bigClassId&menuId" argument built in
                    // RowDataBound.
                    string[] paramArray = param.Split('&');
                    int pkId = System.Convert.ToInt32(paramArray[0]);
                    string code = paramArray[1];
                    string bigClassId = paramArray[2];
                    string menuId = paramArray[3];

                    // The code is lowercased and trimmed both for matching and, for the news and
                    // picture editors, in the query string passed on.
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
                        case "infosearch1":

                            url = "addInfoSearch.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&pkId=" + pkId;

                            break;
                        case "album":

                            url = "addPhoto.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&pkId=" + pkId;

                            break;

                    }
                    // Set before the redirect, because Response.Redirect(url) ends the response
                    // and nothing after it runs; ret keeps the pager's page so the list can be
                    // reopened there.
                    edit = true;
                    this.ret = this.UrlSetCurrentPageIndex(this.pageNavi.currentPage);
                    Response.Redirect(url);
                    break;

                case "del":

                    string param1 = e.CommandArgument.ToString();
                    // Only the first two parts are read here: pkId and code.
                    string[] paramArray1 = param1.Split('&');
                    int pkId1 = System.Convert.ToInt32(paramArray1[0]);
                    string code1 = paramArray1[1];

                    switch (code1.ToLower().Trim())
                    {
                        case "messageboard":
                        case "askanswer":

                            // Message-board types are removed from the messageBoard table by pkid,
                            // and a log entry is written only when the delete reports success.
                            bool result = DeleteData.delRow(pkId1, "messageBoard", "pkid");
                            if (result)
                            {
                                this.SetOperationLog("站内搜索管理：删除留言本", "操作成功", "删除留言ID：" + pkId1, 1);
                            }

                            break;
                        default:

                            // Other codes go through delRow, and the log entry is written without
                            // checking a result.
                            delRow(pkId1);
                            this.SetOperationLog("站内搜索管理：删除新闻", "操作成功", "删除新闻ID：" + pkId1, 1);
                            break;
                    }

                    // Rebinds the current page so the deleted row disappears; a cleared search box
                    // hides the pager instead.
                    bindData(this.currentPageIndex);

                    break;
            }


        }
        /// <summary>
        /// 获得检索范围字符串
        /// </summary>
        /// <returns></returns>
        private string GetSearchStr()
        {

            string bigclassType = this.ddlBigclasstype.SelectedValue;
            string searchTypeStr = SearchTypeSelectBox.SelectedValue;
            string searchStr = SearchStrTextBox.Text.Trim();

            // The search text is HTML-encoded, filtered twice, then has single quotes doubled, in
            // that order. The LIKE therefore compares against the encoded form: "A&B" is searched
            // as "A&amp;B".
            searchStr = HttpUtility.HtmlEncode(searchStr);
            searchStr = DataSecurity.FilterBadChar(searchStr);
            searchStr = DataSecurity.FilterSqlKeyword(searchStr);
            searchStr = searchStr.Replace("'", "''");

            // The field name and the record type pass the same three filters but have no quote
            // doubling.
            searchTypeStr = HttpUtility.HtmlEncode(searchTypeStr);
            searchTypeStr = DataSecurity.FilterBadChar(searchTypeStr);
            searchTypeStr = DataSecurity.FilterSqlKeyword(searchTypeStr);

            bigclassType = HttpUtility.HtmlEncode(bigclassType);
            bigclassType = DataSecurity.FilterBadChar(bigclassType);
            bigclassType = DataSecurity.FilterSqlKeyword(bigclassType);

            string whereStr = "";

            // Blank text after filtering returns an empty fragment, which bindData treats as no
            // search.
            if (searchStr == "")
            {
                return whereStr;
            }

            // An empty field name fails too, because \w+ needs at least one letter, digit or
            // underscore; a passing name is used directly as a column after "n.".
            if (searchTypeStr == null || !Regex.IsMatch(searchTypeStr, @"^\w+$"))
            {
                return whereStr;
            }

            // In message-board mode intacttitle maps to n.title, pkid is an exact quoted match,
            // and any other field uses LIKE, for example author with "li" gives " and n.author
            // like '%li%'".
            if (bigclassType.ToLower() == "messageboard")
            {
                if (searchTypeStr.ToLower() == "intacttitle")
                {
                    whereStr = " and n.title like '%" + searchStr + "%'";
                }
                else if (searchTypeStr.ToLower() == "pkid")
                {
                    whereStr = " and n.pkid = '" + searchStr + "'";
                }
                else
                {
                    whereStr = " and n." + searchTypeStr + " like '%" + searchStr + "%'";
                }
            }
            else
            {
                // In news mode content matches through the newscontent table by newsid, so "rain"
                // keeps news whose content row contains "rain"; pkid and other fields behave as in
                // message-board mode.
                if (searchTypeStr.ToLower() == "content")
                {
                    whereStr = " and n.pkid in (select newsid from newscontent where content like '%" + searchStr + "%')";
                }
                else if (searchTypeStr.ToLower() == "pkid")
                {
                    whereStr = " and n.pkid = '" + searchStr + "'";
                }
                else
                {
                    whereStr = " and n." + searchTypeStr + " like '%" + searchStr + "%'";
                }

            }


            // The fragment starts with " and", so it can only follow an existing condition in the
            // query GetData builds.
            return whereStr;
        }
    }
}
