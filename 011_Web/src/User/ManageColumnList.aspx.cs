/*
 * Maps one column, identified by the bigClassID or type query value, to a menu entry and saves
 * that choice. Page_Load runs the inherited authorization check, clears leftover files and copies
 * the menu permission flags into public fields for the markup to read. On the first request it
 * either redirects to manageInfos.aspx or fills the page navigation and calls Initialize.
 * Initialize loads the menus that can be chosen and the current mapping. Save_Click stores the
 * posted menu id through ColumnList and then reloads the page.
 */
using System;
using System.Data;

using Common;
using DataAccess;
using DataAccess.Model;

namespace Web.User
{
    public class ManageColumnList : UserPageBase
    {
        public DataView dv;

        /// <summary>
        /// 权限检查
        /// </summary>
        private Boolean canManage = false;

        /// <summary>
        /// 是否可编辑功能
        /// </summary>
        public Boolean canEdit;

        /// <summary>
        /// 是否可添加功能
        /// </summary>
        public Boolean canAdd;

        /// <summary>
        /// 是否可以删除
        /// </summary>
        public Boolean canDelete;

        /// <summary>
        /// 管理所有子功能标识
        /// </summary>
        public Boolean manageAll;

        /// <summary>
        /// 可管理栏目集合
        /// </summary>
        public DataRow[] menuList;

        /// <summary>
        /// 栏目选中索引
        /// </summary>
        public int selectedIndex;

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Label lbpageNav;
        protected System.Web.UI.WebControls.Button Save;

        /// <summary>
        /// 主页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Stores the full request URL in the inherited ret field before the authorization
            // call.
            ret = Request.Url.ToString();

            //权限检查
            this.authorizationUser(menuId, ref canManage);

            //删除缓存
            DelRubbishFile.delRubbishFiles();

            //权限设置
            canEdit = MenuPurviewData.CanEdit;
            canAdd = MenuPurviewData.CanAdd;
            canDelete = MenuPurviewData.CanDelete;
            // Any nonzero ManageAll value counts as true, so 2 gives true and only 0 gives false.
            manageAll = MenuPurviewData.ManageAll == 0 ? false : true;

            // Initialize runs only on a first request. During a postback menuList stays null until
            // Save_Click redirects and the new request fills it.
            if (!IsPostBack)
            {
                //显示页面导航条
                if (bigClassId != 0)
                {
                    this.lbpageNav.Text = GetPageNav(menuId);
                }
                else
                {
                    // Redirect(string) ends the response, so Initialize is not reached when the
                    // column id is 0.
                    Response.Redirect("manageInfos.aspx");
                }

                //初始化信息
                this.Initialize();
            }
        }

        /// <summary>
        /// 初始化信息
        /// </summary>
        private void Initialize()
        {
            //获取可管理数据列表
            menuList = this.GetMenuListFromMenu();

            //获取栏目选中项
            ColumnList column = ColumnList.Search(this.BigClassId);
            if (column != null)
            {
                // selectedIndex holds the stored MenuID rather than a list position, and it is 0
                // when the column has no mapping yet.
                selectedIndex = column.MenuID;
            }
            else
            {
                selectedIndex = 0;
            }
        }

        /// <summary>
        /// 获取菜单列表从Menu
        /// </summary>
        /// <returns></returns>
        private DataRow[] GetMenuListFromMenu()
        {
            GetData dataSource = new GetData();
            DataSet ds = dataSource.MenuByParentIdAndGradeId(0, int.MaxValue);
            // Keeps only rows whose modeId is 1 or 2 from the menus fetched with arguments 0 and
            // int.MaxValue.
            return ds.Tables[0].Select("modeId=1 or modeId=2");
        }

        /// <summary>
        /// 返回栏目ID
        /// </summary>
        protected int BigClassId
        {
            get
            {
                try
                {
                    int id;
                    // A failed TryParse leaves id at 0 and moves on to the type parameter. For
                    // example, ?type=7 gives 7, and when both values are missing the result is 0.
                    if (!int.TryParse(Request.QueryString["bigClassID"], out id))
                    {
                        //兼容“type”方式获取参数
                        int.TryParse(Request.QueryString["type"], out id);
                    }
                    return id;
                }
                catch
                {
                    return 0;
                }
            }
        }

        public string AC
        {
            get
            {
                try
                {
                    // When ac is absent, QueryString returns null and ToString throws, so the
                    // catch returns "ls".
                    return Request.QueryString["ac"].ToString();
                }
                catch
                {
                    return "ls";
                }
            }
        }

        public int PID
        {
            get
            {
                int pid = 0;
                try
                {
                    // Convert.ToInt32 returns 0 for a missing pid. A non-numeric pid throws
                    // FormatException and also ends up as 0.
                    pid = System.Convert.ToInt32(Request.QueryString.Get("pid"));
                }
                catch
                {
                    pid = 0;
                }
                return pid;
            }
        }

        /// <summary>
        /// Looks up the user by primary key and returns an empty string when no row comes back.
        /// </summary>
        public string GetUser(int userID)
        {
            GetData dataSource = new GetData();

            DataSet ds = dataSource.UsersByPkId(userID);
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                return ds.Tables[0].Rows[0]["userName"].ToString();
            }
            return "";
        }

        public string GetUser(int userID, string fieldName)
        {
            GetData dataSource = new GetData();

            DataSet ds = dataSource.UsersByPkId(userID);
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                // A fieldName that is not a column of the result makes the DataRow indexer throw.
                return ds.Tables[0].Rows[0][fieldName].ToString();
            }
            return "";
        }

        protected void Save_Click(object sender, EventArgs e)
        {
            int id;
            // A missing or non-numeric menu value leaves id at 0, and then nothing is saved.
            int.TryParse(Request.Form["menu"], out id);
            if (id != 0)
            {
                ColumnList column = ColumnList.Search(this.BigClassId);
                if (column != null)
                {
                    // An existing mapping for this column is updated in place. Otherwise a new row
                    // pairing the column id with the menu id is inserted.
                    column.MenuID = id;
                    ColumnList.Update(column);
                }
                else
                {
                    column = new ColumnList(this.BigClassId, id);
                    ColumnList.Insert(column);
                }
            }

            // Redirecting to the same URL turns the postback into a fresh GET, so Initialize shows
            // the saved selection.
            Response.Redirect(Request.Url.AbsoluteUri);
        }
    }
}
