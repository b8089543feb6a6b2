/*
 * Lists the photos of one album inside a big class and lets the user edit the state of several
 * photos at once, delete photos together with their content files, add a photo, or go back to the
 * album list. The album id is read from the third query-string value and goes into the list query,
 * the add and edit links and the return URL. Page_Load authorizes and then either binds the paged
 * grid or redirects to manageInfos.aspx when bigClassId is 0. bindData feeds pageNavi, whose
 * dtRecords table is shared by the save, delete and sort handlers, with grid row i matched to
 * dtRecords row i.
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
    public partial class managePhoto : UserPageBase
    {
        protected string[] pageUrl;
        /// <summary>
        /// Set by authorizationUser on every request and used in init to turn off the add and
        /// delete buttons.
        /// </summary>
        bool canManage;
        protected void Page_Load(object sender, EventArgs e)
        {
            ret = Request.Url.ToString();
            // Authorization runs here even when menuId is -1.
            this.authorizationUser(menuId, ref canManage);
            Common.DelRubbishFile.delRubbishFiles();
            if (!IsPostBack)
            {
                if (bigClassId != 0)
                {
                    init();
                    bindData(currentPageIndex);
                }
                else
                {
                    Response.Redirect("manageInfos.aspx");
                }
            }
        }
        /// <summary>
        /// Reads the query string by position, so the album id must be the third value whatever its
        /// key; "?bigClassId=3&amp;menuId=5&amp;albumid=9" gives 9, and an empty query string gives
        /// 0.
        /// </summary>
        protected int albumid
        {
            get
            {
                if (Request.QueryString.Count != 0)
                {
                    return Convert.ToInt32(Request.QueryString[2]);
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Puts albumid third, the same position the albumid property reads.
        /// </summary>
        string currentUrl
        {
            get
            {
                return "managePhoto.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&albumid=" + albumid;
            }
        }
        private void init()
        {
            //栏目名
            this.lbpageNav.Text = this.GetPageNav(this.menuId);
            //按钮权限
            IC.InitAddButton(this.btnAdd,MenuPurviewData);
            IC.InitDelButton(this.btnDel,MenuPurviewData);
            // A button stays enabled only if it was already enabled and canManage is true.
            this.btnAdd.Enabled = (this.btnAdd.Enabled ? canManage : false);
            this.btnDel.Enabled = (this.btnDel.Enabled ? canManage : false);
            //级别
            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet ds = gd.Grade();
            DataView dv = new DataView();
            dv.Table = ds.Tables[0];
            dv.RowFilter = "pkId<=" + GradeId;
            this.ViewState["grade"] = dv.Table;
        }
        /// <summary>
        /// When ManageAll is 1 the query gets 0 in the user slot, otherwise the current UserId,
        /// always limited to the current album.
        /// </summary>
        void bindData(int currentPage)
        {
            DataAccess.GetData gd = new DataAccess.GetData();
            string query = "";
            if (ManageAll == 1)
            {
                query = gd.GetNewsByAlbumId(GradeId, backGateId, bigClassId, 0, albumid);
            }
            else
            {
                query = gd.GetNewsByAlbumId(GradeId, backGateId, bigClassId, UserId, albumid);
            }
            // Query and page must both be set before bind loads dtRecords and fills the grid.
            this.pageNavi.query = query;
            this.pageNavi.currentPage = currentPage;
            this.pageNavi.bind();
        }
        /// <summary>
        /// Sets up each data row's drop-downs and shows exactly one of the edit and edit1 links.
        /// edit appears when the user can edit, or when the photo's passed value is "0" and the
        /// user can audit.
        /// </summary>
        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var dr = (DataRowView)e.Row.DataItem;
                DropDownList ddlPass = (DropDownList)e.Row.FindControl("pass");
                DropDownList ddlIsTop = (DropDownList)e.Row.FindControl("isTop");
                DropDownList ddlgr = (DropDownList)e.Row.FindControl("grade");
                DropDownList ddlgate = (DropDownList)e.Row.FindControl("gate");
                IC.InitDropDownList(ddlIsTop, ddlPass, ddlgr, ddlgate, MenuPurviewData);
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
            }
        }
        /// <summary>
        /// Only the edit command does anything: it sets the inherited edit flag and opens
        /// addPhoto.aspx with the photo id and albumid; other commands are ignored.
        /// </summary>
        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "edit":
                    edit = true;
                    int pkId = Convert.ToInt32(e.CommandArgument.ToString());
                    string url1 = "addPhoto.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&pkId=" + pkId + "&albumid=" + albumid;
                    Response.Redirect(url1);
                    break;
                default:
                    break;
            }
        }

        protected void Btn_Click(object sender, EventArgs e)
        {
            string url = "#";
            // hfidstr holds the selected ids separated by commas; the outer commas are trimmed
            // off.
            string selectID = hfidstr.Value.Trim(',');
            string titlestr = hftitlestr.Value;
            int cnt = 0;
            switch (((Control)sender).ID)
            {
                case "btnAdd":
                    edit = false;
                    url = "addPhoto.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&albumid=" + albumid;
                    Response.Redirect(url);
                    break;
                case "btnSave":
                    // With no ids selected, save and delete return without a message.
                    if (selectID == string.Empty) { return; }
                    string titlestr1 = "";
                    DataTable dtRecords = pageNavi.dtRecords;
                    // Writes each checked grid row into the dtRecords row with the same index, so
                    // both must be in the same order.
                    for (int i = 0; i < GridView1.Rows.Count; i++)
                    {
                        GridViewRow gr = GridView1.Rows[i];
                        bool c = ((CheckBox)GridView1.Rows[i].FindControl("cbthis")).Checked;
                        if (c)
                        {
                            // The pass value is written for every checked row without checking
                            // audit permission.
                            dtRecords.Rows[i]["passed"] = Convert.ToInt32(((DropDownList)gr.FindControl("pass")).SelectedValue);
                            dtRecords.Rows[i]["isTop"] = Convert.ToInt32(((DropDownList)gr.FindControl("isTop")).SelectedValue);
                            dtRecords.Rows[i]["gradeId"] = Convert.ToInt32(((DropDownList)gr.FindControl("grade")).SelectedValue);
                            dtRecords.Rows[i]["gate"] = Convert.ToInt32(((DropDownList)gr.FindControl("gate")).SelectedValue);
                            int priority;
                            // Priority changes only when the text parses as an integer; otherwise
                            // the stored value is kept.
                            if (int.TryParse(((TextBox)gr.FindControl("Priority")).Text, out priority))
                            {
                                dtRecords.Rows[i]["Priority"] = priority;
                            }

                            // The result of updateRow is not checked, so cnt counts every checked
                            // row whether or not its update succeeded.
                            DataAccess.ModifyData.updateRow(dtRecords.Rows[i], "news", "pkid");
                            cnt++;
                            titlestr1 = titlestr1 + "，" + dtRecords.Rows[i]["intactTitle"];
                        }
                    }
                    // With no checked rows the handler ends silently.
                    if (cnt >= 1)
                    {
                        alert("保存成功 " + cnt.ToString() + " 行！");
                        SetOperationLog("相册管理：保存相片", "操作成功", "保存相片：" + titlestr1, 1);
                        bindData(pageNavi.currentPage);
                    }
                    break;
                case "btnDel":
                    if (selectID == string.Empty) { return; }
                    string[] ss = selectID.Split(',');
                    cnt = 0;
                    foreach (string s in ss)
                    {
                        int delId = Convert.ToInt32(s);
                        // When ManageAll isn't 1, an id that is not among the currently loaded
                        // rows is skipped. Example: ids "4,8" with only 4 loaded deletes 4 and
                        // reports one row.
                        if (ManageAll != 1 && pageNavi.dtRecords.Select("pkId = " + delId).Length == 0)
                            continue;
                        delRow(delId);
                        cnt++;
                    }
                    if (cnt >= 1)
                    {
                        alert("已删除 " + cnt.ToString() + " 行！");
                        SetOperationLog("相册管理：删除相片", "操作成功", "删除相片：" + titlestr, 1);
                        bindData(pageNavi.currentPage);
                    }
                    break;
                case "btnBak":
                    // Goes back to the album list of the same big class and menu.
                    url = "manageAlbum.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId;
                    Response.Redirect(url);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Flips the stored direction each click (missing, empty or "desc" becomes "asc", otherwise
        /// "desc"), binds the grid straight from the sorted view, and saves the sorted copy into
        /// dtRecords so the save loop's row indexes match the grid.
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
            dView.Sort = e.SortExpression + " " + this.ViewState["sortDirection"].ToString();
            this.GridView1.DataSource = dView;
            this.GridView1.DataBind();
            this.pageNavi.dtRecords = dView.ToTable();
        }


        //删除图片
        void delRow(int pkId)
        {
            // Loads the photo record first, since its content is needed for the file cleanup
            // before the record is deleted. Rows[0] throws if no record matches.
            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet ds = new DataSet();
            ds = gd.NewsByPkId(pkId, GradeId, backGateId);
            DataRow dr = ds.Tables["table"].Rows[0];
            // File cleanup is skipped for records whose isDuplicated is "1"; the record itself is
            // deleted in either case.
            if (dr["isDuplicated"].ToString() != "1")
            {
                string content = dr["content"].ToString();
                Common.DelRubbishFile.delRubbishFiles(content);//删除not use文件
            }
            DataAccess.DeleteData d = new DataAccess.DeleteData();
            d.News(pkId);
        }

    }
}
