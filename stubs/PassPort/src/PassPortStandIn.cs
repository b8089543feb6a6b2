// Stand-in for the passport (single sign-on) server: an outside sign-in service that can't be had here. It listens on
// 127.0.0.1 at the port it is given and knows one application (its id, key and sign-in page) and one account, the
// user it is given. As the site's PPService expects:
//   GET  /login?server=&url=&root=&auth=      auth = md5(key + server + url + root): signs the account in, makes a
//                                             ticket and sends the browser to the application's sign-in page
//                                             with ?ticket=...&url=...
//   GET  /logout?server=&ticket=&url=&auth=   auth = md5(key + server + ticket + url): forgets the ticket, back to url
//   POST /service/accountV1                   SOAP checkTicket(appId, ticket, auth), auth = md5(key + appId + ticket):
//                                             the ticket's account, or nil for an unknown ticket or a wrong auth
//
//   mono PassPortServer.exe PORT APPID APPKEY APP-SIGN-IN-URL USERNAME PASSWORD REALNAME
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Security.Cryptography;
using System.Xml;

namespace PassPortServer
{
	public class PassPortStandIn : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		readonly int appId;
		readonly string appKey, appSignInUrl, userName, password, realName;
		readonly Dictionary<string, string> tickets = new Dictionary<string, string>();
		public int AccountType = 1;   // the account's type as checkTicket answers it (0: a system account)

		public PassPortStandIn(int port, int appId, string appKey, string appSignInUrl, string userName, string password, string realName)
		{
			this.appId = appId;
			this.appKey = appKey;
			this.appSignInUrl = appSignInUrl;
			this.userName = userName;
			this.password = password;
			this.realName = realName;
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public static void Main(string[] args)
		{
			using (new PassPortStandIn(int.Parse(args[0]), int.Parse(args[1]), args[2], args[3], args[4], args[5], args[6]))
			{
				Console.WriteLine("passport stand-in on 127.0.0.1:" + args[0]);
				Thread.Sleep(Timeout.Infinite);
			}
		}

		public void Dispose() { listener.Close(); }

		// System.Web's helpers are not used: in a test's process they would turn its configuration over to System.Web.
		static string Md5(string text)
		{
			using (MD5 md5 = MD5.Create())
				return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLower();
		}

		void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext c;
				try { c = listener.GetContext(); }
				catch { return; }
				try { Answer(c); }
				catch (Exception e) { Reply(c.Response, 500, "text/plain", e.Message); }
			}
		}

		void Answer(HttpListenerContext c)
		{
			var q = c.Request.QueryString;
			string path = c.Request.Url.AbsolutePath.TrimEnd('/').ToLower();
			if (path == "/login")
			{
				if (q["server"] != appId.ToString() || q["auth"] != Md5(appKey + q["server"] + q["url"] + q["root"]))
				{
					Reply(c.Response, 403, "text/plain", "refused: unknown application or wrong auth");
					return;
				}
				string ticket = Guid.NewGuid().ToString("N");
				lock (tickets) tickets[ticket] = userName;
				c.Response.Redirect(appSignInUrl + "?ticket=" + ticket + "&url=" + Uri.EscapeDataString(q["url"] ?? ""));
				c.Response.Close();
			}
			else if (path == "/logout")
			{
				if (q["auth"] == Md5(appKey + q["server"] + q["ticket"] + q["url"]))
				{
					lock (tickets) tickets.Remove(q["ticket"] ?? "");
				}
				c.Response.Redirect(q["url"]);
				c.Response.Close();
			}
			else if (path == "/service/accountv1" && c.Request.HttpMethod == "POST")
			{
				var request = new XmlDocument();
				request.Load(c.Request.InputStream);
				string ticket = Value(request, "ticket"), auth = Value(request, "auth");
				string account = null;
				lock (tickets)
				{
					if (Value(request, "appId") == appId.ToString() && auth == Md5(appKey + appId + ticket)) tickets.TryGetValue(ticket, out account);
				}
				string result = account == null
					? "<out xsi:nil=\"true\" />"
					: "<out><id>" + Esc(account) + "</id><username>" + Esc(account) + "</username><realName>" + Esc(realName)
						+ "</realName><password>" + Esc(password) + "</password><qq></qq><email></email><sex>1</sex><type>" + AccountType + "</type></out>";
				Reply(c.Response, 200, "text/xml; charset=utf-8",
					"<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\""
					+ " xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"><soap:Body><checkTicketResponse xmlns=\"http://tempuri.org/\">"
					+ result + "</checkTicketResponse></soap:Body></soap:Envelope>");
			}
			else
			{
				Reply(c.Response, 404, "text/plain", "not found");
			}
		}

		static string Value(XmlDocument doc, string name)
		{
			XmlNodeList nodes = doc.GetElementsByTagName(name, "http://tempuri.org/");
			return nodes.Count == 0 ? null : nodes[0].InnerText;
		}

		static string Esc(string text) { return SecurityElement.Escape(text); }

		static void Reply(HttpListenerResponse r, int status, string type, string body)
		{
			byte[] b = Encoding.UTF8.GetBytes(body);
			r.StatusCode = status;
			r.ContentType = type;
			r.ContentLength64 = b.Length;
			r.OutputStream.Write(b, 0, b.Length);
			r.Close();
		}
	}
}
