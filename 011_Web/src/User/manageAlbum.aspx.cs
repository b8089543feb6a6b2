/*
 * Lists albums for a back-office user and lets them edit, add, save and delete them, and also
 * provides a second page class for shared public news records. Page_Load checks rights, then binds
 * the grid from the data layer on the first request. The bound DataSet is kept in ViewState so
 * button handlers can match grid rows to data rows on postback. Row commands and buttons either
 * redirect to editor pages or write changes through the data layer, then log the action and
 * rebind.
 */
using System;
using System.Data.SqlClient;
using DataAccess;

namespace Web.User
{
    public class manageAlbum : UserPageBase
    {
        protected string[] pageUrl;
        /// <summary>
        /// Base address given to the pager so page links keep the current bigClassId and menuId.
        /// </summary>
        private string currentUrl { get { return "manageAlbum.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId; } }
        protected System.Data.DataTable dt_grade;
        private bool canManage = false;
        protected System.Web.UI.HtmlControls.HtmlForm newsMange;
        protected System.Web.UI.WebControls.Label lbpageNav;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnAdd;
        protected System.Web.UI.WebControls.Button btnDel;
        protected System.Web.UI.WebControls.Label lbTip;
        protected System.Web.UI.WebControls.HiddenField hfidstr;
        protected System.Web.UI.WebControls.HiddenField hftitlestr;
        protected System.Web.UI.WebControls.GridView GridView1;
        protected System.Web.UI.WebControls.Label showPage;

        protected void Page_Load(object sender, EventArgs e)
        {
            ret = Request.Url.ToString();
            
            // Passes canManage by reference so the check can set it; it stays false unless the
            // call changes it.
            authorizationUser(menuId, ref canManage);


            Common.DelRubbishFile.delRubbishFiles();
            // Binding runs only on the first request, so postbacks keep the grid and the ViewState
            // copies built here.
            if (!IsPostBack)
             {
                 if (bigClassId != 0)
                 {
                     init();
                     bindData(currentPageIndex);
                 }
                 else
                 {
                     // Without a bigClassId there is no album list to show, so the user is sent
                     // back to the info list.
                     Response.Redirect("manageInfos.aspx");
                 }
                }
         }

        private void init()
        {
            lbpageNav.Text = GetPageNav(menuId);
            // Button state is first set from the menu's rights data, and canManage is applied on
            // top of it below.
            IC.InitAddButton(btnAdd, MenuPurviewData);
            IC.InitDelButton(btnDel, MenuPurviewData);
            // A button stays enabled only if the rights data enabled it and canManage is true; if
            // either is false, it is disabled.
            btnAdd.Enabled = (btnAdd.Enabled == true ? canManage : false);
            btnDel.Enabled = (btnDel.Enabled == true ? canManage : false);

            DataAccess.GetData gd = new DataAccess.GetData();
            System.Data.DataSet ds_grade = gd.Grade();
            System.Data.DataView dv_dept = new System.Data.DataView();
            dv_dept.Table = ds_grade.Tables[0];
            dv_dept.RowFilter = "pkId<=" + GradeId;
            // The grade table goes into ViewState so bindData can read it again on postback
            // without querying.
            this.ViewState["grade"] = dv_dept.Table;
        }
        private void bindData(int currentPage)
        {
            // Reads the grade table that init stored, so init must run before the first bind.
            dt_grade = (System.Data.DataTable)this.ViewState["grade"];
            System.Data.DataSet ds = new System.Data.DataSet();
            DataAccess.GetData gd = new DataAccess.GetData();
            ds = gd.GetAlbumData(0, menuId,bigClassId);
            // The pager gets its total from a separate count query rather than from the rows in
            // ds, and writes its links into showPage.
            TurnOverPageByManage(currentPageIndex, ModifyData.newsBigClassIdCount(bigClassId, GradeId,backGateId,"album", 0), pageSize, currentUrl, showPage);
            // Keeps the bound DataSet for Btn_Click, which maps grid row i to table row i and
            // checks delete ids against it.
            this.ViewState["ds"] = ds;

            GridView1.DataSource = ds;
            GridView1.DataBind();
        }

        #region GridView事件
        protected void GridView1_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            if (e.Row.RowType == System.Web.UI.WebControls.DataControlRowType.DataRow)
            {
                System.Data.DataRowView drv = (System.Data.DataRowView)e.Row.DataItem;

                System.Web.UI.WebControls.DropDownList isTop = (System.Web.UI.WebControls.DropDownList)e.Row.FindControl("isTop");
                // Each data row's isTop list is filled according to the menu's rights data.
                IC.InitDropDownList(isTop, null, null, null, MenuPurviewData);

                // Users who can edit or audit see the "edit" link; all others see "edit1".
                if (MenuPurviewData.CanEdit || MenuPurviewData.CanAudit)
                {
                    ((System.Web.UI.WebControls.LinkButton)e.Row.FindControl("edit")).Visible = true;
                }
                else
                {
                    ((System.Web.UI.WebControls.LinkButton)e.Row.FindControl("edit1")).Visible = true;
                }
            }
        }
        protected void GridView1_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
        {
            // CommandArgument must be a numeric album id; any other text makes the conversion
            // throw.
            int id = System.Convert.ToInt32(e.CommandArgument.ToString());
            string url;
            switch (e.CommandName)
            {
                case "edit":
             
                    // Sets the inherited edit flag so the editor page opens in edit mode rather
                    // than add mode.
                    edit = true;
                    url = "addAlbum.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&pkId=" + id;
                    // Response.Redirect(string) ends the response, so the break after it is not
                    // reached.
                    Response.Redirect(url);
                    break;
                case "add":
                    // The "add" command opens the photo list for the album, passing its id as
                    // albumid.
                    url = "managePhoto.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId + "&albumid=" + id;
                    Response.Redirect(url);
                    break;
                default:
                    url = "";
                    break;
            }
        }
        #endregion
        #region 按钮事件
        protected void Btn_Click(object sender, EventArgs e)
        {
            string url = "#";
            // Strips leading and trailing commas from the selected ids, so ",3,7," becomes "3,7";
            // if nothing is selected the result is empty.
            string id = hfidstr.Value.Trim(char.Parse(","));
            string idTitle = hftitlestr.Value;
            int iResult = 0;
            switch (((System.Web.UI.Control)sender).ID)
            {
                case "btnAdd":
               
                    edit = false;
                    url = "addAlbum.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId;
                    Response.Redirect(url);
                    break;
                case "btnSave":
                    if (id == string.Empty)
                    {
                        // With no selection, the handler returns without saving, logging or
                        // rebinding.
                        return;
                    }
                    
                    // Uses the ViewState copy of the bound data, so row order must still match the
                    // grid's row order.
                    System.Data.DataTable dt =((System.Data.DataSet)this.ViewState["ds"]).Tables[0];

                    for (int i = 0; i < GridView1.Rows.Count; i++)
                    {
                        System.Web.UI.WebControls.GridViewRow gr = GridView1.Rows[i];
                        if(((System.Web.UI.WebControls.CheckBox)GridView1.Rows[i].FindControl("cbthis")).Checked)
                        {
                         
                            // Only checked rows are copied into the table, taking isTop, gradeId
                            // and gate from their dropdowns.
                            dt.Rows[i]["isTop"] = System.Convert.ToInt32(((System.Web.UI.WebControls.DropDownList)gr.FindControl("isTop")).SelectedValue);
                            dt.Rows[i]["gradeId"] = System.Convert.ToInt32(((System.Web.UI.WebControls.DropDownList)gr.FindControl("gradeDrop")).SelectedValue);
                            dt.Rows[i]["gate"] = System.Convert.ToInt32(((System.Web.UI.WebControls.DropDownList)gr.FindControl("gate")).SelectedValue);
                            int priority;
                            // A Priority that does not parse as an integer leaves the stored value
                            // unchanged instead of failing.
                            if (int.TryParse(((System.Web.UI.WebControls.TextBox)gr.FindControl("Priority")).Text, out priority))
                            {
                                dt.Rows[i]["Priority"] = priority;
                            }
                            // Writes the changed row back to the album table, keyed on pkid.
                            ModifyData.updateRow(dt.Rows[i], "album", "pkid");
                        }
                        iResult += 1;
                    }

                    if (iResult >= 1)
                    {
                        // The alert, log entry and rebind happen only when the counter is at least
                        // one.
                        alert("保存成功！");
                        SetOperationLog("相册管理：保存相册", "操作成功", "保存相册成功！", 1);
                        bindData(currentPageIndex);
                    }

                    break;
                case "btnDel":
                    if (id == string.Empty)
                    {
                        return;
                    }
                    // The ids are comma-separated, so "3,7" yields two albums to delete.
                    string[] arrid = id.Split(char.Parse(","));

                    iResult = 0;
                    foreach (string s in arrid)
                    {
                        int delId = System.Convert.ToInt32(s);
                        // Unless ManageAll is 1, ids that are not in the bound DataSet are
                        // skipped, so only albums on the current page can be deleted.
                        if (ManageAll != 1 && ((System.Data.DataSet)this.ViewState["ds"]).Tables[0].Select("pkId = " + delId).Length == 0)
                            continue;
                        //删除相册里的所有照片
                        System.Data.DataSet ds = new System.Data.DataSet();
                        DataAccess.GetData gd = new DataAccess.GetData();
                        Convert.ToInt32(s);
                        // Loads the album's photos so each one can be deleted by its pkId before
                        // the album row is removed.
                        ds = gd.GetPhoto(System.Convert.ToInt32(s));
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                            {

                                DataAccess.DeleteData dd = new DataAccess.DeleteData();
                                dd.News(System.Convert.ToInt32(ds.Tables[0].Rows[i]["pkId"].ToString()));

                            }
                        }
                        // The counter rises only when the album row delete returns true; for ids
                        // "3,7" where 7 fails, the alert reports 1 row.
                        bool isOk = DataAccess.DeleteData.delRow(System.Convert.ToInt32(s), "album", "pkid");
                        if (isOk)
                        {
                            iResult++;
                        }
                    }
                    if (iResult >= 1)
                    {
                        alert("已删除 " + iResult.ToString() + " 行！");                       
                        SetOperationLog("相册管理：删除相册", "操作成功", "删除相册：" + idTitle, 1);
                        // Rebinding refreshes the grid and the ViewState DataSet so they no longer
                        // contain deleted rows.
                        bindData(currentPageIndex);
                    }
                   
                    break;

                default:
                    url = "";
                    break;
            }
        }

