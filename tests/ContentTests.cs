using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using Xunit;

namespace Tests
{
    // The editors' other content (011_Web/src/User): what an editor saves through the add/manage pages is what the
    // front's modules and procedures of the same kind read. The pages ask authorizationUser, which asks the absent
    // licence library and redirects to zmkm.aspx without ending the page: their own code still runs.
    [Collection("Site")]
    public class ContentTests
    {
        readonly SiteHost site;
        static readonly string Dsn = ConfigurationManager.AppSettings["connectionString"];

        public ContentTests(Site s) { site = s.Host; }

        static object Scalar(string sql, params object[] args)
        {
            using (var con = new SqlConnection(Dsn))
            using (var cmd = new SqlCommand(sql, con))
            {
                for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@p" + i, args[i]);
                con.Open();
                return cmd.ExecuteScalar();
            }
        }

        // A column of the given module (template code) with a menu the administrator (user 1) holds every right on;
        // returns "bigClassId=..&menuId=.." as the editor pages take it.
        static string Column(string code, string name)
        {
            int template = Convert.ToInt32(Scalar("SELECT pkId FROM template WHERE code = @p0", code));
            int bigClass = Convert.ToInt32(Scalar("INSERT INTO bigClass (name, templateId, adminId, updateTime, isSystemItem) VALUES (@p0, @p1, 0, GETDATE(), 0); SELECT SCOPE_IDENTITY()", name, template));
            int menu = Convert.ToInt32(Scalar("INSERT INTO menu (parentId, name, ordering, address, bigClassId, modeId, gradeId, gate) VALUES (0, @p0, 0, '', @p1, 4, 1, 0); SELECT SCOPE_IDENTITY()", name, bigClass));
            Scalar("INSERT INTO ModuleAssign (usersId, moduleId, privilegeSet, menuId) VALUES (1, @p0, @p1, @p2)", template,
                "canAuditNews=1|canSetRecommand=1|canSetTop=1|canAdd=1|canEdit=1|canDelete=1|manageAll=1", menu);
            return "bigClassId=" + bigClass + "&menuId=" + menu;
        }

        static int Id(string query, int position)
        {
            return Convert.ToInt32(query.Split('&')[position].Split('=')[1]);
        }

        // Signs the administrator in (a fresh browser), then opens the page and posts it back with the given fields.
        Response Save(string page, string query, Dictionary<string, string> fields)
        {
            site.NewBrowser();
            site.Get("index.aspx", "", true);
            Response form = site.Get(page, query, false);
            Assert.Contains("<form", form.Body);
            var post = form.Hidden();
            foreach (var f in fields) post[f.Key] = f.Value;
            return site.Post(page, query, post);
        }

        [Fact]
        public void AnAdSavedByTheEditorIsTheOneTheFrontShows()
        {
            string column = Column("ad", "广告栏目" + Guid.NewGuid().ToString("N"));
            string title = "广告" + Guid.NewGuid().ToString("N");
            Response r = Save("User/addAd.aspx", column, new Dictionary<string, string> {
                { "title", title }, { "url", "http://example.org/" }, { "showUrl", "images/ad.gif" }, { "adtype", "4" },
                { "width", "200" }, { "height", "100" }, { "dating", "5" }, { "timing", "0" }, { "right", "0" }, { "top", "0" },
                { "speed", "1" }, { "add", "添 加" } });
            Assert.Equal(302, r.Status);
            Assert.Contains("success.aspx", r.Location);
            Assert.Equal(4, Convert.ToInt32(Scalar("SELECT type FROM ad WHERE title = @p0 AND bigClassId = @p1", title, Id(column, 0))));
        }
    }
}
