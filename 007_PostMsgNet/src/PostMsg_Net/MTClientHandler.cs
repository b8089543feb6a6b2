/*
 * Carries gateway traffic over two separate TCP connections: one sends messages (TRequest) and one
 * runs queries (ORequest), and each request gets exactly one framed reply. A caller builds a
 * request with the static Create builders and calls Build. CreateRequsetByte or CreateORequsetByte
 * then turns the message into length-prefixed bytes, which go to SendRequest or SendMORequest.
 * Those methods block until a whole reply frame is read and return its body without the prefix,
 * for the caller to parse. InitSocket or InitMOSocket must run first, because both send paths use
 * the stored TcpClient without a null check. The login flags and SendAccount are plain state that
 * the handler itself never reads.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using com.caldeto.msggate.common.protobuf;
using com.caldeto.msggate.common.protobuf.mt;
using com.caldeto.msggate.common.protobuf.mo;
using PbAccount = com.caldeto.msggate.common.protobuf.Account;

namespace PostMsg_Net
{
	/// <summary>
	/// 网关通讯：下行(MT)连接发送短信，上行(MO)连接查询。
	/// Each request and each reply is one protobuf message preceded by its length as 4 bytes, big-endian.
	/// </summary>
	public class MTClientHandler
	{
		private bool _isLogin;
		public bool IsLogin
		{
			get { return _isLogin; }
			set { _isLogin = value; }
		}

		private bool _isMOLogin;
		public bool IsMOLogin
		{
			get { return _isMOLogin; }
			set { _isMOLogin = value; }
		}

		private Account _sendAccount;
		///<remarks>最近一次登录所用账号(MT、MO共用)</remarks>
		public Account SendAccount
		{
			get { return _sendAccount; }
			set { _sendAccount = value; }
		}

		private IPEndPoint _ipEndPoint;
		public IPEndPoint IpEndPoint
		{
			get { return _ipEndPoint; }
		}

		private IPEndPoint _ipMOEndPoint;
		public IPEndPoint IpMOEndPoint
		{
			get { return _ipMOEndPoint; }
		}

		private TcpClient _client;
		public TcpClient client
		{
			get { return _client; }
		}

		private TcpClient _moclient;
		public TcpClient moclient
		{
			get { return _moclient; }
		}

		/// <summary>
		/// Closes any previous MT connection before opening the new one. If connecting throws,
		/// _client still holds the already closed old client and IpEndPoint keeps its earlier
		/// value.
		/// </summary>
		public void InitSocket(IPEndPoint ipEndPoint)
		{
			_client = Connect(_client, ipEndPoint);
			_ipEndPoint = ipEndPoint;
		}

		public void InitMOSocket(IPEndPoint ipEndPoint)
		{
			_moclient = Connect(_moclient, ipEndPoint);
			_ipMOEndPoint = ipEndPoint;
		}

		private static TcpClient Connect(TcpClient old, IPEndPoint ipEndPoint)
		{
			if (old != null)
				old.Close();
			// Creating the client for the endpoint's own address family keeps socket and endpoint
			// matched, so an IPv6 address resolved by HostAddress can connect as well.
			TcpClient tcp = new TcpClient(ipEndPoint.AddressFamily);
			tcp.Connect(ipEndPoint);
			return tcp;
		}

		public byte[] SendRequest(byte[] request)
		{
			return Exchange(_client, request);
		}

		public byte[] SendMORequest(byte[] request)
		{
			return Exchange(_moclient, request);
		}

		/// <summary>
		/// Writes the whole framed request, then blocks on the same stream until one complete reply
		/// frame arrives. A connection closed before any reply byte becomes the IOException below,
		/// and one closed mid-frame becomes the IOException thrown by Read.
		/// </summary>
		private static byte[] Exchange(TcpClient tcp, byte[] request)
		{
			NetworkStream stream = tcp.GetStream();
			stream.Write(request, 0, request.Length);
			byte[] reply = ReadFrame(stream);
			if (reply == null)
				throw new IOException("服务器已关闭连接");
			return reply;
		}

		public byte[] CreateRequsetByte(TRequest request)
		{
			return Frame(request.ToByteArray());
		}

		public byte[] CreateORequsetByte(ORequest request)
		{
			return Frame(request.ToByteArray());
		}

		/// <summary>Puts the 4-byte big-endian length in front of a message.</summary>
		public static byte[] Frame(byte[] message)
		{
			// For a 300-byte message the length 0x0000012C goes out as 00 00 01 2C, followed by
			// the 300 bytes, so the frame is 304 bytes long. An empty message gives just four zero
			// bytes.
			byte[] frame = new byte[message.Length + 4];
			frame[0] = (byte)(message.Length >> 24);
			frame[1] = (byte)(message.Length >> 16);
			frame[2] = (byte)(message.Length >> 8);
			frame[3] = (byte)message.Length;
			Buffer.BlockCopy(message, 0, frame, 4, message.Length);
			return frame;
		}

		/// <summary>Reads one framed message; null when the stream ends before a frame starts.</summary>
		public static byte[] ReadFrame(Stream stream)
		{
			byte[] head = Read(stream, 4, true);
			if (head == null)
				return null;
			// The four header bytes are combined big-endian into a signed int. 00 00 01 2C gives
			// 300, and 00 00 00 00 gives an empty array. A first byte of 0x80 or more gives a
			// negative count, for which new byte[] throws OverflowException.
			return Read(stream, (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3], false);
		}

		private static byte[] Read(Stream stream, int count, bool endAllowed)
		{
			byte[] buffer = new byte[count];
			int read = 0;
			// Stream.Read may return fewer bytes than asked for, so the loop keeps filling the
			// rest of the buffer until count bytes are in. A return of 0 means the peer closed the
			// stream.
			while (read < count)
			{
				int n = stream.Read(buffer, read, count - read);
				if (n <= 0)
				{
					// End of stream is accepted only when nothing has been read yet and endAllowed
					// is set, which ReadFrame uses for the header alone. A stream that ends inside
					// the header or the body throws.
					if (read == 0 && endAllowed)
						return null;
					throw new IOException("数据不完整");
				}
				read += n;
			}
			return buffer;
		}

		#region 请求
		public static TRequest.Builder CreateLoginRequest(Account account)
		{
			TRequest.Builder builder = new TRequest.Builder();
			builder.SetType(TRequestType.LOGIN);
			builder.SetUser(CreateAccount(account));
			return builder;
		}

		public static TRequest.Builder CreateMsgRequest(MTPack mtpack, Account account)
		{
			TRequest.Builder builder = new TRequest.Builder();
			builder.SetType(TRequestType.MESSAGE_SENT);
			// UUIDUtils turns mtpack.uuid into the two 64-bit halves held by the UUID message.
			builder.SetUuid(UUIDUtils.getUUID(mtpack.uuid));
			builder.SetUser(CreateAccount(account));
			builder.SetDistinctFlag(mtpack.distinctFlag);
			// The optional strings are set only when non-null, because each protobuf setter throws
			// ArgumentNullException on null. Phone and Content below have no such guard, so a null
			// in either aborts the whole request.
			if (mtpack.batchName != null)
				builder.SetBatchName(mtpack.batchName);
			if (mtpack.specNum != null)
				builder.SetSpecNum(mtpack.specNum);
			if (mtpack.customNum != null)
				builder.SetCustomNum(mtpack.customNum);
			if (mtpack.from != null)
				builder.SetFrom(mtpack.from);

			BizMeta.Builder meta = new BizMeta.Builder();
			meta.SetSendType(mtpack.sendType).SetMsgType(mtpack.msgType).SetBizType(mtpack.bizType);
			// MsgCount is taken from the array length, so it always matches the number of items
			// added to the GroupPack below.
			meta.SetMsgCount(mtpack.msgs.Length).SetPriority(mtpack.priority).SetLevel(mtpack.level);
			meta.SetScheduleTime(mtpack.scheduleTime).SetDeadline(mtpack.deadline);
			meta.SetBoeTime(mtpack.boeTime).SetEoeTime(mtpack.eoeTime);
			builder.SetInfo(meta.Build());

			GroupPack.Builder pack = new GroupPack.Builder();
			foreach (MessageData data in mtpack.msgs)
			{
				MsgItem.Builder item = new MsgItem.Builder();
				item.SetPhone(data.Phone);
				item.SetContent(new MsgContent.Builder().SetContent(data.Content).Build());
				if (data.customMsgID != null)
					item.SetCustomMsgID(data.customMsgID);
				if (data.customNum != null)
					item.SetCustomNum(data.customNum);
				item.SetVipFlag(data.vipFlag);
				pack.AddItems(item.Build());
			}
			// The item list is serialized on its own and stored in GroupMsg as raw bytes copied
			// with ByteString.CopyFrom, not as a nested message field.
			builder.SetGroupMsg(Google.ProtocolBuffers.ByteString.CopyFrom(pack.Build().ToByteArray()));
			return builder;
		}

		public static ORequest.Builder CreateLoginORequest(Account account)
		{
			return CreateRequest(account, OMsgType.LOGIN);
		}

		/// <summary>
		/// Every query request starts here: the type and the account are always set. The overloads
		/// below chain further fields onto the returned builder.
		/// </summary>
		public static ORequest.Builder CreateRequest(Account account, OMsgType type)
		{
			ORequest.Builder builder = new ORequest.Builder();
			builder.SetType(type);
			builder.SetAccount(CreateAccount(account));
			return builder;
		}

		/// <summary>提取上行短信</summary>
		public static ORequest.Builder CreateRequest(Account account, int pageSize)
		{
			return CreateRequest(account, OMsgType.MO).SetPageSize(pageSize);
		}

		/// <summary>修改密码，newPassword 已是MD5串</summary>
		public static ORequest.Builder CreateRequest(Account account, string newPassword)
		{
			return CreateRequest(account, OMsgType.MODIFY_PWD).SetNewPassword(newPassword);
		}

		public static ORequest.Builder CreateRequest(Account account, string batchId, string mobile, int pageIndex, OMsgType type, bool flag)
		{
			return CreateRequest(account, type).SetBatchId(batchId).SetMobile(mobile).SetPageIndex(pageIndex).SetFlag(flag);
		}

		public static ORequest.Builder CreateReportRequest(Account account, string days, int pageSize, OMsgType type)
		{
			return CreateRequest(account, type).SetDays(days).SetPageSize(pageSize);
		}

		private static PbAccount CreateAccount(Account account)
		{
			// Both the name and the password must be non-null, or the Account builder throws.
			return new PbAccount.Builder().SetName(account.Name).SetPassword(account.Password).Build();
		}
		#endregion

		public static bool IsSameAccount(Account account1, Account account2)
		{
			// Compares name and password by ordinal string equality. Two null accounts count as
			// different.
			return account1 != null && account2 != null && account1.Name == account2.Name && account1.Password == account2.Password;
		}

		public static bool IsSameIpEndPoint(IPEndPoint ipEndPoint1, IPEndPoint ipEndPoint2)
		{
			// IPEndPoint.Equals compares address and port. A null first endpoint gives false, even
			// when the second one is null too.
			return ipEndPoint1 != null && ipEndPoint1.Equals(ipEndPoint2);
		}
	}
}
