// Stand-in for the outside collection QR-code service that zcapp.aspx queries (the SOAP web service getCPInfo at
// /WebServer/getcpinfo.asmx, method GetEwmInfo(collection id, 5) returning a DataTable; the site's address is the
// appSettings key getcpinfo). It listens on 127.0.0.1 at the port it is given, answers ?WSDL with the service's
// description (so the page can build its proxy at run time) and a SOAP 1.1 GetEwmInfo with the QR-code rows of the
// collection item it was given under that id (columns cpId, ewm); an unknown id gives no rows. Any other request gets
// a SOAP fault. The meaning of the second argument is not known here: it is accepted and not used.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Services;
using System.Web.Services.Description;
using System.Xml;
using System.Xml.Serialization;

namespace CpInfo
{
    /// <summary>The service as its callers see it: only described (WSDL), answered by CpInfoStandIn.</summary>
    [WebService(Namespace = CpInfoStandIn.Ns)]
    public class getCPInfo : WebService
    {
        [WebMethod]
        public DataTable GetEwmInfo(int cpId, int type) { throw new NotSupportedException(); }
    }

    public class CpInfoStandIn : IDisposable
    {
        public const string Ns = "http://tempuri.org/";
        private const string Path = "/WebServer/getcpinfo.asmx";
        private readonly HttpListener listener = new HttpListener();
        private readonly int port;
        private readonly Dictionary<int, string> items;

        /// <summary>items: collection id → the content of its QR code.</summary>
        public CpInfoStandIn(int port, IDictionary<int, string> items)
        {
            this.port = port;
            this.items = new Dictionary<int, string>(items);
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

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
                if (!context.Request.Url.AbsolutePath.Equals(Path, StringComparison.OrdinalIgnoreCase))
                {
                    throw new InvalidOperationException("no such service: " + context.Request.Url.AbsolutePath);
                }
                if (context.Request.HttpMethod == "GET" && context.Request.Url.Query.Equals("?wsdl", StringComparison.OrdinalIgnoreCase))
                {
                    ServiceDescriptionReflector reflector = new ServiceDescriptionReflector();
                    reflector.Reflect(typeof(getCPInfo), "http://127.0.0.1:" + port + Path);
                    reflector.ServiceDescriptions[0].Write(body);
                }
                else
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(context.Request.InputStream);
                    XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
                    ns.AddNamespace("t", Ns);
                    XmlNode call = doc.SelectSingleNode("//t:GetEwmInfo", ns);
                    if (context.Request.HttpMethod != "POST" || call == null)
                    {
                        throw new InvalidOperationException("no GetEwmInfo in the request");
                    }
                    int cpId = int.Parse(call.SelectSingleNode("t:cpId", ns).InnerText);
                    DataTable table = new DataTable("EwmInfo");
                    table.Columns.Add("cpId", typeof(int));
                    table.Columns.Add("ewm", typeof(string));
                    string ewm;
                    if (items.TryGetValue(cpId, out ewm))
                    {
                        table.Rows.Add(cpId, ewm);
                    }
                    Envelope(body, w =>
                    {
                        w.WriteStartElement("GetEwmInfoResponse", Ns);
                        w.WriteStartElement("GetEwmInfoResult", Ns);
                        ((IXmlSerializable)table).WriteXml(w);
                        w.WriteEndElement();
                        w.WriteEndElement();
                    });
                }
                context.Response.StatusCode = 200;
            }
            catch (Exception e)
            {
                body.SetLength(0);
                Envelope(body, w =>
                {
                    w.WriteStartElement("soap", "Fault", "http://schemas.xmlsoap.org/soap/envelope/");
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
