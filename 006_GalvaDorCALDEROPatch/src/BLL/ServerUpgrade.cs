/*
 * Upgrades a server install by copying files from the source path to the destination, then
 * updating its configuration and recording the outcome. Excute highlights this step's grid row,
 * copies the files, and calls SetConfig. It then marks the row in initState as successful, rebinds
 * the grid and logs the result. SetConfig copies Config.ini to Config.dll and deletes the
 * original. It then fills any empty keys in Config.dll and writes the new version there.
 */
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Data;
using GalvaDor.CALDERO.Patch.IBLL;
using GalvaDor.CALDERO.Patch.Common;


namespace GalvaDor.CALDERO.Patch.BLL
{
    public class ServerUpgrade : IUpgrade
    {

        public ServerUpgrade(UpgradeRefering refer)
            : base(refer, null)
        { }

        public override PatchResultInfo Excute(System.Windows.Forms.ProgressBar progressBarCurrentUpgradeSite, Label labelUpgradeProgress, Patch frm,
          DataTable initState, DataTable AspUnitState, DataGrid dataGridInitInfo, DataGrid dataGridUnitGroupUpgrade, Label labelUpgradeSiteName)
        {
            PatchResultInfo resultInfo = new PatchResultInfo();

            // Highlights the row for this step so the user sees which upgrade is running; it is
            // unselected once the result is written.
            dataGridInitInfo.Select(refer.upgradeOrder);
            labelUpgradeSiteName.Text = "正在升级服务";
            labelUpgradeProgress.Text = "";
            // Repaints the form before the file copy, which can take a while.
            frm.Refresh();

            UpgradeTool.Xcopy(refer.sourcePath, refer.destPath);//复制文件

            //修改ini文件版本号
            SetConfig(refer.version, refer.afterUpgradeVersion, refer.destPath);
            initState.Rows[refer.upgradeOrder]["升级结果"] = true;
            initState.Rows[refer.upgradeOrder]["升级结果说明"] = "升级成功！";
            dataGridInitInfo.UnSelect(refer.upgradeOrder);
            dataGridInitInfo.DataSource = initState;
            // Sets the widths of columns 7 and 8 again after the grid is rebound to initState.
            dataGridInitInfo.TableStyles[0].GridColumnStyles[7].Width = 80;
            dataGridInitInfo.TableStyles[0].GridColumnStyles[8].Width = 110;
            UpgradeTool.Log("升级服务：升级结果说明：" + initState.Rows[refer.upgradeOrder]["升级结果说明"] + "  升级结果：" + initState.Rows[refer.upgradeOrder]["升级结果"]);
            frm.Refresh();

            return resultInfo;
        }
        ///   <summary> 
        ///  设定当前配置文件中指定Key的值         
        ///  </summary>  
        private void SetConfig(string oldVersion, string newVersion, string destPath)
        {
            //备份原有配置文件
            string configfile = Path.GetFullPath(destPath + "\\Config.ini");
            string backupConfigfile = Path.GetFullPath(destPath + "\\Config.dll");

            // The copy and delete run only if Config.ini exists, and any exception they raise is
            // ignored. Later reads and writes target Config.dll either way.
            if (File.Exists(configfile))
            {
                try
                {
                    File.Copy(configfile, backupConfigfile);
                    File.Delete(configfile);
                }
                catch { }
            }


            // The first address of the local host becomes the default server Ip.
            string ip = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName()).AddressList[0].ToString();
            StringBuilder strValue = new StringBuilder(255);
            // Only a caldero server gets default Ip and Port values, so an empty Port becomes
            // 6001.
            if (refer.serverType == ServerType.calderoServer)
            {
                UpgradeTool.ReadInfo("Server", "Ip", "", strValue, 255, backupConfigfile);
                if (strValue.ToString() == string.Empty)
                    UpgradeTool.WriteInfo("Server", "Ip", ip, backupConfigfile);
                UpgradeTool.ReadInfo("Server", "Port", "", strValue, 255, backupConfigfile);
                if (strValue.ToString() == string.Empty)
                    UpgradeTool.WriteInfo("Server", "port", "6001", backupConfigfile);
            }
            UpgradeTool.ReadInfo("InstallProperty", "SignId", "", strValue, 255, backupConfigfile);
            if (strValue.ToString() == string.Empty)
                UpgradeTool.WriteInfo("InstallProperty", "SignId", System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName()).HostName, backupConfigfile);
            // The version key is written every time, unlike the keys above, which are written only
            // when empty.
            UpgradeTool.WriteInfo("InstallProperty", "version", newVersion, backupConfigfile);
        }

    }
}
