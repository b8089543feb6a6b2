/*
 * Drives the editors' add, manage and audit pages through the shared site host, then checks the
 * result in the database, mostly by running the same stored procedures and GetData queries the
 * front's modules read. Each test first makes its own column with Column, whose
 * "bigClassId=..&menuId=.." string serves as the pages' query and, through Id, as the source of
 * both ids. SignIn starts a fresh browser after the columns exist. Save and Tick fill in forms
 * that Form scrapes and post them back, while Scalar, Rows and Proc each open their own connection
 * per call. Guid-suffixed names keep the rows of different tests and runs apart.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Xunit;

namespace Tests
{
    // The editors' other content (011_Web/src/User): what an editor saves through the add/manage pages is what the
    // front's modules and procedures of the same kind read. The pages ask authorizationUser, which asks the absent
    // licence library and redirects to zmkm.aspx without ending the page: their own code still runs.
    [Collection("Site")]
    public class ContentTests
    {
        /// <summary>
        /// The collection fixture's host. Its one browser carries the session from each Get or Post
        /// to the next, so steps that follow a Save run as the user that Save signed in.
        /// </summary>
        readonly SiteHost site;
        /// <summary>
        /// Each Scalar and Rows call opens and disposes its own connection with this string and
        /// runs without a transaction, so rows a test writes are committed before the next page
        /// request reads them.
        /// </summary>
        static readonly string Dsn = ConfigurationManager.AppSettings["connectionString"];

        /// <summary>
        /// xUnit hands the "Site" collection fixture to each test class of the collection; only its
        /// host is kept.
        /// </summary>
        public ContentTests(Site s) { site = s.Host; }

        internal static object Scalar(string sql, params object[] args)
        {
            using (var con = new SqlConnection(Dsn))
            using (var cmd = new SqlCommand(sql, con))
            {
                // For Scalar("... @p0 ... @p1", name, template) the loop adds @p0 = name and @p1 =
                // template; AddWithValue takes each parameter's SQL type from the value's .NET
                // type.
                for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@p" + i, args[i]);
                // Opened only once the command is complete; the two usings close the connection
                // even when the statement throws.
                con.Open();
                return cmd.ExecuteScalar();
            }
        }

        // A column of the given module (template code) with a menu the administrator (user 1) holds every right on;
        // returns "bigClassId=..&menuId=.." as the editor pages take it.
        internal static string Column(string code, string name)
        {
            // A template code that matches no row gives null, which Convert.ToInt32 turns into 0.
            int template = Convert.ToInt32(Scalar("SELECT pkId FROM template WHERE code = @p0", code));
            // The column is owned by user 1, the administrator SignIn acts as; SCOPE_IDENTITY
            // returns a decimal, hence the conversion.
            int bigClass = Convert.ToInt32(Scalar("INSERT INTO bigClass (name, templateId, adminId, updateTime, isSystemItem) VALUES (@p0, @p1, 1, GETDATE(), 0); SELECT SCOPE_IDENTITY()", name, template));
            // A top-level menu (parentId 0) with the column's name, pointing back at the column
            // through bigClassId.
            int menu = Convert.ToInt32(Scalar("INSERT INTO menu (parentId, name, ordering, address, bigClassId, modeId, gradeId, gate, newsTemplateId) VALUES (0, @p0, 0, '', @p1, 4, 1, 0, 0); SELECT SCOPE_IDENTITY()", name, bigClass));
            // privilegeSet is a '|'-separated list of name=1 flags. Its exact text matters,
            // because the link-group test turns manageAll off by replacing the literal
            // 'manageAll=1' in it.
            Scalar("INSERT INTO ModuleAssign (usersId, moduleId, privilegeSet, menuId) VALUES (1, @p0, @p1, @p2)", template,
                "canAuditNews=1|canSetRecommand=1|canSetTop=1|canAdd=1|canEdit=1|canDelete=1|manageAll=1", menu);
            // For column 57 with menu 120 this returns "bigClassId=57&menuId=120". Tests append
            // "&pkId=.." or "&albumid=.." to it, which keeps the two ids at positions 0 and 1.
            return "bigClassId=" + bigClass + "&menuId=" + menu;
        }

        /// <summary>
        /// The adapter opens and closes the connection itself inside Fill. With CommandType.Text
        /// the sql runs as given, as the GetData strings do; with StoredProcedure it names the
        /// procedure and the parameters bind by name.
        /// </summary>
        static DataTable Rows(string sql, CommandType type, params SqlParameter[] args)
        {
            using (var con = new SqlConnection(Dsn))
            using (var da = new SqlDataAdapter(sql, con))
            {
                da.SelectCommand.CommandType = type;
                da.SelectCommand.Parameters.AddRange(args);
                var dt = new DataTable();
                da.Fill(dt);
                return dt;
            }
        }

        /// <summary>
        /// Splits on '&amp;', then on '='. Id("bigClassId=57&amp;menuId=120", 1) takes "menuId=120"
        /// and returns 120; a position past the last pair throws.
        /// </summary>
        internal static int Id(string query, int position)
        {
            return Convert.ToInt32(query.Split('&')[position].Split('=')[1]);
        }

        // The fields a browser posts back from a page: its hidden and text inputs, checked boxes, the selected options.
        static Dictionary<string, string> Form(Response page)
        {
            // A later field of the same name overwrites an earlier one, so for repeated names the
            // last input wins.
            var fields = new Dictionary<string, string>();
            // Matches name="..." only after whitespace and only in double quotes, so "data-name"
            // is not taken for "name". Returns the HTML-decoded value, or null when the tag lacks
            // the attribute.
            Func<string, string, string> attr = (tag, name) =>
            {
                var a = System.Text.RegularExpressions.Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
                return a.Success ? System.Net.WebUtility.HtmlDecode(a.Groups[1].Value) : null;
            };
            // a value may hold '>' (an editor's HTML), so a tag ends at the first '>' outside quotes
            foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(page.Body, "<input(?:[^>\"]|\"[^\"]*\")*>"))
            {
                // An input without a type attribute counts as a text box, as a browser treats it.
                string name = attr(m.Value, "name"), type = (attr(m.Value, "type") ?? "text").ToLower();
                // A browser never posts an unnamed input, so it is skipped.
                if (name == null) continue;
                // A hidden or text input posts its value, or "" when it has none. A check box
                // posts only when its tag holds "checked", with its value or "on". Radio buttons,
                // submit buttons and file inputs are left out, so callers add the clicked button
                // themselves.
                if (type == "hidden" || type == "text") fields[name] = attr(m.Value, "value") ?? "";
                else if (type == "checkbox" && m.Value.Contains("checked")) fields[name] = attr(m.Value, "value") ?? "on";
            }
            // Each select takes its first option's value until an option whose attributes hold
            // "selected" replaces it: for options a, b (selected), c the field is b. A select
            // named like an earlier input keeps the input's value unless one of its options is
            // selected.
            foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(page.Body, "<select[^>]*name=\"([^\"]*)\"[^>]*>([\\s\\S]*?)</select>"))
                foreach (System.Text.RegularExpressions.Match o in System.Text.RegularExpressions.Regex.Matches(m.Groups[2].Value, "<option([^>]*)value=\"([^\"]*)\""))
                    if (o.Groups[1].Value.Contains("selected") || !fields.ContainsKey(m.Groups[1].Value))
                        fields[m.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(o.Groups[2].Value);
            return fields;
        }

        // Signs the administrator in (a fresh browser): his rights are read then, so after his columns are made.
        void SignIn()
        {
            // The new browser drops the old session, so the rights read at this sign-in cover
            // every column made before it. A test that changes ModuleAssign afterwards signs in
            // again, as the link-group test does.
            site.NewBrowser();
            site.Get("index.aspx", "", true);
        }

        // Signs the administrator in, then opens the page and posts it back with the given fields.
        Response Save(string page, string query, Dictionary<string, string> fields)
        {
            // Each Save starts a new browser. Requests that follow a Save in the same test reuse
            // that browser and its session.
            SignIn();
            Response form = site.Get(page, query, false);
            // Without a form only the caller's fields would be posted; this stops the test there
            // instead.
            Assert.Contains("<form", form.Body);
            // Scraped fields go in first and the caller's on top, so a given field replaces what
            // the page rendered. The caller includes the button's name, which picks the handler
            // the page runs.
            var post = Form(form);
            foreach (var f in fields) post[f.Key] = f.Value;
            return site.Post(page, query, post);
        }

        // Ticks the grid row that shows the given text on a list page (manage* or Auditing*), sets that row's drop-down
        // lists as given, and posts the page back with the button.
        Response Tick(string page, string query, string text, int pkId, string button, Dictionary<string, string> row)
        {
            // Read in the current browser, so a Save or SignIn has to come before it.
            Response list = site.Get(page, query, false);
            int at = list.Body.IndexOf(text);
            // The check at > 0 also fails when the text is missing, since IndexOf then returns -1.
            Assert.True(at > 0, text + " is not listed on " + page);
            // A row's check box comes before its text in the markup, so the last
            // GridView1$ctlNN$cbthis name before the text belongs to that row. For a box named
            // GridView1$ctl03$cbthis the prefix is "GridView1$ctl03$", and a row field "pass" is
            // posted as GridView1$ctl03$pass. Only two-digit ctl numbers match.
            var boxes = System.Text.RegularExpressions.Regex.Matches(list.Body.Substring(0, at), "name=\"(GridView1\\$ctl\\d\\d\\$)cbthis\"");
            string prefix = boxes[boxes.Count - 1].Groups[1].Value;
            var post = Form(list);
            post[prefix + "cbthis"] = "on";
            foreach (var f in row) post[prefix + f.Key] = f.Value;
            // The ticked row's id goes in as "pkId," and its title as the text. The delete tests
            // post hfidstr with no ticked box, and the page still deletes the row, so handlers
            // take the ids from this field.
            post["hfidstr"] = pkId + ",";
            post["hftitlestr"] = text;
            post[button] = button;
            return site.Post(page, query, post);
        }

        static DataTable Proc(string name, params object[] args)
        {
            // Arguments come in name/value pairs: Proc("X", "@gradeId", 1, "@gateId", 1) makes two
            // parameters. An odd last argument is dropped by the integer halving.
            var parms = new SqlParameter[args.Length / 2];
            for (int i = 0; i < parms.Length; i++) parms[i] = new SqlParameter((string)args[2 * i], args[2 * i + 1]);
            return Rows(name, CommandType.StoredProcedure, parms);
        }

        [Fact]
        public void AnAdSavedByTheEditorIsTheOneTheAdModuleShows()
        {
            string column = Column("ad", "广告栏目" + Guid.NewGuid().ToString("N"));
            int bigClassId = Id(column, 0);
            // A title of one space is refused, so a whitespace-only title counts as empty. Width
            // and height are filled so that only the title can fail.
            var empty = new Dictionary<string, string> { { "title", " " }, { "width", "1" }, { "height", "1" }, { "add", "添 加" } };
            Assert.Contains("alert('广告标题不能为空')", Save("User/addAd.aspx", column, empty).Body);
            // The refused post leaves the column without any ad row.
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM ad WHERE bigClassId = @p0", bigClassId)));

            string title = "广告" + Guid.NewGuid().ToString("N");
            // adtype "4" matches the @type 4 that the module's procedure is asked for below.
            Response r = Save("User/addAd.aspx", column, new Dictionary<string, string> {
                { "title", title }, { "url", "http://example.org/" }, { "showUrl", "images/ad.gif" }, { "adtype", "4" },
                { "width", "200" }, { "height", "100" }, { "dating", "5" }, { "timing", "0" }, { "right", "0" }, { "top", "0" },
                { "speed", "1" }, { "add", "添 加" } });
            Assert.Contains("success.aspx", r.Location);
            int pkId = Convert.ToInt32(Scalar("SELECT pkId FROM ad WHERE title = @p0", title));
            // new ads wait for the audit; manageAd's save passes it, and the ad module (GetData.AdByBigClassIdAndType) shows it
            Func<DataTable> shown = () => Proc("GetAdByBigClassIdAndType", "@gradeId", 1, "@gateId", 1, "@bigClassId", bigClassId, "@type", 4);
            // The ad exists but has not been passed yet, so the module's procedure returns no row
            // for it.
            Assert.Equal(0, shown().Rows.Count);
            // The row's pass drop-down set to 1, posted with btnSave, passes exactly this ad.
            Assert.Contains("保存成功 1 行", Tick("User/manageAd.aspx", column, title, pkId, "btnSave", new Dictionary<string, string> { { "pass", "1" } }).Body);
            Assert.Equal("images/ad.gif", shown().Rows[0]["showUrl"]);
        }

        [Fact]
        public void AnAdIsEditedAndDeletedThroughManageAd()
        {
            string column = Column("ad", "广告栏目" + Guid.NewGuid().ToString("N"));
            var fields = new Dictionary<string, string> {
                { "title", "旧广告" }, { "url", "http://example.org/" }, { "showUrl", "images/ad.gif" }, { "adtype", "1" },
                { "width", "200" }, { "height", "100" }, { "dating", "5" }, { "timing", "0" }, { "right", "0" }, { "top", "0" },
                { "speed", "1" }, { "add", "添 加" } };
            // These fields are posted again with the edit, so every field except the title stays
            // as first saved.
            Save("User/addAd.aspx", column, fields);
            // The fresh column holds only this ad, so the lookup by bigClassId finds one row.
            int pkId = Convert.ToInt32(Scalar("SELECT pkId FROM ad WHERE bigClassId = @p0", Id(column, 0)));

            // manageAd's edit opens addAd on the row (the session remembers it is an edit)
            Response list = site.Get("User/manageAd.aspx", column, false);
            var post = Form(list);
            // Setting __EVENTTARGET replays the edit link's __doPostBack. The column lists one ad,
            // so its row is the one addressed.
            post["__EVENTTARGET"] = "GridView1$ctl02$edit";
            Response edit = site.Post("User/manageAd.aspx", column, post);
            // The redirect carries the column's query plus pkId; the session keeps track that an
            // edit is under way.
            Assert.Contains("addAd.aspx?" + column + "&pkId=" + pkId, edit.Location);
            string query = column + "&pkId=" + pkId;
            Response form = site.Get("User/addAd.aspx", query, false);
            Assert.Contains("旧广告", form.Body);
            post = Form(form);
            foreach (var f in fields) post[f.Key] = f.Value;
            post["title"] = "新广告";
            // Posted with the update caption. The count check two lines down shows the row was
            // updated and no second ad was added.
            post["add"] = "更 新";
            site.Post("User/addAd.aspx", query, post);
            Assert.Equal("新广告", Scalar("SELECT title FROM ad WHERE pkId = @p0", pkId));
            Assert.Equal(1, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM ad WHERE bigClassId = @p0", Id(column, 0))));

            list = site.Get("User/manageAd.aspx", column, false);
            post = Form(list);
            // Only the id list and the delete button are posted, with no ticked box; the page
            // still reports one row deleted.
            post["hfidstr"] = pkId + ",";
            post["hftitlestr"] = "新广告";
            post["btnDel"] = "删 除";
            Assert.Contains("已删除 1 行", site.Post("User/manageAd.aspx", column, post).Body);
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM ad WHERE pkId = @p0", pkId)));
        }

        [Fact]
        public void APictureLinkShowsOnTheFrontOnceAudited()
        {
            string column = Column("picLink", "图片链接栏目" + Guid.NewGuid().ToString("N"));
            string name = "链接" + Guid.NewGuid().ToString("N");
            Response r = Save("User/addPicLink.aspx", column, new Dictionary<string, string> {
                { "name", name }, { "url", "http://example.org/" }, { "pic", "../images/uploadfiles/logo.gif" },
                { "width", "88" }, { "height", "31" }, { "add", "添 加" } });
            Assert.Contains("操作成功", r.Body);
            int bigClassId = Id(column, 0);
            // the picture-link module's query (Module/picLink: GetData.LinkByBigClassIdAndPassed)
            Func<int> shown = () => Rows(new DataAccess.GetData().LinkByBigClassIdAndPassed(1, 1, bigClassId, 0, 1, 10), CommandType.Text).Rows.Count;
            Assert.Equal(0, shown());

            // the audit list holds every pending link of the editor's columns: pass this one
            int pkId = Convert.ToInt32(Scalar("SELECT pkId FROM link WHERE name = @p0", name));
            // The audit page needs no column query. No row fields are set: the ticked box, hfidstr
            // and btnPass are enough to pass the link.
            Tick("User/AuditingLink.aspx", "", name, pkId, "btnPass", new Dictionary<string, string>());
            Assert.Equal(1, Convert.ToInt32(Scalar("SELECT passed FROM link WHERE pkId = @p0", pkId)));
            // Once passed, the module's query finds exactly this column's one link.
            Assert.Equal(1, shown());
        }

        [Fact]
        public void AnAlbumWithAPhotoIsWhatTheAlbumModulesShow()
        {
            string column = Column("album", "相册栏目" + Guid.NewGuid().ToString("N"));
            string album = "相册" + Guid.NewGuid().ToString("N");
            Response r = Save("User/addAlbum.aspx", column, new Dictionary<string, string> {
                { "albumName", album }, { "releasetime", "" }, { "ok", "添 加" } });
            Assert.Contains("success.aspx", r.Location);
            int bigClassId = Id(column, 0), menuId = Id(column, 1);
            // the album module's query (Module/album: GetData.GetAlbumData)
            DataTable albums = Rows("select * from album where menuid=" + menuId + " and bigclassid=" + bigClassId + " ORDER BY istop desc,Priority desc,updateTime desc,pkid desc", CommandType.Text);
            Assert.Equal(album, albums.Rows[0]["albumname"]);
            int albumId = Convert.ToInt32(albums.Rows[0]["pkId"]);

            // Photo pages take the column's query plus the album id.
            string photos = column + "&albumid=" + albumId;
            r = Save("User/addPhoto.aspx", photos, new Dictionary<string, string> {
                { "photoName", "第一张" }, { "tbDescript", "说明" }, { "releasetime", "" }, { "ok", "添 加" } });
            Assert.Contains("success.aspx", r.Location);
            // A photo is stored as a news row tied to its album.
            int pkId = Convert.ToInt32(Scalar("SELECT pkId FROM news WHERE albumId = @p0", albumId));
            // the photos module (GetData.PhotosByAlbumIdAndPassed) shows the photos managePhoto has passed
            Func<DataTable> shown = () => Proc("GetNewsByAlbumIdAndPassed", "@gradeId", 1, "@gateId", 1, "@albumid", albumId,
                "@currentPage", 1, "@pageSize", 10, "@passed", 1);
            Assert.Equal(0, shown().Rows.Count);
            // Passed through managePhoto's own row drop-down and btnSave, not through an audit
            // page.
            Tick("User/managePhoto.aspx", photos, "第一张", pkId, "btnSave", new Dictionary<string, string> { { "pass", "1" } });
            Assert.Equal("第一张", shown().Rows[0]["intactTitle"]);

            // an edit from the photo list keeps the photo's view count
            Scalar("UPDATE news SET click = 57 WHERE pkId = @p0", pkId);
            Response list = site.Get("User/managePhoto.aspx", photos, false);
            var post = Form(list);
            // The first edit link on the list, whether its quotes are rendered as &#39; or '. Its
            // target ends in $edit.
            post["__EVENTTARGET"] = System.Text.RegularExpressions.Regex.Match(list.Body, "__doPostBack\\((?:&#39;|')([^&']*\\$edit)").Groups[1].Value;
            post["__EVENTARGUMENT"] = "";
            // The edit answers with a redirect; only its query is kept, so that addPhoto opens on
            // the same photo.
            string edit = site.Post("User/managePhoto.aspx", photos, post).Location;
            edit = edit.Substring(edit.IndexOf('?') + 1);
            // The form goes back as rendered. The click count of 57 set above has to survive the
            // update.
            post = Form(site.Get("User/addPhoto.aspx", edit, false));
            post["ok"] = "更 新";
            Assert.Contains("success.aspx", site.Post("User/addPhoto.aspx", edit, post).Location);
            Assert.Equal(57, Convert.ToInt32(Scalar("SELECT click FROM news WHERE pkId = @p0", pkId)));
        }

        [Fact]
        public void ANoticeShowsOnTheBoardOnceAudited()
        {
            string column = Column("board", "公告栏目" + Guid.NewGuid().ToString("N"));
            string name = "放假通知" + Guid.NewGuid().ToString("N");
            Response r = Save("User/addBoard.aspx", column, new Dictionary<string, string> {
                { "name", name }, { "showDay", "30" }, { "content1", "<p>国庆放假</p>" }, { "ok", "添 加" } });
            Assert.Contains("success.aspx", r.Location);
            int pkId = Convert.ToInt32(Scalar("SELECT pkId FROM board WHERE name = @p0", name));
            // Rebuilt on each call so that the counts before and after the audit are read afresh.
            Func<DataTable> shown = () => Proc("GetBoardByBigClassIdAndPassed", "@gradeId", 1, "@gateId", 1, "@bigClassId", Id(column, 0));
            Assert.Equal(0, shown().Rows.Count);
            // The audit list needs no column query; the notice is found by its unique name.
            Tick("User/AuditingBoard.aspx", "", name, pkId, "btnPass", new Dictionary<string, string>());
            // The content comes back exactly as posted, as unescaped HTML.
            Assert.Equal("<p>国庆放假</p>", shown().Rows[0]["boardContent"]);
        }

        [Fact]
        public void APersonShowsOnThePeopleModuleOnceAudited()
        {
            string column = Column("people", "人物栏目" + Guid.NewGuid().ToString("N"));
            string name = "张老师" + Guid.NewGuid().ToString("N");
            Response r = Save("User/addPeople.aspx", column, new Dictionary<string, string> {
                { "introduceType", "0" }, { "name", name }, { "sex", "女" }, { "department", "语文组" },
                { "honorType", "优秀教师" }, { "honorGrade", "市级" }, { "content1", "<p>教龄二十年</p>" }, { "btn_ok", "添 加" } });
            Assert.Contains("success.aspx", r.Location);
            int pkId = Convert.ToInt32(Scalar("SELECT pkId FROM people WHERE name = @p0", name));
            Func<DataTable> shown = () => Proc("GetPeopleByBigClassIdAndPassed", "@gradeId", 1, "@gateId", 1, "@bigClassId", Id(column, 0),
                "@currentPage", 1, "@pageSize", 10, "@passed", 1);
            Assert.Equal(0, shown().Rows.Count);
            // Passed from the audit page by its ticked row and btnPass.
            Tick("User/AuditingPeople.aspx", "", name, pkId, "btnPass", new Dictionary<string, string>());
            Assert.Equal("语文组", shown().Rows[0]["department"]);
        }

        [Fact]
        public void AnIncludedPageShowsOnceManageIncludePagePassesIt()
        {
            string column = Column("includePage", "嵌入栏目" + Guid.NewGuid().ToString("N"));
            string url = "http://example.org/" + Guid.NewGuid().ToString("N") + ".html";
            // iframeborder is posted as a ticked box.
            Response r = Save("User/addIncludePage.aspx", column, new Dictionary<string, string> {
                { "pageUrl", url }, { "height", "300" }, { "iframeborder", "on" }, { "add", "添 加" } });
            Assert.Contains("success.aspx", r.Location);
            int pkId = Convert.ToInt32(Scalar("SELECT pkId FROM includePage WHERE pageUrl = @p0", url));
            Func<DataTable> shown = () => Proc("GetIncludePageByBigClassId", "@gradeId", 1, "@gateId", 1, "@bigClassId", Id(column, 0),
                "@currentPage", 1, "@pageSize", 10);
            Assert.Equal(0, shown().Rows.Count);
            // The row is found by its URL, the one text in the list unique to this page.
            Tick("User/manageIncludePage.aspx", column, url, pkId, "btnSave", new Dictionary<string, string> { { "pass", "1" } });
            Assert.Equal(300, Convert.ToInt32(shown().Rows[0]["height"]));
        }

        [Fact]
        public void APopUpWindowSavedByTheEditorIsTheOneThePopUpPageShows()
        {
            // the pop-up windows' rights are the ones of the menu named 弹出窗口
            string column = Column("ad", "弹出窗口");
            // Pop-up pages take only menuId, with no bigClassId.
            string menuId = Id(column, 1).ToString();
            string title = "弹窗" + Guid.NewGuid().ToString("N");
            Response r = Save("User/addpopWindow.aspx", "menuId=" + menuId, new Dictionary<string, string> {
                { "title", title }, { "order", "0" }, { "popDay", "7" }, { "width", "400" }, { "height", "300" },
                { "gate", "0" }, { "content1", "<p>弹出内容</p>" }, { "ok", "添 加" } });
            Assert.Contains("success.aspx", r.Location);
            int pkId = Convert.ToInt32(Scalar("SELECT pkId FROM popWindow WHERE title = @p0", title));
            // the pop-up page shows it (popwindow.aspx?pkId=, through GetData.PopWindowByPkId)
            Assert.Contains("<p>弹出内容</p>", site.Get("popwindow.aspx", "pkId=" + pkId, false).Body);

            // managePopWindow's edit opens addpopWindow on it (which reads the grade's name with it)
            Response list = site.Get("User/managePopWindow.aspx", "menuId=" + menuId, false);
            Assert.Contains(title, list.Body);
            var post = Form(list);
            // Targets the grid's first edit link; the EndsWith check below confirms that it opened
            // this pop-up's pkId.
            post["__EVENTTARGET"] = "popWindowGrid$ctl01$edit";
            string edit = site.Post("User/managePopWindow.aspx", "menuId=" + menuId, post).Location;
            Assert.EndsWith("addpopWindow.aspx?menuId=" + menuId + "&pkId=" + pkId, edit);
            string query = "menuId=" + menuId + "&pkId=" + pkId;
            Response form = site.Get("User/addpopWindow.aspx", query, false);
            Assert.Contains(title, form.Body);
            post = Form(form);
            post["title"] = title + "改";
            post["ok"] = "更 新";
            // The whole scraped form is posted back with only the title changed.
            site.Post("User/addpopWindow.aspx", query, post);
            Assert.Equal(title + "改", Scalar("SELECT title FROM popWindow WHERE pkId = @p0", pkId));
        }

        // selectBigClass's search (page method GetBigClassBySX): the signed-in editor's columns whose name holds the text,
        // whatever user id the page sends
        [Fact]
        public void TheColumnSearchListsTheEditorsOwnColumns()
        {
            // Eight hex digits shared by both column names, so one search text matches both
            // columns.
            string name = Guid.NewGuid().ToString("N").Substring(0, 8);
            string mine = Column("news", "我的栏目" + name), others = Column("news", "他人栏目" + name);
            int other = Convert.ToInt32(Scalar("INSERT INTO users (userName, fullName, password, departmentId, examine) VALUES (@p0, @p0, 'x', 1, 1); SELECT SCOPE_IDENTITY()", "sel" + name));
            // Moves the second column's rights to the new user, so user 1 keeps rights only on
            // "mine".
            Scalar("UPDATE ModuleAssign SET usersId = @p0 WHERE menuId = @p1", other, Id(others, 1));
            int template = Convert.ToInt32(Scalar("SELECT templateId FROM bigClass WHERE pkId = @p0", Id(mine, 0)));
            // Signs in after the rights change, so the session holds user 1's columns as they now
            // stand.
            SignIn();
            // JSON posted to the page method. userId names the other user, yet the result below
            // holds user 1's column and not the other user's.
            string found = site.Post("User/selectBigClass.aspx/GetBigClassBySX", "", "{\"templateId\":0,\"searchName\":\"" + name + "\",\"templates\":\""
                + template + "\",\"userId\":" + other + ",\"bigclassId\":0}", "application/json; charset=utf-8").Body;
            // The trailing comma keeps an id such as 57 from matching inside 570.
            Assert.Contains("\"PkId\":" + Id(mine, 0) + ",", found);
            Assert.DoesNotContain("\"PkId\":" + Id(others, 0) + ",", found);
            // of a kind he holds no column of, none
            Assert.Equal("{\"d\":[]}", site.Post("User/selectBigClass.aspx/GetBigClassBySX", "", "{\"templateId\":0,\"searchName\":\"\",\"templates\":\"9999\","
                + "\"userId\":1,\"bigclassId\":0}", "application/json; charset=utf-8").Body);
        }

        [Fact]
        public void ALinkGroupAndItsLinkShowOnTheFrontOnceAudited()
        {
            string column = Column("linkGroup", "链接组栏目" + Guid.NewGuid().ToString("N"));
            int bigClassId = Id(column, 0);
            string group = "友情链接" + Guid.NewGuid().ToString("N");
            Assert.Contains("操作成功", Save("User/addlinkgroup.aspx", column, new Dictionary<string, string> {
                { "name", group }, { "isShow", "on" }, { "ordering", "0" }, { "add", "添 加" } }).Body);
            // the link-group module's queries (Module/linkGroup: its shown groups, then their passed links)
            var front = new DataAccess.GetData();
            DataTable groups = Rows(front.LinkGroupByBigClassId(1, 1, bigClassId, 0, -1), CommandType.Text);
            Assert.Equal(group, groups.Rows[0]["name"]);
            // The ticked isShow box is saved as 1.
            Assert.Equal(1, Convert.ToInt32(groups.Rows[0]["isShow"]));
            int groupId = Convert.ToInt32(groups.Rows[0]["pkId"]);

            string name = "链接" + Guid.NewGuid().ToString("N");
            // Link pages take the column's query plus groupId.
            Assert.Contains("操作成功", Save("User/addLinkGang.aspx", column + "&groupId=" + groupId, new Dictionary<string, string> {
                { "name", name }, { "url", "http://example.org/" }, { "add", "添 加" } }).Body);
            // DataTable.Select("passed = 1") filters the group's links in memory; an unpassed link
            // leaves the array empty.
            Func<DataRow[]> shown = () => Rows(front.LinkGangsByGroupId(1, 1, groupId, 0), CommandType.Text).Select("passed = 1");
            Assert.Empty(shown());
            int pkId = Convert.ToInt32(Scalar("SELECT pkId FROM linkGang WHERE name = @p0", name));
            Tick("User/AuditingLinkGang.aspx", "", name, pkId, "btnPass", new Dictionary<string, string>());
            Assert.Equal(name, shown()[0]["name"]);

            // without manageAll the editor deletes a group of his own: manageLinkGroup asks for his groups, then the
            // group's links, on one GetData
            Scalar("UPDATE ModuleAssign SET privilegeSet = REPLACE(privilegeSet, 'manageAll=1', 'manageAll=0') WHERE menuId = @p0", Id(column, 1));
            // Signs in again, because rights are read at sign-in; the old session would still hold
            // manageAll=1.
            SignIn();
            // The group's row is ticked and its id put in hfidstr; btnDel deletes it.
            Assert.Contains("已删除 1 行", Tick("User/manageLinkGroup.aspx", column, group, groupId, "btnDel", new Dictionary<string, string>()).Body);
            // Scalar returns null when the SELECT finds no row, so null means the group row is
            // gone.
            Assert.Null(Scalar("SELECT pkId FROM linkGroup WHERE pkId = @p0", groupId));
        }

        [Fact]
        public void DiscussionTopicsAndQuestionsArePassedByTheirModerators()
        {
            // a topic as addNews saves it in a discussion column (news, its text, its rules), waiting for the audit
            string discuss = Column("discuss", "讨论栏目" + Guid.NewGuid().ToString("N"));
            string topic = "话题" + Guid.NewGuid().ToString("N");
            // Inserted straight into news with passed 0, so the topic waits for the audit.
            int newsId = Convert.ToInt32(Scalar("INSERT INTO news (specialId, gradeId, gate, departmentId, intactTitle, isRecommand, isTop, useListTitle, usersId, click, updateTime, passed, isDuplicated, validDays, MenuId, bigClassId, Priority) VALUES (1, 1, 0, 1, @p0, 0, 0, 0, 1, 0, GETDATE(), 0, 0, -1, @p1, @p2, 0); SELECT SCOPE_IDENTITY()", topic, Id(discuss, 1), Id(discuss, 0)));
            // One batch using @p0 twice: the topic's text and its discussion rules, starting with
            // mustLogin 0.
            Scalar("INSERT INTO newsContent (newsid, content) VALUES (@p0, '讨论内容'); INSERT INTO discussProperty (discussid, mustLogin, mustCheckPass) VALUES (@p0, 0, 0)", newsId);
            SignIn();
            // The pass and mustlogin drop-downs of the same row are both saved by one btnSave.
            Assert.Contains("保存成功 1 行", Tick("User/discussManage.aspx", discuss, topic, newsId, "btnSave",
                new Dictionary<string, string> { { "pass", "1" }, { "mustlogin", "1" } }).Body);
            Assert.Equal(1, Convert.ToInt32(Scalar("SELECT mustLogin FROM discussProperty WHERE discussid = @p0", newsId)));
            // the discussion module (GetData.NewsByBigClassIdAndpassed) lists the passed topics
            Assert.Equal(topic, Proc("GetNewsByBigClassIdAndpassed", "@gradeId", 1, "@gateId", 1, "@bigClassId", Id(discuss, 0),
                "@currentPage", 1, "@pageSize", 10, "@passed", 1).Rows[0]["intactTitle"]);

            // a question as the Q&A module saves it, waiting for the audit
            string ask = Column("askAnswer", "问答栏目" + Guid.NewGuid().ToString("N"));
            string question = "问题" + Guid.NewGuid().ToString("N");
            int messageId = Convert.ToInt32(Scalar("INSERT INTO messageBoard (title, checked, author, isSecrecy, Content, updateTime, click, isTop, MenuId, gradeId, bigClassId, gate, reAudit) VALUES (@p0, 0, '访客', 0, '怎么报名？', GETDATE(), 0, 0, @p1, 1, @p2, 0, 0); SELECT SCOPE_IDENTITY()", question, Id(ask, 1), Id(ask, 0)));
            // Signs in again so that the session's rights include the Q&A column made after the
            // first sign-in.
            SignIn();
            Assert.Contains("保存成功 1 行", Tick("User/manageaskAnswer.aspx", ask, question, messageId, "btnSave",
                new Dictionary<string, string> { { "pass", "1" } }).Body);
            Assert.Equal(1, Convert.ToInt32(Scalar("SELECT checked FROM messageBoard WHERE pkId = @p0", messageId)));

            // the export: the column's questions as a tab-separated sheet
            Response list = site.Get("User/manageaskAnswer.aspx", ask, false);
            var post = Form(list);
            // The export's answer body is the sheet itself.
            post["btnExport"] = "导 出";
            string sheet = site.Post("User/manageaskAnswer.aspx", ask, post).Body;
            Assert.Contains("pkId\t标题\t审核\t留言人", sheet);   // after the licence check's redirect text
            // One row: the id, the question, "通过" for a checked question, then the author.
            Assert.Contains(messageId + "\t" + question + "\t通过\t访客", sheet);
        }

        [Fact]
        public void TheColumnListAndTheSearchBoxKeepWhatTheirEditorsChoose()
        {
            // the column list shows the menu chosen for it (Module/ColumnList: ColumnList.Search)
            string list = Column("ColumnList", "栏目列表" + Guid.NewGuid().ToString("N"));
            string shown = Column("news", "新闻" + Guid.NewGuid().ToString("N"));
            // The menu drop-down's value is the news column's menuId.
            Save("User/ManageColumnList.aspx", list, new Dictionary<string, string> { { "menu", Id(shown, 1).ToString() }, { "Save", "保 存" } });
            Assert.Equal(Id(shown, 1), Convert.ToInt32(Scalar("SELECT MenuID FROM ColumnList WHERE BigClassID = @p0", Id(list, 0))));

            // the search box searches the columns picked on ManageSearchSelectBigClass (opened from ManageSearch)
            string search = Column("search", "搜索" + Guid.NewGuid().ToString("N"));
            SignIn();
            // The pick page's query names no column, so the column it saves for comes from this
            // visit in the same browser.
            site.Get("User/ManageSearch.aspx", search, false);
            Response pick = site.Get("User/ManageSearchSelectBigClass.aspx", "canEdit=1", false);
            Assert.Contains("<select", pick.Body);
            var post = Form(pick);
            // Picked columns are posted as '|'-wrapped names and ids, for example "|新闻|" and
            // "|57|".
            post["hiddenName"] = "|新闻|";
            post["hiddenValue"] = "|" + Id(shown, 0) + "|";
            post["Submit"] = "确 定";
            site.Post("User/ManageSearchSelectBigClass.aspx", "canEdit=1", post);
            // GetsearchOptions returns the saved ids unchanged.
            Assert.Equal("|" + Id(shown, 0) + "|", Proc("GetsearchOptions", "@bigClassId", Id(search, 0)).Rows[0]["OptionsValue"]);
        }

        [Fact]
        public void ALinkMenuIsRenamedAndReaddressed()
        {
            string column = Column("news", "链接菜单" + Guid.NewGuid().ToString("N"));
            int menuId = Id(column, 1);
            // pkId and menuId both name the column's own menu, which the page edits in place.
            string query = "pkId=" + menuId + "&menuId=" + menuId;
            Response r = Save("User/editLinkMenu.aspx", query, new Dictionary<string, string> {
                { "title", "学校主页" }, { "link", "http://example.org/school" }, { "Button1", "保 存" } });
            Assert.Contains("success.aspx", r.Location);
            // Filtering on both pkId and the new name checks that the name and the address were
            // saved on the same row.
            Assert.Equal("http://example.org/school", Scalar("SELECT address FROM menu WHERE pkId = @p0 AND name = '学校主页'", menuId));
        }

        // The editors' pictures (album covers, photos, people, picture links) go up through Alsaren/Upload: a type
        // outside Config.picType is refused, a picture is kept under images/uploadfiles/<month>/.
        [Fact]
        public void AnEditorsPictureOfATypeNotAllowedIsRefused()
        {
            SignIn();
            const string query = "uploadType=IMAGE&directory=uploadfiles";
            // Each upload reads the form again and posts it multipart with one file in the
            // uploadfile field. Both uploads send the same bytes, so only the file name's
            // extension differs.
            Func<string, Response> upload = name =>
            {
                Response form = site.Get("Alsaren/Upload.aspx", query, false);
                return site.Post("Alsaren/Upload.aspx", query, Form(form), new Dictionary<string, KeyValuePair<string, byte[]>> {
                    { "uploadfile", new KeyValuePair<string, byte[]>(name, new byte[] { 71, 73, 70, 56, 57, 97, 1, 0, 1, 0 }) } });
            };
            // the page names the folder ..\Images\uploadfiles (where Images/ is not images/, Mono may make it beside it)
            Func<string[]> roots = () => System.IO.Directory.GetDirectories(Site.Root).Where(d => System.IO.Path.GetFileName(d).ToLower() == "images").ToArray();
            string[] rootsBefore = roots();
            string month = System.IO.Path.Combine(Site.Root, "images", "uploadfiles", DateTime.Now.ToString("yyyyMM"));
            // Notes whether the month folder exists beforehand, so cleanup removes it only when
            // this test made it.
            bool madeMonth = !System.IO.Directory.Exists(month);
            // Keys each file by its path past the root's "images" segment: with root R, both
            // R/Images/uploadfiles/m/1.gif and R/images/uploadfiles/m/1.gif become
            // "/uploadfiles/m/1.gif" and count once. The Substring assumes Site.Root ends without
            // a separator.
            Func<string[]> kept = () => roots().SelectMany(d => System.IO.Directory.GetFiles(d, "*", System.IO.SearchOption.AllDirectories))
                .GroupBy(f => f.Substring(Site.Root.Length + "images".Length + 1)).Select(g => g.First()).ToArray();
            string[] before = kept();
            try
            {
                Response r = upload("photo.txt");
                Assert.Contains("支持的格式有（jpg|jpeg|gif|png|bmp）", r.Body);
                // A refused type leaves the number of kept files unchanged.
                Assert.Equal(before.Length, kept().Length);

                r = upload("photo.gif");
                // A saved picture answers with a call to parent.UploadSaved carrying a numeric
                // .gif name.
                var saved = System.Text.RegularExpressions.Regex.Match(r.Body, @"parent\.UploadSaved\('(\d+\.gif)'\)");
                Assert.True(saved.Success, r.Body);
                // Single fails when that name matches no kept file or more than one.
                string file = kept().Single(f => System.IO.Path.GetFileName(f) == saved.Groups[1].Value);
                // The file's grandparent folder is uploadfiles, so the file sits in one month
                // folder below it.
                Assert.Equal("uploadfiles", System.IO.Path.GetFileName(System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(file))));
            }
            finally
            {
                // Deletes the new files first, then any images folder this test made, then the
                // month folder only when this test made it and it is empty, so files other runs
                // left stay.
                foreach (string file in kept().Except(before)) System.IO.File.Delete(file);
                foreach (string made in roots().Except(rootsBefore)) System.IO.Directory.Delete(made, true);
                if (madeMonth && System.IO.Directory.Exists(month) && System.IO.Directory.GetFileSystemEntries(month).Length == 0)
                    System.IO.Directory.Delete(month);
            }
        }

        [Fact]
        public void ANoticeCopiedToAnotherColumnIsEditedAndDeletedWithItsCopy()
        {
            string column = Column("board", "公告栏目" + Guid.NewGuid().ToString("N"));
            string other = Column("board", "公告栏目" + Guid.NewGuid().ToString("N"));
            string name = "开学通知" + Guid.NewGuid().ToString("N");
            // hiddenValue holds the other column's bigClassId, the column the notice is copied to.
            Save("User/addBoard.aspx", column, new Dictionary<string, string> {
                { "name", name }, { "showDay", "30" }, { "content1", "<p>九月一日</p>" }, { "gate", "0" }, { "hiddenValue", Id(other, 0).ToString() }, { "ok", "添 加" } });
            // The original row is the one with isDuplicated 0.
            int pkId = Convert.ToInt32(Scalar("SELECT pkId FROM board WHERE name = @p0 AND isDuplicated = 0", name));
            // The copy lives in the other column, is marked duplicateFrom 'board' and points back
            // to the original through duplicatedPkId.
            Assert.Equal(pkId, Convert.ToInt32(Scalar("SELECT duplicatedPkId FROM board WHERE bigClassId = @p0 AND duplicateFrom = 'board'", Id(other, 0))));

            // the edit shows where it was copied, and saving it again updates the copy
            Response list = site.Get("User/manageBoard.aspx", column, false);
            var post = Form(list);
            // The column holds only this notice, so the edit targets its row.
            post["__EVENTTARGET"] = "GridView1$ctl02$edit";
            string query = column + "&pkId=" + pkId;
            Assert.Contains("addBoard.aspx?" + query, site.Post("User/manageBoard.aspx", column, post).Location);
            Response form = site.Get("User/addBoard.aspx", query, false);
            post = Form(form);
            // hiddenOldValue carries the column the copy went to.
            Assert.Equal(Id(other, 0).ToString(), post["hiddenOldValue"]);
            Assert.Equal("<p>九月一日</p>", post["content1"]);
            post["name"] = name + "改";
            // gate is posted again with the same value as in the add.
            post["gate"] = "0";
            post["ok"] = "更 新";
            site.Post("User/addBoard.aspx", query, post);
            // The copy's name follows the edit of the original.
            Assert.Equal(name + "改", Scalar("SELECT name FROM board WHERE bigClassId = @p0", Id(other, 0)));

            list = site.Get("User/manageBoard.aspx", column, false);
            post = Form(list);
            post["hfidstr"] = pkId + ",";
            post["btnDel"] = "删 除";
            site.Post("User/manageBoard.aspx", column, post);
            // LIKE name% matches both the original and the renamed copy, so a count of 0 means one
            // delete removed both.
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM board WHERE name LIKE @p0", name + "%")));
        }
    }
}
