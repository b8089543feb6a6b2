/*
 * Maps each operation code to the single IOperate instance that carries it out, and holds the IIS
 * manager for this machine. Both are static and built once per process: the map in the static
 * constructor, and the manager from the detected Windows version. Callers look up an operation
 * with GetOperate.
 */
using System.Collections.Generic;
using Common;
using OperateFramework.IOperate;
using OperateFramework.Operate;

namespace OperateFramework
{
    /// <summary>
    /// 操作链：本机的 IIS 管理对象，以及操作代码（operateRefering.Operate）到执行该操作的 IOperate 的对应。
    /// </summary>
    public class OperateChain
    {
        /// <summary>
        /// The IIS manager is chosen once from the Windows version and shared by every operation.
        /// </summary>
        public static IIISManage iisManager = IIISManage.Initialize(IIISManage.WindowsVersion());

        private static Dictionary<operateRefering.Operate, IOperate.IOperate> operates = new Dictionary<operateRefering.Operate, IOperate.IOperate>();

        /// <summary>
        /// Each code is registered once; Dictionary.Add would throw if a code were registered
        /// twice, and the type would then fail to initialize.
        /// </summary>
        static OperateChain()
        {
            operates.Add(operateRefering.Operate.createWeb, new CreateWeb());
            operates.Add(operateRefering.Operate.runWeb, new RunWeb());
            operates.Add(operateRefering.Operate.stopWeb, new StopWeb());
            operates.Add(operateRefering.Operate.delWeb, new DelWeb());
            operates.Add(operateRefering.Operate.restoreWeb, new RestoreWeb());
            operates.Add(operateRefering.Operate.clearWeb, new ClearWeb());
            operates.Add(operateRefering.Operate.editWeb, new EditWeb());
            operates.Add(operateRefering.Operate.reCreateWeb, new ReCreateWeb());
            operates.Add(operateRefering.Operate.webConfig, new WebConfig());
            operates.Add(operateRefering.Operate.accountNodeDiskSpace, new AccountNodeDiskSpace());
            operates.Add(operateRefering.Operate.delBackup, new DelBackup());
            operates.Add(operateRefering.Operate.delTransferWeb, new DelTransferWeb());
            operates.Add(operateRefering.Operate.delTransferDb, new DelTransferDb());
        }

        /// <summary>
        /// 取得执行该操作的对象；没有实现的操作（accountDiskSpace、backupWeb、revertWeb）返回 null。
        /// </summary>
        public static IOperate.IOperate GetOperate(operateRefering.Operate operate)
        {
            IOperate.IOperate retVal;
            // TryGetValue leaves retVal null for a code with no entry, so callers must check for
            // null.
            operates.TryGetValue(operate, out retVal);
            return retVal;
        }
    }
}
