/*
 * Removes a site's database, web folder and backup folder, then deletes its application record and
 * refreshes disk space. Progress is written to two places: settingOperateState holds the overall
 * state and settingOperateInternalState holds the current step. A failure while deleting the
 * database or folders is logged as step -1, but the run still deletes the record and reports
 * success. Only failures outside that inner block mark the whole operation -1.
 */
using System;
using Common;
namespace OperateFramework.Operate
{
    /// <summary>
    /// 类名：ClearWeb
    /// 描述：清除网站
    /// </summary>
    public class ClearWeb : IOperate.IOperate
    {
        public void Execute(operateRefering operateRefering, OperateBusiness operateDA)
        {
            try
            {
                operateDA.settingOperateState(operateRefering.operateID, 1, "正在执行...");
                operateDA.CreateOperateRefering(operateRefering);
                string sourcePath = operateRefering.sourcePath ;
               
                try
                {
                    operateDA.settingOperateInternalState(operateRefering.operateID, 1, "正在删除数据库..." + operateRefering.dbName);
                    delDb(sourcePath, operateRefering.dbadminUser, operateRefering.dbadminPWD, operateRefering.dbIP, operateRefering.dbName);
                    string DestinationPathTemp = operateRefering.destinationPath.Substring(operateRefering.destinationPath.LastIndexOf("\\") + 1);
                    // The backup folder is named after the last segment of destinationPath, so
                    // D:\sites\abc maps to sourcePath\..\..\AspApp\backupUnit\abc.
                    sourcePath = operateRefering.sourcePath + "\\..\\..\\AspApp\\backupUnit\\" + DestinationPathTemp;
                    // The site folder is deleted before the backup; if that first delete throws,
                    // the backup is left in place.
                    delFolder(operateRefering.operateID, sourcePath, operateRefering.destinationPath, operateDA);
                }
                catch (Exception er)
                {
                    operateDA.settingOperateInternalState(operateRefering.operateID, -1, er.Message);
                }
                operateDA.settingOperateInternalState(operateRefering.operateID, 1, "正在删除ASP数据库相关信息!");
                operateDA.DeleteApplyInfo(operateRefering.applyID);
                operateDA.settingOperateInternalState(operateRefering.operateID, 4, "清除 " + operateRefering.schoolName + " 网站执行完毕！");
                AccountNodeDiskSpace workAp = new AccountNodeDiskSpace();
                workAp.Execute(operateRefering, operateDA);
                operateDA.settingOperateState(operateRefering.operateID, 2, "成功完成！");
            }
            catch (Exception e)
            {
                // Errors from the record deletion, state logging or disk-space step land here;
                // they mark the operation failed and are rethrown to the caller.
                operateDA.settingOperateInternalState(operateRefering.operateID, -1, e.Message);
                operateDA.settingOperateState(operateRefering.operateID, -1, "执行失败！");
                throw;
            }
        }

        private void delDb(string sourcePath, string dbadminUser, string dbadminPWD, string dbIP, string dbName)
        {
            string delSourcePath = sourcePath;
            string operateOperateCmd = sourcePath + "\\deldb";
            string refering;
            // Arguments to deldb in order: database name, server, the literal ad, admin user,
            // admin password, separated by spaces.
            refering = dbName + " " + dbIP + " ad " + dbadminUser + " " + dbadminPWD;
            OperateTools.operateCmd(delSourcePath, operateOperateCmd, refering);
        }

        private void delFolder(int operateID,string sourcePath,string destinationPath, OperateBusiness operateDA)
        {
            operateDA.settingOperateInternalState(operateID, 2, "正在删除网站目录...");
            System.IO.Directory.Delete(destinationPath, true);
            operateDA.settingOperateInternalState(operateID, 3, "正在删除网站备份...");
            System.IO.Directory.Delete(sourcePath, true);

        }

    }
}
