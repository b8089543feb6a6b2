using System.Data;
using System.Data.SqlClient;
using Common;
using DataAccess;
using Xunit;

namespace Tests
{
    // The shared web layer (004 Common): the input filters the site's search and user pages pass a typed string through
    // before it goes into SQL, the intranet check, and the settings read at the start. In the site's collection: the
    // settings test changes the site database's settings for a while, which no site test may see.
    [Collection("Site")]
    public class WebLayerTests
    {
        const string Injection = "x' or 1=1; DROP table users--";

        [Fact]
        public void FiltersStripAnInjection()
        {
            string filtered = DataSecurity.FilterSqlKeyword(DataSecurity.FilterBadChar(Injection));
            Assert.DoesNotContain("'", filtered);
            Assert.DoesNotContain(";", filtered);
            Assert.DoesNotContain("--", filtered);
            Assert.DoesNotContain("DROP", filtered);
            Assert.DoesNotMatch(@"\bor\b", filtered);

            string word = "";
            Assert.False(DataSecurity.ProcessSqlStr(Injection, ref word));
            Assert.Equal("'", word);
        }

        [Fact]
        public void FiltersKeepACleanString()
        {
            const string clean = "校园新闻 Oregon 2024";
            Assert.Equal(clean, DataSecurity.FilterSqlKeyword(DataSecurity.FilterBadChar(clean)));
            string word = "";
            Assert.True(DataSecurity.ProcessSqlStr(clean, ref word));
            Assert.Equal("", word);
        }

        // An intranet range saved as Alsaren/addIP saves it; PageBase.GateId asks Utility.internalNetwork of a visitor.
        [Fact]
        public void IntranetIsTheSavedRangeWithItsEnds()
        {
            DataRow dr = new GetData().LockIpByPkId(0).Tables[0].NewRow();
            dr["pkId"] = 0;
            dr["ip1"] = webBase.ConvertString.stringToIp("172.20.0.1");
            dr["ip2"] = webBase.ConvertString.stringToIp("172.20.0.255");
            dr["ipString1"] = "172.20.0.1";
            dr["ipString2"] = "172.20.0.255";
            new ModifyData().LockIp(dr);
            Assert.Equal(1, Utility.internalNetwork("172.20.0.1"));
            Assert.Equal(1, Utility.internalNetwork("172.20.0.255"));
            Assert.Equal(0, Utility.internalNetwork("172.20.1.0"));
        }

        // Config.init as the site's start runs it, on the site database of the SQL Server stand-in (.ci/services):
        // a sitePara row sets the setting its pcode names (SSO codes prefixed SSO), unitInfo's columns theirs.
        [Fact]
        public void ConfigLoadsSiteParaAndUnitInfo()
        {
            DataRow unit = new GetData().FillDataSet("select * from unitInfo", CommandType.Text, null).Tables[0].Rows[0];
            DataTable t = new DataTable();
            foreach (string c in new[] { "ptype", "pcode", "pvalue", "pseq", "pnote" }) t.Columns.Add(c);
            t.Rows.Add("SSO", "serverid", "4711", "1", "");
            t.Rows.Add("SSO", "control", "1", "2", "");
            t.Rows.Add("watermark", "watermarkfontsize", "23", "1", "");
            try
            {
                foreach (DataRow dr in t.Rows) new ModifyData().SetSyspara(dr);
                new ModifyDataBase().RunProcForText("update unitInfo set siteName = @siteName, versionId = @versionId",
                    new[] { new SqlParameter("@siteName", "实验小学"), new SqlParameter("@versionId", "v4.6.1.60531") });

                Assert.True(Config.init(0));
                Assert.Equal("4711", Config.SSOServerId);
                Assert.True(Config.SSOControl);
                Assert.Equal(23, Config.watermarkFontSize);
                Assert.Equal("实验小学", Config.siteName);
                Assert.Equal("v4.6.1.60531", Config.versionId);
            }
            finally
            {
                // the new install's settings and unit rows back
                t.Rows[0]["pvalue"] = "0";
                t.Rows[1]["pvalue"] = "0";
                t.Rows[2]["pvalue"] = "12";
                foreach (DataRow dr in t.Rows) new ModifyData().SetSyspara(dr);
                new ModifyDataBase().RunProcForText("update unitInfo set siteName = @siteName, versionId = @versionId",
                    new[] { new SqlParameter("@siteName", unit["siteName"]), new SqlParameter("@versionId", unit["versionId"]) });
            }
        }
    }
}
