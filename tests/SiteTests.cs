using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using Xunit;

namespace Tests
{
    // The site (011_Web/src) started in-process: System.Web.Hosting.ApplicationHost runs its pages through Mono's
    // HttpRuntime with the site's own Web.config, against the SQL Server stand-in that .ci/services starts.
    // jserial3.dll is not here, so the site starts with the licence state errSN.
    // One site for every site test class: its application domain is started once, and the classes of the "Site"
    // collection run one after another against it (the stand-in's database is shared).
    public class Site : IDisposable
    {
        public readonly SiteHost Host;
        readonly string copy;

        /// <summary>The site's root, 011_Web/src.</summary>
        public static string Root
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "caldero.sln"))) dir = Path.GetDirectoryName(dir);
                return Path.Combine(dir, "011_Web", "src");
            }
        }

        public Site()
        {
            // The site's application domain loads SiteHost from its own bin/.
            copy = Path.Combine(Root, "bin", "Tests.dll");
            File.Copy(typeof(SiteHost).Assembly.Location, copy, true);
            Host = (SiteHost)ApplicationHost.CreateApplicationHost(typeof(SiteHost), "/", Root);
        }

        public void Dispose() { File.Delete(copy); }
    }

    [CollectionDefinition("Site", DisableParallelization = true)]
    public class SiteCollection : ICollectionFixture<Site> { }

    [Collection("Site")]
    public class SiteTests
    {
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

    /// <summary>The site database (as tests/App.config names it), for a test's own rows and read-backs.</summary>
    public static class SiteDb
    {
        // not read through ConfigurationManager: once a test has made an HttpContext, System.Web answers for it
        public const string Connection = "server=127.0.0.1,14330;uid=sa;pwd=x;database=site";

        /// <summary>Runs SQL whose values are @p0, @p1, ... and returns the first column of the first row.</summary>
        public static object Scalar(string sql, params object[] args)
        {
            using (var con = new System.Data.SqlClient.SqlConnection(Connection))
            {
                con.Open();
                var cmd = new System.Data.SqlClient.SqlCommand(sql, con);
                for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@p" + i, args[i]);
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>Inserts one row and returns its pkId.</summary>
        public static int Insert(string table, string columns, params object[] args)
        {
            string values = string.Join(", ", args.Select((a, i) => "@p" + i).ToArray());
            return Convert.ToInt32(Scalar("INSERT INTO " + table + " (" + columns + ") VALUES (" + values + "); SELECT SCOPE_IDENTITY()", args));
        }
    }

    [Serializable]
    public class Response
    {
        public int Status;
        public string Location, Body;

        /// <summary>The page's hidden fields (__VIEWSTATE, __EVENTVALIDATION, ...), to post it back as a browser does.
        /// (Decoded with System.Net's decoder: System.Web's HttpUtility would turn this test domain's configuration
        /// over to System.Web.)</summary>
        public Dictionary<string, string> Hidden()
        {
            var fields = new Dictionary<string, string>();
            // an attribute's value may hold '>' (ASP.NET does not encode it)
            foreach (Match m in Regex.Matches(Body, "<input\\b(?:[^>\"]|\"[^\"]*\")*?type=\"hidden\"(?:[^>\"]|\"[^\"]*\")*>", RegexOptions.IgnoreCase))
            {
                Match name = Regex.Match(m.Value, "name=\"([^\"]*)\"");
                Match value = Regex.Match(m.Value, "value=\"([^\"]*)\"");
                if (name.Success) fields[name.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(value.Groups[1].Value);
            }
            return fields;
        }
    }

    /// <summary>Hands the requests the site makes to itself over HTTP (at the prefix: http://127.0.0.1/..., or an address a
    /// setting names, e.g. http://127.0.0.1:8089/) to the in-process site, as a new browser (the page that asks holds its
    /// session): a GET, or a POST with its body and content type (a SOAP call, answered in its own content type; Mono's
    /// web services find the method by the body's element, without the SOAPAction header). Afterwards the test's browser
    /// is a new one too.</summary>
    public class Relay : IDisposable
    {
        readonly System.Net.HttpListener listener = new System.Net.HttpListener();
        public Relay(SiteHost site, string prefix = "http://127.0.0.1:80/")
        {
            listener.Prefixes.Add(prefix);
            listener.Start();
            new System.Threading.Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var c = listener.GetContext();
                        site.NewBrowser();
                        string page = c.Request.Url.AbsolutePath.TrimStart('/'), query = c.Request.Url.Query.TrimStart('?');
                        Response r;
                        if (c.Request.HttpMethod == "POST")
                        {
                            string body = new StreamReader(c.Request.InputStream, c.Request.ContentEncoding).ReadToEnd();
                            r = site.Post(page, query, body, c.Request.ContentType);
                            c.Response.ContentType = c.Request.ContentType;
                        }
                        else
                        {
                            r = site.Get(page, query, false);
                            c.Response.ContentType = "text/html; charset=utf-8";
                        }
                        byte[] b = Encoding.UTF8.GetBytes(r.Body);
                        c.Response.StatusCode = r.Status;
                        c.Response.OutputStream.Write(b, 0, b.Length);
                        c.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
        }
        public void Dispose() { listener.Close(); }
    }

    /// <summary>Runs requests in the site's application domain, keeping the cookies as a browser does.</summary>
    public class SiteHost : MarshalByRefObject
    {
        readonly Dictionary<string, string> cookies = new Dictionary<string, string>();
        System.Web.SessionState.HttpSessionState session;

        /// <summary>The browser's address as the site sees it (null: 127.0.0.1).</summary>
        public string RemoteAddress { get; set; }

        public override object InitializeLifetimeService() { return null; }

        public Response Get(string page, string query, bool administrator)
        {
            return Send(page, query, "GET", null, null, administrator);
        }

        /// <summary>Posts form fields (application/x-www-form-urlencoded).</summary>
        public Response Post(string page, string query, Dictionary<string, string> fields)
        {
            var body = new StringBuilder();
            foreach (var f in fields)
            {
                if (body.Length > 0) body.Append('&');
                body.Append(HttpUtility.UrlEncode(f.Key)).Append('=').Append(HttpUtility.UrlEncode(f.Value ?? ""));
            }
            return Send(page, query, "POST", Encoding.UTF8.GetBytes(body.ToString()), "application/x-www-form-urlencoded", false);
        }

        /// <summary>Posts a body as it is (e.g. JSON to a script service, or a SOAP envelope).</summary>
        public Response Post(string page, string query, string body, string contentType)
        {
            return Send(page, query, "POST", Encoding.UTF8.GetBytes(body), contentType, false);
        }

        /// <summary>Runs a static method of the site's own code in its application domain (e.g. a settings reload).</summary>
        public void Call(string type, string method)
        {
            System.Web.Compilation.BuildManager.GetType(type, true).GetMethod(method, Type.EmptyTypes).Invoke(null, null);
        }

        /// <summary>Posts form fields and files (multipart/form-data); a file is given as field name → (file name, bytes).</summary>
        public Response Post(string page, string query, Dictionary<string, string> fields, Dictionary<string, KeyValuePair<string, byte[]>> files)
        {
            const string boundary = "----site-test-boundary";
            var body = new MemoryStream();
            Action<string> write = text => { byte[] b = Encoding.UTF8.GetBytes(text); body.Write(b, 0, b.Length); };
            foreach (var f in fields)
                write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
            foreach (var f in files)
            {
                write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"; filename=\"" + f.Value.Key
                    + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
                body.Write(f.Value.Value, 0, f.Value.Value.Length);
                write("\r\n");
            }
            write("--" + boundary + "--\r\n");
            return Send(page, query, "POST", body.ToArray(), "multipart/form-data; boundary=" + boundary, false);
        }

        /// <summary>Forgets the cookies (a new browser: no session, not signed in).</summary>
        public void NewBrowser()
        {
            cookies.Clear();
            session = null;
        }

        /// <summary>A value the server keeps in this browser's session (e.g. the verification code), as text.</summary>
        public string Session(string key)
        {
            object value = session == null ? null : session[key];
            return value == null ? null : value.ToString();
        }

        Response Send(string page, string query, string verb, byte[] body, string contentType, bool administrator)
        {
            var output = new StringWriter();
            var wr = new Request(page, query, output, string.Join("; ", cookies.Select(c => c.Key + "=" + c.Value).ToArray()), administrator)
            {
                Verb = verb, Body = body, ContentType = contentType, RemoteAddress = RemoteAddress
            };
            HttpRuntime.ProcessRequest(wr);
            foreach (string c in wr.SetCookies)
            {
                string pair = c.Split(';')[0];
                int eq = pair.IndexOf('=');
                if (eq > 0) cookies[pair.Substring(0, eq).Trim()] = pair.Substring(eq + 1);
            }
            if (wr.Session != null) session = wr.Session;
            return new Response { Status = wr.Status, Location = wr.Location, Body = output.ToString() };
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
            public string Location, Verb, ContentType, RemoteAddress;
            public byte[] Body;
            public readonly List<string> SetCookies = new List<string>();
            public System.Web.SessionState.HttpSessionState Session;

            public Request(string page, string query, TextWriter output, string cookie, bool administrator)
                : base(page, query, output)
            {
                this.page = page;
                this.cookie = cookie;
                this.administrator = administrator;
            }

            // SimpleWorkerRequest would take a page in a folder as the folder plus path info; a web service's method
            // (Service/X.asmx/Method) is the path info after the file.
            public override string GetFilePath()
            {
                Match m = Regex.Match(page, @"^[^?]*?\.as[hmp]x(?=/)");
                return "/" + (m.Success ? m.Value : page);
            }
            public override string GetUriPath() { return "/" + page; }
            public override string GetPathInfo() { return GetUriPath().Substring(GetFilePath().Length); }
            public override string GetHttpVerbName() { return Verb; }
            public override string GetRemoteAddress() { return RemoteAddress ?? base.GetRemoteAddress(); }
            public override byte[] GetPreloadedEntityBody() { return Body; }
            public override bool IsEntireEntityBodyIsPreloaded() { return true; }

            public override string GetKnownRequestHeader(int index)
            {
                if (index == HeaderCookie) return cookie;
                if (index == HeaderContentType) return ContentType;
                if (index == HeaderContentLength) return Body == null ? null : Body.Length.ToString();
                return base.GetKnownRequestHeader(index);
            }

            // The first path the page maps once the request holds its session (Session_Start has put the visitor's
            // purviewSet there): the test signs an administrator in itself, as the login pages do.
            public override string MapPath(string path)
            {
                HttpContext context = HttpContext.Current;
                if (context != null && context.Session != null) Session = context.Session;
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
                if (index == HeaderSetCookie) SetCookies.Add(value);
            }

            public override void SendUnknownResponseHeader(string name, string value)
            {
                if (name == "Set-Cookie") SetCookies.Add(value);
            }
        }
    }
}
