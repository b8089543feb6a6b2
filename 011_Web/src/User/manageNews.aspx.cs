/*
 * Lists the news records of one category for a back-office user and lets them edit inline fields,
 * move, delete, search, sort and open the add or edit forms. Page_Load checks authorization and,
 * on the first request, needs a nonzero bigClassId or redirects away. bindData builds a query from
 * the category, the user scope and the search filter, and hands it to the pageNavi control, whose
 * dtRecords table then holds the listed rows. RowDataBound decorates each row from its data and
 * the menu permissions. Btn_Click reads the checked grid rows, writes their values into dtRecords
 * rows at the same index, saves each row, then rebinds, logs and calls CreateIndex.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Common;
using DataAccess;

namespace Web.User
{
    public class manageNews : UserPageBase
    {
        /// <summary>
        /// Starts false and is refilled through ref by authorizationUser on every request, so
        /// button handlers on postback see the current value; init passes it to
        /// InitButtonCanManage.
        /// </summary>
        private bool canManage = false;

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected Label lbpageNav;
        protected ScriptManager ScriptManager1;
        protected Button btnSave;
        protected Button btnAdd;
        protected Button btnMove;
        protected Button btnDel;
        protected Button btnMoveSave;
        protected HiddenField MoveTargetBigClassID;
        protected HiddenField MoveTargetMenuID;
        protected Label Tips;
        protected DropDownList ddlSearchType;
        protected TextBox tbSearch;
        protected Button btnSerach;
        protected HiddenField hfidstr;
        protected HiddenField hftitlestr;
        protected GridView GridView1;
        protected Web.Module.pageNavi pageNavi;

        protected void Page_Load(object sender, EventArgs e)
        {

            // Recorded on every load; RowCommand replaces it with the UrlSetCurrentPageIndex
            // result just before redirecting to the edit form.
            ret = Request.Url.ToString();

            // Runs before the IsPostBack check, so authorization and rubbish-file cleanup happen
            // on postbacks too.
            authorizationUser(menuId, ref canManage);
            DelRubbishFile.delRubbishFiles();

            // Binding happens only on the first request; postbacks rely on the grid's view state
            // and pageNavi.dtRecords, so every handler that changes data calls bindData itself
            // afterwards.
            if (!IsPostBack)
            {
                if (bigClassId != 0)
                {
                    init();
                    bindData(currentPageIndex);
                }
                else
                {
                    // Without a category id no query can be built, so the user is sent to
                    // manageInfos.aspx instead.
                    Response.Redirect("manageInfos.aspx");
                }
            }
        }

        protected void init()
        {
            lbpageNav.Text = GetPageNav(menuId);
            IC.InitButton(btnAdd, btnDel, btnMove,MenuPurviewData);
            InitButtonCanManage(btnAdd, btnDel, btnSave, btnMove, btnSerach, canManage);
            int tempId = MenuPurviewData.TemplateID;
            // Only template ID 25 makes Tips visible; every other ID leaves the label as the
            // markup declares it.
            switch (tempId)
            {
                case 25:
                    Tips.Visible = true;
                    break;
            }
        }

        private void bindData(int currentPage)
        {
            string query;
            GetData getdataList = new GetData();
            string strSearch = GetSearchStr();

            // When ManageAll is 1 the query gets 0 in place of UserId; otherwise the current
            // UserId is passed to NewsByBigClassId1.
            if (ManageAll == 1)
                query = getdataList.NewsByBigClassId1(GradeId, backGateId, bigClassId, 0, strSearch);
            else
                query = getdataList.NewsByBigClassId1(GradeId, backGateId, bigClassId, UserId, strSearch);

            // pageNavi runs the query and fills its dtRecords table, which Sorting and Btn_Click
            // read later.
            pageNavi.query = query;
            pageNavi.currentPage = currentPage;
            pageNavi.bind();
        }

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView v = (DataRowView)e.Row.DataItem;
                DropDownList isTopDdl = (DropDownList)e.Row.FindControl("isTop");
                DropDownList passedDdl = (DropDownList)e.Row.FindControl("pass");
                DropDownList gradeDdl = (DropDownList)e.Row.FindControl("grade");
                DropDownList gateDdl = (DropDownList)e.Row.FindControl("gate");

                IC.InitDropDownList(isTopDdl, passedDdl, gradeDdl, gateDdl, MenuPurviewData);

                DropDownList isRecommandDdl = (DropDownList)e.Row.FindControl("isRecommand");

                // The isRecommand column must hold a numeric string, or Convert.ToInt16 throws and
                // the row cannot bind.
                IC.InitStateDropDownList(isRecommandDdl, Convert.ToInt16(v["isRecommand"].ToString()), 2, MenuPurviewData);

                //权限控制编辑和删除
                if (MenuPurviewData.CanEdit)
                {
                    // The "edit" link shows when the user can edit, or when the record is
                    // unaudited (passed is "0") and the user can audit; in every other case the
                    // separate "edit1" control is shown instead.
                    LinkButton editBtn = (LinkButton)e.Row.FindControl("edit");

                    editBtn.Visible = true;
                }
                else if ((v["passed"].ToString() == "0") && MenuPurviewData.CanAudit)
                {
                    LinkButton editBtn = (LinkButton)e.Row.FindControl("edit");

                    editBtn.Visible = true;
                }
                else
                {
                    LinkButton editBtn = (LinkButton)e.Row.FindControl("edit1");
                    editBtn.Visible = true;
                }
                // The V, L and D labels are flags: validDays "0", useListTitle "1" and
                // isDuplicated "1" each switch on their own label independently.
                if (v["validDays"].ToString() == "0")
                {
                    Label daysLabel = (Label)e.Row.FindControl("V");
                    daysLabel.Visible = true;
                }
                if (v["useListTitle"].ToString() == "1")
                {
                    Label listTitleLabel = (Label)e.Row.FindControl("L");
                    listTitleLabel.Visible = true;
                }
                if (v["isDuplicated"].ToString() == "1")
                {
                    Label isDuplicatedLabel = (Label)e.Row.FindControl("D");
                    isDuplicatedLabel.Visible = true;
                    LinkButton editBtn = (LinkButton)e.Row.FindControl("edit");
                    // A copied record keeps its edit link but asks for confirmation first, warning
                    // that edits to the source will overwrite this copy.
                    confirm(editBtn, "本信息为抄送信息，源信息修改时会自动更新本信息！您是否继续编辑？");
                }

                // The push mark shows only when at least one push flag in Config is 1, the row's
                // pass dropdown (after IC.InitDropDownList) has value "1", and IsAdmin is 4; every
                // other combination hides it.
                Label lbpushmark = (Label)e.Row.FindControl("lbpushmark");
                if (Common.Config.IsPushwk == 1 || Common.Config.IsPushwx == 1)
                {
                    if (passedDdl.SelectedValue == "1")
                    {
                        if (IsAdmin == 4)
                        {
                            lbpushmark.Visible = true;
                        }
                        else
                        {
                            lbpushmark.Visible = false;
                        }
                    }
                    else
                    {
                        lbpushmark.Visible = false;
                    }
                }
                else
                {
                    lbpushmark.Visible = false;
                }

            }
        }

        /// <summary>
        /// Only the "edit" command is handled. For example, with bigClassId 5, menuId 12, code
        /// "news" and CommandArgument "42", the redirect goes to
        /// addNews.aspx?bigClassId=5&amp;menuId=12&amp;code=news&amp;pkId=42.
        /// </summary>
        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "edit":
                    edit = true;
                    ret = UrlSetCurrentPageIndex(pageNavi.currentPage);

                    int pkId = Convert.ToInt32(e.CommandArgument.ToString());
                    string link = GetLink() + "&pkId=" + pkId;
                    Response.Redirect(link);
                    break;
            }
        }

        /// <summary>
        /// One ViewState key holds the direction for all columns, so each sort click flips it:
        /// null, empty or "desc" becomes "asc", and "asc" becomes "desc", whichever column was
        /// clicked.
        /// </summary>
        protected void GridView1_Sorting(object sender, GridViewSortEventArgs e)
        {
            DataView dv = pageNavi.dtRecords.DefaultView;

            if (this.ViewState["sortDirection"] == null
                || this.ViewState["sortDirection"].ToString() == ""
                || this.ViewState["sortDirection"].ToString() == "desc")
            {
                this.ViewState["sortDirection"] = "asc";
            }
            else
            {
                this.ViewState["sortDirection"] = "desc";
            }
            dv.Sort = e.SortExpression + " " + this.ViewState["sortDirection"].ToString();
            GridView1.DataSource = dv;
            GridView1.DataBind();
            // dtRecords is replaced by the sorted copy so that grid row i and dtRecords row i stay
            // the same record, which the save and move loops in Btn_Click depend on.
            pageNavi.dtRecords = dv.ToTable();
        }

        protected void Btn_Click(object sender, EventArgs e)
        {
            // Shared handler for all buttons, dispatched on the sender's ID. Leading and trailing
            // commas are stripped, so ",3,7," becomes "3,7"; titles is used only in the log text.
            string ids = hfidstr.Value.Trim(new char[] { ',' });
            string titles = hftitlestr.Value;
            DataTable dt = pageNavi.dtRecords;
            int result = 0;
            int thisid;
            int isPass;

            switch (((Control)sender).ID)
            {
                case "btnAdd":
                    edit = false;
                    string link = GetLink();
                    Response.Redirect(link);
                    break;
                case "btnSave":
                    // Save requires a nonempty id list even though the loop below picks rows by
                    // their checkboxes.
                    if (ids == string.Empty)
                    {
                        return;
                    }

                    // Grid row i is matched to dtRecords row i by position, not by pkId, so both
                    // must be in the same order.
                    for (int i = 0; i < GridView1.Rows.Count; i++)
                    {
                        if (((CheckBox)GridView1.Rows[i].FindControl("cbthis")).Checked == true)
                        {
                            GridViewRow gr = GridView1.Rows[i];
                            thisid = Convert.ToInt32(dt.Rows[i]["pkId"].ToString());

                            isPass = Convert.ToInt32(((DropDownList)gr.FindControl("pass")).SelectedItem.Value);
                            // The audit state changes only for users who can audit, and
                            // AuditUserID is stamped only when the chosen value differs from the
                            // stored one; passed "0" with the dropdown at 1 sets passed to 1 and
                            // AuditUserID to UserId.
                            if (MenuPurviewData.CanAudit == true)
                            {
                                if (isPass.ToString() != dt.Rows[i]["passed"].ToString())
                                {
                                    dt.Rows[i]["passed"] = isPass;
                                    dt.Rows[i]["AuditUserID"] = UserId;
                                }
                            }

                            dt.Rows[i]["gradeId"] = Convert.ToInt32(((DropDownList)gr.FindControl("grade")).SelectedItem.Value);
                            dt.Rows[i]["isTop"] = Convert.ToInt32(((DropDownList)gr.FindControl("isTop")).SelectedItem.Value);
                            dt.Rows[i]["gate"] = Convert.ToInt32(((DropDownList)gr.FindControl("gate")).SelectedItem.Value);
                            int priority;
                            // Priority text that is not an integer leaves the stored priority
                            // unchanged rather than failing the row.
                            if (int.TryParse(((TextBox)gr.FindControl("Priority")).Text, out priority))
                                dt.Rows[i]["priority"] = priority;
                            dt.Rows[i]["isRecommand"] = Convert.ToInt32(((DropDownList)gr.FindControl("isRecommand")).SelectedItem.Value);

                            // result counts only rows that updateRow reports as saved; rebinding,
                            // logging and CreateIndex happen only if at least one save succeeded.
                            if (ModifyData.updateRow(dt.Rows[i], "news", "pkId"))
                                result++;
                        }
                    }
                    if (result > 0)
                    {
                        bindData(pageNavi.currentPage);
                        SetOperationLog("新闻管理：保存新闻", "操作成功", "保存新闻：" + titles, 1);
                        //生成静态文件
                        CreateIndex(bigClassId.ToString());
                    }
                    break;
                case "btnMoveSave":
                    int bigClassID = 0;
                    int menuID = 0;
                    bool blBigClassID = int.TryParse(MoveTargetBigClassID.Value.Trim(), out bigClassID);
                    bool blMenuID = int.TryParse(MoveTargetMenuID.Value.Trim(), out menuID);
                    // Both hidden target fields must parse as integers, otherwise the user is
                    // alerted and nothing moves; move does not check the id list the way save and
                    // delete do.
                    if (!blBigClassID || !blMenuID)
                    {
                        alert("对不起,您没有选择正确的目标栏目");
                        return;
                    }

                    for (int i = 0; i < GridView1.Rows.Count; i++)
                    {
                        if (((CheckBox)GridView1.Rows[i].FindControl("cbthis")).Checked == true)
                        {
                            dt.Rows[i]["bigClassId"] = bigClassID;
                            dt.Rows[i]["menuId"] = menuID;
                            // Moved rows get the target category and menu and isStatic "0";
                            // afterwards CreateIndex runs for both the source and the target
                            // category.
                            dt.Rows[i]["isStatic"] = "0";
                            if (ModifyData.updateRow(dt.Rows[i], "news", "pkId"))
                                result++;
                        }
                    }
                    if (result > 0)
                    {
                        //生成静态文件
                        CreateIndex(bigClassId.ToString());
                        CreateIndex(bigClassID.ToString());
                        bindData(pageNavi.currentPage);
                        SetOperationLog("新闻管理：移动操作", "操作成功", "移动新闻：" + titles, 1);
                    }
                    break;
                case "btnDel":
                    if (ids == string.Empty)
                    {
                        return;
                    }
                    // Each id must be numeric, or Convert.ToInt32 throws; ids not found in the
                    // current dtRecords are skipped. With "3,7" where only 3 is listed, only
                    // record 3 is deleted and result is 1.
                    string[] idstr = ids.Split(new char[] { ',' });
                    foreach (string i in idstr)
                    {
                        int delId = Convert.ToInt32(i);
                        if (!ContainsPkId(dt, delId))
                        {
                            continue;
                        }
                        delRow(delId);
                        result++;
                    }
                    if (result > 0)
                    {
                        bindData(pageNavi.currentPage);
                        SetOperationLog("新闻管理：删除新闻", "操作成功", "删除新闻：" + titles, 1);
                        CreateIndex(bigClassId.ToString());
                    }
                    break;
                case "btnSerach":
                    // A new search always restarts at page 1.
                    bindData(1);
                    break;
            }
        }
        /// <summary>
        /// Compares pkId as strings against every row; a null table yields false.
        /// </summary>
        private static bool ContainsPkId(DataTable dt, int pkId)
        {
            if (dt == null)
            {
                return false;
            }
            string key = pkId.ToString();
            foreach (DataRow row in dt.Rows)
            {
                if (row["pkId"].ToString() == key)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the record first because file cleanup needs its content before DeleteData.News
        /// removes it; Rows[0] throws if NewsByPkId returns no row.
        /// </summary>
        private void delRow(int pkId)
        {
            //取得查询的数据
            GetData getdataList = new GetData();
            DataSet ds = new DataSet();

            #region 删除该信息文件
            ds = getdataList.NewsByPkId(pkId, GradeId, backGateId);
            DataRow dr = ds.Tables["table"].Rows[0];
            //判断是否为抄送的信息,如果不是抄送的就删掉文件
            if (dr["isDuplicated"].ToString() != "1")
            {
                string content =dr["content"].ToString();

                DelRubbishFile.delRubbishFiles(content);
            }
            #endregion

            //删除该信息
            DeleteData deletedatalist = new DeleteData();

            deletedatalist.News(pkId);
        }

        /// <summary>
        /// Returns either an empty string or a fragment starting with " and " that bindData appends
        /// to the list query.
        /// </summary>
        private string GetSearchStr()
        {
            string strTemp = ddlSearchType.SelectedValue;
            string strKey = tbSearch.Text.Trim();
            int iTemp; string strSql;
            if (strKey.Trim().Length == 0)
            {
                strSql = "";
            }
            else
            {
                // The keyword is URL-decoded, HTML-encoded and passed through both DataSecurity
                // filters; if that leaves nothing, no filter is applied at all.
                strKey = HttpUtility.UrlDecode(strKey);
                strKey = HttpUtility.HtmlEncode(strKey);
                strKey = DataSecurity.FilterBadChar(strKey);
                strKey = DataSecurity.FilterSqlKeyword(strKey);

                if (strKey == "")
                {
                    return "";
                }
                // Single quotes are doubled for the LIKE-based cases only; pkId and username build
                // their value from a parsed integer or a looked-up id.
                string likeKey = strKey.Replace("'", "''");
                switch (strTemp)
                {
                    case "pkId":
                        if (int.TryParse(strKey, out iTemp))
                        {
                            strSql = " and pkId = " + iTemp;
                        }
                        else
                        {
                            alert("请输入正确的数值！");
                            // A non-numeric pkId search shows an alert and still filters on pkId
                            // =0.
                            strSql = " and pkId =0";
                        }
                        break;
                    case "username":
                        GetData getdata = new GetData();
                        // The username search takes the pkId of the first user UsersByName
                        // returns, or -1 when none matches. A match with pkId 15 gives " and
                        // usersId = 15".
                        DataSet ds1 = getdata.UsersByName(strKey);
                        if (ds1.Tables[0].Rows.Count > 0)
                        {
                            strKey = ds1.Tables[0].Rows[0]["pkId"].ToString();
                        }
                        else
                        {
                            strKey = "-1";
                        }
                        strSql = " and usersId = " + strKey;
                        break;
                    case "fullname":
                        strSql = " and fullName like '%" + likeKey + "%'";
                        break;
                    case "intacttitle":
                        strSql = " and intactTitle like '%" + likeKey + "%'";
                        break;
                    case "content":
                        strSql = " and pkid in( select newsid from newscontent where content like '%" + likeKey + "%'  )";

                        break;
                    case "copyfrom":
                        strSql = " and copyfrom like '%" + likeKey + "%'";
                        break;
                    // An unknown search type adds no filter.
                    default:
                        strSql = "";
                        break;
                }
            }
            return strSql;
        }

        /// <summary>
        /// Builds the add or edit form URL from the current category's code, lowercased; the
        /// category row must exist, or Rows[0] throws.
        /// </summary>
        private string GetLink()
        {
            string link = string.Empty;

            GetData getdataList = new GetData();
            DataSet ds = new DataSet();

            ds = getdataList.BigClassByPkId(bigClassId);
            string bigClassCode = ds.Tables["table"].Rows[0]["code"].ToString().ToLower();

            switch (bigClassCode)
            {
                // These picture and media codes open addpicnews.aspx and every other code opens
                // addNews.aspx; both URLs carry bigClassId, menuId and code, and RowCommand
                // appends pkId.
                case "picnews":
                case "picnews1":
                case "picnews2":
                case "medianews":
                case "scrollpicnews":
                case "scrollflashnews1":
                case "scrollflashnews2":
                case "scrollflashnews":
                case "gamepiclist":
                    link = "addpicnews.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&code=" + bigClassCode;
                    break;
                default:
                    link = "addNews.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&code=" + bigClassCode;
                    break;
            }

            return link;
        }

        /// <summary>
        /// Read-only pass-through of the same MenuPurviewData.TemplateID value that init switches
        /// on.
        /// </summary>
        protected int TemplateID
        {
            get
            {
                return MenuPurviewData.TemplateID;
            }
        }
    }
}
