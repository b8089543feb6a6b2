// Stand-in for IIS / xsp4. Debian's xsp4 (4.2) cannot start on Mono 6.8: its TLS code needs Mono.Security types
// (Mono.Security.Protocol.Tls) that Mono 6.8 no longer ships, so the server class fails to load. This program does
// xsp4's plain job with Mono's own System.Web: it serves one ASP.NET site over HTTP on 127.0.0.1, each request run
// by HttpRuntime in the site's application domain (ApplicationHost), "/" and folders answered by their index.aspx.
//
//   mono WebHost.exe ROOT PORT
//
// The site's application domain loads this assembly from ROOT/bin, so it copies itself there at start. When that domain
// has unloaded (a change to bin/ or web.config, which some pages make), the next request starts the site again, as IIS
// and xsp do. As IIS on Windows, a path is found without regard to case (the code links "alsaren/" for Alsaren/).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;

namespace WebHost
{
	[Serializable]
	public class Exchange
	{
		public string Method, Path, Query, RemoteAddress;
		public int LocalPort;
		public string[][] Headers;
		public byte[] Body;
		public int Status = 200;
		public string StatusText = "OK";
		public List<string[]> ResponseHeaders = new List<string[]>();
		public byte[] ResponseBody;
	}

	/// <summary>One request as HttpRuntime sees it: request fields from the listener, response gathered to send back.</summary>
	class WorkerRequest : SimpleWorkerRequest
	{
		readonly Exchange x;
		readonly MemoryStream output = new MemoryStream();

		public WorkerRequest(Exchange x) : base(x.Path.TrimStart('/'), x.Query, TextWriter.Null) { this.x = x; }

		public override string GetHttpVerbName() { return x.Method; }
		public override string GetUriPath() { return x.Path; }
		// As IIS and xsp: a path that goes on after a page, service or handler (Service/X.asmx/Method) is that file
		// and the path info after it.
		public override string GetFilePath()
		{
			Match m = Regex.Match(x.Path, @"^.*?\.as[hmp]x(?=/)", RegexOptions.IgnoreCase);
			return m.Success ? m.Value : x.Path;
		}
		public override string GetPathInfo() { return x.Path.Substring(GetFilePath().Length); }
		public override string GetQueryString() { return x.Query; }
		public override string GetRawUrl() { return x.Query == "" ? x.Path : x.Path + "?" + x.Query; }
		public override string GetRemoteAddress() { return x.RemoteAddress; }
		public override int GetLocalPort() { return x.LocalPort; }
		public override byte[] GetPreloadedEntityBody() { return x.Body; }
		public override bool IsEntireEntityBodyIsPreloaded() { return true; }

		public override string GetKnownRequestHeader(int index)
		{
			return Header(GetKnownRequestHeaderName(index));
		}

		public override string GetUnknownRequestHeader(string name) { return Header(name); }

		public override string[][] GetUnknownRequestHeaders()
		{
			var list = new List<string[]>();
			foreach (string[] h in x.Headers)
			{
				if (GetKnownRequestHeaderIndex(h[0]) < 0) list.Add(h);
			}
			return list.ToArray();
		}

		string Header(string name)
		{
			foreach (string[] h in x.Headers)
			{
				if (string.Equals(h[0], name, StringComparison.OrdinalIgnoreCase)) return h[1];
			}
			return null;
		}

		public override void SendStatus(int statusCode, string statusDescription)
		{
			x.Status = statusCode;
			x.StatusText = statusDescription;
		}

		public override void SendKnownResponseHeader(int index, string value)
		{
			x.ResponseHeaders.Add(new[] { GetKnownResponseHeaderName(index), Bytes(value) });
		}

		public override void SendUnknownResponseHeader(string name, string value)
		{
			x.ResponseHeaders.Add(new[] { name, Bytes(value) });
		}

		// As IIS, a header goes out as its bytes in the response's HeaderEncoding (a file name in Chinese, say): they are
		// kept here as Latin-1 characters, one a byte, which the listener writes back as those bytes.
		static string Bytes(string value)
		{
			foreach (char ch in value)
			{
				if (ch > 127) return Program.Latin1.GetString(HttpContext.Current.Response.HeaderEncoding.GetBytes(value));
			}
			return value;
		}

		public override void SendResponseFromMemory(byte[] data, int length) { output.Write(data, 0, length); }

		public override void SendResponseFromFile(string filename, long offset, long length)
		{
			using (var f = File.OpenRead(filename))
			{
				f.Seek(offset, SeekOrigin.Begin);
				var buf = new byte[length];
				int n = f.Read(buf, 0, buf.Length);
				output.Write(buf, 0, n);
			}
		}

