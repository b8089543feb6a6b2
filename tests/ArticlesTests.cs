using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using DataAccess;
using Xunit;

namespace Tests
{
    // The editors' articles (User/addNews, myNews, myDraft, AuditingNews, MoveSaveForSingle, pushmark, PushWeixin, the
    // statistics pages) through the site's own pages, signed in as an editor or an auditor made here.
    [Collection("Site")]
    public class ArticlesTests
    {
        // Two columns the editor may write in (A, B: add/edit/delete), one it has no right to (C); the auditor may audit A.
        class Columns
        {
            public int A, MenuA, B, MenuB, C, MenuC;
            public string Editor, Auditor;
        }

        const string Password = "pw123";
        static Columns columns;
        static readonly object gate = new object();
        static readonly Random random = new Random();

        readonly SiteHost site;

        public ArticlesTests(Site s)
        {
            site = s.Host;
            lock (gate)
            {
                if (columns == null) columns = MakeColumns();
            }
        }

        static string Unique(string prefix)
        {
            lock (random) return prefix + random.Next(1000000, 9999999);
        }

        static string Dsn { get { return ConfigurationManager.AppSettings["connectionString"]; } }

        static object Scalar(string sql, params object[] args)
        {
            using (SqlConnection con = new SqlConnection(Dsn))
            using (SqlCommand cmd = new SqlCommand(sql, con))
            {
                for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
                con.Open();
                return cmd.ExecuteScalar();
            }
        }

        static int Insert(string sql, params object[] args)
        {
            return Convert.ToInt32(Scalar(sql + "; SELECT CAST(SCOPE_IDENTITY() AS int)", args));
        }

