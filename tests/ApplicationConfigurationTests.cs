/*
 * Reads ApplicationConfiguration's static properties the way a program with a given appSettings
 * section would see them, and checks the des cipher those properties rely on. Read writes the
 * section to a temporary config file and creates an AppDomain that uses it. It passes the property
 * name in through SetData, runs ReadMember inside that domain, takes the string back through
 * GetData and unloads the domain in its finally block.
 */
using System;
using System.IO;
using Xunit;

namespace Tests
{
    // SystemFramework.des and ApplicationConfiguration, read from a program's own configuration file
    // (each case runs in an AppDomain whose configuration file the test writes).
    public class ApplicationConfigurationTests
    {
        static string Read(string appSettings, string member)
        {
            string config = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".config");
            File.WriteAllText(config, "<?xml version=\"1.0\"?><configuration><appSettings>" + appSettings + "</appSettings></configuration>");
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config };
            AppDomain domain = AppDomain.CreateDomain("config", null, setup);
            try
            {
                domain.SetData("member", member);
                // DoCallBack runs ReadMember inside the new domain, so the configuration class
                // loads there and reads the written file rather than the test runner's own; the
                // property name and its value cross between the domains as strings.
                domain.DoCallBack(ReadMember);
                return (string)domain.GetData("value");
            }
            finally { AppDomain.Unload(domain); }
        }

        static void ReadMember()
        {
            // The property is looked up by name as a static getter, so an unknown name gives a
            // null PropertyInfo and the call fails.
            var member = typeof(SystemFramework.ApplicationConfiguration).GetProperty((string)AppDomain.CurrentDomain.GetData("member"));
            AppDomain.CurrentDomain.SetData("value", (string)member.GetValue(null));
        }

        [Fact]
        public void DesRoundTripsAndRefusesPlainText()
        {
            var des = new SystemFramework.des();
            string secret = des.Encrypto("校园sa");
            Assert.NotEqual("校园sa", secret);
            Assert.Equal("校园sa", des.Decrypto(secret));
            // A value that was never encrypted must not decrypt; any exception type satisfies the
            // test.
            Assert.ThrowsAny<Exception>(() => des.Decrypto("sa"));
        }

        [Fact]
        public void DsnDecryptsEncryptedUidAndPwd()
        {
            var des = new SystemFramework.des();
            string dsn = Read("<add key=\"connectionString\" value=\"server=127.0.0.1;uid=" + des.Encrypto("sa") + ";pwd=" + des.Encrypto("p@ss") + ";database=site\" />", "Dsn");
            Assert.Equal("server=127.0.0.1;uid=sa;pwd=p@ss;database=site", dsn);
        }

        [Fact]
        public void DsnPassesPlainUidAndPwdThrough()
        {
            Assert.Equal("server=127.0.0.1;uid=sa;pwd=x;database=site", Read("<add key=\"connectionString\" value=\"server=127.0.0.1;uid=sa;pwd=x;database=site\" />", "Dsn"));
        }

        [Fact]
        public void RegistrationPartsComeFromZdsoftsbw()
        {
            string reg = "<add key=\"zdsoftsbw\" value=\"companyname=演示学校;serialno=AB-CD;username=admin\" />";
            Assert.Equal("演示学校", Read(reg, "CompanyName"));
            Assert.Equal("AB-CD", Read(reg, "SerialNo"));
            Assert.Equal("admin", Read(reg, "UserName"));
        }
    }
}
