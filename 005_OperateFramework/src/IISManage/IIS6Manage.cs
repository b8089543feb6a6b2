/*
 * Manages IIS 6 sites by running the IIsWeb.vbs script from the Windows system directory under
 * cscript.exe through OperateTools.operateCmd. Create, delete and stop/start each build the
 * script's command line, and every user-supplied string is wrapped by QuoteArgument first.
 * SetAspNet works differently: it runs a "SetAspNet" command from sourcePath with a
 * semicolon-separated key=value string.
 */
using System;
using OperateFramework.IOperate;
namespace OperateFramework.IISManage
{
    /// <summary>
    ///IIS操作
    /// </summary>
    public class IIS6Manage : IIISManage
    {
        /// <summary>
        /// 建立站点
        /// </summary>
        /// <param name="destinationPath">资料目录</param>
        /// <param name="schoolName">单位名称</param>
        /// <param name="domainDns">域名解析</param>
        /// <param name="port">端口</param>
        /// <param name="ip">IP地址</param>
        public override void SetIIS(string destinationPath, string schoolName, string domainDns, int port, string ip)
        {
            // The script host and IIsWeb.vbs are both taken from the system directory, so no path
            // is hard-coded.
            string system = System.Environment.SystemDirectory;
            string cscript = system + "\\cscript.exe";
            OperateTools.operateCmd(system, cscript, system + "\\IIsWeb.vbs /create " + QuoteArgument(destinationPath) + " " + QuoteArgument(schoolName) + " /d " + QuoteArgument(domainDns) + " /b " + port.ToString() + " /i " + QuoteArgument(ip));
        }

        /// <summary>
        /// 将参数作为单个带引号的命令行参数
        /// </summary>
        private static string QuoteArgument(string value)
        {
            // A null value becomes an empty quoted argument "", so each switch still gets a value.
            if (value == null)
            {
                value = string.Empty;
            }
            // An embedded double quote would end the quoted argument early and split it, so the
            // value is rejected before any command runs.
            if (value.IndexOf('"') >= 0)
            {
                throw new ArgumentException("Invalid character in command argument.", "value");
            }
            // Returns the value wrapped in double quotes so that spaces stay inside one argument.
            return "\"" + value + "\"";
        }

        /// <summary>
        /// 删除站点
        /// </summary>
        /// <param name="schoolName">站点名称</param>
        public override void DelIIS(string schoolName)
        {
            string system = System.Environment.SystemDirectory;
            string cscript = system + "\\cscript.exe";
            OperateTools.operateCmd(system, cscript, system + "\\IIsWeb.vbs /delete " + QuoteArgument(schoolName));
        }

        /// <summary>
        /// 停止站点
        /// </summary>
        /// <param name="state">1:停止；0:启动</param>
        /// <param name="schoolName">站点名称</param>
        public override void StopIIS(int state, string schoolName)
        {
            string system = System.Environment.SystemDirectory;
            string cscript = system + "\\cscript.exe";
            // Only 1 stops the site; any other value, not just 0, starts it.
            if (state == 1)
            {
                OperateTools.operateCmd(system, cscript, system + "\\IIsWeb.vbs /stop " + QuoteArgument(schoolName));
            }
            else
            {
                OperateTools.operateCmd(system, cscript, system + "\\IIsWeb.vbs /start " + QuoteArgument(schoolName));
            }
        }

        /// <summary>
        /// 设置Asp.Net
        /// </summary>
        public override void SetAspNet(string sourcePath, string version, string schoolName,string domainDns,int port)
        {
            // Values are not quoted here. The domainName part takes the form ":port:domain" (port
            // 80 and domain a.b give ":80:a.b"), which is the IIS binding layout IP:port:host with
            // the IP left empty.
            OperateTools.operateCmd(sourcePath,
                "SetAspNet",
                "version=" + version + ";siteName=" + schoolName+";domainName=:"+port+":"+domainDns);
        }
    }
}
