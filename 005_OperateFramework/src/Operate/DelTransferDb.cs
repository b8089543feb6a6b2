/*
 * Deletes a site's source database after a transfer, then refreshes disk space. Execute records
 * the start and runs the external deldb command. It then reports success even if that deletion
 * failed, because the inner catch only logs the error as internal state -1.
 */
using System;
using Common;

namespace OperateFramework.Operate
{
    /// <summary>
    /// 类名：DelTransferDb
    /// 描述：清除网站数据库
    /// </summary>
    public class DelTransferDb : IOperate.IOperate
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
                    // deldb runs from sourcePath with these arguments: database name, server, the
                    // literal ad, admin user and admin password.
                    delDb(sourcePath, operateRefering.dbadminUser, operateRefering.dbadminPWD, operateRefering.dbIP, operateRefering.dbName);                                    
                }
                catch (Exception er)
                {
                    operateDA.settingOperateInternalState(operateRefering.operateID, -1, er.Message);
                }
                operateDA.settingOperateInternalState(operateRefering.operateID, 4, "删除源数据库 " + operateRefering.dbName + " 执行完毕！");
                AccountNodeDiskSpace workAp = new AccountNodeDiskSpace();
                // Disk space is refreshed even when the database deletion failed.
                workAp.Execute(operateRefering, operateDA);
                operateDA.settingOperateState(operateRefering.operateID, 2, "成功完成！");
            }
            catch (Exception e)
            {
                // Only errors from state logging or from creating the operation record reach this
                // handler, because the disk-space step swallows its own errors. They mark the
                // operation -1 and are rethrown.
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
            refering = dbName + " " + dbIP + " ad " + dbadminUser + " " + dbadminPWD;
            OperateTools.operateCmd(delSourcePath, operateOperateCmd, refering);
        }
    }
}
