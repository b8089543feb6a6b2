/*
 * Sets the ASP.NET version of an IIS website or one of its virtual directories by starting that
 * version's aspnet_regiis.exe with -s. Settings arrive as 'key=value' pairs joined by ';', taken
 * from the first argument or from a console prompt. Pairs are read by position: version, site
 * name, then an optional virtual directory or domain that selects the IISAdminLib lookup and the
 * metabase path. The tool is started and not waited on.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32;
using System.IO;
using System.Data;

namespace GalvaDor
{
    class Program
    {
        /// <summary>
        /// 设置虚拟目录或网站asp.net版本
        /// 1、设置某一网站ASP.NET版本信息
        /// 2、设置某一虚拟目录ASP.NET版本信息
        /// </summary>
        /// <param name="args">需要的参数:
        /// Eg:SetAspNet version=v1.1.4322;siteName=网站生成标准版本;virtualdir=vdir462;domainname=w1.site.example 
        /// version:网站或虚拟目录asp.net版本
        /// sitename:网站描述名称(在localhost单个网站属性，(网站)标识部份有描述名称)
        /// virtualdir:虚拟目录名称
        /// domainname:网站域名</param>
        static void Main(string[] args)
        {
            string str = string.Empty;
            if (args.Length == 0)
            {
                Console.WriteLine("设置网站或虚拟目录asp.net版本");
                Console.WriteLine("示例：SetAspNet version=v1.1.4322;siteName=网站生成标准版本;virtualDir=vdir462;domainName=w1.site.example");
                Console.WriteLine("\0\0version          asp.net版本     必须");
                Console.WriteLine("\0\0siteName         网站名称        必须");
                Console.WriteLine("\0\0virtualDir       虚拟目录名称    可选");
                Console.WriteLine("\0\0domainName       网站域名        可选");
                Console.WriteLine("请输入待设置相关信息：");
                str = Console.ReadLine();
            }
            else
            {
                str = args[0].ToString();
            }
            // A pair without '=' makes part[1] throw, and text after a second '=' is dropped; keys
            // at positions 0 and 1 are never checked.
            string[] parts = str.Split(';');
            string[] key = new string[parts.Length];
            string[] value = new string[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                string[] part = parts[i].Split('=');
                key[i] = part[0];
                value[i] = part[1];
            }
            string siteNum = string.Empty;

            // A domain given as the fourth pair after virtualdir plays no part in this search.
            if (key.Length == 2 || (key.Length == 3 && key[2].ToLower() == "virtualdir")
                || (key.Length == 4 && key[2].ToLower() == "virtualdir"))
            {
                siteNum = IISAdminLib.GetWebSiteNum(value[1]);
            }
            else
            {
                // With four pairs, position 2 is the domain when its key is domainname; otherwise
                // position 3 is taken as the domain whatever its key.
                string dName = key.Length == 3 || key[2].ToLower() == "domainname" ? value[2] : value[3];
                siteNum = IISAdminLib.GetWebSiteNum(value[1], dName);
            }
            if (siteNum == string.Empty || siteNum == "" || siteNum == null)
            {
                Console.WriteLine("找不到相关信息，请确认输入信息是否正确！");
                return;
            }
            ProcessStartInfo aspnetregiis = new ProcessStartInfo();
            // Path.GetFileName keeps only the last segment of the version, giving
            // <InstallRoot>v1.1.4322\aspnet_regiis.exe; this relies on InstallRoot ending in a
            // separator.
            string FileNmae = GetFrameworkPath() + Path.GetFileName(value[0]) + @"\" + "aspnet_regiis.exe";
            aspnetregiis.FileName = FileNmae;
            if (key.Length == 2 || (key.Length == 3 && key[2].ToLower() == "domainname"))
            {
                aspnetregiis.Arguments = " -s W3SVC/" + siteNum + "/ROOT";
            }
            else
            {
                string vDir = key.Length == 4 && key[2].ToLower() == "domainname" ? value[3] : value[2];
                // Quotes are removed so the name cannot end the quoted argument early; site 1 and
                // vdir462 give -s "W3SVC/1/ROOT/vdir462".
                aspnetregiis.Arguments = " -s \"W3SVC/" + siteNum + "/ROOT/" + vDir.Replace("\"", "") + "\"";
            }
            aspnetregiis.UseShellExecute = false;

            // Created up front so the finally block has an object to dispose when Start throws;
            // disposing does not stop the started tool.
            Process aspnetregiisProcess = new Process();
            try
            {
                try
                {
                    Console.WriteLine(aspnetregiis.FileName + aspnetregiis.Arguments);
                    aspnetregiisProcess = System.Diagnostics.Process.Start(aspnetregiis);
                }
                catch (Exception e)
                {
                    Console.WriteLine("系统找不到指定的程序文件。\\r{0}", e);
                    return;
                }
            }
            finally
            {
                aspnetregiisProcess.Dispose();
            }
        }

        /// <summary>
        /// 获取系统框架安装目录
        /// </summary>
        public static string GetFrameworkPath()
        {
            string str = string.Empty;
            try
            {
                // A missing key or value throws here and is caught, so the method returns an empty
                // string; key names are case-insensitive, so 'SoftWare' matches.
                str = Registry.LocalMachine.OpenSubKey("SoftWare").
                    OpenSubKey("Microsoft").OpenSubKey(".NETFramework").GetValue("InstallRoot").ToString();
            }
            catch
            {
                str = string.Empty;
            }
            return str;
        }
    }
}
