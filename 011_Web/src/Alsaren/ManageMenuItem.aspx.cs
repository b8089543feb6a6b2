/*
 * Lets an admin review and save the layout settings of the child columns under one menu node.
 * Page_Load takes the node from the parentId query string, or on failure the first top-level menu
 * the admin may see. It keeps the node in ViewState and calls bigclassDataBind. For a node whose
 * modeId is 1, that method binds the child rows to gvBigclass, loads region positions and template
 * lists, then preselects each row's drop-downs from its menu record. Saving writes every grid row
 * back to its record, and the row delete command removes one child and rebinds.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataAccess;
using System.Data.SqlClient;
using System.Data;


namespace Web.Alsaren
{
    public class ManageMenuItem :AdminPageBase 
    {
        #region 属性
        /// <summary>
        /// Kept in ViewState so the chosen node survives postbacks; it reads as 0 until Page_Load
        /// sets it.
        /// </summary>
        protected int parentId {
            get 
            {
                if (ViewState["parentId"] != null) return Convert.ToInt32(ViewState["parentId"]);
                return 0;
            }
            set 
            {
                ViewState["parentId"] = value;
            }
        }

        /// <summary>
        /// 列表位置
        /// </summary>
        protected DataView positionDv;

        /// <summary>
        /// 文章模式
        /// </summary>
        protected DataSet moreItemDv;

        /// <summary>
        /// 新闻详细
        /// </summary>
        protected DataSet newsinfoDv;

        /// <summary>
        /// 美观模板
        /// </summary>
        protected DataSet artDesignDs;

        #endregion

        #region 控件
        protected HtmlForm form1;
        protected Panel pnlBCAction;
        protected Button btnSavelist;
        protected Button btnSelect;
        protected Button btnAdd;
        protected Button btnEffect;
        protected Label lbts;
        protected GridView gvBigclass;
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            //判断登录
            authorizationAdmin();

            // Binding happens only on the first request; on postbacks the grid rows come back from
            // view state, and those are what Savelist and gvBigclass_RowCommand read.
            if (!IsPostBack)
            {
                try
                {

                    // A missing, non-numeric or not permitted parentId throws here, and the catch
                    // then falls back to the first top-level menu the current admin may see.
                    parentId = Convert.ToInt32(Request.QueryString["parentId"].ToString());
                    // The tree lists every node under an assigned top-level menu, so the node's root is checked.
                    if (!canManageMenu(parentId))
                    {
                        throw new UnauthorizedAccessException();
                    }
                }
                catch
                {
                    DataSet ds = new DataSet();
                    DataAccess.GetData getData = new DataAccess.GetData();
                    // Unless IsEqualAdmin is 4, the fallback looks only at top-level menus linked
                    // to UserId; with 4 it may take any top-level menu.
                    if (IsEqualAdmin != 4)
                    {
                        ds = getData.MenuByParentIdAndAdminId(0, UserId);
                    }

                    else
                    {
                        ds = getData.MenuTreeByParentId(0);
                    }

                    // The first returned row wins; with no rows parentId is 0, the binding below
                    // is skipped, and the panel and grid stay as the markup declares them.
                    if (ds.Tables["table"].Rows.Count > 0)
                    {
                        parentId = Convert.ToInt32(ds.Tables[0].Rows[0]["pkId"].ToString());
                    }
                    else
                    {
                        parentId = 0;
                    }
                }
                //如果存在则绑定数据列表
                if (parentId > 0)
                {
                    bigclassDataBind(parentId);
                }
            }
        }


        //绑定数据列表
        public void bigclassDataBind(int menuId)
        {
            DataSet ds = new DataSet();
            ds = new GetData().MenuByPkId(menuId);

            // Rows[0] assumes menuId has a record; an id without one throws here.
            int modeId = Convert.ToInt32(ds.Tables[0].Rows[0]["modeId"].ToString());

            //如果存在包含子节点则绑定数据列表
            if (modeId == 1)
            {
                // Only modeId 1 shows the action panel and grid; every other value takes the else
                // branch and hides both.
                pnlBCAction.Visible = true;
                gvBigclass.Visible = true;

                // The preview button calls the client function effectPreview with the node's
                // address, and "return false" keeps the click from posting back.
                btnEffect.Attributes["onclick"] = "effectPreview(\"" + ds.Tables[0].Rows[0]["address"].ToString() + "\");return false";

                DataSet dsBigClass = new DataSet();
                GetData getData = new GetData();
                DataView bigclassDv = new DataView();
                dsBigClass = getData.GetBigclassType(menuId);
                bigclassDv = dsBigClass.Tables[0].DefaultView;
                // The filter narrows only the view bound to the grid; bigclassDv.Table still holds
                // every row GetBigclassType returned, and the count check before the row loop
                // reads that unfiltered table.
                bigclassDv.RowFilter = "modeId=4";
                gvBigclass.DataSource = bigclassDv;
                gvBigclass.DataBind();

                //列表位置
                positionDv = new DataView();
                positionDv = GetPositionDv(menuId);

                //查询列表位置是否重复
                DataTable ddt = positionDv.ToTable(false, "NumField");	//获取全部行，包括其中的重复行
                DataTable dt2 = positionDv.ToTable(true, "NumField");	//获取不重复的表，不包括其中的重复行

                // Duplicates show as a shorter distinct table: NumField values 1, 2, 2 give 3 rows
                // against 2, so the flag becomes "YES" and the warning label is filled.
                if (ddt.Rows.Count == dt2.Rows.Count)
                {
                    // Savelist calls ToString() on this flag, so a save expects an earlier bind on
                    // this branch to have set it.
                    ViewState["isRepeat"] = "NO";
                    lbts.Text = "";
                }
                else
                {
                    ViewState["isRepeat"] = "YES";
                    lbts.Text = "本频道页模版中存在重复的栏目区ID，这些位置无法正常放置栏目。请检查！";

                }

                moreItemDv = new GetData().LayoutTemplateByType(1);
                newsinfoDv = new GetData().LayoutTemplateByType(0);
                artDesignDs = new GetData().ArtDesignTemplate();

                // Binds the whole page, grid included, after the fields above are set; the row
                // loop below runs after it so it works on the rows and list items this binding
                // produced.
                this.DataBind();

                if (bigclassDv.Table.Rows.Count != 0)
                {
                    foreach (GridViewRow gvr in gvBigclass.Rows)
                    {
                        int bigclassId;
                        // Cells[0] holds the row's menu id as text; non-numeric text leaves
                        // bigclassId at 0.
                        int.TryParse(gvr.Cells[0].Text, out bigclassId);


                        GetData get = new GetData();
                        DataSet ds2 = get.GetTemplateByMenuId(bigclassId);
                        // templateId stays 0 when the menu has no template row, so only a stored
                        // value of 58 disables the more-item list.
                        int templateId = 0;
                        if (ds2.Tables[0].Rows.Count > 0)
                          int.TryParse(ds2.Tables[0].Rows[0]["templateId"].ToString(), out templateId);

                        //未生效更多项
                        if (templateId == 58)
                        {
                            ((DropDownList)gvr.FindControl("ddlMoreItem")).Enabled = false;
                        }


                        // The row's own menu record supplies the saved values passed to the three
                        // dropDownValue calls below.
                        DataRow dr = new GetData().MenuById(bigclassId).Tables[0].Rows[0];


                        //类别列表位置绑定choice
                        dropDownValue(((DropDownList)gvr.FindControl("ddlPosition")), dr["itemId"].ToString());

                        //类别更多项绑定choice
                        dropDownValue(((DropDownList)gvr.FindControl("ddlMoreItem")), dr["layoutTemplateId"].ToString());

                        //类别新闻信息绑定choice
                        dropDownValue(((DropDownList)gvr.FindControl("ddlNewsInfoItem")), dr["newsTemplateId"].ToString());


                        //类别美观列表绑定choice
                        ListItem li = new ListItem("不启用", "0");
                        DropDownList ddl = (DropDownList)gvr.FindControl("ddlArtDesign");
                        // The "不启用" entry with value 0 goes to the top of the list on each bind;
                        // dropDown runs only when artDesignTemplateId is not empty, so an empty
                        // column leaves the list's own selection.
                        ddl.Items.Insert(0, li);
                        if (dr["artDesignTemplateId"].ToString() != "")
                        {
                            dropDown(ddl, Convert.ToInt32(dr["artDesignTemplateId"].ToString()));
                        }

                        //确认删除
                        confirm(((LinkButton)gvr.FindControl("del")), "你确定要删除“" + ((LinkButton)gvr.FindControl("del")).CommandArgument.ToString() + "”项吗？");

                        //接口标签
                        foreach (DataRow dr1 in positionDv.Table.Rows)
                        {
                            if (dr1["NumField"].ToString() == gvr.Cells[14].Text.Trim())
                            {
                                dr1["itemWidth"].ToString();
                            }
                        }

                        //如果栏目为投稿栏目，则位置设为不可选
                        if (new PurviewUtility().IsContributeClass(Convert.ToInt32(gvr.Cells[0].Text)))
                        {
                            ((DropDownList)gvr.FindControl("ddlPosition")).Enabled = false;
                            ((DropDownList)gvr.FindControl("ddlArtDesign")).Enabled = false;
                        }
                    }
                }
            }
            else
            {
                pnlBCAction.Visible = false;
                gvBigclass.Visible = false;
            }

        }
        //列表位置
        private DataView GetPositionDv(int menuId)
        {
            DataSet ds = new DataSet();
            DataAccess.GetData getData = new DataAccess.GetData();
            // When the menu has no layout template row, GetRegionNamesDv receives 0 and an empty
            // name string.
            ds = getData.LayoutTemplateByMenuId(menuId);
            int regionNum = 0;
            string regionNames = "";
            if (ds.Tables["table"].Rows.Count != 0)
            {
                regionNum = Convert.ToInt32(ds.Tables["table"].Rows[0]["itemNum"].ToString());
                regionNames = ds.Tables["table"].Rows[0]["itemName"].ToString();
            }
            return GetRegionNamesDv(regionNames, regionNum);
        }
        //保存列表
        private void Savelist()
        {
            int bigClassId;
            bool TurnOn = false;

            //新闻模板是否及时生效
            TurnOn = Common.Config.IsRefreshNewsTemplate;

            foreach (GridViewRow gvr in gvBigclass.Rows)
            {
                // Convert.ToInt32 throws on a non-numeric cell and ends the save part-way, after
                // the rows before it have been written.
                bigClassId = Convert.ToInt32(gvr.Cells[0].Text.Trim());

                // Each row reloads its current record and overwrites only the columns below before
                // updateRow writes it back, so other columns keep their stored values.
                DataTable dtbc = new DataAccess.GetData().MenuByPkId(bigClassId).Tables[0];


                DataRow drpkid = dtbc.Rows[0];


                drpkid["gate"] = Convert.ToInt32(((DropDownList)gvr.FindControl("ddlGate")).SelectedItem.Value);

                //列表位置
                drpkid["itemId"] = ((DropDownList)gvr.FindControl("ddlPosition")).SelectedItem.Value;


                //导航设置
                if (((HtmlInputCheckBox)gvr.FindControl("navigate")).Checked)
                {

                    drpkid["navigate"] = 1;
                }
                else
                {
                    drpkid["navigate"] = 0;
                }

                //分页更多项
                drpkid["layoutTemplateId"] = ((DropDownList)gvr.FindControl("ddlMoreItem")).SelectedItem.Value;


                //新闻信息
                drpkid["newsTemplateId"] = ((DropDownList)gvr.FindControl("ddlNewsInfoItem")).SelectedItem.Value;

                //美观列表
                drpkid["artDesignTemplateId"] = ((DropDownList)gvr.FindControl("ddlArtDesign")).SelectedItem.Value;

                //如果启用新闻模板即时生效
                if (TurnOn)
                {
                    DataAccess.ModifyData urNews = new ModifyData();
                    // Runs before updateRow and uses the newsTemplateId just taken from the list,
                    // with the record's bigClassId column, so the news update sees the new choice
                    // before the menu row itself is saved.
                    urNews.UpdateNewsNewTemplateByBigClassId(Convert.ToInt32(drpkid["bigClassId"].ToString()), Convert.ToInt32(drpkid["newsTemplateId"].ToString()));
                }
                // Writes the changed row to table "menu", keyed on column "pkid".
                DataAccess.ModifyData.updateRow(drpkid, "menu", "pkid");
            }

            // Both messages follow a completed save; they differ only by the flag set in
            // bigclassDataBind.
            if (ViewState["isRepeat"].ToString() == "YES")
            {
                alert("列表已保存（但由于本频道页模版中存在重复的栏目区ID，这些位置无法正常放置栏目。请检查！）");
            }
            else
            {
                alert("列表保存成功");
            }

            SetOperationLog("系统菜单及栏目管理：保存表格内容", "操作成功", "", 0);

        }

        //删除行
        private void delRow(int pkid, string name)
        {
            // menuId is set only after the record is read, so a failure before that point makes
            // the catch rebind with 0.
            int menuId = 0;
            DataAccess.DeleteData deleteData = new DataAccess.DeleteData();
            try
            {
                DataSet ds1 = new DataSet();
                ds1 = new GetData().MenuByPkId(pkid);

                // The second column of the deleted node's record gives the menu to rebind; it is
                // read before deleteData.Menu because the record is gone afterwards.
                menuId = Convert.ToInt32(ds1.Tables[0].Rows[0][1].ToString());
                deleteData.Menu(pkid);
                SetOperationLog("网站布局设置：删除系统栏目", "操作成功", "删除系统栏目：" + name, 0);
                bigclassDataBind(menuId);
            }
            catch
            {
                SetOperationLog("网站布局设置：删除系统栏目", "操作失败", "删除失败名称：" + name, 0);
                bigclassDataBind(menuId);
            }
        }
        #region GridView的按钮事件
        /// <summary>
        /// 按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Btn_Click(object sender, EventArgs e)
        {
            // Dispatches on the clicked button's ID; only "btnSavelist" has a case, so other
            // buttons wired here do nothing.
            switch (((Button)sender).ID)
            {
                //保存表格内容
                case "btnSavelist":
                    Savelist();
                    break;

            }
        }

        /// <summary>
        /// GridView单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gvBigclass_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // The command source is taken to be a LinkButton placed directly in a cell, so Parent
            // is the cell and Parent.Parent the row.
            GridViewRow gvr = (GridViewRow)((LinkButton)e.CommandSource).Parent.Parent;
            //pkid
            int pkid = Convert.ToInt32(gvBigclass.DataKeys[gvr.RowIndex].Value);
          
            //名称
            string delName = e.CommandArgument.ToString();
            switch (e.CommandName)
            {
                //删除
                case "del":
                   
                    delRow(pkid,delName);
                    break;
            }
        }
        #endregion
    }
}
