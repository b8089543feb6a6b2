/*
 * Drives the site's web services, JSON handlers and single sign-on over HTTP through the shared
 * site host and checks their answers against the database. Common posts a form to a CommonService
 * method and reduces its XML reply to plain text. Ticket builds on Common to make the encrypted
 * ticket that later service calls carry. The SSO test first uses SingleSignOn to write and reload
 * the site's SSO settings, then signs in through the passport server. It then repeats sign-in and
 * an export against a separately started web host and undoes the settings in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    // 011_Web's web services (Service/CommonService.asmx, LoginService.asmx), the JSON API (API/*.ashx) and single
    // sign-on through the passport stand-in (stubs/PassPort), driven over HTTP through the in-process site.
    [Collection("Site")]
    public class ServicesTests
    {
        /// <summary>
        /// The host of the site fixture; every request and session read in this class goes through
        /// it.
        /// </summary>
        readonly SiteHost site;

        /// <summary>
        /// xUnit hands in the fixture shared by the "Site" collection, so these tests share one
        /// running site with the other classes in that collection.
        /// </summary>
        public ServicesTests(Site s) { site = s.Host; }

        // A CommonService method called as an outside program does (HTTP POST from this machine); its XML answer's text.
        string Common(string method, params string[] fields)
        {
            var form = new Dictionary<string, string>();
            // Arguments are read as name/value pairs, so an odd count makes fields[i + 1] go out
            // of range, and a repeated name keeps its last value.
            for (int i = 0; i < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
            Response r = site.Post("Service/CommonService.asmx/" + method, "", form);
            Assert.True(r.Status == 200, r.Body);
            // The reply's last element is matched up to the end of the body and its text is
            // entity-decoded, so "<string>-1</string>" gives "-1". When nothing matches, for
            // example a self-closed empty element, the group's value is "", which the tests read
            // as an empty answer.
            return System.Net.WebUtility.HtmlDecode(Regex.Match(r.Body, ">([^<]*)</[a-z]+>\\s*$").Groups[1].Value);
        }

        // The ticket an outside program sends: the service's ticket value and its own code with the ticket's time,
        // encrypted with the key both sides hold.
        string Ticket(string regServiceCode)
        {
            var des = new SystemFramework.des();
            string value = des.Decrypto(Common("GetTicket", "regServiceCode", regServiceCode));
            // The text before the first '@' of the decrypted value is kept whole, and the part
            // after it is taken as the time. A value "A@T" sent for code c becomes "A@T,c@T"
            // before encryption. A value without '@' makes Split('@')[1] throw.
            return des.Encrypto(value + "," + regServiceCode + "@" + value.Split('@')[1]);
        }

        [Fact]
        public void ARegisteredProgramPostsAnArticleIntoItsColumn()
        {
            // Eight hex digits of a new GUID keep the service code, user and column names distinct
            // from run to run.
            string code = "office" + Guid.NewGuid().ToString("N").Substring(0, 8);
            int bigClass = SiteDb.Insert("bigClass", "name, templateId, adminId, isSystemItem", "来稿" + code, 1, 1, 0);
            int other = SiteDb.Insert("bigClass", "name, templateId, adminId, isSystemItem", "另栏" + code, 1, 1, 0);
            SiteDb.Insert("menu", "parentId, name, bigClassId, modeId, gradeId, gate", 0, "来稿", bigClass, 4, 1, 0);
            SiteDb.Insert("users", "userName, fullName, password, departmentId", code, "来稿人", "x", 1);
            // The service list must offer the article service before the test registers for it.
            Assert.Contains("ServiceCode=article", Common("GetServiceList"));

            string ticket = Ticket(code);
            // The first registration with a fresh ticket is answered -1, and registering the same
            // code again is answered -6.
            Assert.Equal("-1", Common("RegisterService", "serviceCode", "article", "ticket", ticket));
            Assert.Equal("-6", Common("RegisterService", "serviceCode", "article", "ticket", ticket));
            // not yet allowed by the administrator: no columns
            Assert.Equal("", Common("GetServiceClassList", "serviceCode", "article", "ticket", ticket));
            // the administrator allows the registration and gives it the column (selectServiceClass)
            int reg = Convert.ToInt32(SiteDb.Scalar("SELECT pkId FROM RegServiceList WHERE regServiceCode = @p0", code));
            // The pkId found above is the registration's row, and allowing it here is what makes
            // the column page below have something to save.
            SiteDb.Scalar("UPDATE RegServiceList SET isAllowService = 1 WHERE pkId = @p0", reg);
            // 保存 with both columns ticked, then again with the other one taken off
            string state = site.GetApplication("SNstate");
            // The application's SNstate is switched to "Bingle" for the admin page and restored in
            // the finally block, so later tests see the value it had before.
            site.SetApplication("SNstate", "Bingle");
            try
            {
                site.NewBrowser();
                // The first save ticks both columns and the second only bigClass. Because the
                // final class list names bigClass alone, the second save has to replace the first
                // rather than add to it.
                foreach (var columns in new[] { new[] { bigClass, other }, new[] { bigClass } })
                {
                    // The page is fetched again on each pass, so the post carries that page's own
                    // hidden fields.
                    Response page = site.Get("Alsaren/selectServiceClass.aspx", "id=" + reg, true);
                    Assert.True(page.Status == 200, page.Status + " " + page.Location + page.Body);
                    Dictionary<string, string> form = page.Hidden();
                    form["d_name"] = string.Join(",", columns.Select(c => "栏目" + c));
                    form["d_value"] = string.Join(",", columns.Select(c => c.ToString()));
                    form["btnSave"] = "保存";
                    Response answer = site.Post("Alsaren/selectServiceClass.aspx", "id=" + reg, form);
                    // A reply that closes the fancybox dialog is taken as a successful save.
                    Assert.True(answer.Body.Contains("fancybox.close"), answer.Status + " " + answer.Body);
                }
            }
            finally
            {
                site.SetApplication("SNstate", state);
            }
            // The answer is "name,id" for each given column, here only the one column left after
            // the second save.
            Assert.Equal("来稿" + code + "," + bigClass, Common("GetServiceClassList", "serviceCode", "article", "ticket", ticket));

            // PostArticle takes the article body Base64-encoded from UTF-8 bytes.
            string body = Convert.ToBase64String(Encoding.UTF8.GetBytes("<p>来自办公系统</p>"));
            string id;
            // its attachment is fetched from the address the program gives (served here from this machine)
            using (var annex = new System.Net.HttpListener())
            {
                // The listener has to be running while PostArticle runs, because the site fetches
                // the attachment during that call and the listener is disposed right after it.
                annex.Prefixes.Add("http://127.0.0.1:15111/");
                annex.Start();
                AsyncCallback serve = null;
                // The callback is assigned after its variable is declared so the lambda can pass
                // itself to BeginGetContext again.
                serve = a =>
                {
                    var c = annex.EndGetContext(a);
                    // Listening is re-armed before the reply is written, so each request the site
                    // makes, including one for the second entry, gets the same bytes.
                    annex.BeginGetContext(serve, null);
                    byte[] doc = Encoding.ASCII.GetBytes("attachment");
                    c.Response.OutputStream.Write(doc, 0, doc.Length);
                    c.Response.Close();
                };
                // The annex value below lists entries separated by '@', each as "address,file
                // name".
                annex.BeginGetContext(serve, null);
                // (a second one, named as a page, is not a kind of file the site's uploads take)
                id = Common("PostArticle", "serviceCode", "article", "ticket", ticket, "title", "办公系统来稿", "body", body,
                    "annex", "http://127.0.0.1:15111/f.doc,通知.doc@http://127.0.0.1:15111/g,run.aspx", "username", code, "id", "0", "datetime", "2026-12-01 10:00:00",
                    "classId", bigClass.ToString());
            }
            // A positive id is the new news row. Any other answer fails the test with the answer
            // as its message.
            Assert.True(int.Parse(id) > 0, id);
            // The title has to land in the column named by classId.
            Assert.Equal("办公系统来稿", SiteDb.Scalar("SELECT intactTitle FROM news WHERE pkId = @p0 AND bigClassId = @p1", int.Parse(id), bigClass));
            string content = (string)SiteDb.Scalar("SELECT content FROM newsContent WHERE newsid = @p0", int.Parse(id));
            // The pattern is anchored at both ends, so the stored content must be the decoded body
            // followed by exactly one .doc link block. The .aspx-named entry leaves nothing
            // behind, and the saved name is digits plus ".doc".
            Match link = Regex.Match(content, "^<p>来自办公系统</p><br><div align=\"right\"><img src=\"/images/resfile/file/doc.gif\" ><a href=\"[^\"]*/images/uploadfiles/([0-9]+\\.doc)\" target=\"_blank\">通知.doc</a></div>$");
            Assert.True(link.Success, content);
            // The file name from the link is looked up under the site root to check the fetched
            // bytes were saved.
            string saved = System.IO.Path.Combine(Site.Root, "images", "uploadfiles", link.Groups[1].Value);
            Assert.Equal("attachment", System.IO.File.ReadAllText(saved));
            // The saved upload is removed so repeated runs do not fill the uploads folder.
            System.IO.File.Delete(saved);

            // the office system's post names its writer, who is made a user when the site has none of that name
            string writer = "office-writer" + code;
            // The writer name is new, so this post also creates the user from realname and the
            // other personal fields.
            string officeId = Common("PostArticleForOffice", "serviceCode", "article", "ticket", ticket, "title", "办公来稿", "body", body,
                "annex", "", "username", writer, "id", "0", "datetime", "", "classId", bigClass.ToString(), "userpwd", "pw",
                "realname", "王五", "sex", "1", "unitName", "一中", "departmentName", "教务处", "isListTitle", "0");
            Assert.True(int.Parse(officeId) > 0, officeId);
            // The unit and department are stored together as the article's source, joined by a
            // comma.
            Assert.Equal("一中,教务处", SiteDb.Scalar("SELECT CopyFrom FROM news WHERE pkId = @p0", int.Parse(officeId)));
            Assert.Equal("王五", SiteDb.Scalar("SELECT fullName FROM users WHERE userName = @p0", writer));

            // a column the registration was not given, an unknown user, and a ticket the service did not give
            Assert.Equal("-2", Common("PostArticle", "serviceCode", "article", "ticket", ticket, "title", "t", "body", body,
                "annex", "", "username", code, "id", "0", "datetime", "", "classId", (bigClass + 1000).ToString()));
            // A column id 1000 past the given one was rejected with -2 just above, and here a user
            // name the site lacks is answered -3.
            Assert.Equal("-3", Common("PostArticle", "serviceCode", "article", "ticket", ticket, "title", "t", "body", body,
                "annex", "", "username", "nobody" + code, "id", "0", "datetime", "", "classId", bigClass.ToString()));
            // This ticket is encrypted with the same key and in the same shape but was never
            // handed out by GetTicket, and it is answered -4.
            string forged = new SystemFramework.des().Encrypto("CALDERO@1/1/2020 0:00:00," + code + "@1/1/2020 0:00:00");
            Assert.Equal("-4", Common("PostArticle", "serviceCode", "article", "ticket", forged, "title", "t", "body", body,
                "annex", "", "username", code, "id", "0", "datetime", "", "classId", bigClass.ToString()));
        }

        // A desktop notifier asks for the messages forwarded to an account: per column, its name, its id and the count.
        [Fact]
        public void ForwardedMessagesAreCountedPerColumnForTheirAccount()
        {
            string account = "forward" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The menu and column values used here mark these rows as messages for this test's
            // account.
            int bigClass = SiteDb.Insert("bigClass", "name, templateId, adminId, isSystemItem", "信箱" + account, 32, 1, 0);
            // Two forwards with status 0 and one with status 1 let the answer show that only
            // status-0 forwards are counted.
            foreach (int status in new[] { 0, 0, 1 })
            {
                int message = SiteDb.Insert("messageBoard", "title, bigClassId, MenuId, updateTime", "来信", bigClass, 7, DateTime.Now);
                SiteDb.Insert("messageForward", "messageId, ForwardToUserName, Status", message, account, status);
            }
            string answer = Common("GetForwardMessagesByAccountId", "AccountName", account, "Status", "0");
            // Fields are joined by '&' as name&id&count&…, and the count 2 is the two status-0
            // forwards.
            Assert.StartsWith("信箱" + account + "&" + bigClass + "&2&", answer);
            // An account with no forwards gets an empty answer, not a zero count.
            Assert.Equal("", Common("GetForwardMessagesByAccountId", "AccountName", "nobody" + account, "Status", "0"));
        }

        // LoginService, as the front's sign-in boxes call it (JSON): 0-5 as its comment lists them.
        int CheckUserLogin(string name, string password, string code)
        {
            // The JSON is built by plain concatenation, so the values must not contain quotes or
            // backslashes.
            Response r = site.Post("Service/LoginService.asmx/CheckUserLogin", "", "{\"userName\":\"" + name + "\",\"userPwd\":\""
                + password + "\",\"verifyCode\":\"" + code + "\"}", "application/json; charset=utf-8");
            Assert.True(r.Status == 200, r.Body);
            // ASP.NET wraps a script service's return value as {"d":…}. The number is read from
            // there, and a non-numeric d makes int.Parse fail.
            return int.Parse(Regex.Match(r.Body, "\"d\":(\\d+)").Groups[1].Value);
        }

        [Fact]
        public void LoginServiceSignsAUserInAndOut()
        {
            string name = "member" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The stored password is the MD5 of "Secret", and examine is set to 1 for this user.
            SiteDb.Insert("users", "userName, fullName, password, departmentId, examine",
                name, "会员", AuthTests.Md5("Secret"), 1, 1);
            // The allowLogin row is added if missing and then set to 1 either way, so an existing
            // row set to 0 cannot block the sign-in.
            if (SiteDb.Scalar("SELECT pkId FROM sitePara WHERE ptype = 'RegUser' AND pcode = 'allowLogin'") == null)
                SiteDb.Insert("sitePara", "ptype, pcode, pvalue", "RegUser", "allowLogin", "1");
            SiteDb.Scalar("UPDATE sitePara SET pvalue = '1' WHERE ptype = 'RegUser' AND pcode = 'allowLogin'");

            // A new browser starts with no session, so no verify code has been drawn yet.
            site.NewBrowser();
            Assert.Equal(4, CheckUserLogin(name, "secret", "1234"));   // no code drawn yet
            // Fetching the verify image stores the code in the session, where the test reads it.
            site.Get("User/verifyImg.aspx", "", false);
            string code = site.Session("u_verifycode");
            // A wrong code gives 5, and the same code used again gives 4, which shows a failed
            // attempt already spent it.
            Assert.Equal(5, CheckUserLogin(name, "secret", code + "x"));
            Assert.Equal(4, CheckUserLogin(name, "secret", code));     // a code serves one try
            site.Get("User/verifyImg.aspx", "", false);
            // Each further attempt draws a fresh image first. Here a correct code with a wrong
            // password gives 3.
            Assert.Equal(3, CheckUserLogin(name, "wrong", site.Session("u_verifycode")));
            site.Get("User/verifyImg.aspx", "", false);
            // With the same casing as the stored hash, the sign-in succeeds with 1, while "secret"
            // never reached that point.
            Assert.Equal(1, CheckUserLogin(name, "Secret", site.Session("u_verifycode")));   // as typed at sign-up
            // After sign-in, the session answer names the user.
            Assert.Contains(name, site.Post("Service/LoginService.asmx/CheckUserIsLogin", "", "{}", "application/json; charset=utf-8").Body);
            site.Post("Service/LoginService.asmx/LogOut", "", "{}", "application/json; charset=utf-8");
            // After LogOut, the same call answers "0".
            Assert.Contains("\"0\"", site.Post("Service/LoginService.asmx/CheckUserIsLogin", "", "{}", "application/json; charset=utf-8").Body);
        }

        [Fact]
        public void NewsListGivesAColumnsPassedArticlesAsJson()
        {
            int bigClass = SiteDb.Insert("bigClass", "name, templateId, adminId, isSystemItem", "接口栏目", 1, 1, 0);
            // Two passed articles and one unpassed give the list something to include and
            // something to leave out.
            foreach (var a in new[] { new { Title = "接口文章一", Passed = 1 }, new { Title = "接口文章二", Passed = 1 }, new { Title = "接口未审", Passed = 0 } })
            {
                int id = SiteDb.Insert("news", "specialId, gradeId, gate, departmentId, listTitle, intactTitle, useListTitle, isTop, "
                    + "updateTime, passed, bigClassId, usersId, isStatic", 0, 1, 0, 0, "", a.Title, 0, 0, DateTime.Now, a.Passed, bigClass, 1, 0);
                // Each article is given a content row as well.
                SiteDb.Scalar("INSERT INTO newsContent (newsid, content) VALUES (@p0, @p1)", id, "正文");
            }
            site.NewBrowser();
            // The column's id is passed as bcid, with paging by begin and count.
            string json = site.Get("API/newsList.ashx", "bcid=" + bigClass + "&begin=1&count=10&type=1", false).Body;
            Assert.Contains("\"appmsg_list\":[", json);
            Assert.Contains("接口文章一", json);
            Assert.Contains("接口文章二", json);
            // The unpassed article must not appear in the JSON.
            Assert.DoesNotContain("接口未审", json);
            Assert.Contains("/newsInfo.aspx?pkId=", json);
            // The same request starting from begin=0 is checked for a "ret":1 answer.
            Assert.Contains("\"ret\":1", site.Get("API/newsList.ashx", "bcid=" + bigClass + "&begin=0&count=10&type=1", false).Body);
        }

        // The site's SSO settings (sitePara group SSO, as ManageSSOProperty saves them), reloaded as it does.
        void SingleSignOn(bool on)
        {
            // The passport address, server id and key match the passport server the SSO test
            // starts, and turning off keeps them but sets control and ssotype to 0.
            var settings = new Dictionary<string, string>
            {
                { "control", on ? "1" : "0" }, { "ssotype", on ? "1" : "0" }, { "serviceUrl", "http://127.0.0.1:15110/" }, { "serverId", "7" }, { "serverKey", "sso-key" }
            };
            foreach (var p in settings)
            {
                // Each setting is inserted if missing and then updated, so repeated calls end with
                // the same values.
                if (SiteDb.Scalar("SELECT pkId FROM sitePara WHERE ptype = 'SSO' AND pcode = @p0", p.Key) == null)
                    SiteDb.Insert("sitePara", "ptype, pcode, pvalue", "SSO", p.Key, p.Value);
                SiteDb.Scalar("UPDATE sitePara SET pvalue = @p1 WHERE ptype = 'SSO' AND pcode = @p0", p.Key, p.Value);
            }
            // The settings are read from the database, so Common.Config's configSSO is called to
            // reload them into the running site.
            site.Call("Common.Config", "configSSO");
        }

        // A request to stubs/WebHost (port 15113) as a browser makes it, with its cookies; a redirect is not followed.
        static Response Web(System.Net.CookieContainer cookies, string path, string body = null, string type = null, System.Net.WebHeaderCollection headers = null)
        {
            var request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create("http://127.0.0.1:15113/" + path);
            // Redirects are not followed, so callers can read a 302's Location.
            request.AllowAutoRedirect = false;
            // A shared container keeps the session cookie between calls, as one browser would.
            request.CookieContainer = cookies;
            if (body != null)
            {
                request.Method = "POST";
                request.ContentType = type;
                byte[] data = Encoding.UTF8.GetBytes(body);
                using (var stream = request.GetRequestStream()) stream.Write(data, 0, data.Length);
            }
            System.Net.HttpWebResponse response;
            try { response = (System.Net.HttpWebResponse)request.GetResponse(); }
            catch (System.Net.WebException e) when (e.Response != null) { response = (System.Net.HttpWebResponse)e.Response; }
            using (response)
            using (var reader = new System.IO.StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                // The caller's collection, when given, receives every response header, which the
                // export check needs.
                if (headers != null) headers.Add(response.Headers);
                return new Response { Status = (int)response.StatusCode, Location = response.Headers["Location"], Body = reader.ReadToEnd() };
            }
        }

        [Fact]
        public void SingleSignOnThroughThePassportCopiesTheAccountIntoUsers()
        {
            string name = "sso" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The passport server uses server id 7 and the same key that SingleSignOn writes, and
            // it signs in this test's account. Disposing it at the end stops it.
            using (var standIn = new PassPortServer.PassPortStandIn(15110, 7, "sso-key", "http://127.0.0.1/PassPortLogin/Login.aspx", name, "pw", "统一用户"))
            {
                // SSO is switched on for the whole test and switched off in the outer finally
                // block, so other tests run without it.
                SingleSignOn(true);
                try
                {
                    // an editor's page sends a visitor who is not signed in to the passport ...
                    Func<string, string> passportBack = location =>
                    {
                        // The editor page's redirect must name the passport login with server=7.
                        Assert.StartsWith("http://127.0.0.1:15110/login?server=7&", location);
                        // ... which signs the account in and sends the browser back with a ticket
                        var passport = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(location);
                        // The passport's answer is a redirect, and only its Location, the site
                        // address carrying the ticket, is wanted.
                        passport.AllowAutoRedirect = false;
                        using (var answer = passport.GetResponse()) return answer.Headers["Location"];
                    };
                    Func<string> signIn = () =>
                    {
                        // A new browser makes each sign-in start with no session.
                        site.NewBrowser();
                        return passportBack(site.Get("User/manageInfos.aspx", "", false).Location);
                    };
                    string back = signIn();
                    Assert.StartsWith("http://127.0.0.1/PassPortLogin/Login.aspx?ticket=", back);

                    // Only the query after '?' is passed on, because site.Get takes the path and
                    // the query separately.
                    Response r = site.Get("PassPortLogin/Login.aspx", back.Substring(back.IndexOf('?') + 1), false);
                    Assert.Equal(302, r.Status);
                    // The sign-in copies the passport account into users, with its full name.
                    Assert.Equal("统一用户", SiteDb.Scalar("SELECT fullName FROM users WHERE userName = @p0", name));
                    // The session now holds the passport account's name.
                    Assert.Equal(name, site.Session("userName"));
                    // the new user's workspace opens, behind the licence state a try sets
                    string state = site.GetApplication("SNstate");
                    // SNstate is switched as in the article test and restored straight after the
                    // one request.
                    site.SetApplication("SNstate", "Bingle");
                    try { r = site.Get("User/manageInfos.aspx", "", false); }
                    finally { site.SetApplication("SNstate", state); }
                    Assert.True(r.Status == 200, r.Status + " " + r.Location);
                    Assert.Contains("统一用户", r.Body);
                    // the signed-in passport accounts, as the office system and the customer page ask for them
                    Assert.Contains(name, Common("GetOnlineAccountIds"));
                    // The customer page lists the same signed-in accounts as the service.
                    Assert.Contains(name, site.Get("Customize/torsanex/GetOnlineAccountIds.aspx", "", false).Body);

                    // signing out goes through the passport, which forgets the ticket: it no longer signs anyone in
                    string ticket = back.Substring(back.IndexOf("ticket=") + 7).Split('&')[0];
                    // Quitting redirects to the passport logout with the current ticket, which the
                    // assertion checks.
                    r = site.Get("User/quit.aspx", "", false);
                    Assert.StartsWith("http://127.0.0.1:15110/logout?server=7&ticket=" + ticket + "&", r.Location);
                    var logout = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(r.Location);
                    logout.AllowAutoRedirect = false;
                    // Only the passport needs to see the logout; its reply is closed unread.
                    logout.GetResponse().Close();
                    site.NewBrowser();
                    // A new browser presenting the old ticket is refused with the passport's
                    // unknown-user message, which shows the passport forgot the ticket.
                    Assert.Contains("passport用户不存在", site.Get("PassPortLogin/Login.aspx", "ticket=" + ticket, false).Body);
                    // the same account signs in through the passport again
                    back = signIn();
                    // A second sign-in of the same account succeeds again, with the account
                    // already in users.
                    Assert.Equal(302, site.Get("PassPortLogin/Login.aspx", back.Substring(back.IndexOf('?') + 1), false).Status);
                    Assert.Equal(name, site.Session("userName"));
                    // a system account is refused while the site's sign-in is closed (regUserInfo's allowlogin)
                    standIn.AccountType = 0;
                    // This row is set back to 1 in the finally block below.
                    SiteDb.Scalar("UPDATE sitePara SET pvalue = '0' WHERE ptype = 'RegUser' AND pcode = 'allowlogin'");
                    try
                    {
                        back = signIn();
                        Assert.Contains("当前系统不允许用户登录", site.Get("PassPortLogin/Login.aspx", back.Substring(back.IndexOf('?') + 1), false).Body);
                        // The refused sign-in leaves no user in the session.
                        Assert.Null(site.Session("userName"));
                    }
                    finally
                    {
                        // The sign-in switch and account type are put back even if the assertions
                        // fail, so the WebHost steps below and later tests can sign in.
                        SiteDb.Scalar("UPDATE sitePara SET pvalue = '1' WHERE ptype = 'RegUser' AND pcode = 'allowlogin'");
                        standIn.AccountType = 1;
                    }

                    // the same through stubs/WebHost, started on a copy of the site as the README starts it: the passport
                    // sign-in, a page script's call (JSON POST to .asmx/Method) and the Q&A export of a column named in
                    // Chinese, whose file name goes out as its bytes in the page's HeaderEncoding (UTF-8 under Mono)
                    string ask = ContentTests.Column("askAnswer", "问答栏目" + name);
                    // The column's menu is assigned to the SSO user so the export page below lets
                    // that user in.
                    SiteDb.Scalar("UPDATE ModuleAssign SET usersId = (SELECT pkId FROM users WHERE userName = @p0) WHERE menuId = @p1", name, ContentTests.Id(ask, 1));
                    // The question is tied to the column through its menu id, Id(ask, 1), and its
                    // bigClass id, Id(ask, 0).
                    SiteDb.Scalar("INSERT INTO messageBoard (title, checked, author, isSecrecy, Content, updateTime, click, isTop, MenuId, gradeId, bigClassId, gate, reAudit) "
                        + "VALUES ('问题一', 0, '访客', 0, '怎么报名？', GETDATE(), 0, 0, @p0, 1, @p1, 0, 0)", ContentTests.Id(ask, 1), ContentTests.Id(ask, 0));
                    // A random folder under the temp path holds the copy, so the second host never
                    // writes into the shared site.
                    string copy = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());
                    // Copying finishes before the host starts, because the test waits for cp to
                    // exit.
                    System.Diagnostics.Process.Start("cp", "-r " + Site.Root + " " + copy).WaitForExit();
                    // The host program is found relative to the test binaries' folder.
                    string webHost = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../stubs/WebHost/bin/Debug/WebHost.exe");
                    // The host is given the copy's path and its port, and its standard output is
                    // redirected so the test can wait on it.
                    var host = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono", webHost + " " + copy + " 15113")
                        { UseShellExecute = false, RedirectStandardOutput = true });
                    try
                    {
                        // Reading one line blocks until the host reports it is serving.
                        host.StandardOutput.ReadLine();   // serving
                        var cookies = new System.Net.CookieContainer();
                        // The same passport round trip is made, but with this host's cookies.
                        back = passportBack(Web(cookies, "User/manageInfos.aspx").Location);
                        // Here the '?' is kept, because Web takes the path and the query as one
                        // string.
                        Assert.Equal(302, Web(cookies, "PassPortLogin/Login.aspx" + back.Substring(back.IndexOf('?'))).Status);
                        // The page-script call made as a JSON POST sees the signed-in user.
                        Assert.Contains(name, Web(cookies, "Service/LoginService.asmx/CheckUserIsLogin", "{}", "application/json; charset=utf-8").Body);

                        // The export form is posted back with the hidden fields of the page just
                        // fetched.
                        Dictionary<string, string> form = Web(cookies, "User/manageaskAnswer.aspx?" + ask).Hidden();
                        form["btnExport"] = "导 出";
                        var headers = new System.Net.WebHeaderCollection();
                        // Fields are URL-encoded as a browser would send them, and the headers
                        // come back in headers.
                        r = Web(cookies, "User/manageaskAnswer.aspx?" + ask, string.Join("&", form.Select(f => System.Net.WebUtility.UrlEncode(f.Key)
                            + "=" + System.Net.WebUtility.UrlEncode(f.Value))), "application/x-www-form-urlencoded", headers);
                        // the client reads a header's bytes as Latin-1
                        Assert.Equal("attachment;filename=问答栏目" + name + ".xls",
                            Encoding.UTF8.GetString(Encoding.GetEncoding(28591).GetBytes(headers["Content-disposition"])));
                        // The export's rows are tab-separated, and the question's title appears as
                        // one field.
                        Assert.Contains("\t问题一\t", r.Body);
                        // the page's own status: the licence library's absence sent it on to zmkm.aspx without ending it
                        Assert.Equal("/User/zmkm.aspx", r.Location);
                    }
                    finally
                    {
                        // The host is killed and waited for before its folder is deleted, so no
                        // files are still in use when the copy is removed.
                        host.Kill();
                        host.WaitForExit();
                        // The copy is removed recursively.
                        System.IO.Directory.Delete(copy, true);
                    }
                }
                finally
                {
                    // SingleSignOn(false) turns SSO off again and reloads the settings, even when
                    // an assertion above failed.
                    SingleSignOn(false);
                }
            }
        }

        // A page's script fetches an XML file of another address through the site (served here from this machine).
        [Fact]
        public void GetXmlFileWithUrlRelaysAnXmlFile()
        {
            using (var xml = new System.Net.HttpListener())
            {
                // The listener stands for the other address, with a port distinct from the other
                // tests' listeners.
                xml.Prefixes.Add("http://127.0.0.1:15112/");
                xml.Start();
                // Only one request is answered, which is enough for the one relay below.
                xml.BeginGetContext(a =>
                {
                    var c = xml.EndGetContext(a);
                    byte[] b = Encoding.UTF8.GetBytes("<weather><city>本地</city></weather>");
                    c.Response.OutputStream.Write(b, 0, b.Length);
                    c.Response.Close();
                }, null);
                // The site returns the fetched XML unchanged as its body.
                Assert.Equal("<weather><city>本地</city></weather>", site.Get("Service/GetXmlFileWithUrl.aspx", "url=http://127.0.0.1:15112/w.xml", false).Body);
            }
            // A non-HTTP address is answered with an empty body.
            Assert.Equal("", site.Get("Service/GetXmlFileWithUrl.aspx", "url=ftp://127.0.0.1/w.xml", false).Body);
        }

        [Fact]
        public void SiteDataRefusesACallWithoutTheLicencesKey()
        {
            // The ak value is not the licence's key.
            Response r = site.Get("API/siteDataEX.ashx", "ak=0123456789abcdef&code=x", false);
            Assert.Contains("\"ret\":", r.Body);
            // The answer carries a ret field, and its value is not 0.
            Assert.DoesNotContain("\"ret\":0", r.Body);
        }
    }
}
