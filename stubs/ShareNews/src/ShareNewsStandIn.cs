// Stand-in for the supervising unit's shared-news web service that the shareNews module (Module/shareNews.ascx.cs)
// and moreInfo.aspx?template=sharenews query through PageBase.InvokeWebservice (the site's setting
// shareNewsUrlAddress, the service's address). Through SoapStandIn (stubs/CpInfo/src/SoapStandIn.cs) it listens on
// 127.0.0.1 at the port it is given, answers ?WSDL with the description of the service shareNews (so the site can
// build its proxy at run time) and the SOAP 1.1 calls GetShareNews(page, size), a DataSet whose table "table" holds
// that page (1 = the first) of the news it was given, in the order given, and GetRecordCount(), the number of those
// news. Any other request gets a SOAP fault.
using System;
using System.Data;
using System.IO;
using System.Web.Services;
using System.Xml;
using System.Xml.Serialization;
using StandIns;

namespace ShareNews
{
    /// <summary>The service as its callers see it: only described (WSDL), answered by ShareNewsStandIn.</summary>
    [WebService(Namespace = SoapStandIn.Ns)]
    public class shareNews : WebService
    {
        [WebMethod]
        public DataSet GetShareNews(int currentPage, int pageSize) { throw new NotSupportedException(); }

        [WebMethod]
        public int GetRecordCount() { throw new NotSupportedException(); }
    }

    internal class ShareNewsStandIn : SoapStandIn
    {
        public const string Path = "/Service/shareNews.asmx";
        private readonly DataTable news;

        /// <summary>news: the shared news, one row each (the module reads pkId, intactTitle, updateTime, isTop).</summary>
        public ShareNewsStandIn(int port, DataTable news)
            : base(port, Path, typeof(shareNews))
        {
            this.news = news.Copy();
            this.news.TableName = "table";
        }

        protected override void Answer(XmlDocument doc, XmlNamespaceManager ns, Stream body)
        {
            XmlNode page = doc.SelectSingleNode("//t:GetShareNews", ns);
            if (page != null)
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
                Result(body, "GetShareNews", w => ((IXmlSerializable)result).WriteXml(w));
            }
            else if (doc.SelectSingleNode("//t:GetRecordCount", ns) != null)
            {
                Result(body, "GetRecordCount", w => w.WriteString(news.Rows.Count.ToString()));
            }
            else
            {
                throw new InvalidOperationException("no GetShareNews or GetRecordCount in the request");
            }
        }
    }
}
