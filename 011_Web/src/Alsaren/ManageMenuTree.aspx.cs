/*
 * Builds the admin menu tree as nested HTML list markup and deletes menu nodes chosen from it. On
 * the first request Page_Load opens an outer list in the shared StringBuilder strHtml.
 * LoadMenuData writes each top-level menu the admin may see, and AddMenuItems recurses through
 * children using a DataRelation from pkId to parentId; the finished string becomes MenuTree's
 * inner HTML. Each item links to ManageMenuItem.aspx in the itemFrame target and to
 * manageMenuEditor.aspx, and calls the client function fnDel to delete. A delete comes back as a
 * postback through lbtnHidden with the id in hdMenuId, and ends with a redirect so the tree is
 * rebuilt.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using DataAccess;
using System.Text;
using System.Data;
using System.Data.SqlClient;

namespace Web.Alsaren
{
    public class manageMenuTree : AdminPageBase
    {
        #region 属性
        /// <summary>
        /// Created only in Page_Load on the first request; LoadMenuData and AddMenuItems append to
        /// it, so they must run after it exists.
        /// </summary>
        private StringBuilder strHtml;

          /// <summary>
          /// In this class only the delete handler sets it, to the id read from hdMenuId.
          /// </summary>
          public int parentId {
            get {
                if (ViewState["parentId"] != null) return Convert.ToInt32(ViewState["parentId"]);
                return 0;
            }
            set {
                ViewState["parentId"] = value;
            }
        }
        #endregion

        #region 控件
        protected HtmlForm form1;
        protected HtmlGenericControl MenuTree;
        protected HtmlInputHidden hdMenuId;
        protected LinkButton lbtnHidden;
        #endregion

        #region 事件
        protected void Page_Load(object sender, EventArgs e)
        {
            //判断登录
            authorizationAdmin();

            if (!IsPostBack)
            {
                strHtml = new StringBuilder();
                // The opening and closing tags wrap everything LoadMenuData appends, so the order
                // of these three calls is fixed.
                strHtml.Append("<ul id='files'>");
                LoadMenuData(0);
                strHtml.Append("</ul>");
                MenuTree.InnerHtml = strHtml.ToString();
            }
        }


        #region 递归
        /// <summary>
        /// 递归加载树节点页面
        /// </summary>
        /// <param name="menuId"></param> 
        private void LoadMenuData(int menuId)
        {
            DataSet ds = new DataSet();
            DataAccess.GetData getData = new DataAccess.GetData();
            DataSet dsda = new DataSet();
            // Every menu row is loaded at once and the hierarchy is walked in memory instead of
            // being queried per level.
            ds = getData.Menu();
            if (IsEqualAdmin != 4)
            {
                // Assignments are loaded only for admins whose IsEqualAdmin is not 4; with 4, dsda
                // stays empty and is never read.
                dsda = new GetData().adminAssignByAdminId(UserId);
            }
            // The final false creates no foreign-key constraint, so rows whose parentId matches no
            // pkId, such as the top-level rows with parentId 0, are allowed.
            DataRelation dr = ds.Relations.Add("MenuItemHierarchy",ds.Tables["table"].Columns["pkId"], ds.Tables["table"].Columns["parentId"], false);

            foreach (DataRow drNode in ds.Tables["table"].Rows)
            {
          
                // Only top-level rows start a branch here; deeper rows are reached through
                // GetChildRows in AddMenuItems.
                if (Convert.ToInt32(drNode["parentId"]) == 0)
                {
                    //权限控制
                    if (IsEqualAdmin != 4)
                    {
                        // With no assignments at all the loop stops, so no top-level menu is
                        // written and the outer list stays empty.
                        if (dsda.Tables["table"].Rows.Count == 0) { break; }
                        DataView dv = dsda.Tables[0].DefaultView;
                        // A top-level menu appears only if an assignment row has its pkId as
                        // menuId; AddMenuItems then writes all of that menu's descendants with no
                        // further check.
                        dv.RowFilter = "menuId=" + drNode["pkId"].ToString();
                        if (dv.ToTable().Rows.Count == 0)
                        {
                            continue;
                        }
                    }
                    //查询是否包含子栏目
                    DataRow[] drs = drNode.GetChildRows(dr);
                    if (drs.Length == 0)
                    {
                        // A leaf whose modeId is "3" gets edit and delete links but no add link;
                        // any other leaf also gets an add link that passes its pkId as parentid.
                        if (drNode["modeId"].ToString() == "3")
                        {
                            // The name is HTML-encoded, while pkId is inserted as it stands.
                            strHtml.Append("<li><a class='menuItem Item' href='ManageMenuItem.aspx?parentId=" + drNode["pkId"].ToString() + "' target='itemFrame' ><span>" + HttpUtility.HtmlEncode(drNode["name"].ToString()) + "</span></a><span class='edit'><a href='javscript:void(0)'></a><a class='icon-edit' href='manageMenuEditor.aspx?pkId=" + drNode["pkId"].ToString() + "&menuMode=1' data-toggle=\"tooltip\" data-placement=\"left\" title='编辑' ><i class='ace-icon fa fa-pencil bigger-100 blue'></i></a>&emsp;<a class='del' href='javascript:void(0);' onclick='fnDel(" + drNode["pkId"].ToString() + ")' data-toggle=\"tooltip\" data-placement=\"left\" title='删除' ><i class='ace-icon glyphicon glyphicon-remove bigger-120 red'></i></a></span></li>");
                        }
                        else
                        {
                            strHtml.Append("<li><a class='menuItem Item' href='ManageMenuItem.aspx?parentId=" + drNode["pkId"].ToString() + "'target='itemFrame' ><span>" + HttpUtility.HtmlEncode(drNode["name"].ToString()) + "</span></a><span class='edit'><a class='icon-add' href='manageMenuEditor.aspx?parentid=" + drNode["pkId"].ToString() + "&menuMode=1' data-toggle=\"tooltip\" data-placement=\"left\" title='添加' ><i class='ace-icon glyphicon glyphicon-plus bigger-100 green'></i></a>&emsp;<a class='icon-edit' data-toggle=\"tooltip\" data-placement=\"left\" title='编辑' href='manageMenuEditor.aspx?pkid=" + drNode["pkId"].ToString() + "&menuMode=1'><i class='ace-icon fa fa-pencil bigger-100 blue'></i></a>&emsp;<a class='del' href='javascript:void(0);' onclick='fnDel(" + drNode["pkId"].ToString() + ")' data-toggle=\"tooltip\" data-placement=\"left\" title='删除' ><i class='ace-icon glyphicon glyphicon-remove bigger-120 red'></i></a></span></li>");
            
                        
                        }
                    }
                    else
                    {
                        // A node with children gets class menuItem without Item, and its inner ul
                        // is left open for AddMenuItems to fill before the closing tags below.
                        strHtml.Append("<li><a class='menuItem' href='ManageMenuItem.aspx?parentId=" + drNode["pkId"].ToString() + "'target='itemFrame' ><span>" + HttpUtility.HtmlEncode(drNode["name"].ToString()) + "</span></a><span class='edit'><a class='icon-add' href='manageMenuEditor.aspx?parentid=" + drNode["pkId"].ToString() + "&menuMode=1' data-toggle=\"tooltip\" data-placement=\"left\" title='添加' ><i class='ace-icon glyphicon glyphicon-plus bigger-100 green'></i></a>&emsp;<a class='icon-edit' data-toggle=\"tooltip\" data-placement=\"left\" title='编辑'  href='manageMenuEditor.aspx?pkid=" + drNode["pkId"].ToString() + "&menuMode=1'><i class='ace-icon fa fa-pencil bigger-100 blue'></i></a>&emsp;<a class='del' href='javascript:void(0);' onclick='fnDel(" + drNode["pkId"].ToString() + ")' data-toggle=\"tooltip\" data-placement=\"left\" title='删除' ><i class='ace-icon glyphicon glyphicon-remove bigger-120 red'></i></a></span><ul>");
                        AddMenuItems(drs, dr);
                        strHtml.Append("</ul></li>");
                    }
                   
                }
            }

        }
        /// <summary>
        /// 递归加载子栏目数据列表
        /// </summary>
        /// <param name="dataRows"></param>
        /// <param name="dataRel"></param> 
        public void AddMenuItems(DataRow[] dataRows, DataRelation dataRel)
        {
            // Applies the same markup rules as LoadMenuData for modeId "3" leaves, other leaves
            // and branch nodes, so a change to one link set has to be made in both methods to keep
            // all levels alike.
            foreach (DataRow drNode in dataRows)
            {
                DataRow[] drs = drNode.GetChildRows(dataRel);
                if (drs.Length == 0)
                {
                    if (drNode["modeId"].ToString() == "3")
                    {
                        strHtml.Append("<li><a class='menuItem Item' href='ManageMenuItem.aspx?parentId=" + drNode["pkId"].ToString() + "' target='itemFrame'  ><span>" + HttpUtility.HtmlEncode(drNode["name"].ToString()) + "</span></a><span class='edit'><a href='javscript:void(0)'></a><a class='icon-edit' href='manageMenuEditor.aspx?pkId=" + drNode["pkId"].ToString() + "&menuMode=1' data-toggle=\"tooltip\" data-placement=\"left\" title='编辑' ><i class='ace-icon fa fa-pencil bigger-100 blue'></i></a>&emsp;<a class='del' href='javascript:void(0);' onclick='fnDel(" + drNode["pkId"].ToString() + ")' data-toggle=\"tooltip\" data-placement=\"left\" title='删除' ><i class='ace-icon glyphicon glyphicon-remove bigger-120 red'></i></a></span></li>");
                    }
                    else
                    {
                        strHtml.Append("<li><a class='menuItem Item' href='ManageMenuItem.aspx?parentId=" + drNode["pkId"].ToString() + "'target='itemFrame' ><span>" + HttpUtility.HtmlEncode(drNode["name"].ToString()) + "</span></a><span class='edit'><a class='icon-add' href='manageMenuEditor.aspx?parentid=" + drNode["pkId"].ToString() + "&menuMode=1' data-toggle=\"tooltip\" data-placement=\"left\" title='添加' ><i class='ace-icon glyphicon glyphicon-plus bigger-100 green'></i></a>&emsp;<a class='icon-edit' href='manageMenuEditor.aspx?pkid=" + drNode["pkId"].ToString() + "&menuMode=1' data-toggle=\"tooltip\" data-placement=\"left\" title='编辑'><i class='ace-icon fa fa-pencil bigger-100 blue'></i></a>&emsp;<a class='del' href='javascript:void(0);' onclick='fnDel(" + drNode["pkId"].ToString() + ")' data-toggle=\"tooltip\" data-placement=\"left\" title='删除' ><i class='ace-icon glyphicon glyphicon-remove bigger-120 red'></i></a></span></li>");
                    
                    }                  
                }
                else
                {
                    strHtml.Append("<li><a class='menuItem' href='ManageMenuItem.aspx?parentId=" + drNode["pkId"].ToString() + "'target='itemFrame' ><span>" + HttpUtility.HtmlEncode(drNode["name"].ToString()) + "</span></a><span class='edit'><a class='icon-add' href='manageMenuEditor.aspx?parentid=" + drNode["pkId"].ToString() + "&menuMode=1' data-toggle=\"tooltip\" data-placement=\"left\"  title='添加' ><i class='ace-icon glyphicon glyphicon-plus bigger-100 green'></i></a>&emsp;<a class='icon-edit' data-toggle=\"tooltip\" data-placement=\"left\" title='编辑'  href='manageMenuEditor.aspx?pkid=" + drNode["pkId"].ToString() + "&menuMode=1'><i class='ace-icon fa fa-pencil bigger-100 blue'></i></a>&emsp;<a class='del' href='javascript:void(0);' onclick='fnDel(" + drNode["pkId"].ToString() + ")' data-toggle=\"tooltip\" data-placement=\"left\" title='删除' ><i class='ace-icon glyphicon glyphicon-remove bigger-120 red'></i></a></span><ul>");
                    // Each call goes one level deeper, ending at rows that have no children.
                    AddMenuItems(drs, dataRel);
                    strHtml.Append("</ul></li>");
                }
            }
        }
        #endregion
        
        #region 删除菜单
        /// <summary>
        /// 删除菜单
        /// </summary>
        /// <param name="menuId"></param>
        private void delMenu( int menuId)
        {
            // An id of 0, which the click handler uses for an empty hidden field, is ignored.
            if (menuId == 0) { return; }
            // name starts empty, so a failure before the lookup logs an empty name.
            string name = "";
            DataAccess.DeleteData deleteData = new DataAccess.DeleteData();

            try
            {
                DataSet ds1 = new DataSet();
                ds1 = new GetData().MenuByPkId(menuId);
                // Rows[0] throws when the id has no record, and the catch logs that as a failed
                // delete.
                name = ds1.Tables[0].Rows[0]["name"].ToString().Trim();
                deleteData.Menu( menuId);
                SetOperationLog("网站布局设置：删除系统频道或菜单", "操作成功", "删除系统频道或菜单：" + name, 0);

            }
            catch
            {
                SetOperationLog("网站布局设置：删除系统频道和菜单", "操作失败", "删除失败名称：" + name, 0);
            }

        }
        #endregion

        protected void lbtnHidden_Click(object sender, EventArgs e)
        {
            // The postback's event argument must be "del"; postEventArgumentID is the request key
            // under which ASP.NET posts that argument.
            if (Request[postEventArgumentID] == "del")
            {
                if(hdMenuId.Value.ToString()!=""){
                parentId = Convert.ToInt32(hdMenuId.Value.ToString());
                }else{
                  parentId = 0;
                }            
                  // The delete runs only when canManageMenu accepts the id; the redirect follows
                  // in every case.
                  if (canManageMenu(parentId)) { delMenu(parentId); }
                // The redirect issues a fresh GET, and Page_Load rebuilds the tree only on a
                // non-postback request.
                Response.Redirect("ManageMenuTree.aspx");  
            }
        }
        #endregion
    }
}
