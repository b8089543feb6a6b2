/*
 * Builds rows straight into the database with SiteDb, drives the customer pages and file tasks
 * over HTTP through the shared site host, and checks both the HTML answers and what the pages
 * leave in the database or on disk. Users sign in through AuthTests.SignIn, so each test that acts
 * as a user first calls NewBrowser to start with a clean set of cookies. The file-task test shares
 * the images/CymeVo folder with the site, and its finally block removes what it wrote there.
 */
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

        [Fact]
        public void CustomerStatisticsCountAnEditorsArticlesInADateRange()
        {
            // A random suffix keeps the name apart from rows left by earlier runs, so the row the
            // regex looks for belongs only to this test.
            string name = "统计" + Guid.NewGuid().ToString("N").Substring(0, 6);
            int user = SiteDb.Insert("users", "userName, fullName, password, departmentId", name, name, "x", 1);
            int bigClass = SiteDb.Insert("bigClass", "name, templateId, adminId, isSystemItem", "统计栏目", 1, 1, 0);
            // The first two articles fall inside the query's range and only one of them is passed,
            // so the expected row reads 2 then 1. The third article lies past the range's end and
            // must not be counted.
            foreach (var a in new[] { new { Day = "2025-03-02", Passed = 1 }, new { Day = "2025-03-20", Passed = 0 }, new { Day = "2025-04-02", Passed = 1 } })
                SiteDb.Insert("news", "intactTitle, usersId, bigClassId, passed, updateTime, gradeId, gate", "稿件", user, bigClass, a.Passed, DateTime.Parse(a.Day), 1, 0);

            string query = "bigClassId=" + bigClass + "&st=2025-03-01&et=2025-03-31&un=";
            foreach (string page in new[] { "Customize/raltania/Stat.aspx", "Customize/syretec/Stat.aspx" })
            {
                string body = site.Get(page, query, false).Body;
                // Line breaks and spaces are stripped so the match holds however the page lays out
                // its cells.
                Assert.Matches("<td>" + name + "</td><td>2</td><td>1</td>", body.Replace("\r", "").Replace("\n", "").Replace(" ", ""));
            }
            // another column: none of them
            int other = SiteDb.Insert("bigClass", "name, templateId, adminId, isSystemItem", "空栏目", 1, 1, 0);
            // A fresh column with no articles must give the page's empty-result message rather
            // than an empty table.
            Assert.Contains("未找到相应的记录", site.Get("Customize/raltania/Stat.aspx", "bigClassId=" + other + "&st=2025-03-01&et=2025-03-31&un=", false).Body);
        }

        /// <summary>
        /// Inserts an ordinary user (manageAll 0) whose password is stored as AuthTests.Md5 hashes
        /// it, so signing in with "pw" succeeds. Returns the new row's id.
        /// </summary>
        static int Editor(string name)
        {
            return SiteDb.Insert("users", "userName, fullName, password, manageAll, usersGroupId, isDel, examine, gradeId, departmentId, "
                + "networkTest, Auditing, topRight, recommandRight, readInfoType, isCalderoUser, photo",
                name, name, AuthTests.Md5("pw"), 0, 1, 0, 1, 1, 1, 0, 0, 0, 0, 0, 0, "");
        }

        // A file task (CymeVo): its owner, who manages the column, gives a template and the schools' list; a school
        // uploads its file; the owner downloads the submitted files as one zip.
        [Fact]
        public void ASchoolUploadsItsTaskFileAndTheOwnerDownloadsThem()
        {
            string u = Guid.NewGuid().ToString("N").Substring(0, 6), owner = "owner" + u, school = "school" + u;
            int ownerId = Editor(owner);
            Editor(school);
            int bigClass = SiteDb.Insert("bigClass", "name, templateId, adminId, isSystemItem", "收集" + u, 48, 1, 0);
            int menu = SiteDb.Insert("menu", "parentId, name, modeId, gradeId, bigClassId, ordering", 0, "收集" + u, 4, 1, bigClass, 0);
            // The manageAll=1 right on the column's menu is what lets the owner reach manageCymeVo
            // for this column.
            SiteDb.Insert("ModuleAssign", "usersId, moduleId, privilegeSet, menuId", ownerId, menu, "manageAll=1", menu);
            // the schools' list as the import of its sheet leaves it (the sheet is read through OleDb, which Mono lacks)
            string folder = Path.Combine(Site.Root, "images", "CymeVo"), cwd = Environment.CurrentDirectory;
            Directory.CreateDirectory(folder);
            var list = new System.Data.DataSet();
            System.Data.DataTable schools = list.Tables.Add("Users");
            foreach (string c in new[] { "UserName", "SchoolName", "Region" }) schools.Columns.Add(c);
            schools.Rows.Add(school, "一中" + u, "东区");
            // Writing the schema with the data keeps the table and column definitions beside the
            // single row.
            list.WriteXml(Path.Combine(folder, "users.xml"), System.Data.XmlWriteMode.WriteSchema);
            // The id stays 0 until the task row is found, so the finally block deletes a task
            // folder only when a task was made.
            int id = 0;
            try
            {
                site.NewBrowser();
                Assert.Equal(302, AuthTests.SignIn(site, owner, "pw").Status);
                string query = "ac=add&bigClassID=" + bigClass + "&menuID=" + menu;
                var fields = site.Get("User/manageCymeVo.aspx", query, false).Hidden();
                fields["AddTitle"] = "报表" + u;
                fields["AddMemo"] = "请填写";
                fields["AddSave"] = "保存";
                Response r = site.Post("User/manageCymeVo.aspx", query, fields, new Dictionary<string, KeyValuePair<string, byte[]>> {
                    { "AddFile", new KeyValuePair<string, byte[]>("报表.xls", Encoding.ASCII.GetBytes("template")) } });
                // Saving a task answers with a redirect, not with the page.
                Assert.Equal(302, r.Status);
                id = Convert.ToInt32(SiteDb.Scalar("SELECT ID FROM CymeVo WHERE Title = @p0", "报表" + u));

                site.NewBrowser();
                Assert.Equal(302, AuthTests.SignIn(site, school, "pw").Status);
                Response form = site.Get("Customize/GarneTia/CymeVo.aspx", "pkId=" + id, false);
                Assert.Contains("报表" + u, form.Body);
                fields = form.Hidden();
                fields["AddSave"] = "上传";
                // The same hidden fields serve both posts: first a .doc, which the page must
                // refuse, then an .xls.
                r = site.Post("Customize/GarneTia/CymeVo.aspx", "pkId=" + id, fields, new Dictionary<string, KeyValuePair<string, byte[]>> {
                    { "AddFile", new KeyValuePair<string, byte[]>("my.doc", Encoding.ASCII.GetBytes("wrong")) } });
                Assert.Contains("文件格式不正确", r.Body);
                r = site.Post("Customize/GarneTia/CymeVo.aspx", "pkId=" + id, fields, new Dictionary<string, KeyValuePair<string, byte[]>> {
                    { "AddFile", new KeyValuePair<string, byte[]>("my.xls", Encoding.ASCII.GetBytes("filled")) } });
                Assert.Contains("上传成功", r.Body);
                // The upload is renamed to the school's name from the list plus the uploaded
                // extension, under a folder named after the task id. For example, school "school"
                // + u becomes "一中" + u + ".xls" in images/CymeVo/<id>.
                Assert.Equal("filled", File.ReadAllText(Path.Combine(folder, id.ToString(), "一中" + u + ".xls")));

                site.NewBrowser();
                Assert.Equal(302, AuthTests.SignIn(site, owner, "pw").Status);
                // The download's answer is not checked; the test reads the zip the page leaves in
                // the task folder, named after the task title.
                site.Get("User/manageCymeVo.aspx", "ac=download&id=" + id + "&bigClassID=" + bigClass + "&menuID=" + menu, false);
                using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(Path.Combine(folder, id.ToString(), "报表" + u + ".zip")))
                {
                    // A count of one shows that only the school's file went into the zip.
                    Assert.Equal(1, (int)zip.Count);
                    Assert.Equal("filled", new StreamReader(zip.GetInputStream(zip.GetEntry("一中" + u + ".xls"))).ReadToEnd());
                }
            }
            finally
            {
                // The download changes the process's current directory, and later tests that use
                // relative paths would break unless it is restored here.
                Environment.CurrentDirectory = cwd;   // the download enters the task's folder
                File.Delete(Path.Combine(folder, "users.xml"));
                if (id > 0 && Directory.Exists(Path.Combine(folder, id.ToString()))) Directory.Delete(Path.Combine(folder, id.ToString()), true);
            }
        }

        [Fact]
        public void OpenInformationPagesListAndCountTheLatestItems()
        {
            string title = "公开" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // An update time years ahead makes this row newer than any row already in the table,
            // so it falls among the three rows asked for.
            SiteDb.Insert("dgxxgk", "classid, classname, intactTitle, listTitle, updateTime", "7", "规划", title, "http://127.0.0.1/x.htm", DateTime.Now.AddYears(5));
            string script = site.Get("Customize/welvilia/xxgkLastNews.ashx", "rows=3", false).Body;
            // The handler answers with script that writes the list into the calling page, not with
            // HTML.
            Assert.StartsWith("document.write(", script);
            Assert.Contains(title, script);
        }
    }
}
