using System.Collections.Generic;
using Xunit;

namespace Tests
{
    // 011_Web's web services, JSON API and single sign-on, driven over HTTP through the in-process site.
    [Collection("Site")]
    public class ServicesTests
    {
        readonly SiteHost site;

        public ServicesTests(Site s) { site = s.Host; }

        [Fact]
        public void Probe()
        {
            site.NewBrowser();
            Response r = site.Post("Service/LoginService.asmx/CheckUserLogin", "", "{\"userName\":\"a\",\"userPwd\":\"b\",\"verifyCode\":\"c\"}", "application/json; charset=utf-8");
            System.IO.File.WriteAllText("/tmp/probe/out.txt", r.Status + " " + r.Body);
        }
    }
}
