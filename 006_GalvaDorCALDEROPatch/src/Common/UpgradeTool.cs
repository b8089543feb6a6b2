/*
 * Supports a patch installer for web sites. It reads appSettings values from a site's web.config.
 * It combines each site's database version with the history in that site's UpgradeConfig.xml to
 * get an UpgradeState, which decides whether a site is patched and from which phase. Database
 * changes run version by version through an external create program, which reports errors in an
 * UpgradeState.txt file. Files, web.config keys, ACLs and ASP.NET versions are set by launching
 * xcopy, webconfigsetup, cacls and setaspnet through operateCmd, which waits for each process.
 * Calls share state only on disk: UpgradeLog.txt and the version list in the current directory,
 * UpgradeConfig.xml per site, and a registry subkey under HKLM\SOFTWARE.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Xml;
using System.Windows.Forms;
using System.Data;
using System.Text;
using System.Collections.Generic;

using GalvaDor.CALDERO.Patch.Common;
using System.Collections.Specialized;
using SystemFramework;

namespace GalvaDor.CALDERO.Patch.Common
{
    /// <summary>
    /// 升级工具类
    /// </summary>
    public class UpgradeTool
    {
        /// <summary>
        /// Native entry point used only by funControlCode, which passes the serial number
        /// (marshalled as an ANSI string, the DllImport default) and a 1024-byte buffer for the
        /// result.
        /// </summary>
        [DllImport("jserial3.dll")]
        public static extern int GetFunction1(string sSerial,byte[] sFunction);


        #region 内联

        /// <summary>
        /// 写ini文件
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="val"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        /// <summary>
        /// 读ini文件
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="def"></param>
        /// <param name="retVal"></param>
        /// <param name="size"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        #endregion

        #region 转换

        /// <summary>
        /// 转换升级结果
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static string ConvertPatchResult(PatchResult result)
        {
            // Any PatchResult value without a case here returns the empty string.
            string info = "";
            switch (result)
            {
                case PatchResult.filesPatchFail:
                    info = "文件升级失败！";
                    break;
                case PatchResult.databasePatchFail:
                    info = "数据库升级失败！";
                    break;
                case PatchResult.versionSetFail:
                    info = "版本号设置失败！";
                    break;
                case PatchResult.patchSucess:
                    info = "升级成功！";
                    break;
                case PatchResult.aspPropertyFail:
                    info = "设置站点Asp属性失败！";
                    break;
            }
            return info;
        }

        /// <summary>
        /// Maps an UpgradeState to the message that JudgeUnitGroupUpgrade stores in
        /// upgradeStateRemain; a state without a case yields the empty string.
        /// </summary>
        public static string ConvertUpgradeState(UpgradeState state)
        {
            string info = "";
            switch (state)
            {
                case UpgradeState.equalVersion:
                    info = "版本号相同！";
                    break;
                case UpgradeState.patchLow:
                    info = "补丁包版本太低！";
                    break;
                case UpgradeState.patchSkip:
                    info = "补丁包越级！";
                    break;
                case UpgradeState.databasePatch:
                    info = "数据库阶段开始升级！";
                    break;
                case UpgradeState.filesPatch:
                    info = "文件阶段开始升级！";
                    break;
                case UpgradeState.versionSet:
                    info = "设置版本号！";
                    break;
                case UpgradeState.allPatch:
                    info = "全新升级！";
                    break;
            }
            return info;
        }

        /// <summary>
        /// 是否支持升级
        /// </summary>
        /// <returns></returns>
        public static bool IsSupportUpgradeInfo(UpgradeState state)
        {
            // Only the states that start or resume a patch (databasePatch, filesPatch, versionSet,
            // allPatch) give true; equalVersion, patchLow, patchSkip and any value without a case
            // stay false.
            bool result = false;
            switch (state)
            {
                case UpgradeState.equalVersion:
                    result = false;
                    break;
                case UpgradeState.patchLow:
                    result = false;
                    break;
                case UpgradeState.patchSkip:
                    result = false;
                    break;
                case UpgradeState.databasePatch:
                    result = true;
                    break;
                case UpgradeState.filesPatch:
                    result = true;
                    break;
                case UpgradeState.versionSet:
                    result = true;
                    break;
                case UpgradeState.allPatch:
                    result = true;
                    break;
            }
            return result;
        }

        #endregion

        #region 获取Web.Config信息，拷贝，操作文件，解密，字符转换，运行状态

        /// <summary>
        /// 读取web.config中的序列号
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string getSeiralNo(string path)
        {
            // The appSettings entry with this exact, case-sensitive key holds semicolon-separated
            // name=value parts, and the serialno part is picked out below.
            string key = "zdsoftsbw";
            string result = "";
            System.IO.FileInfo fi = new System.IO.FileInfo(path + "\\web.config");

            // A missing web.config gives the empty string rather than an exception.
            if (!fi.Exists)
            {
                return "";
            }

            XmlDocument doc = new XmlDocument();
            doc.Load(fi.FullName);

            bool bGet = false;
            // GetElementsByTagName matches add elements anywhere in the document, so the parent
            // check limits matches to appSettings entries; the parent name is compared
            // case-insensitively, while the key comparison is exact.
            XmlNodeList nodeList = doc.GetElementsByTagName("add");
            foreach (XmlNode node in nodeList)
            {
                if (node.Name == "add")//返回节点的名称 
                {
                    if (node.ParentNode.Name.ToLower() == "appsettings")
                    {
                        if (node.Attributes.GetNamedItem("key").Value == key)
                        {
                            result = node.Attributes.GetNamedItem("value").Value;
                            bGet = true;
                            break;
                        }
                    }
                }
                if (bGet)
                {
                    break;
                }
            }
            // Example: "name=abc;serialno=XYZ" splits into two parts, and the serialno part sets
            // result to "XYZ"; if no part is named serialno, result keeps the whole value. Every
            // part is read as str[1], so each needs an '=' or indexing throws.
            string[] strz = result.Split(';');
            int inum = strz.Length;
            string[] nChar = new string[inum];
            string[] vChar = new string[inum];
            for (int i = 0; i < strz.Length; i++)
            {
                string[] str = strz[i].Split('=');
                nChar[i] = str[0];
                vChar[i] = str[1];
                switch (nChar[i])
                {

                    case "serialno":
                        result = vChar[i];
                        break;
                    default:
                        break;
                }
            }
            return result;
        }

        #region 记录日志

        /// <summary>
        /// Writes to UpgradeLog.txt in the process's current directory, so the log lands wherever
        /// the installer runs from. An existing file gets blank lines and a separator with the
        /// current time before each message; the first message of a new file has no separator.
        /// </summary>
        public static void Log(string message)
        {
            string tempPath = System.IO.Directory.GetCurrentDirectory();
            //创建日志文件
            string dirName = tempPath + "\\UpgradeLog.txt";

            System.IO.StreamWriter sw = null;
            if (System.IO.File.Exists(dirName))
            {
                sw = System.IO.File.AppendText(dirName);
                sw.WriteLine("\n");
                sw.WriteLine("======================" + System.DateTime.Now.ToString() + "====================");
            }
            else
            {
                sw = System.IO.File.CreateText(dirName);
            }
            sw.WriteLine(message);
            sw.Close();
        }

        #endregion     
   
        /// <summary>
        /// 获取功能授权码
        /// </summary>
        /// <param name="serialNo"></param>
        /// <returns></returns>
        public static string funControlCode(string serialNo)
        {
            // The whole 1024-byte buffer is decoded with the system ANSI code page
            // (Encoding.Default) and trimmed only when GetFunction1 returns -5 or 1; any other
            // return code gives the empty string.
            byte[] functionCode = new byte[1024];
            int r = GetFunction1(serialNo, functionCode);  //获取功能授权码
            string strfunctionCode = "";
            if (r == -5 || r == 1)
                strfunctionCode = new string(Encoding.Default.GetChars(functionCode)).Trim(); //转换成string
            return strfunctionCode;
        }

        /// <summary>
        /// 读取web.config中的连接字符串
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string getConn(string path)
        {
            // Looks up the appSettings entry keyed connectionString; a missing file or key gives
            // the empty string.
            string stemp = "connectionString";
            string result = "";

            System.IO.FileInfo fi = new System.IO.FileInfo(path + "\\web.config");

            if (!fi.Exists)
            {
                return result;
            }

            XmlDocument doc = new XmlDocument();
            doc.Load(fi.FullName);

            bool bGet = false;
            XmlNodeList nodeList = doc.GetElementsByTagName("add");
            foreach (XmlNode node in nodeList)
            {

                if (node.Name == "add")//返回节点的名称 
                {
                    if (node.ParentNode.Name.ToLower() == "appsettings")
                    {
                        if (node.Attributes.GetNamedItem("key").Value == stemp)
                        {
                            result = node.Attributes.GetNamedItem("value").Value;
                            //读取web.config转化密文为明文
                            try
                            {
                                // Any exception from convert is swallowed, so result keeps the
                                // stored value.
                                result = convert(result);
                            }
                            catch
                            {
                            }
                            bGet = true;
                            break;
                        }
                    }
                }
                if (bGet)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// 获的Web.Config配置信息
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static NameValueCollection getConfigure(string path)
        {
            // Collects every appSettings add element. NameValueCollection.Add merges repeated
            // keys, so reading such a key later returns its values joined with commas. A missing
            // web.config returns null, not an empty collection, so callers must check for null
            // before using the result.
            NameValueCollection myCol = new NameValueCollection();

            System.IO.FileInfo fi = new System.IO.FileInfo(path + "\\web.config");

            if (!fi.Exists)
            {
                return null;
            }

            XmlDocument doc = new XmlDocument();
            doc.Load(fi.FullName);

            XmlNodeList nodeList = doc.GetElementsByTagName("add");
            foreach (XmlNode node in nodeList)
            {
                if (node.Name == "add")//返回节点的名称 
                {
                    if (node.ParentNode.Name.ToLower() == "appsettings")
                    {
                        myCol.Add(node.Attributes.GetNamedItem("key").Value, node.Attributes.GetNamedItem("value").Value);
                    }
                }              
            }

            return myCol;
        }

        /// <summary>
        /// Rewrites the uid and pwd values of a connection string. Each value goes through
        /// des.Decrypto, and the rewritten string is tested by opening a SqlConnection. If that
        /// open fails, the original string is used with the Decrypto outputs replaced by the
        /// Encrypto outputs. If anything else in the outer try throws, the input comes back
        /// unchanged.
        /// </summary>
        private static string convert(string conn)
        {
            string enpass1 = "";
            string pass1 = "";
            string enpass2 = "";
            string pass2 = "";
            string upass1 = "";
            string upass2 = "";

            try
            {
                des desObj = new des();
                string connHold = conn;
                string[] conns = conn.Split(';');
                foreach (string stemp in conns)
                {
                    // Parts are found by substring, so any part containing "uid" or "pwd"
                    // (case-sensitive) matches and the later match wins; the value is everything
                    // after the first '='.
                    if (stemp.IndexOf("uid") > -1)
                        upass1 = stemp.Substring(stemp.IndexOf('=') + 1);
                    if (stemp.IndexOf("pwd") > -1)
                        upass2 = stemp.Substring(stemp.IndexOf('=') + 1);
                }

                enpass1 = desObj.Encrypto(upass1);
                enpass2 = desObj.Encrypto(upass2);

                pass1 = desObj.Decrypto(upass1);
                pass2 = desObj.Decrypto(upass2);

                // Replace works on the whole string, so the uid or pwd text is swapped wherever it
                // occurs, not only inside its own part.
                connHold = connHold.Replace(upass1, pass1);
                connHold = connHold.Replace(upass2, pass2);
                try
                {
                    // This connection serves only as a test: if Open succeeds, the string keeps
                    // the Decrypto output.
                    System.Data.SqlClient.SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection(connHold);
                    sqlConn.Open();
                }
                catch
                {
                    connHold = conn;
                    connHold = connHold.Replace(pass1, enpass1);
                    connHold = connHold.Replace(pass2, enpass2);
                }
                conn = connHold;
            }
            catch
            {
                string connTemp = conn;
                if (enpass1 != "" && pass1 == "") connTemp = connTemp.Replace(upass1, enpass1);
                if (enpass2 != "" && pass2 == "") connTemp = connTemp.Replace(upass2, enpass2);
            }
            return conn;

        }

        #endregion

        /// <summary>
        /// 判断是否升级
        /// </summary>
        /// <param name="supportUpgradeVersion">补丁包支持升级的版本号，该版本号以上才能升级</param>
        /// <param name="afterUpgradeVersion">升级后版本号</param>
        /// <param name="destVersion">网站管理目录升级前版本号</param>
        /// <param name="upgradeSiteCount">可升级的网站数</param>
        /// <returns></returns>
        public static UpgradeState JudgeAppUpgradeState(string destVersion, string destPath, string supportUpgradeVersion, string afterUpgradeVersion, ref int upgradeSiteCount)
        {
            int cp = destVersion.CompareTo(supportUpgradeVersion);

            // If FileUtility.IsAllowUpgrade rejects any of the three versions, the result is
            // patchSkip before the comparison is used.
            if (!(new FileUtility(System.IO.Directory.GetCurrentDirectory()).IsAllowUpgrade(destVersion)
                && new FileUtility(System.IO.Directory.GetCurrentDirectory()).IsAllowUpgrade(afterUpgradeVersion)
                && new FileUtility(System.IO.Directory.GetCurrentDirectory()).IsAllowUpgrade(supportUpgradeVersion)))
            {
                return UpgradeState.patchSkip;
            }
            // A site already at the patch's target version is equalVersion and one above it is
            // patchLow; a site above the minimum but below the target falls through to the final
            // branch.
            if (cp > 0)
            {
                if (destVersion == afterUpgradeVersion)
                {
                    return UpgradeState.equalVersion;
                }
                else if (destVersion.CompareTo(afterUpgradeVersion) > 0)
                {
                    return UpgradeState.patchLow;
                }
            }
            // cp < 0 means the site is older than the lowest version the patch accepts; cp == 0 is
            // treated like an upgradable site.
            if (cp < 0)
            {
                return UpgradeState.patchSkip;
            }            
            else
            {
                // The counter comes in by ref from JudgeUnitGroupUpgrade across all its rows, so
                // it only grows, by one for each site that reaches this branch.
                upgradeSiteCount += 1;
                destPath += "\\UpgradeConfig.xml";
                UpgradeState state = UpgradeState.allPatch;
                // With no UpgradeConfig.xml, or an empty history table, the site is patched from
                // scratch (allPatch).
                if (System.IO.File.Exists(destPath))
                {
                    DataSet dsUpgrade = new DataSet();
                    dsUpgrade.ReadXml(destPath);
                    int records = dsUpgrade.Tables["升级配置文件表"].Rows.Count;
                    if (records != 0)
                    {
                        // Only the last row, the one SetUpgradeConfig appended most recently,
                        // decides where to resume. databasePatchFail resumes at databasePatch and
                        // versionSetFail at versionSet. filesPatchFail, patchSucess,
                        // aspPropertyFail and any other value give allPatch. The table name must
                        // match exactly and the cell must convert to an int.
                        PatchResult result = (PatchResult)Convert.ToInt32(dsUpgrade.Tables["升级配置文件表"].Rows[records - 1]["升级结果"]);
                        switch (result)
                        {
                            case PatchResult.filesPatchFail:
                                state = UpgradeState.allPatch;
                                break;
                            case PatchResult.databasePatchFail:
                                state = UpgradeState.databasePatch;
                                break;
                            case PatchResult.versionSetFail:
                                state = UpgradeState.versionSet;
                                break;
                            case PatchResult.patchSucess:
                                state = UpgradeState.allPatch;
                                break;
                        }
                    }
                    else
                    {
                        state = UpgradeState.allPatch;
                    }
                }
                return state;
            }
        }


        #region 读写ini文件

        /// <summary>
        /// 从配置文件中Config.ini中读取需要的信息
        /// </summary>
        public static void ReadInfo(string section, string key, string def, StringBuilder retVal, int size, string filePath)
        {
            try
            {
                // The value comes back in retVal, at most size characters, and a missing key
                // leaves def there as the Win32 call does; the returned count is ignored. Only
                // exceptions raised by the call itself are logged and rethrown.
                int i = GetPrivateProfileString(section, key, def, retVal, size, filePath);

            }
            catch
            {
                Log("从Config.ini文件中读取：" + key + "：" + def + "失败");
                throw;
            }
        }

        /// <summary>
        /// 输入信息到Config.ini配置文件中
        /// </summary>
        public static void WriteInfo(string section, string key, string def, string filePath)
        {
            try
            {
                // The Win32 result is not checked; only exceptions raised by the call are logged
                // and then rethrown to the caller.
                long t = WritePrivateProfileString(section, key, def, filePath);
            }
            catch
            {
                Log(key + "：" + def + "写入Config.ini失败");
                throw;
            }
        }

        #endregion

        #region 判断应用的升级状态

        /// <summary>
        /// 判断应用的升级状态
        /// </summary>
        /// <param name="signId">标识码，每个应用服务器的唯一名字</param>
        /// <param name="beforeUpgradeUnitVersion">补丁包支持升级的版本号，该版本号以上才能升级</param>
        /// <param name="afterUpgradeUnitVersion">补丁包升级后版本号</param>
        /// <returns></returns>
        public static DataSet JudgeUnitGroupUpgrade(string signId, string aspConn, string beforeUpgradeUnitVersion, string afterUpgradeUnitVersion, ref int upgradeSiteCount)
        {
            
            DataSet dsResult = new DataSet();//数据表以及状态记录
            GetData gd = new GetData(aspConn);
            try
            {
                // Rows for this host come from the database at aspConn; if
                // GetAspUnitParaByHostName throws for any reason, the full list from
                // GetAspUnitPara is used instead.
                dsResult = new GetData(aspConn).GetAspUnitParaByHostName(signId);
            }
            catch
            {
                dsResult = new GetData(aspConn).GetAspUnitPara();
            }
            
            string conn = "";
            string destVersion = "";
            string destPath = "";
            UpgradeState state;
            //获取当前板块版本号
            foreach (DataRow drUGs in dsResult.Tables["table"].Rows)
            {          
                // First pass: each row's own database supplies its current version, and destPath
                // gains a \WebApp suffix before any state is judged.
                conn = drUGs["conn"].ToString();
                GetData gdUG = new GetData(conn);
                drUGs["versionId"] = gdUG.GetCalderoVersion();
                drUGs["destPath"] = drUGs["destPath"].ToString() + "\\WebApp";
            }

            //遍历网站管理中各个站点
            foreach (DataRow drUGs in dsResult.Tables["table"].Rows)
            {
                // Second pass: relies on versionId and the adjusted destPath from the first pass;
                // the table needs upgradeState and upgradeStateRemain columns for the result and
                // its message.
                conn = drUGs["conn"].ToString();  //网站管理数据库连接字符
                destVersion = drUGs["versionId"].ToString();
                destPath = drUGs["destPath"].ToString();

                // upgradeSiteCount is passed on by ref and never reset here, so it keeps counting
                // across rows and across calls.
                state = JudgeAppUpgradeState(destVersion, destPath, beforeUpgradeUnitVersion, afterUpgradeUnitVersion, ref upgradeSiteCount);
                drUGs["upgradeState"] = state;
                drUGs["upgradeStateRemain"] = ConvertUpgradeState(state);
            }
            
            return dsResult;
        }

        #endregion      
   

        #region 设置版本，升级日志

        /// <summary>
        /// 设置升级后版本号 
        /// </summary>
        /// <param name="conn">数据库连接</param>
        /// <param name="afterUpgradeVersion"></param>
        public static void SetVersion(string conn, string afterUpgradeVersion)
        {
            try
            {
                // Any failure is rethrown as a plain Exception carrying only the original message,
                // so callers cannot tell exception types apart.
                GetData gd = new GetData();
                gd.UpdateVersion(conn, afterUpgradeVersion);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Stores, through GetData.UpdateAspProperty, the des Encrypto output of
        /// "type|unitName|serialNo", with type 0 for masterUpgrade and 1 for unitUpgrade; any other
        /// UpgradeType writes nothing.
        /// </summary>
        public static void UpdateAspProperty(string conn, string unitName, string serialNo, UpgradeType upgradeType)
        {
            switch (upgradeType)
            {
                case UpgradeType.masterUpgrade:
                    des desObj = new des();
                    //0表示总管理程序
                    string rightUnit_Sn = desObj.Encrypto("0|" + unitName + "|" + serialNo);
                    GetData gd = new GetData();
                    gd.UpdateAspProperty(conn, rightUnit_Sn);
                    break;
                case UpgradeType.unitUpgrade:
                    des desObj1 = new des();
                    string ownUnit_Sn = desObj1.Encrypto("1|" + unitName + "|" + serialNo);
                    GetData gd1 = new GetData();
                    gd1.UpdateAspProperty(conn, ownUnit_Sn);
                    break;
            }
        }

        #endregion

        #region 设置注册表

        /// <summary>
        /// 获取web主站点升级补丁安装路径,并返回主程序类型
        /// </summary>
        /// <returns></returns>
        public static string GetDefaultPath(out ServerType sType)
        {
            // The calderoServer type stays as the result when the registry read fails.
            sType = ServerType.calderoServer;
            string path;
            try
            {
                // Defaults to "1" so that the server branch is taken when serverType cannot be
                // read.
                string serverType = "1";
                try
                {
                    serverType = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SoftWare").OpenSubKey("GalvaDor").OpenSubKey("ZDSoft网站生成系统").GetValue("serverType").ToString();
                }
                catch
                {
                }
                // Server installs prefer webMainPath; if reading it throws, they use path with
                // \enterpriseWeb appended. Client installs use path as it is. Any exception that
                // escapes, including one from a fallback read, returns the empty string, and sType
                // keeps the value it was given before the failure.
                if (serverType == "1")
                {
                    sType = ServerType.calderoServer;
                    try
                    {
                        path = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SoftWare").OpenSubKey("GalvaDor").OpenSubKey("ZDSoft网站生成系统").GetValue("webMainPath").ToString();//在该路径下替换含"Galvador.CALDERO.WebApp"文件夹
                    }
                    catch
                    {
                        path = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SoftWare").OpenSubKey("GalvaDor").OpenSubKey("ZDSoft网站生成系统").GetValue("path").ToString(); //d:\galvadorCaldero\enterpriseWeb//配置文件路径 
                        path += @"\enterpriseWeb";
                    }
                }
                else
                {
                    sType = ServerType.calderoClient;
                    path = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SoftWare").OpenSubKey("GalvaDor").OpenSubKey("ZDSoft网站生成系统").GetValue("path").ToString(); //d:\galvadorCaldero\enterpriseWeb//配置文件路径
                }
                
            }
            catch
            {
                path = string.Empty;
            }
            return path;
        }

        /// <summary>
        /// 设置安装标志
        /// </summary>
        public static void SetRegistry(string isAsp, string webMainPath, string webMainVersion, int serverType)
        {
            try
            {
                // Opens the subkey writable. If it or a parent is missing, OpenSubKey returns null
                // and the resulting exception is logged, not thrown. Values are written one at a
                // time, so a failure part-way leaves the earlier ones in place.
                RegistryKey registrySubKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SoftWare").OpenSubKey("GalvaDor").OpenSubKey("ZDSoft网站生成系统", true);
                registrySubKey.SetValue("date", System.DateTime.Now.ToString());
                registrySubKey.SetValue("isAsp", isAsp);

                registrySubKey.SetValue("webMainPath", webMainPath);
                // If webMainVersion has no '.', LastIndexOf returns -1 and Substring throws; the
                // catch logs it after date, isAsp and webMainPath were already written.
                registrySubKey.SetValue("webMainVersion", webMainVersion.Substring(0, webMainVersion.LastIndexOf('.'))); //2.1.1.010,传入ABC一段（因WebMain.WebApp中版本号只包含ABC）

                registrySubKey.SetValue("serverType", serverType.ToString());
                
                // version gets the same trimmed value as webMainVersion.
                registrySubKey.SetValue("version", webMainVersion.Substring(0, webMainVersion.LastIndexOf('.')));

                Log("设置注册表成功");
            }
            catch
            {
                Log("设置注册表失败");
            }
        }

        #endregion

        #region 设置升级配置文件

        /// <summary>
        /// 设置升级配置文件
        /// </summary>
        /// <param name="destPath"></param>
        /// <param name="result"></param>
        /// <param name="resultInfo"></param>
        /// <param name="supportUpgradeVersion"></param>
        /// <param name="afterUpgradeVersion"></param>
        public static void SetUpgradeConfig(string destPath, PatchResult result, string resultInfo, string supportUpgradeVersion, string afterUpgradeVersion)
        {
            // Appends one history row to UpgradeConfig.xml under destPath, creating the file and
            // its table on first use; JudgeAppUpgradeState reads the last row to decide where the
            // next run resumes.
            DataSet dsUpgrade = new DataSet();
            destPath += "\\UpgradeConfig.xml";

            if (System.IO.File.Exists(destPath))
            {
                dsUpgrade.ReadXml(destPath);
            }
            else
            {
                //建立升级配置文件
                DataTable dtUpgrade = new DataTable("升级配置文件表");
                DataColumn column1 = new DataColumn("编号", System.Type.GetType("System.Int32"));
                DataColumn column2 = new DataColumn("升级时间", System.Type.GetType("System.DateTime"));
                DataColumn column3 = new DataColumn("升级结果", System.Type.GetType("System.Int32"));
                DataColumn column4 = new DataColumn("升级失败原因", System.Type.GetType("System.String"));
                DataColumn column5 = new DataColumn("升级前版本号", System.Type.GetType("System.String"));
                DataColumn column6 = new DataColumn("升级成功版本号", System.Type.GetType("System.String"));

                dtUpgrade.Columns.Add(column1);
                dtUpgrade.Columns.Add(column2);
                dtUpgrade.Columns.Add(column3);
                dtUpgrade.Columns.Add(column4);
                dtUpgrade.Columns.Add(column5);
                dtUpgrade.Columns.Add(column6);

                dsUpgrade.Tables.Add(dtUpgrade);
            }

            // 编号 is one more than the current row count, so a file with 3 rows gets a row numbered
            // 4; the before-upgrade column stores supportUpgradeVersion.
            int records = dsUpgrade.Tables["升级配置文件表"].Rows.Count + 1;
            DataRow newRow = dsUpgrade.Tables["升级配置文件表"].NewRow();
            newRow["编号"] = records;
            newRow["升级时间"] = System.DateTime.Now;
            newRow["升级结果"] = (int)result;
            newRow["升级失败原因"] = resultInfo;
            newRow["升级前版本号"] = supportUpgradeVersion;
            newRow["升级成功版本号"] = afterUpgradeVersion;
            dsUpgrade.Tables["升级配置文件表"].Rows.Add(newRow);
            // WriteXml rewrites the whole file with all rows, so the full history is kept.
            dsUpgrade.WriteXml(destPath);
        }

        #endregion

        #region 数据库升级

        /// <summary>
        /// 按照版本逐个升级数据库
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="conn"></param>
        /// <param name="currentVersion"></param>
        /// <param name="upgradedVersion"></param>
        /// <returns></returns>
        public static void DatabaseUpgradeByVersion(string sourcePath, string conn, string currentVersion, string upgradedVersion)
        {
            // Runs each version's database scripts in order, from just above currentVersion up to
            // upgradedVersion inclusive.
            FileUtility fileUtility = new FileUtility(System.IO.Directory.GetCurrentDirectory());
            DataSet ds = fileUtility.VersionList;
            DataView view = ds.Tables[0].DefaultView;
            view.Sort = "升级版本号";
            // Find searches the Sort column, so both versions must be in the version list; if
            // either is missing, nothing runs and no error is raised.
            if (view.Find(currentVersion) != -1 && view.Find(upgradedVersion) != -1)
            {
                //按照编号排序
                view.RowFilter = "升级版本号 > '" + currentVersion + "' and 升级版本号 <= '" + upgradedVersion + "'";
                view.Sort = "编号 asc";
                for (int i = 0; i < view.Count; i++)
                {
                    //每个升级文件版本的目录内容
                    string path = sourcePath + "\\" + view[i]["升级版本号"].ToString() + "\\";
                    // DatabaseUpgrade throws on the first failing version, which ends the loop and
                    // leaves later versions unapplied.
                    DatabaseUpgrade(path, conn);
                }
            }
        }

        /// <summary>
        /// 数据库升级
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="conn"></param>
        private static void DatabaseUpgrade(string sourcePath, string conn)
        {
            //数据库升级   
            sourcePath = sourcePath.Replace("upgradeFiles", "upgradeData");
            // Scripts come from the upgradeData folder that parallels the upgradeFiles path passed
            // in.
            string db = ""; string server = ""; string uid = ""; string pwd = "";
            try
            {
                // Names are matched exactly and case-sensitively (database, server, uid, pwd) with
                // no trimming, so "Server" or " server" is ignored; a value containing '=' keeps
                // only the text before that '='.
                string[] conns = conn.Split(';');
                string[] nChar = new string[conns.Length];
                string[] vChar = new string[conns.Length];
                for (int i = 0; i < conns.Length; i++)
                {
                    // A part without an equals sign, such as a trailing empty part after a final
                    // semicolon, is skipped.
                    string[] str = conns[i].Split('=');
                    if (str.Length < 2)
                        continue;
                    nChar[i] = str[0];
                    vChar[i] = str[1];
                    switch (nChar[i])
                    {
                        case "database":
                            db = str[1];
                            break;
                        case "server":
                            server = str[1];
                            break;
                        case "uid":
                            uid = str[1];
                            break;
                        case "pwd":
                            pwd = str[1];
                            break;
                        default:
                            break;
                    }
                }
                // Runs the create program in the version folder with database, server, the literal
                // ad, uid, pwd and the quoted path of UpgradeState.txt, and waits for it to exit.
                operateCmd(sourcePath, sourcePath + "create", db + " " + server + " ad " + uid + " " + pwd + " \"" + sourcePath + "UpgradeState.txt\"");
            }
            catch (System.Exception e)
            {

                // Only exceptions from parsing or launching land here; errors reported by the
                // program itself are read from the state file below.
                throw new System.Exception("数据库升级错误!  " + e.Message);
            }
            //检查升级状态文件
            sourcePath = sourcePath + "UpgradeState.txt";
            Log("数据库升级状态文件路径：" + sourcePath);
            // The state file decides the outcome: missing means failure, empty means success, and
            // any content is joined without line breaks and thrown as the error. operateCmd only
            // logs a failure to start the program, so that case is also judged by this file alone.
            if (File.Exists(sourcePath))
            {
                Log("数据库升级状态文件存在");
                System.IO.FileInfo fi = new System.IO.FileInfo(sourcePath);
                if (fi.Length != 0)
                {
                    System.IO.StreamReader sr = new System.IO.StreamReader(sourcePath);
                    string MSG = "";
                    string readString;
                    while ((readString = sr.ReadLine()) != null)
                    {
                        MSG = MSG + readString;
                    }
                    //数据库升级失败记录日志
                    throw new System.Exception("数据库升级错误!  " + MSG);
                }
            }
            else
            {
                throw new System.Exception("数据库升级记录文件不存在！");
            }

        }

        #endregion

        #region 外部程序调用

        /// <summary>
        /// 调用外部程序
        /// </summary>
        /// <param name="sourcePath">工作目录</param>
        /// <param name="operateCmd">调用的外部程序</param>
        /// <param name="refering">外部程序参数</param>
        /// <returns></returns>
        public static void operateCmd(string sourcePath, string operateCmd, string refering)
        {
            // Echoes the working directory, program and arguments to the console before launching.
            System.Console.WriteLine("{0}", sourcePath);
            System.Console.WriteLine("{0}", operateCmd);
            System.Console.WriteLine("{0}", refering);


            System.Diagnostics.ProcessStartInfo myInfo = new System.Diagnostics.ProcessStartInfo();
            myInfo.FileName = operateCmd;
            myInfo.Arguments = refering;
            // Xcopy, SetWebConfig and SetAspNet pass quoted paths, so quotes and a trailing
            // backslash are stripped before the path is used as the working directory.
            myInfo.WorkingDirectory = sourcePath.Trim('"').TrimEnd('\\');
            myInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;

            Process temp;

            try
            {
                // A Win32Exception on start, such as a program that cannot be found, is logged and
                // the method returns without throwing; other exceptions propagate.
                temp = Process.Start(myInfo);
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                Log("启动程序：" + myInfo.FileName + "失败：" + e.Message);
                return;
            }
            // Blocks until the program exits; the exit code is not read, so a program that fails
            // after starting still counts as finished.
            temp.WaitForExit();

            Log("外部程序执行完毕");
        }
        #endregion

        #region 获取二个标志配置节点

        /// <summary>
        /// 用于判断是总管理还是板块型
        /// </summary>
        /// <param name="path">站点物理地址</param>
        /// <returns></returns>
        public static string GetGalvadorCalderoString(string path)
        {
            // Returns the raw zdsoftsbw appSettings value, unlike getSeiralNo, which goes on to
            // extract its serialno part; a missing file or key gives the empty string.
            string key = "zdsoftsbw";
            string result = "";
            System.IO.FileInfo fi = new System.IO.FileInfo(path + "\\web.config");

            if (!fi.Exists)
            {
                return "";
            }

            XmlDocument doc = new XmlDocument();
            doc.Load(fi.FullName);

            bool bGet = false;
            XmlNodeList nodeList = doc.GetElementsByTagName("add");
            foreach (XmlNode node in nodeList)
            {
                if (node.Name == "add")//返回节点的名称 
                {
                    if (node.ParentNode.Name.ToLower() == "appsettings")
                    {
                        if (node.Attributes.GetNamedItem("key").Value == key)
                        {
                            result = node.Attributes.GetNamedItem("value").Value;
                            bGet = true;
                            break;
                        }
                    }
                }
                if (bGet)
                {
                    break;
                }
            }

            return result;
        }


        /// <summary>
        /// 用于获取站点物具体位置
        /// </summary>
        /// <param name="path">站点物理地址</param>
        /// <returns></returns>
        public static string GetGalvadorWebPathString(string path)
        {
            string key = "galvadorWebPath";
            // Starts as the text "null", so a missing key returns "null" while a missing
            // web.config returns the empty string; callers have to test for both.
            string result = "null";
            System.IO.FileInfo fi = new System.IO.FileInfo(path + "\\web.config");

            if (!fi.Exists)
            {
                return "";
            }

            XmlDocument doc = new XmlDocument();
            doc.Load(fi.FullName);

            bool bGet = false;
            XmlNodeList nodeList = doc.GetElementsByTagName("add");
            foreach (XmlNode node in nodeList)
            {
                if (node.Name == "add")//返回节点的名称 
                {
                    if (node.ParentNode.Name.ToLower() == "appsettings")
                    {
                        if (node.Attributes.GetNamedItem("key").Value == key)
                        {
                            result = node.Attributes.GetNamedItem("value").Value;
                            bGet = true;
                            break;
                        }
                    }
                }
                if (bGet)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// 读取web.config中每页显示纪录条数的值
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetPageSizeString(string path)
        {
            string key = "PageSize";
            // Same contract as GetGalvadorWebPathString: "null" for a missing key, the empty
            // string for a missing file.
            string result = "null";
            System.IO.FileInfo fi = new System.IO.FileInfo(path + "\\web.config");

            if (!fi.Exists)
            {
                return "";
            }

            XmlDocument doc = new XmlDocument();
            doc.Load(fi.FullName);

            bool bGet = false;
            XmlNodeList nodeList = doc.GetElementsByTagName("add");
            foreach (XmlNode node in nodeList)
            {
                if (node.Name == "add")//返回节点的名称 
                {
                    if (node.ParentNode.Name.ToLower() == "appsettings")
                    {
                        if (node.Attributes.GetNamedItem("key").Value == key)
                        {
                            result = node.Attributes.GetNamedItem("value").Value;
                            bGet = true;
                            break;
                        }
                    }
                }
                if (bGet)
                {
                    break;
                }
            }

            return result;
        }

        #endregion

        #region 文件操作

        /// <summary>
        /// Copies a directory tree with xcopy, creating the destination first. /S and /E include
        /// subfolders, empty ones too, /Y overwrites without asking, /R overwrites read-only files
        /// and /C continues after errors.
        /// </summary>
        public static void Xcopy(string sourcePath, string destinationPath)
        {

            try
            {
                if (!Directory.Exists(destinationPath))
                {
                    Directory.CreateDirectory(destinationPath);
                }
                // Both paths are quoted only after the existence check, which needs them unquoted;
                // operateCmd strips the quotes again for the working directory.
                destinationPath = "\"" + destinationPath + "\"";
                sourcePath = "\"" + sourcePath + "\"";
                operateCmd(sourcePath, "xcopy", sourcePath + " " + destinationPath + "  /S /E /Y /R /C");

                // The log messages show the quoted forms because both variables were reassigned
                // above.
                Log("复制文件：" + sourcePath + "  到：" + destinationPath + "  成功！");

            }
            catch (System.Exception e)
            {
                Log("复制文件：" + sourcePath + "  到：" + destinationPath + "  失败！");
                throw (e);
            }
        }

        /// <summary>
        /// 设置Web.Config配置文件
        /// </summary>
        /// <param name="path"></param>
        /// <param name="connectionString"></param>
        /// <param name="galvadorCaldero"></param>
        /// <param name="galvadorWebPath"></param>
        /// <param name="pagesizeString"></param>
        /// <param name="isAsp"></param>
        public static void SetWebConfig(string path, string connectionString, string galvadorCaldero, string galvadorWebPath, string pagesizeString, bool isAsp, FileUtility fu)
        {
            //1.CONN
            string tempPath = System.IO.Directory.GetCurrentDirectory();
            // Each key is set by its own blocking run of webconfigsetup from the current
            // directory, given the quoted web.config path, the key and the value.
            path = "\"" + path + "\\web.config\"";

            tempPath = "\"" + tempPath + "\"";
            operateCmd(tempPath, "webconfigsetup", path + " connectionString " + connectionString);
            //2.zdsoftsbw
            operateCmd(tempPath, "webconfigsetup", path + " zdsoftsbw " + galvadorCaldero);

            // When isAsp is false, galvadorWebPath (quoted), a fixed PageSize of 10 and
            // StrongPasswordRank 3 are written, plus sessionState StateServer 20 when fu.IsAsp is
            // true. When isAsp is true, PageSize takes pagesizeString and galvadorWebPath is left
            // alone.
            if (!isAsp)
            {
                galvadorWebPath = "\"" + galvadorWebPath + "\"";
                operateCmd(tempPath, "webconfigsetup", path + " galvadorWebPath " + galvadorWebPath);
                operateCmd(tempPath, "webconfigsetup", path + " PageSize " + 10);
                operateCmd(tempPath, "webconfigsetup", path + " StrongPasswordRank " + 3);
                if (fu.IsAsp)
                {
                    operateCmd(tempPath, "webconfigsetup", path + " sessionState StateServer 20");
                }
            }
            else
            {
                operateCmd(tempPath, "webconfigsetup", path + " PageSize " + pagesizeString);
                operateCmd(tempPath, "webconfigsetup", path + " StrongPasswordRank " + 3);
            }
        }

        /// <summary>
        /// 设置Web.Config配置文件
        /// </summary>
        /// <param name="path"></param>
        /// <param name="myCol"></param>
        public static void SetWebConfig(string path, NameValueCollection myCol, bool isAsp, FileUtility fu)
        {
            // Writes every key of the collection, each by its own webconfigsetup run; for a key
            // with repeated entries, the indexer returns all its values joined with commas.
            string tempPath = System.IO.Directory.GetCurrentDirectory();
            path = "\"" + path + "\\web.config\"";

            tempPath = "\"" + tempPath + "\"";
            
            string strKey;
            string[] myKeys = myCol.AllKeys;
            for (int i = 0; i < myKeys.Length; i++)
            {
                strKey = myKeys[i];
                // Values are quoted on the command line, so a value containing spaces reaches
                // webconfigsetup as one argument.
                operateCmd(tempPath, "webconfigsetup", path + " " + strKey + " \"" + myCol[strKey] + "\"");
            }

            // sessionState is added only when isAsp is false and fu.IsAsp is true; otherwise
            // nothing beyond the collection is written.
            if (!isAsp)
            {
                if (fu.IsAsp)
                {
                    operateCmd(tempPath, "webconfigsetup", path + " sessionState StateServer 20");
                }
            }
        }


        /// <summary>
        /// 设置应用程序指定文件夹的权限
        /// </summary>
        /// <param name="path"></param>
        public static void SetFileAuthority(string path)
        {
            // Grants NT AUTHORITY\NETWORK SERVICE full control through six cacls runs: two single
            // XML files, web.config, and everything under the Backup, Images and Config folders.
            // /E edits the existing ACL instead of replacing it, /T recurses and /G user:F grants
            // full control.
            string tempPath = System.IO.Directory.GetCurrentDirectory();
            string pathTemp1 = path, pathtemp2 = path, pathTemp3 = path;
            string pathTemp4 = path, pathTemp5 = path, pathtemp6 = path;
            pathTemp1 = pathTemp1 + @"\FPFLogin\SSOConfig.xml";
            pathtemp2 = pathtemp2 + @"\Alsaren\Backup\resumeTable.xml";
            pathTemp3 = "\"" + pathTemp3 + @"\Backup\*.*" + "\"";
            pathTemp4 = "\"" + pathTemp4 + @"\Images\*.*" + "\"";
            pathTemp5 = "\"" + pathTemp5 + @"\web.config" + "\"";
            pathtemp6 = "\"" + pathtemp6 + @"\Config\*.*" + "\"";
            // Quoted because the account name contains spaces.
            string user = "NT AUTHORITY\\NETWORK SERVICE";
            user = "\"" + user + "\"";
            pathTemp1 = "\"" + pathTemp1 + "\"";
            operateCmd(tempPath, "cacls", pathTemp1 + " /T /E /G " + user + ":F");
            pathtemp2 = "\"" + pathtemp2 + "\"";
            operateCmd(tempPath, "cacls", pathtemp2 + " /T /E /G " + user + ":F");
            operateCmd(tempPath, "cacls", pathTemp3 + " /T /E /G " + user + ":F");
            operateCmd(tempPath, "cacls", pathTemp4 + " /T /E /G " + user + ":F");
            operateCmd(tempPath, "cacls", pathTemp5 + " /T /E /G " + user + ":F");
            operateCmd(tempPath, "cacls", pathtemp6 + " /T /E /G " + user + ":F");
        }


        /// <summary>
        /// 配置应用程序安装目录下的aspnet_regiis.exe，指定程序的.NET框架版本
        /// </summary>
        /// <param name="path">应用程序发布根目录</param>
        /// <param name="afterUpgradeVersion">文件或者数据升级后对应的版本号</param>
        public static void SetAspNet(string path, string afterUpgradeVersion)
        {
            // Returns at once, changing nothing, when IISUtility.WindowsVersion() reports 6.
            if (IISUtility.WindowsVersion() == 6) return;
            string sourcePath = System.IO.Directory.GetCurrentDirectory();
            FileUtility fu = new FileUtility(sourcePath);
            DataSet ds = fu.VersionList;
            DataView view = ds.Tables[0].DefaultView;
            view.Sort = "升级版本号";
            // afterUpgradeVersion must be in the version list; otherwise Find returns -1 and
            // indexing the view with it throws. The 运行环境 column of the matching row supplies the
            // version passed to setaspnet.
            string versionaspnet = view[view.Find(afterUpgradeVersion)]["运行环境"].ToString();

            // Each site mapped to path gets one setaspnet run with the argument "
            // version=<value>;<site>"; a null list means no run.
            List<string> siteName = IISUtility.GetVirSiteNameByPath(path);
            if (siteName != null)
            {
                sourcePath = "\"" + sourcePath + "\"";
                foreach (string site in siteName)
                {
                    operateCmd(sourcePath, "setaspnet", " version=" + versionaspnet + ";" + site);
                }
            }           
        }

        #endregion
    }
}
