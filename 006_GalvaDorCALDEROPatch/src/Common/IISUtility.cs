/*
 * Picks the IIS helper that matches the host's Windows major version and asks it for the site
 * names tied to a file path.
 */
using System;
using System.Collections.Generic;
using Microsoft.Web.Administration;

namespace GalvaDor.CALDERO.Patch.Common
{
    public class IISUtility
    {
        public static List<string> GetVirSiteNameByPath(string path)
        {
            switch (WindowsVersion())
            {
                case 5:
                    return IIS6Utility.GetVirSiteNameByPath(path);
                case 6:
                    return IIS7Utility.GetVirSiteNameByPath(path);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Reads the major version from the prefix of OSVersion.VersionString: NT 5.x gives 5, NT
        /// 6.x gives 6, anything else 0, which makes GetVirSiteNameByPath return null.
        /// </summary>
        public static int WindowsVersion()
        {
            string strVersionOS = System.Environment.OSVersion.VersionString;
            if (strVersionOS.StartsWith("Microsoft Windows NT 5"))
            {
                return 5;
            }
            else if (strVersionOS.StartsWith("Microsoft Windows NT 6"))
            {
                return 6;
            }
            return 0;
        }

    }
}
