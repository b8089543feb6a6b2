/*
 * Manages IIS 7 sites by running appcmd.exe from the system directory through
 * OperateTools.operateCmd. There is one call for each of adding, deleting, and starting or
 * stopping a site, and the site name is always the school name.
 */
using System;
using OperateFramework.IOperate;
namespace OperateFramework.IISManage
{
    /// <summary>
    /// IIS7 操作：通过 %windir%\system32\inetsrv\appcmd.exe 管理站点
    /// </summary>
    public class IIS7Manage : IIISManage
    {
        private static string AppCmd
        {
            // For example, with a system directory of C:\Windows\system32 this gives
            // C:\Windows\system32\inetsrv\appcmd.exe.
            get { return System.Environment.SystemDirectory + "\\inetsrv\\appcmd.exe"; }
        }

        public override void SetIIS(string destinationPath, string schoolName, string domainDns, int port, string ip)
        {
            OperateTools.operateCmd(System.Environment.SystemDirectory, AppCmd, "add site /name:\"" + schoolName + "\" /physicalPath:\"" + destinationPath + "\" /bindings:http/" + ip + ":" + port + ":" + domainDns);
        }

        public override void DelIIS(string schoolName)
        {
            OperateTools.operateCmd(System.Environment.SystemDirectory, AppCmd, "delete site \"" + schoolName + "\"");
        }

        /// <param name="state">1:停止；0:启动</param>
        public override void StopIIS(int state, string schoolName)
        {
            // Only 1 means stop; any other value starts the site.
            OperateTools.operateCmd(System.Environment.SystemDirectory, AppCmd, (state == 1 ? "stop" : "start") + " site \"" + schoolName + "\"");
        }
    }
}
