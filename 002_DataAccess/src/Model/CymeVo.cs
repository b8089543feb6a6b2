/*
 * Stores file-collection tasks in the CymeVo table, keeping each task's submitter list as XML text
 * in its Users column. Add, Update and Delete write through SQL text; Add runs through
 * GetData.FillDataSet so that the same batch can select scope_identity() and return the new ID.
 * Params turns a task into parameters, serializing Users with one shared XmlSerializer. Read does
 * the reverse for each row that Get and Gets return, setting only properties whose columns are
 * present, so a page fetched with a narrower column list leaves the rest at their defaults.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Xml.Serialization;

namespace DataAccess.Model
{
	/// <summary>
	/// Stored as its integer value in the IsOver column; Read casts the number back without a range
	/// check, so any other stored number becomes an unnamed enum value.
	/// </summary>
	public enum CymeVoIsOver
	{
		UnOver = 0,
		Over = 1,
		停止 = 2
	}

	/// <summary>
	/// 收集任务的一个提交人（来自任务的 users.xml）
	/// </summary>
	[Serializable]
	public class CymeVoUsers
	{
		public int ID { get; set; }
		public string UserName { get; set; }
		public string SchoolName { get; set; }
		public string Region { get; set; }
		public bool IsSubmit { get; set; }
		public DateTime SubmitTime { get; set; }
	}

	/// <summary>
	/// 文件收集任务（CymeVo 表；提交人名单以 XML 存在 Users 列），任务文件在 images/CymeVo/&lt;ID&gt;/。
	/// </summary>
	public class CymeVo
	{
		public int ID { get; set; }
		public string Title { get; set; }
		public int UserID { get; set; }
		public int BigClassID { get; set; }
		public string FileName { get; set; }
		public string FileExtension { get; set; }
		public DateTime JoinTime { get; set; }
		public string Memo { get; set; }
		public CymeVoIsOver IsOver { get; set; }
		/// <summary>
		/// Set to an empty list by the constructor; Read replaces it only when the Users cell holds
		/// text.
		/// </summary>
		public List<CymeVoUsers> Users { get; set; }

		public CymeVo()
		{
			Users = new List<CymeVoUsers>();
		}

		/// <summary>
		/// One instance is built once and used both ways, serializing in Params and deserializing
		/// in Read, so the XML written has the same root type as the XML read back.
		/// </summary>
		private static readonly XmlSerializer usersXml = new XmlSerializer(typeof(List<CymeVoUsers>));

		/// <summary>
		/// 新增任务，返回新编号
		/// </summary>
		public static int Add(CymeVo item)
		{
			DataSet ds = new GetData().FillDataSet("insert into CymeVo (Title, UserID, BigClassID, FileName, FileExtension, JoinTime, Memo, IsOver, Users) " +
				"values (@Title, @UserID, @BigClassID, @FileName, @FileExtension, @JoinTime, @Memo, @IsOver, @Users); select cast(scope_identity() as int)",
				CommandType.Text, Params(item));
			// The insert produces no result set, so the scope_identity() select is the first
			// table, and its single cell is the new ID.
			return Convert.ToInt32(ds.Tables[0].Rows[0][0]);
		}

		public static void Update(CymeVo item)
		{
			new ModifyDataBase().RunProcForText("update CymeVo set Title=@Title, UserID=@UserID, BigClassID=@BigClassID, FileName=@FileName, " +
				"FileExtension=@FileExtension, JoinTime=@JoinTime, Memo=@Memo, IsOver=@IsOver, Users=@Users where ID=@ID", Params(item));
		}

		public static void Delete(CymeVo item)
		{
			new ModifyDataBase().RunProcForText("delete from CymeVo where ID=@ID", new SqlParameter[] { new SqlParameter("@ID", item.ID) });
		}

		/// <summary>
		/// 按编号取任务；没有时为 null
		/// </summary>
		public static CymeVo Get(int id)
		{
			DataSet ds = new GetData().FillDataSet("select * from CymeVo where ID=@ID", CommandType.Text, new SqlParameter("@ID", id));
			return ds.Tables[0].Rows.Count == 0 ? null : Read(ds.Tables[0].Rows[0]);
		}

		/// <summary>
		/// 分页列出任务（where 为调用处给出的条件，orderBy 为空时按编号倒序，fields 为空时取全部列）
		/// </summary>
		public static List<CymeVo> Gets(int pageIndex, int pageSize, string where, string orderBy, string fields, out int recordCount, out int pageCount)
		{
			string condition = string.IsNullOrEmpty(where) ? "" : " where " + where;
			string order = string.IsNullOrEmpty(orderBy) ? "ID desc" : orderBy;
			string columns = string.IsNullOrEmpty(fields) ? "*" : fields;
			DataSet count = new GetData().FillDataSet("select count(*) from CymeVo" + condition, CommandType.Text, null);
			recordCount = Convert.ToInt32(count.Tables[0].Rows[0][0]);
			// This is ceiling division: 45 records with pageSize 20 give (45 + 19) / 20 = 3 pages.
			// A zero or negative pageSize yields 0 pages instead of dividing by zero.
			pageCount = pageSize <= 0 ? 0 : (recordCount + pageSize - 1) / pageSize;
			// row_number() numbers the filtered rows in the requested order, and the page is rowNo
			// in (first, last], with pageIndex counting from 1. For example, pageIndex 2 with
			// pageSize 20 selects rowNo 21 to 40. Read ignores the extra rowNo column.
			DataSet ds = new GetData().FillDataSet("select * from (select " + columns + ", row_number() over (order by " + order + ") as rowNo from CymeVo" + condition +
				") t where rowNo > @first and rowNo <= @last order by rowNo", CommandType.Text,
				new SqlParameter("@first", (pageIndex - 1) * pageSize), new SqlParameter("@last", pageIndex * pageSize));
			List<CymeVo> list = new List<CymeVo>();
			foreach (DataRow dr in ds.Tables[0].Rows)
			{
				list.Add(Read(dr));
			}
			return list;
		}

		private static SqlParameter[] Params(CymeVo item)
		{
			StringWriter users = new StringWriter();
			// A null Users list is written as an empty serialized list, so rows saved here never
			// have a blank Users cell.
			usersXml.Serialize(users, item.Users ?? new List<CymeVoUsers>());
			// @ID is bound even for Add, whose insert does not use it; null strings are stored as
			// empty text.
			return new SqlParameter[] {
				new SqlParameter("@ID", item.ID),
				new SqlParameter("@Title", item.Title ?? ""),
				new SqlParameter("@UserID", item.UserID),
				new SqlParameter("@BigClassID", item.BigClassID),
				new SqlParameter("@FileName", item.FileName ?? ""),
				new SqlParameter("@FileExtension", item.FileExtension ?? ""),
				new SqlParameter("@JoinTime", item.JoinTime),
				new SqlParameter("@Memo", item.Memo ?? ""),
				new SqlParameter("@IsOver", (int)item.IsOver),
				new SqlParameter("@Users", users.ToString()) };
		}

		private static CymeVo Read(DataRow dr)
		{
			CymeVo item = new CymeVo();
			DataColumnCollection c = dr.Table.Columns;
			if (c.Contains("ID")) item.ID = Convert.ToInt32(dr["ID"]);
			if (c.Contains("Title")) item.Title = dr["Title"].ToString();
			if (c.Contains("UserID")) item.UserID = Convert.ToInt32(dr["UserID"]);
			if (c.Contains("BigClassID")) item.BigClassID = Convert.ToInt32(dr["BigClassID"]);
			if (c.Contains("FileName")) item.FileName = dr["FileName"].ToString();
			if (c.Contains("FileExtension")) item.FileExtension = dr["FileExtension"].ToString();
			if (c.Contains("JoinTime")) item.JoinTime = Convert.ToDateTime(dr["JoinTime"]);
			if (c.Contains("Memo")) item.Memo = dr["Memo"].ToString();
			if (c.Contains("IsOver")) item.IsOver = (CymeVoIsOver)Convert.ToInt32(dr["IsOver"]);
			// A NULL cell reads as empty text through DBNull's ToString, so blank and NULL Users
			// cells both skip deserialization and keep the constructor's empty list.
			if (c.Contains("Users") && dr["Users"].ToString() != "")
			{
				item.Users = (List<CymeVoUsers>)usersXml.Deserialize(new StringReader(dr["Users"].ToString()));
			}
			return item;
		}
	}
}
