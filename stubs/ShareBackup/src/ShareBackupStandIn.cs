// Stand-in for the main ("shared") site's backup-package pages (an outside server, not in the tree) that the back
// office reaches at siteBasicProperty.shareNewsUrl: Alsaren/backup.aspx shows the answer of
// /alsaren/ShareBackup/operate.aspx?action=view in its page as it is, and Alsaren/Backup/DownToServer.aspx?pkId=&name=
// saves /alsaren/ShareBackup/down.aspx?pkId= into the site's Wpbak and registers it. It listens on 127.0.0.1 at the
// port it is given and shares the *.zip packages of one folder: in name order, numbered from 1, each named by its file
// name without .zip. The list links each package to DownToServer (relative to Alsaren/backup.aspx); down.aspx answers
// the package's bytes, or 404 for a number it does not have.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace ShareBackup
{
    public class ShareBackupStandIn : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string folder;

        public ShareBackupStandIn(int port, string folder)
        {
            this.folder = folder;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            listener.Start();
            Thread accept = new Thread(AcceptLoop);
            accept.IsBackground = true;
            accept.Start();
        }

        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    ThreadPool.QueueUserWorkItem(_ => Serve(context));
                }
            }
            catch (HttpListenerException) { }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { }
        }

        private string[] Packages()
        {
            string[] files = Directory.GetFiles(folder, "*.zip");
            Array.Sort(files, StringComparer.Ordinal);
            return files;
        }

        private void Serve(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath.ToLowerInvariant();
            byte[] body;
            if (path == "/alsaren/sharebackup/operate.aspx" && context.Request.QueryString["action"] == "view")
            {
                StringBuilder list = new StringBuilder("<table>\n<tr><th>名称</th><th>大小</th><th>时间</th><th></th></tr>\n");
                string[] files = Packages();
                for (int i = 0; i < files.Length; i++)
                {
                    string name = Path.GetFileNameWithoutExtension(files[i]);
                    FileInfo info = new FileInfo(files[i]);
                    list.Append("<tr><td>").Append(name.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;")).Append("</td><td>").Append(info.Length)
                        .Append("</td><td>").Append(info.LastWriteTime.ToString("yyyy-MM-dd HH:mm")).Append("</td><td>")
                        .Append("<a href=\"Backup/DownToServer.aspx?pkId=").Append(i + 1).Append("&amp;name=")
                        .Append(Uri.EscapeDataString(name)).Append("\" target=\"_blank\">下载到服务器</a></td></tr>\n");
                }
                list.Append("</table>");
                body = Encoding.UTF8.GetBytes(list.ToString());
                context.Response.ContentType = "text/html; charset=utf-8";
            }
            else if (path == "/alsaren/sharebackup/down.aspx")
            {
                int pkId;
                string[] files = Packages();
                if (int.TryParse(context.Request.QueryString["pkId"], out pkId) && pkId >= 1 && pkId <= files.Length)
                {
                    body = File.ReadAllBytes(files[pkId - 1]);
                    context.Response.ContentType = "application/octet-stream";
                }
                else
                {
                    context.Response.StatusCode = 404;
                    body = Encoding.UTF8.GetBytes("no such package");
                }
            }
            else
            {
                context.Response.StatusCode = 404;
                body = Encoding.UTF8.GetBytes("not found");
            }
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
