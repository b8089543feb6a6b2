/*
 * Provisions a new site from start to finish: it copies the template site, grants folder rights,
 * creates and fills the database, records site properties, registers the site with IIS, writes
 * web.config settings, enables ASP.NET and refreshes disk space. Execute calls private helpers in
 * a fixed order, and most of them shell out through OperateTools.operateCmd with sourcePath as the
 * first argument. Progress is reported as internal steps 1 to 6 and as an overall state of 1, then
 * 2 on success. On failure both states are set to -1 and the exception is rethrown. Steps already
 * done are not undone.
 */
using System;
using Common;
using System.IO;
using SystemFramework;

namespace OperateFramework.Operate
{
    /// <summary>
    /// 类名：CreateWeb
    /// 描述：创建网站
    /// </summary>
    public class CreateWeb : IOperate.IOperate
    {
        public void Execute(operateRefering operateRefering, OperateBusiness operateDA)
        {
            try
            {
                //记录操作
                operateDA.settingOperateState(operateRefering.operateID, 1, "正在执行...");
                operateDA.CreateOperateRefering(operateRefering);
                //当前目录                
                string currentDirectory = System.IO.Directory.GetCurrentDirectory();
                // The previous working directory is restored only at the end of a successful run;
                // if any step throws, the process stays in sourcePath.
                System.IO.Directory.SetCurrentDirectory(operateRefering.sourcePath);
                //网站目录
                string destinationPath = operateRefering.destinationPath;
                // BackupCopy keeps the site root, because destinationPath is reused below for the
                // data and webAPP subfolders.
                string BackupCopy = destinationPath;

                operateDA.settingOperateInternalState(operateRefering.operateID, 1, "正在拷贝文件...");
                //拷贝配置资料
                xcopy(operateRefering.sourcePath, destinationPath);
                //提权
                accredit(operateRefering.sourcePath, destinationPath);

                operateDA.settingOperateInternalState(operateRefering.operateID, 2, "正在创建数据库...");
                //创建数据库
                destinationPath = BackupCopy + "\\data";
                //创建
                CreateDb(operateRefering.sourcePath, destinationPath, operateRefering.dbName, operateRefering.dbIP, operateRefering.dbadminUser, operateRefering.dbadminPWD, operateRefering.dbPwd);

                operateDA.settingOperateInternalState(operateRefering.operateID, 3, "正在导入数据...");

                //导入数据
                XmlToSql(operateRefering.sourcePath, operateRefering.dbName, operateRefering.dbIP, operateRefering.dbUser, operateRefering.dbPwd);
                //记录网站属性
                try
                {
                    // Any failure here is swallowed, so a missing property record never stops site
                    // creation.
                    SaveAspProperty(operateRefering.destinationPath, 
                        operateRefering.aspUrl, 
                        operateRefering.siteSpace, 
                        operateRefering.dbName, 
                        operateRefering.dbIP, 
                        operateRefering.dbUser, 
                        operateRefering.dbPwd, 
                        operateRefering.schoolName, 
                        operateRefering.serialno);
                }
                catch { }
                operateDA.settingOperateInternalState(operateRefering.operateID, 4, "正在创建网站...");
                // IIS and the web.config steps both use the webAPP subfolder of the site root, not
                // the root itself.
                destinationPath = BackupCopy + "\\webAPP";
                // The manager comes from the static OperateChain.iisManager, so what SetIIS does
                // depends on which IIISManage subclass was placed there.
                OperateChain.iisManager.SetIIS(destinationPath, operateRefering.schoolName, operateRefering.domainName, operateRefering.port,operateRefering.ip);
                // Four setWebconfig overloads each write one entry into webAPP\web.config: the
                // connection string, the unit name with serial number, the web path, and the
                // session state.
                operateDA.settingOperateInternalState(operateRefering.operateID, 5, "正在设置网站配置文件...");
                //配置文件
                setWebconfig(operateRefering.sourcePath, destinationPath, operateRefering.dbUser, operateRefering.dbPwd, operateRefering.dbIP, operateRefering.dbName);
                // schoolName is written both as companyname and as username.
                setWebconfig(operateRefering.sourcePath, destinationPath, operateRefering.schoolName, operateRefering.serialno);
                //配置文件
                setWebconfig(operateRefering.sourcePath, destinationPath);
                //配置文件
                setWebconfig(operateRefering.sourcePath, destinationPath, "sessionState");
                //设置asp.net
                OperateChain.iisManager.SetAspNet(operateRefering.sourcePath, "v2.0.50727", operateRefering.schoolName, operateRefering.domainName, operateRefering.port);
                //计算网站容量
                AccountNodeDiskSpace workAp = new AccountNodeDiskSpace();
                // Disk space is refreshed only after every file is in place, so the stored figure
                // covers the finished site.
                workAp.Execute(operateRefering, operateDA);
                //记录操作
                operateDA.settingOperateInternalState(operateRefering.operateID, 6, "成功完成！");
                // The original directory is restored before the final state update.
                System.IO.Directory.SetCurrentDirectory(currentDirectory);
                operateDA.settingOperateState(operateRefering.operateID, 2, "成功完成！");
            }
            catch (Exception e)
            {
                // Marks the failed step and the whole operation -1 and rethrows; copied files, the
                // database and the IIS entry created by earlier steps stay in place.
                operateDA.settingOperateInternalState(operateRefering.operateID, -1, e.Message);
                operateDA.settingOperateState(operateRefering.operateID, -1, "执行失败！");
                throw;
            }
        }

