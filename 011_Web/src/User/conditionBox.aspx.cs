/*
 * Lets a user edit the stored search conditions of one query record and rebuild a database index
 * over the columns those conditions use. The record is looked up by PkId when that is non-zero,
 * otherwise by BigClassId, and it names an imported data table whose column names become the field
 * choices. On first load ConditionDataBind builds template lists of fields, relations and
 * logicals, plus one table row per stored entry. On save, ConditionSave_Click reads the two hidden
 * fields, checks each chosen field against the table's columns, writes the record and then calls
 * CreateIndex. Stored conditions are semicolon-separated entries, each a comma-separated field,
 * relation and logical.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.OleDb;
using DataAccess;
using DataAccess.Model;

namespace Web.User
{
    /// <summary>
    /// 高级查询建议
    /// </summary>
    public partial class conditionBox : UserPageBase
    {
        /// <summary>
        /// Filled through the ref argument of authorizationUser when a menu id is present; it stays
        /// false otherwise.
        /// </summary>
        private bool canManage = false;
        //总共多少页，多少条数据
        private int pageCount = 0, recordCount = 0;

        #region 属性

        protected int BigClassId
        {
            get
            {
                try
                {
                    // The value is read by position in the query string, not by key, so parameter
                    // order matters: for "?a=5&b=x&c=" BigClassId is 5 while MenuId and PkId fall
                    // back to 0 because conversion fails and the catch returns 0.
                    return Convert.ToInt32(Request.QueryString[0]);
                }
                catch
                {
                    return 0;
                }
            }
        }

        protected int MenuId
        {
            get
            {
                try
                {
                    return Convert.ToInt32(Request.QueryString[1]);
                }
                catch
                {
                    return 0;
                }
            }
        }

        protected int PkId
        {
            get
            {
                try
                {
                    return Convert.ToInt32(Request.QueryString[2]);
                }
                catch
                {
                    return 0;
                }
            }
        }
        #endregion

        #region 页面加载

        protected void Page_Load(object sender, EventArgs e)
        {
            
            ret = Request.Url.ToString();
            
            //判断用户权限设置按钮权限
            if (menuId != 0)
            {
                //usermodel是指在Siteconfig已经取出的用户实体  
                //给管理按钮授权方法 
                authorizationUser(menuId, ref canManage);
            }
            // The lists and rows are built only on first load and are not rebuilt on postback, so
            // the save handler takes its values from the hidden fields ConditionValueList and
            // WhereConditionValueList.
            if (!IsPostBack)
            {
                ConditionDataBind();
            }
        }

        #endregion

        #region 保存

        /// <summary>
        /// 保存高级查询建议并创建索引
        /// </summary>
        protected void ConditionSave_Click(object sender, EventArgs e)
        {
            DataRow dr = null;//待更新的高级查询建议记录
            // A non-zero PkId takes precedence over BigClassId; the same choice is repeated in
            // ConditionFieldsCreate and GetInfoList, so each of them queries the record again.
            if (PkId == 0)
            {
                //根据编目编号取得高级查询建议
                dr = GetInfoSearch(BigClassId);
            }
            else
            {
                dr = GetInfoSearchByNewsId(PkId);
            }
            if (dr == null)
            {
                lbmessage.Text = "请先导入数据！";
                return;
            }
            //更新高级检索中的条件
            dr["condition"] = ConditionValueList.Value;
            dr["wherecondition"] = WhereConditionValueList.Value;

            //重建索引
            string indexColumns = "";
            // The first comma part of each entry is its field, so "Title,LIKE,AND;Author,=, OR"
            // gives indexColumns "Title,Author,".
            string[] array = ConditionValueList.Value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; array != null && i < array.Length;i++ )
            {
                string[] array2 = array[i].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                indexColumns += array2[0] + ",";
            }
            // This matches only when the input holds exactly one entry whose first part is "=",
            // and in that case the save stops here with the import message.
            if (indexColumns == "=,")
            {
                lbmessage.Text = "请先导入数据！";
                return;
            }
            //索引列必须是导入数据表中的字段
            string[] selectedColumns = indexColumns.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (selectedColumns.Length > 0)
            {
                // One row of the imported table is fetched only to get its column schema; a null
                // table makes every chosen field count as invalid.
                DataTable columnsTable = GetInfoList(1, 1);
                for (int i = 0; i < selectedColumns.Length; i++)
                {
                    if (columnsTable == null || !IsTableColumn(columnsTable, selectedColumns[i]))
                    {
                        lbmessage.Text = "创建索引失败，请关闭当前页面后重试，如问题一直存在请联系管理员。";
                        return;
                    }
                }
            }
            //保存高级查询建议
            DataAccess.ModifyData myModifyData = new DataAccess.ModifyData();
            // The record is written before the index is attempted, so the new conditions stay
            // saved even if index creation fails afterwards.
            myModifyData.UpdateInfoSearch(dr);
            //创建索引
            try
            {
                // Drops the trailing comma; when no field was chosen, indexColumns is "",
                // Substring(0, -1) throws, and the catch reports a save without an index.
                indexColumns = indexColumns.Substring(0, indexColumns.Length - 1);
            }
            catch
            {
                lbmessage.Text = "保存成功，未选择字段，无法创建索引。";
                return;
            }
            DataAccess.ModifyData mod = new DataAccess.ModifyData();
            // The index name is built from the table name, so table "T1" with "Title,Author" gives
            // index "index_T1" on those two columns.
            bool isok = mod.CreateIndex(dr["tableName"].ToString(), "index_" + dr["tableName"].ToString(), indexColumns);
            
            {
                if (!isok)
                {
                    lbmessage.Text = "创建索引失败，请关闭当前页面后重试，如问题一直存在请联系管理员。";
                    return;
                }
                lbmessage.Text = "操作成功！";
                // On success the client-side divClose() runs once the page reloads in the browser.
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "divClose();", true);
               
            }
        }

        #endregion

        #region 字段选择下拉框赋值

        //字段选择下拉框赋值
        protected void ConditionDataBind()
        {
            //下拉列表
            string[] condition = null;
            // condition is filled by reference with the stored entries; it stays null when no
            // record is found, and then no existing rows are built.
            DropDownList ddlFields = ConditionFieldsCreate(ref condition);
            DropDownList ddlRelations = ConditionRelationsCreate();
            DropDownList ddlLogicals = ConditionLogicalsCreate();

            // Each cell gets its own copy because one control instance can only sit in one place
            // in the control tree.
            AddFields.Controls.Add(DropDownListClone(ddlFields));
            AddRelations.Controls.Add(DropDownListClone(ddlRelations));
            AddLogicals.Controls.Add(DropDownListClone(ddlLogicals));

            //现有的高级查询建议
            for (int i = 0; condition != null && i < condition.Length; i++)
            {
                // Each entry is expected to have at least field, relation and logical parts in
                // that order, read as rows[0], rows[1] and rows[2].
                string[] rows = condition[i].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                
                TableRow tr = new TableRow();
                //索引列选择
                TableCell td = new TableCell();
                DropDownList d1 = DropDownListClone(ddlFields);
                // When the stored value matches no item, DropDownListSelectedIndex returns 0, so
                // the first item is selected instead.
                d1.Items[DropDownListSelectedIndex(d1, rows[0])].Selected = true;
                td.Controls.Add(d1);
                tr.Cells.Add(td);
                //检索条件
                td = new TableCell();
                DropDownList d2 = DropDownListClone(ddlRelations);
                d2.Items[DropDownListSelectedIndex(d2, rows[1])].Selected = true;
                td.Controls.Add(d2);
                tr.Cells.Add(td);
                //用户输入值
                td = new TableCell();
                td.Text = "前台用户输入值";
                tr.Cells.Add(td);
                //关系
                td = new TableCell();
                DropDownList d3 = DropDownListClone(ddlLogicals);
                d3.Items[DropDownListSelectedIndex(d3, rows[2])].Selected = true;
                td.Controls.Add(d3);
                tr.Cells.Add(td);
                //操作
                td = new TableCell();
                HtmlGenericControl deletehtm = new HtmlGenericControl("input");
                deletehtm.Attributes.Add("type", "button");
                deletehtm.Attributes.Add("value", "删 除");
                deletehtm.Attributes.Add("class", "btn btn-xs btn-primary");
                deletehtm.Attributes.Add("onclick", "ConditionRowDelete(event);");
                //button添加HTMLControl对象
                td.Controls.Add(deletehtm);
                tr.Cells.Add(td);
               
                // Inserts before the table's last row, so the stored entries appear in their saved
                // order ahead of it.
                ConditionTable.Rows.AddAt(ConditionTable.Rows.Count-1,tr);
            }
        }

        #endregion

        #region 根据ID获取高级检索

        /// <summary>
        /// 根据ID获取高级检索
        /// </summary>
        /// <param name="bci"></param>
        /// <returns></returns>
        protected DataRow GetInfoSearch(int bci)
        {
            DataTable dt;
            DataAccess.GetData myGetData = new DataAccess.GetData();
            System.Data.DataSet ds = myGetData.GetInfoSearch(bci);
            dt = ds.Tables[0];
            // Only the first matching row is used; an empty result returns null, which callers
            // treat as "no data imported".
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0];
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region 根据信息ID获取高级检索

        /// <summary>
        /// 根据信息ID获取高级检索
        /// </summary>
        /// <param name="bci">所属分类</param>
        /// <returns></returns>
        protected DataRow GetInfoSearchByNewsId(int bci)
        {
            DataTable dt;
            DataAccess.GetData myGetData = new DataAccess.GetData();
            System.Data.DataSet ds = myGetData.GetInfoSearchByNewsId(bci);
            dt = ds.Tables[0];
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0];
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region 列表框选择

        /// <summary>
        /// 列表框选择
        /// </summary>
        /// <param name="ddl"></param>
        /// <param name="v"></param>
        /// <returns></returns>
        protected int DropDownListSelectedIndex(DropDownList ddl, string v)
        {
            // Starts at 0, so a value that is not found maps to the first item rather than to -1.
            int index = 0;
            for (int i = 0; i < ddl.Items.Count; i++)
            {
                if (ddl.Items[i].Value == v)
                {
                    index = i;
                    break;
                }

            }
            return index;
        }

        #endregion

        #region 列表框字段选择

        /// <summary>
        /// 列表框字段选择
        /// </summary>
        /// <returns></returns>
        protected DropDownList ConditionFieldsCreate(ref string[] condition)
        {
            DropDownList ddl = new DropDownList();
            DataRow dr = null;//待更新的高级查询建议记录
            if (PkId == 0)
            {
                //根据编目编号取得高级查询建议
                dr = GetInfoSearch(BigClassId);
            }
            else
            {
                dr = GetInfoSearchByNewsId(PkId);
            }
            if (dr == null)
            {
                return ddl;
            }
            //添加检索关键词对象值
            condition = dr["condition"].ToString().Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            
            //取出第一条，获得原数据结构的字段，跳过pkId列
            DataTable dt = GetInfoList(1, 1);
            // A missing or unreadable data table leaves the field list empty while condition is
            // still returned.
            if (dt == null)
            {
                return ddl;
            }
            // Starts at 1 to skip the first column, matching the check in IsTableColumn, so that
            // column can never be offered or indexed.
            for (int k = 1; k < dt.Columns.Count; k++)
            {
                ListItem it = new ListItem();
                it.Value = it.Text = dt.Columns[k].ColumnName;
                ddl.Items.Add(it);
            }
            return ddl;
        }

        #endregion

        #region 列表框检索条件

        /// <summary>
        /// 列表框检索条件
        /// </summary>
        /// <returns></returns>
        protected DropDownList ConditionRelationsCreate()
        {
            DropDownList ddl = new DropDownList();
            ListItem li = new ListItem();
            li.Value = "=";
            li.Text = "等于";
            ddl.Items.Add(li);
            li = new ListItem();
            li.Value = "LIKE";
            li.Text = "模糊等于";
            ddl.Items.Add(li);
            li = new ListItem();
            li.Value = ">";
            li.Text = "大于";
            ddl.Items.Add(li);
            li = new ListItem();
            li.Value = ">=";
            li.Text = "大于或等于";
            ddl.Items.Add(li);
            li = new ListItem();
            li.Value = "<";
            li.Text = "小于";
            ddl.Items.Add(li);
            li = new ListItem();
            li.Value = "<=";
            li.Text = "小于或等于";
            ddl.Items.Add(li);
            return ddl;
        }

        #endregion

        #region 列表框关系

        /// <summary>
        /// 列表框关系
        /// </summary>
        /// <returns></returns>
        protected DropDownList ConditionLogicalsCreate()
        {
            DropDownList ddl = new DropDownList();
            ListItem li = new ListItem("并且", "AND");
            ddl.Items.Add(li);
            // The stored value carries a leading space, and matching in DropDownListSelectedIndex
            // is exact, so a saved "OR" without the space would fall back to AND.
            li = new ListItem("或者", " OR");
            ddl.Items.Add(li);
            return ddl;
        }

        #endregion

        #region 列表框克隆

        //列表框克隆
        protected DropDownList DropDownListClone(DropDownList ddls)
        {
            // Copies only text and value pairs, so selection state is not carried over to the new
            // list.
            DropDownList d = new DropDownList();
            for (int k = 0; k < ddls.Items.Count; k++)
            {
                d.Items.Add(new ListItem(ddls.Items[k].Text, ddls.Items[k].Value));
            }
            return d;
        }

        #endregion

        #region 字段是否存在

        //判断字段是否为数据表中的字段（跳过pkId列）
        private bool IsTableColumn(DataTable dt, string name)
        {
            // Names are compared with ==, which is case-sensitive, and column 0 is skipped.
            for (int k = 1; k < dt.Columns.Count; k++)
            {
                if (dt.Columns[k].ColumnName == name)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region 取得数据列表

        /// <summary>
        /// Returns null both when no query record exists and when the data call throws, so callers
        /// cannot tell these cases apart.
        /// </summary>
        private DataTable GetInfoList(int pageSize, int pageIndex)
        {
            DataTable dt = null;
            DataRow dr = null;//导入数据表所在高级查询建议记录
            if (PkId == 0)
            {
                //根据编目编号取得高级查询建议
                dr = GetInfoSearch(BigClassId);
            }
            else
            {
                dr = GetInfoSearchByNewsId(PkId);
            }
            if (dr == null)
            {
                return null;
            }
            DataAccess.GetData mGetData = new DataAccess.GetData();
            //根据编目编号取得编目数据
            try
            {
                // The table name comes from the query record; pageSize 1 with pageIndex 1 returns
                // at most one row.
                dt = mGetData.GetInfoList(dr["TableName"].ToString(), pageSize, pageIndex, ref pageCount, ref recordCount).Tables[0];
            }
            catch
            {
                return null;
            }
            return dt;
        }

        #endregion
    }
}