        #endregion
    }
    /// <summary>
    /// Admin page that lists all shared public news and sets their passed and isTop values, or
    /// deletes them; only users with IsAdmin equal to 4 are served.
    /// </summary>
    public class manageASPAPP : UserPageBase
    {
        protected string[] pageUrl;
    	
        /// <summary>
        /// Fixed pager base URL; the dummy query string lets page parameters be appended with
        /// "&amp;".
        /// </summary>
        private string currentUrl{get{return "manageASPAPP.aspx?a=a";}}
		private int recordCount;
		protected int pageCount;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnAdd;
        protected System.Web.UI.WebControls.Button btnDel;
        protected System.Web.UI.WebControls.HiddenField hfidstr;
        protected System.Web.UI.WebControls.HiddenField hftitlestr;
        protected System.Web.UI.WebControls.DataGrid newsGrid;
        protected System.Web.UI.WebControls.Label showPage;
   	
		#region 页面加载
		protected void Page_Load(object sender, System.EventArgs e)
        {
            ret = Request.Url.ToString();
            //判断是否有权限
            CheckSession();
            // Any other admin level gets a message, and Response.End stops the page before any
            // binding.
            if (IsAdmin != 4) { Response.Write("检测到您正在越权操作。"); Response.End(); }
			if (!IsPostBack)
			{
				if (IsAdmin==4)
				{
					// Any exception while binding is reported as a bad connection setting for the
					// site-group database, and the response ends.
					try
					{
						newsGridDataBind(currentPageIndex);
					}
					catch{Response.Write("检测到连接站群数据库的参数配置不正确。");Response.End();}
				}
				else
				{
                    Response.Write("检测到您正在越权操作。"); Response.End();
				}
			}//end if (!IsPostBack)
		}

