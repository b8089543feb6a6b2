/*
 * Applies an upgrade patch. FileUtility reads the version catalog Version.xml from the patch
 * folder and gathers the file lists for the versions between the current and the target version.
 * Those lists come from XML files in a filesConfig folder beside the source directory, and
 * FileUtility copies the listed files into the target directory. GetData reads and writes version,
 * site, server and service records in SQL Server. The full FileUtility constructor must run
 * ReadVersionList before GetCopyFileList, because the file lists are chosen from the loaded
 * catalog. Most GetData methods share one SqlDataAdapter and its connection, so command text and
 * parameters set by one call remain on that command for the next.
 */
using System.Resources;
using System;
using System.Data.SqlClient;
using System.Data;
using System.IO;
using System.Net;
using System.ServiceProcess;
using System.Windows.Forms;
using GalvaDor.CALDERO.Patch.Common;

namespace GalvaDor.CALDERO.Patch
{
    #region 类FileUtility
    /// <summary>
    /// Holds the source and target directories and the version range for one patch run, plus two
    /// DataSets built from XML: versionList from Version.xml, and copyFileList, the merged
    /// name/path rows to copy.
    /// </summary>
    public class FileUtility
    {
        string sourceDirectory;
        string targetDirectory;
        private string PatchPath = "";
        DataSet copyFileList;
        DataSet versionList;
        string CurrentVersionId;
        string UpgradeVersionId;
        private bool isAsp;
        /// <summary>
        /// Loads the version catalog, then builds the copy list for versions after currentVersionId
        /// up to and including upgradeVersionId. A missing Version.xml is reported in a message
        /// box, and a per-version list file that fails to load is skipped.
        /// </summary>
        public FileUtility(string sDirectory, string tDirectory, string patchPath, 
            string currentVersionId, string upgradeVersionId)
        {
            sourceDirectory = sDirectory;
            targetDirectory = tDirectory;
            PatchPath = patchPath;
            this.CurrentVersionId = currentVersionId;
            this.UpgradeVersionId = upgradeVersionId;

            // Both DataSets exist before loading, so the read methods have an object to fill or
            // copy into.
            this.copyFileList = new DataSet();
            this.versionList = new DataSet();
            this.ReadVersionList();
            this.GetCopyFileList();
        }

