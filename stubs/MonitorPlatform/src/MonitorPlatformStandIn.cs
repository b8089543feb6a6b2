// Stand-in for the outside sensitive-word monitoring platform (its address is the site setting
// SensitiveWordMonitorPostPlatformServiceUrl, a sitePara row). DataAccess.Model.SensitiveWords.Monitor reports a
// post in which sensitive words were found (a comment of Module/itemReview or discussReview) as a form POST with
// appId, accountId, ip, url, title, content and words ("word,level|..."). It listens on 127.0.0.1 at the port it is
// given, accepts such a form POST at any path, keeps each report (its fields) so a test can read it, and answers
// "ok"; a request that is not a form POST gets 400. Nothing is passed on anywhere.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace MonitorPlatform
{
    public class MonitorPlatformStandIn : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly List<NameValueCollection> reports = new List<NameValueCollection>();

        public MonitorPlatformStandIn(int port)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        /// <summary>Reports received (the posted form fields), in arrival order.</summary>
        public IList<NameValueCollection> Reports
        {
            get { lock (reports) { return reports.ToArray(); } }
        }

        public event Action<NameValueCollection> OnReceived;

        public void Start()
        {
            listener.Start();
            Thread accept = new Thread(AcceptLoop);
            accept.IsBackground = true;
            accept.Start();
        }

        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    ThreadPool.QueueUserWorkItem(_ => Serve(context));
                }
            }
            catch (HttpListenerException) { }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { }
        }

        private void Serve(HttpListenerContext context)
        {
            string answer = "ok";
            string type = context.Request.ContentType ?? "";
            if (context.Request.HttpMethod != "POST" || !type.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
            {
                context.Response.StatusCode = 400;
                answer = "a report is a form POST";
            }
            else
            {
                string body;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                // parsed without System.Web, which in a test's process would take its configuration over
                NameValueCollection report = new NameValueCollection();
                foreach (string pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int eq = pair.IndexOf('=');
                    report.Add(WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq)), eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1)));
                }
                lock (reports) reports.Add(report);
                if (OnReceived != null) OnReceived(report);
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
