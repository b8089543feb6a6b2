using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace Tests
{
    // Sign-in and the back office's people and settings, through the site's own pages (the "Site" collection).
    [Collection("Site")]
    public class AuthTests
    {
        // the first administrator a new install holds (011_Web/db/site_start.sql)
        public const string FirstAdmin = "admin", FirstAdminPassword = "admin";

        readonly SiteHost site;

        public AuthTests(Site s) { site = s.Host; }

        /// <summary>
        /// Signs in through User/zmkm.aspx as a browser does: the page, its verification code (drawn by verifyImg.aspx and
        /// read from the session, as a test may), then the post with the name base64-encoded in zm and the password as
        /// the database keeps it (MD5, upper-case hex) in km, as the page's script fills them. Returns the post's answer
        /// (302 to the landing page when signed in). The browser (cookies) of the host is kept: call NewBrowser first
        /// for a fresh one.
        /// </summary>
        public static Response SignIn(SiteHost host, string name, string password)
        {
            return SignIn(host, name, password, null, "");
        }

        static Response SignIn(SiteHost host, string name, string password, string code, string query)
        {
            Dictionary<string, string> fields = host.Get("User/zmkm.aspx", query, false).Hidden();
            host.Get("User/verifyImg.aspx", "", false);
            fields["zm"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(name));
            fields["km"] = Md5(password);
            fields["verifycode"] = code ?? host.Session("u_verifycode");
            fields["btnlogin"] = "登录";
            return host.Post("User/zmkm.aspx", query, fields);
        }

        internal static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "");
        }

        static readonly Random random = new Random();

        static string Unique(string prefix)
        {
            lock (random) return prefix + random.Next(1000000, 9999999);
        }

        /// <summary>Runs an admin page's steps with the licence state "Bingle" (as a test may), signed in as the first
        /// administrator in a new browser.</summary>
        T AsAdministrator<T>(Func<T> steps)
        {
            site.NewBrowser();
            Assert.Equal(302, SignIn(site, FirstAdmin, FirstAdminPassword).Status);
            string state = site.GetApplication("SNstate");
            site.SetApplication("SNstate", "Bingle");
            try
            {
                return steps();
            }
            finally
            {
                site.SetApplication("SNstate", state);
            }
        }

        /// <summary>GETs a page and posts it back with its hidden fields and the given control values.</summary>
        Response PostBack(string page, string query, Dictionary<string, string> values)
        {
            Response get = site.Get(page, query, false);
            Assert.Equal(200, get.Status);
            Dictionary<string, string> fields = get.Hidden();
            foreach (var v in values) fields[v.Key] = v.Value;
            return site.Post(page, query, fields);
        }

        [Fact]
        public void FirstAdministratorSignsInAndReachesManageSystem()
        {
            site.NewBrowser();
            Response r = SignIn(site, FirstAdmin, FirstAdminPassword);
            Assert.Equal(302, r.Status);
            Assert.EndsWith("/alsaren/manageSystem.aspx", r.Location, StringComparison.OrdinalIgnoreCase);
            // the code sends to "alsaren/", the folder is Alsaren/ (IIS and stubs/WebHost find it without regard to case)
            Response home = site.Get("Alsaren/manageSystem.aspx", "", false);
            Assert.Equal(200, home.Status);
            Assert.Contains("manageUsers.aspx", home.Body);
            Assert.Contains("quit.aspx", home.Body);

            // signed out, the back office asks for a sign-in again
            site.Get("User/quit.aspx", "", false);
            Response after = site.Get("User/manageMain.aspx", "", false);
            Assert.Equal(302, after.Status);
            Assert.EndsWith("ErrorSys.aspx?type=CMCuvSession", after.Location);
        }

        // ?url= sends the signed-in user on, but only to a page of this site
        [Fact]
        public void SignInGoesOnToALocalPageOnly()
        {
            site.NewBrowser();
            Response local = SignIn(site, FirstAdmin, FirstAdminPassword, null, "url=" + Uri.EscapeDataString("../index.aspx?pkId=1"));
            Assert.Equal(302, local.Status);
            Assert.EndsWith("/index.aspx?pkId=1", local.Location);
            site.NewBrowser();
            Response other = SignIn(site, FirstAdmin, FirstAdminPassword, null, "url=" + Uri.EscapeDataString("//example.com/x"));
            Assert.Equal(302, other.Status);
            Assert.EndsWith("/alsaren/manageSystem.aspx", other.Location, StringComparison.OrdinalIgnoreCase);
        }

        [Fact]
        public void SignInRefusedForAWrongPassword()
        {
            site.NewBrowser();
            Response r = SignIn(site, FirstAdmin, FirstAdminPassword + "x");
            Assert.Equal(200, r.Status);
            Assert.Contains("帐号或密码错误", r.Body);
        }

        [Fact]
        public void SignInRefusedForAnEmptyVerificationCode()
        {
            site.NewBrowser();
            Response r = SignIn(site, FirstAdmin, FirstAdminPassword, "", "");
            Assert.Equal(200, r.Status);
            Assert.Contains("验证码错误", r.Body);
        }
    
        // addIP saves a range of the intranet (the lockIp rows Utility.internalNetwork reads) and logs the addition.
        [Fact]
        public void AdministratorAddsAnIpRangeAndTheLogShowsIt()
        {
            string name = Unique("range");
            Response r = AsAdministrator(() => PostBack("Alsaren/addIP.aspx", "", new Dictionary<string, string>
            {
                { "sip1", name }, { "sip2", "lab" }, { "ip1", "10.77.1.1" }, { "ip2", "10.77.1.200" }, { "ok", "确定" }
            }));
            Assert.Equal(200, r.Status);
            Assert.Contains("divClose();", r.Body);
            Assert.Equal("10.77.1.200", SiteDb.Scalar("SELECT ipString2 FROM lockIp WHERE sip1 = @p0", name));

            // the action's operation-log row, under the administrator's name, listed by ManageOperationLog
            Assert.Equal("admin", SiteDb.Scalar("SELECT operationUserName FROM OperationLog WHERE remark LIKE @p0", "%" + name + "%"));
            Response log = AsAdministrator(() => site.Get("Alsaren/ManageOperationLog.aspx", "type=0", false));
            Assert.Equal(200, log.Status);
            Assert.Contains("新增内网IP地址管理：" + name, log.Body);
        }

        // manageSMTP updates the SMTP group of sitePara in place; PageBase.sendMail reads it back from there (Common.Config
        // holds no SMTP setting).
        [Fact]
        public void SmtpSettingIsSavedAndReadBack()
        {
            string host = Unique("smtp") + ".example";
            object oldHost = SiteDb.Scalar("SELECT pvalue FROM sitePara WHERE ptype = 'SMTP' AND pcode = 'smtphost'");
            object oldFrom = SiteDb.Scalar("SELECT pvalue FROM sitePara WHERE ptype = 'SMTP' AND pcode = 'smtpfrom'");
            try
            {
                Response r = AsAdministrator(() => PostBack("Alsaren/manageSMTP.aspx", "", new Dictionary<string, string>
                {
                    { "smtpHost", host }, { "mailFrom", "站点" }, { "btnSave", "保存" }
                }));
                Assert.Equal(200, r.Status);
                Assert.Contains("alert('", r.Body);   // 保存成功 (the page's alert, its text \u-escaped)
                Assert.Equal(host, SiteDb.Scalar("SELECT pvalue FROM sitePara WHERE ptype = 'SMTP' AND pcode = 'smtphost'"));
                Assert.Equal("站点", SiteDb.Scalar("SELECT pvalue FROM sitePara WHERE ptype = 'SMTP' AND pcode = 'smtpfrom'"));
                Assert.Contains(host, AsAdministrator(() => site.Get("Alsaren/manageSMTP.aspx", "", false)).Body);
            }
            finally
            {
                SiteDb.Scalar("UPDATE sitePara SET pvalue = @p0 WHERE ptype = 'SMTP' AND pcode = 'smtphost'", oldHost);
                SiteDb.Scalar("UPDATE sitePara SET pvalue = @p0 WHERE ptype = 'SMTP' AND pcode = 'smtpfrom'", oldFrom);
            }
        }

        // ManageSSOProperty (two folders deep, as its ../../PassPortLogin paths need) saves the SSO group of sitePara.
        [Fact]
        public void SingleSignOnSettingsAreSaved()
        {
            string url = "http://" + Unique("web") + ".example/";
            object old = SiteDb.Scalar("SELECT pvalue FROM sitePara WHERE ptype = 'SSO' AND pcode = 'weburl'");
            try
            {
                Response r = AsAdministrator(() => PostBack("Alsaren/SSO/ManageSSOProperty.aspx", "", new Dictionary<string, string>
                {
                    { "txtWebUrl", url }, { "btnSave", "保存" }
                }));
                Assert.Equal(200, r.Status);
                Assert.Equal(url, SiteDb.Scalar("SELECT pvalue FROM sitePara WHERE ptype = 'SSO' AND pcode = 'weburl'"));
                Assert.Equal("0", SiteDb.Scalar("SELECT pvalue FROM sitePara WHERE ptype = 'SSO' AND pcode = 'control'"));
            }
            finally
            {
                SiteDb.Scalar("UPDATE sitePara SET pvalue = @p0 WHERE ptype = 'SSO' AND pcode = 'weburl'", old);
            }
        }

        // regUserInfo's registration settings (sitePara RegUser) decide the sign-in page: with ordinary users' sign-in
        // closed it shows the reason and refuses them, while an administrator still signs in.
        [Fact]
        public void ClosedSignInRefusesOrdinaryUsers()
        {
            string name = Unique("user"), reason = Unique("维护");
            SiteDb.Insert("users", "userName, fullName, password, manageAll, usersGroupId, isDel, examine, gradeId, departmentId, networkTest, "
                + "Auditing, topRight, recommandRight, readInfoType, isCalderoUser", name, name, Md5("pw"), 0, 1, 0, 1, 1, 1, 0, 0, 0, 0, 0, 0);
            site.NewBrowser();
            Assert.Equal(302, SignIn(site, name, "pw").Status);
            Response r = AsAdministrator(() => PostBack("Alsaren/regUserInfo.aspx", "", new Dictionary<string, string>
            {
                { "allowReg", "on" }, { "forbidLoginExplain", reason }, { "btnSave", "保存" }
            }));
            try
            {
                Assert.Equal(200, r.Status);
                Assert.Equal("0", SiteDb.Scalar("SELECT pvalue FROM sitePara WHERE ptype = 'RegUser' AND pcode = 'allowlogin'"));
                site.NewBrowser();
                Assert.Contains(reason, site.Get("User/zmkm.aspx", "", false).Body);
                Response refused = SignIn(site, name, "pw");
                Assert.Equal(200, refused.Status);
                Assert.Contains("网站已关闭普通用户登录", refused.Body);
                Assert.Equal(302, SignIn(site, FirstAdmin, FirstAdminPassword).Status);
            }
            finally
            {
                AsAdministrator(() => PostBack("Alsaren/regUserInfo.aspx", "", new Dictionary<string, string>
                {
                    { "allowReg", "on" }, { "allowLogin", "on" }, { "forbidLoginExplain", "" }, { "btnSave", "保存" }
                }));
            }
        }

        // department.aspx adds a department (updateRow) and deletes it again from its row (DeleteDepartment), which it may
        // while no user is in it.
        [Fact]
        public void AdministratorAddsAndDeletesADepartment()
        {
            string name = Unique("dept");
            AsAdministrator(() =>
            {
                Response added = PostBack("Alsaren/department.aspx", "", new Dictionary<string, string> { { "name", name }, { "ok", "添加" } });
                Assert.Equal(200, added.Status);
                Assert.Equal(1, Convert.ToInt32(SiteDb.Scalar("SELECT COUNT(*) FROM department WHERE name = @p0", name)));

                // the row's delete link posts back as __doPostBack('GridView1$ctlNN$lbdelete', '')
                string target = Regex.Match(added.Body, "<td>" + name + "</td>.*?__doPostBack\\(&#39;([^&]*lbdelete)&#39;", RegexOptions.Singleline).Groups[1].Value;
                Assert.NotEqual("", target);
                Dictionary<string, string> fields = added.Hidden();
                fields["__EVENTTARGET"] = target;
                fields["__EVENTARGUMENT"] = "";
                Assert.Equal(200, site.Post("Alsaren/department.aspx", "", fields).Status);
                return 0;
            });
            Assert.Equal(0, Convert.ToInt32(SiteDb.Scalar("SELECT COUNT(*) FROM department WHERE name = @p0", name)));
        }

        // A user group made on manageUsersGroup; an administrator given a top menu on managerAccredit.
        [Fact]
        public void AdministratorAddsAGroupAndGivesAnAdministratorATopMenu()
        {
            string group = Unique("group");
            AsAdministrator(() => PostBack("Alsaren/manageUsersGroup.aspx", "", new Dictionary<string, string>
            {
                { "groupName", group }, { "explain", "x" }, { "add", "添 加" }
            }));
            Assert.Equal(1, Convert.ToInt32(SiteDb.Scalar("SELECT COUNT(*) FROM usersgroup WHERE groupName = @p0", group)));

            string name = Unique("adm");
            int admin = SiteDb.Insert("users", "userName, fullName, password, manageAll, usersGroupId, isDel, examine", name, name, Md5("x"), 1, 1, 0, 1);
            string menuName = Unique("menu");
            int menu = SiteDb.Insert("menu", "parentId, name, modeId, gradeId, bigClassId, ordering", 0, menuName, 2, 1, 0, 0);
            Response r = AsAdministrator(() =>
            {
                Response get = site.Get("Alsaren/managerAccredit.aspx", "adminId=" + admin + "&name=" + name, false);
                Assert.Equal(200, get.Status);
                Dictionary<string, string> fields = get.Hidden();
                // the menu's check box: ckbAssign$<its place in the list>, found by its label
                string place = System.Text.RegularExpressions.Regex.Match(get.Body, "<label for=\"ckbAssign_(\\d+)\">" + menuName + "</label>").Groups[1].Value;
                Assert.NotEqual("", place);
                fields["ckbAssign$" + place] = "on";
                fields["ok"] = "授权";
                return site.Post("Alsaren/managerAccredit.aspx", "adminId=" + admin + "&name=" + name, fields);
            });
            Assert.Contains("授权成功", r.Body);
            Assert.Equal(menu, Convert.ToInt32(SiteDb.Scalar("SELECT menuId FROM AdminAssign WHERE adminId = @p0", admin)));
        }

        // An editor keeps his own details on User/UserInfo?mode=edit (ModifyData.users, UpDateUsers), a new password too.
        [Fact]
        public void EditorChangesHisOwnDetailsAndPassword()
        {
            string name = Unique("editor");
            SiteDb.Insert("users", "userName, fullName, password, manageAll, usersGroupId, isDel, examine, gradeId, departmentId, networkTest, "
                + "Auditing, topRight, recommandRight, readInfoType, isCalderoUser, sex, born", name, "old", Md5("pw"), 0, 1, 0, 1, 1, 1, 0, 0, 0, 0, 0, 0, "男", "2000-1-1");
            site.NewBrowser();
            Response signedIn = SignIn(site, name, "pw");
            Assert.Equal(302, signedIn.Status);
            Assert.EndsWith("/User/manageInfos.aspx", signedIn.Location);

            Dictionary<string, string> fields = site.Get("User/UserInfo.aspx", "mode=edit", false).Hidden();
            fields["fullName"] = "新名字";
            fields["sex"] = "女";
            fields["born"] = "2000-1-1";
            fields["allow"] = "on";
            fields["km"] = Convert.ToBase64String(Encoding.UTF8.GetBytes("new-pw9"));
            fields["ok"] = "确 定";
            Response r = site.Post("User/UserInfo.aspx", "mode=edit", fields);
            Assert.Equal(200, r.Status);
            Assert.Contains("修改成功", r.Body);
            Assert.Equal("新名字", SiteDb.Scalar("SELECT fullName FROM users WHERE userName = @p0", name));

            site.NewBrowser();
            Assert.Equal(200, SignIn(site, name, "pw").Status);
            Assert.Equal(302, SignIn(site, name, "new-pw9").Status);
        }

        // An editor's right on a column (a ModuleAssign row, as accredit saves it) puts the column in his menu on
        // User/manageInfos.aspx (GetMenuAssign), under its top menu, linked to the column's management page.
        [Fact]
        public void EditorsMenuShowsTheColumnHeHasARightOn()
        {
            string name = Unique("editor");
            int editor = SiteDb.Insert("users", "userName, fullName, password, manageAll, usersGroupId, isDel, examine, gradeId, departmentId, networkTest, "
                + "Auditing, topRight, recommandRight, readInfoType, isCalderoUser, photo", name, name, Md5("pw"), 0, 1, 0, 1, 1, 1, 0, 0, 0, 0, 0, 0, "");
            string top = Unique("top"), column = Unique("column"), other = Unique("other");
            int topMenu = SiteDb.Insert("menu", "parentId, name, modeId, gradeId, bigClassId, ordering", 0, top, 2, 1, 0, 0);
            int bigClass = SiteDb.Insert("bigClass", "name, templateId, adminId, isSystemItem", column, 1, 1, 0);
            int columnMenu = SiteDb.Insert("menu", "parentId, name, modeId, gradeId, bigClassId, ordering", topMenu, column, 4, 1, bigClass, 0);
            SiteDb.Insert("menu", "parentId, name, modeId, gradeId, bigClassId, ordering", topMenu, other, 4, 1, bigClass, 1);
            SiteDb.Insert("ModuleAssign", "usersId, moduleId, privilegeSet, menuId", editor, columnMenu, "canAdd=1|canEdit=1", columnMenu);

            site.NewBrowser();
            Assert.Equal(302, SignIn(site, name, "pw").Status);
            string state = site.GetApplication("SNstate");
            site.SetApplication("SNstate", "Bingle");
            Response r;
            try
            {
                r = site.Get("User/manageInfos.aspx", "", false);
            }
            finally
            {
                site.SetApplication("SNstate", state);
            }
            Assert.Equal(200, r.Status);
            Assert.Contains(top, r.Body);
            Assert.Contains("manageNews.aspx?type=" + bigClass + "&menuId=" + columnMenu, r.Body);
            Assert.DoesNotContain(other, r.Body);
        }

        // Adding a user (User/UserInfo?mode=add) and giving a user a column's right (Alsaren/accredit) ask the licence
        // library (IsEditUser, SupportASP), which is absent: the pages stop there even past the licence state.
        [Fact]
        public void AddingAUserAndGivingAColumnRightAskTheLicenceLibrary()
        {
            Response add = AsAdministrator(() => site.Get("User/UserInfo.aspx", "mode=add", false));
            Assert.Equal(500, add.Status);
            Assert.Contains("jserial3", add.Body);
            Response accredit = AsAdministrator(() => site.Get("Alsaren/accredit.aspx", "userId=1&userName=admin", false));
            Assert.Equal(500, accredit.Status);
            Assert.Contains("jserial3", accredit.Body);
        }
    }
}
