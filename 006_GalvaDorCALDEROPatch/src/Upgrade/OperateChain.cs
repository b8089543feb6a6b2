/*
 * Maps each upgrade state to the operation object that carries it out, in one shared table.
 * CreateOperateChain lazily builds a single shared instance, and GetOperate looks up the operation
 * for a given state. The table is filled once, in the constructor, so every lookup sees the same
 * operation objects.
 */
using System.Collections.Generic;
using GalvaDor.CALDERO.Patch.Common;
using GalvaDor.CALDERO.Patch.IBLL;

namespace GalvaDor.CALDERO.Patch.Upgrade
{
    public class OperateChain
    {
        //用于存储更新操作的链表
        private Dictionary<UpgradeState, IOperate> operateCmdChain;

        //定义静态变量
        private static OperateChain operateChain;
        //定义静态变量，作为锁定对象
         private static object padlock = new object();
        public OperateChain()
        {
            operateCmdChain = new Dictionary<UpgradeState, IOperate>();

            Init();
        }
        
        /// <summary>
        /// 创建更新操作链表。
        /// </summary>
        /// <returns></returns>
        public static OperateChain CreateOperateChain()
        {
            // Double-checked locking: the outer test skips the lock once built, and the inner test
            // stops two threads that both passed the outer test from building twice.
            if (operateChain == null)
            {
                lock (padlock)
                {
                    if (operateChain == null)
                    {
                        operateChain = new OperateChain();
                    }
                }
            }

            return operateChain;
        }
        /// <summary>
        /// 根据更新状态获取具体的更新操作实现。
        /// </summary>
        /// <param name="upgradeState">更新状态</param>
        /// <returns></returns>
        public IOperate GetOperate(UpgradeState upgradeState)
        {
            IOperate cmd;
            // A state with no registered operation, such as patchLow or equalVersion, makes the
            // indexer throw; the catch turns that into a null result, so callers must check for
            // null.
            try
            {
                cmd = operateCmdChain[upgradeState];
            }
            catch
            {
                cmd = null;
            }

            return cmd;
        }
        /// <summary>
        /// 初始化链表。
        /// </summary>
        private void Init()
        {
            // Only allPatch, databasePatch, filesPatch and versionSet are registered; Add would
            // throw if the same state were added twice.
            operateCmdChain.Add(UpgradeState.allPatch,new BLL.OBLL.UpgradeAll());
            operateCmdChain.Add(UpgradeState.databasePatch, new BLL.OBLL.UpgradeData());
            operateCmdChain.Add(UpgradeState.filesPatch, new BLL.OBLL.UpgradeAll());
            operateCmdChain.Add(UpgradeState.versionSet, new BLL.OBLL.UpgradeVersion());
        }
    }
}
