// Stand-in for the outside SMTP server that the site's mail goes to (PageBase.sendMail, with the host of the sitePara
// group SMTP, smtphost; the port is SmtpClient's, 25). It listens on 127.0.0.1 at the port it is given, speaks the
// plain SMTP dialogue a client needs (HELO/EHLO, MAIL FROM, RCPT TO, DATA, RSET, NOOP, QUIT; no AUTH offered, no TLS)
// and keeps each message it accepted (sender, recipients, the message as sent) so a test can read it. Nothing is
// delivered anywhere.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SmtpServer
{
    public class MailReceived
    {
        public string From;
        public List<string> To = new List<string>();
        public string Data;
    }

    public class SmtpStandIn : IDisposable
    {
        private readonly TcpListener listener;
        private readonly List<MailReceived> messages = new List<MailReceived>();

        public SmtpStandIn(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        /// <summary>Messages accepted, in arrival order.</summary>
        public IList<MailReceived> Messages
        {
            get { lock (messages) { return messages.ToArray(); } }
        }

        public event Action<MailReceived> OnReceived;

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
                    TcpClient client = listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(_ => Serve(client));
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    // the message text is kept as bytes read (Latin-1 keeps each byte as one char)
                    StreamReader reader = new StreamReader(stream, Encoding.GetEncoding("iso-8859-1"));
                    StreamWriter writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                    writer.WriteLine("220 127.0.0.1 SMTP stand-in ready");
                    MailReceived mail = new MailReceived();
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        // Only the first four characters pick the command, and arguments go
                        // unchecked, so "MAILX" counts as MAIL; a real server answers an unknown
                        // or malformed command with 500 or 501.
                        string command = line.Length >= 4 ? line.Substring(0, 4).ToUpperInvariant() : line.ToUpperInvariant();
                        switch (command)
                        {
                            case "EHLO":
                            case "HELO":
                                writer.WriteLine("250 127.0.0.1");
                                break;
                            case "MAIL":
                                // A MAIL sent during an open transaction silently starts a new one
                                // and drops its recipients, where RFC 5321 servers answer 503 to a
                                // nested MAIL.
                                mail = new MailReceived { From = Address(line) };
                                writer.WriteLine("250 OK");
                                break;
                            case "RCPT":
                                if (mail.From == null)
                                {
                                    writer.WriteLine("503 MAIL first");
                                    break;
                                }
                                mail.To.Add(Address(line));
                                writer.WriteLine("250 OK");
                                break;
                            case "DATA":
                                if (mail.To.Count == 0)
                                {
                                    writer.WriteLine("503 RCPT first");
                                    break;
                                }
                                writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                                StringBuilder data = new StringBuilder();
                                while ((line = reader.ReadLine()) != null && line != ".")
                                {
                                    data.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
                                }
                                mail.Data = data.ToString();
                                lock (messages) messages.Add(mail);
                                if (OnReceived != null) OnReceived(mail);
                                mail = new MailReceived();
                                writer.WriteLine("250 OK queued");
                                break;
                            case "RSET":
                                mail = new MailReceived();
                                writer.WriteLine("250 OK");
                                break;
                            case "NOOP":
                                writer.WriteLine("250 OK");
                                break;
                            case "QUIT":
                                writer.WriteLine("221 Bye");
                                return;
                            default:
                                writer.WriteLine("502 Command not implemented");
                                break;
                        }
                    }
                }
                catch (IOException) { }
            }
        }

        // "MAIL FROM:<a@b> SIZE=..." → a@b
        private static string Address(string line)
        {
            int open = line.IndexOf('<'), close = line.IndexOf('>');
            // Takes the text between the first < and >, else everything after the first colon,
            // with no syntax check: any text passes as an address, where a real server may reject
            // it with 501 or 553.
            if (open >= 0 && close > open) return line.Substring(open + 1, close - open - 1);
            return line.Substring(line.IndexOf(':') + 1).Trim();
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
