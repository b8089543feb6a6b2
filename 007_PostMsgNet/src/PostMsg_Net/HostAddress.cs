using System;
using System.Net;
using System.Net.Sockets;

namespace PostMsg_Net
{
	/// <summary>
	/// 网关地址(下行)。
	/// </summary>
	public class HostAddress
	{
		private string _host;
		public string Host
		{
			get { return _host; }
			set { _host = value; }
		}

		private int _port;
		public int Port
		{
			get { return _port; }
			set { _port = value; }
		}

		/// <summary>Null until a host is set; a name is resolved to its first address (IPv4 first).</summary>
		public IPEndPoint ipEndPoint
		{
			get
			{
				if (string.IsNullOrEmpty(_host))
					return null;
				IPAddress address;
				if (!IPAddress.TryParse(_host, out address))
				{
					IPAddress[] addresses = Dns.GetHostAddresses(_host);
					address = Array.Find(addresses, a => a.AddressFamily == AddressFamily.InterNetwork) ?? addresses[0];
				}
				return new IPEndPoint(address, _port);
			}
		}
	}

	/// <summary>
	/// 上行(MO)查询地址。
	/// </summary>
	public class MOHostAddress : HostAddress
	{
	}

	/// <summary>
	/// 代理服务器(已不使用)
	/// </summary>
	public class ProxyServer
	{
	}
}
