  /*
   * Code-behind for an admin page that manages the site menu tree of channels, menus, links and
   * columns. The parent node id is kept in ViewState, and every navigation or command rebinds the
   * grid through menuDataBind. That method picks rows by parent and mode, sets which columns and
   * buttons are visible, and sets up each row's controls. menuNavDataBind then rebuilds the
   * breadcrumb by walking up the parent chain. saveGrid_Click reloads each grid row's database
   * record, copies the edited values into it and writes it back.
   */
  using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using System.Web.UI.HtmlControls;
using DataAccess;
using Common;
using webBase;

namespace Web.Alsaren {
  public class manageMenu : AdminPageBase {
    protected string[] sectionName;
    /// <summary>
    /// Count of entries filled into menuSet/menuPkId during one breadcrumb build; it is not reset
    /// by menuNavDataBind.
    /// </summary>
    protected int menuNum;
    /// <summary>
    /// Breadcrumb names collected child-first by menuNavBuild; menuNavDataBind sizes it at 20, so
    /// an ancestor chain plus the root entry must fit in 20 slots.
    /// </summary>
    protected string[] menuSet;
    protected int[] menuPkId;
    public int flag;
    /// <summary>
    /// Region names for the current parent's layout; set only when the parent id is nonzero, as are
    /// the three template sets below.
    /// </summary>
    protected DataView positionDv;
    protected DataSet moreItemDv;
    protected DataSet newsinfoDv;
    protected DataSet artDesignDs;
    protected HtmlForm mainMenu;
    protected DataList menuNav;
    protected Button saveGrid;
    protected Button btnAdd;
    protected Button itemEdit;
    protected Button effect;
    protected DataGrid menu;

    /// <summary>
    /// Checks admin rights on every request; the query string is parsed only on first load, since
    /// later postbacks take parentId from ViewState.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e) {
      authorizationAdmin();
      if (!IsPostBack) {
        //解析传入的参数

        if (Request.QueryString.Count == 1) {
          try {
            // With a single parameter its name is ignored and only its value is used; a
            // non-numeric value falls back to the root (0).
            parentId = Convert.ToInt32(Request.QueryString[0].ToString());
          } catch {
            parentId = 0;
          }
        } else if (Request.QueryString.Count == 2) {
          // Unlike the single-parameter case, this conversion has no fallback, so a missing or
          // non-numeric parentid throws.
          parentId = Convert.ToInt32(Request.QueryString["parentid"].ToString());
        } else {
          parentId = 0;
        }

        menuDataBind(parentId, istype);
      }
    }

    /// <summary>
    /// Backed by ViewState so the current parent survives postbacks; 0 (the root) when nothing has
    /// been stored yet.
    /// </summary>
    protected int parentId {
      get {
        if (this.ViewState["parentId"] != null)
          return Convert.ToInt32(this.ViewState["parentId"]);
        else
          return 0;
      }
      set { this.ViewState["parentId"] = value; }
    }

    /// <summary>
    /// Read fresh from the query string on each access: 0 unless there are at least two parameters,
    /// and 0 if istype is absent or not numeric.
    /// </summary>
    protected int istype {
      get {
        try {
          if (Request.QueryString.Count > 1)
            return Convert.ToInt32(Request.QueryString["istype"].ToString());
          else
            return 0;
        } catch {
          return 0;
        }
      }
    }

