/*
 * Runs an admin page that lists users in a paged grid, lets the admin edit each row's login
 * permission and user group in place, and deletes users or hashes stored passwords. On first load,
 * Page_Load calls BindGrid for the page number in the query string. BindGrid builds the filter
 * from the user-type dropdown and the searchStr query value, fetches one page, stores that page's
 * DataSet in ViewState and binds it. userGrid_RowDataBound then sets per-row controls from the
 * current admin level. The search, save, delete and password actions all end by redirecting or by
 * calling BindGrid again, so the grid and the ViewState copy stay in step.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Data.SqlTypes;

using DataAccess;
using Common;




namespace Web.Alsaren
{
    public partial class manageUsers : AdminPageBase
    {
        /// <summary>
        /// Holds the last DataSet loaded by BindGrid, saveRow or btnPwdLv_Click, so its content
        /// depends on which of them ran last in the request.
        /// </summary>
        protected DataSet ds;
        protected string[] pageUrl;

        /// <summary>
        /// The group list with an extra placeholder row, sorted by pkId; BindGrid rebuilds it on
        /// every call.
        /// </summary>
        public DataView dv;



        /// <summary>
        /// The admin check runs before any binding, on postbacks as well; on postbacks the grid is
        /// restored from view state instead of being queried again.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            authorizationAdmin();
            if (!this.IsPostBack)
            {
                this.BindGrid(currentPageIndex);
            }

        }

        /// <summary>
        /// Save is enabled only when calderoFunctionControle.IsEditUser() is true; otherwise it is
        /// disabled and its tooltip explains why.
        /// </summary>
        private void initFPF()
        {
            save.Enabled = calderoFunctionControle.IsEditUser();
            if (!calderoFunctionControle.IsEditUser())
            {
                save.ToolTip = "当前受基础服务平台控制或序列号限制不可注册用户信息";
            }
        }

        /// <summary>
        /// currentPage is 1-based; GetUsersByPage fills totalRecords by ref, and
        /// TurnOverPageByManage uses that total to draw the pager.
        /// </summary>
        private void BindGrid(int currentPage)
        {
            int totalRecords = 0;
            int size = 0;
            GetData objGetData = new GetData();
            DataSet ds2 = new DataSet();
            ds2 = new GetData().usersGroup();

            // Adds a group row with pkId "1" and the label "<未选>" to the fetched groups, so the
            // group list always has that entry.
            DataRow dr = ds2.Tables["table"].NewRow();
            dr["pkId"] = "1";
            dr["groupName"] = "<未选>";
            ds2.Tables["table"].Rows.Add(dr);



            dv = new DataView();
            dv.Table = ds2.Tables["table"];

            dv.Sort = "pkId ASC";

            ds = new DataSet();

            userGrid.PageSize = pageSize;

            // The base filter excludes the row with pkId -1 and rows flagged isDel=1; the clauses
            // below are appended with "and".
            string strWhere = "u.pkId<>-1 and u.isDel<>1";
            // Any value other than "0" limits the list to rows with isCalderoUser=1.
            if (ddlUserType.SelectedValue != "0")
            {
                strWhere += " and u.[isCalderoUser]=1";
            }

            // SearchStr comes back URL-encoded, so it is decoded first and then passed through the
            // same encode and filter chain that search_Click applies; the result is written back
            // into the search box.
            string str_SearchStr = HttpUtility.UrlDecode(this.SearchStr);
            str_SearchStr = HttpUtility.HtmlEncode(str_SearchStr);
            str_SearchStr = DataSecurity.FilterBadChar(str_SearchStr);
            str_SearchStr = DataSecurity.FilterSqlKeyword(str_SearchStr);
            userName.Text = str_SearchStr;
            // The name clause is added only when filterSql finds none of its listed words, for
            // example "tom" gives 0 and is used, while "selectx" gives 1 and is dropped.
            if (str_SearchStr != "" && filterSql(str_SearchStr) == 0)
            {
                strWhere += " and (u.userName like '%" + str_SearchStr + "%' or u.fullName like '%" + str_SearchStr + "%')";
            }
            ds = objGetData.GetUsersByPage(strWhere, currentPage, pageSize, ref totalRecords, ref size);
            // save_Click reads this copy back and matches its rows to the grid rows by index, so
            // it must hold exactly the page that was bound.
            this.ViewState["userGrid"] = ds;
            userGrid.DataSource = ds;
            userGrid.DataBind();
            showPage.Visible = true;
            this.TurnOverPageByManage(currentPage, totalRecords, pageSize, currentUrl, showPage);
        }

        /// <summary>
        /// 每页记录数
        /// </summary>
        protected int pageSize
        {
            // A missing pageSize throws NullReferenceException and a non-numeric one throws
            // FormatException; both are caught, so the size falls back to 15.
            get
            {
                try
                {
                    return Convert.ToInt32(Request.QueryString["pageSize"].ToString());
                }
                catch
                {
                    return 15;
                }

            }
        }



        /// <summary>
        /// Search is done by redirecting with searchStr in the query string, so the filter survives
        /// paging links and the next GET load binds the grid again.
        /// </summary>
        protected void search_Click(object sender, EventArgs e)
        {
            string sName = "";



            // Applies the same decode, encode and filter steps as BindGrid before the text is put
            // into the URL.
            sName = userName.Text.Trim();
            sName = HttpUtility.UrlDecode(sName);
            sName = HttpUtility.HtmlEncode(sName);
            sName = DataSecurity.FilterBadChar(sName);
            sName = DataSecurity.FilterSqlKeyword(sName);


            string url = PathPrefix + "Alsaren/manageUsers.aspx?searchStr=" + sName;
            Response.Redirect(url);
        }

        /// <summary>
        /// Returns 1 when removing any listed word or "-" changes the length of the lower-cased,
        /// trimmed input, and 0 otherwise; for example "a-b" becomes "ab", length 3 to 2, so it
        /// returns 1.
        /// </summary>
        public int filterSql(string sSql)
        {
            int oldLen;
            int newLen = 0;


            sSql = sSql.ToLower().Trim();

            oldLen = sSql.Length;
            sSql = sSql.Replace("exec", "");
            sSql = sSql.Replace("delete", "");

            sSql = sSql.Replace("master", "");
            sSql = sSql.Replace("truncate", "");
            sSql = sSql.Replace("declare", "");
            sSql = sSql.Replace("create", "");
            // "xp_" becomes "no" rather than an empty string, which still shortens the text by one
            // character, so the length test still catches it.
            sSql = sSql.Replace("xp_", "no");
            sSql = sSql.Replace("select", "");


            sSql = sSql.Replace("-", "");
            newLen = sSql.Length;

            if (oldLen == newLen)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// A new user type starts again from page 1, because the old page number may be past the
        /// end of the new result.
        /// </summary>
        protected void ddlUserType_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindGrid(1);
        }

        /// <summary>
        /// Each visible grid row is saved through saveRow, one database read and one write per row,
        /// and then the current page is bound again.
        /// </summary>
        protected void save_Click(object sender, EventArgs e)
        {
            int pkid;
            int state;
            int userGroupId;

            // Row i of the stored table supplies the pkid for grid row i, so the grid must not be
            // rebound or re-sorted between BindGrid and this handler.
            DataTable dt = ((DataSet)this.ViewState["userGrid"]).Tables[0];
            for (int i = 0; i < userGrid.Rows.Count; i++)
            {
                GridViewRow gr = userGrid.Rows[i];
                pkid = Convert.ToInt32(dt.Rows[i]["pkid"]);
                // logState and userGroup are the per-row dropdowns, and their selected values must
                // be integer strings for Convert.ToInt32.
                state = Convert.ToInt32(((DropDownList)gr.FindControl("logState")).SelectedItem.Value);
                userGroupId = Convert.ToInt32(((DropDownList)gr.FindControl("userGroup")).SelectedItem.Value);
                this.saveRow(pkid, state, userGroupId);
            }
            this.BindGrid(currentPageIndex);

            alert("保存成功");
        }

        /// <summary>
        /// Loads the full user row by key, changes only examine and usersGroupId, and writes the
        /// whole row back through ModifyData.users; a pkId with no row would fail at Rows[0].
        /// </summary>
        private void saveRow(int pkId, int check, int groupid)
        {
            GetData objGetData = new GetData();

            ds = objGetData.UsersByPkId(pkId);

            DataRow dr = ds.Tables["table"].Rows[0];

            ModifyData objModifyData = new ModifyData();


            dr["examine"] = check;
            dr["usersGroupId"] = groupid;

            objModifyData.users(dr);

            // One operation-log entry is written for each saved row, so a page of 15 rows adds 15
            // entries.
            this.SetOperationLog("普通用户管理：保存列表内容", "操作成功", "保存内容：是否允许登录，用户分组", 0);
        }



        /// <summary>
        /// The admin count and the edit permission are fetched on every row event, including header
        /// and footer rows, before the row type is checked.
        /// </summary>
        protected void userGrid_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            GetData objGetData = new GetData();
            // Counts users at level 4 and is used below so that the last such user cannot be
            // deleted from this grid.
            int adminCount = objGetData.GetAdminCount(4);

            bool canedit = calderoFunctionControle.IsEditUser();


            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView rdtv = (DataRowView)e.Row.DataItem;

                ((DropDownList)e.Row.FindControl("userGroup")).SelectedValue = rdtv["usersGroupId"].ToString();
                ((LinkButton)e.Row.FindControl("LinkButton2")).Enabled = canedit;
                if (canedit)
                {
                    // When editing is allowed, the delete button gets a confirmation prompt that
                    // shows the user's full name.
                    this.confirm(((LinkButton)e.Row.FindControl("LinkButton2")), "你确定要删除（" + rdtv["fullname"] + "）吗？【删除后不可恢复！如只是想限制用户登录，可设置为不允许登录】");
                }
                else
                {
                    ((LinkButton)e.Row.FindControl("LinkButton2")).ToolTip = "当前受基础服务平台控制或序列号限制不可删除用户";
                }

                // Any admin level other than 4 hides edit, assign and the confirmable delete, and
                // shows del1 instead; level 1 also loses save and the two FancyBox panels, which
                // are page-wide controls set again on each row.
                if (this.IsAdmin != 4)
                {
                    if (this.IsAdmin == 1)
                    {
                        save.Enabled = false;
                        FancyBox_imp.Visible = false;
                        FancyBox_reg.Visible = false;
                    }
                    ((LinkButton)e.Row.FindControl("edit")).Visible = false;
                    ((LinkButton)e.Row.FindControl("assign")).Visible = false;
                    ((LinkButton)e.Row.FindControl("LinkButton2")).Visible = false;
                    ((LinkButton)e.Row.FindControl("del1")).Visible = true;
                }

                // The manageAll label shows only for rows whose manageAll value is 4 or more.
                if (Convert.ToInt32(rdtv["manageAll"].ToString()) < 4)
                {
                    ((Label)e.Row.FindControl("manageAll")).Visible = false;
                }
                else
                {
                    ((Label)e.Row.FindControl("manageAll")).Visible = true;
                }

                // Assign is hidden for rows at manageAll 0 or 4, so it remains only for the levels
                // in between.
                if (Convert.ToInt32(rdtv["manageAll"].ToString()) == 4 || Convert.ToInt32(rdtv["manageAll"].ToString()) == 0)
                {
                    ((LinkButton)e.Row.FindControl("assign")).Visible = false;
                }

                // With at most one level-4 user in total, that user's row shows del1 instead of
                // the delete button.
                if (adminCount <= 1)
                {
                    if (Convert.ToInt32(rdtv["manageAll"].ToString()) == 4)
                    {
                        ((LinkButton)e.Row.FindControl("LinkButton2")).Visible = false;
                        ((LinkButton)e.Row.FindControl("del1")).Visible = true;
                        ((LinkButton)e.Row.FindControl("LinkButton2")).ToolTip = "该用户为最后一个超管用户，不能删除！";
                    }

                }

            }
        }



        protected void userGrid_RowCommand(object source, GridViewCommandEventArgs e)
        {
            // CommandArgument is parsed as the user's pkid before the command name is checked, so
            // every command on this grid must carry a numeric argument.
            int pkid = Convert.ToInt32(e.CommandArgument.ToString());

            switch (e.CommandName)
            {
                case "delRow":
                    {
                        try
                        {
                            string error = "";
                            DeleteData objDeleteData = new DeleteData();
                            objDeleteData.users(pkid, ref error);
                            // DeleteData.users reports the result through the ref string:
                            // "success" means deleted, and any other value names the related data
                            // that blocked the delete.
                            if (error == "success")
                            {
                                this.SetOperationLog("用户管理：删除用户", "操作成功", "删除用户成功", 0);
                                // After a delete the grid goes back to page 1, because the current
                                // page may now be empty.
                                this.BindGrid(1);
                            }
                            else
                            {
                                // Known values get their own message; any unknown value falls
                                // through to the generic message.
                                switch (error)
                                {
                                    case "news":
                                        this.alert("有新闻数据与该用户关联，不能删除！");
                                        break;
                                    case "messageboard":
                                        this.alert("有留言本数据与该用户关联，不能删除！");
                                        break;
                                    case "link":
                                        this.alert("有文字链接数据与该用户关联，不能删除！");
                                        break;
                                    case "linkgroup":
                                        this.alert("有文字链接组数据与该用户关联，不能删除！");
                                        break;
                                    case "linkgang":
                                        this.alert("有列表链接数据与该用户关联，不能删除！");
                                        break;
                                    case "ad":
                                        this.alert("有广告数据与该用户关联，不能删除！");
                                        break;
                                    case "people":
                                        this.alert("有人事物介绍数据与该用户关联，不能删除！");
                                        break;
                                    case "board":
                                        this.alert("有站点公告数据与该用户关联，不能删除！");
                                        break;
                                    case "popwindow":
                                        this.alert("有弹出窗口数据与该用户关联，不能删除！");
                                        break;
                                    case "bigclass":
                                        this.alert("该用户有创建栏目数据关联，不能删除！");
                                        break;
                                    default:
                                        this.alert("当前用户下还有其他数据与该用户关联，不能删除！");
                                        break;
                                }
                                // The failure log records the raw error value inside the message
                                // text.
                                this.SetOperationLog("用户管理：删除用户", "操作失败", "删除用户失败：  [此项数据已与" + error + "表相关联不能删除]", 0);
                            }
                        }
                        catch
                        {
                            // An exception skips both logging and rebinding and only shows a
                            // general failure alert.
                            this.alert("删除动作执行异常，删除失败！");
                        }
                        break;
                    }
            }
        }

        protected int currentPageIndex
        {
            get
            {
                try
                {
                    // A missing or non-numeric currentPageIndex falls back to page 1.
                    return Convert.ToInt32(Request.QueryString["currentPageIndex"].ToString());
                }
                catch
                {
                    return 1;
                }
            }
        }
        /// <summary>
        /// SearchStr is already URL-encoded here, so the pager links carry the search term forward
        /// unchanged.
        /// </summary>
        private string currentUrl
        {
            get
            {
                return PathPrefix + "Alsaren/manageUsers.aspx?searchStr=" + this.SearchStr;
            }
        }

        //保存查询条件
        private string SearchStr
        {
            get
            {
                try
                {
                    // A missing searchStr makes Trim throw NullReferenceException, which is caught
                    // and gives an empty string, so there is no search filter.
                    return HttpUtility.UrlEncode(Request.QueryString["searchStr"].Trim());

                }
                catch
                {

                    return "";
                }

            }
        }

        /// <summary>
        /// Loads every user, and for each password shorter than 32 characters records a strength
        /// level and replaces the password with its MD5 hex string; rows that already have 32 or
        /// more characters are left alone, so running this again does not hash them a second time.
        /// </summary>
        protected void btnPwdLv_Click(object sender, EventArgs e)
        {
            GetData objGetData = new GetData();
            ds = objGetData.Users();
            DataView dv = new DataView();
            dv.Table = ds.Tables["table"];
            foreach (DataRowView drv in dv)
            {
                if (drv.Row["password"].ToString().Length < 32)
                {
                    switch (PasswordStrength(drv.Row["password"].ToString()))
                    {
                        case Strength.Invalid:
                            // The numbers written to pwdlevel are the same as the Strength enum
                            // values.
                            drv.Row["pwdlevel"] = 0;
                            break;
                        case Strength.Weak:
                            drv.Row["pwdlevel"] = 1;
                            break;
                        case Strength.Normal:
                            drv.Row["pwdlevel"] = 2;
                            break;
                        case Strength.Strong:
                            drv.Row["pwdlevel"] = 3;
                            break;
                    }
                    // The level is computed before this line, because once hashed the plain text
                    // can no longer be measured.
                    drv.Row["password"] = FormsAuthentication.HashPasswordForStoringInConfigFile(drv.Row["password"].ToString(), "MD5");
                }

            }
            // Only changed rows are sent to updateDtb, matched on pkid; AcceptChanges then clears
            // the changed state of the local table.
            if (dv.Table.GetChanges() != null)
            {
                ModifyData.updateDtb(dv.Table.GetChanges(), "users", "pkid");
                dv.Table.AcceptChanges();
            }
            this.SetOperationLog("普通用户管理：密码等级计算", "操作成功", "密码等级计算", 0);
            this.BindGrid(currentPageIndex);
        }

        /// <summary>
        /// 校验密码强度
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        private Strength PasswordStrength(string password)
        {
            // An empty password is Invalid. Otherwise characters are counted as digits, ASCII
            // letters or anything else, and the checks below run in order, each returning early.
            if (password == "")
            {
                return Strength.Invalid;
            }

            int Num = 0;
            int EnglishLetter = 0;
            int Other = 0;
            foreach (char c in password)
            {
                if (c >= '0' && c <= '9')
                {
                    Num++;
                }
                else if (c >= 'a' && c <= 'z')
                {
                    EnglishLetter++;
                }
                else if (c >= 'A' && c <= 'Z')
                {
                    EnglishLetter++;
                }
                else
                {
                    Other++;
                }



            }




            // Any password made of only one kind of character is Weak, whatever its length; for
            // example "abcdefghijkl" is Weak.
            if ((EnglishLetter == 0) && (Other == 0))
            {
                return Strength.Weak;     //全数字
            }

            if (Num == 0 && EnglishLetter == 0)
            {
                return Strength.Weak;     //全其他
            }

            if (Num == 0 && Other == 0)
            {
                return Strength.Weak;    //全字母
            }

            // Mixed passwords of 6 characters or fewer are Weak; for example "ab12" has two kinds
            // but only 4 characters.
            if (password.Length <= 6)
            {
                return Strength.Weak;
            }


            // Passwords longer than 6 that use exactly two kinds of character are Normal; for
            // example "abcd1234" is Normal.
            if (EnglishLetter == 0)
            {
                return Strength.Normal;
            }

            if (Other == 0)
            {
                return Strength.Normal;
            }

            if (Num == 0)
            {
                return Strength.Normal;
            }
            // With all three kinds present, the length decides: "abc123!x" (8 characters) is
            // Normal and "abc123!xyz9Q" (12 characters) is Strong.
            if (password.Length <= 10)
            {
                return Strength.Normal;
            }
            else
            {
                return Strength.Strong;
            }
        }
        /// <summary>
        /// The numeric values are written directly into the pwdlevel column by btnPwdLv_Click.
        /// </summary>
        private enum Strength
        {
            Invalid = 0,

            Weak = 1,

            Normal = 2,

            Strong = 3
        }
        
    }
}
