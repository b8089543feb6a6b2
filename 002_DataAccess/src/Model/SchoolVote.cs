/*
 * Pages survey topics and the questions under them for outside listing. Both list methods call
 * Page with a table name and a column list that renames each table's columns to pkId, Title and
 * ParentId. Deserialize can therefore turn either result into SchoolVote items, with topics always
 * carrying ParentId 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DataAccess.Model
{
	/// <summary>
	/// 网上调查对外列表的一项：一级为调查专题（questionnaireSpecial），二级为专题下的问题（question，ParentId 为专题）。
	/// </summary>
	public class SchoolVote
	{
		public int PkId { get; set; }
		public string Title { get; set; }
		public int ParentId { get; set; }

		public static DataSet ListFirstResear(int pageSize, int pageIndex, out int pageCount, out int recordCount)
		{
			return Page("questionnaireSpecial", "pkId, questionnaireSpecialName as Title, 0 as ParentId", pageSize, pageIndex, out pageCount, out recordCount);
		}

		public static DataSet ListSecondResear(int pageSize, int pageIndex, out int pageCount, out int recordCount)
		{
			return Page("question", "pkId, questionName as Title, questionnaireSpecialId as ParentId", pageSize, pageIndex, out pageCount, out recordCount);
		}

		public static SchoolVote[] Deserialize(DataTable dt)
		{
			List<SchoolVote> list = new List<SchoolVote>();
			foreach (DataRow dr in dt.Rows)
			{
				// Expects the renamed columns that Page produces; a table lacking pkId, Title or
				// ParentId makes the DataRow indexer throw.
				list.Add(new SchoolVote { PkId = Convert.ToInt32(dr["pkId"]), Title = dr["Title"].ToString(), ParentId = Convert.ToInt32(dr["ParentId"]) });
			}
			return list.ToArray();
		}

		// 按 pkId 倒序分页（pageIndex 从 1 起）
		private static DataSet Page(string table, string columns, int pageSize, int pageIndex, out int pageCount, out int recordCount)
		{
			// recordCount covers the whole table; pageCount rounds up, so 41 rows at pageSize 20
			// give 3 pages, and a non-positive pageSize gives 0.
			recordCount = Convert.ToInt32(new GetData().FillDataSet("select count(*) from " + table, CommandType.Text, null).Tables[0].Rows[0][0]);
			pageCount = pageSize <= 0 ? 0 : (recordCount + pageSize - 1) / pageSize;
			// Rows are numbered newest first by pkId, and the page is rowNo in (first, last]; for
			// example, pageIndex 1 with pageSize 10 returns rowNo 1 to 10.
			return new GetData().FillDataSet("select * from (select " + columns + ", row_number() over (order by pkId desc) as rowNo from " + table +
				") t where rowNo > @first and rowNo <= @last order by rowNo", CommandType.Text,
				new SqlParameter("@first", (pageIndex - 1) * pageSize), new SqlParameter("@last", pageIndex * pageSize));
		}
	}
}