    /// <summary>
    /// 根据父类ID和标识判断哪些设置要显示
    /// </summary>
    /// <param name="parentid"></param>
    /// <param name="istype"></param>
    private void menuDataBind(int parentid, int istype) {
      GetData dataAccess = new GetData();
      DataSet dsMenu = new DataSet();
      // Types 1 and 2 list every child of the parent; otherwise only an admin whose IsEqualAdmin
      // is 4 sees all children, and any other admin gets the list filtered by UserId.
      if (istype == 1 || istype == 2) {
        dsMenu = dataAccess.MenuByParentId(parentid);
      } else {
        if (IsEqualAdmin != 4) {
          dsMenu = dataAccess.MenuByParentIdAndAdminId(parentid, UserId);
        } else {
          dsMenu = dataAccess.MenuByParentId(parentid);
        }
      }

      DataView dv = new DataView();
      dv.Table = dsMenu.Tables["table"];
      // At the root the add button and column 12 are shown; below the root the layout regions and
      // template lists are loaded for the column rows' dropdowns.
      if (parentid == 0) {
        btnAdd.Visible = true;
        menu.Columns[12].Visible = true;
      } else {
        menu.Columns[12].Visible = false;

        positionDv = new DataView();
        positionDv = GetPositionDv(parentid);

        this.DataBind();
        moreItemDv = new GetData().LayoutTemplateByType(1);
        newsinfoDv = new GetData().LayoutTemplateByType(0);
        artDesignDs = new GetData().ArtDesignTemplate();
      }

      // Type 1 (and 3, with the same layout) hides column rows (modeId 4) and shows the
      // channel/menu columns; type 2 shows only column rows with the layout and template columns;
      // type 0 applies no filter and leaves visibility unchanged.
      switch (istype) {
        case 1://查询子频道，栏目无操作
          dv.RowFilter = "modeId<>4";
          btnAdd.Visible = true;
          itemEdit.Visible = false;
          effect.Visible = false;
          menu.Columns[4].Visible = false;
          menu.Columns[6].Visible = true;
          menu.Columns[3].Visible = true;
          menu.Columns[5].Visible = false;
          menu.Columns[8].Visible = false;
          menu.Columns[9].Visible = false;
          menu.Columns[10].Visible = false;
          break;
        case 2://查询栏目，能调用布局
          dv.RowFilter = "modeId=4";

          btnAdd.Visible = false;
          itemEdit.Visible = true;
          effect.Visible = true;
          // The preview button is tied to the parent stored in ViewState and returns false so it
          // does not post back.
          effect.Attributes["onclick"] = "effectPreview(" + parentId + ");return false";
          menu.Columns[4].Visible = true;
          menu.Columns[6].Visible = false;
          menu.Columns[3].Visible = false;
          menu.Columns[5].Visible = true;
          menu.Columns[8].Visible = true;
          menu.Columns[9].Visible = true;
          menu.Columns[10].Visible = true;
          break;
        case 3://返回上页
          dv.RowFilter = "modeId<>4";
          btnAdd.Visible = true;
          itemEdit.Visible = false;
          effect.Visible = false;
          menu.Columns[4].Visible = false;
          menu.Columns[6].Visible = true;
          menu.Columns[3].Visible = true;
          menu.Columns[5].Visible = false;
          menu.Columns[8].Visible = false;
          menu.Columns[9].Visible = false;
          menu.Columns[10].Visible = false;
          // Both branches store the argument, so returning through the breadcrumb or after a
          // delete updates the remembered parent.
          if (parentid == 0) {
            parentId = 0;
          } else {
            parentId = parentid;
          }
          break;
      }
      menu.DataSource = dv;
      menu.DataBind();

      //删除时的JS提示
      if (dv.Table.Rows.Count != 0) {
        #region
        foreach (DataGridItem di in menu.Items) {
          // Cell 19 carries the row's mode id, which decides which row actions appear and how the
          // name cell is rendered.
          string modeID = di.Cells[19].Text.Trim();
          switch (modeID) {
            case "1":
              ((LinkButton)di.FindControl("manage")).Visible = true;
              ((LinkButton)di.FindControl("subchannel")).Visible = true;
              // A channel page's name becomes a link that opens that page's index.aspx in a new
              // window, keyed by the row's pkId from cell 0.
              di.Cells[1].Text = ConvertString.url(di.Cells[1].Text, PathPrefix + "index.aspx?pkId=" + di.Cells[0].Text, "_blank");
              confirm((LinkButton)di.FindControl("del"), "你确定要删除“" + ((LinkButton)di.FindControl("del")).CommandArgument.ToString() + "”页及其下的所有栏目和子频道吗？");
              break;
            case "2":
              ((LinkButton)di.FindControl("insert")).Visible = true;
              confirm((LinkButton)di.FindControl("del"), "你确定要删除“" + ((LinkButton)di.FindControl("del")).CommandArgument.ToString() + "”菜单及其所有的子菜单和栏目吗？");
              break;
            case "4":
            case "3":
              // Mode 4 (column) rows get three template dropdowns and a selection loaded from the
              // grid cells; mode 3 rows only get a link.
              if (modeID == "4") {
                //绑定模板列表
                DropDownList ddlMoreItem = (DropDownList)di.FindControl("moreItem");
                ddlMoreItem.DataSource = moreItemDv;
                ddlMoreItem.DataBind();

                DropDownList ddlNewsInfoItem = (DropDownList)di.FindControl("NewsInfoItemDropDownList");
                ddlNewsInfoItem.DataSource = newsinfoDv;
                ddlNewsInfoItem.DataBind();

                DropDownList ddlArtDesign = (DropDownList)di.FindControl("artDesignDropDownList");
                ddlArtDesign.DataSource = artDesignDs;
                ddlArtDesign.DataBind();


                int menuId = 0;
                int.TryParse(di.Cells[0].Text, out menuId);
                GetData getData = new GetData();
                DataSet ds_menu = getData.GetTemplateByMenuId(menuId);
                int templateId = 0;
                // A column with no template row keeps templateId 0.
                if (ds_menu.Tables[0].Rows.Count > 0)
                  int.TryParse(ds_menu.Tables[0].Rows[0]["templateId"].ToString(), out templateId);

                // When the column's stored template id is 58, the sub-block template choice is
                // locked; no template row leaves the id at 0, so the dropdown stays enabled.
                if (templateId == 58) {
                  ddlMoreItem.Enabled = false;
                }
                #region
                //再次绑定
                try {
                  //绑定显示位置
                  dropDownValue((DropDownList)di.FindControl("position"), di.Cells[14].Text.Trim());
                  //绑定子板块展示（模板）
                  dropDown((DropDownList)di.FindControl("moreItem"), Convert.ToInt32(di.Cells[15].Text.Trim()));
                  //绑定详细页面展示（模板）
                  dropDown((DropDownList)di.FindControl("NewsInfoItemDropDownList"), Convert.ToInt32(di.Cells[17].Text.Trim()));
                  //绑定艺术设置模板
                  //  增加艺术设置模板
                  ListItem liArt = new ListItem("不启用", "0");
                  // The "不启用" (value 0) entry is inserted after data binding so it survives
                  // DataBind. An empty cell ("&nbsp;") or 0 leaves it selected.
                  ddlArtDesign.Items.Insert(0, liArt);
                  // Any failure to parse a cell here is swallowed by the empty catch, so the row
                  // keeps the default selections that were bound so far.
                  if (di.Cells[18].Text.Trim() != "&nbsp;" && Convert.ToInt32(di.Cells[18].Text.Trim()) != 0) {
                    dropDown(ddlArtDesign, Convert.ToInt32(di.Cells[18].Text.Trim()));
                  }
                } catch { }
                #endregion
                confirm((LinkButton)di.FindControl("del"), "你确定要删除“" + ((LinkButton)di.FindControl("del")).CommandArgument.ToString() + "”项吗？");

                foreach (DataRow dr in positionDv.Table.Rows) {  //与子板块的布局一致
                  if (dr["NumField"].ToString() == di.Cells[14].Text.Trim()) {
                    string width = dr["itemWidth"].ToString();
                  }
                }

                // For a column that PurviewUtility reports as a contribute class, the position and
                // art design choices are locked.
                if (new PurviewUtility().IsContributeClass(Convert.ToInt32(di.Cells[0].Text))) {
                  ((DropDownList)di.FindControl("position")).Enabled = false;
                  ((DropDownList)di.FindControl("artDesignDropDownList")).Enabled = false;
                }
              } else {
                // Cell 16 holds the link target; any inline target attribute is stripped so the
                // rendered link always opens with _blank.
                string da = di.Cells[16].Text.Replace("target=_blank", "");
                da = da.Replace("target=_self", "");

                di.Cells[1].Text = ConvertString.url(di.Cells[1].Text, da, "_blank");
                confirm((LinkButton)di.FindControl("del"), "你确定要删除“" + ((LinkButton)di.FindControl("del")).CommandArgument.ToString() + "”项吗？");
              }
              break;
          }
        }
        #endregion
      }
      // The breadcrumb is rebuilt on every bind so it follows the parent just shown.
      menuNavDataBind(parentid);
    }

