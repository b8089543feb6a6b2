/*
 * Plain data classes for the SMS gateway's results, account, business types, incoming messages and
 * delivery reports. Each is a set of public read-write properties over private fields, with no
 * validation, parsing or defaults of its own. Times such as startTime and endTime stay strings.
 * All classes except GsmsResponse carry [Serializable], so binary or other runtime serialization
 * can persist or copy their private fields.
 */
using System;

namespace PostMsg_Net
{
	/// <summary>
	/// 提交结果
	/// </summary>
	public class GsmsResponse
	{
		/// <summary>
		/// Whatever code the submit call returned; these types assign no meaning to it.
		/// </summary>
		private int _result;
		public int result { get { return _result; } set { _result = value; } }

		private Guid _uuid;
		/// <summary>
		/// Guid.Empty until set.
		/// </summary>
		public Guid uuid { get { return _uuid; } set { _uuid = value; } }

		private string _message;
		public string message { get { return _message; } set { _message = value; } }

		private string _attributes;
		public string attributes { get { return _attributes; } set { _attributes = value; } }
	}

	/// <summary>
	/// 业务类型
	/// </summary>
	[Serializable]
	public class BusinessType
	{
		private int _id;
		public int id { get { return _id; } set { _id = value; } }

		private string _name;
		public string name { get { return _name; } set { _name = value; } }

		private int _priority;
		public int priority { get { return _priority; } set { _priority = value; } }

		/// <summary>
		/// Kept as text, like endTime; no format is checked here.
		/// </summary>
		private string _startTime;
		public string startTime { get { return _startTime; } set { _startTime = value; } }

		private string _endTime;
		public string endTime { get { return _endTime; } set { _endTime = value; } }

		private string _extendFlag;
		public string extendFlag { get { return _extendFlag; } set { _extendFlag = value; } }

		private string _state;
		public string state { get { return _state; } set { _state = value; } }

		/// <summary>
		/// Null until assigned; there is no empty default array.
		/// </summary>
		private BindChannel[] _bindChs;
		///<remarks>绑定通道</remarks>
		public BindChannel[] bindChs { get { return _bindChs; } set { _bindChs = value; } }
	}

	/// <summary>
	/// 账户信息
	/// </summary>
	[Serializable]
	public class AccountInfo
	{
		private string _name;
		public string name { get { return _name; } set { _name = value; } }

		private string _account;
		public string account { get { return _account; } set { _account = value; } }

		private string _identify;
		public string identify { get { return _identify; } set { _identify = value; } }

		private string _state;
		public string state { get { return _state; } set { _state = value; } }

		private string _reserve;
		public string reserve { get { return _reserve; } set { _reserve = value; } }

		private string _userbrief;
		///<remarks>签名</remarks>
		public string userbrief { get { return _userbrief; } set { _userbrief = value; } }

		/// <summary>
		/// Null until assigned.
		/// </summary>
		private string[] _bizNames;
		public string[] bizNames { get { return _bizNames; } set { _bizNames = value; } }

		/// <summary>
		/// Amounts are whole units of fen, so 1000 means 10 yuan; int keeps them exact.
		/// </summary>
		private int _remainFee;
		///<remarks>账户余额(分)</remarks>
		public int remainFee { get { return _remainFee; } set { _remainFee = value; } }

		private int _alertFee;
		///<remarks>报警余额(分)</remarks>
		public int alertFee { get { return _alertFee; } set { _alertFee = value; } }

		private string _specNumber;
		///<remarks>特服号，逗号分隔</remarks>
		public string specNumber { get { return _specNumber; } set { _specNumber = value; } }
	}

	/// <summary>
	/// 上行短信
	/// </summary>
	[Serializable]
	public class MOMsg
	{
		/// <summary>
		/// The phone number is kept as text, so leading zeros and prefixes stay as they are.
		/// </summary>
		private string _phone;
		public string phone { get { return _phone; } set { _phone = value; } }

		private string _content;
		public string content { get { return _content; } set { _content = value; } }

		private int _msgType;
		public int msgType { get { return _msgType; } set { _msgType = value; } }

		private string _specNumber;
		public string specNumber { get { return _specNumber; } set { _specNumber = value; } }

		private string _serviceType;
		public string serviceType { get { return _serviceType; } set { _serviceType = value; } }

		/// <summary>
		/// DateTime.MinValue until set, and DateTimeKind is not adjusted.
		/// </summary>
		private DateTime _receiveTime;
		public DateTime receiveTime { get { return _receiveTime; } set { _receiveTime = value; } }
	}

	/// <summary>
	/// 下行回执
	/// </summary>
	[Serializable]
	public class MTResponse
	{
		/// <summary>
		/// The property is named batchID while its field is _batchid; serializers that read fields
		/// see the lowercase name.
		/// </summary>
		private Guid _batchid;
		public Guid batchID { get { return _batchid; } set { _batchid = value; } }

		private string _msgid;
		public string msgID { get { return _msgid; } set { _msgid = value; } }

		/// <summary>
		/// A string the sender can supply to match this report to its own message, next to the
		/// gateway's msgID.
		/// </summary>
		private string _custommsgid;
		public string customMsgID { get { return _custommsgid; } set { _custommsgid = value; } }

		private int _state;
		public int state { get { return _state; } set { _state = value; } }

		private string _phone;
		public string phone { get { return _phone; } set { _phone = value; } }

		/// <summary>
		/// The total and number are plain ints with no check that number stays within total.
		/// </summary>
		private int _total;
		public int total { get { return _total; } set { _total = value; } }

		private int _number;
		public int number { get { return _number; } set { _number = value; } }

		/// <summary>
		/// DateTime.MinValue until set.
		/// </summary>
		private DateTime _submitresptime;
		public DateTime submitRespTime { get { return _submitresptime; } set { _submitresptime = value; } }

		private string _originresult;
		public string originResult { get { return _originresult; } set { _originresult = value; } }

		private string _reserve;
		public string reserve { get { return _reserve; } set { _reserve = value; } }
	}
}
