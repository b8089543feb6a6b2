/*
 * Queues web operation requests in the OperateList table and updates their state columns, and
 * reads or writes the related web and backup records, all through GetData and ModifyData.
 * referOperate flattens an operateRefering into key=value text joined by the separator token that
 * the operateRefering string constructor parses back. It stores that text with the operation
 * number in a new row. Each static setter fetches one row by key, changes a few columns and saves
 * the row back, so the row must exist. The setters with a try report failure as 0, and the rest
 * let exceptions escape.
 */
using System;
using System.Data;
using DataAccess;
using System.Security.Principal;
using Microsoft.Win32;
using System.Data.SqlClient;
using System.Net.Sockets;

namespace Common
{
    public class performWindowsOperate
    {

        public performWindowsOperate()
        {
        }

        public int referCheck(string operateName, operateRefering refering, int operatePrecedence)
        {
            return 1;
        }

        /// <summary>
        /// 提交web操作请求到待执行操作列表
        /// </summary>
        /// <param name="applyID">申请表的ID（学校信息的ID）</param>
        /// <param name="operate">web操作的方法</param>
        /// <param name="refering">调用方法里面的参数</param>
        /// <param name="serverId">操作的目标机的ID</param>
        /// <returns>成功或者失败</returns>
        public int referOperate(int applyID, operateRefering.Operate operate, operateRefering refering, int serverId)
        {
            // Every field is written, numbers via ToString, under the key names the parsing
            // constructor reads, so a new field needs a matching key on both sides. Null strings
            // become empty text here.
            string parameters = "sourcePath=" + refering.sourcePath + "@galvadorCalderoSeparateSymboldestinationPath=" + refering.destinationPath + "@galvadorCalderoSeparateSymboldbUser=" + refering.dbUser
                + "@galvadorCalderoSeparateSymboldbPwd=" + refering.dbPwd + "@galvadorCalderoSeparateSymboldbName=" + refering.dbName + "@galvadorCalderoSeparateSymboldbIP=" + refering.dbIP + "@galvadorCalderoSeparateSymbolip=" + refering.ip + "@galvadorCalderoSeparateSymboldomainName=" + refering.domainName + "@galvadorCalderoSeparateSymboldbadminUser=" + refering.dbadminUser + "@galvadorCalderoSeparateSymboldbadminPWD=" + refering.dbadminPWD
                + "@galvadorCalderoSeparateSymbolport=" + refering.port.ToString() + "@galvadorCalderoSeparateSymbolwebState=" + refering.webState.ToString()
                + "@galvadorCalderoSeparateSymbolname=" + refering.name + "@galvadorCalderoSeparateSymbolBackupInfoID=" + refering.BackupInfoID.ToString() + "@galvadorCalderoSeparateSymbolserialno=" + refering.serialno + "@galvadorCalderoSeparateSymbolwebId=" + refering.webId + "@galvadorCalderoSeparateSymboldbId=" + refering.dbId + "@galvadorCalderoSeparateSymbolbackupType=" + refering.backupType + "@galvadorCalderoSeparateSymbolaspUrl=" + refering.aspUrl + "@galvadorCalderoSeparateSymbolsiteSpace=" + refering.siteSpace + "@galvadorCalderoSeparateSymbololdschoolName=" + refering.oldschoolName;
            ModifyData md = new ModifyData();
            DataSet ds = new DataSet();
            GetData gd = new GetData();
            // The table from the id-0 lookup serves only as a source of the row layout. NewRow
            // gives a detached row with those columns, and that row is passed to OperateList
            // without being added to the table.
            ds = gd.GetOperateListByPkID(0);
            DataRow row = ds.Tables["table"].NewRow();
            // The first column gets 0 here, whereas the setting methods below put an existing
            // operation id in it.
            row[0] = 0;
            row["operation"] = (int)operate;
            row["parameters"] = parameters;
            row["InterRemark"] = "";
            // A new request starts with priority, operateState and InternalState all at 0.
            row["Remark"] = "请求执行...";
            row["priority"] = 0;
            row["operateState"] = 0;
            row["InternalState"] = 0;
            row["applyID"] = applyID;
            row["serverId"] = serverId;
            // Only a failure while saving is turned into 0; exceptions while fetching or filling
            // the row propagate.
            try
            {
                md.OperateList(row);
            }
            catch
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// 新的待执行web操作列表（添加多个平台支持）
        /// </summary>
        /// <param name="operateState">待执行的进度</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="pageSize">每页显示的条数</param>
        /// <param name="pageCount">总页数</param>
        /// <param name="recordCount">总条数</param>
        /// <returns>返回的数据集</returns>
        public DataSet TurnOverPage_GetOperateListByPriority(int operateState, int pageIndex, int pageSize, ref int pageCount, ref int recordCount)
        {
            // pageCount and recordCount are filled in by GetPageDataByUserDefine through ref. The
            // condition is built from an int, so it needs no quoting.
            string viewNames = "*";
            string tableNames = "OperateList";
            string condition = "operateState=" + operateState;
            // orderF and orderB are opposite orders of the same keys, with pkId breaking ties.
            // Both are handed to the paging call, so they must stay mirror images.
            string orderF = "priority DESC, pkId DESC";
            string orderB = "priority ASC, pkId ASC";
            GetData gd = new GetData();
            return gd.GetPageDataByUserDefine(viewNames, tableNames, condition, orderF, orderB, pageIndex, pageSize, ref pageCount, ref recordCount);
        }

        /// <summary>
        /// 新的待执行web操作列表
        /// </summary>
        /// <returns>所有操作的数据源</returns>
        public static DataRow queryOperate()
        {
            GetData gd = new GetData();
            DataSet ds = new DataSet();
            ds = gd.GetOperateListByOperateList();
            // Returns null when nothing is pending, so callers must check before reading columns.
            if (ds.Tables["table"].Rows.Count == 0)
            {
                return null;
            }
            else
            {
                DataRow row = ds.Tables["table"].Rows[0];
                return row;
            }
        }

        //正在操作
        public static int settingOperateState(int operateid, int state)
        {
            // There is no try here. A missing row throws at Rows[0], and 1 is returned only after
            // the save completes.
            ModifyData md = new ModifyData();
            DataSet ds = new DataSet();
            GetData gd = new GetData();
            ds = gd.GetOperateListByPkID(operateid);
            DataRow row = ds.Tables["table"].Rows[0];
            row[0] = operateid;
            row["operateState"] = state;
            md.OperateList(row);
            return 1;
        }

        //操作终止
        public static int settingOperateState(int operateid, int state, string remarking)
        {
            try
            {
                ModifyData md = new ModifyData();
                DataSet ds = new DataSet();
                GetData gd = new GetData();
                ds = gd.GetOperateListByPkID(operateid);
                DataRow row = ds.Tables["table"].Rows[0];
                row[0] = operateid;
                row["operateState"] = state;
                // DataColumnCollection lookup falls back to a case-insensitive match, so "remark"
                // reaches the Remark column that referOperate fills.
                row["remark"] = remarking;
                md.OperateList(row);
            }
            catch
            {
                return 0;
            }
            return 1;
        }

        //请求操作终止

        public static int settingOperateInternalState(int operateid, int state, string remarking)
        {
            try
            {
                ModifyData md = new ModifyData();
                DataSet ds = new DataSet();
                GetData gd = new GetData();
                ds = gd.GetOperateListByPkID(operateid);
                DataRow row = ds.Tables["table"].Rows[0];
                row[0] = operateid;
                // Writes the internal pair InternalState and InterRemark, separate from the
                // operateState and Remark pair set by settingOperateState.
                row["InternalState"] = state;
                row["InterRemark"] = remarking;
                md.OperateList(row);
            }
            catch
            {
                return 0;
            }
            return 1;
        }

        //操作执行等级
        public static int settingOperatePrecedence(int operateid, int precedence)
        {
            try
            {
                ModifyData md = new ModifyData();
                DataSet ds = new DataSet();
                GetData gd = new GetData();
                ds = gd.GetOperateListByPkID(operateid);
                DataRow row = ds.Tables["table"].Rows[0];
                row[0] = operateid;
                // Writes the "priority" column, the same one that referOperate and the paging
                // order use.
                row["priority"] = precedence;
                md.OperateList(row);
            }
            catch
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// 保存占用空间
        /// </summary>
        /// <param name="schoolID">学校信息表Id</param>
        /// <param name="length">占用的空间大小</param>
        public static void saveUsedSpace(int schoolID, double length)
        {
            GetData gd = new GetData();
            DataSet ds = new DataSet();
            ds = gd.GetWebInfoByApplyID(schoolID);
            DataRow row = ds.Tables["table"].Rows[0];
            row["usedSpace"] = length;
            // Records the local time of the measurement beside the size; a missing row for
            // schoolID throws at Rows[0].
            row["spaceStateTime"] = System.DateTime.Now;
            ModifyData md = new ModifyData();
            md.WebInfo(row);
        }

        //记录数据库压缩备份文件名
        public static void updateBackupInfo(int backupInfoID, string zipName)
        {
            GetData gd = new GetData();
            DataSet ds = new DataSet();
            ds = gd.GetBackupInfoByPkId(backupInfoID);
            DataRow row = ds.Tables["table"].Rows[0];
            row["zipName"] = zipName;
            // Setting state to 1 together with the zip name marks the backup record as having its
            // archive name.
            row["state"] = 1;
            ModifyData md = new ModifyData();
            // BackupInfo takes the id by ref, but any change to it stays in this local copy.
            md.BackupInfo(row, ref backupInfoID);
        }

        /// <summary>
        /// 查询压缩备份名
        /// </summary>
        /// <param name="backupInfoID">压缩备份信息和Id</param>
        /// <returns>压缩备份名</returns>
        public static string getBackupInfoName(int backupInfoID)
        {
            GetData gd = new GetData();
            DataSet ds = new DataSet();
            ds = gd.GetBackupInfoByPkId(backupInfoID);
            DataRow row = ds.Tables["table"].Rows[0];
            // A DBNull zipName converts to an empty string rather than null.
            return row["zipName"].ToString();
        }

        /// <summary>
        /// 获得学校版本号
        /// </summary>
        /// <param name="server">目标机</param>
        /// <param name="userName">数据库用户名</param>
        /// <param name="userPwd">数据库密码</param>
        /// <param name="databaseName">数据库名称</param>
        public static DataSet GetSchoolVersion(string server, string userName, string userPwd, string databaseName)
        {
            GetData gd = new GetData();
            // Passes the connection details straight through; the returned DataSet is whatever
            // GetData builds.
            return gd.GetSchoolVersion(server, userName, userPwd, databaseName);
        }
    }
}