    /// <summary>
    /// 获取当前所选的布局模板
    /// </summary>
    /// <returns></returns>
    private int getCurrentTemplate() {
      // Reads layoutTemplateId of the current parent's record; a missing row or a value that
      // cannot be converted yields 0.
      int currentId;
      GetData dataAccess = new GetData();
      DataSet ds = new DataSet();
      ds = dataAccess.MenuByPkId(parentId);
      try {
        currentId = Convert.ToInt32(ds.Tables["table"].Rows[0]["layoutTemplateId"]);
      } catch {
        return 0;
      }
      return currentId;
    }

    /// <summary>
    /// 递归寻找导航链接
    /// </summary>
    /// <param name="pkId"></param>
    private void menuNavBuild(int pkId) {
      // Recursion walks upward: column 2 of the record is the name and column 1 the parent id.
      // Example: node 7 under 3 under root stores 7, then 3, and stops when the parent read is 0.
      DataSet ds = new DataSet();
      GetData dataAccess = new GetData();
      ds = dataAccess.MenuByPkId(pkId);
      menuSet[menuNum] = ds.Tables["table"].Rows[0][2].ToString();
      menuPkId[menuNum] = pkId;
      pkId = Convert.ToInt32(ds.Tables["table"].Rows[0][1].ToString());
      menuNum++;
      if (pkId == 0)
        return;
      else
        menuNavBuild(pkId);
    }

