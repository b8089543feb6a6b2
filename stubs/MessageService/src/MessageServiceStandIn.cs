// Stand-in for the outside message service that User/forwardmessageboard sends a forwarded message-board item to
// (the SOAP call sendMessage of the site's MessageService proxy, at the address of the appSettings key MessageService;
// without it http://127.0.0.1/MessageService.asmx). It listens on 127.0.0.1 at the port it is given, accepts a SOAP 1.1
// sendMessage (namespace http://tempuri.org/) at /MessageService.asmx, keeps each call (sender, receivers, title,
// content, appId, type, sign) so a test can read it, and answers with sendMessageResponse; any other request gets
// a SOAP fault. Nothing is delivered anywhere.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace MessageServer
{
    public class SentMessage
    {
        public string Sender, Title, Content, Sign;
        public List<string> Receivers = new List<string>();
        public int AppId, Type;
    }

    public class MessageServiceStandIn : IDisposable
    {
        private const string Ns = "http://tempuri.org/";
        private readonly HttpListener listener = new HttpListener();
        private readonly List<SentMessage> messages = new List<SentMessage>();

        public MessageServiceStandIn(int port)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        /// <summary>sendMessage calls received, in arrival order.</summary>
        public IList<SentMessage> Messages
        {
            get { lock (messages) { return messages.ToArray(); } }
        }

        public event Action<SentMessage> OnReceived;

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
            string reply;
            try
            {
                if (context.Request.HttpMethod != "POST" || !context.Request.Url.AbsolutePath.EndsWith("/MessageService.asmx", StringComparison.OrdinalIgnoreCase))
                {
                    throw new InvalidOperationException("no such service: " + context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath);
                }
                XmlDocument doc = new XmlDocument();
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    doc.LoadXml(reader.ReadToEnd());
                }
                XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
                ns.AddNamespace("t", Ns);
                XmlNode call = doc.SelectSingleNode("//t:sendMessage", ns);
                if (call == null)
                {
                    throw new InvalidOperationException("no sendMessage in the request");
                }
                SentMessage m = new SentMessage
                {
                    Sender = Text(call, ns, "sender"),
                    Title = Text(call, ns, "title"),
                    Content = Text(call, ns, "content"),
                    AppId = int.Parse(Text(call, ns, "appId")),
                    Type = int.Parse(Text(call, ns, "type")),
                    Sign = Text(call, ns, "sign")
                };
                foreach (XmlNode r in call.SelectNodes("t:receivers/t:string", ns))
                {
                    m.Receivers.Add(r.InnerText);
                }
                lock (messages) messages.Add(m);
                if (OnReceived != null) OnReceived(m);
                reply = "<sendMessageResponse xmlns=\"" + Ns + "\" />";
                context.Response.StatusCode = 200;
            }
            catch (Exception e)
            {
                // Every failure, including a missing or non-numeric appId or type, gets faultcode
                // soap:Client here; an ASMX service reports an exception inside its own method as
                // soap:Server.
                reply = "<soap:Fault><faultcode>soap:Client</faultcode><faultstring>" + System.Security.SecurityElement.Escape(e.Message) + "</faultstring></soap:Fault>";
                context.Response.StatusCode = 500;
            }
            byte[] body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + reply + "</soap:Body></soap:Envelope>");
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        private static string Text(XmlNode call, XmlNamespaceManager ns, string name)
        {
            XmlNode n = call.SelectSingleNode("t:" + name, ns);
            return n == null ? null : n.InnerText;
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
