// The part the SOAP web-service stand-ins share (CpInfo, and ShareNews, whose project links this file): it listens on
// 127.0.0.1 at the port it is given, answers GET <path>?WSDL with the description of the service type (so the site can
// build its proxy at run time), hands each SOAP 1.1 POST to <path> to the stand-in (Answer) and turns any error into a
// SOAP fault.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Services.Description;
using System.Xml;

namespace StandIns
{
    internal abstract class SoapStandIn : IDisposable
    {
        public const string Ns = "http://tempuri.org/";
        private readonly HttpListener listener = new HttpListener();
        private readonly int port;
        private readonly string path;
        private readonly Type service;

        protected SoapStandIn(int port, string path, Type service)
        {
            this.port = port;
            this.path = path;
            this.service = service;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        /// <summary>Writes the answer to a SOAP call (its body read into doc; prefix "t" is Ns) into body, or throws.</summary>
        protected abstract void Answer(XmlDocument doc, XmlNamespaceManager ns, Stream body);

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
            MemoryStream body = new MemoryStream();
            try
            {
                if (!context.Request.Url.AbsolutePath.Equals(path, StringComparison.OrdinalIgnoreCase))
                {
                    throw new InvalidOperationException("no such service: " + context.Request.Url.AbsolutePath);
                }
                // Only a GET with ?wsdl is answered; a plain GET, which an ASP.NET .asmx service
                // answers with its help page, gets a SOAP fault here.
                if (context.Request.HttpMethod == "GET" && context.Request.Url.Query.Equals("?wsdl", StringComparison.OrdinalIgnoreCase))
                {
                    ServiceDescriptionReflector reflector = new ServiceDescriptionReflector();
                    reflector.Reflect(service, "http://127.0.0.1:" + port + path);
                    reflector.ServiceDescriptions[0].Write(body);
                }
                else
                {
                    if (context.Request.HttpMethod != "POST")
                    {
                        throw new InvalidOperationException("a SOAP call is a POST");
                    }
                    XmlDocument doc = new XmlDocument();
                    doc.Load(context.Request.InputStream);
                    XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
                    ns.AddNamespace("t", Ns);
                    Answer(doc, ns, body);
                }
                context.Response.StatusCode = 200;
            }
            catch (Exception e)
            {
                body.SetLength(0);
                Envelope(body, w =>
                {
                    w.WriteStartElement("soap", "Fault", "http://schemas.xmlsoap.org/soap/envelope/");
                    // Every error is reported with fault code soap:Client, while ASP.NET web
                    // services report an exception thrown inside a method as soap:Server.
                    w.WriteElementString("faultcode", "soap:Client");
                    w.WriteElementString("faultstring", e.Message);
                    w.WriteEndElement();
                });
                context.Response.StatusCode = 500;
            }
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            body.WriteTo(context.Response.OutputStream);
            context.Response.Close();
        }

        /// <summary>The answer of method: its &lt;methodResponse&gt;&lt;methodResult&gt; holding what write writes.</summary>
        protected static void Result(Stream body, string method, Action<XmlWriter> write)
        {
            Envelope(body, w =>
            {
                w.WriteStartElement(method + "Response", Ns);
                w.WriteStartElement(method + "Result", Ns);
                write(w);
                w.WriteEndElement();
                w.WriteEndElement();
            });
        }

        private static void Envelope(Stream body, Action<XmlWriter> write)
        {
            using (XmlWriter w = XmlWriter.Create(body, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                w.WriteStartElement("soap", "Envelope", "http://schemas.xmlsoap.org/soap/envelope/");
                w.WriteStartElement("soap", "Body", "http://schemas.xmlsoap.org/soap/envelope/");
                write(w);
                w.WriteEndElement();
                w.WriteEndElement();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
