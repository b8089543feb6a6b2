/*
 * Upgrades a whole site in four stages: copy files into the site and rewrite its web.config,
 * upgrade the database by version, write the site's Asp property, then record the new version
 * number. Each stage sets the label, refreshes the form and advances the progress bar. A failure
 * in the file, database or version stage returns at once with a stage-specific result code and the
 * exception message. A failed Asp property stage is only recorded.
 */
using System;
using GalvaDor.CALDERO.Patch.IBLL;
using GalvaDor.CALDERO.Patch.Common;
using System.Collections.Specialized;
using System.IO;
using System.Windows.Forms;
using System.Data.SqlClient;

namespace GalvaDor.CALDERO.Patch.BLL.OBLL
{
    /// <summary>
    /// 升级站点
    /// </summary>
    public class UpgradeAll : GalvaDor.CALDERO.Patch.IBLL.IOperate
    {

        #region 方法

        /// <summary>
        /// 升级站点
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
            // Starts with default fields. Failing stages overwrite patchResult and resultInfo, and
            // only the end of the method sets success.
            PatchResultInfo patchResultInfo = new PatchResultInfo();

            // Four PerformStep calls fill the bar: one here (1 of 4), then after the file,
            // database and version stages, so 4 of 4 is reached only on a full run.
            progressBarCurrentUpgradeSite.Maximum = 4;
            progressBarCurrentUpgradeSite.Step = 1;
            progressBarCurrentUpgradeSite.Value = 0;
            progressBarCurrentUpgradeSite.PerformStep();


            // The helper gets the staging folder filesData (a sibling of sourcePath), the source
            // path, the working directory and both version numbers. DeleteFiles runs before any
            // copying and again after the file stage succeeds.
            FileUtility fileUtility = new FileUtility(refering.sourcePath + "\\..\\filesData", refering.sourcePath, Directory.GetCurrentDirectory(), refering.version, refering.afterUpgradeVersion);
            fileUtility.IsAsp = refering.allowASPUpgrade;
            fileUtility.DeleteFiles();
            try
            {
                //文件拷贝
                labelUpgradeProgress.Text = "正在拷贝文件...";
                frm.Refresh();

                //提取站点中web.config文件的配置
                NameValueCollection nc = UpgradeTool.getConfigure(refering.destPath);

                // Only the upgradeProxy type marks the site as a proxy; every other type passes
                // false.
                bool isProxy;
                if (refering.upgradeType == UpgradeType.upgradeProxy)
                {
                    isProxy = true;
                }
                else
                {
                    isProxy = false;
                }


                // A full copy sends filesData straight into destPath. Otherwise CopyFiles runs,
                // the help, bin and upgrade backup folders are merged from filesData into
                // sourcePath, and sourcePath is then copied to destPath.
                if (fileUtility.IsCopyFull(refering.upgradeType))
                {
                    string galvadorCalderoString = UpgradeTool.GetGalvadorCalderoString(refering.destPath);
                    string conn = UpgradeTool.getConn(refering.destPath);
                    string galvadorWebString = "";
                    string pageSize = "";
                    try
                    {
                        // Both lookups swallow any exception and leave the empty string.
                        galvadorWebString = UpgradeTool.GetGalvadorWebPathString(refering.destPath);
                    }
                    catch
                    {
                    }
                    try
                    {
                        pageSize = UpgradeTool.GetPageSizeString(refering.destPath);
                    }
                    catch
                    {
                    }
                    UpgradeTool.Xcopy(refering.sourcePath + "\\..\\filesData", refering.destPath);



                }
                else
                {
                    fileUtility.CopyFiles();
                    UpgradeTool.Xcopy(refering.sourcePath + "\\..\\filesData\\help", refering.sourcePath + "\\help");
                    UpgradeTool.Xcopy(refering.sourcePath + "\\..\\filesData\\bin", refering.sourcePath + "\\bin");
                    UpgradeTool.Xcopy(refering.sourcePath + "\\..\\filesData\\bin", refering.sourcePath + "\\bin");
                    UpgradeTool.Xcopy(refering.sourcePath + "\\..\\filesData\\Alsaren\\Backup\\upgrade", refering.sourcePath + "\\Alsaren\\Backup\\upgrade");

                    // This must follow the merges above so the merged folders reach the site.
                    UpgradeTool.Xcopy(refering.sourcePath, refering.destPath);
                }

                //设置升级后web.config
                UpgradeTool.SetWebConfig(refering.destPath, nc, isProxy, fileUtility);

                //设置文件权限
                labelUpgradeProgress.Text = "正在设置权限...";
                // Permissions and the ASP.NET version are applied only after the files are in
                // place and web.config is rewritten.
                UpgradeTool.SetFileAuthority(refering.destPath);

                //设置内核版本号
                UpgradeTool.SetAspNet(refering.destPath, refering.afterUpgradeVersion);

                UpgradeTool.Log("文件升级成功！");
            }
            catch (Exception ex)
            {
                // Returning here skips the second DeleteFiles call and all database work.
                patchResultInfo.patchResult = PatchResult.filesPatchFail;
                patchResultInfo.resultInfo = ex.Message;
                return patchResultInfo;
            }
            fileUtility.DeleteFiles();

            progressBarCurrentUpgradeSite.PerformStep();
            //数据库升级

            try
            {
                labelUpgradeProgress.Text = "正在升级数据库...";
                frm.Refresh();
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
                // A failure here does not end the upgrade. The version step still runs; this stays
                // the returned result unless the version step also fails.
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
                // A version failure replaces an earlier aspPropertyFail and returns before the
                // last step and the log line.
                patchResultInfo.patchResult = PatchResult.versionSetFail;
                patchResultInfo.resultInfo = ex.Message;
                return patchResultInfo;
            }
            progressBarCurrentUpgradeSite.PerformStep();
            // Example: the Asp property stage fails and the version stage succeeds, so the result
            // stays aspPropertyFail with that message. If both succeed, it becomes patchSucess.
            if (patchResultInfo.patchResult != PatchResult.aspPropertyFail)
            {
                patchResultInfo.patchResult = PatchResult.patchSucess;
                patchResultInfo.resultInfo = " 升级成功！";
            }
            // Reached only at the end, so the log holds either the success text or the Asp
            // property error.
            UpgradeTool.Log("升级数据库：" + patchResultInfo.resultInfo);
            return patchResultInfo;
        }



        #endregion
    }
}
