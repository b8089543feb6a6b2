using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.IO;

namespace GalvaDor.CALDERO.Patch.Common
{
    public class IIS6Utility
    {
        /// <summary>
        /// Every ADSI path in the class is built on this host, so only the local IIS metabase is
        /// searched.
        /// </summary>
        private static string HostName = "localhost";

        public static List<string> GetVirSiteNameByPath(string path)
        {
            List<string> nameList = new List<string>();
            string iisPath = string.Format("IIS://{0}/w3svc", HostName);
            DirectoryEntry rootDirEntry = GetDirectoryEntry(iisPath);
            foreach (DirectoryEntry entry in rootDirEntry.Children)
            {
                if (entry.SchemaClassName == "IIsWebServer")
                {
                    string nextpath = "";
                    nextpath = GetVirDirNameByPath(entry.Name, path);
                    if (nextpath != "")
                    {
                        if (nextpath == "true")
                        {
                            // Example: a site with ServerComment Web1 whose root matches gives
                            // "siteName=Web1". A match on virtual directory app gives
                            // "siteName=Web1;virtualDir=app".
                            nextpath = "siteName=" + entry.Properties["ServerComment"].Value.ToString();
                        }
                        else
                        {
                            nextpath = "siteName=" + entry.Properties["ServerComment"].Value.ToString() + ";virtualDir=" + nextpath;
                        }

                        nameList.Add(nextpath);
                    }
                }
            }

            return nameList;
        }


        /// <summary>
        /// siteNum is the site entry's Name as it appears in the metabase path. Paths are compared
        /// after GetFullPath and lower-casing, so C:\Web\..\Site and c:\site match.
        /// </summary>
        private static string GetVirDirNameByPath(string siteNum,string path)
        {
            string virDirName = "";
            string iisPath = string.Format("IIS://{0}/w3svc/{1}/Root", HostName, siteNum);
            DirectoryEntry rootDirEntry = GetDirectoryEntry(iisPath);
            // A failure while reading the root path, such as a missing path property, is ignored
            // so the virtual directories are still checked.
            try
            {
                if (Path.GetFullPath(rootDirEntry.Properties["path"].Value.ToString()).ToLower() == Path.GetFullPath(path).ToLower())
                {
                    return "true";
                }
            }
            catch
            {
                 
            }
            // Only direct children of Root are examined and the first match wins. Exceptions in
            // this loop are not caught.
            foreach (DirectoryEntry entry in rootDirEntry.Children)
            {
                if (entry.SchemaClassName == "IIsWebVirtualDir")
                {
                        if (Path.GetFullPath(entry.Properties["path"].Value.ToString()).ToLower() == Path.GetFullPath(path).ToLower())
                        {
                            virDirName = entry.Name;
                            break;
                        }
                }
            }

            return virDirName;
        }
        private static DirectoryEntry GetDirectoryEntry(string entPath)
        {
            DirectoryEntry de = new DirectoryEntry(entPath);
            return de;

        }

    }
}
