/*
 * Fetches the address in the url query-string value and writes its body back as text/xml. Only the
 * http scheme is fetched. A missing url, any other scheme, or any exception ends with an empty
 * body.
 */
using System;
using System.Net;
using System.IO;
using System.Text;

namespace Web.Service
{
    public class GetXmlFileWithUrl : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Response.ContentType = "text/xml";
            string url;
            url = Url;
            string strResultStr = "";
            // The content type is already set, so an empty XML response is returned.
            if (string.IsNullOrEmpty(url)) return;

            try
            {
                Uri uri = new Uri(url);

                //首先定义相关变量
                HttpWebRequest httpRequest = null;
                HttpWebResponse httpResponse = null;
                StreamReader reader = null;
                strResultStr = "";
                #region http请求

                //http请求
                if (uri.Scheme == Uri.UriSchemeHttp)
                {
                    httpRequest = (HttpWebRequest)WebRequest.Create(uri);
                    httpRequest.Method = "GET";
                    httpResponse = (HttpWebResponse)httpRequest.GetResponse();
                    // The body is decoded as UTF-8 regardless of the charset the response
                    // declares.
                    reader = new StreamReader(httpResponse.GetResponseStream(), Encoding.UTF8);
                    strResultStr = reader.ReadToEnd();
                    httpResponse.Close();
                }
                #endregion
            }
            catch
            {
                // Malformed URIs, network errors, and status errors thrown by GetResponse all end
                // here without writing anything.
                return;
            }
            Response.Write(strResultStr);
        }

        /// <summary>
        /// 要访问的URL地址
        /// </summary>
        private String Url
        {
            get { return Request.QueryString["url"]; }
        }

        
    }
}