        /// <summary>
        /// Loads only the version catalog. Directories, version IDs and copyFileList stay unset, so
        /// only catalog members such as VersionList and IsAllowUpgrade have data to work on.
        /// </summary>
        public FileUtility(string patchPath)
        {
            this.versionList = new DataSet();
            this.PatchPath = patchPath;
            this.ReadVersionList();
        }
        /// <summary>
        /// Checks that both directories exist, then copies each row of the File table in row order,
        /// stopping at the first row CopyFile reports as failed; a row fails only when the user
        /// picks Abort for a missing source file.
        /// </summary>
        public bool CopyFiles()
        {
            bool isSuccess = this.CheckSourceDirectory();
            
            if (isSuccess == false)
            {
                System.Windows.Forms.MessageBox.Show("源文件夹路径不存在，请重新选择！"
                    , ""
                    , System.Windows.Forms.MessageBoxButtons.OK
                );
                return false;
            }
            isSuccess = this.CheckTargetDirectory();
            if (isSuccess == false)
            {
                System.Windows.Forms.MessageBox.Show("目标文件夹路径不存在，请重新选择！"
                    , ""
                    , System.Windows.Forms.MessageBoxButtons.OK
                );
                return false;
            }

            // Expects copyFileList to hold a table named File with path and name columns, which
            // comes from the loaded per-version XML files.
            foreach (DataRow drf in this.copyFileList.Tables["File"].Rows)
            {
                isSuccess = CopyFile(drf["path"].ToString(), drf["name"].ToString());
                if (isSuccess == false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Collects the file list for the upgrade range. Example: with current v1 and upgrade v3
        /// both in the catalog, rows whose 升级版本号 is above v1 and at most v3 are kept, so the lists
        /// for v2 and v3 are loaded but not the one for v1.
        /// </summary>
        void GetCopyFileList()
        {
            // The lists live in a filesConfig folder that is a sibling of the source directory,
            // e.g. D:\pack\src gives D:\pack\src\..\filesConfig\.
            string fileConfigPath = sourceDirectory + "\\..\\filesConfig\\";
            
            // Works on a copy so that setting Sort and RowFilter here does not change the
            // DefaultView of versionList's table, which IsAllowUpgrade also uses.
            DataSet tmpVersionList = versionList.Copy();
            
            DataView v = tmpVersionList.Tables[0].DefaultView;
            v.Sort = "升级版本号";
            // DataView.Find needs the view sorted on the searched column. If either version ID is
            // missing from the catalog, nothing is collected and copyFileList keeps no tables.
            if (v.Find(CurrentVersionId) != -1 && v.Find(UpgradeVersionId) != -1)
            {
                // The filter compares version IDs as strings, so the range follows character
                // order, not numeric order.
                v.RowFilter = "升级版本号 > '" + CurrentVersionId + "' and 升级版本号 <= '" + UpgradeVersionId + "'";
                // Re-sorting by 编号 loads the lists in catalog order, which decides which rows come
                // first in copyFileList.
                v.Sort = "编号 asc";
                for (int i = 0; i < v.Count; i++)
                {

                    DataSet ds = new DataSet();
                    try
                    {
                        // Column 1 of each catalog row names the list file, read as
                        // filesConfig\<value>.xml; a file that fails to load is skipped by the
                        // empty catch.
                        ds.ReadXml(fileConfigPath + v[i][1].ToString() + ".xml");
                        // The first list loaded becomes copyFileList as a whole copy, table names
                        // included; later lists are merged row by row.
                        if (copyFileList.Tables.Count == 0)
                        {
                            copyFileList = ds.Copy();
                        }
                        else
                        {
                            MergeDataSet(copyFileList, ds);
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        ds.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Appends each row of ds's first table unless a row with the same name and path already
        /// exists. Because IsExist scans the growing table, duplicates within ds are also added
        /// only once.
        /// </summary>
        void MergeDataSet(DataSet origanDs, DataSet ds)
        {
            foreach (DataRow drDs in ds.Tables[0].Rows)
            {
                if (IsExist(origanDs, drDs) == false)
                {
                    InsertRow(origanDs, drDs);
                }
            }
        }

        /// <summary>
        /// Copies only the name and path values into a new row of the first table; any other
        /// columns of the source row are not carried over.
        /// </summary>
        void InsertRow(DataSet origanDs, DataRow row)
        {
            DataRow r = origanDs.Tables[0].NewRow();
            r["name"] = row["name"].ToString();
            r["path"] = row["path"].ToString();
            origanDs.Tables[0].Rows.Add(r);
        }

        /// <summary>
        /// Linear search comparing name and path after trimming and lower-casing, so " Bin " and
        /// "bin" match. The cost of a merge grows with the product of both tables' row counts.
        /// </summary>
        bool IsExist(DataSet origanDs, DataRow row)
        {
            bool exist = false;
            foreach (DataRow dr in origanDs.Tables[0].Rows)
            {
                if (dr["name"].ToString().Trim().ToLower() == row["name"].ToString().Trim().ToLower()
                    && dr["path"].ToString().Trim().ToLower() == row["path"].ToString().Trim().ToLower())
                {
                    exist = true;
                    break;
                }
            }
            return exist;
        }

        /// <summary>
        /// Reads Version.xml from the patch folder into versionList. On failure a RetryCancel box
        /// is shown, but its result is not checked and versionList keeps whatever it held before.
        /// </summary>
        void ReadVersionList()
        {
            try
            {
                versionList.ReadXml(PatchPath + "\\Version.xml"); //获取系统版本信息
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("请检查是否在Version.Xml文件！"
                    , ""
                    , System.Windows.Forms.MessageBoxButtons.RetryCancel);
                return ;
            }
            
        }

        bool CheckSourceDirectory()
        {
            if (Directory.Exists(sourceDirectory))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        bool CheckTargetDirectory()
        {
            if (Directory.Exists(targetDirectory))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Copies one file from sourceDirectory+subDirName to targetDirectory+subDirName.
        /// subDirName is appended without a separator, so it must start with one; e.g. \bin gives
        /// target\bin\name. The target subdirectory is created even when the source file is
        /// missing.
        /// </summary>
        bool CopyFile(string subDirName, string fileName)
        {
            bool is_success = true;
            string targetSubDirectory = targetDirectory + subDirName;
            string sourceSubDirectory = sourceDirectory + subDirName;

            if (!Directory.Exists(targetSubDirectory))
            {
                Directory.CreateDirectory(targetSubDirectory);
            }

            if (!File.Exists(sourceSubDirectory + "\\" + fileName))
            {

                // For a missing source file the user decides. Abort fails the copy run, Retry
                // checks the file again through a recursive call, and Ignore skips the file while
                // still reporting success.
                switch (System.Windows.Forms.MessageBox.Show("源文件" + sourceSubDirectory + "\\" + fileName + "不存在！"
                    , ""
                    , System.Windows.Forms.MessageBoxButtons.AbortRetryIgnore))
                {
                    case DialogResult.Abort:
                        is_success = false;						
                        break;
                    case DialogResult.Retry:
                        is_success = CopyFile(subDirName, fileName);
                        break;
                    case DialogResult.Ignore:
                        break;
                }
            }
            else
            {
                // An existing target file is kept as is and nothing is copied over it; File.Copy
                // with overwrite false would otherwise throw.
                if (!File.Exists(targetSubDirectory + "\\" + fileName))
                {
                    File.Copy(sourceSubDirectory + "\\" + fileName, targetSubDirectory + "\\" + fileName, false);
                }
            }
            return is_success;
        }

        /// <summary>
        /// Returns the live DataSet, so changes made by callers affect the list CopyFiles uses.
        /// </summary>
        public DataSet CopyFilesList
        {
            get
            {
                return copyFileList;
            }
        }

        /// <summary>
        /// Returns a copy, so callers cannot change the catalog this instance filters on.
        /// </summary>
        public DataSet VersionList
        {
            get
            {
                return versionList.Copy();
            }
        }

        /// <summary>
        /// Sorts the shared DefaultView of the catalog table on 升级版本号 and reports whether versionId
        /// is one of its values. The sort stays on that view after the call.
        /// </summary>
        public bool IsAllowUpgrade(string versionId)
        {
            DataView v = versionList.Tables[0].DefaultView;
            v.Sort = "升级版本号";
            
            if (v.Find(versionId) != -1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void DeleteFile(string dir)
        {
            string[] fps = Directory.GetFiles(dir);
            foreach (string fp in fps)
            {
                File.Delete(fp);
            }
        }

        /// <summary>
        /// Empties targetDirectory: deletes its files and every subdirectory recursively, but keeps
        /// the directory itself.
        /// </summary>
        public void DeleteFiles()
        {
            this.delDires(targetDirectory);
        }

        /// <summary>
        /// Directory.GetFiles and Directory.GetDirectories throw if DirPath does not exist.
        /// </summary>
        private void delDires(string DirPath)
        {
            this.DeleteFile(DirPath);
            string[] dps = Directory.GetDirectories(DirPath);
            foreach (string dp in dps)
            {
                Directory.Delete(dp, true);
            }
        }

        public string CurrentVersion
        {
            get
            {
                return CurrentVersionId;
            }
        }


        public bool IsCopyFull(UpgradeType upgradeType)
        {
            bool iscopyFull = false;
            string v462 = "v4.6.2.60809";
            // Both branches give the same answer for the same versions. The aspUpgrade branch
            // tests every threshold, while the other skips the later ones once the first matches.
            if (upgradeType == UpgradeType.aspUpgrade)
            {
                string v650 = "v6.5.0.15118";
                if (CurrentVersionId.ToLower().CompareTo(v462.ToLower()) < 0 && UpgradeVersionId.ToLower().CompareTo(v462.ToLower()) >= 0)
                {
                    iscopyFull = true;
                }
                if (CurrentVersionId.ToLower().CompareTo(v650.ToLower()) < 0 && UpgradeVersionId.ToLower().CompareTo(v650.ToLower()) >= 0)
                {
                    iscopyFull = true;
                }

                string v700 = "v7.0.0.16818";
                if (CurrentVersionId.ToLower().CompareTo(v462.ToLower()) < 0 && UpgradeVersionId.ToLower().CompareTo(v462.ToLower()) >= 0)
                {
                    iscopyFull = true;
                }
                if (CurrentVersionId.ToLower().CompareTo(v700.ToLower()) < 0 && UpgradeVersionId.ToLower().CompareTo(v700.ToLower()) >= 0)
                {
                    iscopyFull = true;
                }
            }
            else
            {
            if (CurrentVersionId.ToLower().CompareTo(v462.ToLower()) < 0 && UpgradeVersionId.ToLower().CompareTo(v462.ToLower()) >= 0)
            {
                iscopyFull = true;
            }
                if (!iscopyFull)
                {
                    string v650 = "v6.5.0.15118";
                    if (CurrentVersionId.ToLower().CompareTo(v650.ToLower()) < 0 && UpgradeVersionId.ToLower().CompareTo(v650.ToLower()) >= 0)
                    {
                        iscopyFull = true;
                    }
                    string v700 = "v7.0.0.16818";
                    if (CurrentVersionId.ToLower().CompareTo(v700.ToLower()) < 0 && UpgradeVersionId.ToLower().CompareTo(v700.ToLower()) >= 0)
                    {
                        iscopyFull = true;
                    }
                }
            }
            return iscopyFull;
        }

        public bool IsAsp
        {
            get
            {
                return isAsp;
            }
            set
            {
                isAsp = value;
            }
        }

    }
    #endregion
    #region 类GetData
    /// <summary>
    /// Runs queries and updates against SQL Server through one SqlDataAdapter. Most methods reuse
    /// its SelectCommand or its connection, while UpdateVersion and UpdateAspProperty open their
    /// own connection from a passed string.
    /// </summary>
    public class GetData
    {
        SqlDataAdapter dsCommand;

        /// <summary>
        /// Leaves dsCommand null, so every method other than UpdateVersion and UpdateAspProperty
        /// throws NullReferenceException on an instance made this way.
        /// </summary>
        public GetData()
        {

        }

        /// <summary>
        /// Builds the shared adapter with an empty SelectCommand on a connection made from conn.
        /// The connection is not opened here; Fill opens and closes it when it is closed.
        /// </summary>
        public GetData(string conn)
        {
            dsCommand = new SqlDataAdapter();
            dsCommand.SelectCommand = new SqlCommand();
            dsCommand.SelectCommand.Connection = new SqlConnection(conn);
        }

        /// <summary>
        /// Fill names its result table Table, and the lookup by "table" finds it because DataSet
        /// table names match without case when there is one candidate. With no rows in unitInfo,
        /// Rows[0] throws.
        /// </summary>
        public string GetCalderoVersion()
        {
            DataSet ds = new DataSet();
            dsCommand.SelectCommand.CommandText = "select versionId from unitInfo";
            dsCommand.SelectCommand.CommandType = CommandType.Text;
            dsCommand.Fill(ds);
            string version = ds.Tables["table"].Rows[0]["versionId"].ToString();
            return version;
        }

        /// <summary>
        /// Tries unitInfo first and falls back to a table named version when that query fails, e.g.
        /// on a database without unitInfo.
        /// </summary>
        public string GetAspVersion()
        {
            DataSet ds = new DataSet();
            
            dsCommand.SelectCommand.CommandText = "select versionId from unitInfo";
            dsCommand.SelectCommand.CommandType = CommandType.Text;
            try
            {
                dsCommand.Fill(ds);
            }
            catch
            {
                dsCommand.SelectCommand.CommandText = "select versionId from version";
                dsCommand.Fill(ds);
            }
            string version = ds.Tables["table"].Rows[0]["versionId"].ToString();
            return version;
        }

        /// <summary>
        /// Inserts a version row on the shared connection, opening and closing it explicitly; null
        /// is stored as an empty string.
        /// </summary>
        public void InsertAspVersion(string version)
        {
            string commandText = "INSERT INTO version (versionId) values(@versionId)";
            SqlCommand cmd = new SqlCommand(commandText);
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.Add("@versionId", SqlDbType.VarChar).Value = version ?? string.Empty;
            cmd.Connection = dsCommand.SelectCommand.Connection;
            cmd.Connection.Open();
            cmd.ExecuteNonQuery();
            cmd.Connection.Close();
        }

        /// <summary>
        /// Returns one row per WebInfo entry, with a connection string built in SQL from dbIP,
        /// dbAdmin, dbAdminPwd and dbName. The aliases add the columns versionId,
        /// upgradeStateRemain, upgradeState, PatchResultRemain and PatchResult, each starting as a
        /// copy of domainName or webState and taking that column's type.
        /// </summary>
        public DataSet GetAspUnitPara()
        {
            DataSet ds = new DataSet();
            dsCommand.SelectCommand.CommandText = "SELECT schoolName, domainName, webState, destinationPath AS destPath, 'server=' + dbIP + ';uid=' + dbAdmin + ';pwd=' + dbAdminPwd + ';database=' + dbName AS conn,domainName AS versionId ,domainName AS upgradeStateRemain,webState AS upgradeState ,domainName AS PatchResultRemain,webState AS PatchResult, serialNo FROM WebInfo";
            dsCommand.SelectCommand.CommandType = CommandType.Text;
            dsCommand.Fill(ds);
            return ds;
        }

        public DataSet GetAspUnitParaByHostName(string hostName)
        {
            DataSet ds = new DataSet();
            dsCommand.SelectCommand.CommandText = "SELECT w.schoolName, w.domainName, w.webState, w.destinationPath AS destPath, 'server=' + d.ip + ';uid=' + w.dbAdmin + ';pwd=' + w.dbAdminPwd + ';database=' + w.dbName AS conn,w.domainName AS versionId ,w.domainName AS upgradeStateRemain,w.webState AS upgradeState ,w.domainName AS PatchResultRemain,w.webState AS PatchResult, c.webPath, w.serialNo FROM WebInfo w, ServiceList c, ServerList s, DBService d where w.webId=c.pkId and c.serverId=s.pkId and w.dbId = d.pkId and s.serverName = @serverName";
            dsCommand.SelectCommand.Parameters.Add("@serverName", SqlDbType.VarChar, 255).Value = hostName;
            dsCommand.SelectCommand.CommandType = CommandType.Text;
            dsCommand.Fill(ds);
            return ds;
        }

        /// <summary>
        /// Updates every row of unitinfo, since there is no WHERE clause. If that fails, the same
        /// parameter is reused against the version table.
        /// </summary>
        public void UpdateVersion(string conn, string version)
        {
            string commandText = "update unitinfo set versionId=@versionId";
            SqlCommand cmd = new SqlCommand(commandText);
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.Add("@versionId", SqlDbType.VarChar).Value = version ?? string.Empty;
            cmd.Connection = new SqlConnection(conn);
            cmd.Connection.Open();
            //修改支撑平台数据库的时候会报错，所以用try包住
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch
            {
                cmd.CommandText = "update version set versionId=@versionId";
                cmd.ExecuteNonQuery();
            }

            cmd.Connection.Close();
        }

        /// <summary>
        /// 更新数据中加密的内容
        /// </summary>
        public void UpdateAspProperty(string conn, string encryptString)
        {
            // Sets buildByAsp on every AspProperty row. The catch runs the identical statement a
            // second time, and the finally closes and disposes the connection made from conn
            // either way.
            string commandText = "UPDATE AspProperty SET buildByAsp=@buildByAsp";
            SqlCommand cmd = new SqlCommand(commandText);
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.Add("@buildByAsp", SqlDbType.VarChar).Value = encryptString ?? string.Empty;
            cmd.Connection = new SqlConnection(conn);
            cmd.Connection.Open();

            try
            {
                try
                {
                cmd.ExecuteNonQuery();
                }
                catch
                {
                    cmd.CommandText = "UPDATE AspProperty SET buildByAsp=@buildByAsp";
                    cmd.ExecuteNonQuery();
                }
            }
            finally 
            {
                cmd.Connection.Close();
                cmd.Connection.Dispose();
            }
        }

        public int InsertWebServer(string serverName)
        {
            int retVal = 0;
            string commandText = "insert into ServerList (serverName, remark, onUsing) values (@serverName, @remark, @onUsing);select @@IDENTITY AS a";

            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = commandText;
            cmd.Connection = dsCommand.SelectCommand.Connection;
            cmd.Parameters.Add("@serverName", SqlDbType.VarChar).Value = serverName;
            cmd.Parameters.Add("@remark", SqlDbType.VarChar).Value = serverName;
            cmd.Parameters.Add("@onUsing", SqlDbType.Int).Value = 1;
            try
            {
                cmd.Connection.Open();
                retVal = Convert.ToInt32(cmd.ExecuteScalar());
            }
            catch
            { }
            finally
            {
                cmd.Connection.Close();
                cmd.Dispose();
            }
            return retVal;
        }

        /// <summary>
        /// Inserts a web service row named after the local host name plus _web and returns its new
        /// key, or 0 on any error.
        /// </summary>
        public int InsertWebService(string ip, string webPath, int webPort, 
            int serverId, double space)
        {
            int retVal = 0;
            string commandText = "insert into ServiceList (serviceName, ip, webPath, " +
                "webPort, onUsing, serverId, availableSpace) values (@serviceName, @ip, " +
                "@webPath, @webPort, @onUsing, @serverId, @availableSpace);" +
                "select @@IDENTITY AS a";

            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = commandText;
            cmd.Connection = dsCommand.SelectCommand.Connection;
            cmd.Parameters.Add("@serviceName", SqlDbType.VarChar).Value = System.Net.Dns.GetHostName() + "_web";
            cmd.Parameters.Add("@ip", SqlDbType.VarChar).Value = ip;
            cmd.Parameters.Add("@webPath", SqlDbType.VarChar).Value = webPath;
            cmd.Parameters.Add("@webPort", SqlDbType.Int).Value = webPort;
            cmd.Parameters.Add("@onUsing", SqlDbType.Int).Value = 1;
            cmd.Parameters.Add("@serverId", SqlDbType.Int).Value = serverId;
            cmd.Parameters.Add("@availableSpace", SqlDbType.Float).Value = space;

            try
            {
                cmd.Connection.Open();
                retVal = Convert.ToInt32(cmd.ExecuteScalar());
            }
            catch
            { }
            finally
            {
                cmd.Connection.Close();
                cmd.Dispose();
            }
            return retVal;
        }

        /// <summary>
        /// Inserts a database service row that uses the IP as its service name, and returns the new
        /// key, or 0 on any error.
        /// </summary>
        public int InsertDBService(string ip, 
            string dbUser, 
            string dbPwd,
            int dbPort)
        {
            int retVal = 0;
            string commandText = "insert into DBService (serviceName, ip, dbUser, dbPwd, dbPort, " +
                "onUsing) values (@serviceName, @ip, @dbUser, @dbPwd, @dbPort, @onUsing);" +
                "select @@IDENTITY AS a";

            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = commandText;
            cmd.Connection = dsCommand.SelectCommand.Connection;
            cmd.Parameters.Add("@serviceName", SqlDbType.VarChar).Value = ip;
            cmd.Parameters.Add("@ip", SqlDbType.VarChar).Value = ip;
            cmd.Parameters.Add("@dbUser", SqlDbType.VarChar).Value = dbUser;
            cmd.Parameters.Add("@dbPwd", SqlDbType.VarChar).Value = dbPwd;
            cmd.Parameters.Add("@dbPort", SqlDbType.Int).Value = dbPort;
            cmd.Parameters.Add("@onUsing", SqlDbType.Int).Value = 1;

            try
            {
                cmd.Connection.Open();
                retVal = Convert.ToInt32(cmd.ExecuteScalar());
            }
            catch
            { }
            finally 
            {
                cmd.Connection.Close();
                cmd.Dispose();
            }
            return retVal;
        }

        /// <summary>
        /// Clears the shared parameters first, so parameters left by earlier calls do not travel
        /// with this query.
        /// </summary>
        public DataSet GetWebServerByServerName(string serverName)
        {
            DataSet ds = new DataSet();
            dsCommand.SelectCommand.CommandText = "select * from ServerList where serverName=@serverName";
            dsCommand.SelectCommand.Parameters.Clear();
            dsCommand.SelectCommand.Parameters.Add("@serverName", SqlDbType.VarChar).Value = serverName;
            dsCommand.SelectCommand.CommandType = CommandType.Text;
            dsCommand.Fill(ds);
            return ds;
        }

        /// <summary>
        /// Matches on ip, webPath and webPort together. The three parameters are added to the
        /// shared SelectCommand and stay on it after the call.
        /// </summary>
        public DataSet GetWebServiceByIP(string ip,
            string webPath,
            int webPort)
        {
            DataSet ds = new DataSet();
            dsCommand.SelectCommand.CommandText = "select * from ServiceList where ip=@ip and webPath=@webPath and webPort=@webPort";
            dsCommand.SelectCommand.Parameters.Add("@ip", SqlDbType.VarChar).Value = ip;
            dsCommand.SelectCommand.Parameters.Add("@webPath", SqlDbType.VarChar).Value = webPath;
            dsCommand.SelectCommand.Parameters.Add("@webPort", SqlDbType.Int).Value = webPort;
            dsCommand.SelectCommand.CommandType = CommandType.Text;
            dsCommand.Fill(ds);
            return ds;
        }

        /// <summary>
        /// Uses its own command and adapter on the shared connection, leaving the shared
        /// SelectCommand's text and parameters untouched.
        /// </summary>
        public DataSet GetDBServiceByIP(string ip)
        {
            DataSet ds = new DataSet();
            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = "select * from DBService where ip=@ip";
            cmd.Parameters.Add("@ip", SqlDbType.VarChar).Value = ip;
            cmd.CommandType = CommandType.Text;
            cmd.Connection = dsCommand.SelectCommand.Connection;
            SqlDataAdapter sda = new SqlDataAdapter();
            sda.SelectCommand = cmd;
            sda.Fill(ds);
            return ds;
        }

        /// <summary>
        /// Same pattern as GetDBServiceByIP: a separate command on the shared connection returns
        /// every webinfo row.
        /// </summary>
        public DataSet GetWebInfoList()
        {
            DataSet ds = new DataSet();
            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = "select * from webinfo";
            cmd.CommandType = CommandType.Text;
            cmd.Connection = dsCommand.SelectCommand.Connection;
            SqlDataAdapter sda = new SqlDataAdapter();
            sda.SelectCommand = cmd;
            sda.Fill(ds);
            return ds;
        }

        /// <summary>
        /// Assigns webId to every webinfo row whose webId is null. Returns true whenever the
        /// statement runs, even if no row matched, and false on any exception.
        /// </summary>
        public bool BatchUpdataWebInfoByWebId(int webId)
        {
            bool rtVal = false;
            // string.Format with no arguments returns the text unchanged; the value goes in
            // through @webId.
            string commandText = string.Format("update webinfo set webId=@webId where webId is null");
            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = commandText;
            cmd.Parameters.Add("@webId", SqlDbType.Int).Value = webId;
            cmd.CommandType = CommandType.Text;
            cmd.Connection = dsCommand.SelectCommand.Connection;
            try
            {
                cmd.Connection.Open();
                cmd.ExecuteNonQuery();
                rtVal = true;
            }
            catch
            {
                rtVal = false;
            }
            finally 
            {
                cmd.Connection.Close();
                cmd.Dispose();
            }
            return rtVal;
        }

        /// <summary>
        /// Sets dbId on the webinfo row with the given pkID, with the same true/false rule as
        /// BatchUpdataWebInfoByWebId.
        /// </summary>
        public bool UpdataWebInfoByDbId(int dbId, int pkId)
        {
            bool rtVal = false;
            string commandText = string.Format("update webinfo set dbId=@dbId where pkID=@pkID");
            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = commandText;
            cmd.Parameters.Add("@dbId", SqlDbType.Int).Value = dbId;
            cmd.Parameters.Add("@pkID", SqlDbType.Int).Value = pkId;
            cmd.CommandType = CommandType.Text;
            cmd.Connection = dsCommand.SelectCommand.Connection;
            try
            {
                cmd.Connection.Open();
                cmd.ExecuteNonQuery();
                rtVal = true;
            }
            catch
            {
                rtVal = false;
            }
            finally
            {
                cmd.Connection.Close();
                cmd.Dispose();
            }
            return rtVal;
        }
    }
    #endregion
}