    /// <summary>
    /// 导航链接的绑定
    /// </summary>
    /// <param name="parentid"></param>
    private void menuNavDataBind(int parentid) {
      // Fresh 20-slot buffers; menuNum is not cleared here, so it relies on one breadcrumb build
      // per page instance.
      menuSet = new string[20];
      this.menuPkId = new int[20];
      if (parentid != 0) {
        menuNavBuild(parentid);
      }
      // The root entry is appended last, after the ancestors collected child-first.
      menuSet[menuNum] = "主菜单";
      this.menuPkId[menuNum] = 0;
      menuNum++;
      string[] tempSet = new string[menuNum];
      int[] tempPkId = new int[menuNum];
      int i;
      // Reverses into root-first order. Example: collected [node7, node3, 主菜单] with menuNum 3
      // becomes [主菜单, node3, node7].
      for (i = 0; i < menuNum; i++) {
        tempSet[i] = menuSet[menuNum - i - 1];
        tempPkId[i] = this.menuPkId[menuNum - i - 1];
      }
      menuNav.DataSource = tempSet;
      menuNav.DataBind();
      i = 0;
      foreach (DataListItem di in menuNav.Items) {
        ((Label)di.FindControl("menuPkIdName")).Text = tempPkId[i].ToString();
        ((LinkButton)di.FindControl("menuName")).Text = tempSet[i];
        // When the root is the only breadcrumb entry its link is disabled, since it would lead
        // back to the same list.
        if (tempPkId[i] == 0 && menuNav.Items.Count == 1) {
          ((LinkButton)di.FindControl("menuName")).Enabled = false;
        }
        i++;
      }
    }

    /// <summary>
    /// 导航链接命令调用
    /// </summary>
    /// <param name="source"></param>
    /// <param name="e"></param>
    protected void menuNav_ItemCommand(object source, DataListCommandEventArgs e) {
      // The target id comes from the hidden label filled in menuNavDataBind; istype 3 shows
      // channels and menus and also stores that id as the current parent.
      if (e.CommandName == "nav") {
        int navPkId = Convert.ToInt32(((Label)(e.Item.FindControl("menuPkIdName"))).Text.Trim());
        menuDataBind(navPkId, 3);
      }
    }

    /// <summary>
    /// 删除项
    /// </summary>
    /// <param name="pkid"></param>
    /// <param name="name"></param>
    private void delRow(int pkid, string name) {
      // parent stays 0 if the lookup fails, so a failed delete falls back to showing the root
      // list.
      int parent = 0;
      string modeId = "";
      DeleteData deleteData = new DeleteData();
      try {
        DataSet ds = new DataSet();
        GetData getData = new GetData();
        // Parent id (column 1) and mode id (column 7) are read before deletion because the record
        // is gone afterwards.
        ds = getData.MenuByPkId(pkid);                      //获取菜单内容
        parent = Convert.ToInt32(ds.Tables[0].Rows[0][1].ToString());  //获取父ID号
        modeId = ds.Tables[0].Rows[0][7].ToString().Trim();          //获取模块ID，栏目则为4
        deleteData.Menu(pkid);

        // After deleting a column (mode 4) the parent's column list is shown with type 2; other
        // kinds are followed by the channel/menu list with type 3.
        if (modeId == "4") {
          SetOperationLog("网站布局设置：删除系统栏目", "操作成功", "删除系统栏目：" + name, 0);
          menuDataBind(parent, 2);
        } else {
          SetOperationLog("网站布局设置：删除系统频道或菜单", "操作成功", "删除系统频道或菜单：" + name, 0);
          menuDataBind(parent, 3);
        }
      } catch {
        SetOperationLog("网站布局设置：删除系统频道和菜单及栏目", "操作失败", "删除失败名称：" + name, 0);
        menuDataBind(parent, 3);
      }
    }

