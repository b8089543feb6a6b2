/*
 * A set of properties for one user application with no validation or conversion, so rules on
 * required fields or formats are applied by whoever fills or stores it.
 */
using System;

namespace DataAccess.Model
{
	/// <summary>
	/// 用户申请（userApply 表的一行）。
	/// </summary>
	public class UserApply
	{
		public int PkId { get; set; }
		public int UnitType { get; set; }
		public string UnitName { get; set; }
		public string IBE { get; set; }
		public string UserName { get; set; }
		public string Password { get; set; }
		public string Province { get; set; }
		public string City { get; set; }
		public string County { get; set; }
		public string Phone { get; set; }
		public string Email { get; set; }
		public string Memo { get; set; }
		public bool AllowSendSms { get; set; }
		public bool AllowSmsRemind { get; set; }
	}
}
