using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

namespace Tests
{
    // 011_Web's data tables and customer pages: sign-up forms, information query tables, file tasks (CymeVo) and the
    // pages under Customize/, driven over HTTP through the in-process site.
    [Collection("Site")]
    public class DataTests
    {
        readonly SiteHost site;

        public DataTests(Site s) { site = s.Host; }

        static string SiteRoot
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "caldero.sln"))) dir = Path.GetDirectoryName(dir);
                return Path.Combine(dir, "011_Web", "src");
            }
        }

        [Fact]
        public void CustomerStatisticsCountAnEditorsArticlesInADateRange()
        {
            string name = "统计" + Guid.NewGuid().ToString("N").Substring(0, 6);
            int user = SiteDb.Insert("users", "userName, fullName, password, departmentId", name, name, "x", 1);
            int bigClass = SiteDb.Insert("bigClass", "name, templateId, adminId, isSystemItem", "统计栏目", 1, 1, 0);
            foreach (var a in new[] { new { Day = "2025-03-02", Passed = 1 }, new { Day = "2025-03-20", Passed = 0 }, new { Day = "2025-04-02", Passed = 1 } })
                SiteDb.Insert("news", "intactTitle, usersId, bigClassId, passed, updateTime, gradeId, gate", "稿件", user, bigClass, a.Passed, DateTime.Parse(a.Day), 1, 0);

            string query = "bigClassId=" + bigClass + "&st=2025-03-01&et=2025-03-31&un=";
            foreach (string page in new[] { "Customize/raltania/Stat.aspx", "Customize/syretec/Stat.aspx" })
            {
                string body = site.Get(page, query, false).Body;
                Assert.Matches("<td>" + name + "</td><td>2</td><td>1</td>", body.Replace("\r", "").Replace("\n", "").Replace(" ", ""));
            }
            // another column: none of them
            int other = SiteDb.Insert("bigClass", "name, templateId, adminId, isSystemItem", "空栏目", 1, 1, 0);
            Assert.Contains("未找到相应的记录", site.Get("Customize/raltania/Stat.aspx", "bigClassId=" + other + "&st=2025-03-01&et=2025-03-31&un=", false).Body);
        }

        [Fact]
        public void OpenInformationPagesListAndCountTheLatestItems()
        {
            string title = "公开" + Guid.NewGuid().ToString("N").Substring(0, 6);
            SiteDb.Insert("dgxxgk", "classid, classname, intactTitle, listTitle, updateTime", "7", "规划", title, "http://127.0.0.1/x.htm", DateTime.Now.AddYears(5));
            string script = site.Get("Customize/welvilia/xxgkLastNews.ashx", "rows=3", false).Body;
            Assert.StartsWith("document.write(", script);
            Assert.Contains(title, script);
        }
    }
}
