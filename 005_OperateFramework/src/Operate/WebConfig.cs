/*
 * Rewrites the database connection string in an existing site's webAPP\web.config by running the
 * external webConfigSetup tool from sourcePath. Unlike the matching helper in CreateWeb, this one
 * writes user and password as given, without des.Encrypto. The overall state goes from 1 to 2, or
 * both states become -1 and the exception is rethrown.
 */
using System;
using Common;

namespace OperateFramework.Operate
{
    /// <summary>
    /// 类名：WebConfig
    /// 描述：更新连接数据库
    /// </summary>
    public class WebConfig : IOperate.IOperate
    {
        public void Execute(operateRefering operateRefering, OperateBusiness operateDA)
        {
            try
            {
                //记录操作
                operateDA.settingOperateState(operateRefering.operateID, 1, "正在执行...");
                operateDA.CreateOperateRefering(operateRefering);
                //配置文件
                setWebconfig(operateRefering.sourcePath, operateRefering.destinationPath + "\\webAPP", operateRefering.dbUser, operateRefering.dbPwd, operateRefering.dbIP, operateRefering.dbName);
                operateDA.settingOperateState(operateRefering.operateID, 2, "成功完成！");
            }
            catch (Exception e)
            {
                operateDA.settingOperateInternalState(operateRefering.operateID, -1, e.Message);
                operateDA.settingOperateState(operateRefering.operateID, -1, "执行失败！");
                throw;
            }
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
            connectionString = "server=" + dbIP + ";uid=" + dbUser + ";pwd=" + dbPwd + ";database=" + dbName + "";
            destinationPath = destinationPath + "\\web.config";
            // Arguments: the quoted config path, the key connectionString, then the connection
            // string itself without quotes.
            OperateTools.operateCmd(sourcePath, "webConfigSetup", "\"" + destinationPath + "\" connectionString " + connectionString);
        }
    }
}
