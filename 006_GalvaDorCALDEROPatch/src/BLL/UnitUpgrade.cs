/*
 * Runs a sub-site patch through the injected operate object, using AspUnitState and
 * dataGridUnitGroupUpgrade rather than initState. Row refer.upgradeOrder of that table also
 * supplies the unit name shown in the label and the log.
 */
using GalvaDor.CALDERO.Patch.Common;
using GalvaDor.CALDERO.Patch.IBLL;
using System.Windows.Forms;
using System.Data;

namespace GalvaDor.CALDERO.Patch.BLL
{
	public class UnitUpgrade:IUpgrade
    {
		public UnitUpgrade(UpgradeRefering refer,GalvaDor.CALDERO.Patch.IBLL.IOperate operate):base(refer,operate)
        {
			
		}
	  
        public override PatchResultInfo Excute(ProgressBar progressBarCurrentUpgradeSite, Label labelUpgradeProgress, Patch frm, DataTable initState, DataTable AspUnitState, DataGrid dataGridInitInfo, DataGrid dataGridUnitGroupUpgrade, Label labelUpgradeSiteName)
        {
            dataGridUnitGroupUpgrade.Select(refer.upgradeOrder);
            // refer.upgradeOrder indexes AspUnitState directly, so it must be a valid row index
            // there as well as in the grid.
            labelUpgradeSiteName.Text = "正在升级子站“" + AspUnitState.Rows[refer.upgradeOrder]["单位名称"].ToString() + "”";
            frm.Refresh();

            PatchResultInfo resultInfo = operate.Execute(refer, progressBarCurrentUpgradeSite, labelUpgradeProgress, frm); 

            UpgradeTool.SetUpgradeConfig(refer.destPath, resultInfo.patchResult, resultInfo.resultInfo, refer.supportUpgradeVersion, refer.afterUpgradeVersion);
            labelUpgradeProgress.Text = "升级完毕！";
            progressBarCurrentUpgradeSite.Value = progressBarCurrentUpgradeSite.Maximum;

            AspUnitState.Rows[refer.upgradeOrder]["升级结果说明"] = UpgradeTool.ConvertPatchResult(resultInfo.patchResult);
            // Only success sets the flag column to true; otherwise it keeps its previous value,
            // which the log below reports.
            if (resultInfo.patchResult == PatchResult.patchSucess)
            {
                AspUnitState.Rows[refer.upgradeOrder]["升级结果"] = true;
            }
            dataGridUnitGroupUpgrade.UnSelect(refer.upgradeOrder);
            dataGridUnitGroupUpgrade.DataSource = AspUnitState;
            dataGridUnitGroupUpgrade.TableStyles[0].GridColumnStyles[7].Width = 80;
            dataGridUnitGroupUpgrade.TableStyles[0].GridColumnStyles[8].Width = 110;
            // The grid is refreshed before logging, so the recorded result is on screen even if
            // logging fails.
            frm.Refresh();

            UpgradeTool.Log("升级子站：" + AspUnitState.Rows[refer.upgradeOrder]["单位名称"].ToString() + "   升级结果：" + AspUnitState.Rows[refer.upgradeOrder]["升级结果"]);
            return resultInfo;
       
		}

        
    }
}
