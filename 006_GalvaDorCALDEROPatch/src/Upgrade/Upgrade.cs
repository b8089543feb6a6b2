/*
 * Runs each upgrade component whose settings allow upgrading, one after another, on the UI thread.
 * An overall progress bar moves two steps per upgraded component: one before the component runs
 * and one after. The label shows how many items are done and how many are left.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using GalvaDor.CALDERO.Patch.IBLL;
using GalvaDor.CALDERO.Patch.Common;
namespace GalvaDor.CALDERO.Patch.Upgrade
{
    public class Upgrade
    {
        IList<IUpgrade> upgradeList;
        public Upgrade(IList<IUpgrade> upgradeList)
        {
            this.upgradeList = upgradeList;
        }
        public void Execute(ProgressBar progressBarCurrentUpgradeSite, Label labelUpgradeProgress, Patch frm, DataTable initState, DataTable AspUnitState, DataGrid dataGridInitInfo, DataGrid dataGridUnitGroupUpgrade, Label labelUpgradeSiteName, Label labelProgressBarUpgradeNum, ProgressBar progressBarUpgradeAllSite,int UpgradeSiteCount)
        {

            PatchResultInfo result = new PatchResultInfo();
            
            progressBarUpgradeAllSite.Value = 0;
            // The maximum allows two steps per item, so Value / 2 gives the number of items
            // already finished.
            progressBarUpgradeAllSite.Maximum = UpgradeSiteCount * 2;
            progressBarUpgradeAllSite.Minimum = 0;
            progressBarUpgradeAllSite.Step = 1;


            foreach (IUpgrade componet in upgradeList)
            {
                //如果当前模块的配置允许被升级，则升级当前模块
                if (componet.Refer.allowUpgrade)
                {
                    // With UpgradeSiteCount 3 and Value 2, the label shows item 2 of 3 with 1 item
                    // left.
                    labelProgressBarUpgradeNum.Text = "总计需升级项目数：" + UpgradeSiteCount.ToString() + "个，当前正在升级第" + Convert.ToString(progressBarUpgradeAllSite.Value / 2 + 1) + "项，还剩" + Convert.ToString(UpgradeSiteCount - progressBarUpgradeAllSite.Value / 2 -1) + "个项需升级。";
                    progressBarUpgradeAllSite.PerformStep();
                    result = componet.Excute(progressBarCurrentUpgradeSite, labelUpgradeProgress, frm, initState,AspUnitState, dataGridInitInfo, dataGridUnitGroupUpgrade, labelUpgradeSiteName);
                    progressBarUpgradeAllSite.PerformStep(); 
                }
            }
            
            // Components that are skipped add no steps, so the bars are set to full here.
            progressBarUpgradeAllSite.Value = progressBarUpgradeAllSite.Maximum;
            progressBarCurrentUpgradeSite.Value = progressBarCurrentUpgradeSite.Maximum;
            labelProgressBarUpgradeNum.Text = "总计需升级项目数：" + UpgradeSiteCount.ToString() +"个，全部升级完毕。";

        }
        
    }
}
