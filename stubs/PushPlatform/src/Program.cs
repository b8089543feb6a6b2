// Runs the push-platform stand-in (PushPlatformStandIn.cs) on its own:  PushPlatform.exe PORT [OPENID ...]
// Each request received is printed (path, query, body); Ctrl-C ends it.
using System;
using System.Threading;

namespace PushPlatform
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: PushPlatform.exe PORT [OPENID ...]");
                return 2;
            }
            string[] followers = new string[args.Length - 1];
            Array.Copy(args, 1, followers, 0, followers.Length);
            using (PushPlatformStandIn platform = new PushPlatformStandIn(port, followers))
            {
                platform.OnReceived += r => Console.WriteLine(r.Path + "?" + r.Query + "\n" + r.Body + "\n");
                platform.Start();
                Console.WriteLine("push platforms on http://127.0.0.1:" + port + "/");
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
