/*
 * Backs up and restores a web site's SQL Server data together with its webAPP\images folder. For a
 * backup, readXml writes every user table to webAPP\images\database as an XML file, and
 * compressFiles then zips part or all of the images tree into sourcePath under a name built by
 * buildZipName, so readXml must run first for the data to be in the archive. For a restore,
 * uncomprocess unpacks such an archive back into webAPP, and resumeTable empties the listed tables
 * and hands each one to UpgradeUtility along with the database's stored version. delXml, delDires
 * and delAllFiles remove the files these steps leave behind.
 */
namespace OperateFramework
{
    using ICSharpCode.SharpZipLib.Checksum;
    using ICSharpCode.SharpZipLib.Zip;
    using System;
    using System.Data;
    using System.Data.OleDb;
    using System.Data.SqlClient;
    using System.IO;


    public class compress
    {
        public compress()
        {
        }

        /// <summary>
        /// Dumps every user table to its own XML file. It opens an OLE DB connection through
        /// SQLOLEDB and asks for schema rows of type "TABLE". Column 2 of each schema row is the
        /// table name, which is used for the query, the DataSet table name and the file name. A
        /// table called Orders becomes images\database\Orders.xml. The folder is created if it does
        /// not exist. The connection is closed in the finally block whether or not a table fails.
        /// </summary>
        public static void readXml(string destinationPath, string name, string dbName, string dbUser, string dbPwd, string dbIP)
        {
            string connStr = "server=" + dbIP + ";uid=" + dbUser + ";pwd=" + dbPwd + ";database=" + dbName;
            destinationPath = destinationPath + @"\webAPP\images\database\";
            if (!Directory.Exists(destinationPath))
            {
                Directory.CreateDirectory(destinationPath);
            }
            OleDbConnection myConnection = new OleDbConnection("PROVIDER=SQLOLEDB;" + connStr);
            try
            {
                myConnection.Open();
                DataTable dtSchema = myConnection.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
                for (int i = 0; i < dtSchema.Rows.Count; i++)
                {
                    // Doubling any "]" keeps a table name that contains a bracket inside the
                    // bracketed identifier.
                    OleDbDataAdapter dataAdapter = new OleDbDataAdapter("select * from [" + dtSchema.Rows[i].ItemArray[2].ToString().Replace("]", "]]") + "]", myConnection);
                    DataSet dataSet = new DataSet();
                    dataAdapter.Fill(dataSet, dtSchema.Rows[i].ItemArray[2].ToString());

                    string fileName = destinationPath + dtSchema.Rows[i].ItemArray[2].ToString();
                    dataSet.WriteXml(fileName + ".xml");
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                myConnection.Close();
            }
        }

        /// <summary>
        /// Deletes only the top-level files in images\database and leaves subfolders alone.
        /// Directory.GetFiles throws if the folder does not exist, so readXml or the restore must
        /// have created it.
        /// </summary>
        public static void delXml(string destinationPath)
        {
            destinationPath = destinationPath + @"\webAPP\images\database";
            foreach (string name in Directory.GetFiles(destinationPath))
            {
                File.Delete(name);
            }
        }

        /// <summary>
        /// Builds the archive from inside webAPP so that entry names are relative paths such as
        /// .\images\logo.gif, and unpacking under another webAPP recreates the same layout. A
        /// backupType of 1 zips the whole images tree. Any other value zips only the top-level
        /// image files plus the database folder and its subfolders. The previous working directory
        /// is put back before the generated file name is returned.
        /// </summary>
        public static string compressFiles(string sourcePath, string destinationPath, int backupType)
        {
            string currentPath = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(destinationPath + @"\webAPP");
            destinationPath = @".\images" ;
            string zipFileName = buildZipName();
            // Packs the arguments for ZipFileMain: the folder to walk, the zip path, the type as
            // text and the images root.
            string[] args = new string[4];
            if (backupType == 1)
            {
                args[0] = destinationPath;
            }
            else
            {
                args[0] = destinationPath + @"\database";
            }
            args[1] = sourcePath + @"\" + zipFileName;
            args[2] = backupType.ToString();
            args[3] = destinationPath;
            ZipFileMain(args);
            Directory.SetCurrentDirectory(currentPath);
            return zipFileName;
        }

        /// <summary>
        /// Writes the archive. Top-level files are added first through ZipAllFiles, and getDires
        /// then adds every subfolder of args[0] depth first. With type "1", args[0] is images
        /// itself. Otherwise the loose images files (args[3]) come before images\database
        /// (args[0]), and only database's subfolders are walked. Finish must run before Close so
        /// the zip central directory is written.
        /// </summary>
        public static void ZipFileMain(string[] args)
        {
            string[] filenames = Directory.GetFiles(args[0]);
            Crc32 crc = new Crc32();
            ZipOutputStream s = new ZipOutputStream(File.Create(args[1]));
            // Sets a fixed archive comment and a compression level of 6 on SharpZipLib's 0–9
            // scale.
            s.SetComment("nsy4.0restore");
            s.SetLevel(6);
            Console.WriteLine("压缩开始");
            if (args[2] == "1")
            {
                ZipAllFiles(args[0], s, crc);
            }
            else
            {
                ZipAllFiles(args[3], s, crc);
                ZipAllFiles(args[0], s, crc);
            }
            s = getDires(args[0], s, crc);
            s.Finish();
            s.Close();

        }

        /// <summary>
        /// Recurses depth first: each subfolder's own files are written, then that subfolder's
        /// children. It returns the same stream it was given.
        /// </summary>
        public static ZipOutputStream getDires(string DirPath, ZipOutputStream s, Crc32 crc)
        {
            string[] Kid = Directory.GetDirectories(DirPath);
            foreach (string x in Kid)
            {
                Console.WriteLine("压缩开始：{0}", x);
                ZipAllFiles(x, s, crc);
                s = getDires(x, s, crc);
            }
            return s;
        }

        /// <summary>
        /// Adds only the files directly in dire, not those in subfolders. Each file is read fully
        /// into memory so its size and CRC-32 can be set on the entry before PutNextEntry. The
        /// shared Crc32 is reset for every file so one checksum does not carry into the next. The
        /// entry name is the path exactly as enumerated, which makes it relative when the caller
        /// passed a relative folder. The entry time is the current time, not the file's own
        /// timestamp.
        /// </summary>
        public static ZipOutputStream ZipAllFiles(string dire, ZipOutputStream s, Crc32 crc)
        {
            string[] files = Directory.GetFiles(dire);
            foreach (string a in files)
            {
                FileStream fs = File.OpenRead(a);
                byte[] buffer = new byte[fs.Length];
                fs.Read(buffer, 0, buffer.Length);
                ZipEntry entry = new ZipEntry(a);
                entry.DateTime = DateTime.Now;
                entry.Size = fs.Length;
                fs.Close();
                crc.Reset();
                crc.Update(buffer);
                entry.Crc = crc.Value;
                s.PutNextEntry(entry);
                s.Write(buffer, 0, buffer.Length);
            }
            return s;
        }

        /// <summary>
        /// Empties a folder tree of files, recursing into every subfolder, but leaves the folders
        /// themselves in place.
        /// </summary>
        public static void delDires(string DirPath)
        {
            delAllFiles(DirPath);
            string[] Kid = Directory.GetDirectories(DirPath);
            foreach (string x in Kid)
            {
                delAllFiles(x);
                delDires(x);
            }
        }

        public static void delAllFiles(string dir)
        {
            string[] files = Directory.GetFiles(dir);
            foreach (string name in files)
            {
                File.Delete(name);
            }
        }

        /// <summary>
        /// Unpacks sourcePath\filename into destinationPath\webAPP\. Entries that were zipped as
        /// .\images\... therefore land in webAPP\images\....
        /// </summary>
        public static void uncomprocess(string filename, string sourcePath, string destinationPath)
        {
            string[] args = new string[2];
            args[0] = sourcePath + @"\" + filename;
            args[1] = destinationPath + @"\webAPP\";
            Console.WriteLine("sourcePath={0}",args[0]);
            Console.WriteLine("destinationPath={0}", args[1]);
            UnZip(args);
        }

        /// <summary>
        /// Streams every entry to disk in 2048-byte chunks. Parent folders are created as needed.
        /// Entries whose resolved path falls outside the target folder are skipped silently. Any
        /// failure is printed, the input stream is closed and the exception is rethrown.
        /// </summary>
        public static void UnZip(string[] args)
        {
            ZipInputStream inputStream = new ZipInputStream(File.OpenRead(args[0]));
            string destinationDirectory = args[1];
            Directory.CreateDirectory(destinationDirectory);
            try
            {
                ZipEntry nextEntry;
                while ((nextEntry = inputStream.GetNextEntry()) != null)
                {
                    // An entry such as ..\x.txt resolves above the target folder and is skipped
                    // here.
                    if (!IsInsideDirectory(destinationDirectory, destinationDirectory + @"\" + nextEntry.Name))
                    {
                        continue;
                    }
                    string directoryName = destinationDirectory + @"\" + Path.GetDirectoryName(nextEntry.Name);
                    string str3;
                    double num;
                    if (!Directory.Exists(directoryName))
                    {
                        Directory.CreateDirectory(directoryName);
                    }
                    if (nextEntry.IsDirectory)
                    {
                        directoryName = destinationDirectory + "\\" + nextEntry.Name;
                        Directory.CreateDirectory(directoryName);
                    }
                    else if ((str3 = Path.GetFileName(nextEntry.Name)) != string.Empty)
                    {
                        num = ((double)nextEntry.Size) / 1024.0;
                        // args[1] already ends with a backslash, so the entry name is appended
                        // directly.
                        FileStream stream = File.Create(args[1] + nextEntry.Name);
                        try
                        {
                            int count = 2048;
                            byte[] buffer = new byte[0x800];
                            while (true)
                            {
                                // Read returns 0 at the end of the current entry, which ends this
                                // loop. The next GetNextEntry call then moves to the following
                                // entry.
                                count = inputStream.Read(buffer, 0, buffer.Length);
                                if (count > 0)
                                {
                                    stream.Write(buffer, 0, count);
                                    continue;
                                }
                                break;
                            }
                            stream.Close();
                        }
                        catch
                        {
                            stream.Close();
                            throw;
                        }
                    }
                }
                inputStream.Close();
            }
            catch (Exception exception)
            {
                Console.WriteLine("{0}", exception.Message);
                inputStream.Close();
                throw;
            }
        }

        /// <summary>
        /// Both paths are made absolute and given a trailing separator, then compared as a
        /// case-insensitive prefix. With base C:\w\, the path C:\w\a\b.txt passes and C:\wx\b.txt
        /// fails, because C:\w\ is not a prefix of C:\wx\. Any exception from resolving a path
        /// counts as outside.
        /// </summary>
        private static bool IsInsideDirectory(string baseDir, string path)
        {
            try
            {
                string separator = Path.DirectorySeparatorChar.ToString();
                string root = Path.GetFullPath(baseDir);
                if (!root.EndsWith(separator))
                {
                    root += separator;
                }
                string full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar) + separator;
                return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Restores the tables named in Admin\Backup\resumeTable.xml. It first deletes all rows
        /// from each listed table in file order. It then reads versionId from the first unitInfo
        /// row, and the version stays empty if there are no rows. Finally it runs UpgradeUtility on
        /// each table in reverse file order against the unpacked XML folder and the upgrade folder.
        /// </summary>
        public static void resumeTable(string sourcePath, string destinationPath, string name, string dbName, string dbUser, string dbPwd, string dbIP)
        {
            string connStr = "server=" + dbIP + ";uid=" + dbUser + ";pwd=" + dbPwd + ";database=" + dbName;
            SqlConnection conn = null;
            string xmlPath = null;
            DataSet backupData = null;
            string versionID = "";

            conn = new SqlConnection(connStr);
            xmlPath = destinationPath + @"\webAPP\images\database\";
            backupData = new DataSet();
            backupData.ReadXml(destinationPath + @"\webAPP\Admin\Backup\resumeTable.xml");
            conn.Open();

            int k = backupData.Tables["resumeTable"].Rows.Count;            
            // Filled from the end, so for listed tables A, B, C the array becomes C, B, A, and
            // restoring runs in reverse of the deletion order.
            string[] resumeTables=new string[k];
            //删除建立的新表
            foreach (DataRow rowTableName in backupData.Tables["resumeTable"].Rows)
            {   
                string table = rowTableName["tableName"].ToString().Trim();
                k--;              
                resumeTables[k] = table;               
                SqlCommand cmd0 = new SqlCommand("", conn);
                cmd0.CommandText = "delete from [" + table.Replace("]", "]]") + "]";
                int i = cmd0.ExecuteNonQuery();
            }
           

            //查询数据库对应版本号
            if (conn.State != ConnectionState.Open)
                conn.Open();
            SqlCommand cmd = new SqlCommand("", conn);
            cmd.CommandText = "select [versionId] from [unitInfo]";
            cmd.CommandType = CommandType.Text;
            SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.SingleResult);
            if (reader.Read())
            {
                versionID = reader.GetString(0);
            }
            // The connection is closed here and passed to UpgradeUtility in its closed state.
            conn.Close();

            foreach (string table in resumeTables)
            {
                string oPath = destinationPath+@"\webAPP\Admin\Backup\upgrade";
                string sPath = destinationPath + @"\webAPP\images\database";
                Upgrade.UpgradeUtility upUtility = new Upgrade.UpgradeUtility(table,sPath,oPath,conn,versionID);
                upUtility.resumeTable();
            }


            
            
        }
        /// <summary>
        /// Inserts one row from column-list and value-list fragments that are already formatted.
        /// Each value must carry its own SQL quoting. A failed insert is ignored so one bad row
        /// does not stop the caller.
        /// </summary>
        private static void FillNewTableWithData(string table, string colname, string colvalue, SqlConnection conn)
        {
            string sql = "insert into [" + table + "] (" + colname + ") values(" + colvalue + ")";
            SqlCommand cmd = new SqlCommand("", conn);
            cmd.CommandText = sql = "insert into [" + table + "] (" + colname + ") values(" + colvalue + ")";
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch
            {
            }
        }

        private static void resumeTable(ref DataSet tableData, string tableName, string versionId, ref string columnName, ref string columnValue)
        {
            string currversion = versionId;
            switch (versionId.ToLower())
            {
                case "4.0.0.1":
                    upgradeToV452(ref tableData, tableName, ref columnName, ref columnValue);
                    currversion = "v4.5.2.60105";
                    resumeTable(ref tableData, tableName, currversion, ref columnName, ref columnValue);
                    break;
                case "v4.5.2.60105":
                    upgradeToV461(ref tableData, tableName, ref columnName, ref columnValue);
                    currversion = "v4.6.1.60531";
                    resumeTable(ref tableData, tableName, currversion, ref columnName, ref columnValue);
                    break;
                case "v4.6.1.60531":
                    break;
            }

        }

        /// <summary>
        /// For sitebasicproperty, it appends three columns and values, each prefixed with a comma,
        /// so the caller's lists must already hold at least one column. For template, it adds four
        /// rows with pkId 22 to 25 to the DataSet table, which must exist under that name.
        /// </summary>
        private static void upgradeToV452(ref DataSet tableData, string table, ref string colname, ref string colvalue)
        {
            if (table.ToLower() == "sitebasicproperty")
            {
                colname += ",shareNewsUrl";
                colvalue += ",'http://localhost'";
                colname += ",shareNewsLayoutTemplateID";
                colvalue += ",136";
                colname += ",outputCacheTime";
                colvalue += ",60";
            }
            if (table.ToLower() == "template")
            {
                DataRow newRow = tableData.Tables[table].NewRow();
                newRow["pkId"] = 22;
                newRow["name"] = "主管单位信息共享";
                newRow["remark"] = "主管单位信息共享";
                newRow["code"] = "shareNews";
                newRow["previewTemplate"] = "shareNews.htm";
                tableData.Tables[table].Rows.Add(newRow);
                newRow = tableData.Tables[table].NewRow();
                newRow["pkId"] = 23;
                newRow["name"] = "滚动公告";
                newRow["remark"] = "滚动公告";
                newRow["code"] = "scrollUpNews";
                newRow["previewTemplate"] = "scrollUpNews.htm";
                tableData.Tables[table].Rows.Add(newRow);
                newRow = tableData.Tables[table].NewRow();
                newRow["pkId"] = 24;
                newRow["name"] = "图文滚动";
                newRow["remark"] = "图文滚动";
                newRow["code"] = "scrollPicNews";
                newRow["previewTemplate"] = "scrollPicNews.htm";
                tableData.Tables[table].Rows.Add(newRow);
                newRow = tableData.Tables[table].NewRow();
                newRow["pkId"] = 25;
                newRow["name"] = "图文翻动";
                newRow["remark"] = "图文翻动";
                newRow["code"] = "scrollFlashNews";
                newRow["previewTemplate"] = "scrollFlashNews.htm";
                tableData.Tables[table].Rows.Add(newRow);
            }
        }

        /// <summary>
        /// Adds template rows with pkId 26 to 37, skipping 29 and 31, and appends new column
        /// defaults for several tables. For messageboardproperty, it replaces both lists outright
        /// with a fixed single row instead of appending to them.
        /// </summary>
        private static void upgradeToV461(ref DataSet tableData, string table, ref string colname, ref string colvalue)
        {
            if (table.ToLower() == "template")
            {
                DataRow newRow = tableData.Tables[table].NewRow();
                newRow["pkId"] = 26;
                newRow["name"] = "图文介绍(上下排列)";
                newRow["remark"] = "图文介绍(上下排列)";
                newRow["code"] = "PicNews1";
                newRow["previewTemplate"] = "picNews1.htm";
                tableData.Tables[table].Rows.Add(newRow);
                newRow = tableData.Tables[table].NewRow();
                newRow["pkId"] = 27;
                newRow["name"] = "图文介绍(左右排列)";
                newRow["remark"] = "图文介绍(左右排列)";
                newRow["code"] = "PicNews2";
                newRow["previewTemplate"] = "picNews2.htm";
                tableData.Tables[table].Rows.Add(newRow);
                newRow = tableData.Tables[table].NewRow();
                newRow["pkId"] = 28;
                newRow["name"] = "最新新闻模板";
                newRow["remark"] = "最新新闻模板";
                newRow["code"] = "LatestNews";
                newRow["previewTemplate"] = "latestNews.htm";
                tableData.Tables[table].Rows.Add(newRow);
                newRow = tableData.Tables[table].NewRow();
                newRow["pkId"] = 30;
                newRow["name"] = "管理员登录";
                newRow["remark"] = "管理员登录";
                newRow["code"] = "AdminLogin";
                newRow["previewTemplate"] = "adminLogin.htm";
                tableData.Tables[table].Rows.Add(newRow);
                newRow = tableData.Tables[table].NewRow();
                newRow["pkId"] = 32;
                newRow["name"] = "留言本";
                newRow["remark"] = "留言本";
                newRow["code"] = "messageBoard";
                newRow["previewTemplate"] = "messageBoard.htm";
                tableData.Tables[table].Rows.Add(newRow);
                newRow = tableData.Tables[table].NewRow();
                newRow["pkId"] = 33;
                newRow["name"] = "最新留言";
                newRow["remark"] = "最新留言";
                newRow["code"] = "latestMessage";
                newRow["previewTemplate"] = "latestMessage.htm";
                tableData.Tables[table].Rows.Add(newRow);
                newRow = tableData.Tables[table].NewRow();
                newRow["pkId"] = 34;
                newRow["name"] = "列表链接";
                newRow["remark"] = "列表链接";
                newRow["code"] = "listLink";
                newRow["previewTemplate"] = "listLink.htm";
                tableData.Tables[table].Rows.Add(newRow);
                newRow = tableData.Tables[table].NewRow();
                newRow["pkId"] = 35;
                newRow["name"] = "文字链接组";
                newRow["remark"] = "文字链接组";
                newRow["code"] = "linkGroup";
                newRow["previewTemplate"] = "linkGroup.htm";
                tableData.Tables[table].Rows.Add(newRow);
                newRow = tableData.Tables[table].NewRow();
                newRow["pkId"] = 36;
                newRow["name"] = "文字头条";
                newRow["remark"] = "文字头条";
                newRow["code"] = "bigNews";
                newRow["previewTemplate"] = "bigNews.htm";
                tableData.Tables[table].Rows.Add(newRow);
                newRow = tableData.Tables[table].NewRow();
                newRow["pkId"] = 37;
                newRow["name"] = "滚动图片链接";
                newRow["remark"] = "滚动图片链接";
                newRow["code"] = "scrollPicLink";
                newRow["previewTemplate"] = "scrollPicLink.htm";
                tableData.Tables[table].Rows.Add(newRow);
            }

            if (table.ToLower() == "messageboardproperty")
            {
                colname = "pkId,allowAnonymityAppear,isAllowAnonymityAppearSecrecy,isAnonymityAuditing,isRegisterAuditing,isShowIp,suspendUseMessageBoard,isShowRespondFlag,showParticularListWidth";
                colvalue = "1,0,0,1,0,0,0,1,200";
            }

            if (table.ToLower() == "sitebasicproperty")
            {
                colname += ",newsOpenMode";
                colvalue += ",1";
            }

            if (table.ToLower() == "ad")
            {
                colname += ",showClose";
                colvalue += ",0";
            }

            if (table.ToLower() == "backupinfo")
            {
                colname += ",remark";
                colvalue += ",";
            }

            if (table.ToLower() == "bigclass")
            {
                colname += ",cssName";
                colvalue += ",";
            }

            if (table.ToLower() == "news")
            {
                colname += ",useSubHeading";
                colvalue += ",0";
            }
        }

     


        /// <summary>
        /// Builds the archive name as "nsy", then 20 random letters or digits, then 5 random
        /// letters, then a 14-digit yyyyMMddHHmmss timestamp, then ".ascx". That gives 47
        /// characters in all.
        /// </summary>
        public static string buildZipName()
        {
            string str = FileName("a.ascx");
            str = "nsy" + RndFilename(20) + RndString(5) + str;
            return str;
        }

        /// <summary>
        /// Keeps only the extension of the given name, including its dot, and prefixes it with the
        /// current local time to the second. A null name becomes just the timestamp.
        /// </summary>
        public static string FileName(string fileName)
        {
            fileName = fileName ?? "";
            fileName = Path.GetExtension(fileName);
            fileName = DateTime.Now.ToString("yyyyMMddHHmmss") + fileName;
            return fileName;
        }

        /// <summary>
        /// Picks len characters uniformly from the 26 lowercase letters. A len of 0 returns an
        /// empty string.
        /// </summary>
        public static string RndString(int len)
        {
            string str = "";
            string[] strArray = new string[] { "a", "b", "c", "d", "e", "f", "g", "h", "i", "j", "k", "l", "m", "n", "o", "p", "q", "r", "s", "t", "u", "v", "w", "x", "y", "z" };
            Random random = new Random();
            for (int i = 0; i < len; i++)
            {
                str = str + strArray[random.Next(strArray.Length)];
            }
            return str;
        }

        /// <summary>
        /// Same as RndString, but draws from the 26 lowercase letters and the 10 digits, 36 symbols
        /// in all.
        /// </summary>
        public static string RndFilename(int len)
        {
            string str = "";
            string[] strArray = new string[] { "a", "b", "c", "d", "e", "f", "g", "h", "i", "j", "k", "l", "m", "n", "o", "p", "q", "r", "s", "t", "u", "v", "w", "x", "y", "z", "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };
            Random random = new Random();
            for (int i = 0; i < len; i++)
            {
                str = str + strArray[random.Next(strArray.Length)];
            }
            return str;
        }
    }
}
