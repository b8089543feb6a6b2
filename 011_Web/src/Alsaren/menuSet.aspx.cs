/*
 * Adds or edits a menu template from a form that holds a name and a hidden field with the menu
 * list. The pkid query value, read through menuPkid, sets the mode: a nonzero value loads the
 * existing row on the first request and sets the edit flag, while zero means a new template.
 * Saving checks the name, fills a row from MenuSetByPkId in either mode, hands it to
 * ModifyData.menuSet, logs success or failure, and always redirects to manageTempMenu.aspx.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Data.Sql;
using System.Data.SqlClient;
using System.Data.SqlTypes;

using DataAccess;

namespace Web.Alsaren
{
    public partial class menuSet : AdminPageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            authorizationAdmin();

           
                if (!IsPostBack)
                {
                    // The edit flag is set only on the first request, and btnSave_Click relies on
                    // it to choose between updating and inserting.
                    if (menuPkid != 0)
                    {
                        edit = true;
                        init(menuPkid);
                    }
                    else
                    {
                        edit = false;
                    }
                }
        }


        private void init(int menuPkid)
        {
            if (menuPkid != 0 && edit)
            {
                DataSet ds = new DataSet();
                GetData objGetData = new GetData();
                ds = objGetData.MenuSetByPkId(menuPkid);
                // An id that returns no row makes Rows[0] throw.
                DataRow dr = ds.Tables["table"].Rows[0];
                menuName.Text = dr["name"].ToString();
                content1.Value = dr["menulist"].ToString();
            }
        }

        protected void btnSave_Click(object sender, System.EventArgs e)
        {
            #region 判断数据合法性
            if (menuName.Text.Trim() == "")
            {
                this.alert("名称不能为空");
                return;
            }
            // Sends the current pkid along with the trimmed name, 0 for a new template; any
            // returned row counts as a duplicate.
            if (!checkMenuName(menuName.Text.ToString().Trim(), menuPkid))
            {
                this.alert("名称已存在，请重新输入！");
                return;
            }
            #endregion

            DataSet ds = new DataSet();
            GetData objGetData = new GetData();
            // Both modes use this lookup. When adding, only its table is used, as the schema for
            // NewRow.
            ds = objGetData.MenuSetByPkId(menuPkid);
            DataRow dr;
            if (edit)
            {
                dr = ds.Tables["table"].Rows[0];
                dr["name"] = menuName.Text.ToString();
                dr["menulist"] = content1.Value.ToString();
            }
            else
            {
                dr = ds.Tables["table"].NewRow();
                // A pkId of 0 marks the row as new. adminId and isSystem are set only here, so an
                // edit keeps the stored owner and system flag.
                dr["pkId"] = 0;
                dr["name"] = menuName.Text.ToString();
                
                dr["adminId"] = UserId;
                dr["isSystem"] = 0;//编辑时不改用户ID和系统标识
                dr["menulist"] = content1.Value.ToString();          
            }

            try
            {
                ModifyData objModifyData = new ModifyData();
                // The new row is never added to the table; it goes straight to menuSet.
                objModifyData.menuSet(dr);
                if (edit)
                {
                    this.SetOperationLog("菜单模板管理：修改菜单模板", "操作成功", "修改菜单模板：" + dr["name"].ToString(), 0);
                }
                else
                {
                    this.SetOperationLog("菜单模板管理：新增菜单模板", "操作成功", "新增菜单模板：" + dr["name"].ToString(), 0);
                }
            }
            catch
            {
                // Failures are caught and only logged as failed; the user sees no alert.
                if (edit)
                {
                    this.SetOperationLog("菜单模板管理：修改菜单模板", "操作失败", "修改菜单模板：" + dr["name"].ToString(), 0);
                }
                else
                {
                    this.SetOperationLog("菜单模板管理：新增菜单模板", "操作失败", "新增菜单模板：" + dr["name"].ToString(), 0);
                }
            }
            finally
            {
                // The redirect sits in finally, so the user returns to the template list whether
                // or not the save succeeded.
                Response.Redirect("manageTempMenu.aspx");
            }
        }

        private bool checkMenuName(string menuName, int menuSetId)
        {
            DataSet ds = new DataSet();
            GetData objGetData = new GetData();
            ds = objGetData.CheckMenuSetName(menuName, menuSetId);
            // Returns true, meaning the name is free, only when the lookup finds no row.
            if (ds.Tables[0].Rows.Count == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 得到菜单Id
        /// </summary>
        protected int menuPkid
        {
            get
            {
                try
                {
                    // A missing or non-numeric pkid throws here and the catch returns 0, which the
                    // page treats as add mode; for example, "?pkid=abc" gives 0.
                    return Convert.ToInt32(Request.QueryString["pkid"].ToString());
                }
                catch
                {
                    return 0;
                }

            }
           
        }
    }
}
