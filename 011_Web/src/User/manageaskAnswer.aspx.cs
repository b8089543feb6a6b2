/*
 * Manages ask-and-answer message-board entries in a paged, filterable grid. Checked rows can be
 * saved with new audit and display settings, deleted, or moved to another class and menu, and the
 * filtered list can be exported as a tab-separated file for Excel. bindData joins the filters from
 * GetSearchStr with an author restriction for users who do not manage all entries, and hands the
 * query to pageNavi. Save and move write the chosen values into the matching rows of
 * pageNavi.dtRecords and push each row through ModifyData.updateRow, so grid row i must match
 * table row i. An "authority" query value equal to a hash of the class id puts the grid into a
 * mode where only deleting stays enabled.
 */
using System;
using System.Data;
using System.Configuration;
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
    /// manageaskAnswer.aspx 的摘要说明。
    /// </summary>
    public class manageaskAnswer : UserPageBase
    {
        protected string[] pageUrl;    //页面参数，一项为以该项为参数的页面目录，如'default.aspx';一项为参数名 一项为参数值
        bool canManage = false;     //权限检查
        /// <summary>
        /// Backing field for IsForward. It stays false unless init reads a parseable "IsForward"
        /// app setting.
        /// </summary>
        bool _IsForward = false;    //是否可以转发

        #region Start Page 控件声明
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lbpageNav;//页面头部导航
        protected System.Web.UI.WebControls.Button btnSave;//保存按扭
        protected System.Web.UI.WebControls.Button btnAdd;//增加按扭
        protected System.Web.UI.WebControls.Button btnMove;//移动按扭
        protected System.Web.UI.WebControls.Button btnDel;//删除按扭
        /// <summary>
        /// Both move-target hidden fields hold text that btnMoveSave parses as integers before any
        /// row is changed.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField MoveTargetBigClassID;//移动目标栏目的BigClassId
        protected System.Web.UI.WebControls.HiddenField MoveTargetMenuID;//移动目标栏目的MenuId

        protected System.Web.UI.WebControls.Button btnMoveSave;
        protected System.Web.UI.WebControls.Label lbTip;//返回保存成功条数
        protected System.Web.UI.WebControls.TextBox txtID;
        protected System.Web.UI.WebControls.DropDownList DDLpass;
        protected System.Web.UI.WebControls.DropDownList DDLrepass;
        protected System.Web.UI.WebControls.TextBox txtBegintime;
        protected System.Web.UI.WebControls.TextBox txtEndtime;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Button btnExport;
        protected System.Web.UI.WebControls.HiddenField hfidstr;
        protected System.Web.UI.WebControls.HiddenField hftitlestr;
        protected System.Web.UI.WebControls.GridView GridView1;//留言本内容数据列表
        protected Web.Module.pageNavi pageNavi;//自定义分页导航条,用来分页
        protected System.Web.UI.WebControls.Label showPage;//显示标签
        #endregion End Page 控件声明

        protected void Page_Load(object sender, System.EventArgs e)
        {
            ret = Request.Url.ToString();
            // The permission check runs only for a non-zero menuId when no accountName is in the
            // query string. With accountName present, canManage keeps its false default.
            if (menuId != 0 && AccountName == "")
            {
                this.authorizationUser(menuId, ref canManage);   //权限判断
            }
            Common.DelRubbishFile.delRubbishFiles();
            if (!this.IsPostBack)
            {
                if (bigClassId != 0)
                {
                    this.init();
                    this.bindData(currentPageIndex);    //分页绑定数据
                    // Stores the userId query value, or 0 when it is missing or not numeric, each
                    // time the list is first shown.
                    Session["AccountId"] = AccountID;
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
            IC.InitButton(btnAdd, btnDel, btnMove, base.MenuPurviewData);
            this.InitButtonCanManage(btnAdd, btnDel, btnSave, btnMove, null, canManage);
            //判断是否可以转发
            try
            {
                // A missing key throws on ToString, and a value that is not a bool throws in
                // bool.Parse. Both are caught, and IsForward keeps its earlier value.
                this.IsForward = bool.Parse(System.Configuration.ConfigurationSettings.AppSettings["IsForward"].ToString());
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="currentPage">当前页数</param>
        private void bindData(int currentPage)
        {
            string query;
            GetData dataSource = new GetData();
            if (ManageAll == 1)
            {
                string searchStr = this.GetSearchStr();
                query =
                     dataSource.MessageBoardByBigClassId1(
                    GradeId, backGateId, bigClassId, searchStr);
            }
            else
            {
                // Users who do not manage all entries see only rows whose author equals their
                // UserName. A null name counts as empty, and single quotes are doubled, so O'Neil
                // becomes O''Neil.
                string searchStr = this.GetSearchStr() + " and author='" + (UserName ?? "").Replace("'", "''") + "'";
                query =
                     dataSource.MessageBoardByBigClassId1(
                    GradeId,
                    backGateId,
                    bigClassId, searchStr);
            }

            // The query must be set, along with the page, before bind runs it.
            pageNavi.query = query;
            pageNavi.currentPage = currentPage;
            pageNavi.bind();
        }

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            string editParam = "";
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView drv = (DataRowView)e.Row.DataItem;

                DropDownList pass = (DropDownList)e.Row.FindControl("pass");
                DropDownList isTop = (DropDownList)e.Row.FindControl("isTop");
                HyperLink edit = (HyperLink)e.Row.FindControl("edit");
                LinkButton forward = (LinkButton)e.Row.FindControl("forward");
                DropDownList passAnswer = (DropDownList)e.Row.FindControl("repass");
                DropDownList gate = (DropDownList)e.Row.FindControl("gate");
                DropDownList gradeDrop = (DropDownList)e.Row.FindControl("gradeDrop");

                IC.InitDropDownList(isTop, pass, gradeDrop, gate, MenuPurviewData);
                // reAudit must hold an integer string, or Convert.ToInt32 throws while the row is
                // being bound.
                IC.InitSetMessageAuditDropDownList(passAnswer, Convert.ToInt32(drv["reAudit"].ToString()), MenuPurviewData);

                //修改权限，加入状态检查
                if (MenuPurviewData.CanEdit)
                {
                    ((HyperLink)e.Row.FindControl("edit")).Visible = true;
                }
                else if (drv["checked"].ToString() == "0" && MenuPurviewData.CanAudit)
                {
                    ((HyperLink)e.Row.FindControl("edit")).Visible = true;
                }
                else
                {
                    ((LinkButton)e.Row.FindControl("edit1")).Visible = true;
                }
                // The edit link always carries IsAskAnswer=1, so the edit page opens in
                // ask-and-answer mode.
                editParam =
                    "addMessageBoard.aspx?bigClassId=" + bigClassId +
                    "&menuId=" + menuId
                    + "&pkId=" + drv["pkId"] + "&IsAskAnswer=" + 1;
                // The incoming authority value is always passed on, even when empty. When it
                // matches, the same hash is appended a second time.
                editParam += "&authority=" + Authority;
                // Authority must equal the MD5 hex string of "hasEditRightsOn" followed by
                // bigClassId, for example the hash of "hasEditRightsOn5" for class 5. Then delete
                // stays enabled, while forward and the save, add and move buttons are disabled.
                // The page buttons are set again for every data row.
                if (Authority == FormsAuthentication.HashPasswordForStoringInConfigFile("hasEditRightsOn" + bigClassId, "MD5"))
                {
                    edit.Enabled = true;
                    editParam += "&authority=" + FormsAuthentication.HashPasswordForStoringInConfigFile("hasEditRightsOn" + bigClassId, "MD5");
                    this.btnDel.Enabled = true;
                    forward.Enabled = false;
                    this.btnSave.Enabled = false;
                    this.btnAdd.Enabled = false;
                    this.btnMove.Enabled = false;
                }

                // The URL is set only on a visible edit link. The page-level edit flag is turned
                // on for such a row.
                if (edit.Visible)
                {
                    edit.NavigateUrl = editParam;//页面跳转的参数（包括信息id, 附加操作）
                    this.edit = true;//页面中是否有编辑按扭的开关
                }
            }
        }

        //模板ID
        protected int TemplateID
        {
            get
            {
                // Each read runs a fresh query for the menu's template and takes templateId from
                // the first row. This throws if no row comes back.
                GetData gd = new GetData();
                DataSet myDs = gd.GetTemplateByMenuId(menuId);
                DataRow myRow = myDs.Tables[0].Rows[0];
                return Convert.ToInt32(myRow["templateId"]);
            }
        }

        //是否可以转发
        public bool IsForward
        {
            get
            {
                return _IsForward;
            }
            set
            {
                _IsForward = value;
            }
        }

        //编辑授权参数
        public string Authority
        {
            get
            {
                // A missing "authority" key makes ToString throw, and the catch turns that into an
                // empty string.
                try
                {
                    return Request.QueryString["authority"].ToString();
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }

        //账户名称参数
        public string AccountName
        {
            get
            {
                // Works like Authority: a missing "accountName" gives an empty string, which lets
                // Page_Load run the permission check.
                try
                {
                    return Request.QueryString["accountName"].ToString();
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }

        //账户ID参数
        public int AccountID
        {
            get
            {
                // Gives 0 when "userId" is missing or not a valid integer, because both failures
                // are caught.
                try
                {
                    return Convert.ToInt32(Request.QueryString["userId"].ToString());
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            string sender_name = e.CommandName;
            string relate = "";
            switch (sender_name)
            {
                case "forward":
                    int pkId1 = Convert.ToInt32(e.CommandArgument.ToString());
                    relate = "forwardMessageBoard.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId
                        + "&pkId=" + pkId1;
                    // The session flag is set before the redirect, so the forward page can read it
                    // on its next request.
                    Session["forward"] = true;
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
            DataView myDataView = pageNavi.dtRecords.DefaultView;
            // The direction toggles as in a two-state switch: no value, an empty value or "desc"
            // gives "asc", and anything else gives "desc".
            if (this.ViewState["sortDirection"] == null || this.ViewState["sortDirection"].ToString() == "" || this.ViewState["sortDirection"].ToString() == "desc")
                this.ViewState["sortDirection"] = "asc";
            else
                this.ViewState["sortDirection"] = "desc";

            myDataView.Sort = e.SortExpression + " " + this.ViewState["sortDirection"].ToString();
            GridView1.DataSource = myDataView;
            GridView1.DataBind();
            // The sorted rows replace dtRecords so that later index-based updates match the order
            // shown.
            pageNavi.dtRecords = myDataView.ToTable();
        }

        /// <summary>
        /// 新增、保存、删除操作按钮的相关代码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Btn_Click(object sender, System.EventArgs e)
        {
            string strId = hfidstr.Value.Trim(',');
            string strTitle = hftitlestr.Value;
            string relate = "#";
            int affectNum = 0;

            switch (((Control)sender).ID)
            {
                case "btnAdd":    //新增操作
                    this.edit = false;
                    relate = "addMessageBoard.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&IsAskAnswer=" + 1;
                    Response.Redirect(relate);
                    break;

                case "btnSave":    //保存操作
                    if (strId == string.Empty)
                    {
                        return;
                    }
                    string content = "";
                    affectNum = 0;
                    // The loaded page's table is changed in place. Each checked row is updated
                    // through its pkid key.
                    DataTable dt = pageNavi.dtRecords;

                    //CheckBox选择	保存对记录的修改
                    for (int i = 0; i < GridView1.Rows.Count; i++)
                    {
                        if (((CheckBox)GridView1.Rows[i].FindControl("cbthis")).Checked == true)  //CheckBox选择
                        {

                            GridViewRow row = GridView1.Rows[i];

                            string title = ((HyperLink)row.FindControl("intactTitle")).Text;

                            dt.Rows[i]["checked"] = Convert.ToInt32(((DropDownList)row.FindControl("pass")).SelectedItem.Value);
                            dt.Rows[i]["isSecrecy"] = Convert.ToInt32(((DropDownList)row.FindControl("isSecrecy")).SelectedItem.Value);
                            dt.Rows[i]["gradeId"] = Convert.ToInt32(((DropDownList)row.FindControl("gradeDrop")).SelectedItem.Value);
                            dt.Rows[i]["isTop"] = Convert.ToInt32(((DropDownList)row.FindControl("isTop")).SelectedItem.Value);
                            dt.Rows[i]["gate"] = Convert.ToInt32(((DropDownList)row.FindControl("gate")).SelectedItem.Value);
                            dt.Rows[i]["reAudit"] = Convert.ToInt32(((DropDownList)row.FindControl("repass")).SelectedItem.Value);
                            // Only rows whose update returns true are counted and logged, so a
                            // failed update is left out of the success message.
                            if (DataAccess.ModifyData.updateRow(dt.Rows[i], "messageBoard", "pkid"))
                            {
                                content += "，" + title;
                                affectNum++;
                            }
                        }
                    }
                    if (affectNum >= 1)
                    {
                        lbTip.Text = "保存成功 " + affectNum.ToString() + " 行！";
                        SetOperationLog("留言本管理：保存留言本", "操作成功", "保存留言本：" + content, 1);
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
                        // Unless ManageAll is 1, ids outside the rows loaded now are skipped. Only
                        // deletions that return true raise affectNum.
                        if (ManageAll != 1 && pageNavi.dtRecords.Select("pkId = " + delId).Length == 0)
                            continue;
                        if (DataAccess.DeleteData.delRow(delId, "messageBoard", "pkid"))
                        {
                            affectNum++;
                        }
                    }
                    if (affectNum >= 1)
                    {
                        lbTip.Text = "已删除 " + affectNum.ToString() + " 行！";
                        SetOperationLog("留言本管理：删除留言本", "操作成功", "删除留言本：" + strTitle, 1);
                        bindData(pageNavi.currentPage);
                    }
                    else
                    {
                        alert("注意：操作失败！");
                    }
                    break;

                case "btnMoveSave":  //移动操作
                    if (strId == string.Empty)
                    {
                        return;
                    }
                    int targetBigClassId = 0;
                    int targetMenuId = 0;
                    // Both targets must parse as integers. If either fails, a script alert is
                    // written that sends the browser back one page, and nothing is moved.
                    bool IsNumberedID = int.TryParse(MoveTargetBigClassID.Value.Trim(), out targetBigClassId);
                    bool IsNumberedMenuID = int.TryParse(MoveTargetMenuID.Value.Trim(), out targetMenuId);
                    dt = pageNavi.dtRecords;
                    if (!IsNumberedID || !IsNumberedMenuID)
                    {
                        Response.Write("<script>alert('对不起,您没有选择正确的目标栏目!');history.go(-1);</script>");
                        return;
                    }

                    content = "";
                    for (int i = 0; i < GridView1.Rows.Count; i++)
                    {
                        if (((CheckBox)GridView1.Rows[i].FindControl("cbthis")).Checked == true)
                        {
                            GridViewRow row = GridView1.Rows[i];
                            string title = ((HyperLink)row.FindControl("intactTitle")).Text;
                            dt.Rows[i]["bigClassId"] = targetBigClassId;
                            dt.Rows[i]["MenuId"] = targetMenuId;
                            // The update result is ignored here. A row counts as moved for the log
                            // once its title is added.
                            DataAccess.ModifyData.updateRow(dt.Rows[i], "messageBoard", "pkid");
                            content += "，" + title;
                        }
                    }
                    // The log entry is written only when at least one row was checked, but the
                    // list is rebound in every case.
                    if (content != "")
                    {
                        SetOperationLog("留言本管理：移动操作", "操作成功", "移动操作：" + content, 1);
                    }
                    bindData(pageNavi.currentPage);
                    break;

                case "btnSearch":
                    // Searching rebinds from page 1, because the new filter may leave fewer pages
                    // than the current index.
                    bindData(1);
                    break;

                case "btnExport":
                    DataSet dsExport = new DataSet();
                    string exportWhere = this.GetSearchStr();
                    // The export uses the same filter and author restriction as bindData, so it
                    // contains what the user could list.
                    if (ManageAll != 1)
                    {
                        exportWhere += " and author='" + (UserName ?? "").Replace("'", "''") + "'";
                    }
                    dsExport = new DataAccess.GetData().GetMessageBoardExcel(this.bigClassId, exportWhere);
                    try
                    {
                        // The file is named after the class's "name" column plus ".xls". Any
                        // failure here, such as no class row, is swallowed and nothing is
                        // exported.
                        relate = new GetData().BigClassByPkId(bigClassId).Tables[0].Rows[0]["name"].ToString() + ".xls";
                        DataSetToExcel(dsExport, relate);
                    }
                    catch
                    {

                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Writes the first table to the current response as tab-separated text with an Excel
        /// content type and an attachment file name. It returns true after writing, or false if an
        /// exception is caught.
        /// </summary>
        public bool DataSetToExcel(DataSet ds, string excelPath)
        {
            try
            {

                HttpResponse resp;
                resp = HttpContext.Current.Response;
                resp.ContentEncoding = System.Text.Encoding.Default;
                resp.HeaderEncoding = System.Text.Encoding.Default;
                resp.AppendHeader("Content-disposition", "attachment;filename=" + excelPath);
                resp.ContentType = "application/ms-excel";
                string colHeaders = null, ls_item = null;
                System.IO.StringWriter sw = new System.IO.StringWriter();

                DataTable dt = ds.Tables[0];
                DataRow[] myRow = dt.Select();//可以类似dt.Select("id>10")之形式达到数据筛选目的
                int i = 0;
                int cl = dt.Columns.Count;

                //取得数据表各列标题，各标题之间以\t分割，最后一个列标题后加换行符
                for (i = 0; i < cl; i++)
                {
                    // Every caption is followed by a tab, so two columns A and B give the header
                    // line "A\tB\t".
                    colHeaders += dt.Columns[i].Caption.ToString() + "\t";

                }
                sw.WriteLine(colHeaders);
                // 逐行写入数据
                foreach (DataRow row in myRow)
                {
                    for (i = 0; i < cl; i++)
                    {
                        // Line breaks inside values are removed so each record stays on one output
                        // line. Cells are trimmed and end with a tab.
                        ls_item += row[i].ToString().Trim().Replace("\r\n", "") + "\t";
                    }
                    sw.WriteLine(ls_item);
                    // Reset after each row, because += would otherwise carry the previous rows
                    // into the next line.
                    ls_item = null;
                }
                // "<br />" tags are removed from the whole text once, after all rows are written.
                resp.Write(sw.ToString().Replace("<br />", ""));
                resp.End();
                return true;
            }
            catch
            {
                return false;
            }
            
        }
        /// <summary>
        /// 获得检索字符串
        /// </summary>
        /// <returns></returns>
        private string GetSearchStr()
        {
            // Each filter is added only when its input parses or is selected, and each piece
            // starts with " and ", so callers can append the result to an existing condition.
            // Empty inputs give an empty string.
            string strWhere = string.Empty;
            string staTimeStr;
            string endTimeStr;
            string strID;
            string pass;
            string repass;
            DateTime staTime;
            DateTime endTime;
            int idValue;
            // Text that does not parse as a date, such as "abc", is dropped and adds no start
            // filter.
            if (DateTime.TryParse(this.txtBegintime.Text, out staTime))
            {
                staTimeStr = txtBegintime.Text;//过滤开始时间
            }
            else
            {
                staTimeStr = "";
            }
            if (DateTime.TryParse(this.txtEndtime.Text, out endTime))
            {
                endTimeStr = this.txtEndtime.Text;//过滤结束时间
            }
            else
            {
                endTimeStr = "";
            }
            // The id is re-emitted from the parsed integer, so only plain digits reach the
            // condition on m.pkId.
            if (int.TryParse(this.txtID.Text, out idValue))
            {
                strID = idValue.ToString();//过滤发布人
            }
            else
            {
                strID = "";
            }
            if (this.DDLpass.SelectedValue != "")
            {
                pass = this.DDLpass.SelectedValue;//问答审核情况
            }
            else
            {
                pass = "";
            }
            if (this.DDLrepass.SelectedValue != "")
            {
                repass = this.DDLrepass.SelectedValue;//追问审核情况
            }
            else
            {
                repass = "";
            }
            //过滤开始时间,如果没有设置结束时间，则过滤开始时间起所有记录
            if (staTimeStr != "")
            {
                // datediff by day of updateTime against the start date at 0 or below keeps rows on
                // or after the start day.
                strWhere += " and datediff(d,updateTime,'" + staTimeStr + "')<=0";
            }
            //过滤结束时间,如果没有设置开始时间，则过滤结束时间之前所有记录
            if (endTimeStr != "")
            {
                // A datediff of 0 or more keeps rows on or before the end day. Together with the
                // start filter, the range includes both end days.
                strWhere += " and datediff(d,updateTime,'" + endTimeStr + "')>=0";
            }
            //过发布人
            if (strID != "")
            {
                strWhere += " and m.pkId=" + strID;
            }
            //过滤问答审核情况
            if (pass != "")
            {
                // The selected values of DDLpass and DDLrepass are inserted as they are into the
                // conditions on checked and reAudit.
                strWhere += " and checked=" + pass;
            }
            //过滤追问审核情况
            if (repass != "")
            {
                strWhere += " and reAudit=" + repass;
            }
            return strWhere;
        }
    }
}
