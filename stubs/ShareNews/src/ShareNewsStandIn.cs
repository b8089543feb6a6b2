// Stand-in for the supervising unit's shared-news web service that the shareNews module (Module/shareNews.ascx.cs)
// and moreInfo.aspx?template=sharenews query through PageBase.InvokeWebservice (the site's setting
// shareNewsUrlAddress, the service's address). It listens on 127.0.0.1 at the port it is given, answers ?WSDL with
// the description of the service shareNews (so the site can build its proxy at run time) and the SOAP 1.1 calls
// GetShareNews(page, size), a DataSet whose table "table" holds that page (1 = the first) of the news it was given,
// in the order given, and GetRecordCount(), the number of those news. Any other request gets a SOAP fault.
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Services;
using System.Web.Services.Description;
using System.Xml;
using System.Xml.Serialization;

namespace ShareNews
{
    /// <summary>The service as its callers see it: only described (WSDL), answered by ShareNewsStandIn.</summary>
    [WebService(Namespace = ShareNewsStandIn.Ns)]
    public class shareNews : WebService
    {
        [WebMethod]
        public DataSet GetShareNews(int currentPage, int pageSize) { throw new NotSupportedException(); }

        [WebMethod]
        public int GetRecordCount() { throw new NotSupportedException(); }
    }

    public class ShareNewsStandIn : IDisposable
    {
        public const string Ns = "http://tempuri.org/";
        public const string Path = "/Service/shareNews.asmx";
        private readonly HttpListener listener = new HttpListener();
        private readonly int port;
        private readonly DataTable news;

        /// <summary>news: the shared news, one row each (the module reads pkId, intactTitle, updateTime, isTop).</summary>
        public ShareNewsStandIn(int port, DataTable news)
        {
            this.port = port;
            this.news = news.Copy();
            this.news.TableName = "table";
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
                    reflector.Reflect(typeof(shareNews), "http://127.0.0.1:" + port + Path);
                    reflector.ServiceDescriptions[0].Write(body);
                }
                else
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(context.Request.InputStream);
                    XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
                    ns.AddNamespace("t", Ns);
                    XmlNode page = doc.SelectSingleNode("//t:GetShareNews", ns);
                    if (context.Request.HttpMethod == "POST" && page != null)
                    {
                        int currentPage = int.Parse(page.SelectSingleNode("t:currentPage", ns).InnerText);
                        int pageSize = int.Parse(page.SelectSingleNode("t:pageSize", ns).InnerText);
                        DataSet result = new DataSet("shareNews");
                        DataTable table = news.Clone();
                        for (int i = (currentPage - 1) * pageSize; i >= 0 && i < news.Rows.Count && i < currentPage * pageSize; i++)
                        {
                            table.ImportRow(news.Rows[i]);
                        }
                        result.Tables.Add(table);
                        Envelope(body, w => Result(w, "GetShareNews", () => ((IXmlSerializable)result).WriteXml(w)));
                    }
                    else if (context.Request.HttpMethod == "POST" && doc.SelectSingleNode("//t:GetRecordCount", ns) != null)
                    {
                        Envelope(body, w => Result(w, "GetRecordCount", () => w.WriteString(news.Rows.Count.ToString())));
                    }
                    else
                    {
                        throw new InvalidOperationException("no GetShareNews or GetRecordCount in the request");
                    }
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

        private static void Result(XmlWriter w, string method, Action write)
        {
            w.WriteStartElement(method + "Response", Ns);
            w.WriteStartElement(method + "Result", Ns);
            write();
            w.WriteEndElement();
            w.WriteEndElement();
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
