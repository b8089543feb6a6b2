/*
 * Plain serializable containers describe one submission. MTPack carries batch-wide identifiers,
 * integer send and message type codes, numeric timing and billing settings, and an array of
 * MessageData, each pairing a phone number with content plus its own flag and IDs. Nothing here
 * validates or sends anything: callers fill the properties and other code reads them. The file
 * also declares an internal MD5 subclass and RegionNumSeg, a holder of three strings.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Net.Security;
using System.Xml.XPath;
using com.caldeto.msggate.common.protobuf.pack;
using Google.ProtocolBuffers;
namespace PostMsg_Net
{
	/// <summary>
	/// With [Serializable], field-based serializers capture the private backing fields below, not
	/// the properties, so their names and types form the serialized shape.
	/// </summary>
	[Serializable]
	public class MTPack
	{
		public MTPack()
		{
		}

		private System.Guid _uuid;
		///<remarks>非空, 唯一标识本次提交到网关的所有短信息</remarks>
		public System.Guid uuid
		{
			get {  return _uuid; }
			set { _uuid = value; }
		}
		
		private System.Guid _batchid;
		///<remarks>非空，唯一标识本次提交的批次号</remarks>
		public System.Guid batchID
		{
			get {  return _batchid; }
			set { _batchid = value; }
		}
		
		/// <summary>
		/// The setter does no range check, so values other than the listed 0, 1 and 9 are stored as
		/// given.
		/// </summary>
		private int _sendtype;
		///<remarks>
		///	0 :正式发送(按照扣费规则处理)
		///	1 :测试发送
		///	9 :专号发送(按照扣费规则处理)
		///</remarks>
		public int sendType
		{
			get {  return _sendtype; }
			set { _sendtype = value; }
		}
		
		/// <summary>
		/// Any int is accepted; the codes 0 to 8 listed below are not enforced anywhere in this
		/// class.
		/// </summary>
		private int _msgtype;
		///<remarks>
		/// 0 :点对点
		/// 1 :点对多
		/// 2 :群发
		/// 3 :闪信 计费类型和普通点对点短信模板类型一致
		///	4 :语音 计费类型和普通点对点短信模板类型一致			
		/// 5 :应答短信(定制信息)
		/// 6 :彩印  ，计费类型和普通点对点短信模板类型一致
		/// 7 :上门无忧，计费类型和普通点对点短信模板类型一致
		/// 8 :铃声 ，由于铃声是一个公共音库，无计费可算
		///</remarks>
		public int msgType
		{
			get {  return _msgtype; }
			set { _msgtype = value; }
		}
		
		/// <summary>
		/// The constructor creates no array, so msgs stays null until assigned and readers must
		/// handle null.
		/// </summary>
		private MessageData[] _msgs;
		///<remarks>详细信息</remarks>
		public MessageData[] msgs
		{
			get {  return _msgs; }
			set { _msgs = value; }
		}

		private string _specnum;
		///<remarks>投递短信中的专属服务代码</remarks>
		public string specNum
		{
			get { return _specnum; }
			set { _specnum = value; }
		}

		/// <summary>
		/// This is the pack-level customNum; MessageData has its own customNum of the same name,
		/// and nothing here links the two.
		/// </summary>
		private string _customnum;
		public string customNum
		{
			get { return _customnum; }
			set { _customnum = value; }
		}

		private int _level;
		///<remarks>计费相关</remarks>
		public int level
		{
			get {  return _level; }
			set { _level = value; }
		}
		
		/// <summary>
		/// -1 is the initial value for this and the next three long time fields, so an unassigned
		/// time reads -1 rather than 0.
		/// </summary>
		private long _scheduletime =-1;
		///<remarks>消息的定时通知时间</remarks>
		public long scheduleTime
		{
			get {  return _scheduletime; }
			set { _scheduletime = value; }
		}

		private long _deadline =-1;
		///<remarks>定时短信的最大可投递时间段</remarks>
		public long deadline
		{
			get { return _deadline; }
			set { _deadline = value;}
		}

		private long _boetime =-1;
		///<remarks>扣费开始时间</remarks>
		public long boeTime
		{
			get { return _boetime; }
			set { _boetime = value;}
		}
		
		private long _eoetime =-1;
		///<remarks>扣费结束时间</remarks>
		public long eoeTime
		{
			get { return _eoetime; }
			set { _eoetime = value;}
		}

		/// <summary>
		/// Starts at 3 when never set, unlike the other int fields, which start at 0.
		/// </summary>
		private int _priority =3;
		///<remarks>业务优先级</remarks>
		public int priority
		{
			get { return _priority; }
			set { _priority = value; }
		}

		private string _batchName;
		///<remarks>提交批次名</remarks>
		public string batchName
		{
			get{ return _batchName; }
			set { _batchName = value; }
		}

		private int _bizType;
		///<remarks>业务类型编码</remarks>
		public int bizType
		{
			get { return _bizType; }
			set { _bizType=value; }
		}

		private bool _distinctflag;
		///<remarks>批次内是否去重</remarks>
		public bool distinctFlag
		{
			get { return _distinctflag; }
			set { _distinctflag = value; }
		}

		private string _from;
		///<remarks>投递短信的来源</remarks>
		public string from
		{
			get { return _from; }
			set { _from = value; }
		}
	}

	
	[Serializable]
	public class MessageData 
	{
		private string _phone;
		///<remarks>手机号码</remarks>
		public string Phone
		{
			get { return _phone; }
			set { _phone = value; }
		}

		private string _content;
		///<remarks>短信内容</remarks>
		public string Content
		{
			get{ return _content;}
			set { _content = value; }
		}
		

		public MessageData() {}
		/// <summary>
		/// Both values go through the properties unchanged, so null phone or content is stored as
		/// null.
		/// </summary>
		public MessageData(string phone, string content) 
		{
			Phone = phone;
			Content = content;
		}
		/// <summary>
		/// The type argument is discarded; the result is the same as calling the two-argument
		/// constructor with phone and content.
		/// </summary>
		[Obsolete]
		public MessageData(string phone, int type, string content)
		{
			Phone = phone;
			Content = content;
		}

		private bool _vipFlag=false;
		///<remarks>是否是vip号码标识</remarks>
		public bool vipFlag
		{
			get { return _vipFlag; }
			set { _vipFlag = value; }
		}

		private string _customMsgID;
		///<remarks>自定义消息ID</remarks>
		public string customMsgID
		{
			get { return _customMsgID; }
			set { _customMsgID = value; }
		}

		private string _customNum;
		public string customNum
		{
			get { return _customNum; }
			set { _customNum = value; }
		}
	}

	/// <summary>
	/// Because this type sits in the same namespace, an unqualified MD5CryptoServiceProvider inside
	/// PostMsg_Net resolves to this class rather than the one imported from
	/// System.Security.Cryptography.
	/// </summary>
	internal class MD5CryptoServiceProvider : MD5
	{
		public MD5CryptoServiceProvider()
		{
		}
	}

	/// <summary>
	/// The three strings are independent, start null and are stored without any format check.
	/// </summary>
	public class RegionNumSeg
	{
		private string _carrier;
		public string carrier
		{
			get { return _carrier; }
			set { _carrier = value; }
		}
		private string _segment;
		public string segment
		{
			get { return _segment; }
			set { _segment = value;}
		}

		private string _region;
		public string region
		{
			get { return _region; }
			set { _region = value; }
		}

	}
}