        static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "");
        }

        static Columns MakeColumns()
        {
            Columns c = new Columns();
            int admin = Convert.ToInt32(Scalar("SELECT pkId FROM users WHERE userName='admin'"));
            int department = Convert.ToInt32(Scalar("SELECT MIN(pkId) FROM department"));
            // an article's content template (addNews lists layoutTemplate type 0)
            if (Convert.ToInt32(Scalar("SELECT COUNT(*) FROM layoutTemplate WHERE layoutTemplateType=0")) == 0)
                Insert("INSERT INTO layoutTemplate (name, template, layoutTemplateType, issystem, adminId) VALUES (@p0, '', 0, 1, @p1)", "文章页", admin);
            Func<string, int> column = name => Insert("INSERT INTO bigClass (name, remark, templateId, adminId, updateTime, isSystemItem) VALUES (@p0, '', 1, @p1, GETDATE(), 0)", name, admin);
            Func<string, int, int> menu = (name, bigClass) => Insert("INSERT INTO menu (parentId, name, remark, ordering, address, bigClassId, modeId, gradeId, gate, newsTemplateId, isStatic) "
                + "VALUES (0, @p0, '', 1, '', @p1, 4, 1, 0, 0, 0)", name, bigClass);
            c.A = column(Unique("colA")); c.MenuA = menu(Unique("menuA"), c.A);
            c.B = column(Unique("colB")); c.MenuB = menu(Unique("menuB"), c.B);
            c.C = column(Unique("colC")); c.MenuC = menu(Unique("menuC"), c.C);
            Func<string, int> user = name => Insert("INSERT INTO users (userName, fullName, password, examine, gradeId, departmentId, manageAll, usersGroupId, readInfoType, topRight, recommandRight, isDel) "
                + "VALUES (@p0, @p0, @p1, 1, 1, @p2, 0, 1, 0, 0, 0, 0)", name, Md5(Password), department);
            c.Editor = Unique("editor");
            c.Auditor = Unique("auditor");
            int editor = user(c.Editor), auditor = user(c.Auditor);
            const string write = "canAdd=1|canEdit=1|canDelete=1|canAuditNews=0";
            Insert("INSERT INTO ModuleAssign (usersId, moduleId, privilegeSet, menuId) VALUES (@p0, 1, @p1, @p2)", editor, write, c.MenuA);
            Insert("INSERT INTO ModuleAssign (usersId, moduleId, privilegeSet, menuId) VALUES (@p0, 1, @p1, @p2)", editor, write, c.MenuB);
            Insert("INSERT INTO ModuleAssign (usersId, moduleId, privilegeSet, menuId) VALUES (@p0, 1, @p1, @p2)", auditor, "canAdd=1|canEdit=1|canDelete=1|canAuditNews=1", c.MenuA);
            return c;
        }

        void SignIn(string name)
        {
            site.NewBrowser();
            Response r = AuthTests.SignIn(site, name, Password);
            Assert.Equal(302, r.Status);
        }

        // The value a browser posts for a <select>: its selected option, else the first.
        static string Selected(string body, string name)
        {
            Match select = Regex.Match(body, "<select[^>]*name=\"" + Regex.Escape(name) + "\"[^>]*>(.*?)</select>", RegexOptions.Singleline);
            Assert.True(select.Success, "no select " + name);
            Match selected = Regex.Match(select.Groups[1].Value, "<option[^>]*selected=\"selected\"[^>]*value=\"([^\"]*)\"|<option[^>]*value=\"([^\"]*)\"[^>]*selected=\"selected\"");
            if (selected.Success) return HttpUtility.HtmlDecode(selected.Groups[1].Success && selected.Groups[1].Value != "" ? selected.Groups[1].Value : selected.Groups[2].Value);
            return HttpUtility.HtmlDecode(Regex.Match(select.Groups[1].Value, "<option[^>]*value=\"([^\"]*)\"").Groups[1].Value);
        }

        static string Input(string body, string name)
        {
            Match input = Regex.Match(body, "<input[^>]*name=\"" + Regex.Escape(name) + "\"[^>]*>");
            Assert.True(input.Success, "no input " + name);
            return HttpUtility.HtmlDecode(Regex.Match(input.Value, "value=\"([^\"]*)\"").Groups[1].Value);
        }

        // addNews.aspx of a column as the editor fills it in: the page's own values, a title and a text.
        Dictionary<string, string> ArticleForm(Response page, string title, string content)
        {
            Dictionary<string, string> f = page.Hidden();
            foreach (string text in new[] { "releasetime", "author", "authorMail", "copyFrom", "copyFromLink", "about", "defaultClick", "ValidDays", "autoPageCharNum", "readPoint", "listTitleUrl", "subheading" })
                f[text] = Input(page.Body, text);
            foreach (string select in new[] { "ddlspecial", "department", "gate", "grade", "itemType", "ValidDaysOption", "pageType" })
                f[select] = Selected(page.Body, select);
            f["intactTitle"] = title;
            f["author"] = "张老师";
            f["content1"] = content;
            return f;
        }

        string AddNewsQuery(int bigClass, int menu) { return "bigClassId=" + bigClass + "&menuId=" + menu + "&code=news"; }

        static DataRow News(string title)
        {
            DataTable t = new GetData().FillDataSet("select n.*, c.content from news n left join newsContent c on c.newsid = n.pkId where n.intactTitle=@t",
                CommandType.Text, new SqlParameter("@t", title)).Tables[0];
            return t.Rows.Count == 1 ? t.Rows[0] : null;
        }

        int Write(int bigClass, int menu, string title, string button, string buttonText)
        {
            Response page = site.Get("User/addNews.aspx", AddNewsQuery(bigClass, menu), false);
            Assert.Contains("intactTitle", page.Body);
            Dictionary<string, string> f = ArticleForm(page, title, "<p>" + title + "的正文</p>");
            f[button] = buttonText;
            site.Post("User/addNews.aspx", AddNewsQuery(bigClass, menu), f);
            DataRow row = News(title);
            Assert.NotNull(row);
            return Convert.ToInt32(row["pkId"]);
        }

        [Fact]
        public void AnArticleWaitsForAuditAndOnceAuditedShowsOnTheFront()
        {
            string title = Unique("校园新闻");
            SignIn(columns.Editor);
            int pkId = Write(columns.A, columns.MenuA, title, "btnOk", "添 加");
            DataRow row = News(title);
            Assert.Equal(0, Convert.ToInt32(row["passed"]));
            Assert.Equal(columns.A, Convert.ToInt32(row["bigClassId"]));
            Assert.Contains(title + "的正文", row["content"].ToString());
            Assert.Contains(title, site.Get("User/myNews.aspx", "", false).Body);
            Func<bool> onFront = () => new GetData().NewsByBigClassIdAndpassed(1, -1, columns.A, 1, 20, 1).Tables[0].Rows
                .Cast<DataRow>().Any(r => r["intactTitle"].ToString() == title);
            Assert.False(onFront());

            SignIn(columns.Auditor);
            Response audit = site.Get("User/AuditingNews.aspx", "", false);
            Assert.Contains(title, audit.Body);
            Dictionary<string, string> f = audit.Hidden();
            string box = Regex.Match(audit.Body, "name=\"([^\"]*cbthis)\"[^>]*>(?:(?!</tr>).)*" + Regex.Escape(title), RegexOptions.Singleline).Groups[1].Value;
            Assert.NotEqual("", box);
            f[box] = "on";
            f["hfidstr"] = "," + pkId + ",";
            f["hftitlestr"] = title;
            f["btnPass"] = "审核通过";
            Response passed = site.Post("User/AuditingNews.aspx", "", f);
            Assert.Contains("操作成功 1 行", passed.Body);
            Assert.Equal(1, Convert.ToInt32(News(title)["passed"]));
            Assert.True(onFront());
        }
    }
}
