using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using GalvaDor.CALDERO.Patch.Common;
using GalvaDor.CALDERO.Patch.IBLL;

namespace GalvaDor.CALDERO.Patch
{
    /// <summary>
    /// The patch tool's window. On load it finds the install (registry), has Generate build the
    /// plan from patchConfig.xml in the current directory and fill the two grids; the upgrade
    /// button stops the service, runs the plan through Upgrade and starts the service again. Each
    /// step writes its result into its grid row.
    /// </summary>
    public class Patch : Form
    {
        private DataGrid dataGridInitInfo = new DataGrid();
        private DataGrid dataGridUnitGroupUpgrade = new DataGrid();
        private Label labelUnitApp = new Label();
        private Label labelUpgradeSiteName = new Label();
        private Label labelUpgradeProgress = new Label();
        private Label labelProgressBarUpgradeNum = new Label();
        private ProgressBar progressBarCurrentUpgradeSite = new ProgressBar();
        private ProgressBar progressBarUpgradeAllSite = new ProgressBar();
        private Button buttonUpgrade = new Button();
        private Button buttonExit = new Button();

        // The names are the MappingNames of the grid styles Generate builds.
        private DataTable initState = new DataTable("升级信息表");
        private DataTable AspUnitState = new DataTable("子站升级信息表");

        private IList<IUpgrade> upgradeList = new List<IUpgrade>();
        private string installPath;
        private ServerType sType;
        private int upgradeSiteCount;

        public Patch()
        {
            Text = "升级补丁";
            ClientSize = new Size(820, 560);
            StartPosition = FormStartPosition.CenterScreen;

            dataGridInitInfo.CaptionText = "升级信息";
            dataGridInitInfo.ReadOnly = true;
            dataGridInitInfo.SetBounds(10, 10, 800, 170);
            labelUnitApp.Text = "子站升级信息";
            labelUnitApp.SetBounds(10, 188, 300, 18);
            dataGridUnitGroupUpgrade.CaptionText = "子站升级信息";
            dataGridUnitGroupUpgrade.ReadOnly = true;
            dataGridUnitGroupUpgrade.SetBounds(10, 208, 800, 170);
            labelUpgradeSiteName.SetBounds(10, 388, 800, 18);
            labelUpgradeProgress.SetBounds(10, 410, 800, 18);
            progressBarCurrentUpgradeSite.SetBounds(10, 430, 800, 20);
            labelProgressBarUpgradeNum.SetBounds(10, 456, 800, 18);
            progressBarUpgradeAllSite.SetBounds(10, 476, 800, 20);
            buttonUpgrade.Text = "升级";
            buttonUpgrade.SetBounds(620, 515, 90, 28);
            buttonUpgrade.Click += new EventHandler(buttonUpgrade_Click);
            buttonExit.Text = "退出";
            buttonExit.SetBounds(720, 515, 90, 28);
            buttonExit.Click += new EventHandler(buttonExit_Click);

            Controls.AddRange(new Control[] { dataGridInitInfo, labelUnitApp, dataGridUnitGroupUpgrade, labelUpgradeSiteName,
                labelUpgradeProgress, progressBarCurrentUpgradeSite, labelProgressBarUpgradeNum, progressBarUpgradeAllSite,
                buttonUpgrade, buttonExit });
            Load += new EventHandler(Patch_Load);
        }

        private void Patch_Load(object sender, EventArgs e)
        {
            buttonUpgrade.Enabled = false;
            try
            {
                installPath = UpgradeTool.GetDefaultPath(out sType);
                UpgradeTool.Log("安装路径：" + installPath + "  类型：" + sType);
                string serverLog;
                upgradeSiteCount = new Upgrade.Generate(installPath, upgradeList, dataGridInitInfo, dataGridUnitGroupUpgrade,
                    labelUnitApp, sType, initState, AspUnitState).GenerateUpgrade(out serverLog);
                labelProgressBarUpgradeNum.Text = "总计需升级项目数：" + upgradeSiteCount + "个。";
                buttonUpgrade.Enabled = upgradeSiteCount > 0;
            }
            catch (Exception ex)
            {
                UpgradeTool.Log("读取升级信息失败：" + ex.Message);
                labelUpgradeSiteName.Text = "读取升级信息失败：" + ex.Message;
            }
        }

        private void buttonUpgrade_Click(object sender, EventArgs e)
        {
            buttonUpgrade.Enabled = false;
            try
            {
                ServerUtility server = new ServerUtility(labelUpgradeSiteName, installPath, sType);
                if (!server.StopCALDEROServer())
                {
                    return;
                }
                new Upgrade.Upgrade(upgradeList).Execute(progressBarCurrentUpgradeSite, labelUpgradeProgress, this, initState, AspUnitState,
                    dataGridInitInfo, dataGridUnitGroupUpgrade, labelUpgradeSiteName, labelProgressBarUpgradeNum, progressBarUpgradeAllSite, upgradeSiteCount);
                server.StartCALDEROServer();
            }
            catch (Exception ex)
            {
                UpgradeTool.Log("升级中断：" + ex.Message);
                labelUpgradeSiteName.Text = "升级中断：" + ex.Message;
            }
        }

        private void buttonExit_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
