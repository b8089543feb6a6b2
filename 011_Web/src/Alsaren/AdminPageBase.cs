/*
 * Supplies admin pages with three kinds of checks: reference checks before deletions, access
 * gating, and permission levels. The reference checks scan layout-template item strings, stored as
 * comma-separated entries shaped like "code?key=value@key=value", and also query counts and menu
 * links. It also builds the DataView of region rows used for binding. Access is gated by
 * CheckSession plus an application-state flag. PurviewSet.ManageAll is read through IsEqualAdmin
 * to grant read, edit and delete rights by threshold.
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

namespace Web.Alsaren
{
    public class AdminPageBase : PageBase
    {
        public AdminPageBase() 
        {
            //管理员权限
        }

        /// <summary>
        /// 检查指定类型的对象是否被布局模板引用，用来判断能否删除
        /// </summary>
        /// <param name="control"></param>
        /// <param name="pkId"></param>
        /// <returns></returns>
        protected bool checkTransfer(string control, int pkId)
        {
            string strCheckTransfer = "";

            // Only codes "001", "002" and "003" build a search pattern; each appends '@' after the
            // id so that, for control "002" and pkId 5, "menuId=5@" matches an entry for menu 5
            // but not one for menu 51.
            switch (control)
            {
                case "001":
                    strCheckTransfer = "bannerId=" + pkId.ToString() + "@";
                    break;
                case "002":
                    strCheckTransfer = "menuId=" + pkId.ToString() + "@";
                    break;
                case "003":
                    strCheckTransfer = "librariesTemplateId=" + pkId.ToString() + "@";
                    break;
            }

            DataSet MyDataSet = new DataSet();
            GetData getdata = new GetData();
            MyDataSet = getdata.LayoutTemplate();
            DataView MyDataView = new DataView();
            MyDataView.Table = MyDataSet.Tables["table"];

            bool result = false;

            // Stops at the first entry, across all template rows, whose code equals control and
            // whose text contains the pattern; otherwise result stays false.
            foreach (DataRowView drv in MyDataView)
            {
                string[] i = drv["itemName"].ToString().Split(',');
                foreach (string ii in i)
                {
                    string[] iii = ii.Split('?');

                    if (iii[0] == control)
                    {
                        // Appending '@' to the entry lets a key written last in the entry, which
                        // has no trailing separator, still match the '@'-terminated pattern.
                        int strNo = (ii + "@").IndexOf(strCheckTransfer, 0);
                        if (strNo >= 0)
                        {
                            result = true;
                            break;
                        }
                    }
                }
                if (result) break;
            }

            return result;
        }

        /// <summary>
        /// 栏目区删除大类
        /// </summary>
        /// <param name="pkId"></param>
        /// <returns></returns>
        protected bool checkNewsInBigClassIsNull(int pkId)
        {
            GetData getdata = new GetData();
            DataTable dt = getdata.CheckNewsInBigClassIdCount(pkId).Tables[0];
            // The query's first cell is compared as text, so this returns false only when the
            // count is exactly "0" and true for any other count.
            if (dt.Rows[0][0].ToString() == "0")
            {
                return false;
            } 
           
            return true;
        }

        protected bool IsBigClassTransfer(int pkId)
        {
            GetData getdata = new GetData();
            DataTable dt = getdata.MenuByBigClassId(pkId).Tables[0];
            // True as soon as any menu row is linked to this big class id.
            if (dt.Rows.Count == 0)
            {
                return false;
            }

            return true;
        }

        //检查栏目是否被布局模板引用
        protected bool checkItemTransfer(int pkId)
        {
            // Searches only entries whose code is "108" or "200" for "bigClassId=<id>@".
            string strCheckTransfer = "";

            strCheckTransfer = "bigClassId=" + pkId.ToString() + "@";

            DataSet MyDataSet = new DataSet();
            GetData getdata = new GetData();
            MyDataSet = getdata.LayoutTemplate();
            DataView MyDataView = new DataView();

            MyDataView.Table = MyDataSet.Tables["table"];

            bool result = false;

            foreach (DataRowView drv in MyDataView)
            {
                string[] i = drv["itemName"].ToString().Split(',');
                foreach (string ii in i)
                {
                    string[] iii = ii.Split('?');

                    if (iii[0] == "108" || iii[0] == "200")
                    {
                        // No '@' is appended to the entry here, so the pattern is found only where
                        // an '@' follows the id inside the entry itself.
                        int strNo = ii.IndexOf(strCheckTransfer, 0);
                        if (strNo >= 0)
                        {
                            result = true;
                            break;
                        }
                    }
                }
                if (result) break;
            }

            return result;
        }

        /// <summary>
        /// 取得栏目区列表，格式如"300?itemId=$v1@regionName=栏目一@width=$w1"
        /// </summary>
        protected DataView GetRegionNamesDv(string regionName, int itemNum)
        {
            // Two extra slots hold the fixed "not exist" and "not selected" rows ahead of the real
            // regions.
            itemNum += 2;

            string[] typestr = splitNames(regionName);
            string[] itemIds = new string[itemNum];
            string[] regionNames = new string[itemNum];
            string[] itemWidths = new string[itemNum];

            itemIds[0] = "notExist";  // 表示不存在
            itemIds[1] = "noSelected";  // 表示未选择栏目
            regionNames[0] = "栏目区不存在";
            regionNames[1] = "栏目区未选择";
            itemWidths[0] = "200";  // 图片宽度
            itemWidths[1] = "200";  // 图片宽度

            int num = 2;

            // Each "300" entry fills the next slot from index 2 on, so more than itemNum such
            // entries would run past the arrays. Fewer entries leave the trailing slots unset.
            for (int i = 0; i < typestr.Length; i++)
            {
                string[] typeitem = typestr[i].Split('?');
                string switchItem = typeitem[0];
                if (switchItem == "300") // 栏目区说明必须选择其一
                {
                    // For "300?itemId=$v1@regionName=栏目一@width=$w1" this yields three key=value
                    // pairs. Each pair needs an '=' or reading temp11[1] fails.
                    string[] temp = typeitem[1].Split('@'); // itemid count=1 value=v1

                    int tempItemNum = temp.Length;
                    string[] temp1 = new string[tempItemNum];
                    string[] temp2 = new string[tempItemNum];
                    for (int j = 0; j < temp.Length; j++)
                    {
                        string[] temp11 = temp[j].Split('=');
                        temp1[j] = temp11[0];
                        temp2[j] = temp11[1];

                        // Keys are matched case-insensitively after trimming. Unknown keys are
                        // ignored, and a repeated key overwrites the earlier value.
                        if (temp1[j].ToLower().Trim() == "itemid")
                        {
                            itemIds[num] = temp2[j];
                        }
                        if (temp1[j].ToLower().Trim() == "regionname")
                        {
                            regionNames[num] = temp2[j];
                        }
                        if (temp1[j].ToLower().Trim() == "width")
                        {
                            itemWidths[num] = temp2[j];
                        }
                    }
                    num++;

                }
            }
            // Passes the padded count, so every slot, including unfilled ones, becomes a row.
            return CreateDataSource(itemNum, itemIds, regionNames, itemWidths);
        }

        private DataView CreateDataSource(int num, string[] itemIds, string[] regionNames, string[] itemWidths)
        {
            /////////////////////// 规定的绑定数据结构：每行为 ItemField,NumField,itemWidth
            DataTable dt = new DataTable();
            // CreateRow fills these columns by position, so ItemField gets the region name,
            // NumField the item id and itemWidth the width. The column order must stay in step
            // with it.
            dt.Columns.Add(new DataColumn("ItemField", typeof(string)));
            dt.Columns.Add(new DataColumn("NumField", typeof(string)));
            dt.Columns.Add(new DataColumn("itemWidth", typeof(string)));
            //////////////////

            for (int i = 0; i < num; i++)
            {
                CreateRow(regionNames[i], itemIds[i], itemWidths[i], dt);
            }

            DataView dv = new DataView(dt);
            return dv;
        }

        private void CreateRow(string Text, string Value, string Width, DataTable dt)
        {
            DataRow drnew = dt.NewRow();

            drnew[0] = Text;
            drnew[1] = Value;
            drnew[2] = Width;
            dt.Rows.Add(drnew);
        }

        // 根据session检查权限
        protected void authorizationAdmin()
        {
            CheckSession();
            // Runs after CheckSession. Any value other than the expected one sends the user to the
            // error page with that value appended to the query string.
            string SNState = Application["SNstate"].ToString();

            if (SNState != "Bingle")
            {
                Response.Redirect("~/ErrorSys.aspx?type=DCC" + SNState);
            }
        }

        // IsEqualAdmin == 4 表示该管理员是是包括自己创建的下属的所有管理员
        protected int IsEqualAdmin
        {
            get
            {
                // This level number drives every threshold below, with 4 treated as full
                // management.
                return PurviewSet.ManageAll;
            }
        }

        protected int BackupAssign
        {
            get { return PurviewSet.RecommandRight; }
        }

        /// <summary>
        /// Whether the current admin may manage the menu: level 4 always, others only under an assigned root menu.
        /// </summary>
        protected bool canManageMenu(int menuId)
        {
            // Level 4 passes outright. Other admins need at least one assignment row, and the
            // menu's root ancestor must be among their assigned menuIds.
            if (IsEqualAdmin == 4) { return true; }
            DataSet dsda = new GetData().adminAssignByAdminId(UserId);
            if (dsda.Tables["table"].Rows.Count == 0) { return false; }
            DataTable menus = new GetData().Menu().Tables["table"];
            int id = menuId;
            // Climbs parentId links until parentId is 0. For menu 12 under menu 3, which has
            // parentId 0, the check is whether menuId=3 is assigned. The loop runs at most one
            // more time than there are menus, so a parent cycle ends in false.
            for (int i = 0; i <= menus.Rows.Count; i++)
            {
                DataRow[] rows = menus.Select("pkId=" + id);
                // A missing menu id anywhere on the path denies access.
                if (rows.Length == 0) { return false; }
                int pid = Convert.ToInt32(rows[0]["parentId"]);
                if (pid == 0)
                {
                    DataView dv = dsda.Tables[0].DefaultView;
                    dv.RowFilter = "menuId=" + id;
                    return dv.ToTable().Rows.Count > 0;
                }
                id = pid;
            }
            return false;
        }
        // 为编辑和删除新建的其他管理员创建的信息提供权限使用
        protected bool readOthersAssign()
        {
            // Any positive level grants read rights, so level 4 is already covered by the second
            // branch.
            if (IsEqualAdmin == 4)
            {
                return true;
            }
            else if (IsEqualAdmin > 0)
            {
                return true;
            }
            return false;
        }

        // 为编辑和删除新建的其他管理员创建的信息提供权限使用
        protected bool readOthersAssign(int adminId)
        {
            // Same rule as the overload without an argument: any level above 0 may read. adminId
            // does not affect the result.
            if (IsEqualAdmin == 4)
            {
                return true;
            }
            else if (IsEqualAdmin > 0)
            {
                return true;
            }
            return false;
        }

        protected bool editOthersAssign(int adminId)
        {
            // Editing needs level 2 or higher, so level 1 can read but not edit.
            if (IsEqualAdmin == 4)
            {
                return true;
            }
            else if (IsEqualAdmin > 1)
            {
                return true;
            }
            return false;
        }


        protected bool delOthersAssign(int adminId)
        {

            // Deleting needs level 3 or higher. Level 2, for example, can read and edit but not
            // delete.
            if (IsEqualAdmin == 4)
            {
                return true;
            }
            else if (IsEqualAdmin > 2)
            {
                return true;
            }
            return false;
        }
    }
}