        #endregion


        private void newsGridDataBind(int currentPage)
        {
            System.Data.DataSet dblPublicNews = new System.Data.DataSet();
            DataAccess.GetData gd = new DataAccess.GetData();
            // The data layer fills pageCount and recordCount by reference; recordCount then sizes
            // the pager.
            dblPublicNews = gd.GetPublicNewsListAll(currentPage, pageSize, ref pageCount, ref recordCount);
            TurnOverPageByManage(currentPageIndex, recordCount, pageSize, currentUrl, showPage);
            newsGrid.DataSource = dblPublicNews;
            newsGrid.DataBind();
            // Titles longer than 20 characters are cut to 19 plus "...", so a 25-character title
            // becomes 22 characters, while the tooltip keeps the full text.
            foreach (System.Web.UI.WebControls.DataGridItem dr in newsGrid.Items)
            {
                ((System.Web.UI.WebControls.HyperLink)dr.FindControl("intactTitle")).ToolTip = ((System.Web.UI.WebControls.HyperLink)dr.FindControl("intactTitle")).Text;
                if (((System.Web.UI.WebControls.HyperLink)dr.FindControl("intactTitle")).Text.Length > 20)
                {
                    ((System.Web.UI.WebControls.HyperLink)dr.FindControl("intactTitle")).Text = ((System.Web.UI.WebControls.HyperLink)dr.FindControl("intactTitle")).Text.Substring(0, 19) + "...";
                }
            }
        }

