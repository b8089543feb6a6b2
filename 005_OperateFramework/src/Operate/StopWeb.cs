/*
 * Passes the request's webState and school name to StopIIS on the shared OperateChain.iisManager,
 * the same call RunWeb makes, so webState decides the result, not this class. The overall state
 * goes from 1 to 2, or to -1 with the error logged and rethrown.
 */
using System;
using Common;

namespace OperateFramework.Operate
{
    /// <summary>
    /// 类名：StopWeb
    /// 描述：暂停运行网站
    /// </summary>
    public class StopWeb : IOperate.IOperate
    {
        public void Execute(operateRefering operateRefering, OperateBusiness operateDA)
        {
            try
            {
                operateDA.settingOperateState(operateRefering.operateID, 1, "正在执行...");
                operateDA.CreateOperateRefering(operateRefering);
                OperateChain.iisManager.StopIIS(operateRefering.webState, operateRefering.schoolName);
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
