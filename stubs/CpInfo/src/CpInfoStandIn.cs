// Stand-in for the outside collection QR-code service that zcapp.aspx queries (the SOAP web service getCPInfo at
// /WebServer/getcpinfo.asmx, method GetEwmInfo(collection id, 5) returning a DataTable; the site's address is the
// appSettings key getcpinfo). Through SoapStandIn it listens on 127.0.0.1 at the port it is given, answers ?WSDL with
// the service's description (so the page can build its proxy at run time) and a SOAP 1.1 GetEwmInfo with the QR-code
// rows of the collection item it was given under that id (columns cpId, ewm); an unknown id gives no rows. Any other
// request gets a SOAP fault. The meaning of the second argument is not known here: it is accepted and not used.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web.Services;
using System.Xml;
using System.Xml.Serialization;
using StandIns;

namespace CpInfo
{
    /// <summary>The service as its callers see it: only described (WSDL), answered by CpInfoStandIn.</summary>
    [WebService(Namespace = SoapStandIn.Ns)]
    public class getCPInfo : WebService
    {
        [WebMethod]
        public DataTable GetEwmInfo(int cpId, int type) { throw new NotSupportedException(); }
    }

    internal class CpInfoStandIn : SoapStandIn
    {
        private readonly Dictionary<int, string> items;

        /// <summary>items: collection id → the content of its QR code.</summary>
        public CpInfoStandIn(int port, IDictionary<int, string> items)
            : base(port, "/WebServer/getcpinfo.asmx", typeof(getCPInfo))
        {
            this.items = new Dictionary<int, string>(items);
        }

        protected override void Answer(XmlDocument doc, XmlNamespaceManager ns, Stream body)
        {
            XmlNode call = doc.SelectSingleNode("//t:GetEwmInfo", ns);
            if (call == null)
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
            Result(body, "GetEwmInfo", w => ((IXmlSerializable)table).WriteXml(w));
        }
    }
}
