/*
 * A serializable set of properties for one contribution with no logic of its own; mapping to the
 * siteContribute table and any checks are done by the code that fills or stores it.
 */
using System;

namespace DataAccess.Model
{
	/// <summary>
	/// 投稿（siteContribute 表的一行），也是投稿 web 服务的参数。
	/// </summary>
	[Serializable]
	public class SiteContribute
	{
		public int PkId { get; set; }
		public string IntactTitle { get; set; }
		public string Author { get; set; }
		public string AuthorMail { get; set; }
		public string CopyFrom { get; set; }
		public string CopyFromLink { get; set; }
		public string About { get; set; }
		public int PageType { get; set; }
		public int AutoPageCharNum { get; set; }
		public string Content { get; set; }
		public DateTime UpdateTime { get; set; }
		public int State { get; set; }
		public int BigClassId { get; set; }
		public string UpdateIp { get; set; }
		public string AuditRemark { get; set; }
		public string UserName { get; set; }
		public int NewsId { get; set; }
		public int OriginalNewsId { get; set; }
	}
}