        /// <summary>
        /// 增加， 删除按钮
        /// </summary>
        protected void Btn_Click(object sender, EventArgs e)
        {
            // Every branch ends with the redirect below, so the button cases only choose the
            // target; the default target "#" is used for unknown senders.
            string url = "#";
            switch (((System.Web.UI.Control)sender).ID)
            {
                case "btnAdd":
                    edit = false;
                    url = "PublicNews.aspx";

                    break;
                case "btnSave":
 
                    string strTitle = "";
                    string id = hfidstr.Value.Trim(char.Parse(","));
                    string idTitle = hftitlestr.Value;
                    if (id == string.Empty)
                    {
                        return;
                    }
                    string[] arrid = id.Split(char.Parse(","));
                    // Each selected id is matched against every grid item through the pkId in the
                    // second cell, and only matches are saved.
                    foreach (string s in arrid)
                    {
                        foreach (System.Web.UI.WebControls.DataGridItem dgi in newsGrid.Items)
                        {
                            int pkId = System.Convert.ToInt32(dgi.Cells[1].Text);
                            if (pkId == System.Convert.ToInt32(s))//判断进到循环的值是否在选择id内
                            {
                                string intactTitle = ((System.Web.UI.WebControls.HyperLink)dgi.FindControl("intactTitle")).Text;
                                // Reads the pass and isTop dropdowns of the matched row; the
                                // values must be integers.
                                int iPass = System.Convert.ToInt32(((System.Web.UI.WebControls.DropDownList)dgi.FindControl("pass")).SelectedItem.Value);
                                int isTop = System.Convert.ToInt32(((System.Web.UI.WebControls.DropDownList)dgi.FindControl("isTop")).SelectedItem.Value);
                                saveRow(pkId, iPass, isTop);
                                // Collects saved titles for the log, each one prefixed with a
                                // full-width comma.
                                strTitle += "，" + intactTitle;
                            }
                        }

                    }
                    SetOperationLog("主站信息共享管理：保存新闻", "操作成功", "保存新闻：" + strTitle, 1);
               
                    // Redirecting back to the page reloads the list with the saved values.
                    url = "manageASPAPP.aspx";
         
                    break;
                #region  删除
                case "btnDel":

                    string ids = hfidstr.Value.Trim(char.Parse(","));
                    string idTitles = hftitlestr.Value;
                    if (ids == string.Empty)
                    {
                        return;
                    }
                    string[] arrids = ids.Split(char.Parse(","));
                    // Every listed id is deleted, without checking it against the rows shown in
                    // the grid.
                    for (int i = 0; i < arrids.Length; i++)
                    {
                        delRow(System.Convert.ToInt32(arrids[i]));
                    }
                    SetOperationLog("主站信息共享管理：删除新闻", "操作成功", "删除新闻：" + idTitles, 1);
                 
                    url = "manageASPAPP.aspx";
           
                    break;
                #endregion
                default:
                    break;
            }

            // For btnAdd this opens the editor in add mode, because edit was set to false above.
            Response.Redirect(url);

        }

        #region 删除RSS数据，修改RSS数据
        /// <summary>
        /// 删除RSS数据
        /// </summary>
        private void delRow(int pkId)
        {
            DataAccess.GetData gd = new DataAccess.GetData();
            // Deletion is left entirely to the data layer, keyed by the record's pkId.
            gd.DeletePublicNewsASPAPP(pkId);
        }
        /// <summary>
        /// 修改RSS
        /// </summary>
        private void saveRow(int pkId, int pass, int isTop)
        {
            DataAccess.GetData gd = new DataAccess.GetData();
            System.Data.DataSet ds = new System.Data.DataSet();

            // Loads the current record first so only passed and isTop change and the other columns
            // are written back unchanged.
            ds = gd.GetPublicNewsByPkId(pkId);
            // The row is read from the table named "table"; if no row exists for the pkId, Rows[0]
            // throws.
            System.Data.DataRow dr = ds.Tables["table"].Rows[0];
            dr["passed"] = pass;
            dr["isTop"] = isTop;
            DataAccess.ModifyData md = new DataAccess.ModifyData();
            md.NewsASPAPP(dr);
        }
        /// <summary>
        /// 编辑
        /// </summary>
        protected void newsGrid_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // The record id is read from the item's second cell, the same cell the save handler
            // matches on.
            int id = System.Convert.ToInt32(e.Item.Cells[1].Text);
            string url;
            switch (e.CommandName)
            {
                case "edit":
                    // flag=1 with the id opens the editor on an existing record; commands other
                    // than "edit" redirect to an empty URL.
                    url = "PublicNews.aspx?flag=1&id=" + id;
                    edit = true;
                    break;
                default:
                    url = "";
                    break;

            }
            Response.Redirect(url);

        }


        #endregion
	}
}
