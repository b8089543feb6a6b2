/*
 * Installs the server and one client service, each in its own temporary root, and runs them under
 * mono-service against a central database. The tests then queue rows in OperateList and wait for
 * the client to mark each one ended. Afterwards they check the files, site databases, web.config
 * and IIS site list the operation left. ServicesFixture is built once for the class: it installs
 * and starts the server, waits for its log, then installs and starts the client. Dispose kills
 * both through the pids in their lock files. Each test first calls ClientServerId, which waits
 * until the client has registered.
 */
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
        /// <summary>
        /// The server's port: it is written into both ini texts, so the client finds the server.
        /// </summary>
        public const int Port = 14358;
        /// <summary>
        /// The CALDERO_CENTRAL environment variable, when set, replaces the built-in connection
        /// string.
        /// </summary>
        public static readonly string Central = Environment.GetEnvironmentVariable("CALDERO_CENTRAL") ?? "server=127.0.0.1,14330;uid=sa;pwd=x;database=central";
        /// <summary>
        /// A new random folder per fixture, holding both install roots, the lock files and the IIS
        /// site list.
        /// </summary>
        public readonly string Work = Path.Combine(Path.GetTempPath(), "ops" + Path.GetRandomFileName());
        public readonly string ClientRoot;
        public readonly string Sites;
        /// <summary>
        /// Set the first time a test needs the shared site. It lives on the fixture because xUnit
        /// builds a new test class instance for every test.
        /// </summary>
        public string SharedSite;
        /// <summary>
        /// The repository root, three folders above the test binaries.
        /// </summary>
        readonly string repo = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../.."));

        public ServicesFixture()
        {
            // IIS6Manage starts <SystemDirectory>\cscript.exe, /cscript.exe under Mono (SystemDirectory is empty): the IIS
            // stand-in is installed there, as the README's install step does; it keeps its sites in Sites.
            Sites = Path.Combine(Work, "iis-sites");
            string cscript = Path.Combine(repo, "stubs/WindowsTools/cscript");
            // The link is replaced only when /cscript.exe is missing or differs; ln -sfn
            // overwrites an existing link.
            if (!File.Exists("/cscript.exe") || File.ReadAllText("/cscript.exe") != File.ReadAllText(cscript))
                Process.Start("ln", "-sfn " + cscript + " /cscript.exe").WaitForExit();
            // The server's ini text uses CRLF line endings; ReadIni's regex allows an optional CR
            // at line ends.
            string serverRoot = Install(repo, "009_calderoDistributed", "calderoServer", "[Server]\r\nip=127.0.0.1\r\nport=" + Port + "\r\n");
            // The server's application reads the central connection string from this web.config.
            File.WriteAllText(Path.Combine(serverRoot, "AspApp/web.config"), "<configuration><appSettings><add key=\"connectionString\" value=\"" + Central + "\" /></appSettings></configuration>");
            Start(serverRoot, "calderoServer");
            // The client is started only once this log line shows the server is up.
            WaitFor(() => File.Exists(Path.Combine(serverRoot, "AspApp/Tools/caldero.log")) && File.ReadAllText(Path.Combine(serverRoot, "AspApp/Tools/caldero.log")).Contains("Inspecting database"), "calderoServer listens");
            ClientRoot = Install(repo, "008_calderoDistributed", "calderoClient", "[Server]\r\nServerIp=127.0.0.1\r\nServerPort=" + Port + "\r\n");
            Start(ClientRoot, "calderoClient");
        }

        // <root>/Services/<name>/ holds the program (ImagePath two folders below the root); <root>/AspApp/Tools/Config.dll;
        // <root>/WebData/WebAppData the tools the operations start by name (013, 014, 010).
        string Install(string repo, string part, string name, string ini)
        {
            // The service binaries go two folders below the root, in Services/<name>.
            string root = Path.Combine(Work, name), bin = Path.Combine(root, "Services", name);
            Directory.CreateDirectory(bin);
            Directory.CreateDirectory(Path.Combine(root, "AspApp/Tools"));
            Directory.CreateDirectory(Path.Combine(root, "WebData/WebAppData"));
            // The build output of the service part is copied as it is.
            foreach (string file in Directory.GetFiles(Path.Combine(repo, part, "bin/Debug")))
                File.Copy(file, Path.Combine(bin, Path.GetFileName(file)));
            string tools = Path.Combine(root, "WebData/WebAppData");
            // true lets a file name that appears in more than one tool's output be overwritten
            // instead of throwing IOException.
            foreach (string tool in new[] { "013_setWebConfig", "014_XMlToSQL", "010_GalvaDor" })
                foreach (string file in Directory.GetFiles(Path.Combine(repo, tool, "bin/Debug")))
                    File.Copy(file, Path.Combine(tools, Path.GetFileName(file)), true);
            // the template's create/deldb with the site database's scripts (db/) and a new site's rows (DataBase/),
            // cacls.exe as the operations start it, and C: for CreateWeb's C://database.txt
            File.Copy(Path.Combine(repo, "stubs/WindowsTools/create"), Path.Combine(tools, "create"));
            File.Copy(Path.Combine(repo, "stubs/WindowsTools/deldb"), Path.Combine(tools, "deldb"));
            File.Copy(Path.Combine(repo, "stubs/WindowsTools/cacls"), Path.Combine(tools, "cacls.exe"));
            // Copied files lose their mode, so the scripts are made executable again.
            Process.Start("chmod", "+x " + tools + "/create " + tools + "/deldb " + tools + "/cacls.exe").WaitForExit();
            Directory.CreateDirectory(Path.Combine(tools, "db"));
            foreach (string file in Directory.GetFiles(Path.Combine(repo, "011_Web/db"), "*.sql"))
                File.Copy(file, Path.Combine(tools, "db", Path.GetFileName(file)));
            Directory.CreateDirectory(Path.Combine(tools, "DataBase"));
            foreach (string file in Directory.GetFiles(Path.Combine(repo, "011_Web/DataBase")))
                File.Copy(file, Path.Combine(tools, "DataBase", Path.GetFileName(file)));
            Directory.CreateDirectory(Path.Combine(tools, "C:"));
            // the site template <root>/WebData/webAPP (beside the tools folder): the site (here its web.config, its
            // backup table list and one picture) in its webAPP/ folder
            string template = Path.Combine(root, "WebData/webAPP/webAPP");
            Directory.CreateDirectory(Path.Combine(template, "images"));
            Directory.CreateDirectory(Path.Combine(template, "Admin/Backup"));
            File.Copy(Path.Combine(repo, "011_Web/src/web.config"), Path.Combine(template, "web.config"));
            File.Copy(Path.Combine(repo, "011_Web/src/Admin/Backup/resumeTable.xml"), Path.Combine(template, "Admin/Backup/resumeTable.xml"));
            File.WriteAllText(Path.Combine(template, "images/logo.gif"), "GIF89a");
            // The ImagePath setting, empty in the shipped config, is set to the service's own exe.
            // A config without that exact text is left unchanged.
            string config = Path.Combine(bin, name + ".exe.config");
            File.WriteAllText(config, File.ReadAllText(config).Replace("key=\"ImagePath\" value=\"\"", "key=\"ImagePath\" value=\"" + Path.Combine(bin, name + ".exe") + "\""));
            // The ini text is stored under the name Config.dll, where both services and ReadIni
            // read it.
            File.WriteAllText(Path.Combine(root, "AspApp/Tools/Config.dll"), ini);
            return root;
        }

        void Start(string root, string name)
        {
            string bin = Path.Combine(root, "Services", name);
            // -l names the lock file that Dispose reads the pid from, and -d sets the working
            // folder. WaitForExit waits only for the launcher.
            var info = new ProcessStartInfo("mono-service", "-l:" + Path.Combine(Work, name + ".lock") + " -d:" + bin + " " + Path.Combine(bin, name + ".exe")) { UseShellExecute = false };
            // MONO_IOMAP=all makes Mono accept Windows paths, ignoring case and backslashes, as
            // the services write them.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["IIS_SITES"] = Sites;
            // The tools folder comes first on PATH, so tools the services start by name resolve
            // there.
            info.EnvironmentVariables["PATH"] = Path.Combine(repo, "stubs/WindowsTools") + ":" + Environment.GetEnvironmentVariable("PATH");
            Process.Start(info).WaitForExit();
        }

        static SqlCommand Command(SqlConnection con, string sql, object[] args)
        {
            var cmd = new SqlCommand(sql, con);
            // Same positional naming as elsewhere: args[0] is @p0.
            for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@p" + i, args[i]);
            return cmd;
        }

        // a hosted site's own database (not pooled: a test looks again after the database is dropped)
        public static object SiteValue(string db, string sql)
        {
            using (var con = new SqlConnection("server=127.0.0.1,14330;uid=sa;pwd=x;Pooling=false;database=" + db))
            {
                con.Open();
                return new SqlCommand(sql, con).ExecuteScalar();
            }
        }

        /// <summary>
        /// Any SqlException counts as absent, a refused login as well as a dropped database.
        /// </summary>
        public static bool SiteExists(string db)
        {
            try { SiteValue(db, "select 1"); return true; }
            catch (SqlException) { return false; }
        }

        // the IIS stand-in's entry of a site: name, root, binding, state
        public string[] IisEntry(string name)
        {
            // The site list is one tab-separated line per site; the first field is matched
            // exactly, and null means no entry or no list yet.
            if (!File.Exists(Sites)) return null;
            foreach (string line in File.ReadAllLines(Sites))
                if (line.Split('\t')[0] == name) return line.Split('\t');
            return null;
        }

        /// <summary>
        /// Returns the first value as an int, so the insert-and-SCOPE_IDENTITY calls give back the
        /// new pkId.
        /// </summary>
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
                    // null when the query returns no row; otherwise every column of the first row,
                    // in order.
                    if (!reader.Read()) return null;
                    var values = new object[reader.FieldCount];
                    reader.GetValues(values);
                    return values;
                }
            }
        }

        public static void WaitFor(Func<bool> done, string what)
        {
            // 240 tries, 250 ms apart: about a minute before TimeoutException names what was
            // awaited.
            for (int i = 0; i < 240; i++)
            {
                // A SqlException counts as not yet, for a database or row still being made.
                try { if (done()) return; } catch (SqlException) { }
                Thread.Sleep(250);
            }
            throw new TimeoutException(what);
        }

        public string ReadIni(string key)
        {
            // Multiline, so ^ and $ match each line; for example, "ServerId=3\r" gives "3". A
            // missing key gives null.
            Match m = Regex.Match(File.ReadAllText(Path.Combine(ClientRoot, "AspApp/Tools/Config.dll")), "^" + key + "=(.*?)\r?$", RegexOptions.Multiline);
            return m.Success ? m.Groups[1].Value : null;
        }

        public void Dispose()
        {
            // The client is stopped before the server; a service whose lock file never appeared is
            // skipped.
            foreach (string name in new[] { "calderoClient", "calderoServer" })
            {
                string lockFile = Path.Combine(Work, name + ".lock");
                if (!File.Exists(lockFile)) continue;
                // The lock file holds the pid of the running service.
                int pid = int.Parse(File.ReadAllText(lockFile).Trim());
                Process.Start("kill", pid.ToString()).WaitForExit();
                // Up to 40 × 250 ms (ten seconds) for the process's /proc entry to disappear.
                for (int i = 0; i < 40 && File.Exists("/proc/" + pid + "/status"); i++) Thread.Sleep(250);
            }
            // Files still in use must not fail the disposal; the folder is left behind instead.
            try { Directory.Delete(Work, true); } catch (IOException) { }
        }
    }

    public class OperationsTests : IClassFixture<ServicesFixture>
    {
        /// <summary>
        /// Joins the name=value parameters of one operation, as the admin side packs them.
        /// </summary>
        const string Sep = "@galvadorCalderoSeparateSymbol";
        readonly ServicesFixture services;

        public OperationsTests(ServicesFixture services)
        {
            this.services = services;
        }

        int ClientServerId()
        {
            // Waits until the client has written ServerId into its ini text and the central
            // ServerList holds that pkId under the client's SignId as serverName.
            ServicesFixture.WaitFor(() => services.ReadIni("ServerId") != null
                && ServicesFixture.Scalar("select count(*) from ServerList where serverName = @p0 and pkId = @p1", services.ReadIni("SignId"), int.Parse(services.ReadIni("ServerId"))) == 1, "the client registers");
            return int.Parse(services.ReadIni("ServerId"));
        }

        [Fact]
        public void ClientRegistersWithServerAndGetsItsServerId()
        {
            int id = ClientServerId();
            object[] row = ServicesFixture.Row("select serverName, onUsing from ServerList where pkId = @p0", id);
            // The registered name is this machine's host name.
            Assert.Equal(System.Net.Dns.GetHostName(), row[0]);
            Assert.Equal(1, row[1]);
            Assert.Contains("database=", services.ReadIni("ConnectionString"));
            // the node's site service is listed at the address it connected from
            Assert.Equal("127.0.0.1", ServicesFixture.Row("select ip from ServiceList where serverId = @p0", id)[0]);
        }

        [Fact]
        public void QueuedOperationsRunOnTheirNodeAndRecordTheirEnd()
        {
            int serverId = ClientServerId();
            // The backup folder is named site1, after the last part of the destinationPath below.
            string backup = Path.Combine(services.ClientRoot, "AspApp/backupUnit/site1/old.zip");
            Directory.CreateDirectory(Path.GetDirectoryName(backup));
            File.WriteAllText(backup, "zip");
            // delBackup (13) of old.zip in site1's backup folder; the second lacks destinationPath, so DelBackup fails.
            string insert = "insert into OperateList (applyID, operation, parameters, operateState, priority, internalState, remark, serverId) values (0, 13, @p0, 0, 0, 0, '', @p1); select scope_identity()";
            // Operation 13 with a destinationPath, a name and webId; it should delete old.zip.
            int good = ServicesFixture.Scalar(insert, "destinationPath=D:\\Unit\\site1" + Sep + "name=old.zip" + Sep + "webId=0", serverId);
            int bad = ServicesFixture.Scalar(insert, "name=old.zip" + Sep + "webId=0", serverId);

            // 2 and -1 both mark an end; the wait needs both rows to reach one of them.
            ServicesFixture.WaitFor(() => ServicesFixture.Scalar("select count(*) from OperateList where (pkId = @p0 or pkId = @p1) and (operateState = 2 or operateState = -1)", good, bad) == 2, "both operations end");
            Assert.False(File.Exists(backup));
            Assert.Equal(2, ServicesFixture.Row("select operateState from OperateList where pkId = @p0", good)[0]);
            object[] failed = ServicesFixture.Row("select operateState, internalState, interRemark from OperateList where pkId = @p0", bad);
            Assert.Equal(-1, failed[0]);
            Assert.Equal(-1, failed[1]);
            // The failure leaves a remark in interRemark.
            Assert.NotEqual("", failed[2]);
        }

        // Queues an operation for the node as the admin side packs it (parameters joined by Sep) and waits for its end:
        // operateState, internalState, interRemark.
        object[] Run(int applyID, int operation, params string[] parameters)
        {
            // The parameters are joined with Sep. ClientServerId also waits for registration, so
            // Run is usable as a test's first call.
            int id = ServicesFixture.Scalar("insert into OperateList (applyID, operation, parameters, operateState, priority, internalState, remark, serverId) values (@p0, @p1, @p2, 0, 0, 0, '', @p3); select scope_identity()",
                applyID, operation, string.Join(Sep, parameters), ClientServerId());
            ServicesFixture.WaitFor(() => ServicesFixture.Scalar("select count(*) from OperateList where pkId = @p0 and (operateState = 2 or operateState = -1)", id) == 1, "operation " + operation + " ends");
            return ServicesFixture.Row("select operateState, internalState, interRemark from OperateList where pkId = @p0", id);
        }

        static void Ends(object[] end)
        {
            // When the state is not 2, the assertion message is the row's interRemark.
            Assert.True(2.Equals(end[0]), end[2].ToString());
        }

        // createWeb of a new site in <Work>/Unit/<folder> for the school of a new application (WebInfo of applyID).
        string CreateSite(int applyID, string school, string folder)
        {
            // The WebInfo row gives the school name, which becomes the site's IIS name.
            ServicesFixture.Scalar("insert into WebInfo (applyID, schoolName) values (@p0, @p1)", applyID, school);
            // as the admin side gives it: the site's backups go to the folder named by its part after the last backslash
            string site = Path.Combine(services.Work, "Unit") + "\\" + folder;
            // Operation 0 with the database, its admin login, binding and empty serial.
            Ends(Run(applyID, 0, "destinationPath=" + site, "dbName=" + folder, "dbIP=127.0.0.1,14330", "dbUser=u" + applyID, "dbPwd=p" + applyID,
                "dbadminUser=sa", "dbadminPWD=x", "domainName=" + folder + ".example", "port=80", "ip=127.0.0.1", "serialno=", "webId=0"));
            return site;
        }

        // one site that the operations on an existing site share (applyID 2302)
        string SharedSite()
        {
            // ?? creates the site once per fixture; every later call returns the same path.
            return services.SharedSite ?? (services.SharedSite = CreateSite(2302, "School2302", "ops2302"));
        }

        static string School(int applyID)
        {
            // Read from WebInfo each time, because EditWeb renames the shared site's school.
            return ServicesFixture.Row("select schoolName from WebInfo where applyID = @p0", applyID)[0].ToString();
        }

        static System.Xml.XmlDocument Config(string site)
        {
            var config = new System.Xml.XmlDocument();
            // The created site's config lives in its webAPP folder.
            config.Load(Path.Combine(site, "webAPP/web.config"));
            return config;
        }

        [Fact]
        public void CreateWebMakesTheSiteItsConfigItsDatabaseAndItsIisEntry()
        {
            string site = CreateSite(2301, "School2301", "ops2301");

            Assert.True(File.Exists(Path.Combine(site, "webAPP/images/logo.gif")));
            var config = Config(site);
            var des = new SystemFramework.des();
            // The expected user and password are built with des.Encrypto on the values given at
            // creation; the database name is plain.
            Assert.Equal("server=127.0.0.1,14330;uid=" + des.Encrypto("u2301") + ";pwd=" + des.Encrypto("p2301") + ";database=ops2301",
                config.SelectSingleNode("//add[@key='connectionString']/@value").Value);
            // zdsoftsbw packs the school as company and user name, with the serial passed at
            // creation (empty here).
            Assert.Equal("companyname=School2301;serialno=;username=School2301", config.SelectSingleNode("//add[@key='zdsoftsbw']/@value").Value);
            Assert.Equal("", config.SelectSingleNode("//add[@key='galvadorWebPath']/@value").Value);
            Assert.Equal("StateServer", config.SelectSingleNode("//sessionState/@mode").Value);
            Assert.Equal("20", config.SelectSingleNode("//sessionState/@stateNetworkTimeout").Value);
            // the database from 011_Web/db (a new install's rows), the rows of DataBase/, and the site's AspProperty
            Assert.Equal(1, Convert.ToInt32(ServicesFixture.SiteValue("ops2301", "select count(*) from unitInfo")));
            Assert.Equal("v7.1.0.17001", ServicesFixture.SiteValue("ops2301", "select versionId from version where pkId = 1"));
            Assert.Equal(des.Encrypto("1|School2301|"), ServicesFixture.SiteValue("ops2301", "select buildByAsp from AspProperty"));
            // The entry's fields: the school name, the webAPP root with a backslash, ip:port:host
            // binding, and the state.
            Assert.Equal(new[] { "School2301", site + "\\webAPP", "127.0.0.1:80:ops2301.example", "STARTED" }, services.IisEntry("School2301"));
        }

        [Fact]
        public void StopWebAndRunWebStopAndStartItsIisEntry()
        {
            SharedSite();
            // webState 1 stops the site, 0 starts it (IIS6Manage.StopIIS), whichever of the two operations it comes with
            Ends(Run(2302, 2, "webState=1"));
            Assert.Equal("STOPPED", services.IisEntry(School(2302))[3]);
            Ends(Run(2302, 1, "webState=0"));
            Assert.Equal("STARTED", services.IisEntry(School(2302))[3]);
        }

        [Fact]
        public void EditWebAndWebConfigRewriteItsConfig()
        {
            string site = SharedSite();
            string old = School(2302), renamed = old + "e";
            // WebInfo is renamed first, so the entry and zdsoftsbw take the new name while
            // oldschoolName names the entry to replace.
            ServicesFixture.Scalar("update WebInfo set schoolName = @p0 where applyID = 2302", renamed);
            // editWeb: the IIS entry under the new name, and its name and serial in zdsoftsbw
            Ends(Run(2302, 9, "destinationPath=" + site, "oldschoolName=" + old, "serialno=SN2302", "domainName=ops2302.example", "port=81", "ip=127.0.0.1",
                "dbName=ops2302", "dbIP=127.0.0.1,14330", "dbUser=u2302", "dbPwd=p2302", "webId=0"));
            Assert.Null(services.IisEntry(old));
            // The binding now has port 81, under the new name.
            Assert.Equal("127.0.0.1:81:ops2302.example", services.IisEntry(renamed)[2]);
            Assert.Equal("companyname=" + renamed + ";serialno=SN2302;username=" + renamed, Config(site).SelectSingleNode("//add[@key='zdsoftsbw']/@value").Value);
            // webConfig: the connection string, in plain text
            Ends(Run(2302, 11, "destinationPath=" + site, "dbName=ops2302", "dbIP=127.0.0.1,14330", "dbUser=u9", "dbPwd=p9", "webId=0"));
            Assert.Equal("server=127.0.0.1,14330;uid=u9;pwd=p9;database=ops2302", Config(site).SelectSingleNode("//add[@key='connectionString']/@value").Value);
        }

        [Fact]
        public void RestoreWebBringsBackABackupsFilesAndRows()
        {
            string site = SharedSite();
            // A value the restore must overwrite, to show the backup's rows were loaded.
            ServicesFixture.SiteValue("ops2302", "update unitInfo set siteName = 'before' where pkId = 1");
            // a backup of the site in <root>/AspApp/backupUnit/<site folder>/, as the backup packs images and the tables' XML
            string zip = "nsy2302.ascx";
            string folder = Path.Combine(services.ClientRoot, "AspApp/backupUnit/ops2302");
            Directory.CreateDirectory(folder);
            using (var stream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(File.Create(Path.Combine(folder, zip))))
            {
                // One picture, plus the unitInfo table as XML under images/database.
                foreach (var entry in new[] { new[] { "images/restored.gif", "GIF89a" },
                    new[] { "images/database/unitInfo.xml", "<NewDataSet><unitInfo><pkId>1</pkId><siteName>restored</siteName><versionId>v7.1.0.17001</versionId></unitInfo></NewDataSet>" } })
                {
                    stream.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry(entry[0]));
                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(entry[1]);
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
            // The BackupInfo row names the archive; its id is what the operation receives.
            int backup = ServicesFixture.Scalar("insert into BackupInfo (applyID, name, zipName, state, type) values (2302, 'b1', @p0, 1, 1); select scope_identity()", zip);

            // backupType 1: the whole images folder is replaced by the backup's
            Ends(Run(2302, 6, "destinationPath=" + site, "BackupInfoID=" + backup, "backupType=1", "aspUrl=", "siteSpace=0", "name=b1",
                "dbName=ops2302", "dbIP=127.0.0.1,14330", "dbUser=u2302", "dbPwd=p2302", "webId=0"));
            Assert.True(File.Exists(Path.Combine(site, "webAPP/images/restored.gif")));
            // logo.gif came from the template; its absence shows the folder was replaced, not
            // merged.
            Assert.False(File.Exists(Path.Combine(site, "webAPP/images/logo.gif")));
            // The table XML is loaded into the database and not left among the pictures.
            Assert.False(File.Exists(Path.Combine(site, "webAPP/images/database/unitInfo.xml")));
            Assert.Equal("restored", ServicesFixture.SiteValue("ops2302", "select siteName from unitInfo where pkId = 1"));

            // a damaged backup fails before the site's tables are emptied
            File.WriteAllText(Path.Combine(folder, "bad.ascx"), "garbage");
            backup = ServicesFixture.Scalar("insert into BackupInfo (applyID, name, zipName, state, type) values (2302, 'b2', 'bad.ascx', 1, 2); select scope_identity()");
            Assert.Equal(-1, Run(2302, 6, "destinationPath=" + site, "BackupInfoID=" + backup, "backupType=2", "aspUrl=", "siteSpace=0", "name=b2",
                "dbName=ops2302", "dbIP=127.0.0.1,14330", "dbUser=u2302", "dbPwd=p2302", "webId=0")[0]);
            // siteName still holds the first restore's value.
            Assert.Equal("restored", ServicesFixture.SiteValue("ops2302", "select siteName from unitInfo where pkId = 1"));
        }

        [Fact]
        public void DelWebAndClearWebRemoveTheSiteItsIisEntryAndItsDatabase()
        {
            string site = CreateSite(2303, "School2303", "ops2303");
            string backups = Path.Combine(services.ClientRoot, "AspApp/backupUnit/ops2303");
            // A backup folder for the site, so clearWeb's removal of it can be seen.
            Directory.CreateDirectory(backups);
            // delWeb: only the IIS entry goes
            Ends(Run(2303, 3, "webId=0"));
            Assert.Null(services.IisEntry("School2303"));
            Assert.True(Directory.Exists(site));
            Assert.True(ServicesFixture.SiteExists("ops2303"));
            // clearWeb: the database, the site's folder and its backups
            Ends(Run(2303, 7, "destinationPath=" + site, "dbName=ops2303", "dbIP=127.0.0.1,14330", "dbadminUser=sa", "dbadminPWD=x", "webId=0"));
            // SiteValue does not pool connections, so this query checks the server now.
            Assert.False(ServicesFixture.SiteExists("ops2303"));
            Assert.False(Directory.Exists(site));
            Assert.False(Directory.Exists(backups));
        }

        [Fact]
        public void PackedParametersSplitOnFirstEqualsAndFallBackTogether()
        {
            // domainName holds an '=' in its value, and siteSpace holds a value that is not a
            // number.
            var refering = new Common.operateRefering("sourcePath=C:\\a" + Sep + "domainName=x=y" + Sep + "port=81" + Sep + "webId=5" + Sep + "siteSpace=big");
            // Only the first '=' splits a parameter, so "domainName=x=y" gives "x=y".
            Assert.Equal("x=y", refering.domainName);
            Assert.Equal(81, refering.port);
            // With siteSpace unparsable, webId reads 0 though 5 was packed, and backupType and
            // aspUrl hold values that were never packed, while domainName and port keep theirs.
            Assert.Equal(0, refering.webId);
            Assert.Equal(1, refering.backupType);
            Assert.Equal("http://localhost/", refering.aspUrl);
        }
    }
}
