using System;
using System.Data;
using System.Data.SqlClient;
using DataAccess;
using Xunit;

namespace Tests
{
    // 002_DataAccess against the SQL Server stand-in (stubs/SqlServer) that .ci/services starts on 127.0.0.1:14330
    // with the site database from 011_Web/db/site.sql (connection string in tests/App.config).
    public class SqlServerTests
    {
        /// <summary>
        /// One Random is shared by all tests; Unique locks it because Random is not thread-safe.
        /// </summary>
        static readonly Random random = new Random();

        /// <summary>
        /// The name gets a seven-digit suffix, e.g. Unique("editor") gives "editor" followed by a
        /// number from 1000000 to 9999998.
        /// </summary>
        static string Unique(string prefix)
        {
            lock (random) return prefix + random.Next(1000000, 9999999);
        }

        static void Run(string sql, params SqlParameter[] parms)
        {
            new ModifyDataBase().RunProcForText(sql, parms);
        }

        /// <summary>
        /// UsersByNameAndPassword also records a login (see the login test), so each call here
        /// raises the user's loginNum. It returns null when no row matches.
        /// </summary>
        static DataRow User(string userName, string password)
        {
            DataTable t = new GetData().UsersByNameAndPassword(userName, password, "127.0.0.1").Tables["table"];
            return t.Rows.Count == 0 ? null : t.Rows[0];
        }

        [Fact]
        public void AspPropertySavedByModifyDataIsReadBackByGetData()
        {
            string url = Unique("http://site") + ".example/";
            DataTable t = new DataTable();
            t.Columns.Add("pkId", typeof(int));
            t.Columns.Add("url", typeof(string));
            t.Columns.Add("space", typeof(int));
            t.Columns.Add("usedImagesSpace", typeof(double));
            t.Columns.Add("usedBackupSpace", typeof(double));
            t.Columns.Add("usedSpace", typeof(double));
            t.Columns.Add("buildByAsp", typeof(string));
            // pkId is 0 here, and the url is unique to this run, so the read-back can find the
            // saved row by url.
            t.Rows.Add(0, url, 500, 1.5, 2.25, 3.75, "1");

            new ModifyData().AspProperty(t.Rows[0]);

            // A single match shows that AspProperty saved exactly one row for this url.
            DataRow[] found = new GetData().GetAspProperty().Tables[0].Select("url = '" + url + "'");
            Assert.Single(found);
            Assert.Equal(500, Convert.ToInt32(found[0]["space"]));
            Assert.Equal(2.25, Convert.ToDouble(found[0]["usedBackupSpace"]));
            Assert.Equal("1", found[0]["buildByAsp"]);
        }

        [Fact]
        public void RunProceReturnsTheOutputCount()
        {
            // A random layoutTemplateId keeps these menus apart from rows left by earlier runs.
            int layoutTemplateId = random.Next(100000, 999999);
            for (int i = 0; i < 3; i++)
            {
                Run("insert into menu (name, layoutTemplateId, gradeId) values (@name, @layoutTemplateId, 1)",
                    new SqlParameter("@name", "menu" + i), new SqlParameter("@layoutTemplateId", layoutTemplateId));
            }

            // Three menus were inserted with this id, so the count is 3; the next id has none of
            // this test's rows.
            Assert.Equal(3, ModifyData.QueryLayoutTemplateUsedCount(layoutTemplateId));
            Assert.Equal(0, ModifyData.QueryLayoutTemplateUsedCount(layoutTemplateId + 1));
        }

        [Fact]
        public void SqlErrorReachesTheCallerAsSqlException()
        {
            SqlException e = Assert.Throws<SqlException>(() => new GetData().GetSingleTable("noSuchTable", ""));
            // 208 is SQL Server's "invalid object name" error, raised for the missing table and
            // not caught by GetData.
            Assert.Equal(208, e.Number);
        }

        [Fact]
        public void UpdateRowUpdatesTheRowWithItsKeyOnly()
        {
            string first = Unique("editor"), second = Unique("editor");
            foreach (string name in new[] { first, second })
            {
                Run("insert into users (userName, fullName, password) values (@userName, 'before', 'pw')", new SqlParameter("@userName", name));
            }
            DataRow row = User(first, "pw");
            row["fullName"] = "after";
            // Two columns change, so updateRow must write both of them.
            row["manageAll"] = 4;

            Assert.True(ModifyData.updateRow(row, "users", "pkId"));

            Assert.Equal("after", User(first, "pw")["fullName"]);
            Assert.Equal(4, Convert.ToInt32(User(first, "pw")["manageAll"]));
            // The second user keeps "before", which shows the update's WHERE used only the pkId
            // key.
            Assert.Equal("before", User(second, "pw")["fullName"]);
        }

        [Fact]
        public void LoginFindsTheUserByNameAndPasswordAndRecordsTheLogin()
        {
            string name = Unique("编辑");
            Run("insert into users (userName, fullName, password, loginNum) values (@userName, '张三', 'secret', 2)", new SqlParameter("@userName", name));

            Assert.Null(User(name, "wrong"));
            DataRow row = User(name, "secret");
            Assert.Equal("张三", row["fullName"]);
            // The lookup raised loginNum from the inserted 2 to 3 and stored the address it was
            // given as loginIp.
            Assert.Equal(3, Convert.ToInt32(row["loginNum"]));
            Assert.Equal("127.0.0.1", row["loginIp"]);
        }

        [Fact]
        public void StatCountsEachVisitOfTheDay()
        {
            // Reads today's dayCount from the Stat rows, or 0 when today has no row yet.
            Func<int> today = () =>
            {
                foreach (DataRow r in new GetData().Stat().Tables[0].Rows)
                {
                    if (Convert.ToDateTime(r["statDate"]) == DateTime.Today) return Convert.ToInt32(r["dayCount"]);
                }
                return 0;
            };
            int before = today();

            ModifyData.stat();
            ModifyData.stat();

            // Each stat() call adds one visit, so two calls raise today's count by exactly 2.
            Assert.Equal(before + 2, today());
        }
    }
}
