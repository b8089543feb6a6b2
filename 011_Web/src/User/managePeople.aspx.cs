/*
 * Lists the people records of one big class in a paged grid, and lets the user add, edit, save
 * state changes to, delete and sort them. Page_Load authorizes the user, and on first load it sets
 * up the buttons and binds through pageNavi, which keeps the loaded rows in dtRecords. Btn_Click
 * and GridView1_Sorting both work on that same dtRecords table, so its row order has to match the
 * grid rows. Add and edit leave the page by redirecting to addPeople.aspx with bigClassId and
 * menuId, plus pkId for edit.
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
    public partial class managePeople : UserPageBase
    {
        /// <summary>
        /// Set by authorizationUser at the start of every load. It must be set before init runs,
        /// because init passes it to InitButtonCanManage.
        /// </summary>
        bool canManage;
        protected void Page_Load(object sender, EventArgs e)
        {
            ret = Request.Url.ToString();
            authorizationUser(menuId,ref canManage);
            DelRubbishFile.delRubbishFiles();

            if (!IsPostBack)
            {
                // A request with a big class id of 0 has nothing to list, so it goes back to
                // manageInfos.aspx.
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

        private void init()
        {
            lbpageNav.Text = GetPageNav(menuId);
            IC.InitButton(btnAdd, btnDel, null, MenuPurviewData);
            InitButtonCanManage(btnAdd, btnDel, btnSave, null, null, canManage);
        }

        /// <summary>
        /// Gives pageNavi only the query text and the page number; pageNavi.bind does the loading
        /// and fills dtRecords. With ManageAll == 1 the query is built with 0 in place of UserId,
        /// otherwise with the current UserId.
        /// </summary>
        private void bindData(int currentPage)
        {
            GetData g = new GetData();
            string query = "";
            if (ManageAll == 1)
            {
                query = g.PeopleByBigClassId(GradeId, backGateId, bigClassId, 0);
            }
            else
            {
                query = g.PeopleByBigClassId(GradeId, backGateId, bigClassId, UserId);
            }
            pageNavi.query = query;
            pageNavi.currentPage = currentPage;
            pageNavi.bind();
        }

        protected void Btn_Click(object sender, EventArgs e)
        {
            // The hidden field holds the selected ids joined by commas. Trimming drops the outer
            // commas, so ",12,15," becomes "12,15", and an empty selection becomes an empty
            // string.
            string idstr = hfidstr.Value.Trim(',');
            string titlestr = hftitlestr.Value;
            DataTable dt = pageNavi.dtRecords;
            int count = 0;

            switch (((Button)sender).ID)
            {
                case "btnAdd":
                    edit = false;
                    string addstr = "addPeople.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId;
                    Response.Redirect(addstr); 
                    break;
                case "btnSave":  
                    if (idstr == string.Empty) return;
                    
                    // Grid row i is paired with dtRecords row i, so this works only while both are
                    // in the same order; the sorting handler keeps them aligned. dr and dt.Rows[i]
                    // are the same row, so the four dropdown values written below are what
                    // updateRow receives.
                    for (int i = 0; i < GridView1.Rows.Count; i++)
                    {
                        if (((CheckBox)GridView1.Rows[i].FindControl("cbthis")).Checked)
                        {
                            GridViewRow gvr = GridView1.Rows[i];
                            DataRow dr = dt.Rows[i];
                            
                            dt.Rows[i]["passed"] = Convert.ToInt32(((DropDownList)gvr.FindControl("pass")).SelectedValue);
                            dt.Rows[i]["isTop"] = Convert.ToInt32(((DropDownList)gvr.FindControl("isTop")).SelectedValue);
                            
                            dt.Rows[i]["gradeId"] = Convert.ToInt32(((DropDownList)gvr.FindControl("grade")).SelectedValue);
                            dt.Rows[i]["gate"] = Convert.ToInt32(((DropDownList)gvr.FindControl("gate")).SelectedValue);
                            // Only rows that updateRow reports as updated are counted. With a
                            // count of 0 the grid is not rebound, and no tip or log entry is
                            // written.
                            if (ModifyData.updateRow(dr, "people", "pkId")) count++;
                        }
                    }
                    if (count >= 1)
                    {
                        bindData(pageNavi.currentPage);
                        lbTip.Text = "保存成功 " + count.ToString() + " 行！";
                        SetOperationLog("人物或事物介绍管理：保存人物或事物介绍", "操作成功", "保存人物或事物介绍：" + titlestr, 1);
                    }
                    break;
                case "btnDel":
                    if (idstr == string.Empty) return;
                    
                    string[] s = idstr.Split(',');
                    foreach (string str in s)
                    {
                        int delId = System.Convert.ToInt32(str);
                        // Without ManageAll, an id is deleted only if it is among the rows loaded
                        // in dtRecords. For example, with ids 12 and 15 selected and only 12
                        // listed, just row 12 is deleted.
                        if (ManageAll != 1 && pageNavi.dtRecords.Select("pkId = " + delId).Length == 0)
                            continue;
                        if (DeleteData.delRow(delId, "people", "pkid"))
                            count++;
                    }

                    if (count >= 1) 
                    {
                        bindData(pageNavi.currentPage);
                        lbTip.Text = "已删除 " + count.ToString() + " 行！";
                        SetOperationLog("人物或事物介绍管理：删除人物或事物介绍", "操作成功", "删除人物或事物介绍：" + titlestr, 1);
                    }
                    break;
                default:
                    break;
            }
        }

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView rowView = (DataRowView)e.Row.DataItem;
                DropDownList pass = (DropDownList)e.Row.FindControl("pass");
                DropDownList isTop = ((DropDownList)e.Row.FindControl("isTop"));
                DropDownList grade = (DropDownList)e.Row.FindControl("grade");
                DropDownList gate = (DropDownList)e.Row.FindControl("gate");
                IC.InitDropDownList(isTop, pass, grade, gate, MenuPurviewData);
                // Edit rights show the edit link on every row. Otherwise an auditor gets the edit
                // link only on rows whose passed value is "0", and every other row shows edit1
                // instead.
                if (MenuPurviewData.CanEdit)
                {
                    ((LinkButton)e.Row.FindControl("edit")).Visible = true;
                }
                else
                {
                    if (rowView["passed"].ToString() == "0" && MenuPurviewData.CanAudit)
                    {//待审核信息编辑链接可见
                        ((LinkButton)e.Row.FindControl("edit")).Visible = true;
                    }
                    else
                    {
                        ((LinkButton)e.Row.FindControl("edit1")).Visible = true;
                    }
                }
            }
        }

        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "edit":
                    edit = true;
                    // ret is rebuilt with the current page index before redirecting, in place of
                    // the plain url that Page_Load stored.
                    ret = UrlSetCurrentPageIndex(pageNavi.currentPage);
                    int pkId = Convert.ToInt32(e.CommandArgument.ToString());
                    string addstr = "addPeople.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&pkId=" + pkId;
                    Response.Redirect(addstr); 
                    break;
                default:
                    break;
            }
        }

        protected void GridView1_Sorting(object sender, GridViewSortEventArgs e)
        {
            DataView dv = pageNavi.dtRecords.DefaultView;
            // The direction flips on each sort: no stored value, an empty one or "desc" becomes
            // "asc", and anything else becomes "desc". So the first click sorts ascending and the
            // second descending.
            if (this.ViewState["sortDirection"] == null || this.ViewState["sortDirection"].ToString() == "" || this.ViewState["sortDirection"].ToString() == "desc")
            { this.ViewState["sortDirection"] = "asc"; }
            else
            { this.ViewState["sortDirection"] = "desc"; }
            dv.Sort = e.SortExpression + " " + this.ViewState["sortDirection"].ToString();
            // Binds the grid straight from the view rather than through pageNavi. It then stores
            // the sorted copy as dtRecords, so that saving reads rows in the order shown.
            GridView1.DataSource = dv;
            GridView1.DataBind();
            pageNavi.dtRecords = dv.ToTable();
        }
    }
}
