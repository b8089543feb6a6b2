/*
 * Runs the process as a Windows service by handing one calderoServer instance to the Service
 * Control Manager through ServiceBase.Run.
 */
using System.ServiceProcess;

namespace calderoDistributed
{
    static class Program
    {
        /// <summary>
        /// 该应用程序的主入口点。
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] { new calderoServer() };
            ServiceBase.Run(ServicesToRun);
        }
    }
}
