/*
 * Lists news items waiting for review for the signed-in user, and supports saving row settings,
 * approving, rejecting, editing, deleting and moving items. Page_Load checks the session and binds
 * the first page through the pager. Row binding builds each row's dropdowns, buttons and marker
 * labels from the source menu's permissions. The batch actions in saveRow write checked rows back
 * to the news table by matching grid rows to pageNavi.dtRecords by index, and GridView1_Sorting
 * keeps that table aligned. Edit commands choose an editor page from the row's code, and approving
 * saves finish by calling CreateIndex.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DataAccess;

namespace Web.User
{
    public partial class AuditingNews : UserPageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            CheckSession();
            ret = Request.Url.ToString();
            Common.DelRubbishFile.delRubbishFiles();
            // The grid is bound only on the first request. On postbacks the handlers call bindData
            // themselves.
            AuditingNav.UserId = UserId;
            AuditingNav.GradeId = GradeId;
            if (!IsPostBack)
            {
                bindData(currentPageIndex);
            }
        }
        private void bindData(int currentPage)
        {
            //分栏目查询
            string query = new GetData().AuditingNewsByUserId(GradeId, -1, UserId, UsersGroupId); 
            // The query is built with -1 as its second argument. An empty result leaves the user
            // on this page.
            pageNavi.query = query;
            pageNavi.currentPage = currentPage;
            pageNavi.bind();
        }
        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView dr = (DataRowView)e.Row.DataItem;
                DropDownList isTop = (DropDownList)e.Row.FindControl("isTop");
                DropDownList isRecommand = (DropDownList)e.Row.FindControl("isRecommand");
                LinkButton del = (LinkButton)e.Row.FindControl("del");
                LinkButton lbmove = (LinkButton)e.Row.FindControl("lbmove");

                
                // Permissions come from the item's source menu. When none are found, the first
                // menu listed for the item's big class is used instead, and that lookup throws if
                // the class has no menu.
                PurviewData md = GetMenuPurviewData(Convert.ToInt32(dr["sourceMenuId"].ToString()));

                if (md == null)
                {
                    DataSet ds = new GetData().MenuByBigClassId(Convert.ToInt32(dr["bigclassid"].ToString()));
                    int menuId = Convert.ToInt32(ds.Tables[0].Rows[0]["pkId"]);
                    md = GetMenuPurviewData(menuId);
                    
                }

                // isRecommand starts from the row's own isRecommand value. Both dropdowns are set
                // up with the same permission data.
                IC.InitDropDownList(isTop, null, null, null, md);
                IC.InitStateDropDownList(isRecommand, Convert.ToInt32(dr["isRecommand"].ToString()), 2, md);
                
                // The delete confirmation is attached to the del button in every row, before the
                // permission check.
                confirm(del, "注意！您确定要删除此信息吗？");
                // Users who may delete see del and lbmove; the move link calls the client MoveSave
                // and returns false to stop the postback. Everyone else sees del1 and lbmove1.
                if (md.CanDelete)
                {
                    LinkButton Delbutton = (LinkButton)e.Row.FindControl("del");
                    LinkButton Delbutton1 = (LinkButton)e.Row.FindControl("lbmove");
                    Delbutton.Visible = true;
                    Delbutton1.Visible = true;

                    lbmove.Attributes["onclick"] = "javascript:MoveSave(" + dr["sourceMenuId"].ToString() + "," + dr["pkId"].ToString() + ");return false;";
                }
                else
                {
                    LinkButton Delbutton = (LinkButton)e.Row.FindControl("del1");
                    LinkButton Delbutton1 = (LinkButton)e.Row.FindControl("lbmove1");
                    Delbutton.Visible = true;
                    Delbutton1.Visible = true;
                }
                // Marker labels: L shows when uselisttitle is 1, D when isDuplicated is 1, and V
                // when validDays is 0.
                if (dr["uselisttitle"].ToString() == "1")
                {
                    Label IsListTitle = (Label)e.Row.FindControl("L");
                    IsListTitle.Visible = true;
                }
               
                // For a copied (抄送) item the edit button asks for confirmation, because editing
                // the source also updates this copy.
                if (dr["isDuplicated"].ToString() == "1")//是抄送信息
                {
                    LinkButton Editbuttom = (LinkButton)e.Row.FindControl("edit");
                    Label D = (Label)e.Row.FindControl("D");
                    D.Visible = true;
                    confirm(Editbuttom, "这条是抄送信息，源信息修改将会更新此条抄送信息！是否继续编辑？");                                      
                }
                if (dr["validDays"].ToString() == "0")
                {
                    Label V = (Label)e.Row.FindControl("V");
                    V.Visible = true;
                }

            }
        }

        protected void btn_Click(object sender, EventArgs e)
        {
            string listnameStr = "待审信息管理：";
            // Nothing happens when hfidstr holds no ids after trimming commas. The sender's ID
            // maps btnSave to 0, btnPass to 1 and btnNopass to 2.
            string idStr = hfidstr.Value.Trim(',');
            if (idStr == string.Empty) return;

            string control = ((Control)sender).ID;
            switch (control)
            {
                case "btnSave":
                    listnameStr += "保存操作";
                    saveRow(0, listnameStr);
                    break;

                case "btnPass":
                    listnameStr += "审核通过";
                    saveRow(1, listnameStr);
                    break;

                case "btnNopass":
                    listnameStr += "审核不通过";
                    saveRow(2, listnameStr);
                    break;
            }
        }

        private void saveRow(int pass, string opration)
        {
            // titleStr is used as it is, leading commas included, and appears only in the log.
            string titleStr = hftitlestr.Value;
            DataTable table = pageNavi.dtRecords;
            int state = 0;
            // Grid row i must match row i of pageNavi.dtRecords. GridView1_Sorting stores its
            // sorted copy there for this reason.
            for (int i = 0; i < GridView1.Rows.Count; i++)
            {
                GridViewRow gr = GridView1.Rows[i];
                CheckBox cb = (CheckBox)gr.FindControl("cbthis");

                if (cb.Checked)
                {
                    // Code 0 copies isRecommand, GradeId, isTop and gate from the row's dropdowns.
                    // Codes 1 and 2 set passed to the code instead.
                    if (pass == 0)
                    {
                        table.Rows[i]["isRecommand"] = Convert.ToInt32(((DropDownList)gr.FindControl("isRecommand")).SelectedItem.Value);
                        table.Rows[i]["GradeId"] = Convert.ToInt32(((DropDownList)gr.FindControl("gradeDrop")).SelectedItem.Value);
                        table.Rows[i]["isTop"] = Convert.ToInt32(((DropDownList)gr.FindControl("isTop")).SelectedItem.Value);
                        table.Rows[i]["gate"] = Convert.ToInt32(((DropDownList)gr.FindControl("gate")).SelectedItem.Value);
                    }
                    else
                        table.Rows[i]["passed"] = pass;

                    if (ModifyData.updateRow(table.Rows[i], "news", "pkId"))
                        state++;
                }
            }

            // If no row was updated, nothing is shown or logged. If at least one was, the action
            // is logged and the grid and navigation are rebuilt, and an approval (code 1) also
            // calls CreateIndex with an empty string.
            if (state >= 1)
            {
                lbTip.Text = "操作成功 " + state.ToString() + " 行！";

                SetOperationLog(opration, "操作成功", opration + ":" + titleStr, 1);
                //重绑datagrid  
                bindData(pageNavi.currentPage);
                //重绑导航
                AuditingNav.UserId = UserId;
                AuditingNav.GradeId = GradeId;
                AuditingNav.initNav();

                if (pass == 1)
                    CreateIndex("");
            }
        }

        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // url stays # when the code matches no case below, so the redirect then goes to #.
            string url = "#";

            switch (e.CommandName)
            {
                case "edit":
                    {
                        // The edit argument must hold six &-separated parts, in order: pkId, code,
                        // bigClassId, menuId, UseListTitle and isDuplicated. Fewer parts, or a
                        // non-numeric first or sixth part, throws.
                        string CommandArgument = e.CommandArgument.ToString();
                        string[] s = CommandArgument.Split('&');
                        int pkId = Convert.ToInt32(s[0]);
                        string code = s[1];
                        string bigClassId = s[2];
                        string menuId = s[3];
                        string UseListTitle = s[4];
                        int isDuplicated = Convert.ToInt32(s[5]);                    
                        #region 跳转
                        // The lower-cased, trimmed code picks the editor. Text-news codes go to
                        // addNews.aspx and picture or flash codes go to addpicnews.aspx, both with
                        // the code passed on; board, infosearch1 and album go to their own pages
                        // without it. For example, 12&News&3&7&0&0 gives
                        // addNews.aspx?bigClassId=3&menuId=7&code=news&pkId=12.
                        switch (code.ToLower().Trim())
                        {
                            case "news":
                                url = "addNews.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&code=" + code.ToLower().Trim() + "&pkId=" + pkId;
                                break;
                            case "news1":
                                url = "addNews.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&code=" + code.ToLower().Trim() + "&pkId=" + pkId;
                                break;
                            case "bignews":
                                url = "addNews.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&code=" + code.ToLower().Trim() + "&pkId=" + pkId;
                                break;                           
                            case "scrollupnews":
                                url = "addNews.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&code=" + code.ToLower().Trim() + "&pkId=" + pkId;
                                break;
                            case "discuss":
                                url = "addNews.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&code=" + code.ToLower().Trim() + "&pkId=" + pkId;
                                break;
                            case "medianews":
                                url = "addpicnews.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&code=" + code.ToLower().Trim() + "&pkId=" + pkId;
                                break;
                            case "picnews":
                                url = "addpicnews.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&code=" + code.ToLower().Trim() + "&pkId=" + pkId;
                                break;
                            case "scrollpicnews":
                                url = "addpicnews.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&code=" + code.ToLower().Trim() + "&pkId=" + pkId;
                                break;
                            case "scrollflashnews":
                                url = "addpicnews.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&code=" + code.ToLower().Trim() + "&pkId=" + pkId;
                                break;
                            case "scrollflashnews1":
                                url = "addpicnews.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&code=" + code.ToLower().Trim() + "&pkId=" + pkId ;
                                break;
                            case "scrollflashnews2":
                                url = "addpicnews.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&code=" + code.ToLower().Trim() + "&pkId=" + pkId;
                                break;
                            
                            case "picnews1":
                                url = "addpicnews.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&code=" + code.ToLower().Trim() + "&pkId=" + pkId ;
                                break;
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
                        #endregion

                        // edit is raised before Response.Redirect ends the request.
                        edit = true;
                        Response.Redirect(url);
                        break;
                    }
                case "del":
                    {
                        // After the delete, the grid is rebound with currentPageIndex and the
                        // navigation is rebuilt.
                        int id = Convert.ToInt32(e.CommandArgument.ToString());
                        delRow(id);
                        lbTip.Text = "删除成功！";
                        SetOperationLog("待审信息管理：删除新闻", "操作成功", "删除新闻ID：" + id, 1);
                        bindData(currentPageIndex);

                        AuditingNav.UserId = UserId;
                        AuditingNav.GradeId = GradeId;
                        AuditingNav.initNav();
                        break;
                    }
            }
        }

        private void delRow(int pkId)
        {
            GetData get = new GetData();
            DataSet ds = new DataSet();

            // The item is loaded before deletion because its content is still needed after the row
            // is gone. That content is then passed to delRubbishFiles.
            ds = get.NewsByPkId(pkId, GradeId, backGateId);
            DataRow dr = ds.Tables["table"].Rows[0];

            string content = dr["content"].ToString();

            DeleteData del = new DeleteData();
            del.News(pkId);

            Common.DelRubbishFile.delRubbishFiles(content);
        }

        protected void MoveSaveButton_Click(object sender, EventArgs e)
        {
            int bci = 0; int mi = 0; int pkId = 0;
            // If the target or item ids don't parse, an alert script is written and the browser
            // goes back one page without moving anything.
            bool bl1 = int.TryParse(MoveTargetBigClassID.Value.Trim(), out bci);
            bool bl2 = int.TryParse(MoveTargetMenuID.Value.Trim(), out mi);
            bool bl3 = int.TryParse(MoveObjectId.Value.Trim(), out pkId);

            if (!bl1 || !bl2 || !bl3)
            {
                Response.Write("<script>alert('对不起,您没有选择正确的目标栏目!');history.go(-1);</script>");
                return;
            }

            string str = "";
            saveRow(pkId, bci, mi,ref str);
            // str stays empty when the four-argument saveRow refuses the move, so only real moves
            // are logged.
            if (str != "")
            {
                SetOperationLog("待审信息移动：移动操作", "操作成功", "移动操作：" + str, 1);
            }
            bindData(pageNavi.currentPage);

        }
        private void saveRow(int pkId, int bci, int mi, ref string str)
        {
            GetData get = new GetData();
            DataSet ds = new DataSet();
            ds = get.NewsByPkId(pkId, GradeId, backGateId);
            DataRow dr = ds.Tables["table"].Rows[0];
            // Moving needs delete rights on the item's current menu and add rights on the target
            // menu. Otherwise an alert is shown and the row is left unchanged.
            if (!GetMenuPurviewData(Convert.ToInt32(dr["menuId"].ToString())).CanDelete || !GetMenuPurviewData(mi).CanAdd)
            {
                alert("对不起,您没有权限移动该信息");
                return;
            }
            dr["bigClassId"] = bci;
            dr["menuId"] = mi;
            ModifyData.updateRow(dr, "news", "pkId");
            // The item's intactTitle is appended after a full-width comma for the log text.
            str += "，" + dr["intactTitle"].ToString();
        }

        protected void GridView1_Sorting(object sender, GridViewSortEventArgs e)
        {
            // Sorts the records the pager already loaded, in memory, without running a new query.
            DataView srtform = pageNavi.dtRecords.DefaultView;

            // No value, an empty value or desc switches to asc, and asc switches to desc. So the
            // first sort of any column is ascending.
            if (this.ViewState["sortDirection"] == null || this.ViewState["sortDirection"].ToString() == "" || this.ViewState["sortDirection"].ToString() == "desc")
                this.ViewState["sortDirection"] = "asc";
            else
                this.ViewState["sortDirection"] = "desc";
            srtform.Sort = e.SortExpression + " " + this.ViewState["sortDirection"].ToString();

            GridView1.DataSource = srtform;
            GridView1.DataBind();

            // The sorted copy replaces dtRecords so that saveRow's index matching follows the
            // order on screen.
            pageNavi.dtRecords = srtform.ToTable();
        }

    }
}