        /// <summary>
        /// 功能描述:拷贝网站目录
        /// </summary>
        /// <param name="sourcePath">网站文件地址</param>
        /// <param name="destinationPath">拷贝至目录</param>
        private void xcopy(string sourcePath, string destinationPath)
        {
            //创建目录
            if (!System.IO.Directory.Exists(destinationPath))
            {
                // The target folder is created first, so xcopy copies into an existing directory
                // instead of asking whether the target is a file or a directory.
                System.IO.Directory.CreateDirectory(destinationPath);
            }
            //命令
            string copySourcePath = sourcePath;
            string copyCmd = "xcopy";
            string refering;
            // Copies the contents of the webAPP folder beside sourcePath, so C:\tool\bin copies
            // from C:\tool\webAPP. /S /E include every subfolder, even empty ones, and /Y
            // overwrites without asking.
            refering = "\"" + sourcePath + "\\..\\webAPP\" \"" + destinationPath + "\"  /S /E /Y ";
            OperateTools.operateCmd(copySourcePath, copyCmd, refering);
        }

        /// <summary>
        /// 功能描述:目录进行权限授予
        /// </summary>
        /// <param name="sourcePath">网站文件地址</param>
        /// <param name="destinationPath">拷贝至目录</param>
        private void accredit(string sourcePath, string destinationPath)
        {
            // Each call runs the cacls.exe kept in sourcePath to give NETWORK SERVICE full control
            // (/G ...:F). /E edits the existing ACL instead of replacing it, and /T recurses. The
            // targets are the Backup, images and Config folders, web.config and two XML files
            // under webAPP.
            OperateTools.operateCmd(sourcePath, "\"" + sourcePath + "\\cacls.exe\"", "\"" + destinationPath + "\\webAPP\\Backup\\*.*\" /T /E /G \"NT AUTHORITY\\NETWORK SERVICE\":F");
            OperateTools.operateCmd(sourcePath, "\"" + sourcePath + "\\cacls.exe\"", "\"" + destinationPath + "\\webAPP\\images\\*.*\" /T /E /G \"NT AUTHORITY\\NETWORK SERVICE\":F");
            OperateTools.operateCmd(sourcePath, "\"" + sourcePath + "\\cacls.exe\"", "\"" + destinationPath + "\\webAPP\\web.config\" /T /E /G \"NT AUTHORITY\\NETWORK SERVICE\":F");
            OperateTools.operateCmd(sourcePath, "\"" + sourcePath + "\\cacls.exe\"", "\"" + destinationPath + "\\webAPP\\FPFLogin\\SSOConfig.xml\" /T /E /G \"NT AUTHORITY\\NETWORK SERVICE\":F");
            OperateTools.operateCmd(sourcePath, "\"" + sourcePath + "\\cacls.exe\"", "\"" + destinationPath + "\\webAPP\\Admin\\Backup\\resumeTable.xml\" /T /E /G \"NT AUTHORITY\\NETWORK SERVICE\":F");
            OperateTools.operateCmd(sourcePath, "\"" + sourcePath + "\\cacls.exe\"", "\"" + destinationPath + "\\webAPP\\Config\\*.*\" /T /E /G \"NT AUTHORITY\\NETWORK SERVICE\":F");
        }

