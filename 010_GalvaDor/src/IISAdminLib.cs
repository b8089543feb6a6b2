using System;
using System.DirectoryServices;
using System.Data;
using System.Text.RegularExpressions;
using System.Collections;


namespace GalvaDor
{
    public class IISAdminLib
    {

        /// <summary>
        /// Defaults to the local machine and is read again each time a search builds its w3svc
        /// path.
        /// </summary>
        private static string hostName = "localhost";
        public static string HostName
        {
            get
            {
                return hostName;
            }
            set
            {
                hostName = value;
            }
        }


        /// <summary>
        /// siteName is used unescaped as the pattern, so it matches anywhere in the text and
        /// characters such as '.' keep their regex meaning; an invalid pattern makes the Regex
        /// constructor throw.
        /// </summary>
        public static ArrayList GetWebSitesList(string siteName)
        {
            Regex r = new Regex(siteName);
            ArrayList arry = new ArrayList();
            // The one-column table only gathers matching IDs in the order found; a site whose
            // bindings and description both match is added twice.
            DataTable dtWebSite = new DataTable("table");
            DataColumn siteId = new DataColumn("siteId", Type.GetType("System.String"));
            dtWebSite.Columns.Add(siteId);

            string sPath = string.Format("IIS://{0}/w3svc", IISAdminLib.HostName);
            DirectoryEntry objRootEntry = GetDirectoryEntry(sPath);
            foreach (DirectoryEntry objDirectory in objRootEntry.Children)
            {
                if (objDirectory.SchemaClassName == "IIsWebServer")
                {
                    if (objDirectory.Properties["ServerBindings"].Value != null)
                    {
                        string nt = objDirectory.Properties["ServerBindings"].Value.ToString();
                        if (r.Match(nt).Success == true)
                        {
                            DataRow dr = dtWebSite.NewRow();
                            dr["siteId"] = objDirectory.Name;
                            dtWebSite.Rows.Add(dr);
                        }
                    }
                    if (objDirectory.Properties["ServerComment"].Value != null)
                    {
                        string nt = objDirectory.Properties["ServerComment"].Value.ToString();
                        if (r.Match(nt).Success == true)
                        {
                            DataRow dr = dtWebSite.NewRow();
                            dr["siteId"] = objDirectory.Name;
                            dtWebSite.Rows.Add(dr);
                        }
                    }
                }
            }

            // Reading from the last row reverses the order, e.g. matches found as 1 then 3 come
            // back as [3, 1].
            for (int i = dtWebSite.Rows.Count - 1; i >= 0; i--)
            {
                arry.Add(dtWebSite.Rows[i]["siteId"].ToString());
            }
            return arry;
        }


        /// <summary>
        /// 获取指定网站ID(网站描述)同域名的网站ID
        /// </summary>
        /// <param name="siteName">网站名称(网站描述)</param>
        /// <returns>网站ID</returns>
        public static string GetWebSiteNum(string siteName)
        {
            // The whole description, or the host at the end of the bindings, must be siteName; the
            // first such site wins, in metabase child order.
            Regex r = new Regex("(^|:)" + Regex.Escape(siteName) + "$");
            string siteId = string.Empty;
            string sPath = string.Format("IIS://{0}/w3svc", IISAdminLib.HostName);
            DirectoryEntry objRootEntry = GetDirectoryEntry(sPath);
            // Reading Children is what binds to the metabase, so an unreachable host surfaces as
            // an exception from this loop.
            foreach (DirectoryEntry objDirectory in objRootEntry.Children)
            {
                if (objDirectory.SchemaClassName == "IIsWebServer")
                {
                    if (objDirectory.Properties["ServerBindings"].Value != null)
                    {
                        string nt = objDirectory.Properties["ServerBindings"].Value.ToString();
                        // Example: siteName 'w1.site.example' matches bindings
                        // ':80:w1.site.example' through the colon before the host; the break skips
                        // the description test and ends the search.
                        if (r.Match(nt).Success == true)
                        {
                            siteId = objDirectory.Name;
                            break;
                        }
                    }
                    if (objDirectory.Properties["ServerComment"].Value != null)
                    {
                        string nt = objDirectory.Properties["ServerComment"].Value.ToString();
                        if (r.Match(nt).Success == true)
                        {
                            siteId = objDirectory.Name;
                            break;
                        }
                    }
                }
            }
            return siteId;
        }

        /// <summary>
        /// 获取指定网站ID
        /// </summary>
        /// <param name="domainName">域名</param>
        public static string GetWebSiteNum(string siteName, string domainName)
        {
            // The description must be siteName, and one binding must end with domainName
            // (":port:host", or the host); a site must match both together.
            Regex r = new Regex("^" + Regex.Escape(siteName) + "$");
            // TrimStart lets a domain given with a leading colon still match:
            // ':80:w1.site.example' becomes '80:w1.site.example', which the (^|:) group finds
            // after the binding's first colon.
            Regex d = new Regex("(^|:)" + Regex.Escape(domainName.TrimStart(':')) + "$");
            string siteId = string.Empty;
            string sPath = string.Format("IIS://{0}/w3svc", IISAdminLib.HostName);
            DirectoryEntry objRootEntry = GetDirectoryEntry(sPath);
            foreach (DirectoryEntry objDirectory in objRootEntry.Children)
            {
                if (objDirectory.SchemaClassName == "IIsWebServer")
                {
                    // Sites lacking either property are skipped.
                    if (objDirectory.Properties["ServerComment"].Value != null && objDirectory.Properties["ServerBindings"].Value != null)
                    {
                        string nt = objDirectory.Properties["ServerComment"].Value.ToString();
                        bool dm = false;
                        // Each binding is tested separately, and dm stays true once any one
                        // matches.
                        foreach (object dt in objDirectory.Properties["ServerBindings"])
                        {
                            if (dt != null && d.Match(dt.ToString()).Success == true)
                            {
                                dm = true;
                            }
                        }
                        if (r.Match(nt).Success == true && dm == true)
                        {
                            siteId = objDirectory.Name;
                            break;
                        }
                    }
                }
            }
            return siteId;
        }

        /// <summary>
        /// 获取一个目录信息
        /// </summary>
        /// <param name="entPath">目录</param>
        /// <returns>目录信息</returns>
        public static DirectoryEntry GetDirectoryEntry(string entPath)
        {
            // Only constructs the entry; nothing is bound until a property or Children is read, so
            // a bad path fails at the caller.
            DirectoryEntry ent = new DirectoryEntry(entPath);
            return ent;
        }
    }
}
