using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using GalvaDor.CALDERO.Patch.BLL;
using GalvaDor.CALDERO.Patch.Common;
using GalvaDor.CALDERO.Patch.IBLL;
using Xunit;

namespace Tests
{
    // The patch tool's steps report on WinForms controls, which Mono only creates on an X display:
    // Xvfb is started for these tests unless a display is set.
    public class PatchDisplay : IDisposable
    {
        readonly Process xvfb;

        public PatchDisplay()
        {
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY"))) return;
            int n = 90;
            while (File.Exists("/tmp/.X" + n + "-lock")) n++;
            xvfb = Process.Start(new ProcessStartInfo("Xvfb", ":" + n + " -screen 0 1024x768x24 -nolisten tcp") { UseShellExecute = false });
            for (int i = 0; i < 100 && !File.Exists("/tmp/.X11-unix/X" + n); i++) System.Threading.Thread.Sleep(100);
            Environment.SetEnvironmentVariable("DISPLAY", ":" + n);
        }

        public void Dispose()
        {
            if (xvfb != null && !xvfb.HasExited) { xvfb.Kill(); xvfb.WaitForExit(); }
        }
    }

    // The tool reads patchConfig.xml/Version.xml from the current directory: these tests change it, so they run alone.
    [CollectionDefinition("Patch", DisableParallelization = true)]
    public class PatchCollection : ICollectionFixture<PatchDisplay> { }

    // 006 patch tool: the planner (Generate) over a patch folder and an install the test writes, and one step run.
    [Collection("Patch")]
    public class PatchTests : IDisposable
    {
        readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        readonly string cwd = Directory.GetCurrentDirectory();
        readonly string patch, install;
        readonly DataGrid gridInit = new DataGrid(), gridUnit = new DataGrid();
        readonly DataTable initState = new DataTable("升级信息表"), unitState = new DataTable("子站升级信息表");
        readonly List<IUpgrade> plan = new List<IUpgrade>();

        public PatchTests()
        {
            patch = Path.Combine(root, "patch");
            install = Path.Combine(root, "inst");
            Directory.CreateDirectory(patch);
            Directory.CreateDirectory(Path.Combine(install, "AspApp", "Tools"));
            string row = "<版本><编号>{0}</编号><文件列表>{1}</文件列表><升级版本号>{1}</升级版本号><运行环境>v4.0.30319</运行环境></版本>";
            File.WriteAllText(Path.Combine(patch, "Version.xml"), "<版本列表>" + string.Format(row, 1, "v7.0.0.16818") + string.Format(row, 2, "v7.1.0.17001") + "</版本列表>");
            Directory.SetCurrentDirectory(patch);
            // As on the tool's window, which gives its grids their binding context.
            gridInit.BindingContext = new BindingContext();
            gridUnit.BindingContext = gridInit.BindingContext;
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(cwd);
            Directory.Delete(root, true);
        }

        void PatchConfig(int enterprise, int unit, int asp)
        {
            string row = "<升级配置文件><应用类别>{0}</应用类别><是否升级>{1}</是否升级><升级前版本号>v7.0.0.16818</升级前版本号><升级后版本号>v7.1.0.17001</升级后版本号></升级配置文件>";
            File.WriteAllText(Path.Combine(patch, "patchConfig.xml"), "<升级配置>" + string.Format(row, "enterprise", enterprise)
                + string.Format(row, "unit", unit) + string.Format(row, "asp", asp) + "</升级配置>");
        }

        int Plan(ServerType type)
        {
            string serverLog;
            return new GalvaDor.CALDERO.Patch.Upgrade.Generate(install, plan, gridInit, gridUnit, new Label(), type, initState, unitState).GenerateUpgrade(out serverLog);
        }

        string ToolsConfig { get { return Path.Combine(install, "AspApp", "Tools", "Config.dll"); } }

        [Fact]
        public void ClientPlanHasNoMainSiteAndUpgradesTheServiceTools()
        {
            PatchConfig(1, 0, 1);
            File.WriteAllText(ToolsConfig, "[Server]\nConnectionString=\n[InstallProperty]\nversion=v7.0.0.16818\n");

            Assert.Equal(1, Plan(ServerType.calderoClient));

            Assert.Equal(2, plan.Count);
            Assert.IsType<WebDataUpgrade>(plan[0]);
            Assert.False(plan[0].Refer.allowUpgrade);
            Assert.IsType<ServerUpgrade>(plan[1]);
            Assert.True(plan[1].Refer.allowUpgrade);
            Assert.Equal(UpgradeState.filesPatch, plan[1].Refer.upgradeState);
            Assert.Equal(patch + "\\ToolsNode", plan[1].Refer.sourcePath);
            Assert.Equal(new[] { "WebData数据", "服务数据" }, new[] { initState.Rows[0]["应用名称"], initState.Rows[1]["应用名称"] });
            Assert.False(gridUnit.Visible);
        }

        [Fact]
        public void ServerPlanStopsAtTheLicenceLibrary()
        {
            PatchConfig(1, 1, 1);
            File.WriteAllText(Path.Combine(install, "web.config"),
                "<configuration><appSettings><add key=\"zdsoftsbw\" value=\"companyname=A;serialno=S1;username=B\" /></appSettings></configuration>");

            Assert.Throws<DllNotFoundException>(() => Plan(ServerType.calderoServer));
            Assert.Empty(plan);
            Assert.Equal(0, initState.Rows.Count);
        }

        [Fact]
        public void ServiceToolsStepWritesTheNewVersionIntoTheToolsConfig()
        {
            PatchConfig(0, 0, 1);
            File.WriteAllText(ToolsConfig, "[Server]\nConnectionString=\n[InstallProperty]\nversion=v7.0.0.16818\n");
            Plan(ServerType.calderoClient);

            PatchResultInfo result = plan[1].Excute(new ProgressBar(), new Label(), new GalvaDor.CALDERO.Patch.Patch(), initState, unitState, gridInit, gridUnit, new Label());

            Assert.Equal(PatchResult.patchSucess, result.patchResult);
            Assert.Equal("升级成功！", initState.Rows[1]["升级结果说明"]);
            Assert.Contains("version=v7.1.0.17001", File.ReadAllText(ToolsConfig));
        }

        [Fact]
        public void VersionSetStepStoresTheTargetVersionInTheAdminDatabase()
        {
            // The ASP admin module's database keeps its version in table version (no unitInfo): the central database
            // on the SQL Server stand-in that .ci/services starts.
            string central = Environment.GetEnvironmentVariable("CALDERO_CENTRAL") ?? "server=127.0.0.1,14330;uid=sa;pwd=x;database=central";
            new GalvaDor.CALDERO.Patch.GetData(central).InsertAspVersion("v7.0.0.16818");
            var refer = new UpgradeRefering { upgradeType = UpgradeType.aspUpgrade, conn = central, afterUpgradeVersion = "v7.1.0.17001" };

            PatchResultInfo result = GalvaDor.CALDERO.Patch.Upgrade.OperateChain.CreateOperateChain().GetOperate(UpgradeState.versionSet)
                .Execute(refer, new ProgressBar(), new Label(), new GalvaDor.CALDERO.Patch.Patch());

            Assert.Equal(PatchResult.patchSucess, result.patchResult);
            Assert.Equal("v7.1.0.17001", new GalvaDor.CALDERO.Patch.GetData(central).GetAspVersion());
        }
    }
}
