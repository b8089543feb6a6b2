/*
 * Runs the main-site patch through the injected operate object, highlights and then releases its
 * row in dataGridInitInfo, writes the upgrade config, records the outcome in initState, and stores
 * registry settings derived from refer.
 */
using GalvaDor.CALDERO.Patch.Common;
using GalvaDor.CALDERO.Patch.IBLL;
using System.Windows.Forms;
using System.Data;

namespace GalvaDor.CALDERO.Patch.BLL
{
    public class MasterUpgrade :IUpgrade
    {
        public MasterUpgrade(UpgradeRefering refer,GalvaDor.CALDERO.Patch.IBLL.IOperate operate):base(refer,operate)
        {
            
        }

        public override PatchResultInfo Excute(ProgressBar progressBarCurrentUpgradeSite, Label labelUpgradeProgress, Patch frm, DataTable initState, DataTable AspUnitState, DataGrid dataGridInitInfo, DataGrid dataGridUnitGroupUpgrade, Label labelUpgradeSiteName)
        {
            
            dataGridInitInfo.Select(refer.upgradeOrder);
            // These colours are set on the grid, not the row, so they stay in effect for later
            // selections on it.
            dataGridInitInfo.SelectionBackColor = System.Drawing.Color.Red;
            dataGridInitInfo.SelectionForeColor = System.Drawing.Color.Black;

            labelUpgradeSiteName.Text = "正在升级主站";
            frm.Refresh();

            PatchResultInfo resultInfo = operate.Execute(refer, progressBarCurrentUpgradeSite, labelUpgradeProgress, frm); 

            UpgradeTool.SetUpgradeConfig(refer.destPath, resultInfo.patchResult, resultInfo.resultInfo, refer.supportUpgradeVersion, refer.afterUpgradeVersion);

            labelUpgradeProgress.Text = "升级完毕！";
            progressBarCurrentUpgradeSite.Value = progressBarCurrentUpgradeSite.Maximum;

            initState.Rows[refer.upgradeOrder]["升级结果说明"] = UpgradeTool.ConvertPatchResult(resultInfo.patchResult);
         
            // Only success sets the flag column to true; any other result leaves its earlier
            // value, which the log line then reads.
            if (resultInfo.patchResult == PatchResult.patchSucess)
            {
                initState.Rows[refer.upgradeOrder]["升级结果"] = true;
            }

            // Registry server type is 0 for ServerType.masterSite and 1 for any other value.
            int serverType = refer.serverType == ServerType.masterSite ? 0 : 1;

            // Runs whether or not the patch succeeded; allowASPUpgrade is passed as the string 1
            // or 0.
            UpgradeTool.SetRegistry(refer.allowASPUpgrade ? "1" : "0", refer.destPath, refer.afterUpgradeVersion,serverType);

            dataGridInitInfo.UnSelect(refer.upgradeOrder);
            dataGridInitInfo.DataSource = initState;
            // Widths are set again after DataSource is reassigned, which needs the first table
            // style to hold at least nine column styles.
            dataGridInitInfo.TableStyles[0].GridColumnStyles[7].Width = 80;
            dataGridInitInfo.TableStyles[0].GridColumnStyles[8].Width = 110;

            UpgradeTool.Log("升级主站：" + "升级结果说明：" + initState.Rows[refer.upgradeOrder]["升级结果说明"] + "  升级结果：" + initState.Rows[refer.upgradeOrder]["升级结果"]);
            frm.Refresh();

            return resultInfo;
        }
    }
}
