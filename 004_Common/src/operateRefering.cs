/*
 * Carries the arguments of one queued web or database operation. They are either set through one
 * of several constructors or rebuilt from the flat text that performWindowsOperate.referOperate
 * stores in the OperateList parameters column. That text is a run of key=value pairs joined by a
 * fixed separator token, and the string constructor splits it back into fields by key name. The
 * Operate enum names the kind of operation, whose integer value is stored next to that text.
 * Fields a constructor does not assign keep their initializers (port 80, webState 1) or the type
 * defaults.
 */
using System;
using DataAccess;
using System.Security.Principal;
using Microsoft.Win32;
using System.Data.SqlClient;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace Common
{
    public class operateRefering
    {
        #region Operate 操作  生成、启用、停止、删除、查账

        //枚举
        /// <summary>
        /// 操作：
        /// 0：生成web；
        /// 1：启用web；
        /// 2：停止web；
        /// 3：删除web；
        /// 4：查询账务；
        /// 5：备份web；
        /// 6：恢复web；
        /// 7：断开web；
        /// 8：恢复到昨天web；
        /// 9：编辑web；
        /// 10：重建web；
        /// 11：学校基本配置修改；
        /// 12：节点磁盘结算；
        /// 13：删除备份文件；
        /// 14：删除中心转服务器网站；
        /// 15：删除中心转服务器数据库
        /// </summary>
        public enum Operate
        {
            /// <summary>
            /// The numeric values are stored in the operation column of each queued row, because
            /// referOperate casts the member to int. Renumbering or reordering members would change
            /// how rows already queued are read.
            /// </summary>
            createWeb = 0x0,       //0生成web
            runWeb = 0x1,       //1启用web
            stopWeb = 0x2,       //2停止web
            delWeb = 0x3,       //3删除web
            accountDiskSpace = 0x4,       //4查询账务
            backupWeb = 0x5,       //5备份web
            restoreWeb = 0x6,       //6恢复web
            clearWeb = 0x7,       //7断开web
            revertWeb = 0x8,       //8恢复到昨天web
            editWeb = 0x9,      //9编辑web
            reCreateWeb = 0xa,      //10重建web
            webConfig = 0xb,     //11学校基本配置修改
            accountNodeDiskSpace = 0xc,     //12节点磁盘结算
            delBackup = 0xd,     //13删除备份文件
            delTransferWeb = 0xe,     //14删除中心转服务器网站
            delTransferDb = 0xf,     //15删除中心转服务器数据库

        }

        //操作参数完整
        public readonly int webId;
        /// <summary>
        /// webId, dbId and backupType are readonly, so only constructors can set them; constructors
        /// that omit them leave 0.
        /// </summary>
        public readonly int dbId;
        public readonly int backupType;
        public string sourcePath;//源路径
        public string destinationPath;//目标目录
        public string dbUser;//数据库的用户名
        public string dbPwd;//数据库用户的密码
        public string dbName;//数据库名
        public string dbIP;//数据库所处的IP地址
        public string ip;//工作站所属IP地址
        public string domainName;//域名
        public string dbadminUser;//数据库管理员的用户名
        public string dbadminPWD;//数据库管理员的密码
        /// <summary>
        /// These initializers matter only for constructors that do not assign port or webState. The
        /// string constructor always overwrites both, with 0 when the key is absent, because
        /// Convert.ToInt32 maps null to 0.
        /// </summary>
        public int port = 80;//端口
        public int webState = 1;//web状态 (1 启用  0 停止)
        public int BackupInfoID;//压缩文件ID
        public string name;//名称
        public string serialno;//序列号

        public string oldschoolName = string.Empty;//中心转服务器重建网站
        /// <summary>
        /// aspUrl and siteSpace are readonly as well; constructors that skip them leave null and 0.
        /// </summary>
        public readonly string aspUrl;//参数aspUrl
        public readonly int siteSpace;//中心转服务器重建网站的空间

        /// <summary>
        /// No constructor in this class sets operateType, operateID, schoolName or applyID, and
        /// referOperate does not write them into the parameter text, so they carry a value only if
        /// the caller assigns one.
        /// </summary>
        public operateRefering.Operate operateType;

        public int operateID;//记录操作ID  主要用于backupWeb

        public string schoolName;//学校名称

        public int applyID;//学校信息ID

        #region 构造函数

        /// <summary>
        /// Rebuilds an instance from the text written by referOperate, so the key names read here
        /// must match the ones written there, spelling and case included.
        /// </summary>
        public operateRefering(string parameters)
        {
            string[] result;
            // The token is used as a regex pattern but contains no regex metacharacters, so the
            // split happens on the literal text. A value that itself contains the token would be
            // cut into an extra segment.
            string patter = "@galvadorCalderoSeparateSymbol";
            Regex reg = new Regex(patter);
            result = reg.Split(parameters);

            // The capacity of 31 is only an initial size; the table grows if more keys arrive.
            System.Collections.Hashtable hs = new System.Collections.Hashtable(31);

            for (int i = 0; i < result.Length; i++)
            {
                string[] oneProperty = result[i].Split(new char[] { '=' }, 2);
                hs.Add(oneProperty[0], oneProperty[1]);
            }

            // A missing key reads back as a null string. referOperate writes every key, and a null
            // field concatenates there as empty text, so a null string field comes back as an
            // empty string.
            sourcePath = (string)hs["sourcePath"];
            destinationPath = (string)hs["destinationPath"];
            dbUser = (string)hs["dbUser"];
            dbPwd = (string)hs["dbPwd"];
            dbName = (string)hs["dbName"];
            dbIP = (string)hs["dbIP"];
            ip = (string)hs["ip"];
            domainName = (string)hs["domainName"];
            dbadminUser = (string)hs["dbadminUser"];
            dbadminPWD = (string)hs["dbadminPWD"];
            // These conversions sit outside the try. A non-numeric value throws out of the
            // constructor, while a missing key gives 0.
            port = Convert.ToInt32(hs["port"]);
            webState = Convert.ToInt32(hs["webState"]);
            name = (string)hs["name"];
            BackupInfoID = Convert.ToInt32(hs["BackupInfoID"]);
            serialno = (string)hs["serialno"];

            oldschoolName = (string)hs["oldschoolName"];

            // The five readonly values are parsed as a group. If any one fails, for instance
            // aspUrl is missing so ToString is called on null, the catch replaces all five with
            // the defaults below, even those already parsed. Example: webId=7 with no aspUrl key
            // ends with webId 0 and backupType 1.
            try
            {
                webId = Convert.ToInt32(hs["webId"]);
                dbId = Convert.ToInt32(hs["dbId"]);
                backupType = Convert.ToInt32(hs["backupType"]);
                aspUrl = hs["aspUrl"].ToString();
                siteSpace = Convert.ToInt32(hs["siteSpace"]);
            }
            catch
            {
                webId = 0;
                dbId = 0;
                backupType = 1;
                aspUrl = "http://localhost/";
                siteSpace = 0;
            }
        }

        /// <summary>
        /// Rebuild-web arguments. webState stays 1 and backupType stays 0.
        /// </summary>
        public operateRefering(int port, string ip, string domainName, string sourcePath, string destinationPath, string dbadminUser, string dbadminPWD, string dbUser, string dbPwd,
           string dbName, string dbIP, string serialno, int webId, int dbId, string aspUrl, int siteSpace)//重建web
        {
            this.port = port;
            this.ip = ip;
            this.domainName = domainName;
            this.sourcePath = sourcePath;
            this.destinationPath = destinationPath;
            this.dbadminUser = dbadminUser;
            this.dbadminPWD = dbadminPWD;
            this.dbUser = dbUser;
            this.dbPwd = dbPwd;
            this.dbName = dbName;
            this.dbIP = dbIP;
            this.serialno = serialno;
            this.webId = webId;
            this.dbId = dbId;
            this.aspUrl = aspUrl;
            this.siteSpace = siteSpace;
        }

        /// <summary>
        /// Sets only webState; every other field keeps its initializer or default.
        /// </summary>
        public operateRefering(int webState) //查询账务web节点磁盘结算
        {
            this.webState = webState;
        }

        /// <summary>
        /// Sets only the destination, the database connection fields and the two ids.
        /// </summary>
        public operateRefering(int schoolID, string destinationPath, string dbName, string dbUser, string dbPwd, string dbIP, int webId, int dbId)//恢复web
        {
            this.destinationPath = destinationPath;
            this.dbName = dbName;
            this.dbUser = dbUser;
            this.dbPwd = dbPwd;
            this.dbIP = dbIP;
            this.webId = webId;
            this.dbId = dbId;
        }

        /// <summary>
        /// Backup arguments. This is the only constructor besides the string one that assigns
        /// backupType and BackupInfoID.
        /// </summary>
        public operateRefering(int BackupInfoID, string sourcePath, string destinationPath, string name, string dbName, string dbUser, string dbPwd, string dbIP, int webId, int dbId, int backupType)//备份web
        {
            this.BackupInfoID = BackupInfoID;
            this.sourcePath = sourcePath;
            this.destinationPath = destinationPath;
            this.name = name;
            this.dbName = dbName;
            this.dbUser = dbUser;
            this.dbPwd = dbPwd;
            this.dbIP = dbIP;
            this.webId = webId;
            this.dbId = dbId;
            this.backupType = backupType;
        }

        public operateRefering()
        {
        }

        /// <summary>
        /// Delete arguments, carrying the database administrator credentials instead of dbUser and
        /// dbPwd.
        /// </summary>
        public operateRefering(string sourcePath, string destinationPath, string dbName, string dbadminUser, string dbadminPWD, string dbIP, int webId, int dbId)//删除web
        {
            this.sourcePath = sourcePath;
            this.destinationPath = destinationPath;
            this.dbName = dbName;
            this.dbadminUser = dbadminUser;
            this.dbadminPWD = dbadminPWD;
            this.dbIP = dbIP;
            this.webId = webId;
            this.dbId = dbId;
        }

        public operateRefering(int port, string ip, string domainName, string destinationPath, int webId, int dbId)//编辑web
        {
            this.port = port;
            this.ip = ip;
            this.domainName = domainName;
            this.destinationPath = destinationPath;
            this.webId = webId;
            this.dbId = dbId;
        }

        /// <summary>
        /// desnPath is stored in destinationPath.
        /// </summary>
        public operateRefering(string dbUser, string dbPwd, string dbName, string dbIP, int webId, int dbId, string desnPath)
        {
            this.dbUser = dbUser;
            this.dbPwd = dbPwd;
            this.dbName = dbName;
            this.dbIP = dbIP;
            this.webId = webId;
            this.dbId = dbId;
            this.destinationPath = desnPath;
        }

        /// <summary>
        /// Carries oldSchoolName and aspUrl but not siteSpace, which stays 0.
        /// </summary>
        public operateRefering(int port, string ip, string domainName, int webId, string serialNo, string sourcePath, string destinationPath, string dbUser, string dbPwd, string dbName, string dbIP, int dbId, string oldSchoolName, string aspUrl)
        {
            this.port = port;
            this.ip = ip;
            this.domainName = domainName;
            this.webId = webId;
            this.serialno = serialNo;
            this.sourcePath = sourcePath;
            this.destinationPath = destinationPath;
            this.dbUser = dbUser;
            this.dbPwd = dbPwd;
            this.dbName = dbName;
            this.dbIP = dbIP;
            this.dbId = dbId;
            this.oldschoolName = oldSchoolName;
            this.aspUrl = aspUrl;
        }
        #endregion

        /// <summary>
        /// zipName is stored in the name field, which referOperate sends under the key "name".
        /// </summary>
        public operateRefering(int webId, string zipName, string desnPath)
        {
            this.webId = webId;
            this.name = zipName;
            this.destinationPath = desnPath;
        }
        #endregion
    }
}
