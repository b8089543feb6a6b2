using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Tests
{
    // calderoServer (009) and one calderoClient (008) run under mono-service, each in its own install root, against the
    // central database "central" made from 005_OperateFramework/db/central.sql by the SQL Server stand-in (.ci/services).
    public class ServicesFixture : IDisposable
    {
        public const int Port = 14358;
        public static readonly string Central = Environment.GetEnvironmentVariable("CALDERO_CENTRAL") ?? "server=127.0.0.1,14330;uid=sa;pwd=x;database=central";
        public readonly string Work = Path.Combine(Path.GetTempPath(), "ops" + Path.GetRandomFileName());
        public readonly string ClientRoot;
        readonly string repo = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../.."));

        public ServicesFixture()
        {
            string serverRoot = Install(repo, "009_calderoDistributed", "calderoServer", "[Server]\r\nip=127.0.0.1\r\nport=" + Port + "\r\n");
            File.WriteAllText(Path.Combine(serverRoot, "AspApp/web.config"), "<configuration><appSettings><add key=\"connectionString\" value=\"" + Central + "\" /></appSettings></configuration>");
            Start(serverRoot, "calderoServer");
            WaitFor(() => File.Exists(Path.Combine(serverRoot, "AspApp/Tools/caldero.log")) && File.ReadAllText(Path.Combine(serverRoot, "AspApp/Tools/caldero.log")).Contains("Inspecting database"), "calderoServer listens");
            ClientRoot = Install(repo, "008_calderoDistributed", "calderoClient", "[Server]\r\nServerIp=127.0.0.1\r\nServerPort=" + Port + "\r\n");
            Start(ClientRoot, "calderoClient");
        }

        // <root>/Services/<name>/ holds the program (ImagePath two folders below the root); <root>/AspApp/Tools/Config.dll;
        // <root>/WebData/WebAppData the tools the operations start by name (013, 014, 010).
        string Install(string repo, string part, string name, string ini)
        {
            string root = Path.Combine(Work, name), bin = Path.Combine(root, "Services", name);
            Directory.CreateDirectory(bin);
            Directory.CreateDirectory(Path.Combine(root, "AspApp/Tools"));
            Directory.CreateDirectory(Path.Combine(root, "WebData/WebAppData"));
            foreach (string file in Directory.GetFiles(Path.Combine(repo, part, "bin/Debug")))
                File.Copy(file, Path.Combine(bin, Path.GetFileName(file)));
            foreach (string tool in new[] { "013_setWebConfig", "014_XMlToSQL", "010_GalvaDor" })
                foreach (string file in Directory.GetFiles(Path.Combine(repo, tool, "bin/Debug")))
                    File.Copy(file, Path.Combine(root, "WebData/WebAppData", Path.GetFileName(file)), true);
            string config = Path.Combine(bin, name + ".exe.config");
            File.WriteAllText(config, File.ReadAllText(config).Replace("key=\"ImagePath\" value=\"\"", "key=\"ImagePath\" value=\"" + Path.Combine(bin, name + ".exe") + "\""));
            File.WriteAllText(Path.Combine(root, "AspApp/Tools/Config.dll"), ini);
            return root;
        }

        void Start(string root, string name)
        {
            string bin = Path.Combine(root, "Services", name);
            var info = new ProcessStartInfo("mono-service", "-l:" + Path.Combine(Work, name + ".lock") + " -d:" + bin + " " + Path.Combine(bin, name + ".exe")) { UseShellExecute = false };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["PATH"] = Path.Combine(repo, "stubs/WindowsTools") + ":" + Environment.GetEnvironmentVariable("PATH");
            Process.Start(info).WaitForExit();
        }

        static SqlCommand Command(SqlConnection con, string sql, object[] args)
        {
            var cmd = new SqlCommand(sql, con);
            for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@p" + i, args[i]);
            return cmd;
        }

        public static int Scalar(string sql, params object[] args)
        {
            using (var con = new SqlConnection(Central))
            {
                con.Open();
                return Convert.ToInt32(Command(con, sql, args).ExecuteScalar());
            }
        }

        public static object[] Row(string sql, params object[] args)
        {
            using (var con = new SqlConnection(Central))
            {
                con.Open();
                using (var reader = Command(con, sql, args).ExecuteReader())
                {
                    if (!reader.Read()) return null;
                    var values = new object[reader.FieldCount];
                    reader.GetValues(values);
                    return values;
                }
            }
        }

        public static void WaitFor(Func<bool> done, string what)
        {
            for (int i = 0; i < 240; i++)
            {
                try { if (done()) return; } catch (SqlException) { }
                Thread.Sleep(250);
            }
            throw new TimeoutException(what);
        }

        public string ReadIni(string key)
        {
            Match m = Regex.Match(File.ReadAllText(Path.Combine(ClientRoot, "AspApp/Tools/Config.dll")), "^" + key + "=(.*?)\r?$", RegexOptions.Multiline);
            return m.Success ? m.Groups[1].Value : null;
        }

        public void Dispose()
        {
            foreach (string name in new[] { "calderoClient", "calderoServer" })
            {
                string lockFile = Path.Combine(Work, name + ".lock");
                if (!File.Exists(lockFile)) continue;
                int pid = int.Parse(File.ReadAllText(lockFile).Trim());
                Process.Start("kill", pid.ToString()).WaitForExit();
                for (int i = 0; i < 40 && File.Exists("/proc/" + pid + "/status"); i++) Thread.Sleep(250);
            }
            try { Directory.Delete(Work, true); } catch (IOException) { }
        }
    }

    public class OperationsTests : IClassFixture<ServicesFixture>
    {
        const string Sep = "@galvadorCalderoSeparateSymbol";
        readonly ServicesFixture services;

        public OperationsTests(ServicesFixture services)
        {
            this.services = services;
        }

        int ClientServerId()
        {
            ServicesFixture.WaitFor(() => services.ReadIni("ServerId") != null
                && ServicesFixture.Scalar("select count(*) from ServerList where serverName = @p0 and pkId = @p1", services.ReadIni("SignId"), int.Parse(services.ReadIni("ServerId"))) == 1, "the client registers");
            return int.Parse(services.ReadIni("ServerId"));
        }

        [Fact]
        public void ClientRegistersWithServerAndGetsItsServerId()
        {
            int id = ClientServerId();
            object[] row = ServicesFixture.Row("select serverName, onUsing from ServerList where pkId = @p0", id);
            Assert.Equal(System.Net.Dns.GetHostName(), row[0]);
            Assert.Equal(1, row[1]);
            Assert.Contains("database=", services.ReadIni("ConnectionString"));
        }

        [Fact]
        public void QueuedOperationsRunOnTheirNodeAndRecordTheirEnd()
        {
            int serverId = ClientServerId();
            string backup = Path.Combine(services.ClientRoot, "AspApp/backupUnit/site1/old.zip");
            Directory.CreateDirectory(Path.GetDirectoryName(backup));
            File.WriteAllText(backup, "zip");
            // delBackup (13) of old.zip in site1's backup folder; the second lacks destinationPath, so DelBackup fails.
            string insert = "insert into OperateList (applyID, operation, parameters, operateState, priority, internalState, remark, serverId) values (0, 13, @p0, 0, 0, 0, '', @p1); select scope_identity()";
            int good = ServicesFixture.Scalar(insert, "destinationPath=D:\\Unit\\site1" + Sep + "name=old.zip" + Sep + "webId=0", serverId);
            int bad = ServicesFixture.Scalar(insert, "name=old.zip" + Sep + "webId=0", serverId);

            ServicesFixture.WaitFor(() => ServicesFixture.Scalar("select count(*) from OperateList where (pkId = @p0 or pkId = @p1) and (operateState = 2 or operateState = -1)", good, bad) == 2, "both operations end");
            Assert.False(File.Exists(backup));
            Assert.Equal(2, ServicesFixture.Row("select operateState from OperateList where pkId = @p0", good)[0]);
            object[] failed = ServicesFixture.Row("select operateState, internalState, interRemark from OperateList where pkId = @p0", bad);
            Assert.Equal(-1, failed[0]);
            Assert.Equal(-1, failed[1]);
            Assert.NotEqual("", failed[2]);
        }

        [Fact]
        public void CreateWebCopiesTheTemplateSiteAndWritesItsWebConfig()
        {
            int serverId = ClientServerId();
            // The node's site template <root>/WebData/webAPP (beside the tools folder): the site itself in webAPP/.
            string template = Path.Combine(services.ClientRoot, "WebData/webAPP/webAPP");
            Directory.CreateDirectory(Path.Combine(template, "Images"));
            File.WriteAllText(Path.Combine(template, "web.config"), "<configuration><appSettings><add key=\"connectionString\" value=\"\" />"
                + "<add key=\"zdsoftsbw\" value=\"\" /></appSettings></configuration>");
            string site = Path.Combine(services.Work, "Unit/site2");
            // The school's name comes from its application (WebInfo of the row's applyID).
            ServicesFixture.Scalar("insert into WebInfo (applyID, schoolName) values (2, 'School2')");
            int id = ServicesFixture.Scalar("insert into OperateList (applyID, operation, parameters, operateState, priority, internalState, remark, serverId) values (2, 0, @p0, 0, 0, 0, '', @p1); select scope_identity()",
                "destinationPath=" + site + Sep + "dbName=site2" + Sep + "dbIP=127.0.0.1,14330" + Sep + "dbUser=u2" + Sep + "dbPwd=p2" + Sep + "webId=0", serverId);

            ServicesFixture.WaitFor(() => ServicesFixture.Scalar("select count(*) from OperateList where pkId = @p0 and (operateState = 2 or operateState = -1)", id) == 1, "createWeb ends");
            object[] end = ServicesFixture.Row("select operateState, interRemark from OperateList where pkId = @p0", id);
            Assert.True(2.Equals(end[0]), end[1].ToString());
            Assert.True(Directory.Exists(Path.Combine(site, "webAPP/Images")));
            var config = new System.Xml.XmlDocument();
            config.Load(Path.Combine(site, "webAPP/web.config"));
            var des = new SystemFramework.des();
            Assert.Equal("server=127.0.0.1,14330;uid=" + des.Encrypto("u2") + ";pwd=" + des.Encrypto("p2") + ";database=site2",
                config.SelectSingleNode("//add[@key='connectionString']/@value").Value);
            Assert.Equal("companyname=School2;serialno=;username=School2", config.SelectSingleNode("//add[@key='zdsoftsbw']/@value").Value);
        }

        [Fact]
        public void PackedParametersSplitOnFirstEqualsAndFallBackTogether()
        {
            var refering = new Common.operateRefering("sourcePath=C:\\a" + Sep + "domainName=x=y" + Sep + "port=81" + Sep + "webId=5" + Sep + "siteSpace=big");
            Assert.Equal("x=y", refering.domainName);
            Assert.Equal(81, refering.port);
            Assert.Equal(0, refering.webId);
            Assert.Equal(1, refering.backupType);
            Assert.Equal("http://localhost/", refering.aspUrl);
        }
    }
}
