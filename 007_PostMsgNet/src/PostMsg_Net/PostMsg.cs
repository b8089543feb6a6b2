/*
 * Client for a message gateway that keeps two connections through one MTClientHandler. The MT
 * connection sends outbound messages; the MO connection handles inbound messages, receipts, status
 * reports, account and channel queries, and password changes. Every request follows the same
 * chain: check the input, log in on the matching connection (GetLogin or GetOLogin), build a
 * protobuf request, send it, and parse the reply bytes. Failures after the argument checks come
 * back as TResponse or OResponse objects with a Result code instead of being thrown. Query replies
 * carry zipped Data, which is unzipped, parsed into a pack and copied into the public result
 * types.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;

#region Protobuf
using com.caldeto.msggate.common.protobuf;
using com.caldeto.msggate.common.protobuf.mt;
using com.caldeto.msggate.common.protobuf.mo;
#endregion

namespace PostMsg_Net
{
	/// <summary>
	/// Each instance owns one MTClientHandler, so every call on the same instance shares its
	/// sockets, its login flags and its SendAccount.
	/// </summary>
	public class PostMsg
	{
		/// <summary>
		/// Holds both sockets (client and moclient), the IsLogin and IsMOLogin flags, and
		/// SendAccount, the account last used to log in on either connection.
		/// </summary>
		private MTClientHandler mtClientHandler=null;
		/// <summary>
		/// Returned by GetAccount and replaced by SetUser; the send and query methods do not read
		/// it and use the Account passed to them.
		/// </summary>
		private Account MyAccount=new Account();
		/// <summary>
		/// Its ipEndPoint is the MT target used by GetLogin and exposed by GatewayServer;
		/// SetGateWay fills its Host and Port.
		/// </summary>
		private HostAddress hostAddress=new HostAddress();
		/// <summary>
		/// Its ipEndPoint is the MO target used by GetOLogin; SetMOAddress fills its Host and Port.
		/// </summary>
		private MOHostAddress moHostAddress=new MOHostAddress();
		/// <summary>
		/// Exposed only through the Proxy getter.
		/// </summary>
		private ProxyServer proxyServer=new ProxyServer();

		/// <summary>
		/// Static, so MO requests are serialized across all PostMsg instances, even though each
		/// instance has its own handler and sockets.
		/// </summary>
		private static Object moLock=new Object();

		public PostMsg()
		{
			mtClientHandler=new MTClientHandler();
		}

        /// <summary>
        /// Builds the handler the same way as the parameterless constructor; the username and
        /// password are not stored, and the account is passed to each call instead.
        /// </summary>
        [Obsolete]
		public PostMsg(string username,string password)
		{
			mtClientHandler=new MTClientHandler();
		}

		public Account GetAccount()
		{
			return MyAccount;
		}

        [Obsolete]
		public ProxyServer  Proxy
		{
			get{return proxyServer;}
		}

		/// <summary>
		/// Reads the endpoint built from the host and port given to SetGateWay.
		/// </summary>
		public IPEndPoint GatewayServer
		{
			get{return hostAddress.ipEndPoint;}
		}

		/// <summary>
		/// Creates a new Account rather than changing the old one, so an Account obtained earlier
		/// from GetAccount keeps its old name and password.
		/// </summary>
		public Account SetUser(string userName,string password)
		{
			MyAccount=new Account();
			MyAccount.Name=userName;
			MyAccount.Password=password;
			return MyAccount;
		}

		/// <summary>
		/// ToString on the string host throws NullReferenceException when host is null.
		/// </summary>
		public void SetMOAddress(string host,int port)
		{
			moHostAddress.Host=host.ToString();
			moHostAddress.Port=port;
		}

		/// <summary>
		/// Same pattern as SetMOAddress, but for the MT gateway endpoint that GetLogin and
		/// GatewayServer use.
		/// </summary>
		public void SetGateWay(string host,int port)
		{
			hostAddress.Host=host.ToString();
			hostAddress.Port=port;
		}

		/// <summary>
		/// Wraps one phone and content in a single-item pack with new uuid and batchID values and
		/// sendType 1. The Result enum of the reply is returned cast to int, so a validation or
		/// connection failure also arrives as an int code rather than an exception.
		/// </summary>
		public int Post(Account account,string mobile,string content,string subid)
		{
			MTPack mtpack=new MTPack();
			MessageData[] datas=new MessageData[1]{new MessageData(){Phone=mobile,Content=content}};
			mtpack.uuid=System.Guid.NewGuid();
			mtpack.batchID=System.Guid.NewGuid();
			mtpack.msgs=datas;
			mtpack.customNum=subid;
			mtpack.scheduleTime=-1;
			mtpack.sendType=1;

			return (int)GetSend(account,mtpack).Result;
		}
		/// <summary>
		/// Builds one MessageData per mobile, all with the same content, and uses sendType 0 where
		/// the other overloads use 1. A null array throws at mobiles.Length. An empty array passes
		/// the per-message check in GetSend because that loop has nothing to test.
		/// </summary>
		public int Post(Account account,string[] mobiles,string content,string subid)
		{
			MTPack mtpack=new MTPack();
			MessageData[] datas=new MessageData[mobiles.Length];
			for(int i=0;i<mobiles.Length;i++)
			{
				datas[i]=new MessageData(){Phone=mobiles[i],Content=content};
			}
			mtpack.uuid=System.Guid.NewGuid();
			mtpack.batchID=System.Guid.NewGuid();
			mtpack.msgs=datas;
			mtpack.customNum=subid;
			mtpack.scheduleTime=-1;
            mtpack.sendType = 0;

			return (int)GetSend(account,mtpack).Result;
		}
		/// <summary>
		/// The caller's array is used as given. A single invalid entry makes GetSend reject the
		/// whole pack with MEG_ERROR, and nothing is sent.
		/// </summary>
		public int Post(Account account,MessageData[] mssages,string subid)
		{
			MTPack mtpack=new MTPack();
			mtpack.uuid=System.Guid.NewGuid();
			mtpack.batchID=System.Guid.NewGuid();
			mtpack.msgs=mssages;
			mtpack.customNum=subid;
			mtpack.scheduleTime=-1;
			mtpack.sendType=1;

			return (int)GetSend(account,mtpack).Result;
		}
		/// <summary>
		/// Sends a caller-built pack with whatever uuid, schedule and sendType it holds. The
		/// reply's Uuid is turned into bytes by UUIDUtils.getBytes and then into a System.Guid for
		/// the returned GsmsResponse.
		/// </summary>
		public GsmsResponse Post(Account account,MTPack mtpack)
		{
			TResponse response=GetSend(account,mtpack);
			return new GsmsResponse(){result=(int)response.Result,uuid=new System.Guid(UUIDUtils.getBytes(response.Uuid)),message=response.Message,attributes=response.Attributes};
		}

		/// <summary>
		/// The order is: clear IsLogin, validate every message, validate customNum and specNum, log
		/// in, set IsLogin, build the request, send, parse. Validation failures return before any
		/// socket work.
		/// </summary>
		private TResponse GetSend(Account account,MTPack mtpack)
		{
			TResponse response=new TResponse();

            // Clearing the flag here means the reuse condition in GetLogin, which requires
            // IsLogin, does not hold on calls from this method. Each send therefore goes through
            // InitSocket and a login request.
            mtClientHandler.IsLogin = false;

			//检查每个短信的数据合不合法
			foreach(MessageData message in mtpack.msgs)
			{
				if(!CheckMessageData(message.Phone,message.Content))//检查时连通号、短信内容一起检查
				{
					TResponse.Builder builder=new TResponse.Builder();								
					builder.SetResult(Result.MEG_ERROR);
					builder.SetMessage("无效的短信数据，包括短信内容过长、号码格式不对");						
					return response=builder.Build();
				}
			}

            // customNum is checked only when it is non-empty and must then be all ASCII digits:
            // "0123" passes, while "12a" or "1 2" returns INVALID_PARAM.
            if (!string.IsNullOrEmpty(mtpack.customNum))
            {
                if (!CheckString(mtpack.customNum))
                {
                    TResponse.Builder builder = new TResponse.Builder();
                    builder.SetResult(Result.INVALID_PARAM);
                    builder.SetMessage("参数无效");
                    return response = builder.Build();
                }
            }
            // specNum follows the same digits-only rule as customNum.
            if (!string.IsNullOrEmpty(mtpack.specNum))
            {
                if (!CheckString(mtpack.specNum))
                {
                    TResponse.Builder builder = new TResponse.Builder();
                    builder.SetResult(Result.INVALID_PARAM);
                    builder.SetMessage("参数无效");
                    return response = builder.Build();
                }
            }


			// A failed login result is returned unchanged, so the caller sees codes such as
			// INVALID_ACCOUNT or CONTACT_ERROR from GetLogin.
			response=GetLogin(account);
			if(response.Result!=Result.SUCCESS)
			{
				return response;
			}

            // Set only after a successful login; the send-failure branch below clears it again.
            mtClientHandler.IsLogin = true;

			byte[] responseBytes=null;
			TRequest request;
			try
			{
				// Exceptions thrown while building the message request become INVALID_PARAM, with
				// the exception text appended to the message.
				request=MTClientHandler.CreateMsgRequest(mtpack,account).Build();
            }
            catch (Exception exp)
            {
                TResponse.Builder builder = new TResponse.Builder();
				builder.SetResult(Result.INVALID_PARAM);
                builder.SetMessage("参数无效:" + exp.Message);
				return response=builder.Build();
			}

			try
			{
				// Any exception from serializing or sending becomes CONTACT_ERROR and marks the MT
				// session as not logged in.
				responseBytes=mtClientHandler.SendRequest(mtClientHandler.CreateRequsetByte(request));
			}
			catch(Exception exp)
			{
                mtClientHandler.IsLogin = false;
				TResponse.Builder builder=new TResponse.Builder();
				builder.SetResult(Result.CONTACT_ERROR);
				builder.SetMessage("连接不上服务器:"+exp.Message);
				return response=builder.Build();
			}

			// A null or empty reply becomes INNER_ERROR rather than an attempt to parse zero
			// bytes.
			if(responseBytes==null||responseBytes.Length==0)
			{
				TResponse.Builder builder=new TResponse.Builder();
				builder.SetResult(Result.INNER_ERROR);
				builder.SetMessage("系统内部错误");
				response=builder.Build();
			}
			else
			{
				// ParseFrom sits outside any try block, so a malformed reply throws to the caller
				// instead of becoming a Result code.
				response=TResponse.ParseFrom(responseBytes);
                responseBytes = new byte[0];
			}
                        
			return response;
		}

		/// <summary>
		/// The existing session is reused only when all of these hold: the account matches
		/// SendAccount, the gateway endpoint matches the handler's endpoint, IsLogin is true, and
		/// the client socket exists and is connected. Otherwise it checks the credentials, opens
		/// the socket, sends a login request and returns the parsed reply.
		/// </summary>
		private TResponse GetLogin(Account account)
		{
            
			TResponse.Builder builder;
			if(MTClientHandler.IsSameAccount(account,mtClientHandler.SendAccount) && 
				MTClientHandler.IsSameIpEndPoint(hostAddress.ipEndPoint,mtClientHandler.IpEndPoint) &&
				mtClientHandler.IsLogin && mtClientHandler.client!=null && mtClientHandler.client.Connected)
			{
				builder=new TResponse.Builder();
				builder.SetResult(Result.SUCCESS);
				builder.SetMessage("登录成功");
				return builder.Build();

			}
            
			// A null or empty name or password returns INVALID_ACCOUNT before any socket is
			// opened.
			if(string.IsNullOrEmpty(account.Password) || string.IsNullOrEmpty(account.Name))
			{
				builder=new TResponse.Builder();
				builder.SetResult(Result.INVALID_ACCOUNT);
				builder.SetMessage("账号无效");
				return builder.Build();
			}

            try
            {
                // A failure to open the socket is reported as CONTACT_ERROR carrying only the
                // exception text.
                mtClientHandler.InitSocket(hostAddress.ipEndPoint);
            }
            catch (Exception exp)
            {
                builder = new TResponse.Builder();
                builder.SetResult(Result.CONTACT_ERROR);
                builder.SetMessage(exp.Message);
                return builder.Build();
            }

			TRequest request;
			
			byte[] responseByte=null;
			try
			{
				request=MTClientHandler.CreateLoginRequest(account).Build();
			}
			catch(Exception exp)
			{
				builder=new TResponse.Builder();
				builder.SetResult(Result.INVALID_PARAM);
				builder.SetMessage("参数无效:"+exp.Message);
				return builder.Build();
			}
			// SendAccount is recorded before the login is sent, so it holds the new account even
			// when the send or the login fails. GetOLogin writes the same field, so a login on
			// either connection changes what the other connection's reuse check compares against.
			mtClientHandler.SendAccount=account;

			try
			{
				responseByte=mtClientHandler.SendRequest(mtClientHandler.CreateRequsetByte(request));
			}
			catch(Exception exp)
			{
				builder=new TResponse.Builder();
				builder.SetResult(Result.CONTACT_ERROR);
				builder.SetMessage("连接不上服务器:"+exp.Message);
				return builder.Build();
			}

			// An empty reply returns INNER_ERROR. Otherwise the parsed login reply is returned as
			// is, and GetSend decides on its Result.
			if(responseByte.Length==0)
			{
				builder=new TResponse.Builder();
				builder.SetResult(Result.INNER_ERROR);
				builder.SetMessage("系统内部错误");
				return builder.Build();
			}
			else
			{
				return TResponse.ParseFrom(responseByte);
			}

		}

		#region protected

		/// <summary>
		/// 判断测试合法性
		/// </summary>
		/// <param name="messageNumber"></param>
		/// <returns></returns>
		private static int CheckNumberType(string messageNumber)
		{
			// A null number throws ArgumentNullException instead of returning -1, and nothing in
			// GetSend catches it.
			if(messageNumber==null)
			{
				throw new ArgumentNullException();
			}

			// Only strings of 10 to 12 characters, all of them '0'-'9', go on to the type checks
			// below.
			if(messageNumber.Length<10||messageNumber.Length>12)
			{
				return -1;
			}

			for(int i=0;i<messageNumber.Length;i++)
			{
				if(messageNumber[i]<'0'||messageNumber[i]>'9')
				{
					return -1;
				}
			}

			// Returns 1 for an 11-digit number starting with '1' ("12345678901" gives 1) and 0 for
			// a 10- to 12-digit number starting with '0' ("0101234567" gives 0). Any other
			// valid-length digit string returns -1, for example "1234567890", which starts with
			// '1' but has 10 digits, or "23456789012".
			if(messageNumber[0]=='1' && messageNumber.Length==11)
				return 1;
            else if (messageNumber[0] == '0' && (messageNumber.Length >= 10 && messageNumber.Length <= 12))
                return 0;
            


			return -1;
		}

		/// <summary>
		/// 检查内容是否合法
		/// </summary>
		/// <param name="messageText"></param>
		/// <returns></returns>
		[Obsolete]
		private static bool CheckMessageText(string messageText)
		{
			// Throws ArgumentException on null and returns false for text over 1000 characters.
			// CheckMessageData does not call it.
			if(messageText==null)
			{
				throw new ArgumentException("短信内容为空");
			}
			if(messageText.Length>1000)
			{				
				return false;
			}
			return true;
		}

		/// <summary>
		/// 检查短信的内容数据合法性
		/// </summary>
		/// <param name="messageNumber"></param>
		/// <param name="messageText"></param>
		/// <returns></returns>
		private static bool CheckMessageData(string messageNumber, string messageText)
		{
			// Both number types 0 and 1 are accepted; only -1 rejects the message.
			int numType=CheckNumberType(messageNumber);
			if(numType==-1)
			{
				
				return false;
			}

            // Content made only of whitespace is rejected. A null content throws
            // NullReferenceException from Trim rather than returning false.
            if (string.IsNullOrEmpty(messageText.Trim()))
            {
                return false;
            }

			return true;
		}

        /// <summary>
        /// The pattern "^[0-9]*$" also matches an empty string, but GetSend calls this only for
        /// non-empty values. A new Regex is built on each call.
        /// </summary>
        private static bool CheckString(string str)
        {
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex("^[0-9]*$");
            System.Text.RegularExpressions.Match m = r.Match(str);
            if (m.Success)
                return true;
            return false;
        }

		#endregion

#region ------------------MO----------------

		/// <summary>
		/// Sends a METHOD1 request of type BIZ_TYPE. It returns null when the call fails, when
		/// there is no Data, or when the unzipped pack has no items, so callers never get an empty
		/// array. Otherwise each item is copied together with its bound channels.
		/// </summary>
		public BusinessType[] GetBusinessType(Account account)
		{
            Hashtable ht = new Hashtable();
            ht["method"] = RequsetMethod.METHOD1;
            OResponse response = GetOResponseSend(account, OMsgType.BIZ_TYPE, ht);
            if (response.Result != Result.SUCCESS)
                return null;
            if (response.Data == null)
                return null;
            BizTypePack bizpack = BizTypePack.ParseFrom(ZipUtils.Unzip(response.Data.ToByteArray()));
            BusinessType[] bt = null;
            if (bizpack != null && bizpack.ItemsCount > 0)
            {
                bt=new BusinessType[bizpack.ItemsCount];
                for (int i = 0; i < bizpack.ItemsCount; i++)
                {
                    BusinessType mo = new BusinessType();
                    mo.id=bizpack.GetItems(i).Id;
                    mo.name = bizpack.GetItems(i).Name;
                    mo.priority = bizpack.GetItems(i).Priority;
                    mo.startTime = bizpack.GetItems(i).StartTime;
                    mo.endTime = bizpack.GetItems(i).EndTime;
                    mo.extendFlag = bizpack.GetItems(i).ExtendFlag;
                    mo.state = bizpack.GetItems(i).State;
                    // The channel array is sized from BindChsCount, so an item without channels
                    // gets an empty array, not null.
                    BindChannel[] bc = new BindChannel[bizpack.GetItems(i).BindChsCount];
                    for (int j = 0; j < bizpack.GetItems(i).BindChsCount; j++)
                    {
                        BindChannel bindchannel = new BindChannel();
                        bindchannel.carrier = bizpack.GetItems(i).GetBindChs(j).Carrier;
                        bindchannel.specNumber = bizpack.GetItems(i).GetBindChs(j).SpecNumber;
                        bindchannel.sendType = bizpack.GetItems(i).GetBindChs(j).SendType;
                        bc[j] = bindchannel;
                    }
                    mo.bindChs = bc;
                    bt[i] = mo;
                }
            }
            return bt;
		}

        /// <summary>
        /// 查询账户信息
        /// </summary>
        /// <param name="account"></param>
        /// <returns></returns>
		public AccountInfo GetAccountInfo(Account account)
		{
            // Sends a METHOD1 request of type ACCOUNT_INFO. A non-success Result returns null. The
            // reply's Signature is stored in userbrief, and the business names are copied into a
            // new array. If parsing yields no object, an empty AccountInfo is returned.
            Hashtable ht = new Hashtable();
            ht["method"] = RequsetMethod.METHOD1;
			OResponse response=GetOResponseSend(account,OMsgType.ACCOUNT_INFO,ht);
			if(response.Result!=Result.SUCCESS)
			{
				return null;
			}
            com.caldeto.msggate.common.protobuf.mo.AccountInfo accountInfo = com.caldeto.msggate.common.protobuf.mo.AccountInfo.ParseFrom(ZipUtils.Unzip(response.Data.ToByteArray()));
            AccountInfo mi = new AccountInfo();
            if (accountInfo != null)
            {
                mi.name = accountInfo.Name;
                mi.account = accountInfo.Account;
                mi.identify = accountInfo.Identify;
                mi.state = accountInfo.State;
                mi.reserve = accountInfo.Reserve;
                mi.userbrief = accountInfo.Signature;
                string[] bizName = new string[accountInfo.BizNamesCount];
                for (int i = 0; i < accountInfo.BizNamesCount; i++)
                {
                    bizName[i] = accountInfo.BizNamesList[i];
                }
                mi.bizNames = bizName;
            }
            return mi;
		}

        /// <summary>
        /// 查询通道配置信息
        /// </summary>
        /// <param name="account"></param>
        /// <returns></returns>
        public AccountInfo GetConfigInfo(Account account)
        {
            // Makes two MO requests with the same METHOD1 table: ACCOUNT_INFO first, then
            // BIZ_TYPE. The first reply is judged only by the length of its Data, the second by
            // its Result.
            Hashtable ht = new Hashtable();
            ht["method"] = RequsetMethod.METHOD1;
            OResponse response = GetOResponseSend(account, OMsgType.ACCOUNT_INFO, ht);
            if (response.Data.Length == 0)
            {
                return null;
            }

            com.caldeto.msggate.common.protobuf.mo.AccountInfo accountInfo = com.caldeto.msggate.common.protobuf.mo.AccountInfo.ParseFrom(ZipUtils.Unzip(response.Data.ToByteArray()));
            response = GetOResponseSend(account, OMsgType.BIZ_TYPE, ht);
            if (response.Result != Result.SUCCESS)
            {
                return null;
            }
            BizTypePack bizpack = BizTypePack.ParseFrom(ZipUtils.Unzip(response.Data.ToByteArray()));
            // Joins the SpecNumber of every bound channel across all items with commas. With items
            // [{"106","107"},{"108"}], for example, the result is "106,107,108"; with no channels
            // it stays "".
            string specnum = "";
            string tag = "";
            if (bizpack != null && bizpack.ItemsCount > 0)
            {
                for (int i = 0; i < bizpack.ItemsCount; i++)
                {                    
                    for (int j = 0; j < bizpack.GetItems(i).BindChsCount; j++)
                    {
                        specnum += tag + bizpack.GetItems(i).GetBindChs(j).SpecNumber;
                        tag = ",";
                    }
                }
            }
            AccountInfo mi = new AccountInfo();
            if (accountInfo != null)
            {
                mi.name = accountInfo.Name;
                mi.account = accountInfo.Account;
                mi.identify = accountInfo.Identify;
                mi.state = accountInfo.State;
                mi.reserve = accountInfo.Reserve;
                mi.userbrief = accountInfo.Signature;
                // This method sets remainFee and alertFee to 0 and does not read them from the
                // reply.
                mi.remainFee = 0;
                mi.alertFee = 0;
                string[] bizName = new string[accountInfo.BizNamesCount];
                for (int i = 0; i < accountInfo.BizNamesCount; i++)
                {
                    bizName[i] = accountInfo.BizNamesList[i];
                }
                mi.bizNames = bizName;
                mi.specNumber = specnum;
            }
            return mi;
        }

        /// <summary>
        /// 提取上行短信
        /// </summary>
        /// <param name="account"></param>
        /// <returns></returns>
		public MOMsg[] GetMOMessage(Account account)
		{
			// Uses a page size of 100.
			return GetMOMessage(account,100);
		}

        /// <summary>
        /// 提信上行短信
        /// </summary>
        /// <param name="account"></param>
        /// <param name="PageSize"></param>
        /// <returns></returns>
		public MOMsg[] GetMOMessage(Account account,int PageSize)
		{
			// Zero is allowed and sent unchanged; only negative sizes throw.
			if(PageSize<0)
				throw new System.ArgumentException("指定的PageSize参数值不能小于0");

            // GetOResponseSend reads these keys back by name under METHOD2, so they must match the
            // names used there.
            Hashtable ht = new Hashtable();
            ht["pageSize"] = PageSize;
            ht["method"] = RequsetMethod.METHOD2;
			OResponse response=GetOResponseSend(account,OMsgType.MO,ht);

			if(response.Result!=Result.SUCCESS)
			{
				return null;
			}

			// Returns null when the pack has no items. Each item's PostTime is converted to a
			// DateTime by DateAndTicks.GetDateFromTicks.
			com.caldeto.msggate.common.protobuf.MOTicketPack moTicketPack=com.caldeto.msggate.common.protobuf.MOTicketPack.ParseFrom(ZipUtils.Unzip(response.Data.ToByteArray()));
            MOMsg[] moMsg = null;
			if(moTicketPack!=null && moTicketPack.ItemsCount>0)
			{
                moMsg=new MOMsg[moTicketPack.ItemsCount];
                for (int i = 0; i < moTicketPack.ItemsCount; i++)
				{
					MOMsg mo=new MOMsg();
					mo.phone=moTicketPack.GetItems(i).Phone;
					mo.content=moTicketPack.GetItems(i).Content;
					mo.msgType=moTicketPack.GetItems(i).Type;
					mo.specNumber=moTicketPack.GetItems(i).SpecNumber;
					mo.serviceType=moTicketPack.GetItems(i).ServiceType;
					mo.receiveTime=DateAndTicks.GetDateFromTicks(moTicketPack.GetItems(i).PostTime);
                    moMsg[i] = mo;
				}
			}

            return moMsg;
		}

        #endregion

        #region ------------Response--------------

        /// <summary>
        /// 查询下行回执
        /// </summary>
        /// <param name="account"></param>
        /// <param name="batchid"></param>
        /// <param name="mobile"></param>
        /// <param name="PageIndex"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        public MTResponse[] FindResponse(Account account, string batchid, string mobile, int PageIndex, int flag)
        {
            // Returns null when both batchid and mobile are blank. A null batchid or mobile throws
            // from Trim before that test.
            if (string.IsNullOrEmpty(batchid.Trim()) && string.IsNullOrEmpty(mobile.Trim()))
            {
                return null;
            }
            if (PageIndex < 0)
                throw new System.ArgumentException("指定的page参数值不能小于0");

            bool f;
            // Only flag 1 maps to true; every other value, such as 0 or 2, maps to false.
            if (flag == 1)
            {
                f = true;
            }
            else
            {
                f = false;
            }

            // The METHOD4 branch of GetOResponseSend reads batchId, mobile, pageIndex and flag
            // back by these exact keys.
            Hashtable ht = new Hashtable();
            ht["batchId"] = batchid;
            ht["mobile"] = mobile;
            ht["pageIndex"] = PageIndex;
            ht["method"] = RequsetMethod.METHOD4;
            ht["flag"] = f;
            OResponse response = GetOResponseSend(account, OMsgType.FIND_RESP, ht);

            if (response.Result != Result.SUCCESS)
            {
                return null;
            }

            RespPack respPack = RespPack.ParseFrom(ZipUtils.Unzip(response.Data.ToByteArray()));
            MTResponse[] mt = null;
            if (respPack != null && respPack.ItemsCount > 0)
            {
                mt = new MTResponse[respPack.ItemsCount];
                for (int i = 0; i < respPack.ItemsCount; i++)
                {
                    MTResponse m = new MTResponse();
                    // BatchID is turned into bytes by UUIDUtils.getBytes and then into a
                    // System.Guid, the same conversion used for the uuid in the pack-based Post.
                    m.batchID = new System.Guid(UUIDUtils.getBytes(respPack.GetItems(i).BatchID));
                    m.msgID = respPack.GetItems(i).MsgID;
                    m.customMsgID = respPack.GetItems(i).CustomMsgID;
                    m.state = respPack.GetItems(i).State;
                    m.phone = respPack.GetItems(i).Phone;
                    m.total = respPack.GetItems(i).Total;
                    m.number = respPack.GetItems(i).Number;
                    m.submitRespTime = DateAndTicks.GetDateFromTicks(respPack.GetItems(i).SubmitRespTime);
                    m.originResult = respPack.GetItems(i).OriginResult;
                    m.reserve = respPack.GetItems(i).Reserve;
                    mt[i] = m;
                }
            }
            return mt;

        }
        /// <summary>
        /// 获取下行回执
        /// </summary>
        /// <param name="account"></param>
        /// <param name="days"></param>
        /// <param name="PageSize"></param>
        /// <returns></returns>
        public MTResponse[] GetResponse(Account account, int days, int PageSize)
        {
            // days is not range-checked; GetOResponseSend passes it as a string to
            // CreateReportRequest.
            if (PageSize < 0)
                throw new System.ArgumentException("指定的PageSize参数值不能小于0");

            Hashtable ht = new Hashtable();
            ht["days"] = days;
            ht["pageSize"] = PageSize;
            // METHOD5 selects CreateReportRequest, with type RESP telling it to fetch receipts.
            ht["method"] = RequsetMethod.METHOD5;
            OResponse response = GetOResponseSend(account, OMsgType.RESP, ht);

            if (response.Result != Result.SUCCESS)
            {
                return null;
            }

            RespPack respPack = RespPack.ParseFrom(ZipUtils.Unzip(response.Data.ToByteArray()));
            MTResponse[] mt = null;
            if (respPack != null && respPack.ItemsCount > 0)
            {
                mt = new MTResponse[respPack.ItemsCount];
                for (int i = 0; i < respPack.ItemsCount; i++)
                {
                    MTResponse m = new MTResponse();
                    m.batchID = new System.Guid(UUIDUtils.getBytes(respPack.GetItems(i).BatchID));
                    m.msgID = respPack.GetItems(i).MsgID;
                    m.customMsgID = respPack.GetItems(i).CustomMsgID;
                    m.state = respPack.GetItems(i).State;
                    m.phone = respPack.GetItems(i).Phone;
                    m.total = respPack.GetItems(i).Total;
                    m.number = respPack.GetItems(i).Number;
                    m.submitRespTime = DateAndTicks.GetDateFromTicks(respPack.GetItems(i).SubmitRespTime);
                    m.originResult = respPack.GetItems(i).OriginResult;
                    m.reserve = respPack.GetItems(i).Reserve;
                    m.originResult = respPack.GetItems(i).OriginResult;
                    mt[i] = m;
                }
            }
            return mt;
        }
        /// <summary>
        /// 查询状态报告
        /// </summary>
        /// <param name="account"></param>
        /// <param name="batchid"></param>
        /// <param name="mobile"></param>
        /// <param name="PageIndex"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        public MTReport[] FindReport(Account account, string batchid, string mobile, int PageIndex, int flag)
        {
            // Mirrors FindResponse but sends FIND_REPORT and reads the StateItem list of a
            // ReportPack, taking phone from DestPhone.
            if (string.IsNullOrEmpty(batchid.Trim()) && string.IsNullOrEmpty(mobile.Trim()))
            {
                return null;
            }
            if (PageIndex < 0)
                throw new System.ArgumentException("指定的page参数值不能小于0");

            bool f;
            if (flag == 1)
            {
                f = true;
            }
            else
            {
                f = false;
            }

            Hashtable ht = new Hashtable();
            ht["batchId"] = batchid;
            ht["mobile"] = mobile;
            ht["pageIndex"] = PageIndex;
            ht["method"] = RequsetMethod.METHOD4;
            ht["flag"] = f;
            OResponse response = GetOResponseSend(account, OMsgType.FIND_REPORT, ht);

            if (response.Result != Result.SUCCESS)
            {
                return null;
            }

            ReportPack reportPack = ReportPack.ParseFrom(ZipUtils.Unzip(response.Data.ToByteArray()));
            MTReport[] mt = null;
            // Returns null rather than an empty array when there are no state items.
            if (reportPack != null && reportPack.StateItemCount > 0)
            {
                mt = new MTReport[reportPack.StateItemCount];
                for (int i = 0; i < reportPack.StateItemCount; i++)
                {
                    MTReport m = new MTReport();
                    m.batchID = new System.Guid(UUIDUtils.getBytes(reportPack.GetStateItem(i).BatchID));
                    m.phone = reportPack.GetStateItem(i).DestPhone;
                    m.msgID = reportPack.GetStateItem(i).MsgID;
                    m.customMsgID = reportPack.GetStateItem(i).CustomMsgID;
                    m.state = reportPack.GetStateItem(i).State;
                    m.submitTime = DateAndTicks.GetDateFromTicks(reportPack.GetStateItem(i).SubmitTime);
                    m.doneTime = DateAndTicks.GetDateFromTicks(reportPack.GetStateItem(i).DoneTime);
                    m.originResult = reportPack.GetStateItem(i).OriginResult;
                    m.reserve = reportPack.GetStateItem(i).Reserve;
                    mt[i] = m;
                }
            }
            return mt;

        }
        /// <summary>
        /// 获取状态报告
        /// </summary>
        /// <param name="account"></param>
        /// <param name="days"></param>
        /// <param name="PageSize"></param>
        /// <returns></returns>
        public MTReport[] GetReport(Account account, int days, int PageSize)
        {
            // Same METHOD5 path as GetResponse, but with type REPORT and a ReportPack reply.
            if (PageSize < 0)
                throw new System.ArgumentException("指定的PageSize参数值不能小于0");

            Hashtable ht = new Hashtable();
            ht["days"] = days;
            ht["pageSize"] = PageSize;
            ht["method"] = RequsetMethod.METHOD5;
            OResponse response = GetOResponseSend(account, OMsgType.REPORT, ht);

            if (response.Result != Result.SUCCESS)
            {
                return null;
            }

            ReportPack reportPack = ReportPack.ParseFrom(ZipUtils.Unzip(response.Data.ToByteArray()));
            MTReport[] mt = null;
            if (reportPack != null && reportPack.StateItemCount > 0)
            {
                mt = new MTReport[reportPack.StateItemCount];
                for (int i = 0; i < reportPack.StateItemCount; i++)
                {
                    MTReport m = new MTReport();
                    m.batchID = new System.Guid(UUIDUtils.getBytes(reportPack.GetStateItem(i).BatchID));
                    m.phone = reportPack.GetStateItem(i).DestPhone;
                    m.msgID = reportPack.GetStateItem(i).MsgID;
                    m.customMsgID = reportPack.GetStateItem(i).CustomMsgID;
                    m.state = reportPack.GetStateItem(i).State;
                    m.submitTime = DateAndTicks.GetDateFromTicks(reportPack.GetStateItem(i).SubmitTime);
                    m.doneTime = DateAndTicks.GetDateFromTicks(reportPack.GetStateItem(i).DoneTime);
                    m.originResult = reportPack.GetStateItem(i).OriginResult;
                    mt[i] = m;
                }
            }
            return mt;
        }

        #endregion

        #region---------修改密码------------

        /// <summary>
        /// The new password is trimmed and hashed with MD5.GetMd5String before it is sent; a null
        /// newpassword throws. The Account passed in still holds the old password afterwards.
        /// </summary>
        public int ModifyPassword(Account account,string newpassword)
        {
            Hashtable ht = new Hashtable();
            ht["method"] = RequsetMethod.METHOD3;
            ht["newpassword"] = MD5.GetMd5String(newpassword.Trim());
            OResponse response = GetOResponseSend(account, OMsgType.MODIFY_PWD, ht);
            // After any reply, success or failure, both login flags are cleared so the next call
            // on either connection logs in again.
            if (response != null)
            {
                mtClientHandler.IsLogin = false;
                mtClientHandler.IsMOLogin = false;
                return (int)response.Result;
            }
            return -100;
        }

        #endregion

        #region--------------MO----------------

        /// <summary>
        /// The whole sequence of login, request building and send runs under moLock, so concurrent
        /// MO calls cannot interleave on moclient. The "method" entry picks the request builder;
        /// the other entries are read back by key.
        /// </summary>
        private OResponse GetOResponseSend(Account account, OMsgType type, Hashtable Parameter)
        {
            lock (moLock)
            {

                OResponse response = new OResponse();

                // Clearing the flag makes GetOLogin's reuse check fail, so every MO call opens the
                // MO socket through InitMOSocket and logs in again.
                mtClientHandler.IsMOLogin = false;
                response = GetOLogin(account, type);
                if (response.Result != Result.SUCCESS)
                {
                    return response;
                }
                mtClientHandler.IsMOLogin = true;



                ORequest request = null;
                try
                {
                    // Methods are matched by the ToString text of RequsetMethod values. A table
                    // without a "method" key throws NullReferenceException here, which the catch
                    // turns into INVALID_PARAM.
                    if (Parameter["method"].ToString() == RequsetMethod.METHOD1.ToString())
                    {
                        request = MTClientHandler.CreateRequest(account, type).Build();
                    }
                    else if (Parameter["method"].ToString() == RequsetMethod.METHOD2.ToString())
                    {
                        request = MTClientHandler.CreateRequest(account, Convert.ToInt32(Parameter["pageSize"])).Build();
                    }
                    else if (Parameter["method"].ToString() == RequsetMethod.METHOD3.ToString())
                    {
                        request = MTClientHandler.CreateRequest(account, Parameter["newpassword"].ToString()).Build();
                    }
                    else if (Parameter["method"].ToString() == RequsetMethod.METHOD4.ToString())
                    {
                        request = MTClientHandler.CreateRequest(account, Parameter["batchId"].ToString(), Parameter["mobile"].ToString(), Convert.ToInt32(Parameter["pageIndex"]), type, Convert.ToBoolean(Parameter["flag"])).Build();
                    }
                    else if (Parameter["method"].ToString() == RequsetMethod.METHOD5.ToString())
                    {
                        request = MTClientHandler.CreateReportRequest(account, Parameter["days"].ToString(), Convert.ToInt32(Parameter["pageSize"]), type).Build();
                    }
                }
                catch (Exception exp)
                {
                    // Every error reply built in this method carries the requested OMsgType
                    // through SetType, like the replies from GetOLogin.
                    OResponse.Builder builder = new OResponse.Builder();
                    builder.SetResult(Result.INVALID_PARAM);
                    builder.SetMessage("参数无效:" + exp.Message);
                    builder.SetType(type);
                    return builder.Build();
                }

                byte[] responseBytes = null;
                try
                {
                    // Any exception while serializing or sending becomes CONTACT_ERROR. Unlike
                    // GetSend, IsMOLogin is left true here.
                    responseBytes = mtClientHandler.SendMORequest(mtClientHandler.CreateORequsetByte(request));
                }
                catch (Exception exp)
                {
                    OResponse.Builder builder = new OResponse.Builder();
                    builder.SetResult(Result.CONTACT_ERROR);
                    builder.SetMessage("连接不上服务器:" + exp.Message);
                    builder.SetType(type);
                    return builder.Build();
                }

                // An empty reply becomes INNER_ERROR; a malformed non-empty reply throws from
                // ParseFrom, which is outside the try blocks.
                if (responseBytes.Length == 0)
                {
                    OResponse.Builder builder = new OResponse.Builder();
                    builder.SetResult(Result.INNER_ERROR);
                    builder.SetMessage("系统内部错误");
                    builder.SetType(type);
                    return builder.Build();
                }
                else
                {
                    response = OResponse.ParseFrom(responseBytes);
                    responseBytes = new byte[0];
                    return response;
                }

            }

        }

        /// <summary>
        /// MO counterpart of GetLogin. It uses moHostAddress, IpMOEndPoint, IsMOLogin and moclient,
        /// and tags each built reply with the requested OMsgType.
        /// </summary>
        private OResponse GetOLogin(Account account, OMsgType omsgtype)
        {
            OResponse.Builder builder;

            if (MTClientHandler.IsSameAccount(account, mtClientHandler.SendAccount) &&
                MTClientHandler.IsSameIpEndPoint(moHostAddress.ipEndPoint, mtClientHandler.IpMOEndPoint) &&
                mtClientHandler.IsMOLogin && mtClientHandler.moclient != null && mtClientHandler.moclient.Connected)
            {
                builder = new OResponse.Builder();
                builder.SetResult(Result.SUCCESS);
                builder.SetMessage("登录成功");
                builder.SetType(omsgtype);
                return builder.Build();

            }

            // A null or empty name or password returns INVALID_ACCOUNT before InitMOSocket is
            // called.
            if (string.IsNullOrEmpty(account.Password) || string.IsNullOrEmpty(account.Name))
            {
                builder = new OResponse.Builder();
                builder.SetResult(Result.INVALID_ACCOUNT);
                builder.SetMessage("账号无效");
                builder.SetType(omsgtype);
                return builder.Build();
            }

            try
            {
                mtClientHandler.InitMOSocket(moHostAddress.ipEndPoint);
            }
            catch (Exception exp)
            {
                builder = new OResponse.Builder();
                builder.SetResult(Result.CONTACT_ERROR);
                builder.SetMessage(exp.Message);
                builder.SetType(omsgtype);
                return builder.Build();
            }

            ORequest request;

            byte[] responseByte = null;
            try
            {
                request = MTClientHandler.CreateLoginORequest(account).Build();
            }
            catch (Exception exp)
            {
                builder = new OResponse.Builder();
                builder.SetResult(Result.INVALID_PARAM);
                builder.SetMessage("参数无效:" + exp.Message);
                builder.SetType(omsgtype);
                return builder.Build();
            }
            // Writes the same SendAccount field as GetLogin, before the send, so a failed MO login
            // still replaces the account used for MT reuse checks.
            mtClientHandler.SendAccount = account;

            try
            {
                responseByte = mtClientHandler.SendMORequest(mtClientHandler.CreateORequsetByte(request));
            }
            catch (Exception exp)
            {
                builder = new OResponse.Builder();
                builder.SetResult(Result.CONTACT_ERROR);
                builder.SetMessage("连接不上服务器:" + exp.Message);
                builder.SetType(omsgtype);
                return builder.Build();
            }

            // An empty reply returns INNER_ERROR; otherwise the parsed login reply is returned and
            // GetOResponseSend checks its Result.
            if (responseByte.Length == 0)
            {
                builder = new OResponse.Builder();
                builder.SetResult(Result.INNER_ERROR);
                builder.SetMessage("系统内部错误");
                builder.SetType(omsgtype);
                return builder.Build();
            }
            else
            {
                return OResponse.ParseFrom(responseByte);
            }

        }
#endregion
    }
}
