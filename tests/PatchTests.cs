/*
 * Runs the patch tool's planner (Generate) and executor (Upgrade) against a throwaway patch folder
 * and install built under the temp folder. Each test writes patchConfig.xml and the tools config
 * to shape the plan. It then calls Plan, which fills the shared plan list and the two state
 * tables, and, for most, Run, before checking the files, state rows and databases. The constructor
 * makes a fresh tree and makes the patch folder current; Dispose restores the directory and
 * deletes the tree. PatchDisplay, shared by the collection, prepares PATH and an X display once,
 * before any test runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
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
    // Xvfb is started for these tests unless a display is set. The Windows programs the steps start by name
    // (xcopy, cacls, webconfigsetup) are the stand-ins in stubs/WindowsTools, put on PATH here.
    public class PatchDisplay : IDisposable
    {
        /// <summary>
        /// Null when DISPLAY was already set, so Dispose only stops a server this fixture started.
        /// </summary>
        readonly Process xvfb;

        public PatchDisplay()
        {
            // Three levels up from the test output folder; prepended once, so a second fixture in
            // the same process leaves PATH unchanged.
            string tools = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../stubs/WindowsTools"));
            if (!Environment.GetEnvironmentVariable("PATH").Contains(tools))
                Environment.SetEnvironmentVariable("PATH", tools + ":" + Environment.GetEnvironmentVariable("PATH"));
            // An existing display is reused as is; only PATH was changed in that case.
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY"))) return;
            // Picks the first display number from 90 up without a lock file: with /tmp/.X90-lock
            // present, n becomes 91.
            int n = 90;
            while (File.Exists("/tmp/.X" + n + "-lock")) n++;
            xvfb = Process.Start(new ProcessStartInfo("Xvfb", ":" + n + " -screen 0 1024x768x24 -nolisten tcp") { UseShellExecute = false });
            // Waits up to 100 × 100 ms = 10 s for the display's socket; DISPLAY is set even if it
            // never appears.
            for (int i = 0; i < 100 && !File.Exists("/tmp/.X11-unix/X" + n); i++) System.Threading.Thread.Sleep(100);
            Environment.SetEnvironmentVariable("DISPLAY", ":" + n);
        }

        public void Dispose()
        {
            // Kill is followed by WaitForExit so the server is gone before the process moves on.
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
        /// <summary>
        /// A random name per test instance, so each test gets its own patch and install folders.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        /// <summary>
        /// Captured before the constructor changes directory, so Dispose can put it back.
        /// </summary>
        readonly string cwd = Directory.GetCurrentDirectory();
        readonly string patch, install;
        /// <summary>
        /// The grids and tables are handed to both Generate and Upgrade; tests read their results
        /// from initState and unitState rows.
        /// </summary>
        readonly DataGrid gridInit = new DataGrid(), gridUnit = new DataGrid();
        readonly DataTable initState = new DataTable("升级信息表"), unitState = new DataTable("子站升级信息表");
        readonly List<IUpgrade> plan = new List<IUpgrade>();
        /// <summary>
        /// The environment variable overrides the default connection to the central database.
        /// </summary>
        static readonly string Central = Environment.GetEnvironmentVariable("CALDERO_CENTRAL") ?? "server=127.0.0.1,14330;uid=sa;pwd=x;database=central";
        // The hosted sub-site's own database (a site database, .ci/services).
        const string SubSiteDb = "server=127.0.0.1,14330;uid=sa;pwd=x;database=patchunit";

        public PatchTests()
        {
            patch = Path.Combine(root, "patch");
            install = Path.Combine(root, "inst");
            Directory.CreateDirectory(patch);
            Directory.CreateDirectory(Path.Combine(install, "AspApp", "Tools"));
            // Row template: {0} is the entry number, {1} the version, used both as file list and
            // as target version.
            string row = "<版本><编号>{0}</编号><文件列表>{1}</文件列表><升级版本号>{1}</升级版本号><运行环境>v4.0.30319</运行环境></版本>";
            // Two versions: entry 1 is v7.0.0.16818 and entry 2 is v7.1.0.17001, the pair every
            // patchConfig.xml here upgrades between.
            File.WriteAllText(Path.Combine(patch, "Version.xml"), "<版本列表>" + string.Format(row, 1, "v7.0.0.16818") + string.Format(row, 2, "v7.1.0.17001") + "</版本列表>");
            // Must follow the writes: the tool reads Version.xml and patchConfig.xml from the
            // current directory.
            Directory.SetCurrentDirectory(patch);
            // As on the tool's window, which gives its grids their binding context.
            gridInit.BindingContext = new BindingContext();
            // Both grids share one context, as on the tool's single window.
            gridUnit.BindingContext = gridInit.BindingContext;
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(cwd);
            Directory.Delete(root, true);
        }

        /// <summary>
        /// The three flags go to the enterprise, unit and asp categories in that order; the from
        /// and to versions are fixed.
        /// </summary>
        void PatchConfig(int enterprise, int unit, int asp)
        {
            string row = "<升级配置文件><应用类别>{0}</应用类别><是否升级>{1}</是否升级><升级前版本号>v7.0.0.16818</升级前版本号><升级后版本号>v7.1.0.17001</升级后版本号></升级配置文件>";
            File.WriteAllText(Path.Combine(patch, "patchConfig.xml"), "<升级配置>" + string.Format(row, "enterprise", enterprise)
                + string.Format(row, "unit", unit) + string.Format(row, "asp", asp) + "</升级配置>");
        }

        int Plan(ServerType type)
        {
            string serverLog;
            // Returns Generate's count and fills plan and initState/unitState; the server log is
            // discarded.
            return new GalvaDor.CALDERO.Patch.Upgrade.Generate(install, plan, gridInit, gridUnit, new Label(), type, initState, unitState).GenerateUpgrade(out serverLog);
        }

        /// <summary>
        /// Named .dll but written as INI-style text by the tests.
        /// </summary>
        string ToolsConfig { get { return Path.Combine(install, "AspApp", "Tools", "Config.dll"); } }

        // A node install (as the README makes it) whose tools config names the central database and this node.
        void Node(string signId)
        {
            // The installed version equals the pre-upgrade version in patchConfig.xml, and SignId
            // ties this node to its WebInfo rows.
            File.WriteAllText(ToolsConfig, "[Server]\nConnectionString=" + Central + "\n[InstallProperty]\nversion=v7.0.0.16818\nSignId=" + signId + "\n");
            Write(Path.Combine(install, "WebData", "webDataConfig.xml"), "<WebData><WebDataConfig><版本号>v7.0.0.16818</版本号></WebDataConfig></WebData>");
            // A file already in the backup folder; the node test asserts it is gone after the run.
            Write(Path.Combine(install, "WebData", "WebApp", "WebApp", "Backup", "old.bak"), "old");
        }

        static void Write(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        // What the window's 升级 runs after planning (the service stop and start aside).
        void Run(int count)
        {
            new GalvaDor.CALDERO.Patch.Upgrade.Upgrade(plan).Execute(new ProgressBar(), new Label(), new GalvaDor.CALDERO.Patch.Patch(), initState, unitState,
                gridInit, gridUnit, new Label(), new Label(), new ProgressBar(), count);
        }

        static object Sql(string conn, string sql, params object[] args)
        {
            using (var con = new SqlConnection(conn))
            {
                con.Open();
                var cmd = new SqlCommand(sql, con);
                for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@p" + i, args[i]);
                return cmd.ExecuteScalar();
            }
        }

        [Fact]
        public void ClientPlanHasNoMainSiteAndUpgradesTheServiceTools()
        {
            PatchConfig(1, 0, 1);
            // A blank central connection string, as on a client with no node registration.
            File.WriteAllText(ToolsConfig, "[Server]\nConnectionString=\n[InstallProperty]\nversion=v7.0.0.16818\n");

            // The count returned is 1 while plan holds two steps, of which only the second is
            // allowed.
            Assert.Equal(1, Plan(ServerType.calderoClient));

            Assert.Equal(2, plan.Count);
            Assert.IsType<WebDataUpgrade>(plan[0]);
            Assert.False(plan[0].Refer.allowUpgrade);
            Assert.IsType<ServerUpgrade>(plan[1]);
            Assert.True(plan[1].Refer.allowUpgrade);
            Assert.Equal(UpgradeState.filesPatch, plan[1].Refer.upgradeState);
            // The service step's source is the ToolsNode folder of the patch.
            Assert.Equal(patch + "\\ToolsNode", plan[1].Refer.sourcePath);
            Assert.Equal(new[] { "WebData数据", "服务数据" }, new[] { initState.Rows[0]["应用名称"], initState.Rows[1]["应用名称"] });
            // With the unit flag 0 the sub-site grid stays hidden.
            Assert.False(gridUnit.Visible);
        }

        [Fact]
        public void ServerPlanStopsAtTheLicenceLibrary()
        {
            PatchConfig(1, 1, 1);
            File.WriteAllText(Path.Combine(install, "web.config"),
                "<configuration><appSettings><add key=\"zdsoftsbw\" value=\"companyname=A;serialno=S1;username=B\" /></appSettings></configuration>");

            // The licence key in web.config sends planning to a native library; the throw comes
            // before any step or state row is added.
            Assert.Throws<DllNotFoundException>(() => Plan(ServerType.calderoServer));
            Assert.Empty(plan);
            Assert.Equal(0, initState.Rows.Count);
        }

        [Fact]
        public void NodeUpgradeCopiesTheWebDataPackageAndWritesTheToolsVersion()
        {
            // Enterprise off, unit and asp on, for a node install.
            PatchConfig(0, 1, 1);
            Node("patch-" + Guid.NewGuid().ToString("N"));
            Write(Path.Combine(patch, "WebData", "upgradeFiles", "webDataConfig.xml"), "<WebData><WebDataConfig><版本号>v7.1.0.17001</版本号></WebDataConfig></WebData>");
            Write(Path.Combine(patch, "WebData", "upgradeFiles", "WebApp", "WebApp", "Images", "new.gif"), "gif");
            Write(Path.Combine(patch, "ToolsNode", "calderoClient.exe"), "exe");

            // Plan's count is passed straight to Run as its count argument.
            Run(Plan(ServerType.calderoClient));

            Assert.Equal("gif", File.ReadAllText(Path.Combine(install, "WebData", "WebApp", "WebApp", "Images", "new.gif")));
            Assert.Contains("v7.1.0.17001", File.ReadAllText(Path.Combine(install, "WebData", "webDataConfig.xml")));
            Assert.False(File.Exists(Path.Combine(install, "WebData", "WebApp", "WebApp", "Backup", "old.bak")));
            Assert.Equal("exe", File.ReadAllText(Path.Combine(install, "AspApp", "Tools", "calderoClient.exe")));
            Assert.Contains("version=v7.1.0.17001", File.ReadAllText(ToolsConfig));
            // Both initState rows, WebData and service, report success.
            Assert.Equal(new object[] { "升级成功！", "升级成功！" }, new[] { initState.Rows[0]["升级结果说明"], initState.Rows[1]["升级结果说明"] });
        }

        // A node with one sub-site at v7.0.0.16818 (a WebInfo row of this node in the central database, its folder, its
        // own database) and the patch's unit package: a file, the file list of v7.1.0.17001, that version's database
        // upgrader and its database change. Returns the sub-site's folder.
        string SubSite(string change)
        {
            // A unique node name keeps repeated runs from colliding in the central tables; it
            // doubles as server, service and database names.
            string node = "patch-" + Guid.NewGuid().ToString("N"), site = Path.Combine(root, "unit1");
            // Ids chain: the server id goes into ServiceList.serverId, then service and DBService
            // ids into WebInfo as webId and dbId.
            object server = Sql(Central, "INSERT INTO ServerList (serverName, remark, onUsing) VALUES (@p0, @p0, 1); SELECT @@IDENTITY", node);
            object service = Sql(Central, "INSERT INTO ServiceList (serviceName, ip, webPath, webPort, onUsing, serverId) VALUES (@p0, '127.0.0.1', @p1, 80, 1, @p2); SELECT @@IDENTITY", node, root, server);
            object db = Sql(Central, "INSERT INTO DBService (serviceName, ip, dbUser, dbPwd, dbPort, onUsing) VALUES (@p0, '127.0.0.1,14330', 'sa', 'x', 1433, 1); SELECT @@IDENTITY", node);
            Sql(Central, "INSERT INTO WebInfo (schoolName, serialNO, domainName, destinationPath, webState, dbAdmin, dbAdminPwd, dbName, webId, dbId) VALUES (@p0, 'S1', 'unit1.example', @p1, 0, 'sa', 'x', 'patchunit', @p2, @p3)", node, site, service, db);
            // Leaves exactly one unitInfo row at the pre-upgrade version, so the version checks
            // read that row.
            Sql(SubSiteDb, "DELETE FROM unitInfo; INSERT INTO unitInfo (siteName, versionId) VALUES ('unit1', 'v7.0.0.16818')");
            // {0} is the site's connection string and {1} its licence value.
            string config = "<configuration><appSettings><add key=\"connectionString\" value=\"{0}\" /><add key=\"zdsoftsbw\" value=\"{1}\" /></appSettings></configuration>";
            Write(Path.Combine(site, "WebApp", "web.config"), string.Format(config, SubSiteDb, "companyname=A;serialno=S1;username=B"));
            PatchConfig(0, 1, 1);
            Node(node);
            Write(Path.Combine(patch, "unit", "filesData", "js", "site.js"), "js");
            // The package's own web.config, with blank settings, replaces the site's.
            Write(Path.Combine(patch, "unit", "filesData", "web.config"), string.Format(config, "", ""));
            // webConfigSetup.exe from the test output folder is placed in the patch root.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "webConfigSetup.exe"), Path.Combine(patch, "webConfigSetup.exe"));
            // The v7.1.0.17001 file list: site.js under \js and web.config at the site root.
            Write(Path.Combine(patch, "unit", "filesConfig", "v7.1.0.17001.xml"), "<Files><File><name>site.js</name><path>\\js</path></File><File><name>web.config</name><path></path></File></Files>");
            Directory.CreateDirectory(Path.Combine(patch, "unit", "upgradeFiles"));
            string data = Path.Combine(patch, "unit", "upgradeData", "v7.1.0.17001");
            Directory.CreateDirectory(data);
            // The database upgrader is copied into the version's data folder under the name
            // create.
            File.Copy(Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../stubs/WindowsTools/upgradeData/bin/Debug/upgradeDataCreate.exe")), Path.Combine(data, "create"));
            // The change script is closed by a GO line.
            File.WriteAllText(Path.Combine(data, "change.sql"), change + "\nGO\n");
            return site;
        }

        [Fact]
        public void SubSiteFilesAreCopiedAndItsDatabaseVersionBecomesTheTarget()
        {
            // The change inserts a marker row the test later counts.
            string site = SubSite("INSERT INTO siteBasicProperty (keyword) VALUES ('v7.1.0.17001')");

            Run(Plan(ServerType.calderoClient));

            Assert.Equal("升级成功！", unitState.Rows[0]["升级结果说明"]);
            Assert.Equal("js", File.ReadAllText(Path.Combine(site, "WebApp", "js", "site.js")));
            Assert.Equal(1, Convert.ToInt32(Sql(SubSiteDb, "SELECT COUNT(*) FROM siteBasicProperty WHERE keyword = 'v7.1.0.17001'")));
            Assert.Equal("v7.1.0.17001", Sql(SubSiteDb, "SELECT versionId FROM unitInfo"));
            string config = File.ReadAllText(Path.Combine(site, "WebApp", "web.config"));
            // The site's connection string and licence survive, although the package's web.config
            // carried blanks.
            Assert.Contains("value=\"" + SubSiteDb + "\"", config);
            Assert.Contains("value=\"companyname=A;serialno=S1;username=B\"", config);
        }

        [Fact]
        public void FailedDatabaseChangeStopsTheSubSiteBeforeItsVersion()
        {
            // The change targets a missing table, so the database step fails.
            string site = SubSite("UPDATE noSuchTable SET x = 1");

            Run(Plan(ServerType.calderoClient));

            Assert.Equal("数据库升级失败！", unitState.Rows[0]["升级结果说明"]);
            Assert.Equal(false, unitState.Rows[0]["升级结果"]);
            // The version is left at the old one when the change fails.
            Assert.Equal("v7.0.0.16818", Sql(SubSiteDb, "SELECT versionId FROM unitInfo"));
            // The failure code is also written to the site's UpgradeConfig.xml.
            Assert.Contains("<升级结果>" + (int)PatchResult.databasePatchFail + "</升级结果>", File.ReadAllText(Path.Combine(site, "WebApp", "UpgradeConfig.xml")));
        }

        /// <summary>
        /// No PatchConfig call, so patchConfig.xml is absent from the patch folder.
        /// </summary>
        [Fact]
        public void MissingPatchConfigIsThePlansErrorAndPlansNothing()
        {
            File.WriteAllText(ToolsConfig, "[Server]\nConnectionString=\n[InstallProperty]\nversion=v7.0.0.16818\n");

            Assert.Throws<FileNotFoundException>(() => Plan(ServerType.calderoClient));
            Assert.Empty(plan);
            Assert.Equal(0, initState.Rows.Count);
        }

        [Fact]
        public void VersionSetStepStoresTheTargetVersionInTheAdminDatabase()
        {
            // The ASP admin module's database keeps its version in table version (no unitInfo): the central database
            // on the SQL Server stand-in that .ci/services starts.
            string central = Environment.GetEnvironmentVariable("CALDERO_CENTRAL") ?? "server=127.0.0.1,14330;uid=sa;pwd=x;database=central";
            // Seeds the admin database with the pre-upgrade version.
            new GalvaDor.CALDERO.Patch.GetData(central).InsertAspVersion("v7.0.0.16818");
            var refer = new UpgradeRefering { upgradeType = UpgradeType.aspUpgrade, conn = central, afterUpgradeVersion = "v7.1.0.17001" };

            // Runs the versionSet operation alone from the chain, without a plan.
            PatchResultInfo result = GalvaDor.CALDERO.Patch.Upgrade.OperateChain.CreateOperateChain().GetOperate(UpgradeState.versionSet)
                .Execute(refer, new ProgressBar(), new Label(), new GalvaDor.CALDERO.Patch.Patch());

            Assert.Equal(PatchResult.patchSucess, result.patchResult);
            Assert.Equal("v7.1.0.17001", new GalvaDor.CALDERO.Patch.GetData(central).GetAspVersion());
        }
    }
}