        /// <summary>
        /// 功能描述:创建网站数据库
        /// </summary>
        /// <param name="sourcePath">网站文件地址</param>
        /// <param name="destinationPath">目录</param>
        /// <param name="ip">数据库服务器IP地址</param>
        /// <param name="sa">数据库服务器管理员账号</param>
        /// <param name="pwd">数据库服务器管理员密码</param>
        /// <param name="dbPwd">数据库服务器账号密码</param>
        private void CreateDb(string sourcePath, string destinationPath, string dbName, string ip, string sa, string pwd, string dbPwd)
        {
            //创建
            string createSourcePath = sourcePath;
            string createCmd = sourcePath + "\\create";
            string refering;
            // Arguments to create in order: database name, server, the literal ad, admin user,
            // admin password, then the site database password.
            refering = dbName + " " + ip + " ad " + sa + " " + pwd  +" "+ dbPwd;
            OperateTools.operateCmd(createSourcePath, createCmd, refering);
        }
        
        /// <summary>
        /// 功能描述:导入数据库
        /// </summary>
        /// <param name="sourcePath">网站文件地址</param>
        /// <param name="ip">IP</param>
        /// <param name="dbUser">服务器账号</param>
        /// <param name="dbPwd">服务器账号密码</param>
        private void XmlToSql(string sourcePath, string dbName, string ip, string dbUser, string dbPwd)
        {
            //导入数据           
            string refering = "server=" + ip + ";uid=" + dbUser + ";pwd=" + dbPwd + ";database=" + dbName + "";
            OperateTools.operateCmd(sourcePath, "XmlToSql", refering);
        }

        /// <summary>
        /// 功能描述:web.config 配置数据库账号
        /// </summary>
        /// <param name="sourcePath">网站文件地址</param>
        /// <param name="destinationPath">目录</param>
        /// <param name="dbUser">服务器账号</param>
        /// <param name="dbPwd">服务器账号密码</param>
        /// <param name="dbIP">服务器IP</param>
        /// <param name="dbName">数据库名字</param>
        private void setWebconfig(string sourcePath, string destinationPath, string dbUser, string dbPwd, string dbIP, string dbName)
        {
            string connectionString;
            // User and password are replaced by the output of des.Encrypto before they go into the
            // connection string, while server and database are written unchanged; WebConfig writes
            // the same entry without this step.
            des encrypto = new des();
            dbUser = encrypto.Encrypto(dbUser);
            dbPwd = encrypto.Encrypto(dbPwd);
            connectionString = "server=" + dbIP + ";uid=" + dbUser + ";pwd=" + dbPwd + ";database=" + dbName + "";
            destinationPath = destinationPath + "\\web.config";
            // webConfigSetup receives the quoted config path, the key connectionString and then
            // the unquoted value, for example "...\webAPP\web.config" connectionString
            // server=...;uid=...;pwd=...;database=....
            OperateTools.operateCmd(sourcePath, "webConfigSetup", "\"" + destinationPath + "\" connectionString " + connectionString);            
        }

        /// <summary>
        /// 功能描述:web.config 配置单位名称与序列号
        /// </summary>
        /// <param name="sourcePath">网站文件地址</param>
        /// <param name="destinationPath">目录</param>
        /// <param name="companyname">用户</param>
        /// <param name="serialno">序列号</param>
        private void setWebconfig(string sourcePath, string destinationPath, string companyname, string serialno)
        {
            string zdsoftsbw;
            // Produces companyname=X;serialno=Y;username=X, with the unit name reused as the user
            // name.
            zdsoftsbw = "companyname=" + companyname + ";serialno=" + serialno + ";username=" + companyname + "";
            destinationPath = destinationPath + "\\web.config";
            OperateTools.operateCmd(sourcePath, "webConfigSetup", "\"" + destinationPath + "\" zdsoftsbw " + zdsoftsbw);
        }

