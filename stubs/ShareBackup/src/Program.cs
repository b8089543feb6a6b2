// Runs the shared-package stand-in (ShareBackupStandIn.cs) on its own:  ShareBackup.exe PORT FOLDER
// It shares the *.zip files of FOLDER until Ctrl-C.
using System;
using System.Threading;

namespace ShareBackup
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port;
            if (args.Length < 2 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: ShareBackup.exe PORT FOLDER");
                return 2;
            }
            using (ShareBackupStandIn share = new ShareBackupStandIn(port, args[1]))
            {
                share.Start();
                Console.WriteLine("shared packages of " + args[1] + " on http://127.0.0.1:" + port + "/alsaren/ShareBackup/");
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
