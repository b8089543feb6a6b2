/*
 * Exercises the site's visitor and editor interaction features end to end through the shared
 * in-process site. Each test seeds its own rows with SiteDb, drives the pages through SiteHost
 * with GETs and postbacks built from the page's own hidden fields, then checks the database and
 * what local listeners received: SMTP, the message service, the monitoring platform and the SMS
 * gateway. MakeColumn, SignIn, Licensed and Settings do the shared setup. Settings and the
 * sensitive-word key reach into the site's application domain through TalkSiteSide. The database
 * and the application state are shared by every class of the "Site" collection, so names come from
 * Unique and every changed setting is put back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using MessageServer;
using MonitorPlatform;
using SmtpServer;
using SmsGateway;
using Xunit;

namespace Tests
{
    // Visitors and editors talk: message boards (posting, audit, reply by mail, forwarding), comments and the
    // sensitive-word filter, votes, the sensitive-word platform's service, SMS codes; through the site's own pages.
    [Collection("Site")]
    public class TalkTests
    {
        /// <summary>
        /// The plain password of every editor MakeColumn creates: the users row stores
        /// AuthTests.Md5 of it, and SignIn sends it as typed.
        /// </summary>
        const string Password = "pw123";
        /// <summary>
        /// Static because xUnit builds a new TalkTests for each test, and one generator keeps
        /// handing out fresh numbers; it is locked around each use because Random's state is not
        /// safe to share between threads.
        /// </summary>
        static readonly Random random = new Random();
        readonly SiteHost site;

        /// <summary>
        /// xUnit passes in the "Site" collection fixture; only its SiteHost is kept, so every test
        /// here talks to the same application domain and the same cookie jar.
        /// </summary>
        public TalkTests(Site s) { site = s.Host; }

        /// <summary>
        /// Appends a seven-digit number from 1000000 to 9999999, e.g. "board" becomes
        /// "board4821735", so that rows a test looks up by name or title are told apart from those
        /// of earlier runs in the shared database.
        /// </summary>
        static string Unique(string prefix)
        {
            lock (random) return prefix + random.Next(1000000, 9999999);
        }

        /// <summary>
        /// Convert.ToInt32 takes the decimal that SCOPE_IDENTITY returns as well as int columns; a
        /// null object (no row) converts to 0, so an assertion expecting 0 also passes when the row
        /// is absent.
        /// </summary>
        static int Int(object value) { return Convert.ToInt32(value); }

        // A column with one menu, and an editor who may add, edit, delete and audit in it.
        class Column { public int BigClass, Menu, Editor; public string EditorName; }

        /// <summary>
        /// With bigClass 0 a new bigClass row gets an identity key; with a fixed id that row is
        /// created only if missing and reused otherwise, so tests whose page or setting names a
        /// column id can call this repeatedly. A new menu, editor and privilege row are always
        /// added.
        /// </summary>
        static Column MakeColumn(int bigClass = 0)
        {
            Column c = new Column();
            // The seeded administrator's key becomes the adminId of the column; the rest of the
            // suite relies on a user named admin existing.
            int admin = Int(SiteDb.Scalar("SELECT pkId FROM users WHERE userName='admin'"));
            // The editor joins the lowest-numbered department; only some department row has to
            // exist.
            int department = Int(SiteDb.Scalar("SELECT MIN(pkId) FROM department"));
            if (bigClass != 0 && SiteDb.Scalar("SELECT pkId FROM bigClass WHERE pkId = @p0", bigClass) == null)
                SiteDb.Scalar("INSERT INTO bigClass (pkId, name, remark, templateId, adminId, updateTime, isSystemItem) VALUES (@p0, @p1, '', 1, @p2, GETDATE(), 0)", bigClass, Unique("board"), admin);
            // Either the fixed id handled just above or the key of a freshly inserted bigClass
            // row.
            c.BigClass = bigClass != 0 ? bigClass : SiteDb.Insert("bigClass", "name, remark, templateId, adminId, updateTime, isSystemItem", Unique("board"), "", 1, admin, DateTime.Now, 0);
            // The menu ties to the column through bigClassId; tests pass it as menuId so the
            // editor's pages resolve both.
            c.Menu = SiteDb.Insert("menu", "parentId, name, remark, ordering, address, bigClassId, modeId, gradeId, gate, newsTemplateId, isStatic",
                0, Unique("menu"), "", 1, "", c.BigClass, 4, 1, 0, 0, 0);
            // A unique user name, so that the sign-in and the users lookups match exactly one
            // account.
            c.EditorName = Unique("talker");
            // The password column holds the hash and the full name is "编辑" plus the user name;
            // tests later look for that full name in lists and messages.
            c.Editor = SiteDb.Insert("users", "userName, fullName, password, examine, gradeId, departmentId, manageAll, usersGroupId, readInfoType, topRight, recommandRight, isDel, sex",
                c.EditorName, "编辑" + c.EditorName, AuthTests.Md5(Password), 1, 1, department, 0, 1, 0, 0, 0, 0, "男");
            // A pipe-separated privilege set on module 1, scoped to the new menu, which is what
            // lets the editor add, edit, delete and audit in that column.
            SiteDb.Insert("ModuleAssign", "usersId, moduleId, privilegeSet, menuId", c.Editor, 1, "canAdd=1|canEdit=1|canDelete=1|canAuditNews=1", c.Menu);
            return c;
        }

        /// <summary>
        /// The browser is reset first so that no cookie or session of a previously signed-in user
        /// carries over; the login must answer with a 302 redirect, or the test stops here.
        /// </summary>
        void SignIn(string name)
        {
            site.NewBrowser();
            Assert.Equal(302, AuthTests.SignIn(site, name, Password).Status);
        }

        // The front pages go on only with a valid licence state; a test sets it in its own call.
        T Licensed<T>(Func<T> body)
        {
            site.Get("Error.aspx", "", false);   // the application has started (Application_Start sets SNstate)
            // The prior value is kept so the finally block puts it back; other tests, such as
            // FrontPageShowsTheLicenceRefusal, depend on the refused state.
            string state = site.GetApplication("SNstate");
            // The same value FrontPageWithAValidStateRunsItsOwnBody sets to get past the licence
            // check.
            site.SetApplication("SNstate", "Bingle");
            // Generic so the body's result comes back out; callers with nothing to return, such as
            // the contribution remark test, return 0.
            try { return body(); }
            finally { site.SetApplication("SNstate", state); }
        }

        // A page's own fields posted back, with the given values over them.
        Response PostBack(string page, string query, Response shown, Dictionary<string, string> values)
        {
            // __VIEWSTATE, __EVENTVALIDATION and the other hidden inputs come from the page as it
            // was served; the given values then override or add entries. Visible fields the page
            // reads must all be listed by the caller, since only hidden ones are picked up.
            Dictionary<string, string> f = shown.Hidden();
            foreach (var v in values) f[v.Key] = v.Value;
            // Sent form-urlencoded, as a browser submits an ASP.NET form.
            return site.Post(page, query, f);
        }

        /// <summary>
        /// Finds the full UniqueID ending in "$id" (a grid row's naming prefix plus the control id)
        /// and returns only the first match, i.e. the first row's control; the test fails if there
        /// is none.
        /// </summary>
        static string CheckBoxOf(string body, string id)
        {
            Match m = Regex.Match(body, "name=\"([^\"]*\\$" + Regex.Escape(id) + ")\"");
            Assert.True(m.Success, "no " + id);
            return m.Groups[1].Value;
        }

        // the subject of a mail as PageBase.sendMail writes it (code page 936, in encoded words)
        static string Subject(string data)
        {
            // Multiline lets ^ match at the header's line start; the repeated group takes folded
            // continuation lines (CRLF followed by a space or tab) into the same value.
            Match m = Regex.Match(data, @"^Subject: (.*(?:\r\n[ \t].*)*)", RegexOptions.Multiline);
            Assert.True(m.Success, "no subject in " + data);
            // Each encoded word =?charset?B|Q?text?= is decoded with its own charset and the
            // results are joined directly, so whitespace between adjacent words is dropped; any
            // plain text outside encoded words is dropped too.
            return string.Concat(Regex.Matches(m.Groups[1].Value, @"=\?([^?]+)\?([BbQq])\?([^?]*)\?=").Cast<Match>().Select(w =>
            {
                Encoding encoding = Encoding.GetEncoding(w.Groups[1].Value);
                // B is base64 of the charset's bytes.
                if (w.Groups[2].Value.ToUpper() == "B") return encoding.GetString(Convert.FromBase64String(w.Groups[3].Value));
                // Q first turns underscores into spaces, then the same =XX decoding as the body.
                return encoding.GetString(QuotedPrintable(w.Groups[3].Value.Replace('_', ' ')));
            }));
        }

        // the text of a mail as PageBase.sendMail writes it (code page 936, quoted-printable)
        static string Body(string data)
        {
            // Everything after the first blank line is the body. Soft line breaks "=" CRLF are
            // removed before decoding so that an escape split across two lines joins up again.
            string body = data.Substring(data.IndexOf("\r\n\r\n") + 4).Replace("=\r\n", "");
            // The bytes are read as code page 936, matching how the site writes the mail.
            return Encoding.GetEncoding(936).GetString(QuotedPrintable(body));
        }

        /// <summary>
        /// An "=" followed by two hex digits becomes that byte and skips them, e.g. "=41b" gives
        /// 0x41 then 0x62; any other character is cast to a byte. An "=" within two characters of
        /// the end throws.
        /// </summary>
        static byte[] QuotedPrintable(string q)
        {
            var bytes = new List<byte>();
            for (int i = 0; i < q.Length; i++)
            {
                if (q[i] == '=') { bytes.Add(Convert.ToByte(q.Substring(i + 1, 2), 16)); i += 2; }
                else bytes.Add((byte)q[i]);
            }
            return bytes.ToArray();
        }

        /// <summary>
        /// A visitor's message goes through licence check, audit, reply and mail: the row waits
        /// with checked 0, the editor passes it to 1, and his reply is stored under his user id and
        /// mailed.
        /// </summary>
        [Fact]
        public void PostedMessageIsAuditedAndAnsweredAndTheAnswerIsMailed()
        {
            Column c = MakeColumn();
            string title = Unique("留言"), mail = Unique("visitor") + "@example.com";
            // The column and menu the message form posts into.
            string query = "bigClassId=" + c.BigClass + "&menuId=" + c.Menu;

            // a visitor posts a message: it waits for the audit
            site.NewBrowser();
            // Both the GET and the postback run inside Licensed, since the front page stops at the
            // licence check otherwise; the fields listed are the form's visible inputs.
            Response posted = Licensed(() => PostBack("releaseMessage.aspx", query, site.Get("releaseMessage.aspx", query, false), new Dictionary<string, string>
            {
                { "title", title }, { "author", "王先生" }, { "sex", "男" }, { "tel", "" }, { "email", mail }, { "homePage", "" },
                { "content", "学校门口的路灯坏了" }, { "username", "" }, { "password", "" }, { "btnRelease", "提交" }
            }));
            Assert.Contains("留言已提交", posted.Body);
            // The title is unique, so this finds only the row just posted.
            int pkId = Int(SiteDb.Scalar("SELECT pkId FROM messageBoard WHERE title = @p0", title));
            // 0 is the waiting state the audit list draws from.
            Assert.Equal(0, Int(SiteDb.Scalar("SELECT checked FROM messageBoard WHERE pkId = @p0", pkId)));

            // the column's editor passes it among the messages waiting for him
            SignIn(c.EditorName);
            // The editor's audit list shows messages in columns he may audit, which the
            // ModuleAssign row from MakeColumn grants.
            Response list = site.Get("User/AuditingMessageBoard.aspx", "", false);
            Assert.Contains(title, list.Body);
            // The first row's check box plus the two hidden lists the page reads: ids as "pkId,"
            // and titles as ",title", in those comma positions.
            PostBack("User/AuditingMessageBoard.aspx", "", list, new Dictionary<string, string>
            {
                { CheckBoxOf(list.Body, "cbthis"), "on" }, { "hfidstr", pkId + "," }, { "hftitlestr", "," + title }, { "btnPass", "审核通过" }
            });
            Assert.Equal(1, Int(SiteDb.Scalar("SELECT checked FROM messageBoard WHERE pkId = @p0", pkId)));

            // and answers it, with a mail to the visitor through the SMTP server of the SMTP settings
            SiteDb.Scalar("UPDATE sitePara SET pvalue = '127.0.0.1' WHERE ptype = 'SMTP' AND pcode = 'smtphost'");
            SiteDb.Scalar("UPDATE sitePara SET pvalue = 'site@example.com' WHERE ptype = 'SMTP' AND pcode = 'smtpadress'");
            // The listener on port 25 is started before the reply is posted and disposed only
            // after the mail has been checked.
            using (SmtpStandIn smtp = new SmtpStandIn(25))
            {
                smtp.Start();
                // The detail page must show the message before the reply button is clicked.
                Response detail = site.Get("User/MessageBoardDetail.aspx", "pkId=" + pkId, false);
                Assert.Contains(title, detail.Body);
                // The first postback clicks ReplyButton and returns the reply form, whose hidden
                // fields the second postback reuses.
                Response form = PostBack("User/MessageBoardDetail.aspx", "pkId=" + pkId, detail, new Dictionary<string, string> { { "ReplyButton", "回复" } });
                // IsEmail "on" asks for the mail to the visitor's address.
                PostBack("User/MessageBoardDetail.aspx", "pkId=" + pkId, form, new Dictionary<string, string>
                {
                    { "ReContentTextBox", "已报修，三日内修好" }, { "txtRedept", "后勤处" }, { "IsEmail", "on" }, { "AddButton", "提交" }
                });
                Assert.Equal("已报修，三日内修好", SiteDb.Scalar("SELECT reContent FROM messageBoard WHERE pkId = @p0", pkId));
                // The answering editor's key is recorded on the message.
                Assert.Equal(c.Editor, Int(SiteDb.Scalar("SELECT userId FROM messageBoard WHERE pkId = @p0", pkId)));
                // Single fails if no mail, or more than one, went to this visitor's unique
                // address.
                MailReceived sent = smtp.Messages.Single(m => m.To.Contains(mail));
                Assert.Equal("site@example.com", sent.From);
                // The subject is decoded from its encoded words before matching.
                Assert.Contains("管理员已经回复您的留言", Subject(sent.Data));
            }
        }

        // A message waiting on a board, as a visitor left it.
        static int Message(Column c, string title)
        {
            // A waiting message (checked 0) inserted directly rather than through the form, with
            // fixed author and content that later assertions look for.
            return SiteDb.Insert("messageBoard", "title, checked, author, tel, isSecrecy, email, sex, homePage, Content, reContent, userId, updateTime, updateIp, click, isTop, MenuId, gradeId, bigClassId, gate, username, password, redept, reAudit",
                title, 0, "李女士", "", 0, "", "女", "", "食堂的饭菜太咸", "", 0, DateTime.Now, "127.0.0.1", 0, 0, c.Menu, 1, c.BigClass, 0, "", "", "", 0);
        }

        [Fact]
        public void ForwardedMessageReachesTheMessageService()
        {
            // the boards whose forwarded messages also go to the message service are named in forwardmessageboard
            Column c = MakeColumn(266596);
            // Only its editor is used, as the receiver of the forwarded message.
            Column other = MakeColumn();
            string title = Unique("转发");
            int pkId = Message(c, title);
            SignIn(c.EditorName);
            // The message service listener on port 80 has to be running when the form is posted,
            // since the forward is sent during that request.
            using (MessageServiceStandIn service = new MessageServiceStandIn(80))
            {
                service.Start();
                // The forward form takes the message by pkId together with its column and menu.
                string query = "bigClassId=" + c.BigClass + "&menuId=" + c.Menu + "&pkId=" + pkId;
                Response form = site.Get("User/forwardmessageboard.aspx", query, false);
                Assert.Contains(title, form.Body);
                // selectedTxt holds each receiver as "userName@fullName" ended by "|", as the
                // page's picker fills it.
                Response r = PostBack("User/forwardmessageboard.aspx", query, form, new Dictionary<string, string>
                {
                    { "selectedTxt", other.EditorName + "@编辑" + other.EditorName + "|" }, { "Save", "转发" }
                });
                Assert.Contains("留言成功转发给", r.Body);
                // The service got the message under its title, sent in the signed-in editor's name
                // to the receiver's full name, with the message text as content.
                SentMessage sent = service.Messages.Single(m => m.Title == title);
                Assert.Equal(c.EditorName, sent.Sender);
                Assert.Equal(new[] { "编辑" + other.EditorName }, sent.Receivers);
                Assert.Equal("食堂的饭菜太咸", sent.Content);
            }
            // Besides the service call, the site keeps a messageForward row naming the receiving
            // user.
            Assert.Equal(other.EditorName, SiteDb.Scalar("SELECT ForwardToUserName FROM messageForward WHERE messageId = @p0", pkId));
        }

        [Fact]
        public void EditorAnswersAMessageForwardedToHim()
        {
            Column c = MakeColumn();
            Column other = MakeColumn();
            string title = Unique("转发");
            int pkId = Message(c, title);
            // A forward to the other editor, status 0, set up directly so the test starts from his
            // side.
            SiteDb.Insert("messageForward", "messageId, ForwardToUserName, Status", pkId, other.EditorName, 0);
            SignIn(other.EditorName);
            // the link Service/ForwardMessageService.asmx gives the editor
            string query = "type=" + c.BigClass + "&menuId=" + c.Menu + "&userId=" + other.Editor + "&accountName=" + other.EditorName
                + "&authority=" + AuthTests.Md5("hasEditRightsOn" + c.BigClass);
            // The forward list shows the message, while the answered list does not yet.
            Response list = site.Get("Customize/torsanex/messageForwardShow.aspx", query, false);
            Assert.Contains(title, list.Body);
            Assert.DoesNotContain(title, site.Get("Customize/torsanex/messageForwardShowReply.aspx", query, false).Body);
            // saving the list comes back to it
            Response saved = PostBack("Customize/torsanex/messageForwardShow.aspx", query, list, new Dictionary<string, string> { { "save", "保 存" } });
            // Saving redirects; its Location's query string is reused to load the list again,
            // which must still hold the message.
            Assert.Contains(title, site.Get("Customize/torsanex/messageForwardShow.aspx", saved.Location.Substring(saved.Location.IndexOf('?') + 1), false).Body);
            // The search starts at the title so the reply link found is this row's; the two
            // alternatives match the postback argument with the quote HTML-encoded or plain, and
            // only one group is filled, so joining both gives the target.
            Match reply = Regex.Match(list.Body.Substring(list.Body.IndexOf(title)), "__doPostBack\\(&#39;([^&]*\\$reply)&#39;|__doPostBack\\('([^']*\\$reply)'");
            Assert.True(reply.Success, list.Body);
            // Setting __EVENTTARGET to the link's UniqueID is what clicking a LinkButton posts.
            Response go = PostBack("Customize/torsanex/messageForwardShow.aspx", query, list, new Dictionary<string, string>
                { { "__EVENTTARGET", reply.Groups[1].Value + reply.Groups[2].Value }, { "__EVENTARGUMENT", "" } });
            // The reply page is reached by redirect, carrying the message's column, menu and pkId.
            Assert.Contains("Customize/torsanex/replymessage.aspx?bigClassId=" + c.BigClass + "&menuId=" + c.Menu + "&pkId=" + pkId, go.Location);
            string replyQuery = go.Location.Substring(go.Location.IndexOf('?') + 1);
            Response form = site.Get("Customize/torsanex/replymessage.aspx", replyQuery, false);
            Assert.Contains("食堂的饭菜太咸", form.Body);
            // Every field of the reply form is posted, with the original message and the new
            // answer.
            Response r = PostBack("Customize/torsanex/replymessage.aspx", replyQuery, form, new Dictionary<string, string>
            {
                { "AuthorTextBox", "李女士" }, { "name", "" }, { "Sex", "女" }, { "TelTextBox", "" }, { "EmailTextBox", "" }, { "HomePageTextBox", "" },
                { "grade", "1" }, { "gate", "0" }, { "TitleTextBox", title }, { "ContentTextBox", "食堂的饭菜太咸" }, { "ReContentTextBox", "已转告食堂" },
                { "Save", "回 复" }
            });
            Assert.Contains("留言回复成功", r.Body);
            // The answer is stored on the message row under the answering editor, so it now counts
            // as answered.
            Assert.Equal("已转告食堂", SiteDb.Scalar("SELECT reContent FROM messageBoard WHERE pkId = @p0", pkId));
            Assert.Equal(other.Editor, Int(SiteDb.Scalar("SELECT userId FROM messageBoard WHERE pkId = @p0", pkId)));
            // answered, it is listed among the answered ones
            Assert.Contains(title, site.Get("Customize/torsanex/messageForwardShowReply.aspx", query, false).Body);
        }

        // Customize/welvilia/ChengBan and dgsqmy: a customer's own pages, reached by their address (nothing in the tree
        // links them): the handling sheet of a message, ?pkId= the message; the list of the public-opinion column.
        [Fact]
        public void EditorPrintsTheHandlingSheetOfAMessage()
        {
            Column c = MakeColumn();
            string title = Unique("承办");
            int pkId = Message(c, title);
            // a visitor is sent to sign in
            site.NewBrowser();
            // Without a session the sheet redirects to the sign-in page.
            Assert.EndsWith("/user/zmkm.aspx", site.Get("Customize/welvilia/ChengBan.aspx", "pkId=" + pkId, false).Location);
            SignIn(c.EditorName);
            Response sheet = site.Get("Customize/welvilia/ChengBan.aspx", "pkId=" + pkId, false);
            Assert.Contains(title, sheet.Body);
            Assert.Contains("李女士", sheet.Body);
            Assert.Contains("食堂的饭菜太咸", sheet.Body);
            // The sheet names the message's column, read back from the bigClass row.
            Assert.Contains((string)SiteDb.Scalar("SELECT name FROM bigClass WHERE pkId = @p0", c.BigClass), sheet.Body);
        }

        /// <summary>
        /// The column id is parsed from the page's markup, where ResultValueClassId's Text holds
        /// digits, so the test follows whatever id the page is built with; MakeColumn reuses that
        /// row if it exists.
        /// </summary>
        [Fact]
        public void PublicOpinionPageListsItsColumnsPassedArticlesOpenOrEnded()
        {
            // the column the page lists, as its markup sets it
            int bigClass = int.Parse(Regex.Match(System.IO.File.ReadAllText(System.IO.Path.Combine(Site.Root, "Customize", "welvilia", "dgsqmy.aspx")),
                "ID=\"ResultValueClassId\"[^>]*Text=\"(\\d+)\"").Groups[1].Value);
            Column c = MakeColumn(bigClass);
            string open = Unique("民意"), ended = Unique("民意"), waiting = Unique("民意");
            // A passed article with validDays -1, expected to be labelled 进行中.
            SiteDb.Insert("news", "gradeId, gate, listTitle, intactTitle, MenuId, bigClassId, updateTime, passed, validDays, usersId", 1, 0, "", open, c.Menu, bigClass, DateTime.Now, 1, -1, c.Editor);
            // A passed article with validDays 0, expected to be labelled 已结束.
            SiteDb.Insert("news", "gradeId, gate, listTitle, intactTitle, MenuId, bigClassId, updateTime, passed, validDays, usersId", 1, 0, "", ended, c.Menu, bigClass, DateTime.Now, 1, 0, c.Editor);
            // Not passed (passed 0): it must not be listed at all.
            SiteDb.Insert("news", "gradeId, gate, listTitle, intactTitle, MenuId, bigClassId, updateTime, passed, validDays, usersId", 1, 0, "", waiting, c.Menu, bigClass, DateTime.Now, 0, -1, c.Editor);
            site.NewBrowser();
            string body = site.Get("Customize/welvilia/dgsqmy.aspx", "dg=1", false).Body;
            // The title closes its link and the label follows before the next tag.
            Assert.Matches(Regex.Escape(open) + "</a>[^<]*进行中", body);
            Assert.Matches(Regex.Escape(ended) + "</a>[^<]*已结束", body);
            Assert.DoesNotContain(waiting, body);
        }

        /// <summary>
        /// The insert and delete calls are accepted only with the key the site holds: UseKey sets
        /// it in the site's domain, a wrong key leaves the table unchanged, and the finally block
        /// deletes the row and restores the key.
        /// </summary>
        [Fact]
        public void SensitiveWordPushedWithTheKeyIsStoredAndWithAnotherRefused()
        {
            string id = Unique("sw"), word = Unique("违禁");
            // Runs in the site's application domain through BuildManager, because the key is a
            // static of the site's own code.
            site.Call("Tests.TalkSiteSide", "UseKey");
            try
            {
                // One word entry with its ID, level and text, in the XML the service takes.
                string xml = "<SensitiveWords><W><ID>" + id + "</ID><Level>2</Level><Word>" + word + "</Word></W></SensitiveWords>";
                // The method is path info after the .asmx file, which SiteHost's request splits
                // off; the arguments go as form fields.
                site.Post("Service/SensitiveWordMonitor.asmx/Insert", "", new Dictionary<string, string> { { "xml", xml }, { "key", "another-key" } });
                Assert.Null(SiteDb.Scalar("SELECT Word FROM SensitiveWords WHERE ID = @p0", id));
                site.Post("Service/SensitiveWordMonitor.asmx/Insert", "", new Dictionary<string, string> { { "xml", xml }, { "key", TalkSiteSide.Key } });
                Assert.Equal(word, SiteDb.Scalar("SELECT Word FROM SensitiveWords WHERE ID = @p0", id));
                Assert.Equal(2, Int(SiteDb.Scalar("SELECT Level FROM SensitiveWords WHERE ID = @p0", id)));
                site.Post("Service/SensitiveWordMonitor.asmx/Delete", "", new Dictionary<string, string> { { "id", id }, { "key", "another-key" } });
                // A delete with the wrong key leaves the row in place.
                Assert.NotNull(SiteDb.Scalar("SELECT Word FROM SensitiveWords WHERE ID = @p0", id));
            }
            finally
            {
                site.Post("Service/SensitiveWordMonitor.asmx/Delete", "", new Dictionary<string, string> { { "id", id }, { "key", TalkSiteSide.Key } });
                site.Call("Tests.TalkSiteSide", "DropKey");
            }
            // Checked after the finally block, so it confirms the cleanup delete worked.
            Assert.Null(SiteDb.Scalar("SELECT Word FROM SensitiveWords WHERE ID = @p0", id));
        }

        // An article whose page shows the comment module (article-page element 106, Module/itemReview).
        static int ArticleWithComments(Column c, string title)
        {
            // The administrator owns the layout template.
            int admin = Int(SiteDb.Scalar("SELECT pkId FROM users WHERE userName='admin'"));
            // A layout whose one placeholder button is filled per itemName, and itemNum 1 counts
            // that one item, the same pairing FrontPage builds for several.
            int template = SiteDb.Insert("layoutTemplate", "name, template, itemNum, itemName, isArtDesign, layoutTemplateType, adminId, bgpic",
                Unique("review"), "<div><button class=\"DRATAVEL2005\">comments</button></div>", 1, "106?width=500", 0, 0, admin, "");
            // The article uses that template as its itemType and is passed (1), so newsInfo.aspx
            // shows it with the comment module.
            int id = SiteDb.Insert("news", "specialId, gradeId, gate, departmentId, listTitle, intactTitle, subheading, isRecommand, isTop, "
                + "useListTitle, Author, AuthorMail, CopyFrom, copyFromLink, about, pageType, itemType, click, updateTime, passed, "
                + "MenuId, bigClassId, useSubHeading, isStatic, usersId",
                0, 1, 0, 0, "", title, "", 0, 0, 0, "editor", "", "", "", "", 0, template, 0, DateTime.Now, 1, c.Menu, c.BigClass, 0, 0, c.Editor);
            // The article text lives in a separate newsContent row keyed by newsid.
            SiteDb.Scalar("INSERT INTO newsContent (newsid, content) VALUES (@p0, @p1)", id, "正文");
            return id;
        }

        // The article page with a comment posted through its comment module.
        Response Comment(int article, string text)
        {
            // Loaded first so its hidden fields and the generated control names can be read.
            Response page = site.Get("newsInfo.aspx", "pkId=" + article, false);
            // The comment submit link, matched with either an encoded or a plain quote.
            Match button = Regex.Match(page.Body, @"__doPostBack\((?:'|&#39;)([^'&]*okReview)");
            Assert.True(button.Success, page.Body);
            // The text box is found by its name suffix reviewContent, and the click is posted as
            // __EVENTTARGET.
            return PostBack("newsInfo.aspx", "pkId=" + article, page, new Dictionary<string, string>
            {
                { Regex.Match(page.Body, "name=\"([^\"]*reviewContent)\"").Groups[1].Value, text }, { "__EVENTTARGET", button.Groups[1].Value }, { "__EVENTARGUMENT", "" }
            });
        }

        /// <summary>
        /// A level-1 word is stored masked with asterisks, a level-3 word refuses the comment, and
        /// each is reported to the platform as "word,level".
        /// </summary>
        [Fact]
        public void CommentWithASensitiveWordIsMaskedOrRefusedAsItsLevelSays()
        {
            Column c = MakeColumn();
            string title = Unique("评论文章"), masked = Unique("谣言"), banned = Unique("禁词");
            int article = ArticleWithComments(c, title);
            SiteDb.Insert("SensitiveWords", "ID, Level, Word", Unique("m"), 1, masked);
            SiteDb.Insert("SensitiveWords", "ID, Level, Word", Unique("b"), 3, banned);
            // the settings: comments open to visitors and published at once, the filter on, reports to the platform
            var settings = new Dictionary<string, string>
            {
                { "review", "1" }, { "reviewCheck", "1" }, { "reviewAlternation", "0" }, { "SensitiveWordMonitorEnable", "1" },
                { "SensitiveWordMonitorPostPlatform", "1" }, { "SensitiveWordMonitorPostPlatformServiceUrl", "http://127.0.0.1:18096/report" }
            };
            // The returned action deletes the inserted rows and restores the site's settings.
            Action undo = Settings(settings);
            try
            {
                // The platform listener's port matches the report URL set just above.
                using (MonitorPlatformStandIn platform = new MonitorPlatformStandIn(18096))
                {
                    platform.Start();
                    site.NewBrowser();
                    // Licensed wraps the whole comment round trip, GET and postback.
                    Response r = Licensed(() => Comment(article, "这是" + masked + "吗"));
                    Assert.Contains("评论发表成功", r.Body);
                    // Each character of the word becomes one asterisk: the prefix plus seven
                    // digits is 9 characters, so 9 asterisks.
                    Assert.Equal("这是" + new string('*', masked.Length) + "吗", SiteDb.Scalar("SELECT content FROM review WHERE newsId = @p0", article));
                    Assert.Equal(1, Int(SiteDb.Scalar("SELECT passed FROM review WHERE newsId = @p0", article)));

                    // The comment holding the banned word is refused with the word named, and the
                    // review count stays at 1.
                    r = Licensed(() => Comment(article, "又是" + banned));
                    Assert.Contains("存在敏感词(" + banned + ")", r.Body);
                    Assert.Equal(1, Int(SiteDb.Scalar("SELECT COUNT(*) FROM review WHERE newsId = @p0", article)));

                    // each post with sensitive words was reported to the monitoring platform
                    Assert.Equal(new[] { masked + ",1", banned + ",3" }, platform.Reports.Where(p => p["title"] == title).Select(p => p["words"]).ToArray());
                }
            }
            finally { undo(); }
        }

        /// <summary>
        /// A vote raises its option's counter and shows on the result page; a second vote from the
        /// same address is refused, while one from another address counts.
        /// </summary>
        [Fact]
        public void VoteIsCountedAndShownOnTheResultPageAndTheSameAddressIsRefusedAgain()
        {
            Column c = MakeColumn();
            string yes = Unique("赞成"), no = Unique("反对");
            // a survey answered once per address within 24 hours (restrictObject 2, restrictMode 2)
            int survey = SiteDb.Insert("questionnaireSpecial", "bigClassId, questionnaireSpecialName, validDays, gate, gradeId, IsAnonymity, restrictObject, restrictMode, restrictTime, IsVerify, generateDate, IsShow, IsShowNumber",
                c.BigClass, Unique("调查"), 0, 0, 1, 0, 2, 2, 24, 0, DateTime.Now, 1, 1);
            // One question with two options; NotNull 1 and optionsType 1 as the vote page reads
            // them.
            int question = SiteDb.Insert("question", "questionnaireSpecialId, questionName, NotNull, optionsType, optionsCount", survey, "是否延长午休", 1, 1, 2);
            int a = SiteDb.Insert("options", "questionId, IsTextBox, optionsName, counter, isPic, txtName", question, 0, yes, 0, 0, "");
            SiteDb.Insert("options", "questionId, IsTextBox, optionsName, counter, isPic, txtName", question, 0, no, 0, 0, "");
            // The vote page takes the survey id and the client id of its control.
            string query = "ResearPkId=" + survey + "&WebResearClientID=WebResear1";
            // Data encodes the answer as "*questionId|<ID%optionId%ID>=<Text%%Text>|" with an
            // empty text, as the page's script builds it; the GET is repeated on every vote so
            // each postback carries fresh view state.
            Func<Response> vote = () => PostBack("WebResearVote.aspx", query, site.Get("WebResearVote.aspx", query, false), new Dictionary<string, string>
            {
                { "Data", "*" + question + "|<ID%" + a + "%ID>=<Text%%Text>|" }, { "Save1", "投票" }
            });

            site.NewBrowser();
            Response r = vote();
            // A counted vote redirects to the result page of the survey.
            Assert.Equal(302, r.Status);
            Assert.EndsWith("/Wpet/WebResearResultPole.aspx?bigClassPkId=" + survey, r.Location);
            Assert.Equal(1, Int(SiteDb.Scalar("SELECT counter FROM options WHERE pkId = @p0", a)));
            // An answer row records the chosen option for the question.
            Assert.Equal(a, Int(SiteDb.Scalar("SELECT optionsId FROM answer WHERE questionId = @p0", question)));
            string result = site.Get("Wpet/WebResearResultPole.aspx", "bigClassPkId=" + survey, false).Body;
            // The yes option shows count 1 and then 100%; the no option shows 0.
            Assert.Matches(Regex.Escape(yes) + @"</span></td><td class=""nsy-note"" align=""center"">1</td>.*?100%", result);
            Assert.Matches(Regex.Escape(no) + @"</span></td><td class=""nsy-note"" align=""center"">0</td>", result);

            site.NewBrowser();
            r = vote();
            Assert.Contains("你的IP不能重复投票！", r.Body);
            // The refused vote leaves the counter at 1.
            Assert.Equal(1, Int(SiteDb.Scalar("SELECT counter FROM options WHERE pkId = @p0", a)));

            // a visitor on an IPv6 address (here the loopback) votes too
            site.NewBrowser();
            // SiteHost's request reports this address to the site; it is reset in finally so later
            // requests fall back to the default.
            site.RemoteAddress = "::1";
            try { r = vote(); }
            finally { site.RemoteAddress = null; }
            Assert.Equal(302, r.Status);
            // The IPv6 vote is counted as a different address: 1 becomes 2.
            Assert.Equal(2, Int(SiteDb.Scalar("SELECT counter FROM options WHERE pkId = @p0", a)));

            // the column's editor sees the vote among the question's answers
            SignIn(c.EditorName);
            // The editor's view of the answers to the question lists the chosen option's name.
            Response answers = site.Get("User/VoteReview.aspx", "questionId=" + question + "&menuId=" + c.Menu + "&researId=" + survey + "&bigClassId=" + c.BigClass, false);
            Assert.Contains(yes, answers.Body);
        }

        [Fact]
        public void ResultPageLeadsToThePieChartOfTheSurvey()
        {
            Column c = MakeColumn();
            int survey = SiteDb.Insert("questionnaireSpecial", "bigClassId, questionnaireSpecialName, validDays, gate, gradeId, IsAnonymity, restrictObject, restrictMode, restrictTime, IsVerify, generateDate, IsShow, IsShowNumber",
                c.BigClass, Unique("调查"), 0, 0, 1, 0, 2, 2, 24, 0, DateTime.Now, 1, 1);
            int question = SiteDb.Insert("question", "questionnaireSpecialId, questionName, NotNull, optionsType, optionsCount", survey, "午休", 1, 1, 2);
            // three votes for the first option, one for the second
            SiteDb.Insert("options", "questionId, IsTextBox, optionsName, counter, isPic, txtName", question, 0, "赞成", 3, 0, "A");
            SiteDb.Insert("options", "questionId, IsTextBox, optionsName, counter, isPic, txtName", question, 0, "反对", 1, 0, "B");
            site.NewBrowser();
            string query = "bigClassPkId=" + survey;
            // The ViewCake button redirects to the pie chart view of the same survey.
            Response go = PostBack("Wpet/WebResearResultPole.aspx", query, site.Get("Wpet/WebResearResultPole.aspx", query, false),
                new Dictionary<string, string> { { "ViewCake", "饼图" } });
            Assert.EndsWith("/Wpet/WebResearResultCakeView.aspx?bigClassPkId=" + survey, go.Location);
            Response view = site.Get("Wpet/WebResearResultCakeView.aspx", query, false);
            Assert.Contains("src=\"WebResearResultCake.aspx\"", view.Body);
            // The chart page answers with the image itself in the body.
            string gif = site.Get("Wpet/WebResearResultCake.aspx", "", false).Body;
            // a GIF as wide as the page's widthNum, as high as the survey's one question with its two options asks
            Assert.StartsWith("GIF8", gif);
            // A GIF's logical screen width is bytes 6 and 7, low byte first: 600 is 88 + 2 × 256.
            Assert.Equal(600, gif[6] + gif[7] * 256);
            // The height is bytes 8 and 9: 450 + 2 × 30 + 330 = 840, the middle term growing with
            // the question's two options.
            Assert.Equal(450 + 2 * 30 + 330, gif[8] + gif[9] * 256);
            // and back to the bars
            Assert.EndsWith("/Wpet/WebResearResultPole.aspx?bigClassPkId=" + survey,
                PostBack("Wpet/WebResearResultCakeView.aspx", query, view, new Dictionary<string, string> { { "ViewPole", "柱状图" } }).Location);
        }

        /// <summary>
        /// The poll form adds one subject and choice to the column, stored in resear with a counter
        /// starting at 0.
        /// </summary>
        [Fact]
        public void EditorSetsUpTheColumnsPoll()
        {
            Column c = MakeColumn();
            string subject = Unique("poll"), choice = Unique("选项");
            SignIn(c.EditorName);
            string query = "type=" + c.BigClass + "&menuId=" + c.Menu;
            Response page = PostBack("User/manageResear.aspx", query, site.Get("User/manageResear.aspx", query, false),
                new Dictionary<string, string> { { "title", subject }, { "name", choice }, { "ok", "添 加" } });
            Assert.Contains(choice, page.Body);
            Assert.Equal(subject, SiteDb.Scalar("SELECT title FROM resear WHERE bigClassId = @p0 AND name = @p1", c.BigClass, choice));
            Assert.Equal(0, Int(SiteDb.Scalar("SELECT counter FROM resear WHERE bigClassId = @p0", c.BigClass)));
        }

        [Fact]
        public void SmsCodeIsSentThroughTheGatewayUntilTheDailyLimit()
        {
            // "138" plus eight digits gives an eleven-digit mobile number that is new to SMSRecord
            // each run.
            string mobile;
            lock (random) mobile = "138" + random.Next(10000000, 99999999);
            // MessageVerifyMode 1 is the setting the SMS page works under here.
            Action undo = Settings(new Dictionary<string, string> { { "MessageVerifyMode", "1" } });
            // The gateway account the site sends with, and SendNumber 2 as the per-number daily
            // limit asserted below; the finally block writes empty credentials and 5 back.
            SiteDb.Scalar("UPDATE SMSServer SET ServerName = 'school', ServerPwd = 'secret', SendNumber = 2 WHERE Sid = 1");
            try
            {
                // The gateway listener accepts this account's name and password.
                using (GatewayStandIn gateway = new GatewayStandIn(15002, "school", "secret"))
                {
                    gateway.Start();
                    site.NewBrowser();
                    // An empty number is refused before anything is sent.
                    Assert.Contains("手机号码不能为空", site.Get("SmSSend.aspx", "mobile=", false).Body);

                    Assert.Contains("短信验证码已发送", site.Get("SmSSend.aspx", "mobile=" + mobile, false).Body);
                    // The code the site stored in this browser's session, read through SiteHost
                    // from the last request's session.
                    string code = site.Session("u_postcode");
                    // The gateway got exactly one message for the number, whose text embeds that
                    // code.
                    Assert.Equal("您的验证码是：" + code + "。如非本人操作，请忽略本短信。", gateway.Messages.Single(m => m.Phone == mobile).Content.Content);
                    // The send is also recorded in SMSRecord with the same code.
                    Assert.Equal(code, SiteDb.Scalar("SELECT SCode FROM SMSRecord WHERE SPhone = @p0", mobile));

                    Assert.Contains("短信验证码已发送", site.Get("SmSSend.aspx", "mobile=" + mobile, false).Body);
                    // With SendNumber 2, the third request of the day is refused with the limit
                    // named, and the gateway still has only two messages.
                    Assert.Contains("每天只能获取2次验证短信", site.Get("SmSSend.aspx", "mobile=" + mobile, false).Body);
                    Assert.Equal(2, gateway.Messages.Count(m => m.Phone == mobile));
                }
            }
            finally
            {
                SiteDb.Scalar("UPDATE SMSServer SET ServerName = '', ServerPwd = '', SendNumber = 5 WHERE Sid = 1");
                undo();
            }
        }

        // sitePara rows of the settings given, read into the site's settings; undone by the returned action
        Action Settings(Dictionary<string, string> settings)
        {
            // ToList runs the inserts now; a lazy Select would insert nothing until the undo
            // action enumerated it. The rows take ptype "talk" and are kept by key for deletion.
            var rows = settings.Select(p => SiteDb.Insert("sitePara", "ptype, pcode, pvalue, pseq, pnote", "talk", p.Key, p.Value, 0, "")).ToList();
            // LoadConfig snapshots the current values and re-reads sitePara inside the site's
            // domain, so the new rows take effect at once.
            site.Call("Tests.TalkSiteSide", "LoadConfig");
            // The rows are deleted first, then RestoreConfig writes back the snapshot rather than
            // re-reading the database.
            return () =>
            {
                foreach (int row in rows) SiteDb.Scalar("DELETE FROM sitePara WHERE pkId = @p0", row);
                site.Call("Tests.TalkSiteSide", "RestoreConfig");
            };
        }

        /// <summary>
        /// With reviewCheck 0 a comment waits for audit, and reviewAlternation 600 refuses a second
        /// comment from the same browser soon after; the editor then passes the first one.
        /// </summary>
        [Fact]
        public void CommentWaitsForTheAuditorAndASecondTooSoonIsRefused()
        {
            Column c = MakeColumn();
            string title = Unique("待审评论");
            int article = ArticleWithComments(c, title);
            Action undo = Settings(new Dictionary<string, string>
            {
                { "review", "1" }, { "reviewCheck", "0" }, { "reviewAlternation", "600" }, { "SensitiveWordMonitorEnable", "0" }
            });
            try
            {
                site.NewBrowser();
                // The first comment is accepted but held for audit.
                Assert.Contains("审核通过后将发布到网上", Licensed(() => Comment(article, "第一条评论")).Body);
                Assert.Contains("频率过于频繁", Licensed(() => Comment(article, "第二条评论")).Body);
                // Only the first comment was stored, unpassed.
                Assert.Equal(1, Int(SiteDb.Scalar("SELECT COUNT(*) FROM review WHERE newsId = @p0", article)));
                Assert.Equal(0, Int(SiteDb.Scalar("SELECT passed FROM review WHERE newsId = @p0", article)));
            }
            finally { undo(); }

            // the column's auditor finds the article among those with comments waiting, and passes the comment
            SignIn(c.EditorName);
            // The auditor's overview lists the article because it has a comment waiting.
            Assert.Contains(title, site.Get("User/AuditingReviews.aspx", "", false).Body);
            Response list = site.Get("User/manageReview.aspx", "newsId=" + article, false);
            Assert.Contains("第一条评论", list.Body);
            // The save link's postback target, matched with either quote form.
            Match save = Regex.Match(list.Body, @"__doPostBack\((?:'|&#39;)([^'&]*saveCheck)");
            Assert.True(save.Success, list.Body);
            // The first row's pass box set to "1" together with the click on save.
            PostBack("User/manageReview.aspx", "newsId=" + article, list, new Dictionary<string, string>
            {
                { CheckBoxOf(list.Body, "pass"), "1" }, { "__EVENTTARGET", save.Groups[1].Value }, { "__EVENTARGUMENT", "" }
            });
            Assert.Equal(1, Int(SiteDb.Scalar("SELECT passed FROM review WHERE newsId = @p0", article)));
        }

        /// <summary>
        /// An editor creates a survey, adds a question and an option, each through its own page,
        /// checking the stored values after every step.
        /// </summary>
        [Fact]
        public void EditorAddsASurveyToHisColumn()
        {
            Column c = MakeColumn();
            string name = Unique("survey");
            SignIn(c.EditorName);
            string query = "bigClassId=" + c.BigClass + "&menuId=" + c.Menu;
            Response form = site.Get("User/addWebResear.aspx", query, false);
            // ItemType takes the first option's value from the select as served, whatever ids the
            // site has.
            Response r = PostBack("User/addWebResear.aspx", query, form, new Dictionary<string, string>
            {
                { "title", name }, { "ItemType", Regex.Match(form.Body, "<select[^>]*name=\"ItemType\"[^>]*>\\s*<option[^>]*value=\"([^\"]*)\"").Groups[1].Value },
                { "IsShow", "1" }, { "IsShowNumber", "1" }, { "IsAnonymity", "0" }, { "IsVerify", "0" }, { "validDays", "3" }, { "Days", "10" },
                { "restrictMode", "2" }, { "restrictObject", "2" }, { "restrictDays", "2" }, { "day2", "1" }, { "ok", "添 加" }
            });
            // The response script reopens the column's list with its column and menu.
            Assert.Contains("divClose(" + c.BigClass + "," + c.Menu, r.Body);
            Assert.Equal(c.BigClass, Int(SiteDb.Scalar("SELECT bigClassId FROM questionnaireSpecial WHERE questionnaireSpecialName = @p0", name)));
            // validDays is stored from the Days field (10), not from the validDays radio value 3.
            Assert.Equal(10, Int(SiteDb.Scalar("SELECT validDays FROM questionnaireSpecial WHERE questionnaireSpecialName = @p0", name)));
            // 48 is the 2 of restrictDays counted in hours (2 × 24).
            Assert.Equal(48, Int(SiteDb.Scalar("SELECT restrictTime FROM questionnaireSpecial WHERE questionnaireSpecialName = @p0", name)));

            // it is listed in the column's surveys, and a question is added to it
            int survey = Int(SiteDb.Scalar("SELECT pkId FROM questionnaireSpecial WHERE questionnaireSpecialName = @p0", name));
            Assert.Contains(name, site.Get("User/manageWebResear.aspx", "type=" + c.BigClass + "&menuId=" + c.Menu, false).Body);
            string questions = "pkId=" + survey + "&menuId=" + c.Menu + "&bigClassId=" + c.BigClass;
            PostBack("User/manageWebResearQuestion.aspx", questions, site.Get("User/manageWebResearQuestion.aspx", questions, false), new Dictionary<string, string>
            {
                { "txtName", "食堂满意度" }, { "ddlType", "check" }, { "ddlAllowNull", "0" }, { "update", "添 加" }
            });
            // ddlType "check" is stored as optionsType 2.
            Assert.Equal(2, Int(SiteDb.Scalar("SELECT optionsType FROM question WHERE questionnaireSpecialId = @p0 AND questionName = @p1", survey, "食堂满意度")));
            Assert.Equal(0, Int(SiteDb.Scalar("SELECT NotNull FROM question WHERE questionnaireSpecialId = @p0", survey)));

            // and an option to the question, which then counts it
            int question = Int(SiteDb.Scalar("SELECT pkId FROM question WHERE questionnaireSpecialId = @p0", survey));
            string option = "questionId=" + question + "&menuId=" + c.Menu + "&researId=" + survey + "&bigClassPkId=" + c.BigClass + "&type=0";
            PostBack("User/addWebResearOption.aspx", option, site.Get("User/addWebResearOption.aspx", option, false), new Dictionary<string, string>
            {
                { "txtName", "很满意" }, { "ddlIsTextbox", "0" }, { "ddlIsPic", "0" }, { "update", "添 加" }
            });
            // Adding the option raises the question's optionsCount from 0 to 1.
            Assert.Equal(1, Int(SiteDb.Scalar("SELECT optionsCount FROM question WHERE pkId = @p0", question)));
            Assert.Contains("很满意", site.Get("User/manageWebResearOptions.aspx", "pkId=" + question + "&menuId=" + c.Menu + "&researId=" + survey + "&bigClassPkId=" + c.BigClass + "&type=0", false).Body);
        }

        // A sub-site's SaveContribute as its ContributeServiceProxy sends it (document/literal, namespace tempuri.org),
        // in SOAP 1.2, which names its action in the content type.
        Response SaveContribute(Dictionary<string, string> sc)
        {
            // Each field becomes an element of sc, its value escaped with SecurityElement.Escape
            // so that "<", "&" and quotes in the content stay text.
            string fields = string.Concat(sc.Select(f => "<" + f.Key + ">" + System.Security.SecurityElement.Escape(f.Value) + "</" + f.Key + ">"));
            // Posted to the .asmx itself with no path info: the content type's action parameter
            // names the method, and the response comes back in the same content type.
            return site.Post("Service/Contribute.asmx", "", "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap12:Envelope xmlns:soap12=\"http://www.w3.org/2003/05/soap-envelope\">"
                + "<soap12:Body><SaveContribute xmlns=\"http://tempuri.org/\"><sc>" + fields + "</sc></SaveContribute></soap12:Body></soap12:Envelope>",
                "application/soap+xml; charset=utf-8; action=\"http://tempuri.org/SaveContribute\"");
        }

        /// <summary>
        /// A SOAP contribution from a sub-site is stored waiting (state 0); an editor allowed on
        /// menu -1 passes it, which publishes a news row in the chosen column.
        /// </summary>
        [Fact]
        public void SubSiteContributionReachesTheMainSiteAndIsAuditedThere()
        {
            Column c = MakeColumn();
            string title = Unique("投稿");
            Response r = SaveContribute(new Dictionary<string, string>
            {
                { "PkId", "0" }, { "IntactTitle", title }, { "Author", "分校" }, { "AuthorMail", "" }, { "CopyFrom", "分校网站" },
                { "CopyFromLink", "http://127.0.0.1:8081/" }, { "About", "" }, { "PageType", "0" }, { "AutoPageCharNum", "0" },
                { "Content", "<p>运动会</p>" }, { "UpdateTime", DateTime.Now.ToString("s") }, { "State", "0" }, { "BigClassId", c.BigClass.ToString() },
                { "UpdateIp", "127.0.0.1" }, { "AuditRemark", "" }, { "UserName", "sub" }, { "NewsId", "0" }, { "OriginalNewsId", "41" }
            });
            // The body is the failure message, so a SOAP fault shows in the test output.
            Assert.True(r.Status == 200, r.Body);
            Assert.Equal("<p>运动会</p>", SiteDb.Scalar("SELECT content FROM SiteContribute WHERE intactTitle = @p0", title));
            Assert.Equal(c.BigClass, Int(SiteDb.Scalar("SELECT bigClassId FROM SiteContribute WHERE intactTitle = @p0", title)));
            Assert.Equal(0, Int(SiteDb.Scalar("SELECT state FROM SiteContribute WHERE intactTitle = @p0", title)));
            // The sub-site's own article id is kept on the contribution.
            Assert.Equal(41, Int(SiteDb.Scalar("SELECT originalNewsId FROM SiteContribute WHERE intactTitle = @p0", title)));

            // an editor of the main site finds it among the waiting ones and passes it: it is published in its column
            int pkId = Int(SiteDb.Scalar("SELECT pkId FROM SiteContribute WHERE intactTitle = @p0", title));
            // The column must be listed as one that takes sub-site contributions; the row is added
            // only once per column.
            if (SiteDb.Scalar("SELECT pkId FROM SiteContributeClass WHERE bigClassId = @p0", c.BigClass) == null)
                SiteDb.Insert("SiteContributeClass", "bigClassId", c.BigClass);
            // An empty privilege set on menu -1 gives access to the sub-site contribution pages.
            SiteDb.Insert("ModuleAssign", "usersId, moduleId, privilegeSet, menuId", c.Editor, 1, "", -1);   // the menu 子站投稿 (menuId -1)
            SignIn(c.EditorName);
            string query = "menuId=-1";
            Response list = site.Get("User/manageSiteContribute.aspx", query, false);
            string rest = list.Body.Substring(list.Body.IndexOf(title));
            // The audit link after this contribution's title, matched with either quote form.
            Match audit = Regex.Match(rest, "__doPostBack\\(&#39;([^&]*\\$audit)&#39;|__doPostBack\\('([^']*\\$audit)'");
            Assert.True(audit.Success, list.Body);
            Response go = PostBack("User/manageSiteContribute.aspx", query, list, new Dictionary<string, string>
                { { "__EVENTTARGET", audit.Groups[1].Value + audit.Groups[2].Value }, { "__EVENTARGUMENT", "" } });
            // The click redirects to the audit form of this contribution.
            Assert.EndsWith("User/auditSiteContribute.aspx?pkId=" + pkId, go.Location);
            Response form = site.Get("User/auditSiteContribute.aspx", "pkId=" + pkId, false);
            // StateRadioButtonList 1 passes it; the remaining fields resend the contribution as
            // shown.
            Response passed = PostBack("User/auditSiteContribute.aspx", "pkId=" + pkId, form, new Dictionary<string, string>
            {
                { "contributeClass", c.BigClass.ToString() }, { "intactTitle", title }, { "txtZDYUrl", "" }, { "subheading", "" }, { "about", "" },
                { "author", "分校" }, { "authorMail", "" }, { "copyFrom", "分校网站" }, { "copyFromLink", "http://127.0.0.1:8081/" }, { "pageType", "0" },
                { "autoPageCharNum", "5000" }, { "content1", "<p>运动会</p>" }, { "StateRadioButtonList", "1" }, { "RemarkTextBox", "" }, { "ok", "保 存" }
            });
            // A pass redirects; the body is the message if it does not.
            Assert.True(passed.Status == 302, passed.Body);
            Assert.Equal(1, Int(SiteDb.Scalar("SELECT state FROM SiteContribute WHERE pkId = @p0", pkId)));
            // The published article's key is written back onto the contribution.
            int newsId = Int(SiteDb.Scalar("SELECT newsId FROM SiteContribute WHERE pkId = @p0", pkId));
            Assert.Equal(c.BigClass, Int(SiteDb.Scalar("SELECT bigClassId FROM news WHERE pkId = @p0", newsId)));
            Assert.Equal(c.Menu, Int(SiteDb.Scalar("SELECT MenuId FROM news WHERE pkId = @p0", newsId)));
            Assert.Equal("<p>运动会</p>", SiteDb.Scalar("SELECT content FROM newsContent WHERE newsid = @p0", newsId));
        }

        // A sub-site (AspProperty.buildByAsp "1") whose settings point at the main site: shareUrl (this same site, reached
        // over HTTP through a relay), IsAllowCtb; the main site's isAllowContribute as given. Undone by the returned action.
        Action SubSite(string mainSiteAllows)
        {
            // The old buildByAsp value is kept for the undo action.
            object flag = SiteDb.Scalar("SELECT buildByAsp FROM AspProperty");
            // Updated before Settings, because LoadConfig derives Common.Config.buildByAsp from
            // the database after re-reading sitePara.
            SiteDb.Scalar("UPDATE AspProperty SET buildByAsp = '1'");
            Action undo = Settings(new Dictionary<string, string>
                { { "shareUrl", "http://127.0.0.1:8089" }, { "IsAllowCtb", "1" }, { "isAllowContribute", mainSiteAllows } });
            // The flag goes back first, then the settings undo deletes the rows and restores the
            // saved fields.
            return () => { SiteDb.Scalar("UPDATE AspProperty SET buildByAsp = @p0", flag); undo(); };
        }

        /// <summary>
        /// On a site set up as sub-site, addNews asks the main site over HTTP (here this same site
        /// through the relay) which columns take contributions; posting with the box checked
        /// creates a SiteContribute row the main site's editor then passes.
        /// </summary>
        [Fact]
        public void SubSiteEditorsArticleIsContributedToTheMainSiteAndAuditedThere()
        {
            Column c = MakeColumn();
            Column main = MakeColumn();   // the main site's column that takes contributions
            // The main site's column is offered to sub-sites through this row.
            SiteDb.Insert("SiteContributeClass", "bigClassId", main.BigClass);
            // addNews lists layout templates of type 0, so one is inserted only if none exists.
            if (Int(SiteDb.Scalar("SELECT COUNT(*) FROM layoutTemplate WHERE layoutTemplateType = 0")) == 0)   // addNews lists them
                SiteDb.Insert("layoutTemplate", "name, template, layoutTemplateType, issystem, adminId", "文章页", "", 0, 1, 1);
            string title = Unique("子站投稿"), query = "bigClassId=" + c.BigClass + "&menuId=" + c.Menu + "&code=news";
            Action undo = SubSite("1");
            try
            {
                // The relay listens on the address shareUrl names and is closed before the
                // settings are undone.
                using (new Relay(site, "http://127.0.0.1:8089/"))
                {
                    SignIn(c.EditorName);
                    Response form = site.Get("User/addNews.aspx", query, false);
                    // The contribution box and the main site's column are offered, which needs the
                    // relayed call to have succeeded.
                    Assert.Contains("同时投稿到主站", form.Body);
                    Assert.Matches("<option value=\"" + main.BigClass + "\">", form.Body);
                    // Each relayed request clears the cookies, so the editor signs in again before
                    // posting.
                    SignIn(c.EditorName);   // (the relay's calls made a new browser)
                    // Posting the article with chkIsContribute on also sends it to the chosen
                    // main-site column.
                    PostBack("User/addNews.aspx", query, form, new Dictionary<string, string>
                    {
                        { "intactTitle", title }, { "author", "分校" }, { "content1", "<p>运动会</p>" },
                        { "chkIsContribute", "on" }, { "ddlContributeClass", main.BigClass.ToString() }, { "btnOk", "添 加" }
                    });
                }
            }
            finally
            {
                undo();
            }
            int article = Int(SiteDb.Scalar("SELECT pkId FROM news WHERE intactTitle = @p0", title));
            // The contribution points back at the sub-site's own article.
            Assert.Equal(article, Int(SiteDb.Scalar("SELECT originalNewsId FROM SiteContribute WHERE intactTitle = @p0", title)));
            Assert.Equal(main.BigClass, Int(SiteDb.Scalar("SELECT bigClassId FROM SiteContribute WHERE intactTitle = @p0", title)));
            Assert.Equal(0, Int(SiteDb.Scalar("SELECT state FROM SiteContribute WHERE intactTitle = @p0", title)));

            // the main site's editor passes it: it is published in the column it was sent to
            int pkId = Int(SiteDb.Scalar("SELECT pkId FROM SiteContribute WHERE intactTitle = @p0", title));
            // The main site's editor gets access to the contribution pages through menu -1.
            SiteDb.Insert("ModuleAssign", "usersId, moduleId, privilegeSet, menuId", main.Editor, 1, "", -1);   // the menu 子站投稿
            SignIn(main.EditorName);
            Response audit = site.Get("User/auditSiteContribute.aspx", "pkId=" + pkId, false);
            Assert.Contains(title, audit.Body);
            Response passed = PostBack("User/auditSiteContribute.aspx", "pkId=" + pkId, audit, new Dictionary<string, string>
            {
                { "contributeClass", main.BigClass.ToString() }, { "intactTitle", title }, { "txtZDYUrl", "" }, { "subheading", "" }, { "about", "" },
                { "author", "分校" }, { "authorMail", "" }, { "copyFrom", "" }, { "copyFromLink", "" }, { "pageType", "0" },
                { "autoPageCharNum", "5000" }, { "content1", "<p>运动会</p>" }, { "StateRadioButtonList", "1" }, { "RemarkTextBox", "" }, { "ok", "保 存" }
            });
            Assert.True(passed.Status == 302, passed.Body);
            int newsId = Int(SiteDb.Scalar("SELECT newsId FROM SiteContribute WHERE pkId = @p0", pkId));
            Assert.Equal(main.BigClass, Int(SiteDb.Scalar("SELECT bigClassId FROM news WHERE pkId = @p0", newsId)));
        }

        /// <summary>
        /// With isAllowContribute 0 on the main site, addNews still renders but offers no
        /// contribution and shows no connection failure.
        /// </summary>
        [Fact]
        public void SubSiteEditorIsOfferedNoContributionWhenTheMainSiteTakesNone()
        {
            Column c = MakeColumn();
            if (Int(SiteDb.Scalar("SELECT COUNT(*) FROM layoutTemplate WHERE layoutTemplateType = 0")) == 0)
                SiteDb.Insert("layoutTemplate", "name, template, layoutTemplateType, issystem, adminId", "文章页", "", 0, 1, 1);
            Action undo = SubSite("0");
            try
            {
                using (new Relay(site, "http://127.0.0.1:8089/"))
                {
                    SignIn(c.EditorName);
                    Response form = site.Get("User/addNews.aspx", "bigClassId=" + c.BigClass + "&menuId=" + c.Menu + "&code=news", false);
                    // The form itself is shown, so the missing box is not a failed page.
                    Assert.Contains("intactTitle", form.Body);
                    Assert.DoesNotContain("同时投稿到主站", form.Body);
                    Assert.DoesNotContain("连接主站投稿服务失败", form.Body);   // the main site answered: it takes none
                }
            }
            finally
            {
                undo();
            }
        }

        [Fact]
        public void ForgottenPasswordIsMailedAfterTheRightAnswer()
        {
            // The mail address derives from the unique name, so the SMTP check matches only this
            // account's mail.
            string name = Unique("member"), mail = name + "@example.com";
            int department = Int(SiteDb.Scalar("SELECT MIN(pkId) FROM department"));
            // The account is given a question, its answer, a mail address and a plain stored
            // password, which the reset replaces with a hash.
            SiteDb.Insert("users", "userName, fullName, password, examine, gradeId, departmentId, manageAll, usersGroupId, readInfoType, topRight, recommandRight, isDel, question, answer, email",
                name, name, "PW-" + name, 1, 1, department, 0, 1, 0, 0, 0, 0, "母校", "一中", mail);
            SiteDb.Scalar("UPDATE sitePara SET pvalue = '127.0.0.1' WHERE ptype = 'SMTP' AND pcode = 'smtphost'");
            SiteDb.Scalar("UPDATE sitePara SET pvalue = 'site@example.com' WHERE ptype = 'SMTP' AND pcode = 'smtpadress'");
            using (SmtpStandIn smtp = new SmtpStandIn(25))
            {
                smtp.Start();
                site.NewBrowser();
                // Three postbacks on one page: the user name brings up the question, a wrong
                // answer keeps the form, the right one mails the password.
                Response question = PostBack("retake.aspx", "", site.Get("retake.aspx", "", false), new Dictionary<string, string> { { "name", name }, { "next", "下一步" } });
                Assert.Contains("母校", question.Body);
                Response wrong = PostBack("retake.aspx", "", question, new Dictionary<string, string> { { "answer", "二中" }, { "next", "下一步" } });
                // The wrong answer sends nothing to this address.
                Assert.DoesNotContain(smtp.Messages, m => m.To.Contains(mail));
                Response done = PostBack("retake.aspx", "", wrong, new Dictionary<string, string> { { "answer", "一中" }, { "next", "下一步" } });
                Assert.Contains("邮件发送成功", done.Body);
                MailReceived sent = smtp.Messages.Single(m => m.To.Contains(mail));
                Assert.Contains("的密码", Subject(sent.Data));
                // a new password, which the account now has (its hash, as the sign-up keeps one)
                string mailed = Regex.Match(Body(sent.Data), "的密码为：\\[([0-9a-f]{8})\\]").Groups[1].Value;
                // The mailed eight hex characters are the new password; the account now stores
                // their MD5.
                Assert.Equal(AuthTests.Md5(mailed), SiteDb.Scalar("SELECT password FROM users WHERE userName = @p0", name));
            }
        }

        /// <summary>
        /// An editor contributes to the column his menu feeds; choosing the list's first entry
        /// instead is refused and nothing is stored.
        /// </summary>
        [Fact]
        public void EditorContributesAnArticleToAColumnHisContributionColumnFeeds()
        {
            Column c = MakeColumn();
            Column target = MakeColumn();
            // contributeClass maps the editor's menu to the target column, which is what the page
            // offers.
            SiteDb.Insert("contributeClass", "contributeClassId, bigClassId", c.Menu, target.BigClass);
            string title = Unique("稿件");
            SignIn(c.EditorName);
            string query = "bigClassId=" + c.BigClass + "&menuId=" + c.Menu;
            Response form = site.Get("User/addContribute.aspx", query, false);
            Response r = PostBack("User/addContribute.aspx", query, form, new Dictionary<string, string>
            {
                { "contributeClass", target.BigClass.ToString() }, { "intactTitle", title }, { "tbDescript", "" }, { "about", "" }, { "author", "王老师" },
                { "authorMail", "" }, { "copyFrom", "" }, { "copyFromLink", "" }, { "pageType", "0" }, { "autoPageCharNum", "5000" },
                { "content1", "<p>春游记</p>" }, { "ok", "保 存" }
            });
            // A saved contribution redirects.
            Assert.Equal(302, r.Status);
            // contributeId holds the target column.
            Assert.Equal(target.BigClass, Int(SiteDb.Scalar("SELECT contributeId FROM contribute WHERE intactTitle = @p0", title)));
            Assert.Equal(c.Editor, Int(SiteDb.Scalar("SELECT userId FROM contribute WHERE intactTitle = @p0", title)));
            Assert.Equal("<p>春游记</p>", SiteDb.Scalar("SELECT content FROM contribute WHERE intactTitle = @p0", title));

            // no contribution column chosen (the list's first entry): refused with its message, nothing saved
            string none = Unique("稿件");
            form = site.Get("User/addContribute.aspx", query, false);
            // The select's first option value, whatever it is served as.
            string first = System.Text.RegularExpressions.Regex.Match(form.Body, "name=\"contributeClass\"[^>]*>\\s*<option[^>]*value=\"([^\"]*)\"").Groups[1].Value;
            r = PostBack("User/addContribute.aspx", query, form, new Dictionary<string, string>
            {
                { "contributeClass", first }, { "intactTitle", none }, { "tbDescript", "" }, { "about", "" }, { "author", "王老师" },
                { "authorMail", "" }, { "copyFrom", "" }, { "copyFromLink", "" }, { "pageType", "0" }, { "autoPageCharNum", "5000" },
                { "content1", "<p>春游记</p>" }, { "ok", "保 存" }
            });
            Assert.Contains("请选择投稿栏目!", r.Body);
            // The refused title has no row.
            Assert.Equal(0, Int(SiteDb.Scalar("SELECT COUNT(*) FROM contribute WHERE intactTitle = @p0", none)));
        }

        /// <summary>
        /// An auditor with canAuditContribute on the contributing menu passes a contribution; a
        /// passed news row is created in the target column.
        /// </summary>
        [Fact]
        public void EditorsContributionIsAuditedAndPublishedInTheColumnItFeeds()
        {
            Column c = MakeColumn();
            Column target = MakeColumn();
            SiteDb.Insert("contributeClass", "contributeClassId, bigClassId", c.Menu, target.BigClass);
            string title = Unique("稿件");
            SignIn(c.EditorName);
            string query = "bigClassId=" + c.BigClass + "&menuId=" + c.Menu;
            PostBack("User/addContribute.aspx", query, site.Get("User/addContribute.aspx", query, false), new Dictionary<string, string>
            {
                { "contributeClass", target.BigClass.ToString() }, { "intactTitle", title }, { "tbDescript", "" }, { "about", "" }, { "author", "王老师" },
                { "authorMail", "" }, { "copyFrom", "" }, { "copyFromLink", "" }, { "pageType", "0" }, { "autoPageCharNum", "5000" },
                { "content1", "<p>春游记</p>" }, { "ok", "保 存" }
            });
            int pkId = Int(SiteDb.Scalar("SELECT pkId FROM contribute WHERE intactTitle = @p0", title));
            // State 0 is waiting.
            Assert.Equal(0, Int(SiteDb.Scalar("SELECT state FROM contribute WHERE pkId = @p0", pkId)));

            // the contribution column's auditor finds it in manageContribute and passes it in auditContribute
            Column auditor = MakeColumn();
            // The privilege is on the contributing menu c.Menu, not on the auditor's own menu.
            SiteDb.Insert("ModuleAssign", "usersId, moduleId, privilegeSet, menuId", auditor.Editor, 1, "canAdd=1|canEdit=1|canDelete=1|canAuditContribute=1", c.Menu);
            SignIn(auditor.EditorName);
            Response list = site.Get("User/manageContribute.aspx", query, false);
            Assert.Contains(title, list.Body);
            string query2 = "pkId=" + pkId;
            Response form = site.Get("User/auditContribute.aspx", query2, false);
            Assert.Contains(title, form.Body);
            // StateRadioButtonList 1 passes it; the remaining fields repeat the contribution.
            Response r = PostBack("User/auditContribute.aspx", query2, form, new Dictionary<string, string>
            {
                { "contributeClass", target.BigClass.ToString() }, { "intactTitle", title }, { "txtZDYUrl", "" }, { "subheading", "" },
                { "tbDescript", "" }, { "about", "" }, { "author", "王老师" }, { "authorMail", "" }, { "copyFrom", "" }, { "copyFromLink", "" },
                { "pageType", "0" }, { "autoPageCharNum", "5000" }, { "content1", "<p>春游记</p>" },
                { "StateRadioButtonList", "1" }, { "RemarkTextBox", "" }, { "ok", "保 存" }
            });
            Assert.True(r.Status == 302, r.Body);
            // The redirect carries the contributing column and menu, not the target's.
            Assert.EndsWith("/User/successContribute.aspx?bigClassId=" + c.BigClass + "&menuId=" + c.Menu, r.Location);
            Assert.Contains("投稿审核成功", site.Get("User/successContribute.aspx", query, false).Body);
            Assert.Equal(1, Int(SiteDb.Scalar("SELECT state FROM contribute WHERE pkId = @p0", pkId)));
            int newsId = Int(SiteDb.Scalar("SELECT newsId FROM contribute WHERE pkId = @p0", pkId));
            Assert.Equal(target.BigClass, Int(SiteDb.Scalar("SELECT bigClassId FROM news WHERE pkId = @p0", newsId)));
            // The news row is passed and carries the contribution's title.
            Assert.Equal(1, Int(SiteDb.Scalar("SELECT passed FROM news WHERE pkId = @p0", newsId)));
            Assert.Equal(title, SiteDb.Scalar("SELECT intactTitle FROM news WHERE pkId = @p0", newsId));
        }

        [Fact]
        public void ContributionIsPreviewedPageByPage()
        {
            Column c = MakeColumn();
            Column target = MakeColumn();
            string title = Unique("分页稿件");
            // pageType 2 with one ZDSOFTPAGINGTAG button in the content splits it into two preview
            // pages.
            int pkId = SiteDb.Insert("contribute", "intactTitle, author, AuthorMail, CopyFrom, copyFromLink, about, pageType, autoPageCharNum, content, "
                + "contributeId, MenuId, bigClassId, userId, state, auditRemark, newsId, updateTime, updateIp",
                title, "王老师", "", "", "", "", 2, 5000, "<p>第一页</p><button id=\"ZDSOFTPAGINGTAG\">分页</button><p>第二页</p>",
                target.BigClass, c.Menu, c.BigClass, c.Editor, 0, "", 0, DateTime.Now, "127.0.0.1");
            // the auditor's list links each contribution to its preview, a page at a time
            Column auditor = MakeColumn();
            // The auditor may see the contributing menu's contributions.
            SiteDb.Insert("ModuleAssign", "usersId, moduleId, privilegeSet, menuId", auditor.Editor, 1, "canAdd=1|canEdit=1|canDelete=1|canAuditContribute=1", c.Menu);
            SignIn(auditor.EditorName);
            // The list links to the preview page relative to User/.
            Assert.Contains("href=\"../ShwContribute.aspx?pkId=" + pkId + "\"", site.Get("User/manageContribute.aspx", "bigClassId=" + c.BigClass + "&menuId=" + c.Menu, false).Body);
            string first = site.Get("ShwContribute.aspx", "pkId=" + pkId, false).Body;
            Assert.Contains(title, first);
            Assert.Contains("<p>第一页</p>", first);
            Assert.DoesNotContain("第二页", first);
            // The first page links to pageIndex=2 with a root-relative address.
            Assert.Contains("href='/ShwContribute.aspx?pkId=" + pkId + "&pageIndex=2'", first);
            string second = site.Get("ShwContribute.aspx", "pkId=" + pkId + "&pageIndex=2", false).Body;
            Assert.Contains(title, second);
            Assert.Contains("<p>第二页</p>", second);
            // The second page holds only the text after the paging button.
            Assert.DoesNotContain("第一页", second);
        }

        [Fact]
        public void AdministratorAddsEditsAndDeletesAContributionRemark()
        {
            string title = Unique("批注"), changed = Unique("批注");
            // Finds a grid command after the given row's text and clicks it; the text boxes are
            // posted empty, as they are when the list is shown.
            Func<string, Response, string, Response> command = (row, list, name) =>
            {
                Match m = Regex.Match(list.Body.Substring(list.Body.IndexOf(row)), "__doPostBack\\((?:'|&#39;)([^'&]*\\$" + name + ")");
                Assert.True(m.Success, list.Body);
                return PostBack("Alsaren/ManageContributePostil.aspx", "", list, new Dictionary<string, string>
                    { { "__EVENTTARGET", m.Groups[1].Value }, { "__EVENTARGUMENT", "" }, { "txtTitle", "" }, { "txtContent", "" } });
            };
            // The remark pages pass the licence check only inside Licensed; 0 is returned because
            // Licensed needs a result.
            Licensed(() =>
            {
                site.NewBrowser();
                // Passing true signs the administrator in on this first request, through
                // SiteHost's session hook.
                Response list = site.Get("Alsaren/ManageContributePostil.aspx", "", true);
                list = PostBack("Alsaren/ManageContributePostil.aspx", "", list, new Dictionary<string, string>
                    { { "txtTitle", title }, { "txtContent", "请补充图片" }, { "add", "添 加" } });
                Assert.Contains(title, list.Body);
                // A remark added here has isSystem 0.
                Assert.Equal(0, Int(SiteDb.Scalar("SELECT isSystem FROM ContributePostil WHERE title = @p0", title)));

                // Edit fills the form and turns the button into an update.
                Response form = command(title, list, "btnEdit");
                Assert.Contains("更 新", form.Body);
                list = PostBack("Alsaren/ManageContributePostil.aspx", "", form, new Dictionary<string, string>
                    { { "txtTitle", changed }, { "txtContent", "请补充署名" }, { "add", "更 新" } });
                // The update renames the same row: the old title is gone and the new one holds the
                // new text.
                Assert.Null(SiteDb.Scalar("SELECT pkId FROM ContributePostil WHERE title = @p0", title));
                Assert.Equal("请补充署名", SiteDb.Scalar("SELECT content FROM ContributePostil WHERE title = @p0", changed));

                command(changed, list, "btnDel");
                // Delete removes the renamed row.
                Assert.Null(SiteDb.Scalar("SELECT pkId FROM ContributePostil WHERE title = @p0", changed));
                return 0;
            });
        }

        /// <summary>
        /// The script service answers JSON: category 1 pages through all surveys, category 2
        /// through their questions with each question's survey as ParentId, newest first.
        /// </summary>
        [Fact]
        public void SchoolVoteListsTheSurveysOrTheirQuestionsNewestFirst()
        {
            Column c = MakeColumn();
            string name = Unique("survey");
            int survey = SiteDb.Insert("questionnaireSpecial", "bigClassId, questionnaireSpecialName, validDays, gate, gradeId, IsAnonymity, restrictObject, restrictMode, restrictTime, IsVerify, generateDate, IsShow, IsShowNumber",
                c.BigClass, name, 0, 0, 1, 0, 2, 2, 24, 0, DateTime.Now, 1, 1);
            int question = SiteDb.Insert("question", "questionnaireSpecialId, questionName, NotNull, optionsType, optionsCount", survey, "lunch", 1, 1, 2);
            // Posted as JSON to the .asmx with /List as path info.
            Func<int, string> list = category => site.Post("Service/WebResear/SchoolVote.asmx/List", "",
                "{\"pageSize\":3,\"pageIndex\":1,\"category\":" + category + "}", "application/json; charset=utf-8").Body;

            string surveys = list(1);
            // RecordCount is the count of every survey in the shared table, not just this
            // column's; \b keeps, say, 12 from matching 123.
            Assert.Matches("\"RecordCount\":" + SiteDb.Scalar("SELECT COUNT(*) FROM questionnaireSpecial") + "\\b", surveys);
            // The first object of List is this survey, newest first, with ParentId 0.
            Assert.Matches("\"List\":\\[\\{[^}]*\"PkId\":" + survey + ",\"Title\":\"" + name + "\",\"ParentId\":0\\}", surveys);
            // the second level: the questions, twice the page size, each with its survey
            string questions = list(2);
            // The first question listed is this one, carrying its survey as ParentId.
            Assert.Matches("\"List\":\\[\\{[^}]*\"PkId\":" + question + ",\"Title\":\"lunch\",\"ParentId\":" + survey + "\\}", questions);
        }

        [Fact]
        public void EditorCorrectsASubSitesContributionBeforeTheAudit()
        {
            Column c = MakeColumn();
            // The column has to take sub-site contributions for the list to show this one; the row
            // is added once.
            if (SiteDb.Scalar("SELECT pkId FROM SiteContributeClass WHERE bigClassId = @p0", c.BigClass) == null)
                SiteDb.Insert("SiteContributeClass", "bigClassId", c.BigClass);
            string title = Unique("子站稿"), corrected = Unique("子站稿");
            // A waiting (state 0) contribution inserted directly.
            int pkId = SiteDb.Insert("SiteContribute", "intactTitle, author, AuthorMail, CopyFrom, copyFromLink, about, pageType, autoPageCharNum, content, updateTime, state, bigClassId, updateIp, auditRemark, userName, newsId, originalNewsId",
                title, "分校", "", "分校网站", "", "", 0, 5000, "<p>运动会</p>", DateTime.Now, 0, c.BigClass, "127.0.0.1", "", "sub", 0, 7);
            // canEdit alone on menu -1 is enough to reach the edit page.
            SiteDb.Insert("ModuleAssign", "usersId, moduleId, privilegeSet, menuId", c.Editor, 1, "canEdit=1", -1);   // the menu 子站投稿
            SignIn(c.EditorName);
            Response list = site.Get("User/manageSiteContribute.aspx", "menuId=-1", false);
            Match edit = Regex.Match(list.Body.Substring(list.Body.IndexOf(title)), "__doPostBack\\((?:'|&#39;)([^'&]*\\$edit)");
            Assert.True(edit.Success, list.Body);
            Response go = PostBack("User/manageSiteContribute.aspx", "menuId=-1", list, new Dictionary<string, string>
                { { "__EVENTTARGET", edit.Groups[1].Value }, { "__EVENTARGUMENT", "" } });
            // The edit link leaves bigClassId empty and keeps menuId -1.
            Assert.EndsWith("User/modifySiteContribute.aspx?bigClassId=&menuId=-1&pkId=" + pkId, go.Location);
            string query = go.Location.Substring(go.Location.IndexOf('?') + 1);
            Response form = site.Get("User/modifySiteContribute.aspx", query, false);
            Assert.Contains(title, form.Body);
            // The corrected title and content are posted with the column unchanged.
            Response saved = PostBack("User/modifySiteContribute.aspx", query, form, new Dictionary<string, string>
            {
                { "contributeClass", c.BigClass.ToString() }, { "intactTitle", corrected }, { "about", "" }, { "author", "分校" }, { "authorMail", "" },
                { "copyFrom", "分校网站" }, { "copyFromLink", "" }, { "pageType", "0" }, { "autoPageCharNum", "5000" }, { "content1", "<p>秋季运动会</p>" },
                { "ok", "保 存" }
            });
            Assert.EndsWith("User/success.aspx?menuId=-1", saved.Location);
            Assert.Equal(corrected, SiteDb.Scalar("SELECT intactTitle FROM SiteContribute WHERE pkId = @p0", pkId));
            Assert.Equal("<p>秋季运动会</p>", SiteDb.Scalar("SELECT content FROM SiteContribute WHERE pkId = @p0", pkId));
            // Editing keeps the contribution waiting: state is still 0.
            Assert.Equal(0, Int(SiteDb.Scalar("SELECT state FROM SiteContribute WHERE pkId = @p0", pkId)));
        }

        // A channel page (index.aspx?{page}) with one slot for each module code given, each filled by a column of that module
        // (its menu under the channel, the more-page its layout): the columns' menus and bigClasses in the codes' order.
        class Channel { public int Page; public int[] Menus, BigClasses; }

        /// <summary>
        /// Builds a channel page whose layout has one placeholder per code and lists
        /// "300?itemid=n@width=500" items, n from 1; e.g. three codes give itemNum 3 and items with
        /// itemid 1 to 3. Each code gets a template, a column and a menu under the page whose
        /// itemId is that same n.
        /// </summary>
        static Channel FrontPage(params string[] codes)
        {
            Channel p = new Channel { Menus = new int[codes.Length], BigClasses = new int[codes.Length] };
            int admin = Int(SiteDb.Scalar("SELECT pkId FROM users WHERE userName='admin'"));
            int index = SiteDb.Insert("layoutTemplate", "name, template, itemNum, itemName, isArtDesign, layoutTemplateType, adminId, bgpic",
                Unique("index"), string.Concat(codes.Select(code => "<div><button id=\"QXNSY2005\" class=\"DRATAVEL2005\">slot</button></div>")),
                codes.Length, string.Join(",", codes.Select((code, i) => "300?itemid=" + (i + 1) + "@width=500")), 0, 0, admin, "");
            // The more-page layout (type 1) every column menu uses to list its entries.
            int more = SiteDb.Insert("layoutTemplate", "name, template, itemNum, itemName, isArtDesign, layoutTemplateType, adminId, bgpic",
                Unique("more"), "<div><button class=\"DRATAVEL2005\">list</button></div>", 1, "201?isArtDesign=0@width=500@artDesignTemplateId=0", 0, 1, admin, "");
            // The channel menu that index.aspx?pkId= shows, laid out with the index template.
            p.Page = SiteDb.Insert("menu", "parentId, name, ordering, bigClassId, modeId, gradeId, gate, layoutTemplateId, itemId", 0, Unique("channel"), 0, 0, 2, 1, 0, index, "0");
            // All code templates share one new template type.
            int type = SiteDb.Insert("templateType", "type", "互动");
            for (int i = 0; i < codes.Length; i++)
            {
                // The template's code is the module code the slot shows.
                int template = SiteDb.Insert("template", "name, code, typeId", codes[i], codes[i], type);
                // morePageSize 10 for the column's more-page.
                p.BigClasses[i] = SiteDb.Insert("bigClass", "name, templateId, adminId, updateTime, cssName, morePageSize", Unique(codes[i]), template, admin, DateTime.Now, "", 10);
                // Menu under the channel with itemId (i + 1) as text, tying it to the itemid of
                // the same slot.
                p.Menus[i] = SiteDb.Insert("menu", "parentId, name, ordering, bigClassId, modeId, gradeId, gate, recorderNum, itemId, layoutTemplateId, "
                    + "newsTemplateId, artDesignTemplateId, userIntercept, interceptNums, columnNum, displayRoot, contributeSortType",
                    p.Page, Unique(codes[i]), 0, p.BigClasses[i], 1, 1, 0, 10, (i + 1).ToString(), more, 0, 0, 0, 0, 1, 0, 0);
            }
            return p;
        }

        // An editor's contribution, audited and published as an article of the column: the article.
        static int Published(Column c, int bigClass, string title)
        {
            // A passed article in the given column, owned by the editor.
            int news = SiteDb.Insert("news", "specialId, gradeId, gate, departmentId, listTitle, intactTitle, subheading, isRecommand, isTop, "
                + "useListTitle, Author, AuthorMail, CopyFrom, copyFromLink, about, pageType, itemType, click, updateTime, passed, "
                + "MenuId, bigClassId, useSubHeading, isStatic, usersId",
                0, 1, 0, 0, "", title, "", 0, 0, 0, "王老师", "", "", "", "", 0, 0, 0, DateTime.Now, 1, c.Menu, bigClass, 0, 0, c.Editor);
            // A passed contribution (state 1) linked to that article through newsId, with
            // contributeId set to the given column, as a pass would leave it.
            SiteDb.Insert("contribute", "intactTitle, author, AuthorMail, CopyFrom, copyFromLink, about, pageType, autoPageCharNum, content, "
                + "contributeId, MenuId, bigClassId, userId, state, auditRemark, newsId, updateTime, updateIp",
                title, "王老师", "", "", "", "", 0, 5000, "<p>" + title + "</p>", bigClass, c.Menu, c.BigClass, c.Editor, 1, "", news, DateTime.Now, "127.0.0.1");
            return news;
        }

        /// <summary>
        /// The contribution modules on a channel page list the latest contributions and the
        /// contributors, each linked to his articles on the more-page; another month's statistics
        /// are asked for by postback.
        /// </summary>
        [Fact]
        public void FrontPageShowsTheContributionsAndTheContributorsWhoseArticlesTheMorePagesList()
        {
            Column c = MakeColumn(), other = MakeColumn();
            Channel front = FrontPage("latestContribute", "contributeTop", "contributeStat");
            // Five titles published in order, so articles[4] is the newest.
            string[] titles = Enumerable.Range(0, 5).Select(i => Unique("来稿")).ToArray();
            int[] articles = titles.Select(t => Published(c, front.BigClasses[0], t)).ToArray();
            string others = Unique("来稿");
            // Another editor's contribution, which must not appear among this editor's articles.
            Published(other, front.BigClasses[0], others);
            // The link tail each contributor entry ends with: his user key as unitId and his full
            // name.
            string contributor = "&unitId=" + c.Editor + "\" >编辑" + c.EditorName + "</a>";

            // The page is rendered once inside Licensed and reused below, also for the postback's
            // hidden fields.
            string page = Licensed(() => site.Get("index.aspx", "pkId=" + front.Page, false)).Body;
            // the latest contributions, newest first, linking to their articles
            Assert.Matches("(?s)newsInfo.aspx\\?pkId=" + articles[4] + "\"[^>]*>" + titles[4] + "</a>.*newsInfo.aspx\\?pkId=" + articles[3] + "\"", page);
            // the contributors, most first, and this month's: each linking to his articles on the column's more-page
            Assert.Contains("moreInfo.aspx?menuId=" + front.Menus[1] + contributor, page);
            // The monthly statistics module links the same contributor.
            Assert.Contains("moreInfo.aspx?menuId=" + front.Menus[2] + contributor, page);
            Assert.Contains("各单位投稿情况统计", page);
            // the statistics of another month, asked for in the module
            Response asked = Licensed(() => PostBack("index.aspx", "pkId=" + front.Page, new Response { Body = page }, new Dictionary<string, string>
            {
                { Regex.Match(page, "name=\"([^\"]*txtYear)\"").Groups[1].Value, "2001" }, { Regex.Match(page, "name=\"([^\"]*ddlMonth)\"").Groups[1].Value, "3" },
                { Regex.Match(page, "name=\"([^\"]*btnQuery)\"").Groups[1].Value, "统计" }
            }));
            // Year 2001 and month 3 become the statTime query value 2001-03-02.
            Assert.EndsWith("/index.aspx?pkId=" + front.Page + "&statTime=2001-03-02", asked.Location);
            Assert.Contains("2001年03月无投稿记录", Licensed(() => site.Get("index.aspx", "pkId=" + front.Page + "&statTime=2001-03-02", false)).Body);

            // the top list's more-page lists every contributor (contributeMore); a contributor's link, his articles (contributorArticles)
            Assert.Contains("moreInfo.aspx?menuId=" + front.Menus[1] + contributor, Licensed(() => site.Get("moreInfo.aspx", "menuId=" + front.Menus[1], false)).Body);
            // Both contributor modules' more-pages list every one of this editor's articles and
            // none of the other editor's.
            foreach (int menu in new[] { front.Menus[1], front.Menus[2] })
            {
                string his = Licensed(() => site.Get("moreInfo.aspx", "menuId=" + menu + "&unitId=" + c.Editor, false)).Body;
                foreach (string t in titles) Assert.Contains(t, his);
                Assert.DoesNotContain(others, his);
            }
        }

        /// <summary>
        /// A message board module shows only passed messages with their answers; setting
        /// contributeSortType 1 on the board's menu shows each answer under its message.
        /// </summary>
        [Fact]
        public void FrontPageShowsTheBoardsPassedMessagesAndTheAnswers()
        {
            Column editor = MakeColumn();
            Channel front = FrontPage("messageBoard", "latestMessage");
            // The board is the channel's first column; its editor is not needed.
            Column board = new Column { BigClass = front.BigClasses[0], Menu = front.Menus[0] };
            string answered = Unique("已答"), waiting = Unique("未审");
            int pkId = Message(board, answered);
            // Marks the message passed and answered by the other column's editor, whose full name
            // the page shows.
            SiteDb.Scalar("UPDATE messageBoard SET checked = 1, reContent = '已修好', retime = GETDATE(), reAudit = 1, userId = @p1 WHERE pkId = @p0", pkId, editor.Editor);
            // Left waiting (checked 0), so it must not appear.
            Message(board, waiting);

            string page = Licensed(() => site.Get("index.aspx", "pkId=" + front.Page, false)).Body;
            Assert.DoesNotContain(waiting, page);
            // the board (MessageBoardSummary): the message, answered, and by whom
            Assert.Matches("(?s)" + answered + ".*已回复.*编辑" + editor.EditorName, page);
            // the latest messages of every board (LatestMessage), with the answer
            Assert.Matches("(?s)nsy-messageTitle\">" + answered + "</span>.*食堂的饭菜太咸.*已修好", page);

            // a board whose menu shows the answers under each message (contributeSortType 1)
            SiteDb.Scalar("UPDATE menu SET contributeSortType = 1 WHERE pkId = @p0", board.Menu);
            // Rendered again after the menu change.
            page = Licensed(() => site.Get("index.aspx", "pkId=" + front.Page, false)).Body;
            Assert.Matches("(?s)" + answered + ".*回复状态：已回复.*回复：已修好", page);
            // This layout drops the message time.
            Assert.DoesNotContain("留言时间", page);
        }
    }

    // Runs in the site's application domain (SiteHost.Call): the key the sensitive-word platform and the site agree on,
    // which Web.config leaves empty (none pass); the settings a test changes in sitePara, read again and put back.
    public static class TalkSiteSide
    {
        /// <summary>
        /// Used both by UseKey in the site's domain and by the test's posts in its own.
        /// </summary>
        public const string Key = "talk-test-key";
        /// <summary>
        /// The key that UseKey replaced, for DropKey to restore.
        /// </summary>
        static string saved;
        /// <summary>
        /// The Common.Config fields LoadConfig snapshots and RestoreConfig writes back; each name
        /// must be a public static field of that class, or GetField returns null and the call
        /// fails.
        /// </summary>
        static readonly string[] settings = { "review", "reviewCheck", "reviewAlternation", "SensitiveWordMonitorEnable",
            "SensitiveWordMonitorPostPlatform", "SensitiveWordMonitorPostPlatformServiceUrl", "MessageVerifyMode",
            "shareUrl", "IsAllowCtb", "isAllowContribute", "buildByAsp", "encryptString" };
        /// <summary>
        /// One snapshot at a time: a second LoadConfig before RestoreConfig replaces it.
        /// </summary>
        static Dictionary<string, object> savedConfig;

        public static void UseKey()
        {
            // Kept before the test key replaces it.
            saved = DataAccess.Model.SensitiveWords.convention;
            DataAccess.Model.SensitiveWords.convention = Key;
        }

        public static void DropKey()
        {
            // A null saved key is written back as empty text.
            DataAccess.Model.SensitiveWords.convention = saved ?? "";
        }

        public static void LoadConfig()
        {
            // The snapshot is taken before init so it holds the values in effect before the test's
            // rows were read.
            savedConfig = settings.ToDictionary(n => n, n => typeof(Common.Config).GetField(n).GetValue(null));
            // Re-reads the settings, now including the rows the test inserted.
            Common.Config.init(0);
            Common.Config.buildByAsp = Convert.ToBoolean(Web.calderoFunctionControle.IsStandAlone());   // as Application_Start reads it
        }

        public static void RestoreConfig()
        {
            // Writes the saved values back field by field without reading the database, so the
            // test's deleted rows do not need to be re-read.
            foreach (var s in savedConfig) typeof(Common.Config).GetField(s.Key).SetValue(null, s.Value);
        }
    }
}
