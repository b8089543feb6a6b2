/*
 * Drives the site's editor and auditor pages the way a browser would and checks the outcome
 * directly in the site's SQL Server database. Each test builds its form from the page it fetched
 * (hidden fields, shown text boxes and selects), changes a few values and posts it through the
 * shared SiteHost, then reads the rows back with Scalar, Table or News. The seed columns and users
 * are made once per process in the constructor and then shared, and names come from Unique so
 * tests on one database keep apart. Settings held in the site's domain are switched through
 * site.Call and switched back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using PushPlatform;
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
            /// <summary>
            /// A, B and C are bigClass ids, and MenuA, MenuB and MenuC are the menu rows pointing
            /// at them; rights are granted per menu, so a test names both. Editor and Auditor are
            /// generated user names whose password is Password.
            /// </summary>
            public int A, MenuA, B, MenuB, C, MenuC;
            public string Editor, Auditor;
        }

        const string Password = "pw123";
        /// <summary>
        /// Shared by all instances: xUnit builds a new class instance for each test, so without
        /// this static field and the lock on gate the seed rows would be inserted again for every
        /// test.
        /// </summary>
        static Columns columns;
        static readonly object gate = new object();
        /// <summary>
        /// Random is not safe for concurrent use, so each draw from it takes a lock on the instance
        /// itself (Unique and the unit type draw).
        /// </summary>
        static readonly Random random = new Random();

        readonly SiteHost site;

        public ArticlesTests(Site s)
        {
            site = s.Host;
            // Only the first constructor to get here seeds; later ones, even when running at the
            // same time, wait on the lock and then find columns already set.
            lock (gate)
            {
                if (columns == null) columns = MakeColumns();
            }
        }

        static string Unique(string prefix)
        {
            // Appends a seven-digit number from 1000000 to 9999999, so "colA" becomes something
            // like "colA4821937"; News looks articles up by such a title, so two draws of the same
            // number would make it return null.
            lock (random) return prefix + random.Next(1000000, 9999999);
        }

        // the site database on the stand-in (tests/App.config); System.Web takes this domain's configuration over once
        // the site has run
        const string Dsn = "server=127.0.0.1,14330;uid=sa;pwd=x;database=site";

        static object Scalar(string sql, params object[] args)
        {
            using (SqlConnection con = new SqlConnection(Dsn))
            using (SqlCommand cmd = new SqlCommand(sql, con))
            {
                // Arguments bind by position as @p0, @p1 and so on, matching the names in the SQL
                // text; a null argument is sent as DBNull so SQL sees NULL.
                for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
                con.Open();
                // Returns the first column of the first row, or null when the batch returns no
                // rows; each call opens and disposes its own connection.
                return cmd.ExecuteScalar();
            }
        }

        static int Insert(string sql, params object[] args)
        {
            // SCOPE_IDENTITY runs in the same batch and scope as the INSERT, so it yields the
            // identity this statement created even while other sessions insert into the same
            // table.
            return Convert.ToInt32(Scalar(sql + "; SELECT CAST(SCOPE_IDENTITY() AS int)", args));
        }

        /// <summary>
        /// Seeds the shared fixture. It needs an existing user named admin and at least one
        /// department row, and it adds an article layout template only when none of type 0 exists.
        /// Each column gets templateId 1 and a menu of modeId 4 pointing at it. Each user is stored
        /// with the MD5 of Password through AuthTests.Md5, so AuthTests.SignIn accepts Password.
        /// </summary>
        static Columns MakeColumns()
        {
            Columns c = new Columns();
            // The admin user's id becomes each column's adminId; the lowest department id becomes
            // each seeded user's department.
            int admin = Convert.ToInt32(Scalar("SELECT pkId FROM users WHERE userName='admin'"));
            int department = Convert.ToInt32(Scalar("SELECT MIN(pkId) FROM department"));
            // an article's content template (addNews lists layoutTemplate type 0)
            if (Convert.ToInt32(Scalar("SELECT COUNT(*) FROM layoutTemplate WHERE layoutTemplateType=0")) == 0)
                Insert("INSERT INTO layoutTemplate (name, template, layoutTemplateType, issystem, adminId) VALUES (@p0, '', 0, 1, @p1)", "文章页", admin);
            Func<string, int> column = name => Insert("INSERT INTO bigClass (name, remark, templateId, adminId, updateTime, isSystemItem) VALUES (@p0, '', 1, @p1, GETDATE(), 0)", name, admin);
            Func<string, int, int> menu = (name, bigClass) => Insert("INSERT INTO menu (parentId, name, remark, ordering, address, bigClassId, modeId, gradeId, gate, newsTemplateId, isStatic) "
                + "VALUES (0, @p0, '', 1, '', @p1, 4, 1, 0, 0, 0)", name, bigClass);
            // Each column and menu gets a fresh random name, so the fixture does not clash with
            // rows from earlier runs on the same database.
            c.A = column(Unique("colA")); c.MenuA = menu(Unique("menuA"), c.A);
            c.B = column(Unique("colB")); c.MenuB = menu(Unique("menuB"), c.B);
            c.C = column(Unique("colC")); c.MenuC = menu(Unique("menuC"), c.C);
            Func<string, int> user = name => Insert("INSERT INTO users (userName, fullName, password, examine, gradeId, departmentId, manageAll, usersGroupId, readInfoType, topRight, recommandRight, isDel) "
                + "VALUES (@p0, @p0, @p1, 1, 1, @p2, 0, 1, 0, 0, 0, 0)", name, AuthTests.Md5(Password), department);
            // The user names are random as well; their ids are needed only for the rights rows
            // below.
            c.Editor = Unique("editor");
            c.Auditor = Unique("auditor");
            int editor = user(c.Editor), auditor = user(c.Auditor);
            const string write = "canAdd=1|canEdit=1|canDelete=1|canAuditNews=0";
            // Rights live in ModuleAssign, one row per user and menu: the editor gets write rights
            // on MenuA and MenuB and no row at all for MenuC, which is what makes C the refused
            // column.
            Insert("INSERT INTO ModuleAssign (usersId, moduleId, privilegeSet, menuId) VALUES (@p0, 1, @p1, @p2)", editor, write, c.MenuA);
            Insert("INSERT INTO ModuleAssign (usersId, moduleId, privilegeSet, menuId) VALUES (@p0, 1, @p1, @p2)", editor, write, c.MenuB);
            // The auditor may also add, edit and delete in A, which lets tests write articles as
            // the auditor as well as audit them.
            Insert("INSERT INTO ModuleAssign (usersId, moduleId, privilegeSet, menuId) VALUES (@p0, 1, @p1, @p2)", auditor, "canAdd=1|canEdit=1|canDelete=1|canAuditNews=1", c.MenuA);
            return c;
        }

        void SignIn(string name)
        {
            // A fresh browser drops the previous user's session cookie, so a test can switch
            // between editor and auditor; the assertion requires the sign-in to answer with a
            // redirect.
            site.NewBrowser();
            Response r = AuthTests.SignIn(site, name, Password);
            Assert.Equal(302, r.Status);
        }

        // The value a browser posts for a <select>: its selected option, else the first.
        static string Selected(string body, string name)
        {
            // The select is found by its exact name attribute, then an option marked
            // selected="selected" with its value after that mark (group 1) or before it (group 2);
            // without such an option the first option's value is returned, HTML-decoded, so
            // <option value="a&amp;b"> gives "a&b".
            Match select = Regex.Match(body, "<select[^>]*name=\"" + Regex.Escape(name) + "\"[^>]*>(.*?)</select>", RegexOptions.Singleline);
            Assert.True(select.Success, "no select " + name);
            Match selected = Regex.Match(select.Groups[1].Value, "<option[^>]*selected=\"selected\"[^>]*value=\"([^\"]*)\"|<option[^>]*value=\"([^\"]*)\"[^>]*selected=\"selected\"");
            if (selected.Success) return System.Net.WebUtility.HtmlDecode(selected.Groups[1].Success && selected.Groups[1].Value != "" ? selected.Groups[1].Value : selected.Groups[2].Value);
            return System.Net.WebUtility.HtmlDecode(Regex.Match(select.Groups[1].Value, "<option[^>]*value=\"([^\"]*)\"").Groups[1].Value);
        }

        static string Input(string body, string name)
        {
            // attribute values may hold '>' (a hidden field's HTML)
            foreach (Match input in Regex.Matches(body, "<input((?:\\s+[\\w:-]+=\"[^\"]*\")*)\\s*/?>"))
            {
                // The tag pattern reads only a run of quoted attributes, so a '>' inside a value
                // does not end the match; the name must appear as name="..." with a leading space
                // and closing quote, so looking for "author" does not match name="authorMail".
                if (!input.Groups[1].Value.Contains(" name=\"" + name + "\"")) continue;
                // Returns "" when the matching tag has no value attribute; the first input with
                // that name wins.
                return System.Net.WebUtility.HtmlDecode(Regex.Match(input.Groups[1].Value, " value=\"([^\"]*)\"").Groups[1].Value);
            }
            // Assert.True(false) throws, so a missing input fails the test with its name; the
            // return after it only satisfies the compiler.
            Assert.True(false, "no input " + name);
            return null;
        }

        // addNews.aspx of a column as the editor fills it in: the page's own values, a title and a text.
        Dictionary<string, string> ArticleForm(Response page, string title, string content)
        {
            // Hidden() supplies the page's hidden fields such as the view state, which an ASP.NET
            // postback needs. Each listed text box and select is then posted with the value the
            // page showed, so only the title, the author and the content differ from an untouched
            // form.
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

        /// <summary>
        /// For column 12 with menu 34 this gives "bigClassId=12&amp;menuId=34&amp;code=news"; the
        /// GET and the POST of a form use the same query.
        /// </summary>
        string AddNewsQuery(int bigClass, int menu) { return "bigClassId=" + bigClass + "&menuId=" + menu + "&code=news"; }

        static DataTable Table(string sql, CommandType type, params SqlParameter[] args)
        {
            using (SqlConnection con = new SqlConnection(Dsn))
            using (SqlDataAdapter da = new SqlDataAdapter(sql, con))
            {
                // The command type lets the same helper fill from a stored procedure (OnFront) or
                // from SQL text.
                da.SelectCommand.CommandType = type;
                // A SqlParameter can belong to only one command, so callers create new parameters
                // for every call.
                da.SelectCommand.Parameters.AddRange(args);
                DataTable t = new DataTable();
                da.Fill(t);
                return t;
            }
        }

        static DataRow News(string title)
        {
            // The left join keeps an article that has no newsContent row, whose content is then
            // DBNull.
            DataTable t = Table("select n.*, c.content from news n left join newsContent c on c.newsid = n.pkId where n.intactTitle=@t",
                CommandType.Text, new SqlParameter("@t", title));
            // Null both when no article has the title and when more than one has it, so callers
            // treat a duplicate title like an absent row.
            return t.Rows.Count == 1 ? t.Rows[0] : null;
        }

        // the front page's list of a column's passed articles (procedure GetNewsByBigClassIdAndpassed, as GetData calls it)
        static bool OnFront(int bigClass, string title)
        {
            // Asks for grade 1, gate -1 and page 1 of up to 100 passed articles of the column;
            // only those rows are searched for the title.
            return Table("GetNewsByBigClassIdAndpassed", CommandType.StoredProcedure, new SqlParameter("@gradeId", 1), new SqlParameter("@gateId", -1),
                new SqlParameter("@bigClassId", bigClass), new SqlParameter("@currentPage", 1), new SqlParameter("@pageSize", 100), new SqlParameter("@passed", 1))
                .Rows.Cast<DataRow>().Any(r => r["intactTitle"].ToString() == title);
        }

        int Write(int bigClass, int menu, string title, string button, string buttonText, string picture = null)
        {
            Response page = site.Get("User/addNews.aspx", AddNewsQuery(bigClass, menu), false);
            // The form must show intactTitle: a column without the right answers with a redirect
            // instead (see AColumnWithoutTheRightIsRefused), so the test fails here rather than at
            // the post.
            Assert.Contains("intactTitle", page.Body);
            Dictionary<string, string> f = ArticleForm(page, title, "<p>" + title + "的正文</p>");
            // the picture the editor chose (the page's picker fills imageName with its address on the site)
            if (picture != null) f["imageName"] = f["imageName"].Substring(0, f["imageName"].IndexOf("/Images/") + 1) + picture;
            // ASP.NET raises the click of the button whose name comes with the post, so the
            // button's name and text choose between adding and saving a draft. The picture step
            // before keeps imageName up to the slash before "/Images/": for example
            // "../Images/uploadfiles/nopic.gif" with "images/uploadfiles/default.jpg" gives
            // "../images/uploadfiles/default.jpg".
            f[button] = buttonText;
            site.Post("User/addNews.aspx", AddNewsQuery(bigClass, menu), f);
            // The row is found by its title after the post, so Write fails here whenever the page
            // refused the article.
            DataRow row = News(title);
            Assert.NotNull(row);
            // The article's pkId is returned for later queries, postbacks and direct updates.
            return Convert.ToInt32(row["pkId"]);
        }

        [Fact]
        public void AnArticleWaitsForAuditAndOnceAuditedShowsOnTheFront()
        {
            string title = Unique("校园新闻");
            SignIn(columns.Editor);
            int pkId = Write(columns.A, columns.MenuA, title, "btnOk", "添 加");
            DataRow row = News(title);
            // passed 0 marks an article waiting for audit; the front list asks only for passed
            // ones.
            Assert.Equal(0, Convert.ToInt32(row["passed"]));
            Assert.Equal(columns.A, Convert.ToInt32(row["bigClassId"]));
            Assert.Contains(title + "的正文", row["content"].ToString());
            // The waiting article shows on the editor's own list but not yet in the front list.
            Response mine = site.Get("User/myNews.aspx", "", false);
            Assert.Contains(title, mine.Body);
            Assert.False(OnFront(columns.A, title));

            SignIn(columns.Auditor);
            Response audit = site.Get("User/AuditingNews.aspx", "", false);
            // The auditor sees it among the articles waiting in a column he may audit.
            Assert.Contains(title, audit.Body);
            Dictionary<string, string> f = audit.Hidden();
            // The pattern takes the name ending in cbthis and then requires the title before the
            // next </tr>, so it picks the check box of this article's row and not that of another
            // waiting one.
            string box = Regex.Match(audit.Body, "name=\"([^\"]*cbthis)\"[^>]*>(?:(?!</tr>).)*" + Regex.Escape(title), RegexOptions.Singleline).Groups[1].Value;
            Assert.NotEqual("", box);
            f[box] = "on";
            // The chosen ids are posted between commas, for example ",57,", with the titles beside
            // them.
            f["hfidstr"] = "," + pkId + ",";
            f["hftitlestr"] = title;
            f["btnPass"] = "审核通过";
            Response passed = site.Post("User/AuditingNews.aspx", "", f);
            // The page reports how many rows it changed, and one is expected.
            Assert.Contains("操作成功 1 行", passed.Body);
            Assert.Equal(1, Convert.ToInt32(News(title)["passed"]));
            Assert.True(OnFront(columns.A, title));
        }

        // the postback target of a row's LinkButton (e.g. "edit") in the row that shows the title
        static string RowButton(string body, string title, string id)
        {
            // The row is the first <tr> that holds the title before its own </tr>. Inside it, the
            // __doPostBack target ending in "$" plus the id is taken, whether its quotes are
            // written as &#39; (group 1) or as ' (group 2).
            Match row = Regex.Match(body, "<tr[^>]*>(?:(?!</tr>).)*" + Regex.Escape(title) + "(?:(?!</tr>).)*</tr>", RegexOptions.Singleline);
            Assert.True(row.Success, "no row " + title);
            Match target = Regex.Match(row.Value, "__doPostBack\\(&#39;([^&]*\\$" + id + ")&#39;|__doPostBack\\('([^']*\\$" + id + ")'");
            Assert.True(target.Success, "no " + id + " in the row of " + title);
            return target.Groups[1].Success && target.Groups[1].Value != "" ? target.Groups[1].Value : target.Groups[2].Value;
        }

        [Fact]
        public void ADraftIsSavedAndReopened()
        {
            string title = Unique("草稿");
            SignIn(columns.Editor);
            int pkId = Write(columns.A, columns.MenuA, title, "btnDraft", "存草稿");
            // A draft is stored with passed 3, and myNews does not list it.
            Assert.Equal(3, Convert.ToInt32(News(title)["passed"]));
            Assert.DoesNotContain(title, site.Get("User/myNews.aspx", "", false).Body);

            Response drafts = site.Get("User/myDraft.aspx", "", false);
            Assert.Contains(title, drafts.Body);
            Dictionary<string, string> f = drafts.Hidden();
            // Posting the LinkButton's name as __EVENTTARGET with an empty __EVENTARGUMENT is what
            // the browser's __doPostBack sends, and it makes the page raise that button's click.
            f["__EVENTTARGET"] = RowButton(drafts.Body, title, "edit");
            f["__EVENTARGUMENT"] = "";
            Response open = site.Post("User/myDraft.aspx", "", f);
            Assert.Equal(302, open.Status);
            // Opening the draft redirects to addNews with the column's query plus the article's
            // pkId; the next request follows it by taking everything after the '?'.
            Assert.Contains("addNews.aspx?bigClassId=" + columns.A + "&menuId=" + columns.MenuA + "&code=news&pkId=" + pkId, open.Location);

            Response editor = site.Get("User/addNews.aspx", open.Location.Substring(open.Location.IndexOf('?') + 1), false);
            // The reopened form reads back the saved title.
            Assert.Equal(title, Input(editor.Body, "intactTitle"));
            // The reopened form's button shows a different text from the one that adds a new
            // article, and the content box holds the saved HTML exactly as written.
            Assert.Equal("提 交", Input(editor.Body, "btnOk"));
            Assert.Equal("<p>" + title + "的正文</p>", Input(editor.Body, "content1"));
        }

        [Fact]
        public void AnArticleMovesToAnotherColumnOfTheEditor()
        {
            string title = Unique("移动");
            SignIn(columns.Editor);
            int pkId = Write(columns.A, columns.MenuA, title, "btnOk", "添 加");

            // the column picker offers the editor's other column of the same module type, not the one it has no right to
            Response picker = site.Get("User/MoveSaveForSingle.aspx", "menuID=" + columns.MenuA + "&oid=" + pkId, false);
            // Option attributes may come in either order, so both orders are accepted; B's option
            // must carry B's own menu id in MenuID.
            Assert.Matches("<option[^>]*value=\"" + columns.B + "\"[^>]*MenuID=\"" + columns.MenuB + "\"|<option[^>]*MenuID=\"" + columns.MenuB + "\"[^>]*value=\"" + columns.B + "\"", picker.Body);
            Assert.DoesNotContain("value=\"" + columns.C + "\"", picker.Body);
            // A is absent because it is the article's own column, and C because the editor has no
            // right there.
            Assert.DoesNotContain("value=\"" + columns.A + "\"", picker.Body);

            Response mine = site.Get("User/myNews.aspx", "", false);
            Dictionary<string, string> f = mine.Hidden();
            // myNews takes the move from these hidden fields directly, so the picker page above is
            // only checked, not used for the move.
            f["MoveTargetBigClassID"] = columns.B.ToString();
            f["MoveTargetMenuID"] = columns.MenuB.ToString();
            f["MoveObjectId"] = pkId.ToString();
            f["btnMoveSave"] = "移动";
            // After the move the article row points at both B and B's menu.
            site.Post("User/myNews.aspx", "", f);
            DataRow row = News(title);
            Assert.Equal(columns.B, Convert.ToInt32(row["bigClassId"]));
            Assert.Equal(columns.MenuB, Convert.ToInt32(row["MenuId"]));
        }

        [Fact]
        public void AListTitleLeftEmptyIsRefused()
        {
            string title = Unique("列表标题");
            SignIn(columns.Editor);
            Response page = site.Get("User/addNews.aspx", AddNewsQuery(columns.A, columns.MenuA), false);
            Dictionary<string, string> f = ArticleForm(page, title, "<p>正文</p>");
            // Checking useListTitle with an empty listTitleUrl must bring back the error message.
            f["useListTitle"] = "on";
            f["listTitleUrl"] = "";
            f["btnOk"] = "添 加";
            Response r = site.Post("User/addNews.aspx", AddNewsQuery(columns.A, columns.MenuA), f);
            Assert.Contains("使用列表标题时不能为空", r.Body);
            // The refused post saved no row with the title.
            Assert.Null(News(title));
        }

        [Fact]
        public void AColumnWithoutTheRightIsRefused()
        {
            // authorizationUser finds no right of the editor on the column's menu: he is sent to the sign-in page and
            // the article form is not shown
            SignIn(columns.Editor);
            Response r = site.Get("User/addNews.aspx", AddNewsQuery(columns.C, columns.MenuC), false);
            Assert.Equal(302, r.Status);
            Assert.EndsWith("zmkm.aspx", r.Location);
            Assert.DoesNotContain("intactTitle", r.Body);
            // The refusal leaves the editor signed in: column A still opens in the same browser.
            Assert.Contains("intactTitle", site.Get("User/addNews.aspx", AddNewsQuery(columns.A, columns.MenuA), false).Body);
        }

        // Run in the site's application domain (SiteHost.Call): the push switches of the site's settings, which the site
        // reads from sitePara at its start (Common.Config.IsPushwx, IsPushwk).
        public static void PushOn() { Common.Config.IsPushwx = 1; Common.Config.IsPushwk = 1; }
        /// <summary>
        /// Both switches go back to 0 in each push test's finally block, so a failing push test
        /// does not leave pushing on for later tests; the sitePara rows are not changed by either
        /// method.
        /// </summary>
        public static void PushOff() { Common.Config.IsPushwx = 0; Common.Config.IsPushwk = 0; }

        static void SitePara(string type, string code, string value)
        {
            // Inserts the row when the type and code pair is missing, otherwise updates its value;
            // the rows stay after the test.
            Scalar("IF NOT EXISTS (SELECT * FROM sitePara WHERE ptype=@p0 AND pcode=@p1) INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES (@p0, @p1, @p2, 0, '')"
                + " ELSE UPDATE sitePara SET pvalue=@p2 WHERE ptype=@p0 AND pcode=@p1", type, code, value);
        }

        [Fact]
        public void APushToWeChatCarriesTheArticlesTitle()
        {
            // the WeChat account (sitePara group mobile); its API is the stand-in at the site's weixinApi address
            SitePara("mobile", "wxname", "校园公众号");
            SitePara("mobile", "wxappid", "wx-app");
            SitePara("mobile", "wxappsecret", "wx-secret");
            string title = Unique("推送");
            SignIn(columns.Editor);
            int pkId = Write(columns.A, columns.MenuA, title, "btnOk", "添 加", "images/uploadfiles/default.jpg");
            // The article is marked passed directly in the database, skipping the audit pages.
            Scalar("UPDATE news SET passed=1 WHERE pkId=@p0", pkId);

            // The platform listens on port 18090 and is given two follower ids, which the mass
            // send must address (checked below); it records each request in Received and is
            // disposed at the end of the using block.
            using (PushPlatform.PushPlatformStandIn platform = new PushPlatform.PushPlatformStandIn(18090, "follower-1", "follower-2"))
            {
                platform.Start();
                // The push switches are turned on inside the site's domain only once the platform
                // is started, and the try/finally turns them off again even when a page fails.
                site.Call("Tests.ArticlesTests", "PushOn");
                try
                {
                    // pushmark queues the passed article for WeChat
                    Response mark = site.Get("User/pushmark.aspx", "pkid=" + pkId, false);
                    Dictionary<string, string> f = mark.Hidden();
                    f["chkWeixin"] = "on";
                    f["edit"] = "确 定";
                    // The post must answer with the message that the article was added to the
                    // WeChat queue.
                    Assert.Contains("已添加到微信", site.Post("User/pushmark.aspx", "pkid=" + pkId, f).Body);
                    // The queued row is in pushnews with type weixin and the state text the queue
                    // holds before sending.
                    Assert.Equal("未推送", Scalar("SELECT state FROM pushnews WHERE type='weixin' AND newsid=@p0", pkId));

                    // PushWeixin shows the queue and sends it: token, thumb, news, followers, mass send
                    Response page = site.Get("User/PushWeixin.aspx", "", false);
                    Assert.Contains(title, page.Body);
                    f = page.Hidden();
                    // The push form's text boxes are posted as the page filled them from the
                    // queued article, with an empty description.
                    foreach (string text in new[] { "intactTitle", "txtAuthor", "tburl" }) f[text] = Input(page.Body, text);
                    f["tbDescript"] = "";
                    f["ok"] = "推 送";
                    site.Post("User/PushWeixin.aspx", "", f);
                }
                finally
                {
                    site.Call("Tests.ArticlesTests", "PushOff");
                }
                // Single requires exactly one news upload, and its JSON must hold the article's
                // title.
                Received news = platform.Received.Single(r => r.Path == "/cgi-bin/media/uploadnews");
                Assert.Contains("\"title\":\"" + title + "\"", news.Body);
                Assert.Contains("access_token=stand-in-token", news.Query);
                // A thumbnail upload of type image is expected because Write gave this article a
                // picture.
                Assert.Contains(platform.Received, r => r.Path == "/cgi-bin/media/upload" && r.Query.Contains("type=image"));
                Received send = platform.Received.Single(r => r.Path == "/cgi-bin/message/mass/send");
                // The mass send addresses the follower ids given to the platform, in that order.
                Assert.Contains("\"touser\":[\"follower-1\",\"follower-2\"]", send.Body);
            }
            // After the send, the queue row's state holds the result text; it is checked once the
            // platform has been disposed.
            Assert.Equal("code:1,msg:推送成功!", Scalar("SELECT state FROM pushnews WHERE type='weixin' AND newsid=@p0", pkId));
        }

        [Fact]
        public void TheUnitStatisticsExportListsTheUnitsArticles()
        {
            // a unit (UserApply) whose account is the editor; its articles, and another editor's that is no unit
            string unit = Unique("unit");
            // The unit's account is the editor, so the editor's articles count as the unit's; the
            // unit has type 1.
            int unitId = Insert("INSERT INTO UserApply (UnitType, UnitName, UserName) VALUES (1, @p0, @p1)", unit, columns.Editor);
            string title = Unique("unitnews"), other = Unique("othernews");
            SignIn(columns.Editor);
            int pkId = Write(columns.A, columns.MenuA, title, "btnOk", "添 加");
            SignIn(columns.Auditor);
            Write(columns.A, columns.MenuA, other, "btnOk", "添 加");
            // Only the editor's article is passed and given the auditor as AuditUserID; the second
            // one was written by the auditor, who has no unit, and stays waiting.
            Scalar("UPDATE news SET passed=1, AuditUserID=(SELECT pkId FROM users WHERE userName=@p1) WHERE pkId=@p0", pkId, columns.Auditor);

            // No start or end date, the URL-encoded word for every unit type, and the unit chosen
            // by its id.
            string query = "st=&et=&utype=" + System.Net.WebUtility.UrlEncode("全部") + "&un=" + unitId;
            Response page = site.Get("Customize/BrineRia/UnitStat.aspx", query, false);
            Assert.Equal(200, page.Status);
            Assert.Contains(title, page.Body);
            Assert.DoesNotContain(other, page.Body);
            Assert.Contains(unit, page.Body);

            Dictionary<string, string> f = page.Hidden();
            f["txtStartDate"] = "";
            f["txtEndDate"] = "";
            f["txttype"] = "全部";
            f["txtsource"] = unitId.ToString();
            // The export button answers with the sheet instead of a page, so the body must hold no
            // <html.
            f["btn_out"] = "导出Excel";
            Response xls = site.Post("Customize/BrineRia/UnitStat.aspx", query, f);
            Assert.Equal(200, xls.Status);
            Assert.DoesNotContain("<html", xls.Body);
            // the sheet's text cells hold the title (plain ASCII is kept one byte a character) and its auditor
            Assert.Contains(title, xls.Body);
            Assert.Contains(columns.Auditor, xls.Body);
            Assert.DoesNotContain(other, xls.Body);
        }

        /// <summary>
        /// A second database on the same server holds the articles published to the asp app.
        /// </summary>
        const string AspApp = "server=127.0.0.1,14330;uid=sa;pwd=x;database=siteasp";

        static int PublicNewsCount(string title)
        {
            using (SqlConnection con = new SqlConnection(AspApp))
            using (SqlCommand cmd = new SqlCommand("SELECT COUNT(*) FROM PublicNews WHERE intactTitle=@t", con))
            {
                cmd.Parameters.AddWithValue("@t", title);
                con.Open();
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        [Fact]
        public void AnArticlePublishedToTheAspAppIsReadThereAndDeleted()
        {
            string title = Unique("站群");
            site.NewBrowser();
            // This test runs as the first administrator rather than the seeded editor.
            Assert.Equal(302, AuthTests.SignIn(site, AuthTests.FirstAdmin, AuthTests.FirstAdminPassword).Status);
            Response page = site.Get("User/PublicNews.aspx", "", false);
            Dictionary<string, string> f = page.Hidden();
            f["intactTitle"] = title;
            f["author"] = "张老师";
            f["authorMail"] = "";
            f["copyFrom"] = "";
            f["copyFromLink"] = "";
            f["about"] = "";
            f["content1"] = "<p>" + title + "的正文</p>";
            f["ok"] = "添 加";
            Response saved = site.Post("User/PublicNews.aspx", "", f);
            Assert.Equal(302, saved.Status);
            // Saving redirects to the list of asp app articles, and exactly one row with the title
            // exists.
            Assert.EndsWith("manageASPAPP.aspx", saved.Location);
            Assert.Equal(1, PublicNewsCount(title));

            Response list = site.Get("User/manageASPAPP.aspx", "", false);
            // The list links each article as newsInfoASPAPP.aspx?pkID=<id> with the title at the
            // start of the link text; the id is captured for reading and deleting.
            Match link = Regex.Match(list.Body, "newsInfoASPAPP\\.aspx\\?pkID=(\\d+)\"[^>]*>" + Regex.Escape(title));
            Assert.True(link.Success);
            Response read = site.Get("newsInfoASPAPP.aspx", "pkID=" + link.Groups[1].Value, false);
            // The public page shows the article's body text.
            Assert.Contains(title + "的正文", read.Body);

            f = list.Hidden();
            // Deletion goes by the ids posted between commas, in the same form as on AuditingNews.
            f["hfidstr"] = "," + link.Groups[1].Value + ",";
            f["hftitlestr"] = title;
            f["btnDel"] = "删 除";
            site.Post("User/manageASPAPP.aspx", "", f);
            // The asp app row is gone after the delete.
            Assert.Equal(0, PublicNewsCount(title));
        }

        [Fact]
        public void TheEditorsSearchFindsHisArticleByItsTitle()
        {
            string title = Unique("搜索");
            SignIn(columns.Editor);
            Write(columns.A, columns.MenuA, title, "btnOk", "添 加");
            Response page = site.Get("User/search.aspx", "", false);
            // The empty search page must not show the title, so the later match comes from the
            // search itself.
            Assert.DoesNotContain(title, page.Body);
            Dictionary<string, string> f = page.Hidden();
            f["ddlBigclasstype"] = "news";
            f["SearchTypeSelectBox"] = "intactTitle";
            f["SearchStrTextBox"] = title;
            f["btnSerach"] = "搜 索";
            Response found = site.Post("User/search.aspx", "", f);
            Assert.Contains(title, found.Body);
        }

        [Fact]
        public void AContributionASubSiteSendsIsKeptByTheMainSite()
        {
            string title = Unique("投稿");
            // ContributeServiceProxy.SaveContribute as a sub-site's User/addNews calls it (SOAP, document/literal)
            string envelope = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap12:Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" "
                + "xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:soap12=\"http://www.w3.org/2003/05/soap-envelope\"><soap12:Body>"
                + "<SaveContribute xmlns=\"http://tempuri.org/\"><sc><PkId>0</PkId><IntactTitle>" + title + "</IntactTitle><Author>张老师</Author>"
                + "<AuthorMail /><CopyFrom>子站</CopyFrom><CopyFromLink>http://127.0.0.1/</CopyFromLink><About /><PageType>0</PageType>"
                + "<AutoPageCharNum>5000</AutoPageCharNum><Content>&lt;p&gt;正文&lt;/p&gt;</Content><UpdateTime>2026-01-02T03:04:05</UpdateTime>"
                + "<State>0</State><BigClassId>" + columns.A + "</BigClassId><UpdateIp>127.0.0.1</UpdateIp><AuditRemark /><UserName>"
                + columns.Editor + "</UserName><NewsId>0</NewsId><OriginalNewsId>7</OriginalNewsId></sc></SaveContribute></soap12:Body></soap12:Envelope>";
            // The SOAP 1.2 action travels as a parameter of the content type. The Content element
            // is XML-escaped, so the stored content reads "<p>正文</p>", which is checked below.
            Response r = site.Post("Service/Contribute.asmx", "", envelope, "application/soap+xml; charset=utf-8; action=\"http://tempuri.org/SaveContribute\"");
            // The service must answer 200 and store exactly one row with the title.
            Assert.Equal(200, r.Status);
            DataTable t = Table("SELECT * FROM SiteContribute WHERE intactTitle=@t", CommandType.Text, new SqlParameter("@t", title));
            Assert.Equal(1, t.Rows.Count);
            Assert.Equal(columns.A, Convert.ToInt32(t.Rows[0]["bigClassId"]));
            // OriginalNewsId from the envelope is kept as sent, and the column is the one the
            // envelope named.
            Assert.Equal(7, Convert.ToInt32(t.Rows[0]["originalNewsId"]));
            Assert.Equal("<p>正文</p>", t.Rows[0]["content"].ToString());
        }

        [Fact]
        public void APushToWeikeCarriesTheArticlesTitle()
        {
            // the Weike platform (sitePara wkurl, its key wkappoint, the public account wkpubid/wkpubname): the stand-in
            SitePara("weike", "wkurl", "http://127.0.0.1:18090");
            // The wkurl set just before names the port the platform below listens on, 18090.
            SitePara("weike", "wkappoint", "wk-key");
            SitePara("weike", "wkpubid", "pub-1");
            SitePara("weike", "wkpubname", "校园微课");
            string title = Unique("wk");
            SignIn(columns.Editor);
            int pkId = Write(columns.A, columns.MenuA, title, "btnOk", "添 加");
            Scalar("UPDATE news SET passed=1 WHERE pkId=@p0", pkId);

            using (PushPlatform.PushPlatformStandIn platform = new PushPlatform.PushPlatformStandIn(18090))
            {
                platform.Start();
                site.Call("Tests.ArticlesTests", "PushOn");
                try
                {
                    Response mark = site.Get("User/pushmark.aspx", "pkid=" + pkId, false);
                    Dictionary<string, string> f = mark.Hidden();
                    f["chkWeike"] = "on";
                    f["edit"] = "确 定";
                    Assert.Contains("微课", site.Post("User/pushmark.aspx", "pkid=" + pkId, f).Body);

                    Response page = site.Get("User/PushWeike.aspx", "", false);
                    // PushWeike's title box must already hold the queued article's title before
                    // anything is posted.
                    Assert.Equal(title, Input(page.Body, "intactTitle"));
                    f = page.Hidden();
                    foreach (string text in new[] { "intactTitle", "tburl", "txtWeikeID" }) f[text] = Input(page.Body, text);
                    f["tbDescript"] = "";
                    f["ok"] = "推 送";
                    // The post must report success.
                    Assert.Contains("推送成功", site.Post("User/PushWeike.aspx", "", f).Body);
                }
                finally
                {
                    site.Call("Tests.ArticlesTests", "PushOff");
                }
                // Exactly one request reaches /api/sendAll.htm, and its body carries title= and
                // publicId= pairs holding the article's title and the wkpubid set above.
                Received sent = platform.Received.Single(r => r.Path == "/api/sendAll.htm");
                Assert.Contains("title=" + title, sent.Body);
                Assert.Contains("publicId=pub-1", sent.Body);
                // auth must be 32 lowercase hex digits followed by 10 decimal digits; only this
                // shape is checked.
                Assert.Matches("auth=[0-9a-f]{32}[0-9]{10}", sent.Body);
            }
        }

        // A column of its own (of a template: 1 text, 12 pictures) with the given rights of one user, made before he signs in.
        static int[] NewColumn(int template, string user, string rights)
        {
            // Returns { bigClass, menu }, the pair each test puts into its query strings. The
            // rights row takes the user's pkId by selecting on the name, so it is written for that
            // user only. Template 32 is used below for a message board column.
            int admin = Convert.ToInt32(Scalar("SELECT pkId FROM users WHERE userName='admin'"));
            int bigClass = Insert("INSERT INTO bigClass (name, remark, templateId, adminId, updateTime, isSystemItem) VALUES (@p0, '', @p1, @p2, GETDATE(), 0)", Unique("col"), template, admin);
            int menu = Insert("INSERT INTO menu (parentId, name, remark, ordering, address, bigClassId, modeId, gradeId, gate, newsTemplateId, isStatic) "
                + "VALUES (0, @p0, '', 1, '', @p1, 4, 1, 0, 0, 0)", Unique("menu"), bigClass);
            Insert("INSERT INTO ModuleAssign (usersId, moduleId, privilegeSet, menuId) SELECT pkId, 1, @p1, @p2 FROM users WHERE userName=@p0", user, rights, menu);
            return new[] { bigClass, menu };
        }

        /// <summary>
        /// The same write rights MakeColumns grants the editor on A and B, without the audit right.
        /// </summary>
        const string WriteRights = "canAdd=1|canEdit=1|canDelete=1|canAuditNews=0";

        // The name prefix of the grid row that shows the text (e.g. "GridView1$ctl03$"), found by its check box.
        static string Row(string body, string text, string box)
        {
            // The check box must come before the text within one <tr>. The captured name runs up
            // to its last '$', so appending box or a control name gives that control's full posted
            // name, such as prefix + "cbthis" or prefix + "Priority".
            Match m = Regex.Match(body, "<tr(?:(?!</tr>).)*name=\"([^\"]*\\$)" + box + "\"(?:(?!</tr>).)*" + Regex.Escape(text), RegexOptions.Singleline);
            Assert.True(m.Success, "no row " + text);
            return m.Groups[1].Value;
        }

        // a manageNews row's controls as the browser posts them
        static void NewsRow(Dictionary<string, string> f, string body, string row)
        {
            // A select is posted only when the page renders it without disabled, as a browser
            // leaves disabled controls out of a post.
            foreach (string select in new[] { "pass", "grade", "gate", "isTop", "isRecommand" })
                if (Regex.IsMatch(body, "<select[^>]*name=\"" + Regex.Escape(row + select) + "\"(?![^>]*disabled)")) f[row + select] = Selected(body, row + select);
            // Priority is posted for every row handled here, with the value the page shows.
            f[row + "Priority"] = Input(body, row + "Priority");
        }

        static Dictionary<string, string> ManageNewsForm(Response page)
        {
            Dictionary<string, string> f = page.Hidden();
            // The search type and an empty search box are posted with every action, and each
            // action starts again from the page's Hidden() fields.
            f["ddlSearchType"] = "intacttitle";
            f["tbSearch"] = "";
            return f;
        }

        [Fact]
        public void ManageNewsSavesARowFindsMovesAndDeletesTheColumnsArticles()
        {
            // A fresh text column keeps this test's two articles apart from other tests' articles
            // in A.
            int[] col = NewColumn(1, columns.Editor, WriteRights);
            string first = Unique("管理一"), second = Unique("管理二");
            SignIn(columns.Editor);
            int one = Write(col[0], col[1], first, "btnOk", "添 加");
            int two = Write(col[0], col[1], second, "btnOk", "添 加");
            // manageNews takes the column as type and its menu as menuId.
            string q = "type=" + col[0] + "&menuId=" + col[1];

            // the checked row's order is saved, the other row is left as it was
            Response list = site.Get("User/manageNews.aspx", q, false);
            Assert.Contains(second, list.Body);
            string row = Row(list.Body, first, "cbthis");
            Dictionary<string, string> f = ManageNewsForm(list);
            NewsRow(f, list.Body, row);
            // The row is marked by its check box and also named by its id and title in hfidstr and
            // hftitlestr.
            f[row + "cbthis"] = "on";
            f[row + "Priority"] = "7";
            f["hfidstr"] = "," + one + ",";
            f["hftitlestr"] = first;
            f["btnSave"] = "保存";
            site.Post("User/manageNews.aspx", q, f);
            Assert.Equal(7, Convert.ToInt32(News(first)["priority"]));
            // The unchecked second row keeps its earlier priority, so the save touched only the
            // checked row.
            Assert.NotEqual(7, Convert.ToInt32(News(second)["priority"]));

            // the search by title lists only the one
            f = ManageNewsForm(list);
            // This post reuses the first list's hidden fields; the search must return the second
            // article only.
            f["tbSearch"] = second;
            f["btnSerach"] = "查询";
            Response found = site.Post("User/manageNews.aspx", q, f);
            Assert.Contains(second, found.Body);
            Assert.DoesNotContain(first, found.Body);

            // the checked row moves to the column the picker chose
            list = site.Get("User/manageNews.aspx", q, false);
            // The list is fetched again after the search, so the move posts the hidden fields of
            // an unfiltered list.
            row = Row(list.Body, second, "cbthis");
            f = ManageNewsForm(list);
            f[row + "cbthis"] = "on";
            f["MoveTargetBigClassID"] = columns.B.ToString();
            f["MoveTargetMenuID"] = columns.MenuB.ToString();
            f["btnMoveSave"] = "移动";
            site.Post("User/manageNews.aspx", q, f);
            Assert.Equal(columns.B, Convert.ToInt32(News(second)["bigClassId"]));
            Assert.Equal(columns.MenuB, Convert.ToInt32(News(second)["MenuId"]));

            // the chosen article is deleted
            list = site.Get("User/manageNews.aspx", q, false);
            // This delete names the first article only in hfidstr, without checking its box.
            f = ManageNewsForm(list);
            f["hfidstr"] = "," + one + ",";
            f["hftitlestr"] = first;
            f["btnDel"] = "删除";
            site.Post("User/manageNews.aspx", q, f);
            // The deleted article's row is gone from news.
            Assert.Null(News(first));
        }

        [Fact]
        public void ManageNewsRefusesAMoveWithoutATargetAndDeletesOnlyTheArticlesItLists()
        {
            int[] col = NewColumn(1, columns.Editor, WriteRights);
            string title = Unique("管理三"), elsewhere = Unique("管理四");
            SignIn(columns.Editor);
            int pkId = Write(col[0], col[1], title, "btnOk", "添 加");
            int other = Write(columns.B, columns.MenuB, elsewhere, "btnOk", "添 加");
            string q = "type=" + col[0] + "&menuId=" + col[1];

            Response list = site.Get("User/manageNews.aspx", q, false);
            Dictionary<string, string> f = ManageNewsForm(list);
            f[Row(list.Body, title, "cbthis") + "cbthis"] = "on";
            // Empty target fields must be refused with the page's error message, and the article
            // stays in its column.
            f["MoveTargetBigClassID"] = "";
            f["MoveTargetMenuID"] = "";
            f["btnMoveSave"] = "移动";
            Assert.Contains("对不起,您没有选择正确的目标栏目", site.Post("User/manageNews.aspx", q, f).Body);
            Assert.Equal(col[0], Convert.ToInt32(News(title)["bigClassId"]));

            // an id of another column's article posted with the list's own is not deleted
            f = ManageNewsForm(list);
            // hfidstr lists the other column's article before this list's own, for example
            // ",58,57,"; only the article this list shows is deleted.
            f["hfidstr"] = "," + other + "," + pkId + ",";
            f["btnDel"] = "删除";
            site.Post("User/manageNews.aspx", q, f);
            Assert.Null(News(title));
            Assert.NotNull(News(elsewhere));
        }

        // manageNews' pass list: a row's state changes only for a user with the right to audit the column
        [Fact]
        public void ManageNewsPassesAnArticleOnlyForTheColumnsAuditor()
        {
            int[] col = NewColumn(1, columns.Editor, WriteRights);
            // The auditor gets the audit right on the new column's menu, while the editor has only
            // write rights there.
            Insert("INSERT INTO ModuleAssign (usersId, moduleId, privilegeSet, menuId) VALUES (@p0, 1, 'canAdd=1|canEdit=1|canDelete=1|canAuditNews=1', @p1)", UserId(columns.Auditor), col[1]);
            string q = "type=" + col[0] + "&menuId=" + col[1];
            // Each pass fetches the list, sets the row's pass select to 1 and saves with that row
            // checked and named in hfidstr.
            Func<string, int, Response> pass = (title, pkId) =>
            {
                Response list = site.Get("User/manageNews.aspx", q, false);
                string row = Row(list.Body, title, "cbthis");
                Dictionary<string, string> f = ManageNewsForm(list);
                NewsRow(f, list.Body, row);
                f[row + "cbthis"] = "on";
                f[row + "pass"] = "1";
                f["hfidstr"] = "," + pkId + ",";
                f["hftitlestr"] = title;
                f["btnSave"] = "保存";
                return site.Post("User/manageNews.aspx", q, f);
            };

            string mine = Unique("未审"), audited = Unique("已审");
            SignIn(columns.Editor);
            int one = Write(col[0], col[1], mine, "btnOk", "添 加");
            pass(mine, one);
            // The editor lacks canAuditNews on this menu, so his save leaves the state at 0.
            Assert.Equal(0, Convert.ToInt32(News(mine)["passed"]));

            SignIn(columns.Auditor);
            int two = Write(col[0], col[1], audited, "btnOk", "添 加");
            // The auditor's own article is reset to 0 first, so the 1 checked afterward can only
            // come from the save, which also records him as AuditUserID.
            Scalar("UPDATE news SET passed=0 WHERE pkId=@p0", two);
            pass(audited, two);
            DataRow row2 = News(audited);
            Assert.Equal(1, Convert.ToInt32(row2["passed"]));
            Assert.Equal(UserId(columns.Auditor), Convert.ToInt32(row2["AuditUserID"]));
        }

        // addpicnews.aspx as the editor fills it in: the page's own values and a title
        static Dictionary<string, string> PictureForm(Response page, string title)
        {
            // Like ArticleForm, but addpicnews names its special select special1 and has a
            // description box; the content and the picture are left to the caller.
            Dictionary<string, string> f = page.Hidden();
            foreach (string text in new[] { "releasetime", "author", "authorMail", "copyFrom", "copyFromLink", "about", "defaultClick", "ValidDays", "autoPageCharNum", "readPoint", "listTitleUrl", "subheading" })
                f[text] = Input(page.Body, text);
            foreach (string select in new[] { "special1", "department", "gate", "grade", "itemType", "ValidDaysOption", "pageType" })
                f[select] = Selected(page.Body, select);
            f["intactTitle"] = title;
            f["tbDescript"] = "";
            return f;
        }

        [Fact]
        public void APictureArticleTakesTheContentsFirstPictureAndIsUpdatedFromManageNews()
        {
            // Template 12 makes a picture column, which addpicnews writes.
            int[] col = NewColumn(12, columns.Editor, WriteRights);
            string title = Unique("图片新闻");
            SignIn(columns.Editor);
            string q = "bigClassId=" + col[0] + "&menuId=" + col[1] + "&code=picnews";
            Response page = site.Get("User/addpicnews.aspx", q, false);
            Dictionary<string, string> f = PictureForm(page, title);
            // The picture field holds the no-picture default while the content holds an image
            // named after the title; the saved imageName must be that image, not the default.
            f["imageName"] = "../Images/uploadfiles/nopic.gif";
            f["content1"] = "<p>图</p><img src=\"../images/uploadfiles/" + title + ".jpg\" />";
            f["ok"] = "添 加";
            Response r = site.Post("User/addpicnews.aspx", q, f);
            Assert.Equal(302, r.Status);
            // Adding answers with a redirect to a success page for the column.
            Assert.Contains("success.aspx?bigClassId=" + col[0], r.Location);
            DataRow row = News(title);
            Assert.Equal(col[0], Convert.ToInt32(row["bigClassId"]));
            Assert.Contains(title + ".jpg", row["imageName"].ToString());

            // manageNews opens it in the picture form again, which updates the same row
            string list = "type=" + col[0] + "&menuId=" + col[1];
            Response page2 = site.Get("User/manageNews.aspx", list, false);
            f = ManageNewsForm(page2);
            f["__EVENTTARGET"] = RowButton(page2.Body, title, "edit");
            f["__EVENTARGUMENT"] = "";
            Response open = site.Post("User/manageNews.aspx", list, f);
            Assert.Equal(302, open.Status);
            // Editing from manageNews leads to the picture form with the same query plus the pkId,
            // and its button then shows the update text.
            Assert.Contains("addpicnews.aspx?" + q + "&pkId=" + row["pkId"], open.Location);
            string q2 = open.Location.Substring(open.Location.IndexOf('?') + 1);
            Response form = site.Get("User/addpicnews.aspx", q2, false);
            Assert.Equal(title, Input(form.Body, "intactTitle"));
            Assert.Equal("更 新", Input(form.Body, "ok"));
            f = PictureForm(form, title + "改");
            f["ok"] = "更 新";
            Assert.Equal(302, site.Post("User/addpicnews.aspx", q2, f).Status);
            // The changed title finds the same pkId, so the update rewrote the row instead of
            // adding one.
            Assert.Equal(row["pkId"], News(title + "改")["pkId"]);
        }

        [Fact]
        public void APictureArticleWithSpecialCharactersInItsRelatedInfoOrAnEmptySubheadingIsRefused()
        {
            int[] col = NewColumn(12, columns.Editor, WriteRights);
            string title = Unique("图片拒");
            SignIn(columns.Editor);
            string q = "bigClassId=" + col[0] + "&menuId=" + col[1] + "&code=picnews";
            Response page = site.Get("User/addpicnews.aspx", q, false);
            Dictionary<string, string> f = PictureForm(page, title);
            // A full stop in the related-info field is refused with the page's message.
            f["about"] = "校园.新闻";
            f["ok"] = "添 加";
            Assert.Contains("相关信息不能包括", site.Post("User/addpicnews.aspx", q, f).Body);
            // A second form built from the same fetched page checks the subheading rule on its
            // own.
            f = PictureForm(page, title);
            f["useSubHeading"] = "on";
            f["subheading"] = "";
            f["ok"] = "添 加";
            Assert.Contains("使用副标题选中时，副标题不能为空！", site.Post("User/addpicnews.aspx", q, f).Body);
            // Neither refused post left a row with the title.
            Assert.Null(News(title));
        }

        // a contribution (waiting, state 0) a user sent through a contribution column (col: its column, its menu) to a target column
        static int Contribution(int[] col, int target, string title, int user)
        {
            // The contribution stands in the contribution column's menu and bigClassId, with
            // contributeId holding the target column. The values follow the listed column names in
            // order, and the new pkId is returned.
            return SiteDb.Insert("contribute", "intactTitle, author, AuthorMail, CopyFrom, copyFromLink, about, pageType, autoPageCharNum, content, descript, imageName, contributeId, MenuId, bigClassId, userId, state, auditRemark, newsId, updateTime, updateIp",
                title, "王老师", "", "", "", "", 0, 5000, "<p>" + title + "</p>", "", "", target, col[1], col[0], user, 0, "", 0, DateTime.Now, "127.0.0.1");
        }

        static int UserId(string name) { return Convert.ToInt32(Scalar("SELECT pkId FROM users WHERE userName=@p0", name)); }

        static Dictionary<string, string> AuditMoreForm(Response page)
        {
            Dictionary<string, string> f = page.Hidden();
            // Each select of the audit form is posted as the page shows it; the remark is empty
            // and the save button is chosen.
            foreach (string select in new[] { "special1", "department", "gate", "grade", "itemType", "SetTop", "Setrecommand", "ddlContributePostil" })
                f[select] = Selected(page.Body, select);
            f["RemarkTextBox"] = "";
            f["save"] = "保 存";
            return f;
        }

        [Fact]
        public void SeveralContributionsAreAuditedAtOnceAndThePassedArePublished()
        {
            // col is the contribution column the auditor may audit, and target is where a passed
            // contribution is published.
            int[] col = NewColumn(1, columns.Auditor, "canAdd=1|canEdit=1|canDelete=1|canAuditContribute=1");
            int[] target = NewColumn(1, columns.Auditor, WriteRights);
            string first = Unique("稿一"), second = Unique("稿二");
            int editor = UserId(columns.Editor);
            int one = Contribution(col, target[0], first, editor), two = Contribution(col, target[0], second, editor);
            SignIn(columns.Auditor);
            string q = "bigClassId=" + col[0] + "&menuId=" + col[1];
            Response page = site.Get("User/auditMore.aspx", q, false);
            Assert.Contains(second, page.Body);
            Dictionary<string, string> f = AuditMoreForm(page);
            // Only the first contribution is checked, and StateRadioButtonList 1 passes it; the
            // second stays at state 0 and gets no article.
            f[Row(page.Body, first, "chk") + "chk"] = "on";
            f["StateRadioButtonList"] = "1";
            Response r = site.Post("User/auditMore.aspx", q, f);
            Assert.Equal(302, r.Status);
            Assert.EndsWith("successContribute.aspx", r.Location);
            Assert.Equal(1, Convert.ToInt32(Scalar("SELECT state FROM contribute WHERE pkId=@p0", one)));
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT state FROM contribute WHERE pkId=@p0", two)));
            DataRow news = News(first);
            // The passed contribution points to its new article through newsId; that article sits
            // in the target column and is already passed.
            Assert.Equal(Convert.ToInt32(news["pkId"]), Convert.ToInt32(Scalar("SELECT newsId FROM contribute WHERE pkId=@p0", one)));
            Assert.Equal(target[0], Convert.ToInt32(news["bigClassId"]));
            Assert.Equal(1, Convert.ToInt32(news["passed"]));
            Assert.Null(News(second));
        }

        [Fact]
        public void AuditMoreReturnsNothingWithoutARemarkOrAChosenContribution()
        {
            int[] col = NewColumn(1, columns.Auditor, "canAdd=1|canEdit=1|canDelete=1|canAuditContribute=1");
            int[] target = NewColumn(1, columns.Auditor, WriteRights);
            string title = Unique("稿三");
            int pkId = Contribution(col, target[0], title, UserId(columns.Editor));
            SignIn(columns.Auditor);
            string q = "bigClassId=" + col[0] + "&menuId=" + col[1];
            Response page = site.Get("User/auditMore.aspx", q, false);

            Dictionary<string, string> f = AuditMoreForm(page);
            f["StateRadioButtonList"] = "1";
            // With no box checked, the page answers with its nothing-chosen message.
            Assert.Contains("您没有选择任何稿件！", site.Post("User/auditMore.aspx", q, f).Body);

            // returned (退稿, state 3) without the reason's remark: the contribution keeps its state
            f = AuditMoreForm(page);
            f[Row(page.Body, title, "chk") + "chk"] = "on";
            f["StateRadioButtonList"] = "3";
            // Returning a contribution (state 3) without a remark leaves its state at 0; the same
            // form posted again with a remark returns it and stores the remark.
            site.Post("User/auditMore.aspx", q, f);
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT state FROM contribute WHERE pkId=@p0", pkId)));

            f["RemarkTextBox"] = "请补充来源";
            site.Post("User/auditMore.aspx", q, f);
            Assert.Equal(3, Convert.ToInt32(Scalar("SELECT state FROM contribute WHERE pkId=@p0", pkId)));
            Assert.Equal("请补充来源", Scalar("SELECT auditRemark FROM contribute WHERE pkId=@p0", pkId).ToString());
        }

        // a contributor (canAuditContribute=0) sees only his own contributions; with none the page says so
        [Fact]
        public void AuditMoreListsAContributorOnlyHisOwnContributions()
        {
            const string contributor = "canAdd=1|canEdit=1|canDelete=1|canAuditContribute=0";
            // Both columns give the editor contributor rights only; the empty column holds just
            // the auditor's contribution, so nothing there belongs to the editor.
            int[] col = NewColumn(1, columns.Editor, contributor), empty = NewColumn(1, columns.Editor, contributor);
            string own = Unique("自己稿"), others = Unique("他人稿");
            Contribution(col, columns.A, own, UserId(columns.Editor));
            Contribution(col, columns.A, others, UserId(columns.Auditor));
            Contribution(empty, columns.A, Unique("他人稿"), UserId(columns.Auditor));
            SignIn(columns.Editor);
            Response page = site.Get("User/auditMore.aspx", "bigClassId=" + col[0] + "&menuId=" + col[1], false);
            Assert.Contains(own, page.Body);
            Assert.DoesNotContain(others, page.Body);
            Assert.Contains("暂时没有要审核的投稿文章！", site.Get("User/auditMore.aspx", "bigClassId=" + empty[0] + "&menuId=" + empty[1], false).Body);
        }

        [Fact]
        public void TheAuditRemarksOfAContributionAndOfASubSitesContributionAreShown()
        {
            string remark = Unique("批注");
            // Rows are written directly into contribute and SiteContribute with the few columns
            // the remark pages need, and the pages are read by pkId.
            int pkId = SiteDb.Insert("contribute", "intactTitle, contributeId, MenuId, bigClassId, userId, state, auditRemark", Unique("稿"), columns.A, columns.MenuA, columns.A, 1, 3, remark);
            Assert.Contains(remark, site.Get("User_viewAuditRemark.aspx", "pkId=" + pkId, false).Body);
            string siteRemark = Unique("子站批注");
            int sitePkId = SiteDb.Insert("SiteContribute", "intactTitle, state, bigClassId, auditRemark, userName", Unique("子站稿"), 3, columns.A, siteRemark, columns.Editor);
            Assert.Contains(siteRemark, site.Get("User_viewSiteAuditRemark.aspx", "pkId=" + sitePkId, false).Body);
        }

        // search.aspx as the editor fills it in and posts it, then a row's delete link
        Response SearchAndDelete(string type, string title)
        {
            // Builds the search form on any fetched page: the first from the empty search page,
            // the delete from the result page, so the postback carries the result grid's hidden
            // fields.
            Func<Response, Dictionary<string, string>> form = page =>
            {
                Dictionary<string, string> f = page.Hidden();
                f["ddlBigclasstype"] = type;
                f["SearchTypeSelectBox"] = "intactTitle";
                f["SearchStrTextBox"] = title;
                return f;
            };
            Dictionary<string, string> search = form(site.Get("User/search.aspx", "", false));
            search["btnSerach"] = "搜 索";
            Response found = site.Post("User/search.aspx", "", search);
            Assert.Contains(title, found.Body);
            Dictionary<string, string> del = form(found);
            // The row's delete LinkButton is raised by posting its name as __EVENTTARGET.
            del["__EVENTTARGET"] = RowButton(found.Body, title, "del");
            del["__EVENTARGUMENT"] = "";
            return site.Post("User/search.aspx", "", del);
        }

        [Fact]
        public void TheEditorsSearchDeletesAnArticleAndAMessageItFound()
        {
            int[] board = NewColumn(32, columns.Editor, WriteRights);
            string title = Unique("搜删"), message = Unique("留言");
            // A checked message-board entry in the template-32 column's menu, written directly
            // into the table so the search finds it under messageboard.
            int messageId = SiteDb.Insert("messageBoard", "title, checked, author, isSecrecy, Content, userId, updateTime, click, isTop, MenuId, gradeId, bigClassId, gate",
                message, 1, "访客", 0, "问", 0, DateTime.Now, 0, 0, board[1], 1, board[0], 0);
            SignIn(columns.Editor);
            Write(columns.A, columns.MenuA, title, "btnOk", "添 加");
            SearchAndDelete("news", title);
            Assert.Null(News(title));
            SearchAndDelete("messageboard", message);
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM messageBoard WHERE pkId=@p0", messageId)));
        }

        // another editor's passed article is found but, without the right to manage all, offers no delete
        [Fact]
        public void TheEditorsSearchOffersNoDeleteOfAnotherEditorsArticle()
        {
            string title = Unique("他人文");
            SignIn(columns.Auditor);
            // Written by the auditor and then passed, so it is another editor's passed article
            // when the editor searches.
            int pkId = Write(columns.A, columns.MenuA, title, "btnOk", "添 加");
            Scalar("UPDATE news SET passed=1 WHERE pkId=@p0", pkId);
            SignIn(columns.Editor);
            Dictionary<string, string> f = site.Get("User/search.aspx", "", false).Hidden();
            f["ddlBigclasstype"] = "news";
            f["SearchTypeSelectBox"] = "intactTitle";
            f["SearchStrTextBox"] = title;
            f["btnSerach"] = "搜 索";
            Response found = site.Post("User/search.aspx", "", f);
            // The found row must offer no postback target ending in $del, only an element whose id
            // ends in _del1.
            Match row = Regex.Match(found.Body, "<tr[^>]*>(?:(?!</tr>).)*" + Regex.Escape(title) + "(?:(?!</tr>).)*</tr>", RegexOptions.Singleline);
            Assert.True(row.Success);
            Assert.DoesNotContain("$del", row.Value);
            Assert.Contains("_del1\"", row.Value);
        }

        [Fact]
        public void TheAuditorsStatisticsListTheArticlesHeAuditedAndExportThem()
        {
            string auditor = Unique("asse");
            // This user never signs in and serves only as AuditUserID; AsseStat finds the audited
            // articles by this name.
            int auditorId = Insert("INSERT INTO users (userName, fullName, password, examine, gradeId, departmentId, manageAll, usersGroupId, readInfoType, topRight, recommandRight, isDel) "
                + "VALUES (@p0, @p0, '', 1, 1, 1, 0, 1, 0, 0, 0, 0)", auditor);
            string title = Unique("asnews"), other = Unique("asother");
            SignIn(columns.Editor);
            int pkId = Write(columns.A, columns.MenuA, title, "btnOk", "添 加");
            Write(columns.A, columns.MenuA, other, "btnOk", "添 加");
            Scalar("UPDATE news SET passed=1, AuditUserID=@p1 WHERE pkId=@p0", pkId, auditorId);

            string q = "st=&et=&un=" + auditor;
            Response page = site.Get("Customize/BrineRia/AsseStat.aspx", q, false);
            Assert.Equal(200, page.Status);
            Assert.Contains(title, page.Body);
            Assert.DoesNotContain(other, page.Body);
            // The page counts one article for this auditor.
            Assert.Contains("共 <span id=\"unit_count\">1</span>", page.Body);

            Dictionary<string, string> f = page.Hidden();
            f["txtStartDate"] = "";
            f["txtEndDate"] = "";
            // dp_ass posts the auditor's name for the export.
            f["dp_ass"] = auditor;
            f["btn_out"] = "导出Excel";
            Response xls = site.Post("Customize/BrineRia/AsseStat.aspx", q, f);
            Assert.DoesNotContain("<html", xls.Body);
            Assert.Contains(title, xls.Body);
        }

        [Fact]
        public void TheUnitsStatisticsCountTheirArticlesAndMediaAndExportThem()
        {
            string unit = Unique("edu"), user = Unique("eduuser");
            int userId = Insert("INSERT INTO users (userName, fullName, password, examine, gradeId, departmentId, manageAll, usersGroupId, readInfoType, topRight, recommandRight, isDel) "
                + "VALUES (@p0, @p0, '', 1, 1, 1, 0, 1, 0, 0, 0, 0)", user);
            int unitType;
            // A random unit type, so that only this test's unit has it and the type search below
            // finds this unit.
            lock (random) unitType = random.Next(1000000, 9999999);
            int unitId = Insert("INSERT INTO UserApply (UnitType, UnitName, UserName) VALUES (@p2, @p0, @p1)", unit, user, unitType);
            // Three passed articles by the unit's user, with isImageNews 0, 0 and 2; the page must
            // count them as news_count 2, passed_count 1 and all_count 3.
            foreach (int kind in new[] { 0, 0, 2 })
                SiteDb.Insert("news", "gradeId, gate, listTitle, intactTitle, MenuId, bigClassId, updateTime, passed, validDays, usersId, isImageNews",
                    1, 0, "", Unique("edunews"), columns.MenuA, columns.A, DateTime.Now, 1, -1, userId, kind);

            string q = "st=&et=&utype=" + System.Net.WebUtility.UrlEncode("全部") + "&un=" + unitId;
            Response page = site.Get("Customize/BrineRia/eduStat.aspx", q, false);
            Assert.Equal(200, page.Status);
            Assert.Contains(unit, page.Body);
            // The pattern's dots do not cross line breaks, so the three counts must sit on one
            // line of the page.
            Assert.Matches("文章 <span id=\"news_count\">2</span>.*视频 <span id=\"passed_count\">1</span>.*共 <span id=\"all_count\">3</span>", page.Body);

            Dictionary<string, string> f = page.Hidden();
            f["txtStartDate"] = "";
            f["txtEndDate"] = "";
            f["txttype"] = "全部";
            f["txtsource"] = unitId.ToString();
            // btn_one exports the unit's sheet, which must name the unit and must not be an HTML
            // page.
            f["btn_one"] = "导出Excel";
            Response xls = site.Post("Customize/BrineRia/eduStat.aspx", q, f);
            Assert.DoesNotContain("<html", xls.Body);
            Assert.Contains(unit, xls.Body);

            // a search by unit type (no one unit chosen) asks for the units of that type
            f = page.Hidden();
            f["txtStartDate"] = "";
            f["txtEndDate"] = "";
            f["txttype"] = unitType.ToString();
            f["txtsource"] = "0";
            f["btn_Search"] = "查 询";
            Response search = site.Post("Customize/BrineRia/eduStat.aspx", q, f);
            Assert.Equal(302, search.Status);
            // With a unit type and no unit chosen, the search redirects to the page's own query
            // with that type and this unit's id as un.
            Assert.EndsWith("eduStat.aspx?st=&et=&utype=" + unitType + "&un=" + unitId, search.Location);
        }

        [Fact]
        public void QueuedAndPushedArticlesAreListedAndTheRecordIsFilteredByTitle()
        {
            string queued = Unique("待推"), pushed = Unique("已推");
            // (the queued row is taken off again: PushWeixin would send every queued one)
            int queuedId = SiteDb.Insert("pushnews", "type, newsid, intactTitle, Url, pushTime, state", "weixin", 1, queued, "newsInfo.aspx?pkId=1", DateTime.Now, "未推送");
            try
            {
                SiteDb.Insert("pushnews", "type, newsid, intactTitle, Url, pushTime, state", "weixin", 2, pushed, "newsInfo.aspx?pkId=2", DateTime.Now, "code:1,msg:推送成功!");
                // PushNews lists only queued rows, so the pushed row's state text keeps it off
                // that page.
                Response waiting = site.Get("User/PushNews.aspx", "", false);
                Assert.Contains(queued, waiting.Body);
                Assert.DoesNotContain(pushed, waiting.Body);

                SignIn(columns.Editor);
                // pushRecord lists both the queued and the pushed row until it is filtered by
                // title.
                Response record = site.Get("User/pushRecord.aspx", "", false);
                Assert.Contains(queued, record.Body);
                Assert.Contains(pushed, record.Body);
                Dictionary<string, string> f = record.Hidden();
                f["txtTitle"] = pushed;
                // The date boxes go back as the page filled them, so only the title filters.
                f["txdStart"] = Input(record.Body, "txdStart");
                f["txdEnd"] = Input(record.Body, "txdEnd");
                f["btnQuery"] = "查 询";
                Response one = site.Post("User/pushRecord.aspx", "", f);
                Assert.Contains(pushed, one.Body);
                Assert.DoesNotContain(queued, one.Body);
            }
            finally
            {
                // Only the queued row is removed; the pushed one stays, as its state keeps it out
                // of any later push.
                Scalar("DELETE FROM pushnews WHERE pkId=@p0", queuedId);
            }
        }

        // Run in the site's application domain (SiteHost.Call): the site's static-page switch (sitePara IsStatic).
        public static void StaticOff() { Common.Config.IsStatic = 0; }
        /// <summary>
        /// StaticOn sets the switch to 1; the static tests call it in their finally blocks.
        /// </summary>
        public static void StaticOn() { Common.Config.IsStatic = 1; }

        [Fact]
        public void TheEditorsStaticPagesListTheStaticChannelsAndAreWrittenOnlyOnAStaticSite()
        {
            string name = Unique("静态频道"), plain = Unique("动态频道");
            // A channel is a menu with address index.aspx, no column and the given isStatic flag.
            Func<string, int, int> channel = (n, isStatic) => Insert("INSERT INTO menu (parentId, name, remark, ordering, address, bigClassId, modeId, gradeId, gate, newsTemplateId, isStatic) "
                + "VALUES (0, @p0, '', 1, 'index.aspx', 0, 1, 1, 0, 0, @p1)", n, isStatic);
            int menu = channel(name, 1);
            channel(plain, 0);
            try
            {
                site.NewBrowser();
                Response anonymous = site.Get("User/manageStaticPage.aspx", "", false);
                Assert.Equal(302, anonymous.Status);
                // Without a session the page redirects to manageInfos instead of listing channels.
                Assert.EndsWith("user/manageInfos.aspx", anonymous.Location);

                SignIn(columns.Editor);
                Response page = site.Get("User/manageStaticPage.aspx", "", false);
                Assert.Contains(name, page.Body);
                // Only the channel with isStatic 1 is listed.
                Assert.DoesNotContain(plain, page.Body);

                // on a site that is not static the button writes nothing
                site.Call("Tests.ArticlesTests", "StaticOff");
                Dictionary<string, string> f = page.Hidden();
                f["btnUpdate"] = "更新静态页面";
                // The switch is off when the button is posted, and the answer must not mention
                // generating anything.
                Response r = site.Post("User/manageStaticPage.aspx", "", f);
                Assert.DoesNotContain("生成", r.Body);
                // Scalar gives null if the menu row were gone and DBNull for a NULL staticTime; ??
                // folds both into DBNull for the comparison.
                Assert.Equal(DBNull.Value, Scalar("SELECT staticTime FROM menu WHERE pkId=@p0", menu) ?? DBNull.Value);
                Assert.False(System.IO.File.Exists(System.IO.Path.Combine(Site.Root, "index_" + menu + ".html")));
            }
            finally
            {
                // The switch is turned back on and the channel off, so later lists and static
                // writes leave this channel out.
                site.Call("Tests.ArticlesTests", "StaticOn");
                Scalar("UPDATE menu SET isStatic=0 WHERE pkId=@p0", menu);
            }
        }
        // On a static site that is not updated on its own (IsAutoUpdate 0) the button fetches each static channel's page
        // from the site (PathPrefix and the channel's address: the relay hands the fetch to the site) and writes it as
        // index_<menu>.html beside the site's pages, noting when (menu.staticTime).
        [Fact]
        public void TheEditorsStaticPagesAreWrittenOnAStaticSite()
        {
            int menu = Insert("INSERT INTO menu (parentId, name, remark, ordering, address, bigClassId, modeId, gradeId, gate, newsTemplateId, isStatic) "
                + "VALUES (0, @p0, '', 1, 'index.aspx', 0, 1, 1, 0, 0, 1)", Unique("静态频道"));
            // Files present before the test are remembered, so the finally block deletes only what
            // this run wrote.
            var before = new HashSet<string>(System.IO.Directory.GetFiles(Site.Root, "index_*.html"));
            try
            {
                SignIn(columns.Editor);
                Response page = site.Get("User/manageStaticPage.aspx", "", false);
                // The switch only has to be on by the time the button is posted; the page itself
                // was fetched before.
                site.Call("Tests.ArticlesTests", "StaticOn");
                Dictionary<string, string> f = page.Hidden();
                f["btnUpdate"] = "更新静态页面";
                Response r;
                // The relay is open only around the post that makes the site fetch its own channel
                // pages.
                using (new Relay(site)) r = site.Post("User/manageStaticPage.aspx", "", f);
                // On failure, the assertion message shows the whole answer.
                Assert.True(r.Body.Contains("生成成功"), r.Body);
                string file = System.IO.Path.Combine(Site.Root, "index_" + menu + ".html");
                Assert.Contains("</html>", System.IO.File.ReadAllText(file));
                Assert.NotEqual(DBNull.Value, Scalar("SELECT staticTime FROM menu WHERE pkId=@p0", menu) ?? DBNull.Value);
            }
            finally
            {
                Scalar("UPDATE menu SET isStatic=0 WHERE pkId=@p0", menu);
                foreach (string file in System.IO.Directory.GetFiles(Site.Root, "index_*.html").Where(f => !before.Contains(f))) System.IO.File.Delete(file);
            }
        }

        // manageNews's move dialog (User/MoveItem, opened with the column's template and menu): the editor's other
        // columns of that template, each with its menu; not the column itself nor one without the right.
        [Fact]
        public void TheMoveDialogListsTheEditorsOtherColumnsOfTheTemplate()
        {
            SignIn(columns.Editor);
            Response list = site.Get("User/manageNews.aspx", "type=" + columns.A + "&menuId=" + columns.MenuA, false);
            // manageNews links the move dialog with the column's template and menu ids, which are
            // reused as the dialog's query.
            Match open = Regex.Match(list.Body, "MoveItem\\.aspx\\?(templateID=\\d+&menuID=\\d+)");
            Assert.True(open.Success, list.Body);
            Response r = site.Get("User/MoveItem.aspx", open.Groups[1].Value, false);
            Assert.Matches("<option[^>]*value=\"" + columns.B + "\"[^>]*MenuID=\"" + columns.MenuB + "\"|<option[^>]*MenuID=\"" + columns.MenuB + "\"[^>]*value=\"" + columns.B + "\"", r.Body);
            Assert.DoesNotContain("value=\"" + columns.A + "\"", r.Body);
            Assert.DoesNotContain("value=\"" + columns.C + "\"", r.Body);
        }

        static int WaitingNews(Response auditing)
        {
            // Reads the number in parentheses after the link text, so a link ending 文章(3) gives 3;
            // a page without that link counts as 0.
            Match count = Regex.Match(auditing.Body, "AuditingNews\\.aspx\">文章\\((\\d+)\\)");
            return count.Success ? int.Parse(count.Groups[1].Value) : 0;
        }

        // The auditing pages' navigation (UserControl/AuditingNav, GetAuditingCount) counts the articles waiting for the
        // auditor's audit: one more once an editor writes in his column.
        [Fact]
        public void TheAuditingNavigationCountsANewWaitingArticle()
        {
            SignIn(columns.Auditor);
            int before = WaitingNews(site.Get("User/AuditingNews.aspx", "", false));
            SignIn(columns.Editor);
            Write(columns.A, columns.MenuA, Unique("待审"), "btnOk", "添 加");
            SignIn(columns.Auditor);
            // One article written in A by the editor raises the auditor's count by exactly one.
            Assert.Equal(before + 1, WaitingNews(site.Get("User/AuditingNews.aspx", "", false)));
        }

        // Run in the site's application domain (SiteHost.Call): the watermark settings (sitePara rows of type watermark,
        // read into Common.Config at the site's start): a text mark at the bottom right, then the settings as they were.
        static int[] markWas;
        /// <summary>
        /// markWas keeps the use mode, stat and font size in that order, and WatermarkOff restores
        /// them by index.
        /// </summary>
        static string markTextWas, markPlaceWas;
        public static void WatermarkOn()
        {
            // The earlier values are saved before any is overwritten, so WatermarkOff can put them
            // back.
            markWas = new[] { Common.Config.watermarkUseMode, Common.Config.watermarkStat, Common.Config.watermarkFontSize };
            markTextWas = Common.Config.watermarkText;
            markPlaceWas = Common.Config.watermarkPlace;
            Common.Config.watermarkUseMode = 1;
            Common.Config.watermarkStat = 0;
            Common.Config.watermarkFontSize = 16;
            Common.Config.watermarkText = "CALDERO";
            Common.Config.watermarkPlace = "RB";
        }
        // ... then (after WatermarkOn) a picture mark: images/watermark/articles-mark.png, drawn whole (clarity 10)
        public static void WatermarkPictureOn()
        {
            // The picture settings are saved apart from the text ones, so WatermarkOff restores
            // them only when this method ran.
            markPicWas = Common.Config.watermarkPic;
            markClarityWas = Common.Config.watermarkClarity;
            Common.Config.watermarkStat = 1;
            Common.Config.watermarkPic = "articles-mark.png";
            Common.Config.watermarkClarity = 10;
        }
        static string markPicWas;
        static int markClarityWas;
        public static void WatermarkOff()
        {
            // markPicWas goes back to null after restoring, so a later WatermarkOff does not
            // restore the picture settings again; a null markWas means WatermarkOn never ran, and
            // nothing else is restored.
            if (markPicWas != null)
            {
                Common.Config.watermarkPic = markPicWas;
                Common.Config.watermarkClarity = markClarityWas;
                markPicWas = null;
            }
            if (markWas == null) return;
            Common.Config.watermarkUseMode = markWas[0];
            Common.Config.watermarkStat = markWas[1];
            Common.Config.watermarkFontSize = markWas[2];
            Common.Config.watermarkText = markTextWas;
            Common.Config.watermarkPlace = markPlaceWas;
        }

        // An editor's picture goes up through Alsaren/Upload (uploadType=IMAGE, kept under images/uploadfiles/<month>/):
        // with the watermark setting on, a marked copy replaces it (the text drawn at the bottom right, the rest as it
        // was), or the picture mark of watermarkStat 1; with the setting off it is kept as it came.
        [Fact]
        public void AnEditorsUploadedPictureIsWatermarkedOnlyWhenTheSettingIsOn()
        {
            SignIn(columns.Editor);
            // Uploads land in a yyyyMM folder for the current month; madeMonth records whether
            // this test created it, and only then is it removed.
            string month = System.IO.Path.Combine(Site.Root, "images", "uploadfiles", DateTime.Now.ToString("yyyyMM"));
            bool madeMonth = !System.IO.Directory.Exists(month);
            // The uploaded picture is a 200 by 100 PNG of plain grey, so any pixel that is not
            // grey was drawn by the mark.
            int grey = System.Drawing.Color.Gray.ToArgb();
            byte[] picture;
            using (var image = new System.Drawing.Bitmap(200, 100))
            using (var m = new System.IO.MemoryStream())
            {
                using (var g = System.Drawing.Graphics.FromImage(image)) g.Clear(System.Drawing.Color.Gray);
                image.Save(m, System.Drawing.Imaging.ImageFormat.Png);
                picture = m.ToArray();
            }
            string markDir = System.IO.Path.Combine(Site.Root, "images", "watermark");
            bool madeMarkDir = !System.IO.Directory.Exists(markDir);
            var saved = new List<string>();
            Func<string> upload = () =>
            {
                // Each upload fetches the form for its hidden fields, posts the PNG as photo.png
                // in the uploadfile part, and takes the saved name from the parent.UploadSaved
                // call in the answer.
                Response form = site.Get("Alsaren/Upload.aspx", "uploadType=IMAGE", false);
                Response r = site.Post("Alsaren/Upload.aspx", "uploadType=IMAGE", form.Hidden(), new Dictionary<string, KeyValuePair<string, byte[]>> {
                    { "uploadfile", new KeyValuePair<string, byte[]>("photo.png", picture) } });
                Match name = Regex.Match(r.Body, @"parent\.UploadSaved\('([^']+)'\)");
                Assert.True(name.Success, r.Body);
                // Each saved path is recorded for the finally block, marked or not.
                saved.Add(System.IO.Path.Combine(month, name.Groups[1].Value));
                return saved.Last();
            };
            try
            {
                site.Call("Tests.ArticlesTests", "WatermarkOn");
                // A month folder that does not exist yet counts as holding no files.
                int files = madeMonth ? 0 : System.IO.Directory.GetFiles(month).Length;
                string marked = upload();
                // The marked copy's name ends in _new.PNG.
                Assert.EndsWith("_new.PNG", marked);
                // The folder grows by exactly one file, the marked copy.
                Assert.Equal(files + 1, System.IO.Directory.GetFiles(month).Length);
                using (var image = new System.Drawing.Bitmap(marked))
                {
                    Assert.Equal(200, image.Width);
                    // The top left stays grey, while the bottom right quarter, x 100 to 199 and y
                    // 50 to 99, must hold more than 20 changed pixels of text.
                    Assert.Equal(grey, image.GetPixel(10, 10).ToArgb());
                    int drawn = 0;
                    for (int x = 100; x < 200; x++)
                        for (int y = 50; y < 100; y++)
                            if (image.GetPixel(x, y).ToArgb() != grey) drawn++;
                    Assert.True(drawn > 20, drawn + " pixels of the mark");
                }

                // the picture mark (watermarkStat 1) drawn at the bottom right: 20x10 at (160, 80) for RB
                System.IO.Directory.CreateDirectory(markDir);
                using (var mark = new System.Drawing.Bitmap(20, 10))
                {
                    using (var g = System.Drawing.Graphics.FromImage(mark)) g.Clear(System.Drawing.Color.Red);
                    mark.Save(System.IO.Path.Combine(markDir, "articles-mark.png"), System.Drawing.Imaging.ImageFormat.Png);
                }
                site.Call("Tests.ArticlesTests", "WatermarkPictureOn");
                using (var image = new System.Drawing.Bitmap(upload()))
                {
                    // With the mark at (160, 80) spanning x 160 to 179 and y 80 to 89, pixel (170,
                    // 85) lies inside it and is red, while (150, 85) lies to its left and stays
                    // grey.
                    Assert.Equal(System.Drawing.Color.Red.ToArgb(), image.GetPixel(170, 85).ToArgb());
                    Assert.Equal(grey, image.GetPixel(150, 85).ToArgb());
                }

                // Turning the setting off restores everything both On methods saved before the
                // plain upload.
                site.Call("Tests.ArticlesTests", "WatermarkOff");
                string plain = upload();
                // With the setting off, the name has no _new and the bytes equal what was sent.
                Assert.DoesNotContain("_new", plain);
                Assert.Equal(picture, System.IO.File.ReadAllBytes(plain));
            }
            finally
            {
                // Cleanup restores the settings first, then deletes each uploaded file and the
                // mark file, and removes the folders only if this test made them, the month folder
                // only when it is empty.
                site.Call("Tests.ArticlesTests", "WatermarkOff");
                foreach (string file in saved) System.IO.File.Delete(file);
                System.IO.File.Delete(System.IO.Path.Combine(markDir, "articles-mark.png"));
                if (madeMarkDir && System.IO.Directory.Exists(markDir)) System.IO.Directory.Delete(markDir);
                if (madeMonth && System.IO.Directory.Exists(month) && System.IO.Directory.GetFileSystemEntries(month).Length == 0)
                    System.IO.Directory.Delete(month);
            }
        }
}
}