        /// <summary>
        /// 功能描述:web.config 配置WEB站点PATH
        /// </summary>
        /// <param name="sourcePath">网站文件地址</param>
        /// <param name="destinationPath">目录</param>
        private void setWebconfig(string sourcePath, string destinationPath)
        {
            destinationPath = destinationPath + "\\web.config";
            // Only the key galvadorWebPath is passed, with no value after it.
            OperateTools.operateCmd(sourcePath, "webConfigSetup", "\"" + destinationPath + "\" galvadorWebPath ");
        }
        /// <summary>
        /// 功能描述:web.config 配置会话保持
        /// </summary>
        /// <param name="sourcePath">网站文件地址</param>
        /// <param name="destinationPath">目录</param>
        /// <param name="sessionState">操作项</param>
        private void setWebconfig(string sourcePath, string destinationPath, string sessionState)
        {
            destinationPath = destinationPath + "\\web.config";
            // Always writes the sessionState key with the values StateServer and 20.
            OperateTools.operateCmd(sourcePath, "webConfigSetup", "\"" + destinationPath + "\" sessionState StateServer 20");
        }

        /// <summary>
        /// 功能描述:记录网站属性与磁盘使用情况
        /// </summary>
        /// <param name="destinationPath">目录</param>
        /// <param name="dbName">数据库名字</param>
        /// <param name="ip">IP</param>
        /// <param name="dbUser">服务器账号</param>
        /// <param name="dbPwd">服务器账号密码</param>
        private void SaveAspProperty(string destinationPath, string aspUrl, int space, string dbName, string ip, string dbUser, string dbPwd, string schoolName, string serialNo)
        {
            double usedSpace;
            double usedImageSpace;
            double usedBackupSpace;
            // Uses the site's own database account, so the property record is written into the
            // newly created database.
            string connstr = "server=" + ip + ";uid=" + dbUser + ";pwd=" + dbPwd + ";database=" + dbName + "";
            string per = "database:" + dbName;
            string FilePath = "C://database.txt";            
            System.IO.File.WriteAllText(FilePath, per);
            // All three sizes are byte totals: the whole site root, webAPP\images and
            // webAPP\Backup.
            countDiskSpace(destinationPath, out usedSpace, out usedImageSpace, out usedBackupSpace);
            OperateBusiness busInstance = new OperateBusiness(connstr, "");
            // Stores the quota passed in as space next to the three measured sizes, the school
            // name and the serial number.
            busInstance.AspProperty(aspUrl, space, usedImageSpace, usedBackupSpace, usedSpace, schoolName, serialNo);
        }
        
        /// <summary>
        /// 功能描述:记录磁盘容量信息
        /// </summary>
        /// <param name="destinationPath">目录</param>
        /// <param name="usedSpace">使用空间</param>
        /// <param name="usedImageSpace">使用图片空间</param>
        /// <param name="usedBackupSpace">使用备份空间</param>
        private void countDiskSpace(string destinationPath, out double usedSpace, out double usedImageSpace, out double usedBackupSpace)
        {
            usedSpace = 0;
            usedImageSpace = 0;
            usedBackupSpace = 0;
            // The total is measured outside the try, so a missing site root throws to
            // SaveAspProperty, whose caller ignores the error. In the try, a missing images or
            // Backup folder leaves that size, and any size not yet measured, at 0.
            usedSpace = GetFilesSize(destinationPath, 0);

            try
            {
                usedImageSpace = GetFilesSize(destinationPath + "\\webAPP\\images", 0);
                usedBackupSpace = GetFilesSize(destinationPath + "\\webAPP\\Backup", 0);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 功能描述:取得目录里所有文件的大小和尺寸(递归运用，将目录内所有的文件大小进行计算返回)
        /// </summary>
        /// <param name="dire">目录</param>
        /// <param name="length">文件大小</param>
        /// <returns>文件大小和尺寸</returns>
        private double GetFilesSize(string dire, double length)
        {

            // Walks the folder tree depth first: file lengths are added directly, and each
            // subfolder is summed by a recursive call that starts from 0. A folder with one
            // 100-byte file and a subfolder holding 50 bytes returns 150 when called with length
            // 0.
            System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(dire);
            double len = 0;

            foreach (System.IO.FileSystemInfo fsi in dir.GetFileSystemInfos())
            {
                if (fsi is System.IO.FileInfo)
                {
                    len = ((System.IO.FileInfo)fsi).Length;
                    length += len;
                }
                else
                {
                    double leng = GetFilesSize(fsi.FullName, 0);
                    length += leng;
                }
            }
            return length;
        }
    }
}
