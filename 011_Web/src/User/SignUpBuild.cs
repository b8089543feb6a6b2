/*
 * Creates, extends or drops one form's table, named in the constructor, from the field rows
 * returned by GetData.SignUpBuildFieldByTableName. Each change is mirrored in an XML list of table
 * names. BuildSignUpTable reads the existing columns from syscolumns. If there are none it issues
 * a single create table; otherwise it adds each missing column with alter table. Both paths then
 * add the name to the list. DeleteSignUpTable drops the table if it exists, removes its upload
 * folder and takes the name out of the list. Both methods return false on any exception instead of
 * throwing.
 */
using System;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using DataAccess;

namespace Web.User
{
    /// <summary>
    /// 自定义表单（报名表）的表结构：按建表向导选定的字段（SignUpBuildField）生成或删除表 SignUp_&lt;bigClassId&gt;，
    /// 并把表名记入备份清单 Wpdcc/Wpbak/resumeTable.xml。
    /// </summary>
    public class SignUpBuild
    {
        private string tableName;

        public SignUpBuild(string tableName)
        {
            this.tableName = tableName;
        }

        private string ResumeTablePath
        {
            get { return HttpContext.Current.Server.MapPath("~/Wpdcc/Wpbak/resumeTable.xml"); }
        }

        /// <summary>
        /// 生成表单：表不存在时建表（PkId 自增主键加各字段），已存在时补上缺少的字段
        /// </summary>
        public bool BuildSignUpTable()
        {
            try
            {
                DataSet fields = new GetData().SignUpBuildFieldByTableName(tableName);
                // With no field rows the method returns false before touching the database.
                if (fields.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                // object_id of a missing table is NULL, so no columns come back and the table is
                // treated as new.
                DataTable columns = Database.ExecuteDataset(CommandType.Text, "select name from syscolumns where id=object_id(@tableName)",
                    Database.MakeInParam("@tableName", SqlDbType.VarChar, 100, tableName)).Tables[0];
                ModifyDataBase mdb = new ModifyDataBase();
                if (columns.Rows.Count == 0)
                {
                    // PkId is an identity column starting at 1 and stepping by 1, and it is the
                    // primary key.
                    string sql = "create table " + Quote(tableName) + " ([PkId] int identity(1,1) primary key";
                    foreach (DataRow dr in fields.Tables[0].Rows)
                    {
                        sql += ", " + ColumnDefinition(dr);
                    }
                    mdb.RunProcForText(sql + ")", null);
                }
                else
                {
                    foreach (DataRow dr in fields.Tables[0].Rows)
                    {
                        // Quotes are doubled for the Select filter. DataTable comparisons ignore
                        // case by default, so a field that differs from an existing column only in
                        // case counts as present.
                        if (columns.Select("name='" + dr["Name"].ToString().Replace("'", "''") + "'").Length == 0)
                        {
                            mdb.RunProcForText("alter table " + Quote(tableName) + " add " + ColumnDefinition(dr), null);
                        }
                    }
                }
                SetResumeTable(true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 删除表单的表、上传文件夹及备份清单中的表名
        /// </summary>
        public bool DeleteSignUpTable()
        {
            try
            {
                // The parameter feeds object_id only. The table name in drop table goes through
                // Quote, because identifiers cannot be parameters.
                new ModifyDataBase().RunProcForText("if exists (select 1 from sysobjects where id = object_id(@tableName) and type = 'U') drop table " + Quote(tableName),
                    new System.Data.SqlClient.SqlParameter[] { Database.MakeInParam("@tableName", SqlDbType.VarChar, 100, tableName) });
                string folder = HttpContext.Current.Server.MapPath("~/images/SignUpUploadFiles/" + tableName);
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
                SetResumeTable(false);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static string Quote(string name)
        {
            // Wraps the name in brackets and doubles any ], so a]b becomes [a]]b].
            return "[" + name.Replace("]", "]]") + "]";
        }

        private static string ColumnDefinition(DataRow field)
        {
            string type = field["Type"].ToString().Trim().ToLower();
            // The type must be letters only. "int" passes, while "varchar(10)" throws, which makes
            // Build return false.
            if (!Regex.IsMatch(type, "^[a-z]+$"))
            {
                throw new ArgumentException("字段类型无效：" + type);
            }
            if (type == "varchar" || type == "nvarchar" || type == "char" || type == "nchar")
            {
                // A Type of "NVarChar" with Size 50 becomes "nvarchar(50)". Other types get no
                // size.
                type += "(" + Convert.ToInt32(field["Size"]).ToString() + ")";
            }
            // Every column is nullable, so alter table add also succeeds on a table that already
            // has rows.
            return Quote(field["Name"].ToString()) + " " + type + " null";
        }

        private void SetResumeTable(bool add)
        {
            DataSet ds = new DataSet("NewDataSet");
            if (File.Exists(ResumeTablePath))
            {
                // A missing file leaves the DataSet empty, and the next step creates the table.
                ds.ReadXml(ResumeTablePath);
            }
            if (!ds.Tables.Contains("resumeTable"))
            {
                ds.Tables.Add("resumeTable").Columns.Add("tableName");
            }
            DataTable dt = ds.Tables["resumeTable"];
            // Matches are collected before any change. Adding is skipped when the name is already
            // there, so no duplicates appear. Removing deletes every match.
            DataRow[] rows = dt.Select("tableName='" + tableName.Replace("'", "''") + "'");
            if (add && rows.Length == 0)
            {
                DataRow row = dt.NewRow();
                row["tableName"] = tableName;
                dt.Rows.Add(row);
            }
            foreach (DataRow dr in rows)
            {
                if (!add)
                {
                    dt.Rows.Remove(dr);
                }
            }
            // Creates the folder first so that WriteXml can create the file in a fresh site.
            Directory.CreateDirectory(Path.GetDirectoryName(ResumeTablePath));
            ds.WriteXml(ResumeTablePath);
        }
    }
}
