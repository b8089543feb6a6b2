/*
 * Imports the first worksheet of an uploaded Excel file into a newly created SQL Server table and
 * records that table against an advanced-search record. The click handler saves the upload, reads
 * it into a DataSet, builds a field list, a result layout string and a CREATE TABLE template, then
 * deletes the file. If no search record exists yet, or the existing one has a blank table name, it
 * saves the record first and then calls CreateTable, which reads the table name back from the
 * record. Otherwise it appends the rows to the table already named in the record. The third
 * query-string value chooses whether records are found by class or by information id.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.OleDb;
using System.IO;
using DataAccess;
using DataAccess.Model;

namespace Web.User
{
    public partial class infoSearchImport : UserPageBase
    {
        /// <summary>
        /// Filled by authorizationUser through its ref parameter in Page_Load; it stays false when
        /// menuId is 0.
        /// </summary>
        private bool canManage = false;

        #region 属性

        /// <summary>
        /// Read by position as the first query-string value, not by key. A missing or non-numeric
        /// value makes Convert or the indexer throw, and the catch turns that into 0.
        /// </summary>
        protected int BigClassId
        {
            get
            {
                try
                {
                    return Convert.ToInt32(Request.QueryString[0]);
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Second query-string value by position. For example, "?a=5&amp;b=x" gives BigClassId 5
        /// and MenuId 0.
        /// </summary>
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


        /// <summary>
        /// Third query-string value by position. A value of 0 makes the import key the search
        /// record by BigClassId; any other value keys it by news id.
        /// </summary>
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
            // menuId is a separate member from the MenuId property above; authorization runs only
            // when it is nonzero.
            if (menuId != 0)
            {
                //usermodel是指在Siteconfig已经取出的用户实体  
                //给管理按钮授权方法 
                authorizationUser(menuId, ref canManage);
            }
            // Set on every request, postbacks included, so the import button appears only for
            // users with add permission.
            ImportSaveButton.Visible = MenuPurviewData.CanAdd;
        }

        #endregion

        #region 导入保存

        /// <summary>
        /// Excel导入处理
        /// </summary>
        protected void ImportSaveButton_Click(object sender, EventArgs e)
        {
            // HasFile is false both when no file was chosen and when the posted file is empty.
            if (ExcelFile.HasFile)
            {
                //保存到服务器
                string savePath = Server.MapPath("../images/uploadfiles/");

                //2013年10月29日 解决导入多次文件后，数据表的名称为static的问题
                string tableName = "Import" + DateTime.Now.Ticks.ToString();//2014年1月28日 使用时间刻度对应每一个Excel导入，避免覆盖导入
                // Lowercased so that ".XLS" or ".Xlsx" also passes the check below.
                string extension = Path.GetExtension(ExcelFile.FileName).ToLower();
                //仅支持.xls和.xlsx文件，Excel2007 或 Excel2010 修改文件的后缀名为.xls文件格式后，excel就是加密保护的Excel文件
                if (extension != ".xls" && extension != ".xlsx")
                {
                    lbmessage.Text = "导入的文件格式只接受.xls或.xlsx格式！";
                    return;
                }
                // The file is written to disk first because the OLE DB providers below open the
                // workbook by path.
                ExcelFile.SaveAs(savePath + tableName + extension);

                //读取Excel文件，转换为DataSet
                DataSet myDataSet = ExcelToDst(savePath + tableName + extension);
                // The ACE (2007) reader is tried first and the Jet (2003) reader is the fallback.
                // A non-null result always has Tables[0], because Fill adds "table0". Zero columns
                // means the sheet gave no usable data.
                if (myDataSet == null || myDataSet.Tables[0].Columns.Count < 1)
                {
                    myDataSet = ExcelToDst2003(savePath + tableName + extension);
                    if (myDataSet == null || myDataSet.Tables[0].Columns.Count < 1)
                    {
                        lbmessage.Text = "对不起，导入的数据格式不正确！";
                        File.Delete(savePath + tableName + extension);
                        return;
                    }
                }
                // The upload is only needed to fill the DataSet, so it is removed on both the
                // success and the failure path.
                File.Delete(savePath + tableName + extension);

                //导入的数据表结构
                string[] fList = FieldList(myDataSet.Tables[0]);
                // The template keeps "{0}" where the table name goes. It is filled here for
                // DynamicTableInsert and again inside CreateTable.
                string insertString = CreateTableString(fList);
                string Fields = this.Fields(fList);
                string[] lField = Fields.Split(new char[] { ',' });

                //搜索条件单选框用的值，设置标题横向显示
                string resultstring = "";
                // Each field gets the fixed suffix and the entries are joined by commas. For
                // fields Name and Age the result is
                // "Name;;wrap;#000;#fff;12;0,Age;;wrap;#000;#fff;12;0".
                for (int i = 0; i < lField.Length; i++)
                {
                    resultstring = resultstring + lField[i] + ";;wrap;#000;#fff;12;0";
                    if (i != (lField.Length - 1))
                    {
                        resultstring = resultstring +",";
                    }
                }
                DataRow dr = null;//待更新的高级查询建议记录
                // PkId 0 means one search record per class (BigClassId). Otherwise there is one
                // record per information id (PkId).
                if (PkId == 0)
                {
                    //根据编目编号取得高级查询建议
                    DataAccess.GetData myGetData = new DataAccess.GetData();
                    // An empty result leads to a new record and a new table; a found record leads
                    // to rows being appended to its table.
                    DataSet ds = myGetData.GetInfoSearch(BigClassId);
                    if (ds.Tables[0].Rows.Count == 0)
                    {
                        //没有对应编目的高级检索，则添加，并导入数据
                        dr = ds.Tables[0].NewRow();
                        dr["bigClassId"] = BigClassId;
                        dr["menuId"] = MenuId;
                        dr["condition"] = "";
                        dr["wherecondition"] = "";
                        dr["fieldList"] = Fields;
                        dr["result"] = resultstring;
                        dr["tableName"] = tableName;
                        dr["memo"] = "";
                        // Class-level records store newsId 0, which separates them from records
                        // tied to an information id.
                        dr["newsId"] = 0;

                        DataAccess.ModifyData myModifyData = new DataAccess.ModifyData();
                        // The insert must come before CreateTable, which reads this record back to
                        // find the table name; without the record, CreateTable's lookup returns
                        // null.
                        myModifyData.InsertInfoSearch(dr);

                        // Records the table name and its CREATE script. The returned bool is not
                        // checked here.
                        DynamicTableInsert(tableName, insertString.Replace("{0}", tableName));
                        if (CreateTable(insertString,myDataSet) == true)
                        {
                            myDataSet.Dispose();
                            ds.Dispose();
                            // Registers client script that calls divClose with MenuId and
                            // BigClassId once the page reloads in the browser.
                            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "divClose(" + MenuId.ToString() + "," + BigClassId.ToString() + ");", true);
                            
                        }
                        else
                        {
                            myDataSet.Dispose();
                            ds.Dispose();
                            //表未建成，删除已保存的高级查询记录，下次导入重新建表
                            new DataAccess.DeleteData().DeleteInfoSearch(BigClassId);
                            lbmessage.Text = "对不起，执行导入脚本失败！";
                        }
                    }
                    else
                    {
                        //覆盖旧数据
                        //1.2010.2.5修改，检查字段数量是否一致，若不一致，不合法
                        dr = ds.Tables[0].Rows[0];
                        string oldTableName = dr["tableName"].ToString();
                        string oldFields = dr["fieldList"].ToString();
                        // Only the column count is compared with the stored comma-separated list.
                        // For example, a stored "A,B,C" accepts any three-column sheet whatever
                        // its headers.
                        string[] oldLField = oldFields.Split(new char[] { ',' });
                        //2.当字段不一致时，用户需要删除旧数据后重新导入
                        if (fList.Length != oldLField.Length)
                        {
                            myDataSet.Dispose();
                            ds.Dispose();
                            lbmessage.Text = "对不起，导入数据结构与现有数据结构不一致！";
                        }
                        else if (operateSql.ImportTable(myDataSet, oldTableName) == true)
                        {
                            // Rows are appended to the table created by an earlier import; no new
                            // table is made on this path.
                            myDataSet.Dispose();
                            ds.Dispose();
                            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "divClose(" + MenuId.ToString() + "," + BigClassId.ToString() + ");", true);
                        }
                        else
                        {
                            myDataSet.Dispose();
                            ds.Dispose();
                            // An ImportTable failure reuses the structure-mismatch message.
                            lbmessage.Text = "对不起，导入数据结构与现有数据结构不一致！";
                        }
                    }
                }
                else
                {
                    DataAccess.GetData myGetData = new DataAccess.GetData();
                    // Looks up the record by news id, using PkId, instead of by class.
                    DataSet ds = myGetData.GetInfoSearchByNewsId(PkId);
                    DataRow drsearch = null;
                    if (ds.Tables[0].Rows.Count == 0)
                    {
                        //没有对应编目的高级检索，则添加，并导入数据
                        drsearch = ds.Tables[0].NewRow();
                        drsearch["bigClassId"] = BigClassId;
                        drsearch["menuId"] = MenuId;
                        drsearch["condition"] = "";
                        drsearch["wherecondition"] = "";
                        drsearch["fieldList"] = Fields;
                        drsearch["result"] = resultstring;
                        drsearch["tableName"] = tableName;
                        drsearch["memo"] = "";
                        // Unlike the class-level branch, newsId is PkId here, which ties the
                        // record to one information item.
                        drsearch["newsId"] = PkId;

                        DataAccess.ModifyData myModifyData = new DataAccess.ModifyData();
                        myModifyData.InsertInfoSearch(drsearch);

                        DynamicTableInsert(tableName, insertString.Replace("{0}", tableName));
                        if (CreateTable(insertString,myDataSet) == true)
                        {
                            myDataSet.Dispose();
                            ds.Dispose();
                            // divClose1 also receives PkId so the client side can go back to the
                            // specific item.
                            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "divClose1(" + MenuId.ToString() + "," + BigClassId.ToString() + "," + PkId.ToString() + ");", true);
                        }
                        else
                        {
                            myDataSet.Dispose();
                            ds.Dispose();
                            //表未建成，删除已保存的高级查询记录，下次导入重新建表
                            new DataAccess.DeleteData().DeleteInfoSearchByNewsId(PkId);
                            // As in the class-level branch, deleting the record by news id lets
                            // the next import start over.
                            lbmessage.Text = "对不起，执行导入脚本失败！";
                        }
                    }
                    else
                    {
                        //覆盖旧数据
                        //1.2010.2.5修改，检查字段数量是否一致，若不一致，不合法
                        drsearch = ds.Tables[0].Rows[0];
                        string oldTableName = drsearch["tableName"].ToString();
                        // A record whose tableName is empty or only whitespace has no data table
                        // yet, so it is filled in and a table is created, as for a new record.
                        if (oldTableName == "" || oldTableName.Trim() == "") //请一条信息已经存在的高级检索设置，但是没有条件，也没有对应的表数据
                        {
                            drsearch["condition"] = "";
                            drsearch["wherecondition"] = "";
                            drsearch["fieldList"] = Fields;
                            drsearch["result"] = resultstring;
                            drsearch["tableName"] = tableName;

                            DataAccess.ModifyData myModifyData = new DataAccess.ModifyData();
                            // The update must come before CreateTable, which reads tableName back
                            // from the stored record.
                            myModifyData.UpdateInfoSearch(drsearch);

                            DynamicTableInsert(tableName, insertString.Replace("{0}", tableName));
                            if (CreateTable(insertString, myDataSet) == true)
                            {
                                myDataSet.Dispose();
                                ds.Dispose();
                                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "divClose1(" + MenuId.ToString() + "," + BigClassId.ToString() + "," + PkId.ToString() + ");", true);
                            }
                            else
                            {
                                myDataSet.Dispose();
                                ds.Dispose();
                                // No record is deleted on this path, and the message shown is the
                                // structure-mismatch text.
                                lbmessage.Text = "对不起，导入数据结构与现有数据结构不一致！";
                            }
                        }
                        else
                        {
                            //已存在高级检索，但是此次导入的数据与原来数据比较
                            string oldFields = drsearch["fieldList"].ToString();
                            string[] oldLField = oldFields.Split(new char[] { ',' });
                            //2.当字段不一致时，用户需要删除旧数据后重新导入
                            if (fList.Length != oldLField.Length)
                            {
                                myDataSet.Dispose();
                                ds.Dispose();
                                lbmessage.Text = "对不起，导入数据结构与现有数据结构不一致！";
                            }
                            else if (operateSql.ImportTable(myDataSet, oldTableName) == true)
                            {
                                myDataSet.Dispose();
                                ds.Dispose();
                                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "divClose1(" + MenuId.ToString() + "," + BigClassId.ToString() + "," + PkId.ToString() + ");", true);
                            }
                            else
                            {
                                myDataSet.Dispose();
                                ds.Dispose();
                                // An ImportTable failure again shows the structure-mismatch
                                // message.
                                lbmessage.Text = "对不起，导入数据结构与现有数据结构不一致！";
                            }
                        }
                    }
                }
            }
            else
            {
                lbmessage.Text = "请您选择Excel文件！";
            }
        }

        #endregion

        #region 动态表插入

        /// <summary>
        /// 动态表插入
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="createTable"></param>
        /// <returns></returns>
        protected bool DynamicTableInsert(string tableName, string createTable)
        {
            // Fills a DynamicTable model and passes it to its own DynamicTableInsert method. A
            // return of 0 becomes false; any other value becomes true.
            DataAccess.Model.DynamicTable myDynamicTable = new DataAccess.Model.DynamicTable();
            myDynamicTable.TableName = tableName;
            myDynamicTable.CreateTable = createTable;
            if (myDynamicTable.DynamicTableInsert(myDynamicTable) == 0)
            {
                return false;
            }
            return true;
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
            // Returns the first row of the class-level lookup, or null when there is none.
            // CreateTable uses it to read the stored table name.
            DataTable dt;
            DataAccess.GetData myGetData = new DataAccess.GetData();
            System.Data.DataSet ds = myGetData.GetInfoSearch(bci);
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

        #region 根据信息ID获取高级检索

        /// <summary>
        /// 根据信息ID获取高级检索
        /// </summary>
        /// <param name="bci">所属分类</param>
        /// <returns></returns>
        protected DataRow GetInfoSearchByNewsId(int bci)
        {
            // Despite the parameter name, CreateTable passes PkId here. The result is the first
            // matching row, or null.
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

        #region 新建表结构

        /// <summary>
        /// The lookup runs outside the try, so the matching record must already be saved. A null
        /// drsearch throws instead of returning false.
        /// </summary>
        private bool CreateTable(string createTableString,DataSet ds)
        {
            DataRow drsearch =null;
            if (PkId == 0)
            {
                drsearch = GetInfoSearch(BigClassId);
            }
            else
            {
                drsearch = GetInfoSearchByNewsId(PkId);
            }
            string tableName = drsearch["tableName"].ToString();
            try
            {
                // The caller passes the template with "{0}" still in it. The name comes from the
                // stored record, which the caller has just set to the generated table name.
                createTableString = createTableString.Replace("{0}", tableName);
                operateSql.ExecuteNonQuery(operateSql.SQLCON, CommandType.Text, createTableString);
            }
            catch
            {
                return false;
            }
            // Returns true only when both the CREATE statement and the row import succeed. A
            // failed CREATE returns false before any import is tried.
            return operateSql.ImportTable(ds, tableName);
        }

        #endregion

        #region 取得CreateTable string

        private string CreateTableString(string[] fieldList)
        {
            // For fields A and "B]" the template becomes "CREATE TABLE [dbo].[{0}]([pkId] [int]
            // IDENTITY(1,1) NOT NULL,[A] [nvarchar] (255) NULL,[B]]] [nvarchar] (255) NULL) ON
            // [PRIMARY]".
            string createTableString = "CREATE TABLE [dbo].[{0}]([pkId] [int] IDENTITY(1,1) NOT NULL";
            for (int i = 0; i < fieldList.Length; i++)
            {
                // Doubling "]" keeps a header containing a closing bracket inside the
                // bracket-quoted column name. Every column is created as nullable nvarchar(255).
                createTableString = createTableString + ",[" + fieldList[i].Replace("]", "]]") + "] [nvarchar] (255) NULL";
            }
            createTableString = createTableString + ") ON [PRIMARY]";

            return createTableString;
        }

        #endregion

        #region 取得字段列表

        /// <summary>
        /// 取得字段列表
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string[] FieldList(DataTable dt)
        {
            string[] list = new string[dt.Columns.Count];
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                // Only space characters are removed, so "First Name" becomes "FirstName" while
                // tabs and other characters stay.
                list[i] = dt.Columns[i].ColumnName.Replace(" ", "");
            }
            return list;
        }

        #endregion

        #region 取得字段列表

        private string Fields(string[] fieldList)
        {
            string Fields = "";
            for (int i = 0; i < fieldList.Length; i++)
            {
                Fields = Fields + fieldList[i] + ",";
            }
            // Drops the trailing comma. For ["A","B"] the loop builds "A,B," and the result is
            // "A,B". An empty list leaves "".
            if (Fields.Length > 1)
            {
                Fields = Fields.Substring(0, Fields.Length - 1);
            }
            return Fields;
        }

        #endregion

        #region 导入Excel

        private DataSet ExcelToDst(string Path)
        {
            try
            {
                string strConn;
                //2007格式
                strConn = "Provider=Microsoft.ACE.OLEDB.12.0;" + "Data Source=" + Path + ";" + "Extended Properties=Excel 12.0;";

                using (OleDbConnection Conn = new OleDbConnection(strConn))
                {
                Conn.Open();
                string strExcel = "";
                OleDbDataAdapter myCommand = null;
                DataSet ds = null;

                //自动获取Excel中Sheet数量及Sheet的Name,每次取第一个Sheet
                System.Data.DataTable schemaTable = Conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
                // Takes the first row of the TABLE-type schema listing as the sheet to read. A
                // workbook with no such entry throws here, and the method returns null.
                string firstSheetName = schemaTable.Rows[0]["TABLE_NAME"].ToString();
                strExcel = "select * from [" + firstSheetName + "]";

                // The adapter gets the connection string and opens its own connection. Conn is
                // used only to read the schema.
                myCommand = new OleDbDataAdapter(strExcel, strConn);
                ds = new DataSet();
                // The sheet is loaded under the table name "table0", which makes it Tables[0] for
                // the caller.
                myCommand.Fill(ds, "table0");

                myCommand.Dispose();
                Conn.Close();
                return ds;
                }
            }
            catch
            {
                // Any failure, such as a missing provider, an unreadable file or no sheets,
                // returns null so the caller can try the Jet reader.
                return null;
            }
        }
        private DataSet ExcelToDst2003(string Path)
        {
            try
            {
                string strConn;
                //2003格式
                strConn = "Provider=Microsoft.Jet.OLEDB.4.0;" + "Data Source=" + Path + ";" + "Extended Properties=Excel 8.0;";
                using (OleDbConnection Conn = new OleDbConnection(strConn))
                {
                Conn.Open();
                string strExcel = "";
                OleDbDataAdapter myCommand = null;
                DataSet ds = null;

                //自动获取Excel中Sheet数量及Sheet的Name,每次取第一个Sheet
                System.Data.DataTable schemaTable = Conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
                string firstSheetName = schemaTable.Rows[0]["TABLE_NAME"].ToString();
                strExcel = "select * from [" + firstSheetName + "]";

                myCommand = new OleDbDataAdapter(strExcel, strConn);
                ds = new DataSet();
                myCommand.Fill(ds, "table0");

                myCommand.Dispose();
                Conn.Close();
                return ds;
                }
            }
            catch
            {
                // A null here, like an empty result, makes the caller report a bad data format and
                // delete the upload.
                return null;
            }
        }

        #endregion

        #region 删除表

        /// <summary>
        /// 删除表
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private bool DeleteTable(string tableName)
        {
            // Builds a conditional DROP TABLE. Quotes are doubled inside the object_id string
            // literal and "]" is doubled inside the bracketed table name.
            string createTableString = "if exists (select 1 from sysobjects where id = object_id('" + tableName.Replace("'", "''") + "') and type = 'U') drop table [" + tableName.Replace("]", "]]") + "]";
            try
            {
                // Any exception from the statement is caught and turned into false; true means the
                // statement ran without error.
                operateSql.ExecuteNonQuery(operateSql.SQLCON, CommandType.Text, createTableString);
            }
            catch
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
