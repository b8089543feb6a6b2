/*
 * Lists pop-up windows in a DataGrid with pager links, and lets the user add, edit, save state and
 * display settings, and delete them. popWindowGridDataBind reads the page's purview, loads one
 * page of rows either for everyone or for the current user, builds the pager, and then adjusts
 * each row's controls. Save and delete match the selected ids against the grid's pkId column,
 * change the database one row at a time, call Create, and redirect back to this page, so the next
 * load rebinds from scratch. menuId and bigClassId are read from the query string by position.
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
using Common;

namespace Web.User
{
    public partial class managePopWindow : UserPageBase
    {
        /// <summary>
        /// Grade rows filtered to pkId &lt;= GradeId, filled during binding. With GradeId 3 it
        /// keeps grades 1, 2 and 3.
        /// </summary>
        public DataView dv;
        bool canManage;
        protected void Page_Load(object sender, EventArgs e)
        {
            ret = Request.Url.ToString();
            // Sets canManage, which popWindowGridDataBind then uses to limit the add, delete and
            // edit controls.
            authorizationUser(menuId,ref canManage);

            DelRubbishFile.delRubbishFiles();

            if (!IsPostBack)
            {
                popWindowGridDataBind(currentPageIndex);
            }
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            // InitializeComponent attaches popWindowGrid_ItemCommand before base.OnInit runs, so
            // grid commands reach the handler.
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.popWindowGrid.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.popWindowGrid_ItemCommand);

        }

        #endregion

        private void popWindowGridDataBind(int currentPage)
        {

            PurviewData md = PurviewSet.GetPurView("弹出窗口");
            IC.InitAddButton(ok, md);
            // The add button stays enabled only if InitAddButton enabled it and canManage is true;
            // if either is false, it is disabled. btnDel and each row's edit link follow the same
            // pattern.
            ok.Enabled = ok.Enabled ? canManage : false;
            IC.InitDelButton(btnDel, md);
            btnDel.Enabled = btnDel.Enabled ? canManage : false;
            
            DataSet popWindowSet = new DataSet();
            DataSet gradeSet = new DataSet();
            GetData popWindowGet = new GetData();
            GetData gradeGet = new GetData();
            gradeSet = gradeGet.Grade();
            dv = new DataView();
            dv.Table = gradeSet.Tables["table"];
            dv.RowFilter = "pkId<=" + GradeId;

            // ManageAll here comes from the purview just loaded. It chooses between all pop-up
            // windows and those of UserId, and the matching count gives the pager its total.
            if (md.ManageAll == 1)
            {
                popWindowSet = popWindowGet.PopWindow(GradeId, backGateId, currentPage, pageSize);
                TurnOverPageByManage(currentPageIndex, ModifyData.newsBigClassIdCount(bigClassId, GradeId, backGateId, "popwindow", 0), pageSize, currentUrl, showPage);
            }
            else
            {
                popWindowSet = popWindowGet.PopWindowByUserId(GradeId, backGateId, currentPage, pageSize, UserId);
                TurnOverPageByManage(currentPageIndex, ModifyData.newsBigClassIdAndUsersIdCount(bigClassId, GradeId, backGateId, UserId, "popwindow"), pageSize, currentUrl, showPage);
            }

            popWindowGrid.DataSource = popWindowSet;
            popWindowGrid.DataBind();

            foreach (DataGridItem i in popWindowGrid.Items)
            {
                DropDownList pass = (DropDownList)i.FindControl("pass");
                DropDownList isTop = (DropDownList)i.FindControl("isTop");
                LinkButton link = ((LinkButton)i.FindControl("edit"));
                // Each state dropdown's current selected value, as bound from the row, is passed
                // to InitStateDropDownList.
                IC.InitStateDropDownList(pass, Convert.ToInt32(pass.SelectedValue), 1, PurviewSet.GetPurView("弹出窗口"));
                IC.InitStateDropDownList(isTop, Convert.ToInt32(isTop.SelectedValue), 3, PurviewSet.GetPurView("弹出窗口"));
                IC.InitEditLinkButton(link, PurviewSet.GetPurView("弹出窗口"));

                // The trimmed text of cell 12 is handed to dropDown for the row's grade dropdown.
                dropDown((DropDownList)i.FindControl("gradeDrop"), i.Cells[12].Text.Trim());
                ((HyperLink)i.FindControl("name")).ToolTip = ((HyperLink)i.FindControl("name")).Text;
                // Long names are cut for display while the tooltip keeps the full text. A
                // 25-character name shows as its first 19 characters plus "...".
                if (((HyperLink)i.FindControl("name")).Text.Length > 20)
                {
                    ((HyperLink)i.FindControl("name")).Text = ((HyperLink)i.FindControl("name")).Text.Substring(0, 19) + "...";
                }
                link.Enabled = link.Enabled ? canManage : false;
            }
        }

        protected void ok_Click(object sender, EventArgs e)
        {
            string url = PathPrefix + "user/addpopWindow.aspx?menuId=" + menuId;
            Response.Redirect(url);
        }

        protected void Btn_Click(object sender, EventArgs e)
        {
            string addStr = "#";
            string idstr;
            string titlestr;
            string[] id;
            switch (((Button)sender).ID)
            {
                case "btnSave":
                    string sName = "";
                    int idstrId;
                    int checked1;
                    int gradeInt2;
                    int isTop;
                    int gate;
                    int popDay;
                    int order;
                    idstr = hfidstr.Value.Trim(',');
                    titlestr = hftitlestr.Value;
                    if (idstr == string.Empty)
                    { return; }
                    id = idstr.Split(',');
                    // For each selected id, every grid item is scanned and matched on the pkId
                    // text in cell 1. An id that is not on the current page saves nothing.
                    foreach (string str in id)
                    {
                        foreach (DataGridItem i in popWindowGrid.Items)
                        {
                            idstrId = Convert.ToInt32(i.Cells[1].Text);

                            if (idstrId == Convert.ToInt32(str))
                            {
                                string uName = ((HyperLink)i.FindControl("name")).Text;
                                checked1 = Convert.ToInt32(((DropDownList)i.FindControl("pass")).SelectedItem.Value);
                                gradeInt2 = Convert.ToInt32(((DropDownList)i.FindControl("gradeDrop")).SelectedItem.Value);
                                isTop = Convert.ToInt32(((DropDownList)i.FindControl("isTop")).SelectedItem.Value);
                                gate = Convert.ToInt32(((DropDownList)i.FindControl("gate")).SelectedItem.Value);
                                // popDay and order come from free-text boxes through
                                // Convert.ToInt32, so an empty or non-numeric entry throws
                                // FormatException. Rows saved before it stay saved.
                                popDay = Convert.ToInt32(((TextBox)i.FindControl("popDay")).Text.Trim());
                                order = Convert.ToInt32(((TextBox)i.FindControl("order")).Text.Trim());
                                saveRow(idstrId, checked1, gradeInt2, isTop, gate, popDay, order);
                                // Collects the saved names for the log entry, each preceded by a
                                // full-width comma.
                                sName = sName + "，" + uName;
                            }
                        }
                    }
                    SetOperationLog("弹出窗口管理：保存操作", "操作成功", "保存：" + sName, 1);
                    addStr = "managepopWindow.aspx?menuId=" + menuId;
                    Create();
                    break;
                case "btnDel":
                    idstr = hfidstr.Value.Trim(',');
                    titlestr = hftitlestr.Value;
                    if (idstr == string.Empty) return; id = idstr.Split(',');
                    foreach (string str in id)
                    {
                        bool listed = false;
                        // Without ManageAll, only ids shown in the grid are deleted; the others
                        // are skipped.
                        foreach (DataGridItem i in popWindowGrid.Items) { if (Convert.ToInt32(i.Cells[1].Text) == Convert.ToInt32(str)) listed = true; }
                        if (PurviewSet.GetPurView("弹出窗口").ManageAll != 1 && !listed)
                            continue;
                        delRow(Convert.ToInt32(str));
                    }

                    SetOperationLog("弹出窗口管理：删除操作", "操作成功", "删除：" + titlestr, 1);
                    addStr = "managepopWindow.aspx?menuId=" + menuId;
                    Create();
                    break;
            }
            // Both branches point addStr back to this page; for any other button it stays "#".
            Response.Redirect(addStr);
        }

        /// <summary>
        /// Reloads the row by pkId with the user's GradeId and backGateId, overwrites the six
        /// editable fields, and hands the row to ModifyData.popWindow. If the lookup returns no
        /// row, Rows[0] throws.
        /// </summary>
        private void saveRow(int pkId, int check, int grade, int isTop, int gate, int popDay, int order)
        {
            GetData newsGet = new GetData();
            DataSet newsSet = new DataSet();
            newsSet = newsGet.PopWindowByPkId(pkId, GradeId, backGateId);
            DataRow dr = newsSet.Tables["table"].Rows[0];
            dr["passed"] = check;
            dr["GradeId"] = grade;
            dr["isTop"] = isTop;
            dr["gate"] = gate;
            dr["popDay"] = popDay;
            dr["ordering"] = order;

            ModifyData update = new ModifyData();
            update.popWindow(dr);
        }
        /// <summary>
        /// 删除行
        /// </summary>
        /// <param name="pkId">关键字id</param>
        private void delRow(int pkId)
        {
            GetData newsGet = new GetData();
            DataSet newsSet = new DataSet();
            newsSet = newsGet.PopWindowByPkId(pkId, GradeId, GateId);
            DataRow dr = newsSet.Tables["table"].Rows[0];
            // The content is read before the delete, so it can still be passed to delRubbishFiles
            // afterwards.
            string urlstr = dr["content"].ToString();
            DeleteData del = new DeleteData();
            del.PopWindow(pkId);
            DelRubbishFile.delRubbishFiles(urlstr);

        }

        private void popWindowGrid_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            int pkId;
            string url;
            // Cell 1 holds the pkId. Any command other than edit redirects with an empty url.
            pkId = Convert.ToInt32(e.Item.Cells[1].Text);
            switch (e.CommandName)
            {
                case "edit":
                    url = PathPrefix + "user/addpopWindow.aspx?menuId=" + menuId + "&pkId=" + pkId;
                    edit = true;
                    break;
                default:
                    url = "";
                    break;
            }
            Response.Redirect(url);
        }

        protected int bigClassId
        {
            get
            {
                // Reads by position, not by key: exactly two query entries give the first value as
                // bigClassId, so "?bigClassId=7&menuId=5" yields 7, and any other count yields 0.
                if (Request.QueryString.Count == 2)
                {
                    return (System.Convert.ToInt32(Request.QueryString[0]));
                }
                else { return 0; }
            }
        }

        protected int menuId
        {
            get
            {
                // Exactly one query entry gives its value as menuId, so "?menuId=5" yields 5. With
                // two entries, as in the bigClassId case, menuId is 0.
                if (Request.QueryString.Count == 1)
                {
                    return (System.Convert.ToInt32(Request.QueryString[0]));
                }
                else { return 0; }
            }
        }

        private string currentUrl
        {
            get
            {
                // Base url handed to TurnOverPageByManage for the pager links.
                return PathPrefix + "user/managePopWindow.aspx?menuId=" + menuId;
            }
        }

    }
}
