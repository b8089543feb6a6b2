/*
 * Restores one table from a DataSet XML backup into the live SQL Server table. resumeTable reads
 * <sourcePath>\<table>.xml, then upgrade walks a chain of data versions by recursion, starting
 * from versionId. On that walk it may append template rows to the loaded DataTable and collect
 * column values in a case-insensitive dictionary. It then reads the live table's schema and sends
 * one parameterized insert per backed-up row through insertRow. In insertRow, the live schema
 * decides which columns are written, and convert turns XML text into each live column's type.
 * upgradePath is stored but not read by any code here.
 */
namespace Upgrade
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Globalization;
    using System.IO;

    /// <summary>
    /// Reloads one table of a site database from a backup: the rows of &lt;sourcePath&gt;\&lt;table&gt;.xml
    /// are inserted into the table of the same name. Rows written by an older data version are first
    /// brought forward one version at a time (4.0.0.1 -> v4.5.2.60105 -> v4.6.1.60531), the same steps
    /// as compress's own resumeTable. Used by 005 compress.resumeTable and 011 Alsaren/operate.aspx.
    /// </summary>
    public class UpgradeUtility
    {
        private string table;
        private string sourcePath;
        private string upgradePath;
        private SqlConnection conn;
        /// <summary>
        /// The data version the backup was written with; it selects the first case of upgrade's
        /// switch.
        /// </summary>
        private string versionId;

        public UpgradeUtility(string table, string sourcePath, string upgradePath, SqlConnection conn, string versionId)
        {
            this.table = table;
            this.sourcePath = sourcePath;
            this.upgradePath = upgradePath;
            this.conn = conn;
            // A null version becomes "" so version.ToLower() in upgrade cannot throw; "" matches
            // no case, so no upgrade step runs.
            this.versionId = versionId ?? "";
        }

        /// <summary>
        /// Bracket-quotes an identifier, doubling any closing bracket: "a]b" becomes "[a]]b]", so a
        /// table or column name cannot end the quoted name early.
        /// </summary>
        static string QuoteName(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Inserts the backed-up rows of the table. Only columns the live table still has are written;
        /// identity values are kept (identity_insert is on while loading). The connection is opened
        /// here when it comes closed, and left as it came.
        /// </summary>
        public void resumeTable()
        {
            string file = Path.Combine(sourcePath, table + ".xml");
            // A table with no backup file, or a file whose DataSet lacks a table of that name, is
            // skipped without error and without touching the connection.
            if (!File.Exists(file))
            {
                return;
            }
            DataSet tableData = new DataSet();
            tableData.ReadXml(file);
            if (!tableData.Tables.Contains(table))
            {
                return;
            }
            Dictionary<string, object> added = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            // The upgrade runs on the in-memory data before any database work; it can add rows to
            // the loaded table and fills added, which insertRow applies to every row.
            bool replaced = upgrade(tableData.Tables[table], versionId, added);

            bool wasClosed = conn.State != ConnectionState.Open;
            if (wasClosed)
            {
                conn.Open();
            }
            try
            {
                DataTable live = new DataTable();
                // FillSchema with SchemaType.Source fetches only column metadata, including each
                // column's type and AutoIncrement, and no rows; these live columns drive every
                // insert.
                new SqlDataAdapter("select * from " + QuoteName(table), conn).FillSchema(live, SchemaType.Source);
                bool identity = false;
                foreach (DataColumn c in live.Columns)
                {
                    // One identity column is enough to need identity_insert, so that backed-up key
                    // values are stored as they are instead of new ones being generated.
                    identity |= c.AutoIncrement;
                }
                if (identity)
                {
                    new SqlCommand("set identity_insert " + QuoteName(table) + " on", conn).ExecuteNonQuery();
                }
                try
                {
                    foreach (DataRow row in tableData.Tables[table].Rows)
                    {
                        insertRow(live, row, replaced, added);
                    }
                }
                finally
                {
                    // identity_insert is switched off in a finally so it is cleared even when an
                    // insert throws, and before the outer finally may close the connection.
                    if (identity)
                    {
                        new SqlCommand("set identity_insert " + QuoteName(table) + " off", conn).ExecuteNonQuery();
                    }
                }
            }
            finally
            {
                // The connection is closed only when this method opened it, so a caller's open
                // connection stays open.
                if (wasClosed)
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Builds and runs one insert for a backed-up row over the live table's columns, so columns
        /// the backup has but the live table dropped are never sent.
        /// </summary>
        private void insertRow(DataTable live, DataRow row, bool replaced, Dictionary<string, object> added)
        {
            // A new command per row keeps the parameter numbering starting at @p0 for every row.
            SqlCommand cmd = new SqlCommand("", conn);
            string names = "";
            string values = "";
            foreach (DataColumn c in live.Columns)
            {
                object value;
                // Values from added take precedence over the backup. When replaced is true, only
                // added columns are written. Otherwise a backup column that is null or absent is
                // left out of the insert, so the live table's default applies.
                if (added.ContainsKey(c.ColumnName))
                {
                    value = added[c.ColumnName];
                }
                else if (!replaced && row.Table.Columns.Contains(c.ColumnName) && !row.IsNull(c.ColumnName))
                {
                    value = row[c.ColumnName];
                }
                else
                {
                    continue;
                }
                // Example: live columns pkId, name and remark, with a row holding pkId "5", name
                // "x" and remark null, give "insert into [t] ([pkId],[name]) values(@p0,@p1)".
                string p = "@p" + cmd.Parameters.Count;
                names += (names == "" ? "" : ",") + QuoteName(c.ColumnName);
                values += (values == "" ? "" : ",") + p;
                cmd.Parameters.AddWithValue(p, convert(value, c.DataType));
            }
            // A row with no column to write produces no statement.
            if (names == "")
            {
                return;
            }
            cmd.CommandText = "insert into " + QuoteName(table) + " (" + names + ") values(" + values + ")";
            cmd.ExecuteNonQuery();
        }

        /// <summary>XML without a schema gives text; the live column's type decides the value sent.</summary>
        private static object convert(object value, Type type)
        {
            // Values that are not strings are sent unchanged, and so is any value for a string
            // column.
            string s = value as string;
            if (s == null || type == typeof(string))
            {
                return value;
            }
            // Example: "2010-05-01T08:00:00+08:00" becomes 2010-05-01 08:00, keeping the stored
            // clock time rather than shifting it to local time.
            if (type == typeof(DateTime))
            {
                // The clock time as the backed-up database held it; the offset WriteXml added is dropped.
                return DateTimeOffset.Parse(s, CultureInfo.InvariantCulture).DateTime;
            }
            // Binary columns arrive as base64 text in the XML and are decoded back to bytes.
            if (type == typeof(byte[]))
            {
                return Convert.FromBase64String(s);
            }
            if (type == typeof(Guid))
            {
                return new Guid(s);
            }
            // Empty text for a non-string column is sent as NULL instead of failing the
            // conversion.
            if (s == "" && type != typeof(string))
            {
                return DBNull.Value;
            }
            // The invariant culture makes "12.5" parse the same on any machine locale.
            return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Brings the rows forward from version to the newest known one. Adds template rows to data,
        /// and into added the columns (with their values) that later versions have. Returns true when
        /// the table's rows are replaced by the added values alone.
        /// </summary>
        private bool upgrade(DataTable data, string version, Dictionary<string, object> added)
        {
            // Returns whether the rows are to be replaced by the added values alone; only the
            // messageboardproperty step sets this.
            bool replaced = false;
            // The table name and the version are matched in lower case, so "Template" and
            // "V4.5.2.60105" still match their cases.
            string t = table.ToLower();
            switch (version.ToLower())
            {
                // An older version falls through each later step by calling upgrade again with the
                // next version. Any version not listed, the newest included, reaches the default
                // path, which adds nothing and returns false.
                case "4.0.0.1":
                    if (t == "sitebasicproperty")
                    {
                        added["shareNewsUrl"] = "http://localhost";
                        added["shareNewsLayoutTemplateID"] = 136;
                        added["outputCacheTime"] = 60;
                    }
                    if (t == "template")
                    {
                        addTemplate(data, 22, "主管单位信息共享", "shareNews", "shareNews.htm");
                        addTemplate(data, 23, "滚动公告", "scrollUpNews", "scrollUpNews.htm");
                        addTemplate(data, 24, "图文滚动", "scrollPicNews", "scrollPicNews.htm");
                        addTemplate(data, 25, "图文翻动", "scrollFlashNews", "scrollFlashNews.htm");
                    }
                    // The next step's result is returned, so a replace decided at v4.5.2.60105
                    // still reaches resumeTable when the walk started at 4.0.0.1.
                    return upgrade(data, "v4.5.2.60105", added);
                case "v4.5.2.60105":
                    if (t == "template")
                    {
                        addTemplate(data, 26, "图文介绍(上下排列)", "PicNews1", "picNews1.htm");
                        addTemplate(data, 27, "图文介绍(左右排列)", "PicNews2", "picNews2.htm");
                        addTemplate(data, 28, "最新新闻模板", "LatestNews", "latestNews.htm");
                        addTemplate(data, 30, "管理员登录", "AdminLogin", "adminLogin.htm");
                        addTemplate(data, 32, "留言本", "messageBoard", "messageBoard.htm");
                        addTemplate(data, 33, "最新留言", "latestMessage", "latestMessage.htm");
                        addTemplate(data, 34, "列表链接", "listLink", "listLink.htm");
                        addTemplate(data, 35, "文字链接组", "linkGroup", "linkGroup.htm");
                        addTemplate(data, 36, "文字头条", "bigNews", "bigNews.htm");
                        addTemplate(data, 37, "滚动图片链接", "scrollPicLink", "scrollPicLink.htm");
                    }
                    if (t == "messageboardproperty")
                    {
                        // For this table, anything collected so far is dropped. The backed-up rows
                        // are replaced by these nine fixed column values, paired by index, so
                        // names[8] "showParticularListWidth" gets 200.
                        added.Clear();
                        string[] names = { "pkId", "allowAnonymityAppear", "isAllowAnonymityAppearSecrecy", "isAnonymityAuditing", "isRegisterAuditing", "isShowIp", "suspendUseMessageBoard", "isShowRespondFlag", "showParticularListWidth" };
                        int[] values = { 1, 0, 0, 1, 0, 0, 0, 1, 200 };
                        for (int i = 0; i < names.Length; i++)
                        {
                            added[names[i]] = values[i];
                        }
                        replaced = true;
                    }
                    if (t == "sitebasicproperty")
                    {
                        added["newsOpenMode"] = 1;
                    }
                    if (t == "ad")
                    {
                        added["showClose"] = 0;
                    }
                    if (t == "backupinfo")
                    {
                        added["remark"] = "";
                    }
                    if (t == "bigclass")
                    {
                        added["cssName"] = "";
                    }
                    if (t == "news")
                    {
                        added["useSubHeading"] = 0;
                    }
                    // v4.6.1.60531 has no case of its own, so this call changes nothing; the
                    // replaced flag of this step is returned instead.
                    upgrade(data, "v4.6.1.60531", added);
                    return replaced;
            }
            return false;
        }

        private static void addTemplate(DataTable data, int pkId, string name, string code, string previewTemplate)
        {
            // Columns the backup lacks are added as string columns so the new row can hold its
            // values; convert later turns text such as "22" into the live column's type.
            foreach (string c in new string[] { "pkId", "name", "remark", "code", "previewTemplate" })
            {
                if (!data.Columns.Contains(c))
                {
                    data.Columns.Add(c);
                }
            }
            DataRow newRow = data.NewRow();
            newRow["pkId"] = pkId;
            newRow["name"] = name;
            // The remark is filled with the same text as the name.
            newRow["remark"] = name;
            newRow["code"] = code;
            newRow["previewTemplate"] = previewTemplate;
            data.Rows.Add(newRow);
        }
    }
}