		public override void FlushResponse(bool finalFlush) { }

		public override void EndOfRequest() { x.ResponseBody = output.ToArray(); }
	}

	/// <summary>Lives in the site's application domain and runs the requests handed to it.</summary>
	public class SiteHost : MarshalByRefObject
	{
		public override object InitializeLifetimeService() { return null; }

		public Exchange Process(Exchange x)
		{
			x.Path = Resolve(x.Path);
			string physical = HttpRuntime.AppDomainAppPath + x.Path.TrimStart('/');
			if (Directory.Exists(physical) && File.Exists(Path.Combine(physical, "index.aspx")))
			{
				x.Path = x.Path.TrimEnd('/') + "/index.aspx";
			}
			HttpRuntime.ProcessRequest(new WorkerRequest(x));
			return x;
		}

		/// <summary>The path with the case of the folders and files that hold it, where it does not exist as written.</summary>
		static string Resolve(string path)
		{
			string dir = HttpRuntime.AppDomainAppPath, result = "";
			foreach (string part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string name = part;
				if (Directory.Exists(dir) && !File.Exists(Path.Combine(dir, part)) && !Directory.Exists(Path.Combine(dir, part)))
				{
					foreach (string entry in Directory.GetFileSystemEntries(dir))
					{
						if (string.Equals(Path.GetFileName(entry), part, StringComparison.OrdinalIgnoreCase)) name = Path.GetFileName(entry);
					}
				}
				dir = Path.Combine(dir, name);
				result += "/" + name;
			}
			return path.EndsWith("/") ? result + "/" : result == "" ? "/" : result;
		}
	}

	static class Program
	{
		internal static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
		static string root;
		static SiteHost host;

		static SiteHost Start()
		{
			return (SiteHost)ApplicationHost.CreateApplicationHost(typeof(SiteHost), "/", root);
		}

		/// <summary>Runs the request in the site's domain; once that domain has unloaded, starts the site again for it.</summary>
		static Exchange Process(Exchange x)
		{
			SiteHost h = host;
			try
			{
				return h.Process(x);
			}
			catch (AppDomainUnloadedException)
			{
				lock (typeof(Program))
				{
					if (host == h) host = Start();
				}
				return host.Process(x);
			}
		}

		static int Main(string[] args)
		{
			if (args.Length != 2)
			{
				Console.Error.WriteLine("usage: mono WebHost.exe ROOT PORT");
				return 2;
			}
			root = Path.GetFullPath(args[0]);
			int port = int.Parse(args[1]);
			Directory.CreateDirectory(Path.Combine(root, "bin"));
			File.Copy(typeof(Program).Assembly.Location, Path.Combine(root, "bin", "WebHost.dll"), true);
			host = Start();

			var listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Console.WriteLine("Serving " + root + " at http://127.0.0.1:" + port + "/");
			while (true)
			{
				HttpListenerContext c = listener.GetContext();
				System.Threading.ThreadPool.QueueUserWorkItem(_ => Serve(c));
			}
		}

		static void Serve(HttpListenerContext c)
		{
			try
			{
				var x = new Exchange();
				x.Method = c.Request.HttpMethod;
				x.Path = c.Request.Url.AbsolutePath;
				x.Query = c.Request.Url.Query.TrimStart('?');
				x.RemoteAddress = c.Request.RemoteEndPoint.Address.ToString();
				x.LocalPort = c.Request.LocalEndPoint.Port;
				var headers = new List<string[]>();
				foreach (string name in c.Request.Headers.AllKeys)
				{
					headers.Add(new[] { name, c.Request.Headers[name] });
				}
				x.Headers = headers.ToArray();
				var body = new MemoryStream();
				c.Request.InputStream.CopyTo(body);
				x.Body = body.ToArray();

				x = Process(x);

				c.Response.StatusCode = x.Status;
				c.Response.StatusDescription = x.StatusText;
				c.Response.ContentEncoding = Latin1;   // the encoding the listener writes the headers in
				foreach (string[] h in x.ResponseHeaders)
				{
					if (string.Equals(h[0], "Content-Length", StringComparison.OrdinalIgnoreCase)) continue;
					if (string.Equals(h[0], "Transfer-Encoding", StringComparison.OrdinalIgnoreCase)) continue;
					c.Response.AppendHeader(h[0], h[1]);
				}
				byte[] data = x.ResponseBody ?? new byte[0];
				c.Response.ContentLength64 = data.Length;
				c.Response.OutputStream.Write(data, 0, data.Length);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
				try { c.Response.StatusCode = 500; } catch { }
			}
			finally
			{
				try { c.Response.Close(); } catch { }
			}
		}
	}
}
