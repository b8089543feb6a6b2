/*
 * Finds IIS 7 and later sites that have a virtual directory whose physical path equals the given
 * one, using ServerManager from Microsoft.Web.Administration. It returns one "siteName=..." entry
 * per match.
 */
using System;
using System.Collections.Generic;
using Microsoft.Web.Administration;

namespace GalvaDor.CALDERO.Patch.Common
{
    public class IIS7Utility
    {
        public static List<string> GetVirSiteNameByPath(string path)
        {
            path = path.ToLower();
            List<string> nameList = new List<string>();
            ServerManager iisManager = new ServerManager();
            foreach (Site site in iisManager.Sites)
            {
                foreach (Application app in site.Applications)
                {
                    foreach (VirtualDirectory vDir in app.VirtualDirectories)
                    {
                        // This is plain case-insensitive string equality with no path
                        // normalization. A site with several matching directories is added once
                        // per match.
                        if (path == vDir.PhysicalPath.ToLower())
                        {
                            nameList.Add("siteName=" + site.Name);
                        }
                    }
                }
            }

            return nameList;
        }
    }
}
