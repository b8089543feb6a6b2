/*
 * Appends lines to caldero.log in the given directory, creating the directory if needed. The lock
 * is static, so writes from all instances in the process are serialized. Dispose does nothing.
 */
using System;
using System.IO;

namespace calderoDistributed
{
    /// <summary>
    /// 服务日志：按行追加写入 目录\caldero.log。
    /// </summary>
    public class Loger : IDisposable
    {
        private string logFile;
        private static object locker = new object();

        public Loger(string dir)
        {
            Directory.CreateDirectory(dir);
            logFile = Path.Combine(dir, "caldero.log");
        }

        public void WriteLog(DateTime time, string message)
        {
            // HH gives a 24-hour clock, so entries within one day sort in time order.
            WriteLog(time.ToString("yyyy-MM-dd HH:mm:ss") + " " + message);
        }

        public void WriteLog(string message)
        {
            lock (locker)
            {
                File.AppendAllText(logFile, message + Environment.NewLine);
            }
        }

        public void Dispose()
        {
        }
    }
}
