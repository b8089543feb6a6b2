/*
 * Removes a site's IIS entry through the shared OperateChain.iisManager and leaves its files and
 * database in place. The overall state goes from 1 to 2 on success; any error, including one from
 * logging, sets internal and overall state to -1 and is rethrown.
 */
using System;
using Common;

namespace OperateFramework.Operate
{
    /// <summary>
    /// 类名：DelWeb
    /// 描述：删除站点
    /// </summary>
    public class DelWeb : IOperate.IOperate
    {
        public void Execute(operateRefering operateRefering, OperateBusiness operateDA)
        {
            try
            {
                operateDA.settingOperateState(operateRefering.operateID, 1, "正在执行...");
                operateDA.CreateOperateRefering(operateRefering);
                OperateChain.iisManager.DelIIS(operateRefering.schoolName);
                operateDA.settingOperateState(operateRefering.operateID, 2, "成功完成！");
            }
            catch (Exception e)
            {
                operateDA.settingOperateInternalState(operateRefering.operateID, -1, e.Message);
                operateDA.settingOperateState(operateRefering.operateID, -1, "执行失败！");
                throw;
            }
        }
    }
}
