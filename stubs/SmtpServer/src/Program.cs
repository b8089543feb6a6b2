// Runs the SMTP stand-in (SmtpStandIn.cs) on its own:  SmtpServer.exe [PORT]  (default 25)
// Each message received is printed (sender, recipients, the message); Ctrl-C ends it.
using System;
using System.Threading;

namespace SmtpServer
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port = 25;
            if (args.Length > 0 && !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: SmtpServer.exe [PORT]");
                return 2;
            }
            using (SmtpStandIn server = new SmtpStandIn(port))
            {
                server.OnReceived += m => Console.WriteLine("from " + m.From + " to " + string.Join(", ", m.To.ToArray()) + "\n" + m.Data);
                server.Start();
                Console.WriteLine("SMTP on 127.0.0.1:" + port);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
