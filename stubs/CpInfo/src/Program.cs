// Runs the collection QR-code service stand-in (CpInfoStandIn.cs) on its own:
//   CpInfoStandIn.exe PORT [ID=QRCODE ...]    e.g. CpInfoStandIn.exe 18099 12=http://museum.example/cp/12
// Ctrl-C ends it.
using System;
using System.Collections.Generic;
using System.Threading;

namespace CpInfo
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port;
            Dictionary<int, string> items = new Dictionary<int, string>();
            if (args.Length == 0 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: CpInfoStandIn.exe PORT [ID=QRCODE ...]");
                return 2;
            }
            for (int i = 1; i < args.Length; i++)
            {
                int eq = args[i].IndexOf('=');
                items[int.Parse(args[i].Substring(0, eq))] = args[i].Substring(eq + 1);
            }
            using (CpInfoStandIn service = new CpInfoStandIn(port, items))
            {
                service.Start();
                Console.WriteLine("collection QR-code service on http://127.0.0.1:" + port + "/WebServer/getcpinfo.asmx");
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
