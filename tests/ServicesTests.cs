using System;
using System.Collections.Generic;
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
        readonly SiteHost site;

        public ServicesTests(Site s) { site = s.Host; }

        // A CommonService method called as an outside program does (HTTP POST from this machine); its XML answer's text.
        string Common(string method, params string[] fields)
        {
            var form = new Dictionary<string, string>();
            for (int i = 0; i < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
            Response r = site.Post("Service/CommonService.asmx/" + method, "", form);
            Assert.True(r.Status == 200, r.Body);
            return Regex.Match(r.Body, ">([^<]*)</[a-z]+>\\s*$").Groups[1].Value;
        }

        // The ticket an outside program sends: the service's ticket value and its own code with the ticket's time,
        // encrypted with the key both sides hold.
        string Ticket(string regServiceCode)
        {
            var des = new SystemFramework.des();
            string value = des.Decrypto(Common("GetTicket", "regServiceCode", regServiceCode));
            return des.Encrypto(value + "," + regServiceCode + "@" + value.Split('@')[1]);
        }

        [Fact]
        public void ARegisteredProgramPostsAnArticleIntoItsColumn()
        {
            string code = "office" + Guid.NewGuid().ToString("N").Substring(0, 8);
            int bigClass = SiteDb.Insert("bigClass", "name, templateId, adminId, isSystemItem", "来稿" + code, 1, 1, 0);
            SiteDb.Insert("menu", "parentId, name, bigClassId, modeId, gradeId, gate", 0, "来稿", bigClass, 4, 1, 0);
            SiteDb.Insert("users", "userName, fullName, password, departmentId", code, "来稿人", "x", 1);
            Assert.Contains("ServiceCode=article", Common("GetServiceList"));

            string ticket = Ticket(code);
            Assert.Equal("-1", Common("RegisterService", "serviceCode", "article", "ticket", ticket));
            Assert.Equal("-6", Common("RegisterService", "serviceCode", "article", "ticket", ticket));
            // not yet allowed by the administrator: no columns
            Assert.Equal("", Common("GetServiceClassList", "serviceCode", "article", "ticket", ticket));
            // the administrator allows the registration and gives it the column (selectServiceClass)
            int reg = Convert.ToInt32(SiteDb.Scalar("SELECT pkId FROM RegServiceList WHERE regServiceCode = @p0", code));
            SiteDb.Scalar("UPDATE RegServiceList SET isAllowService = 1 WHERE pkId = @p0", reg);
            SiteDb.Insert("ServiceClass", "bigClassId, RegServiceListId", bigClass, reg);
            Assert.Equal("来稿" + code + "," + bigClass, Common("GetServiceClassList", "serviceCode", "article", "ticket", ticket));

            string body = Convert.ToBase64String(Encoding.UTF8.GetBytes("<p>来自办公系统</p>"));
            string id = Common("PostArticle", "serviceCode", "article", "ticket", ticket, "title", "办公系统来稿", "body", body,
                "annex", "", "username", code, "id", "0", "datetime", "2026-12-01 10:00:00", "classId", bigClass.ToString());
            Assert.True(int.Parse(id) > 0, id);
            Assert.Equal("办公系统来稿", SiteDb.Scalar("SELECT intactTitle FROM news WHERE pkId = @p0 AND bigClassId = @p1", int.Parse(id), bigClass));
            Assert.Equal("<p>来自办公系统</p>", SiteDb.Scalar("SELECT content FROM newsContent WHERE newsid = @p0", int.Parse(id)));

            // a column the registration was not given, an unknown user, and a ticket the service did not give
            Assert.Equal("-2", Common("PostArticle", "serviceCode", "article", "ticket", ticket, "title", "t", "body", body,
                "annex", "", "username", code, "id", "0", "datetime", "", "classId", (bigClass + 1000).ToString()));
            Assert.Equal("-3", Common("PostArticle", "serviceCode", "article", "ticket", ticket, "title", "t", "body", body,
                "annex", "", "username", "nobody" + code, "id", "0", "datetime", "", "classId", bigClass.ToString()));
            string forged = new SystemFramework.des().Encrypto("CALDERO@1/1/2020 0:00:00," + code + "@1/1/2020 0:00:00");
            Assert.Equal("-4", Common("PostArticle", "serviceCode", "article", "ticket", forged, "title", "t", "body", body,
                "annex", "", "username", code, "id", "0", "datetime", "", "classId", bigClass.ToString()));
        }

        // LoginService, as the front's sign-in boxes call it (JSON): 0-5 as its comment lists them.
        int CheckUserLogin(string name, string password, string code)
        {
            Response r = site.Post("Service/LoginService.asmx/CheckUserLogin", "", "{\"userName\":\"" + name + "\",\"userPwd\":\""
                + password + "\",\"verifyCode\":\"" + code + "\"}", "application/json; charset=utf-8");
            Assert.True(r.Status == 200, r.Body);
            return int.Parse(Regex.Match(r.Body, "\"d\":(\\d+)").Groups[1].Value);
        }

        [Fact]
        public void LoginServiceSignsAUserInAndOut()
        {
            string name = "member" + Guid.NewGuid().ToString("N").Substring(0, 8);
            SiteDb.Insert("users", "userName, fullName, password, departmentId, examine",
                name, "会员", System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile("secret", "MD5"), 1, 1);
            if (SiteDb.Scalar("SELECT pkId FROM sitePara WHERE ptype = 'RegUser' AND pcode = 'allowLogin'") == null)
                SiteDb.Insert("sitePara", "ptype, pcode, pvalue", "RegUser", "allowLogin", "1");
            SiteDb.Scalar("UPDATE sitePara SET pvalue = '1' WHERE ptype = 'RegUser' AND pcode = 'allowLogin'");

            site.NewBrowser();
            Assert.Equal(4, CheckUserLogin(name, "secret", "1234"));   // no code drawn yet
            site.Get("User/verifyImg.aspx", "", false);
            string code = site.Session("u_verifycode");
            Assert.Equal(5, CheckUserLogin(name, "secret", code + "x"));
            Assert.Equal(3, CheckUserLogin(name, "wrong", code));
            Assert.Equal(1, CheckUserLogin(name, "SECRET", code));
            Assert.Contains(name, site.Post("Service/LoginService.asmx/CheckUserIsLogin", "", "{}", "application/json; charset=utf-8").Body);
            site.Post("Service/LoginService.asmx/LogOut", "", "{}", "application/json; charset=utf-8");
            Assert.Contains("\"0\"", site.Post("Service/LoginService.asmx/CheckUserIsLogin", "", "{}", "application/json; charset=utf-8").Body);
        }

        [Fact]
        public void SiteDataRefusesACallWithoutTheLicencesKey()
        {
            Response r = site.Get("API/siteDataEX.ashx", "ak=0123456789abcdef&code=x", false);
            Assert.Contains("\"ret\":", r.Body);
            Assert.DoesNotContain("\"ret\":0", r.Body);
        }
    }
}
