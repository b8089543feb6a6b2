// Runs the monitoring-platform stand-in (MonitorPlatformStandIn.cs) on its own:  MonitorPlatform.exe PORT
// Each report received is printed; Ctrl-C ends it.
using System;
using System.Threading;

namespace MonitorPlatform
{
    /// <summary>
    /// The port is required: missing or non-numeric, it prints usage and exits with code 2.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: MonitorPlatform.exe PORT");
                return 2;
            }
            using (MonitorPlatformStandIn platform = new MonitorPlatformStandIn(port))
            {
                platform.OnReceived += r => Console.WriteLine(r["title"] + " [" + r["words"] + "] from " + r["ip"] + "\n" + r["content"] + "\n");
                platform.Start();
                Console.WriteLine("monitoring platform on http://127.0.0.1:" + port + "/");
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
