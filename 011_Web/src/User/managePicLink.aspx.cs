/*
 * Lists the picture links of one big class in a paged grid with a thumbnail on each row, and lets
 * the user add, edit, save state and priority changes, delete and sort. Page_Load authorizes the
 * user, and on first load it sets up the buttons and binds page 1 through pageNavi, whose
 * dtRecords table backs the grid. Btn_Click saves and deletes against dtRecords and rebinds the
 * current page. GridView1_Sorting writes a sorted copy back into dtRecords, so later saves line up
 * with the rows shown.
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
    public partial class managePicLink : UserPageBase
    {
        bool canManage;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Fills canManage before init uses it for the button states.
            authorizationUser(menuId, ref canManage);
            DelRubbishFile.delRubbishFiles();
            if (!IsPostBack)
            {

                // With a big class id of 0 the page redirects to manageInfos.aspx instead of
                // binding.
                if (bigClassId != 0)
                {
                    init();
                    bindData(1);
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
            // The save slot is passed as null here, so only the add and delete buttons get the
            // canManage check.
            InitButtonCanManage(btnAdd, btnDel, null, null, null, canManage);
        }

        private void bindData(int currentPage)
        {
            GetData g = new GetData();
            string query = "";
            // ManageAll == 1 builds the query with 0 in place of UserId. The last two arguments, 1
            // and -1, are the same in both branches.
            if (ManageAll == 1)
            {
                query = g.LinkByBigClassId(GradeId, backGateId, bigClassId, 0, 1, -1);
            }
            else
            {
                query = g.LinkByBigClassId(GradeId, backGateId, bigClassId, UserId, 1, -1);
            }
            pageNavi.query = query;
            pageNavi.currentPage = currentPage;
            pageNavi.bind();
        }

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView rowView = (DataRowView)e.Row.DataItem;
                DropDownList pass = (DropDownList)e.Row.FindControl("pass");
                DropDownList isTop = (DropDownList)e.Row.FindControl("isTop");
                LinkButton link = ((LinkButton)e.Row.FindControl("edit"));
                DropDownList gd = (DropDownList)e.Row.FindControl("gradeDrop");
                HyperLink hplink = ((HyperLink)e.Row.FindControl("Hyperlink2"));

                // Outer links are used as stored, while other paths first go through RConvertUrl.
                // Either way the src is attribute-encoded, and height and width pass through
                // Convert.ToInt32, so they are written as integers and a non-numeric value throws.
                if (IsOuterLink(rowView["pic"].ToString()))
                {
                    hplink.Text = "<img src=\"" + HttpUtility.HtmlAttributeEncode(rowView["pic"].ToString()) + "\" height=\"" + Convert.ToInt32(rowView["height"].ToString()) + "\" width=\"" + Convert.ToInt32(rowView["width"].ToString()) + "\"  />";
                }
                else
                {
                    hplink.Text = "<img src=\"" + HttpUtility.HtmlAttributeEncode(RConvertUrl(rowView["pic"].ToString()))
                        + "\" height=\"" + Convert.ToInt32(rowView["height"].ToString()) + "\" width=\"" + Convert.ToInt32(rowView["width"].ToString()) + "\"  />";
                }
                IC.InitDropDownList(isTop, pass, gd, null, MenuPurviewData);
                // Audit or edit rights both show the edit link. Its href is set directly to
                // addPicLink.aspx with the row's pkId and type=8; without those rights edit1 is
                // shown instead.
                if (MenuPurviewData.CanAudit || MenuPurviewData.CanEdit)
                {
                    link.Visible = true;
                    link.Attributes["href"] = "addPicLink.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&pkId=" + rowView["pkId"].ToString() + "&type=8";
                }
                else
                {
                    ((LinkButton)e.Row.FindControl("edit1")).Visible = true;
                }
            }

        }

        protected void Btn_Click(object sender, EventArgs e)
        {
            string addStr = "#";
            // Trimming the commas turns ",3,8," into "3,8". An empty result means nothing was
            // selected, and save and delete then return at once.
            string idstr = hfidstr.Value.Trim(',');
            string titlestr = hftitlestr.Value;
            int count = 0;

            switch (((Button)sender).ID)
            {
                case "btnAdd":
                    edit = false;
                    addStr = "addPiclink.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId;
                    Response.Redirect(addStr);
                    break;
                case "btnSave":
                    if (idstr == string.Empty) return;

                    DataTable dt = pageNavi.dtRecords;
                    // Grid row i is matched to dtRecords row i by position, so the grid must show
                    // the rows in dtRecords order.
                    for (int i = 0; i < GridView1.Rows.Count; i++)
                    {
                        GridViewRow gvr = GridView1.Rows[i];
                        if (((CheckBox)GridView1.Rows[i].FindControl("cbthis")).Checked)
                        {
                            dt.Rows[i]["passed"] = Convert.ToInt32(((DropDownList)gvr.FindControl("pass")).SelectedItem.Value);
                            dt.Rows[i]["GradeId"] = Convert.ToInt32(((DropDownList)gvr.FindControl("gradeDrop")).SelectedItem.Value);
                            dt.Rows[i]["isTop"] = Convert.ToInt32(((DropDownList)gvr.FindControl("isTop")).SelectedItem.Value);

                            int priority;
                            // A priority box that does not parse as an integer, such as an empty
                            // one, leaves the stored priority unchanged. The other fields are
                            // still saved.
                            if (int.TryParse(((TextBox)gvr.FindControl("priority")).Text, out priority))
                            {
                                dt.Rows[i]["priority"] = priority;
                            }

                            ModifyData.updateRow(dt.Rows[i], "link", "pkid");
                            // Counts every checked row whatever updateRow returns, so the failure
                            // alert appears only when no checked row was found.
                            count++;
                        }
                    }

                    if (count >= 1)
                    {
                        lbTip.Text = "保存成功 " + count.ToString() + " 行！";
                        SetOperationLog("图片链接管理：保存图片链接", "操作成功", "保存图片链接：" + titlestr, 1);
                        bindData(pageNavi.currentPage);
                    }
                    else
                    {
                        alert("注意：操作失败！");
                    }
                    break;
                case "btnDel":
                    if (idstr == string.Empty) return;
                    string[] s = idstr.Split(',');
                    foreach (string ss in s)
                    {
                        int delId = System.Convert.ToInt32(ss);
                        // Without ManageAll, only ids found among the loaded rows are deleted; the
                        // others are skipped and not counted.
                        if (ManageAll != 1 && pageNavi.dtRecords.Select("pkId = " + delId).Length == 0)
                            continue;
                        if (DeleteData.delRow(delId, "link", "pkid"))
                            count++;
                    }

                    // A count of 0 shows the failure alert and leaves the grid as it is.
                    if (count >= 1)
                    {
                        lbTip.Text = "已删除 " + count.ToString() + " 行！";
                        SetOperationLog("图片链接管理：删除图片链接", "操作成功", "删除图片链接：" + titlestr, 1);
                        bindData(pageNavi.currentPage);
                    }
                    else
                    {
                        alert("注意：操作失败！");
                    }
                    break;
                default:
                    break;
            }
        }

        protected void GridView1_Sorting(object sender, GridViewSortEventArgs e)
        {
            DataView dv = pageNavi.dtRecords.DefaultView;
            // Same toggle as elsewhere: null, empty or "desc" becomes "asc", and anything else
            // becomes "desc".
            if (this.ViewState["sortDirection"] == null || this.ViewState["sortDirection"].ToString() == "" || this.ViewState["sortDirection"].ToString() == "desc")
            { this.ViewState["sortDirection"] = "asc"; }
            else
            { this.ViewState["sortDirection"] = "desc"; }
            dv.Sort = e.SortExpression + " " + this.ViewState["sortDirection"].ToString();
            GridView1.DataSource = dv;
            GridView1.DataBind();
            // Storing the sorted copy keeps dtRecords in the order the grid now shows, which the
            // save loop depends on.
            pageNavi.dtRecords = dv.ToTable();
        }
    }
}
