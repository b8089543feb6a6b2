// Runs the shared-news service stand-in (ShareNewsStandIn.cs) on its own:
//   ShareNewsStandIn.exe PORT FILE    e.g. ShareNewsStandIn.exe 18097 news.txt
// FILE holds one news a line: pkId, title, update time (yyyy-MM-dd HH:mm:ss) and isTop (0/1), separated by tabs.
// Ctrl-C ends it.
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

namespace ShareNews
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port;
            if (args.Length != 2 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: ShareNewsStandIn.exe PORT FILE");
                return 2;
            }
            DataTable news = new DataTable("table");
            news.Columns.Add("pkId", typeof(int));
            news.Columns.Add("intactTitle", typeof(string));
            news.Columns.Add("updateTime", typeof(DateTime));
            news.Columns.Add("isTop", typeof(int));
            foreach (string line in File.ReadAllLines(args[1], Encoding.UTF8))
            {
                if (line.Trim() == "") continue;
                string[] f = line.Split('\t');
                news.Rows.Add(int.Parse(f[0]), f[1], DateTime.Parse(f[2], CultureInfo.InvariantCulture), int.Parse(f[3]));
            }
            using (ShareNewsStandIn service = new ShareNewsStandIn(port, news))
            {
                service.Start();
                Console.WriteLine("shared-news service on http://127.0.0.1:" + port + ShareNewsStandIn.Path + " (" + news.Rows.Count + " news)");
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
