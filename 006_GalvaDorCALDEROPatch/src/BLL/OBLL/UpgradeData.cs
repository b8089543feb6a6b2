/*
 * Upgrades only a site's content, with no file copying: the database is upgraded by version, the
 * site's Asp property is written, then the new version number is recorded. A database or version
 * failure returns at once with its own result code and the exception message. An Asp property
 * failure is kept as the result only if the version stage succeeds.
 */
using System;
using GalvaDor.CALDERO.Patch.IBLL;
using System.Windows.Forms;
using System.Data.SqlClient;
using GalvaDor.CALDERO.Patch.Common;

namespace GalvaDor.CALDERO.Patch.BLL.OBLL
{
    /// <summary>
    /// 站点内容升级
    /// </summary>
    public class UpgradeData : GalvaDor.CALDERO.Patch.IBLL.IOperate
    {

        #region 方法



        /// <summary>
        /// 站点内容升级
        /// </summary>
        /// <param name="refering">升级参数</param>
        /// <param name="progressBarCurrentUpgradeSite">升级进度条</param>
        /// <param name="labelUpgradeProgress">升级进度Label</param>
        /// <returns>升级结果</returns>
        public PatchResultInfo Execute
        (
            UpgradeRefering refering,
            ProgressBar progressBarCurrentUpgradeSite,
            Label labelUpgradeProgress,
            Patch frm
        )
        {
            PatchResultInfo patchResultInfo = new PatchResultInfo();

            // Three PerformStep calls fill the bar: one at start (1 of 3), one after the database
            // (2 of 3), one after the version stage (3 of 3).
            progressBarCurrentUpgradeSite.Maximum = 3;
            progressBarCurrentUpgradeSite.Step = 1;
            progressBarCurrentUpgradeSite.Value = 0;
            progressBarCurrentUpgradeSite.PerformStep();


            //数据库升级

            try
            {
                labelUpgradeProgress.Text = "正在升级数据库...";
                frm.Refresh();
                // Uses the source path, connection and both versions. A failure here skips the Asp
                // property and version stages entirely.
                UpgradeTool.DatabaseUpgradeByVersion(refering.sourcePath, refering.conn, refering.version, refering.afterUpgradeVersion);
            }
            catch (Exception ex)
            {
                patchResultInfo.patchResult = PatchResult.databasePatchFail;
                patchResultInfo.resultInfo = ex.Message;
                return patchResultInfo;
            }
            progressBarCurrentUpgradeSite.PerformStep();
            //写asp属性
            try
            {

                labelUpgradeProgress.Text = "正在设置站点Asp属性...";
                frm.Refresh();

                UpgradeTool.UpdateAspProperty(refering.conn,refering.unitName, refering.serialNo,refering.upgradeType);
            }
            catch (Exception ex)
            {
                // A failure here does not stop the version step; it stays the returned result
                // unless the version step also fails.
                patchResultInfo.patchResult = PatchResult.aspPropertyFail;
                patchResultInfo.resultInfo = ex.Message;
            }
            //设置版本号

            try
            {
                labelUpgradeProgress.Text = "正在设置版本号...";
                frm.Refresh();
                UpgradeTool.SetVersion(refering.conn,refering.afterUpgradeVersion);
            }
            catch (Exception ex)
            {
                // This replaces any earlier aspPropertyFail and returns before the final step.
                patchResultInfo.patchResult = PatchResult.versionSetFail;
                patchResultInfo.resultInfo = ex.Message;
                return patchResultInfo;
            }
            progressBarCurrentUpgradeSite.PerformStep();
            // Example: the Asp property fails and the version succeeds, so the result is
            // aspPropertyFail with that exception's message. If both succeed, it becomes
            // patchSucess.
            if (patchResultInfo.patchResult != PatchResult.aspPropertyFail)
            {
                patchResultInfo.patchResult = PatchResult.patchSucess;
                patchResultInfo.resultInfo = " 升级成功！";
            }
            // No log line is written on this path.
            return patchResultInfo;
        }

        #endregion
    }
}
