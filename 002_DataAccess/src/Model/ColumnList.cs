/*
 * Reads and writes the per-module rows of the ColumnList table. Search and GetAllColumnList go
 * through Read, which runs a query via GetData.FillDataSet and maps each row. Insert and Update go
 * through Write, which binds all three properties as parameters for ModifyDataBase.RunProcForText.
 * BigClassID identifies the row: Update matches on it and changes only MenuID and ChannelID.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DataAccess.Model
{
	/// <summary>
	/// 栏目列表模块的设置（ColumnList 表：BigClassID 所属模块、MenuID 显示的菜单、ChannelID 所在频道）。
	/// </summary>
	public class ColumnList
	{
		public int BigClassID { get; set; }
		public int MenuID { get; set; }
		public int ChannelID { get; set; }

		public ColumnList()
		{
		}

		public ColumnList(int bigClassId, int menuId)
		{
			BigClassID = bigClassId;
			MenuID = menuId;
		}

		/// <summary>
		/// 模块的设置；没有设置时为 null
		/// </summary>
		public static ColumnList Search(int bigClassId)
		{
			IList<ColumnList> list = Read("select * from ColumnList where BigClassID=@BigClassID", new SqlParameter("@BigClassID", bigClassId));
			// Only the first matching row is returned; if several rows share a BigClassID, the
			// others are ignored.
			return list.Count == 0 ? null : list[0];
		}

		public static IList<ColumnList> GetAllColumnList()
		{
			return Read("select * from ColumnList order by BigClassID", null);
		}

		public static void Insert(ColumnList column)
		{
			Write("insert into ColumnList (BigClassID, MenuID, ChannelID) values (@BigClassID, @MenuID, @ChannelID)", column);
		}

		public static void Update(ColumnList column)
		{
			Write("update ColumnList set MenuID=@MenuID, ChannelID=@ChannelID where BigClassID=@BigClassID", column);
		}

		private static IList<ColumnList> Read(string sql, SqlParameter param)
		{
			List<ColumnList> list = new List<ColumnList>();
			// A null param becomes a null parameter array, which is how GetAllColumnList runs its
			// query with no parameters.
			DataSet ds = new GetData().FillDataSet(sql, CommandType.Text, param == null ? null : new SqlParameter[] { param });
			foreach (DataRow dr in ds.Tables[0].Rows)
			{
				ColumnList c = new ColumnList(System.Convert.ToInt32(dr["BigClassID"]), System.Convert.ToInt32(dr["MenuID"]));
				// A NULL ChannelID is read as 0, so such a row comes back with 0, and Update
				// writes 0 back unless the caller changes it.
				c.ChannelID = dr["ChannelID"] == System.DBNull.Value ? 0 : System.Convert.ToInt32(dr["ChannelID"]);
				list.Add(c);
			}
			return list;
		}

		private static void Write(string sql, ColumnList column)
		{
			// The same three parameters serve both statements: the insert fills all three columns,
			// and the update uses @BigClassID only in its where clause.
			new ModifyDataBase().RunProcForText(sql, new SqlParameter[] {
				new SqlParameter("@BigClassID", column.BigClassID),
				new SqlParameter("@MenuID", column.MenuID),
				new SqlParameter("@ChannelID", column.ChannelID) });
		}
	}
}
