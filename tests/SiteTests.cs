using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using Xunit;

namespace Tests
{
    // The site (011_Web/src) started in-process: System.Web.Hosting.ApplicationHost runs its pages through Mono's
    // HttpRuntime with the site's own Web.config, against the SQL Server stand-in that .ci/services starts.
    // jserial3.dll is not here, so the site starts with the licence state errSN.
    public class SiteTests : IClassFixture<SiteTests.Site>
    {
        public class Site : IDisposable
        {
            public readonly SiteHost Host;
            readonly string copy;

            public Site()
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "caldero.sln"))) dir = Path.GetDirectoryName(dir);
                string root = Path.Combine(dir, "011_Web", "src");
                // The site's application domain loads SiteHost from its own bin/.
                copy = Path.Combine(root, "bin", "Tests.dll");
                File.Copy(typeof(SiteHost).Assembly.Location, copy, true);
                Host = (SiteHost)ApplicationHost.CreateApplicationHost(typeof(SiteHost), "/", root);
            }

            public void Dispose() { File.Delete(copy); }
        }

        readonly SiteHost site;

        public SiteTests(Site s) { site = s.Host; }

        [Fact]
        public void FrontPageShowsTheLicenceRefusal()
        {
            Response r = site.Get("index.aspx", "", false);
            Assert.Equal(200, r.Status);
            Assert.Contains("序列号非法", r.Body);
        }

        [Fact]
        public void AdminPageSendsASignedInAdministratorToErrorSys()
        {
            Response r = site.Get("Alsaren/lockIP.aspx", "", true);
            Assert.Equal(302, r.Status);
            Assert.EndsWith("/ErrorSys.aspx?type=DCCerrSN", r.Location);
            Assert.Contains("序列号非法", site.Get("ErrorSys.aspx", "type=DCCerrSN", false).Body);
        }

        [Fact]
        public void FrontPageWithAValidStateRunsItsOwnBody()
        {
            site.Get("Error.aspx", "", false);   // the application has started (Application_Start sets SNstate)
            string state = site.GetApplication("SNstate");
            site.SetApplication("SNstate", "Bingle");
            try
            {
                // past the check, index.aspx looks up its column: there is no column 999999
                Response r = site.Get("index.aspx", "pkId=999999", false);
                Assert.Equal(302, r.Status);
                Assert.EndsWith("/Error.aspx?type=404", r.Location);
            }
            finally
            {
                site.SetApplication("SNstate", state);
            }
        }
    }

    [Serializable]
    public class Response
    {
        public int Status;
        public string Location, Body;
    }

    /// <summary>Runs requests in the site's application domain, keeping the session cookie as a browser does.</summary>
    public class SiteHost : MarshalByRefObject
    {
        string cookie;

        public override object InitializeLifetimeService() { return null; }

        public Response Get(string page, string query, bool administrator)
        {
            var body = new StringWriter();
            var wr = new Request(page, query, body, cookie, administrator);
            HttpRuntime.ProcessRequest(wr);
            if (wr.SetCookie != null) cookie = wr.SetCookie.Split(';')[0];
            return new Response { Status = wr.Status, Location = wr.Location, Body = body.ToString() };
        }

        public string GetApplication(string key) { return (string)Application[key]; }

        public void SetApplication(string key, string value) { Application[key] = value; }

        static HttpApplicationState Application
        {
            get { return new HttpContext(new SimpleWorkerRequest("", "", TextWriter.Null)).Application; }
        }

        class Request : SimpleWorkerRequest
        {
            readonly string page, cookie;
            bool administrator;
            public int Status = 200;
            public string Location, SetCookie;

            public Request(string page, string query, TextWriter output, string cookie, bool administrator)
                : base(page, query, output)
            {
                this.page = page;
                this.cookie = cookie;
                this.administrator = administrator;
            }

            // SimpleWorkerRequest would take a page in a folder as the folder plus path info.
            public override string GetFilePath() { return "/" + page; }
            public override string GetUriPath() { return GetFilePath(); }
            public override string GetPathInfo() { return ""; }

            public override string GetKnownRequestHeader(int index)
            {
                return index == HeaderCookie ? cookie : base.GetKnownRequestHeader(index);
            }

            // The first path the page maps once the request holds its session (Session_Start has put the visitor's
            // purviewSet there): the test signs an administrator in itself, as the login pages do.
            public override string MapPath(string path)
            {
                HttpContext context = HttpContext.Current;
                if (administrator && context != null && context.Session != null && context.Session["purviewSet"] != null)
                {
                    administrator = false;
                    context.Session["purviewSet"] = new Web.PurviewUtility(1, "admin", 1, 0, 4, 1, 1, 1, 1, 1, 1, "admin", 0, "");
                }
                return base.MapPath(path);
            }

            public override void SendStatus(int statusCode, string statusDescription) { Status = statusCode; }

            public override void SendKnownResponseHeader(int index, string value)
            {
                if (index == HeaderLocation) Location = value;
                if (index == HeaderSetCookie) SetCookie = value;
            }

            public override void SendUnknownResponseHeader(string name, string value)
            {
                if (name == "Set-Cookie") SetCookie = value;
            }
        }
    }
}
