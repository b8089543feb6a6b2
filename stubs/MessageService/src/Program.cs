// Runs the message-service stand-in (MessageServiceStandIn.cs) on its own:  MessageServiceStandIn.exe [PORT]  (default 80)
// Each sendMessage received is printed; Ctrl-C ends it.
using System;
using System.Threading;

namespace MessageServer
{
    /// <summary>
    /// A non-numeric port argument prints the usage and exits with code 2 before any listener
    /// starts.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            int port = 80;
            if (args.Length > 0 && !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: MessageServiceStandIn.exe [PORT]");
                return 2;
            }
            using (MessageServiceStandIn service = new MessageServiceStandIn(port))
            {
                service.OnReceived += m => Console.WriteLine(m.Sender + " -> " + string.Join(",", m.Receivers.ToArray()) + ": " + m.Title + "\n" + m.Content + "\n");
                service.Start();
                Console.WriteLine("message service on http://127.0.0.1:" + port + "/MessageService.asmx");
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
