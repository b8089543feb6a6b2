/*
 * Rebuilds a site's IIS entry without touching its files or database. It deletes the entry, sets
 * it up again pointing at destinationPath\webAPP, and applies ASP.NET v2.0.50727 once more. Any
 * failure sets both states to -1 and rethrows, and the later steps do not run, so a failed SetIIS
 * leaves the site with no IIS entry.
 */
using System;
using Common;

namespace OperateFramework.Operate
{
    /// <summary>
    /// 类名：ReCreateWeb
    /// 描述：重建网站
    /// </summary>
    public class ReCreateWeb : IOperate.IOperate
    {
        public void Execute(operateRefering operateRefering, OperateBusiness operateDA)
        {
            try
            {
                operateDA.settingOperateState(operateRefering.operateID, 1, "正在执行...");
                operateDA.CreateOperateRefering(operateRefering);                
                OperateChain.iisManager.DelIIS(operateRefering.schoolName);                
                OperateChain.iisManager.SetIIS(operateRefering.destinationPath + "\\webAPP", operateRefering.schoolName, operateRefering.domainName, operateRefering.port, operateRefering.ip);
                OperateChain.iisManager.SetAspNet(operateRefering.sourcePath, "v2.0.50727", operateRefering.schoolName, operateRefering.domainName, operateRefering.port);
                operateDA.settingOperateState(operateRefering.operateID, 2, "成功完成！");
            }
            catch (Exception e)
            {
                operateDA.settingOperateInternalState(operateRefering.operateID, -1,e.Message);
                operateDA.settingOperateState(operateRefering.operateID, -1, "执行失败！");
                throw;
            }
        }
    }
}
