/*
 * Runs the webConfigSetup executable under mono as a child process against a throwaway config
 * file, then reads the file back with XmlDocument to check that the named setting was rewritten.
 * Run builds the command line and returns the exit code. WebConfig writes a fresh file for each
 * test, so tests share no file. Setting finds an appSettings add element by its key. A successful
 * edit exits with 1.
 */
using System.Diagnostics;
using System.IO;
using System.Xml;
using Xunit;

namespace Tests
{
    // 013 webConfigSetup, run as 005's CreateWeb/EditWeb/WebConfig run it: a process with its arguments.
    public class WebConfigSetupTests
    {
        static int Run(params string[] args)
        {
            string exe = Path.Combine(Path.GetDirectoryName(typeof(WebConfigSetupTests).Assembly.Location), "webConfigSetup.exe");
            // Only the executable path is quoted, so each argument must be free of spaces to
            // arrive as one argument; shell execution is off because output redirection requires
            // it.
            var psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args)) { UseShellExecute = false, RedirectStandardOutput = true };
            // Output is drained before waiting, so the child cannot block on a full redirected
            // pipe while the test waits for it to exit.
            using (var p = Process.Start(psi)) { p.StandardOutput.ReadToEnd(); p.WaitForExit(); return p.ExitCode; }
        }

        static string WebConfig()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".config");
            // Each setting starts with a value the tests change: connectionString "old", zdsoftsbw
            // empty, galvadorWebPath "x", and sessionState InProc with timeout 20.
            File.WriteAllText(path, "<configuration><appSettings><add key=\"connectionString\" value=\"old\" /><add key=\"zdsoftsbw\" value=\"\" /><add key=\"galvadorWebPath\" value=\"x\" /></appSettings>"
                + "<system.web><sessionState mode=\"InProc\" timeout=\"20\" /></system.web></configuration>");
            return path;
        }

        static string Setting(string path, string key)
        {
            var doc = new XmlDocument(); doc.Load(path);
            // The key is pasted into the XPath, so it must hold no apostrophe; a missing element
            // makes this throw a NullReferenceException rather than return null.
            return doc.SelectSingleNode("//appSettings/add[@key='" + key + "']").Attributes["value"].Value;
        }

        [Fact]
        public void ConnectionStringIsRewritten()
        {
            string path = WebConfig();
            Assert.Equal(1, Run(path, "connectionString", "server=127.0.0.1,14330;uid=sa;pwd=x;database=site"));
            Assert.Equal("server=127.0.0.1,14330;uid=sa;pwd=x;database=site", Setting(path, "connectionString"));
        }

        [Fact]
        public void RegistrationIsRewritten()
        {
            string path = WebConfig();
            // The empty serialno field must survive verbatim in the stored value.
            Assert.Equal(1, Run(path, "zdsoftsbw", "companyname=A;serialno=;username=B"));
            Assert.Equal("companyname=A;serialno=;username=B", Setting(path, "zdsoftsbw"));
        }

        [Fact]
        public void WebPathWithoutIisIsEmptied()
        {
            string path = WebConfig();
            // Given only the key, the tool turns "x" into an empty value.
            Assert.Equal(1, Run(path, "galvadorWebPath"));
            Assert.Equal("", Setting(path, "galvadorWebPath"));
        }

        [Fact]
        public void SessionStateTakesModeAndItsTimeout()
        {
            string path = WebConfig();
            // The third argument lands in stateNetworkTimeout, and the old timeout attribute is
            // removed.
            Assert.Equal(1, Run(path, "sessionState", "StateServer", "30"));
            var doc = new XmlDocument(); doc.Load(path);
            var node = doc.SelectSingleNode("//sessionState");
            Assert.Equal("StateServer", node.Attributes["mode"].Value);
            Assert.Equal("30", node.Attributes["stateNetworkTimeout"].Value);
            Assert.Null(node.Attributes["timeout"]);
        }

        [Fact]
        public void MissingFileGivesMinusOne()
        {
            // The exit status reaches the parent as one byte, so -1 reads back as 255; masking
            // both sides with 0xff compares 255 with 255.
            Assert.Equal(-1 & 0xff, Run(Path.Combine(Path.GetTempPath(), "none", "web.config"), "connectionString", "x") & 0xff);
        }
    }
}
