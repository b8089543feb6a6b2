// Stand-in for the two push platforms of the editors' back end (outside servers that can't be had here):
// the WeChat public-platform API that User/PushWeixin calls (cgi-bin/token, media/upload, media/uploadnews,
// user/get, message/mass/send; its addresses are the site's appSettings weixinApi and weixinFileApi) and the Weike
// platform that User/PushWeike posts to (api/sendAll.htm, api/preview.htm at the sitePara setting wkurl).
// It listens on 127.0.0.1 at the port it is given, answers each call as the platform documents it, and keeps every
// request it received (path, query, body) so a test can read it. Nothing is delivered anywhere.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PushPlatform
{
    public class Received
    {
        public string Path, Query, Body;
    }

    public class PushPlatformStandIn : IDisposable
    {
        private readonly TcpListener listener;
        private readonly List<Received> received = new List<Received>();
        private readonly string[] followers;
        private int media;

        /// <param name="port">port on 127.0.0.1</param>
        /// <param name="followers">the openids of the WeChat account's followers</param>
        public PushPlatformStandIn(int port, params string[] followers)
        {
            this.followers = followers;
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        /// <summary>Requests received, in arrival order.</summary>
        public IList<Received> Received
        {
            get { lock (received) { return received.ToArray(); } }
        }

        public event Action<Received> OnReceived;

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
                    TcpClient tcp = listener.AcceptTcpClient();
                    Thread serve = new Thread(() =>
                    {
                        try { using (tcp) Serve(tcp.GetStream()); }
                        catch (IOException) { }
                        catch (ObjectDisposedException) { }
                    });
                    serve.IsBackground = true;
                    serve.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { }
        }

        // One HTTP/1.1 request a connection. The platforms' callers post some requests with no body and no
        // Content-Length (the WeChat token call), which a strict server refuses and these platforms accept.
        private void Serve(NetworkStream stream)
        {
            List<byte> head = new List<byte>();
            while (head.Count < 4 || !(head[head.Count - 4] == 13 && head[head.Count - 3] == 10 && head[head.Count - 2] == 13 && head[head.Count - 1] == 10))
            {
                int b = stream.ReadByte();
                if (b < 0) return;
                head.Add((byte)b);
            }
            string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split(new[] { "\r\n" }, StringSplitOptions.None);
            string[] requestLine = lines[0].Split(' ');
            Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 1; i < lines.Length; i++)
            {
                int colon = lines[i].IndexOf(':');
                if (colon > 0) headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
            }
            MemoryStream body = new MemoryStream();
            string value;
            if (headers.TryGetValue("Expect", out value) && value.ToLowerInvariant().Contains("100-continue"))
            {
                byte[] go = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                stream.Write(go, 0, go.Length);
            }
            if (headers.TryGetValue("Content-Length", out value))
            {
                Copy(stream, body, int.Parse(value));
            }
            else if (headers.TryGetValue("Transfer-Encoding", out value) && value.ToLowerInvariant().Contains("chunked"))
            {
                while (true)
                {
                    int size = Convert.ToInt32(ReadLine(stream).Split(';')[0].Trim(), 16);
                    if (size == 0) { ReadLine(stream); break; }
                    Copy(stream, body, size);
                    ReadLine(stream);
                }
            }

            string target = requestLine.Length > 1 ? requestLine[1] : "/";
            int q = target.IndexOf('?');
            Received r = new Received();
            r.Path = q < 0 ? target : target.Substring(0, q);
            r.Query = q < 0 ? "" : target.Substring(q + 1);
            r.Body = Encoding.UTF8.GetString(body.ToArray());
            lock (received) { received.Add(r); }
            if (OnReceived != null) OnReceived(r);

            string answer = Answer(r);
            byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "");
            string status = answer == null ? "404 Not Found" : "200 OK";
            byte[] top = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: "
                + bytes.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(top, 0, top.Length);
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }

        private static void Copy(Stream from, Stream to, int count)
        {
            byte[] buffer = new byte[8192];
            while (count > 0)
            {
                int n = from.Read(buffer, 0, Math.Min(buffer.Length, count));
                if (n <= 0) throw new IOException("connection closed");
                to.Write(buffer, 0, n);
                count -= n;
            }
        }

        private static string ReadLine(Stream stream)
        {
            StringBuilder sb = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != 10)
            {
                if (b != 13) sb.Append((char)b);
            }
            return sb.ToString();
        }

        private string Answer(Received r)
        {
            Dictionary<string, string> q = Parse(r.Query);
            string path = r.Path.ToLowerInvariant();
            // Any other token is refused with 40001, and this one never expires; the real platform
            // hands out a new random token on each cgi-bin/token call, valid only for the
            // expires_in seconds.
            bool tokenOk = q.ContainsKey("access_token") && q["access_token"] == "stand-in-token";
            switch (path)
            {
                case "/cgi-bin/token":
                    // Any non-empty appid and secret get the fixed token here, while the real
                    // platform checks both against the registered account and refuses a wrong
                    // secret.
                    if (!q.ContainsKey("appid") || q["appid"] == "" || !q.ContainsKey("secret") || q["secret"] == "")
                        return "{\"errcode\":40013,\"errmsg\":\"invalid appid\"}";
                    return "{\"access_token\":\"stand-in-token\",\"expires_in\":7200}";
                case "/cgi-bin/media/upload":
                    if (!tokenOk) return "{\"errcode\":40001,\"errmsg\":\"invalid credential\"}";
                    // Only the text filename= in the body is checked; the real platform also
                    // checks the uploaded file's type and size against the type asked for.
                    if (r.Body.IndexOf("filename=", StringComparison.Ordinal) < 0) return "{\"errcode\":41005,\"errmsg\":\"media data missing\"}";
                    return "{\"type\":\"" + (q.ContainsKey("type") ? q["type"] : "") + "\",\"media_id\":\"thumb" + Interlocked.Increment(ref media) + "\",\"created_at\":" + Now() + "}";
                case "/cgi-bin/media/uploadnews":
                    if (!tokenOk) return "{\"errcode\":40001,\"errmsg\":\"invalid credential\"}";
                    if (r.Body.IndexOf("\"articles\"", StringComparison.Ordinal) < 0) return "{\"errcode\":40007,\"errmsg\":\"invalid media_id\"}";
                    return "{\"type\":\"news\",\"media_id\":\"news" + Interlocked.Increment(ref media) + "\",\"created_at\":" + Now() + "}";
                case "/cgi-bin/user/get":
                    if (!tokenOk) return "{\"errcode\":40001,\"errmsg\":\"invalid credential\"}";
                    // All followers come back in one page with an empty next_openid, where the
                    // real platform pages the list, at most 10000 openids a call.
                    return "{\"total\":" + followers.Length + ",\"count\":" + followers.Length + ",\"data\":{\"openid\":[\""
                        + string.Join("\",\"", followers) + "\"]},\"next_openid\":\"\"}";
                case "/cgi-bin/message/mass/send":
                    if (!tokenOk) return "{\"errcode\":40001,\"errmsg\":\"invalid credential\"}";
                    // Only an mpnews body is accepted here, whereas the real mass send also takes
                    // other message types such as text and image, and checks that the given
                    // media_id exists.
                    if (r.Body.IndexOf("\"mpnews\"", StringComparison.Ordinal) < 0) return "{\"errcode\":40008,\"errmsg\":\"invalid message type\"}";
                    return "{\"errcode\":0,\"errmsg\":\"send job submission success\",\"msg_id\":" + Interlocked.Increment(ref media) + "}";
                case "/api/sendall.htm":
                case "/api/preview.htm":
                    Dictionary<string, string> f = Parse(r.Body);
                    if (!f.ContainsKey("auth") || f["auth"].Length != 42 || !f.ContainsKey("publicId") || f["publicId"] == "")
                        return "{\"rst\":\"false\",\"code\":\"authError\",\"botId\":\"\",\"message\":\"认证失败\"}";
                    if (path == "/api/preview.htm" && (!f.ContainsKey("wkNumber") || f["wkNumber"] == ""))
                        return "{\"rst\":\"false\",\"code\":\"sendError\",\"botId\":\"\",\"message\":\"推送异常\"}";
                    return "{\"rst\":\"true\",\"code\":\"success\",\"botId\":\"" + f["publicId"] + "\",\"message\":\"推送成功\"}";
            }
            return null;
        }

        private static long Now()
        {
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        private static Dictionary<string, string> Parse(string text)
        {
            Dictionary<string, string> d = new Dictionary<string, string>();
            foreach (string pair in (text ?? "").Split('&'))
            {
                if (pair == "") continue;
                int eq = pair.IndexOf('=');
                string k = System.Net.WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                d[k] = eq < 0 ? "" : System.Net.WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return d;
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
