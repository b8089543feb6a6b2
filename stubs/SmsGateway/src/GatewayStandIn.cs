// Stand-in for the SMS gateway (an outside server that can't be had here). It listens on 127.0.0.1 at the port it
// is given, speaks PostMsg_Net's framing (4-byte big-endian length + protobuf TRequest, reply TResponse), accepts a
// login whose name and password match its own account, accepts a send only after a login on that connection, and
// keeps every message it received so a test can read it. Nothing is delivered anywhere.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using com.caldeto.msggate.common.protobuf;
using com.caldeto.msggate.common.protobuf.mt;

namespace SmsGateway
{
	public class GatewayStandIn : IDisposable
	{
		private readonly string userName;
		private readonly string password;
		private readonly TcpListener listener;
		private readonly List<TcpClient> connections = new List<TcpClient>();
		private readonly List<MsgItem> messages = new List<MsgItem>();

		/// <param name="port">port on 127.0.0.1</param>
		/// <param name="userName">the one account the gateway knows</param>
		/// <param name="password">its password in plain text (clients send its MD5)</param>
		public GatewayStandIn(int port, string userName, string password)
		{
			this.userName = userName;
			this.password = PostMsg_Net.MD5.GetMd5String(password);
			listener = new TcpListener(IPAddress.Loopback, port);
		}

		/// <summary>Messages received by accepted sends, in arrival order.</summary>
		public IList<MsgItem> Messages
		{
			get { lock (messages) { return messages.ToArray(); } }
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
					TcpClient tcp = listener.AcceptTcpClient();
					lock (connections) { connections.Add(tcp); }
					Thread serve = new Thread(() => Serve(tcp));
					serve.IsBackground = true;
					serve.Start();
				}
			}
			catch (SocketException) { }
			catch (ObjectDisposedException) { }
		}

		private void Serve(TcpClient tcp)
		{
			bool loggedIn = false;
			try
			{
				NetworkStream stream = tcp.GetStream();
				byte[] frame;
				while ((frame = PostMsg_Net.MTClientHandler.ReadFrame(stream)) != null)
				{
					TRequest request = TRequest.ParseFrom(frame);
					TResponse.Builder reply = new TResponse.Builder();
					if (request.Type == TRequestType.LOGIN)
					{
						loggedIn = request.User.Name == userName && request.User.Password == password;
						reply.SetResult(loggedIn ? Result.SUCCESS : Result.ACCOUNT_NOT_EXIST_OR_WRONG_PIN);
						reply.SetMessage(loggedIn ? "登录成功" : "用户名密码错误");
					}
					else if (!loggedIn)
					{
						reply.SetResult(Result.INVALID_ACCOUNT).SetMessage("账号无效");
					}
					else
					{
						GroupPack pack = GroupPack.ParseFrom(request.GroupMsg.ToByteArray());
						lock (messages) { messages.AddRange(pack.ItemsList); }
						reply.SetResult(Result.SUCCESS).SetMessage("提交成功").SetUuid(request.Uuid);
					}
					byte[] bytes = PostMsg_Net.MTClientHandler.Frame(reply.Build().ToByteArray());
					stream.Write(bytes, 0, bytes.Length);
				}
			}
			catch (Exception)
			{
				// a broken or closed connection, or a frame that is no TRequest: the connection is dropped
			}
			finally
			{
				tcp.Close();
			}
		}

		public void Dispose()
		{
			listener.Stop();
			lock (connections)
			{
				foreach (TcpClient tcp in connections)
					tcp.Close();
			}
		}
	}
}
