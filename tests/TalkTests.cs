using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using MessageServer;
using SmtpServer;
using Xunit;

namespace Tests
{
    // Visitors and editors talk: message boards (posting, audit, reply by mail, forwarding), comments and the
    // sensitive-word filter, votes, the sensitive-word platform's service, SMS codes; through the site's own pages.
    [Collection("Site")]
    public class TalkTests
    {
        const string Password = "pw123";
        static readonly Random random = new Random();
        readonly SiteHost site;

        public TalkTests(Site s) { site = s.Host; }

        static string Unique(string prefix)
        {
            lock (random) return prefix + random.Next(1000000, 9999999);
        }

        static int Int(object value) { return Convert.ToInt32(value); }

        static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "");
        }

        // A column with one menu, and an editor who may add, edit, delete and audit in it.
        class Column { public int BigClass, Menu, Editor; public string EditorName; }

        static Column MakeColumn()
        {
            Column c = new Column();
            int admin = Int(SiteDb.Scalar("SELECT pkId FROM users WHERE userName='admin'"));
            int department = Int(SiteDb.Scalar("SELECT MIN(pkId) FROM department"));
            c.BigClass = SiteDb.Insert("bigClass", "name, remark, templateId, adminId, updateTime, isSystemItem", Unique("board"), "", 1, admin, DateTime.Now, 0);
            c.Menu = SiteDb.Insert("menu", "parentId, name, remark, ordering, address, bigClassId, modeId, gradeId, gate, newsTemplateId, isStatic",
                0, Unique("menu"), "", 1, "", c.BigClass, 4, 1, 0, 0, 0);
            c.EditorName = Unique("talker");
            c.Editor = SiteDb.Insert("users", "userName, fullName, password, examine, gradeId, departmentId, manageAll, usersGroupId, readInfoType, topRight, recommandRight, isDel",
                c.EditorName, "编辑" + c.EditorName, Md5(Password), 1, 1, department, 0, 1, 0, 0, 0, 0);
            SiteDb.Insert("ModuleAssign", "usersId, moduleId, privilegeSet, menuId", c.Editor, 1, "canAdd=1|canEdit=1|canDelete=1|canAuditNews=1", c.Menu);
            return c;
        }

        void SignIn(string name)
        {
            site.NewBrowser();
            Assert.Equal(302, AuthTests.SignIn(site, name, Password).Status);
        }

        // The front pages go on only with a valid licence state; a test sets it in its own call.
        T Licensed<T>(Func<T> body)
        {
            site.Get("Error.aspx", "", false);   // the application has started (Application_Start sets SNstate)
            string state = site.GetApplication("SNstate");
            site.SetApplication("SNstate", "Bingle");
            try { return body(); }
            finally { site.SetApplication("SNstate", state); }
        }

        // A page's own fields posted back, with the given values over them.
        Response PostBack(string page, string query, Response shown, Dictionary<string, string> values)
        {
            Dictionary<string, string> f = shown.Hidden();
            foreach (var v in values) f[v.Key] = v.Value;
            return site.Post(page, query, f);
        }

        static string CheckBoxOf(string body, string id)
        {
            Match m = Regex.Match(body, "name=\"([^\"]*\\$" + Regex.Escape(id) + ")\"");
            Assert.True(m.Success, "no " + id);
            return m.Groups[1].Value;
        }

        // the subject of a mail as PageBase.sendMail writes it (code page 936, in encoded words)
        static string Subject(string data)
        {
            Match m = Regex.Match(data, @"^Subject: (.*(?:\r\n[ \t].*)*)", RegexOptions.Multiline);
            Assert.True(m.Success, "no subject in " + data);
            return string.Concat(Regex.Matches(m.Groups[1].Value, @"=\?([^?]+)\?([BbQq])\?([^?]*)\?=").Cast<Match>().Select(w =>
            {
                Encoding encoding = Encoding.GetEncoding(w.Groups[1].Value);
                if (w.Groups[2].Value.ToUpper() == "B") return encoding.GetString(Convert.FromBase64String(w.Groups[3].Value));
                string q = w.Groups[3].Value.Replace('_', ' ');
                var bytes = new List<byte>();
                for (int i = 0; i < q.Length; i++)
                {
                    if (q[i] == '=') { bytes.Add(Convert.ToByte(q.Substring(i + 1, 2), 16)); i += 2; }
                    else bytes.Add((byte)q[i]);
                }
                return encoding.GetString(bytes.ToArray());
            }));
        }

        [Fact]
        public void PostedMessageIsAuditedAndAnsweredAndTheAnswerIsMailed()
        {
            Column c = MakeColumn();
            string title = Unique("留言"), mail = Unique("visitor") + "@example.com";
            string query = "bigClassId=" + c.BigClass + "&menuId=" + c.Menu;

            // a visitor posts a message: it waits for the audit
            site.NewBrowser();
            Response posted = Licensed(() => PostBack("releaseMessage.aspx", query, site.Get("releaseMessage.aspx", query, false), new Dictionary<string, string>
            {
                { "title", title }, { "author", "王先生" }, { "sex", "男" }, { "tel", "" }, { "email", mail }, { "homePage", "" },
                { "content", "学校门口的路灯坏了" }, { "username", "" }, { "password", "" }, { "btnRelease", "提交" }
            }));
            Assert.Contains("留言已提交", posted.Body);
            int pkId = Int(SiteDb.Scalar("SELECT pkId FROM messageBoard WHERE title = @p0", title));
            Assert.Equal(0, Int(SiteDb.Scalar("SELECT checked FROM messageBoard WHERE pkId = @p0", pkId)));

            // the column's editor passes it among the messages waiting for him
            SignIn(c.EditorName);
            Response list = site.Get("User/AuditingMessageBoard.aspx", "", false);
            Assert.Contains(title, list.Body);
            PostBack("User/AuditingMessageBoard.aspx", "", list, new Dictionary<string, string>
            {
                { CheckBoxOf(list.Body, "cbthis"), "on" }, { "hfidstr", pkId + "," }, { "hftitlestr", "," + title }, { "btnPass", "审核通过" }
            });
            Assert.Equal(1, Int(SiteDb.Scalar("SELECT checked FROM messageBoard WHERE pkId = @p0", pkId)));

            // and answers it, with a mail to the visitor through the SMTP server of the SMTP settings
            SiteDb.Scalar("UPDATE sitePara SET pvalue = '127.0.0.1' WHERE ptype = 'SMTP' AND pcode = 'smtphost'");
            SiteDb.Scalar("UPDATE sitePara SET pvalue = 'site@example.com' WHERE ptype = 'SMTP' AND pcode = 'smtpadress'");
            using (SmtpStandIn smtp = new SmtpStandIn(25))
            {
                smtp.Start();
                Response detail = site.Get("User/MessageBoardDetail.aspx", "pkId=" + pkId, false);
                Assert.Contains(title, detail.Body);
                Response form = PostBack("User/MessageBoardDetail.aspx", "pkId=" + pkId, detail, new Dictionary<string, string> { { "ReplyButton", "回复" } });
                PostBack("User/MessageBoardDetail.aspx", "pkId=" + pkId, form, new Dictionary<string, string>
                {
                    { "ReContentTextBox", "已报修，三日内修好" }, { "txtRedept", "后勤处" }, { "IsEmail", "on" }, { "AddButton", "提交" }
                });
                Assert.Equal("已报修，三日内修好", SiteDb.Scalar("SELECT reContent FROM messageBoard WHERE pkId = @p0", pkId));
                Assert.Equal(c.Editor, Int(SiteDb.Scalar("SELECT userId FROM messageBoard WHERE pkId = @p0", pkId)));
                MailReceived sent = smtp.Messages.Single(m => m.To.Contains(mail));
                Assert.Equal("site@example.com", sent.From);
                Assert.Contains("管理员已经回复您的留言", Subject(sent.Data));
            }
        }
    }
}
