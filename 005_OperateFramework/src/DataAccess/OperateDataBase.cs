/*
 * Runs stored procedures on SQL Server through a connection string given to the constructor. The
 * parameter factory methods delegate to the other assembly's ModifyDataBase. RunProc executes
 * without reading results. The FillDataSet overloads share Fill, and Fill returns the result in a
 * DataSet table named "table". CreateCommand makes every command a stored-procedure call.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace OperateFramework.DataAccess
{
	/// <summary>
	/// 执行存储过程的帮助类（参数由 002 的 ModifyDataBase 生成），连接串由调用者给出；查询结果表名为 "table"。
	/// </summary>
	public class OperateDataBase
	{
		private string connString;

		public OperateDataBase(string connString)
		{
			this.connString = connString;
		}

		public SqlParameter MakeInParam(string ParamName, SqlDbType DbType, int Size, object Value)
		{
			// global:: is needed because this class's own namespace, OperateFramework.DataAccess,
			// would otherwise take the DataAccess name.
			return new global::DataAccess.ModifyDataBase().MakeInParam(ParamName, DbType, Size, Value);
		}

		public SqlParameter MakeOutParam(string ParamName, SqlDbType DbType, int Size)
		{
			return new global::DataAccess.ModifyDataBase().MakeOutParam(ParamName, DbType, Size);
		}

		public void RunProc(string procName, SqlParameter[] prams)
		{
			using (SqlConnection con = new SqlConnection(connString))
			{
				SqlCommand cmd = CreateCommand(con, procName, prams);
				con.Open();
				cmd.ExecuteNonQuery();
				// Clearing detaches the SqlParameter objects, which can belong to only one
				// command's collection at a time, so the caller may reuse the same array.
				cmd.Parameters.Clear();
			}
		}

		public DataSet FillDataSet(string procName)
		{
			return Fill(connString, procName, null);
		}

		public DataSet FillDataSet(string procName, SqlParameter[] prams)
		{
			return Fill(connString, procName, prams);
		}

		/// <summary>
		/// 在另一个数据库（如站点数据库）上执行无参数的存储过程。
		/// </summary>
		public DataSet FillDataSet(string connString, string procName)
		{
			return Fill(connString, procName, null);
		}

		private static DataSet Fill(string connString, string procName, SqlParameter[] prams)
		{
			using (SqlConnection con = new SqlConnection(connString))
			{
				SqlCommand cmd = CreateCommand(con, procName, prams);
				DataSet ds = new DataSet();
				// The adapter opens and closes the connection itself, so Fill never calls Open;
				// the rows are loaded under the table name "table".
				new SqlDataAdapter(cmd).Fill(ds, "table");
				cmd.Parameters.Clear();
				return ds;
			}
		}

		private static SqlCommand CreateCommand(SqlConnection con, string procName, SqlParameter[] prams)
		{
			SqlCommand cmd = new SqlCommand(procName, con);
			cmd.CommandType = CommandType.StoredProcedure;
			if (prams != null)
			{
				foreach (SqlParameter param in prams)
				{
					cmd.Parameters.Add(param);
				}
			}
			return cmd;
		}
	}
}
