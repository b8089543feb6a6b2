using System.Configuration;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    // 014 XmlToSql, run as 005's CreateWeb runs it: in a folder holding DataBase\resumeTable.xml and DataBase\<table>.xml.
    public class XmlToSqlTests
    {
        /// <summary>
        /// Runs the tool twice with one start info: once to load a seeded table and check its row,
        /// then with the list naming a table whose file is absent.
        /// </summary>
        [Fact]
        public void SeedRowsAreLoadedWithTheirKeys()
        {
            // A random folder keeps runs apart; it is not deleted afterwards.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(dir, "DataBase"));
            File.WriteAllText(Path.Combine(dir, "DataBase", "resumeTable.xml"), "<NewDataSet><resumeTable><tableName>sitePara</tableName></resumeTable></NewDataSet>");
            // The row has an explicit pkId of 9001, which the query below looks up, and a
            // non-ASCII value that must come back unchanged.
            File.WriteAllText(Path.Combine(dir, "DataBase", "sitePara.xml"), "<NewDataSet><sitePara><pkId>9001</pkId><ptype>seed</ptype><pcode>siteName</pcode><pvalue>演示学校</pvalue></sitePara></NewDataSet>");
            string dsn = ConfigurationManager.AppSettings["connectionString"];
            string exe = Path.Combine(Path.GetDirectoryName(typeof(XmlToSqlTests).Assembly.Location), "XmlToSql.exe");
            // The working directory is the temp folder, so the tool's relative DataBase paths
            // resolve there.
            var psi = new ProcessStartInfo("mono", "\"" + exe + "\" \"" + dsn + "\"") { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = dir };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            // Output is read before waiting, so a full pipe cannot stall the child; the test
            // expects exit code 1 after one table loads.
            using (var p = Process.Start(psi)) { p.StandardOutput.ReadToEnd(); p.WaitForExit(); Assert.Equal(1, p.ExitCode); }
            using (var con = new SqlConnection(dsn))
            {
                con.Open();
                Assert.Equal("演示学校", new SqlCommand("select pvalue from sitePara where pkId = 9001 and pcode = 'siteName'", con).ExecuteScalar());
            }
            // a table whose file is missing is not loaded, and the tool ends with 0
            File.WriteAllText(Path.Combine(dir, "DataBase", "resumeTable.xml"), "<NewDataSet><resumeTable><tableName>lockIp</tableName></resumeTable></NewDataSet>");
            // psi is reused unchanged; only the list file differs.
            using (var p = Process.Start(psi)) { p.StandardOutput.ReadToEnd(); p.WaitForExit(); Assert.Equal(0, p.ExitCode); }
        }
    }
}
