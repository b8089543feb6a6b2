/*
 * Records an upgrade without touching files or the database schema: it writes the site's Asp
 * property, then sets the new version number through the connection. A version failure returns
 * versionSetFail at once. An Asp property failure lets the version stage still run and stays the
 * result if that stage succeeds.
 */
using System;
using GalvaDor.CALDERO.Patch.IBLL;
using System.Windows.Forms;
using System.Data.SqlClient;
using GalvaDor.CALDERO.Patch.Common;


namespace GalvaDor.CALDERO.Patch.BLL.OBLL
{
    /// <summary>
    /// 设置版本号
    /// </summary>
    public class UpgradeVersion : GalvaDor.CALDERO.Patch.IBLL.IOperate
    {


        #region 方法



        /// <summary>
        /// 设置版本号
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

            // Two steps fill the bar: one at start (1 of 2) and one after the version stage (2 of
            // 2). A version failure leaves it at 1.
            progressBarCurrentUpgradeSite.Maximum = 2;
            progressBarCurrentUpgradeSite.Step = 1;
            progressBarCurrentUpgradeSite.Value = 0;
            progressBarCurrentUpgradeSite.PerformStep();

            //写asp属性
            try
            {

                labelUpgradeProgress.Text = "正在设置站点Asp属性...";
                frm.Refresh();

                // Uses the unit name, serial number and upgrade type from the parameters together
                // with the connection.
                UpgradeTool.UpdateAspProperty(refering.conn,refering.unitName, refering.serialNo, refering.upgradeType);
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
                patchResultInfo.patchResult = PatchResult.versionSetFail;
                patchResultInfo.resultInfo = ex.Message;
                return patchResultInfo;
            }
            progressBarCurrentUpgradeSite.PerformStep();
            // Example: both stages succeed, so the result is patchSucess with the success text. If
            // only the Asp property failed, its code and message are returned unchanged.
            if (patchResultInfo.patchResult != PatchResult.aspPropertyFail)
            {
                patchResultInfo.patchResult = PatchResult.patchSucess;
                patchResultInfo.resultInfo = " 升级成功！";
            }
            return patchResultInfo;
        }
        #endregion
    }
}
