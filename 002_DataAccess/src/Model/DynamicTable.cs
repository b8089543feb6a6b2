/*
 * Instance methods that pass a dynamic-table record to ModifyData for insert, delete a record by
 * table name, and read the list back through GetData; the three properties describe one record.
 */
using System;
using System.Data;

namespace DataAccess.Model
{
	/// <summary>
	/// 动态建表记录（信息查询导入建的表）。
	/// </summary>
	public class DynamicTable
	{
		public int PkId { get; set; }
		public string TableName { get; set; }
		public string CreateTable { get; set; }

		public int DynamicTableInsert(DynamicTable dynamicTable)
		{
			return new ModifyData().DynamicTableInsert(dynamicTable);
		}

		public void DynamicTableDelete(string tableName)
		{
			new ModifyData().DynamicTableDelete(tableName);
		}

		public DataSet DynamicTableList()
		{
			return new GetData().DynamicTableList();
		}
	}
}