    /// <summary>
    /// 存储表格修改
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void saveGrid_Click(object sender, EventArgs e) {
      int pkId;
      bool isRefreshNewsTemplate = false;
      isRefreshNewsTemplate = Config.IsRefreshNewsTemplate;
      // Each row's record is reloaded from the database by the pkId in cell 0, and only the edited
      // fields are overwritten before saving.
      foreach (DataGridItem di in menu.Items) {
        DataSet ds;
        GetData dataAccess = new GetData();
        ModifyData modify = new ModifyData();
        pkId = Convert.ToInt32(di.Cells[0].Text.Trim());
        ds = dataAccess.MenuByPkId(pkId);
        DataRow dr = ds.Tables["table"].Rows[0];
        dr["gate"] = Convert.ToInt32(((DropDownList)(di.FindControl("gateGrid"))).SelectedItem.Value);
        if (dr["modeId"].ToString().Trim() == "4") {
          dr["itemId"] = ((DropDownList)(di.FindControl("position"))).SelectedItem.Value;
          if (((CheckBox)(di.FindControl("navigate"))).Checked) {
            dr["navigate"] = 1;
          } else {
            dr["navigate"] = 0;
          }
          dr["layoutTemplateId"] = ((DropDownList)(di.FindControl("moreItem"))).SelectedItem.Value;
          dr["newsTemplateId"] = ((DropDownList)(di.FindControl("NewsInfoItemDropDownList"))).SelectedItem.Value;
          //模块布局设置    artDesignDropDownList
          dr["artDesignTemplateId"] = ((DropDownList)(di.FindControl("artDesignDropDownList"))).SelectedItem.Value;

          // When the config flag is on, the chosen detail-page template is also pushed to the news
          // under this column's bigClassId.
          if (isRefreshNewsTemplate) {
            //改后 默认使用 列表和详细页的模板设置
            ModifyData dataAccessLocal = new ModifyData();
            dataAccessLocal.UpdateNewsNewTemplateByBigClassId(Convert.ToInt32(dr["bigClassId"].ToString()),
             Convert.ToInt32(dr["newsTemplateId"].ToString()));
          }
        } else {
          // A non-numeric order stops the loop with an alert, but rows saved earlier in this loop
          // stay saved and the success log is skipped.
          try {
            dr["ordering"] = Convert.ToInt32(((TextBox)(di.FindControl("gridOrder"))).Text.Trim());
          } catch {
            alert("栏目顺序必须输入数值型数据！");
            return;
          }
        }

        #region 子频道排序
        // The root-display setting is only shown and saved when editing the root level.
        if (parentId == 0) {
          dr["displayRoot"] = ((DropDownList)(di.FindControl("displayRoot"))).SelectedItem.Value;
        }
        #endregion

        // Writes the modified record back; each row is saved separately as the loop runs.
        modify.Menu(dr);
      }
      SetOperationLog("系统菜单及栏目管理：保存表格内容", "操作成功", "", 0);
      alert("保存成功");
    }


    /// <summary>
    /// Uses itemNum and itemName from the menu's layout template to build the region list; no
    /// template row gives an empty name and zero regions.
    /// </summary>
    private DataView GetPositionDv(int menuId) {
      DataSet ds = new DataSet();
      GetData get = new GetData();
      ds = get.LayoutTemplateByMenuId(menuId);
      int itemNum = 0;
      string itemName = "";
      if (ds.Tables["table"].Rows.Count != 0) {
        itemNum = Convert.ToInt32(ds.Tables["table"].Rows[0]["itemNum"].ToString());
        itemName = ds.Tables["table"].Rows[0]["itemName"].ToString();
      }
      return GetRegionNamesDv(itemName, itemNum);
    }

    protected void menu_ItemCommand(object source, DataGridCommandEventArgs e) {
      // Cell 0 holds the row's pkId and cell 1 its displayed name, which is used in the delete
      // log.
      int pkId = Convert.ToInt32(e.Item.Cells[0].Text);
      string menuName = e.Item.Cells[1].Text.ToString();
      switch (e.CommandName) {
        case "del":
          //删除
          delRow(pkId, menuName);
          break;

        case "insert":
          //添加子栏目
          parentId = pkId;
          menuDataBind(pkId, 1);
          break;

        case "manage":
          //管理子栏目
          parentId = pkId;
          menuDataBind(pkId, 2);
          break;

        case "subchannel":
          //管理子频道
          parentId = pkId;
          menuDataBind(pkId, 1);
          break;
      }
    }
  }
}
