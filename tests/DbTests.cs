using System;
using System.Data;
using System.Data.SqlClient;
using DataAccess;
using Xunit;

namespace Tests
{
    // The two databases the SQL Server stand-in makes from 011_Web/db/ (site) and 011_Web/db/asp/ (siteasp) at start
    // (.ci/services), used through 002_DataAccess as the site uses them.
    public class DbTests
    {
        static readonly Random random = new Random();

        static string Unique(string prefix)
        {
            lock (random) return prefix + random.Next(1000000, 9999999);
        }

        static DataTable Links(string name)
        {
            return new GetData().FillDataSet("select * from link where name=@name", CommandType.Text,
                new SqlParameter("@name", name)).Tables[0];
        }

        // As User/addLetterLink and manageLetterLink do: a new row saved by updateRow, changed and saved again, then
        // deleted by delRow; each finds its row by the table's key alone.
        [Fact]
        public void UpdateRowInsertsAndUpdatesATableRowAndDelRowDeletesIt()
        {
            string name = Unique("link");
            DataTable t = Links(name);
            DataRow dr = t.NewRow();
            t.Rows.Add(dr);
            dr["pkId"] = 0;
            dr["name"] = name;
            dr["url"] = "http://127.0.0.1/";
            dr["passed"] = 0;
            dr["updateTime"] = DateTime.Now;

            Assert.True(ModifyData.updateRow(dr, "link", "pkid"));
            DataTable saved = Links(name);
            Assert.Equal(1, saved.Rows.Count);
            int pkId = Convert.ToInt32(saved.Rows[0]["pkId"]);
            Assert.NotEqual(0, pkId);

            saved.Rows[0]["passed"] = 1;
            Assert.True(ModifyData.updateRow(saved.Rows[0], "link", "pkId"));
            Assert.Equal(1, Convert.ToInt32(Links(name).Rows[0]["passed"]));
            Assert.Equal("http://127.0.0.1/", Links(name).Rows[0]["url"]);

            Assert.True(DeleteData.delRow(pkId, "link", "pkid"));
            Assert.Equal(0, Links(name).Rows.Count);
            Assert.False(DeleteData.delRow(pkId, "link", "pkid"));
        }

        // The public articles of the ASP app database (connectionStringASP): saved, listed a page at a time, read, deleted.
        [Fact]
        public void PublicNewsIsSavedListedAndDeletedInTheAspAppDatabase()
        {
            string title = Unique("公共文章");
            DataTable t = new DataTable();
            foreach (string c in new[] { "pkID", "intactTitle", "subheading", "useListTitle", "isTop", "content", "editor",
                "updateTime", "updateIP", "passed", "Author", "AuthorMail", "CopyFrom", "copyFromLink", "about" })
            {
                t.Columns.Add(c);
            }
            t.Columns["pkID"].DataType = typeof(int);
            t.Rows.Add(0, title, "", 0, 1, "正文", "admin", DateTime.Now, "127.0.0.1", 1, "作者", "", "", "", "");
            new ModifyData().NewsASPAPP(t.Rows[0]);

            int pageCount = 0, recordCount = 0;
            DataTable page = new GetData().GetPublicNewsListAll(1, 1000, ref pageCount, ref recordCount).Tables[0];
            DataRow[] mine = page.Select("intactTitle='" + title + "'");
            Assert.Single(mine);
            Assert.True(recordCount >= 1);
            Assert.Equal((recordCount + 999) / 1000, pageCount);
            int pkId = Convert.ToInt32(mine[0]["pkID"]);
            Assert.Equal("正文", new GetData().GetPublicNewsByPkId(pkId).Tables[0].Rows[0]["content"]);

            new GetData().DeletePublicNewsASPAPP(pkId);
            Assert.Equal(0, new GetData().GetPublicNewsByPkId(pkId).Tables[0].Rows.Count);
        }

        // A new install's administrator: admin / admin, the password kept as the MD5 the login compares.
        [Fact]
        public void TheFirstAdministratorSignsInAsSuperAdministrator()
        {
            string md5 = AuthTests.Md5("admin");
            DataTable t = new GetData().UsersByNameAndPassword("admin", md5, "127.0.0.1").Tables["table"];

            Assert.Equal(1, t.Rows.Count);
            Assert.Equal(4, Convert.ToInt32(t.Rows[0]["manageAll"]));
            Assert.Equal(1, Convert.ToInt32(t.Rows[0]["examine"]));
            Assert.Equal(0, Convert.ToInt32(t.Rows[0]["isDel"]));
            Assert.Equal(1, new GetData().UsersByPkId(Convert.ToInt32(t.Rows[0]["pkId"])).Tables[0].Rows.Count);
        }
    }
}
