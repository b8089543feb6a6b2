/*
 * Upgrades WebData by file copy alone: no operate object is passed to the base, the Backup folder
 * under destPath is emptied, sourcePath is copied over destPath with UpgradeTool.Xcopy, and the
 * initState row is marked successful.
 */
using System.Windows.Forms;
using System.IO;

using System.Data;
using System.DirectoryServices;

using GalvaDor.CALDERO.Patch.Common;
using GalvaDor.CALDERO.Patch.IBLL;

namespace GalvaDor.CALDERO.Patch.BLL
{
    public class WebDataUpgrade:IUpgrade
    {
        public WebDataUpgrade(UpgradeRefering refer):base(refer,null)
        {
            
        }

        public override PatchResultInfo Excute(ProgressBar progressBarCurrentUpgradeSite, Label labelUpgradeProgress, Patch frm, DataTable initState, DataTable AspUnitState, DataGrid dataGridInitInfo, DataGrid dataGridUnitGroupUpgrade, Label labelUpgradeSiteName)
        {
            PatchResultInfo resultInfo = new PatchResultInfo(); 
            
            dataGridInitInfo.Select(refer.upgradeOrder);
            labelUpgradeSiteName.Text = "正在升级ASP应用WebData";
            labelUpgradeProgress.Text = "";
            frm.Refresh();


            // Only files directly inside Backup are deleted, not subfolders; a missing Backup
            // folder makes Directory.GetFiles throw before any copy.
            string[] tmp = Directory.GetFiles(refer.destPath + @"\WebApp\WebApp\Backup");

            foreach (var item in tmp)
            {
                File.Delete(item);
            }

            UpgradeTool.Xcopy(refer.sourcePath, refer.destPath);

            // Success is recorded unconditionally, and the returned PatchResultInfo is a new
            // instance whose fields are not set here.
            initState.Rows[refer.upgradeOrder]["升级结果"] = true;
            initState.Rows[refer.upgradeOrder]["升级结果说明"] = "升级成功！";

            dataGridInitInfo.UnSelect(refer.upgradeOrder);
            dataGridInitInfo.DataSource = initState;

            dataGridInitInfo.TableStyles[0].GridColumnStyles[7].Width = 80;
            dataGridInitInfo.TableStyles[0].GridColumnStyles[8].Width = 110;

            frm.Refresh();

            UpgradeTool.Log("升级ASP应用WebData：" + initState.Rows[refer.upgradeOrder]["升级结果"]);

            return resultInfo;
        }
    }
}
