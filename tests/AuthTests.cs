using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Text;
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
            return SignIn(host, name, password, null);
        }

        static Response SignIn(SiteHost host, string name, string password, string code)
        {
            Dictionary<string, string> fields = host.Get("User/zmkm.aspx", "", false).Hidden();
            host.Get("User/verifyImg.aspx", "", false);
            fields["zm"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(name));
            fields["km"] = Md5(password);
            fields["verifycode"] = code ?? host.Session("u_verifycode");
            fields["btnlogin"] = "登录";
            return host.Post("User/zmkm.aspx", "", fields);
        }

        static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "");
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
            Response r = SignIn(site, FirstAdmin, FirstAdminPassword, "");
            Assert.Equal(200, r.Status);
            Assert.Contains("验证码错误", r.Body);
        }
    }
}
