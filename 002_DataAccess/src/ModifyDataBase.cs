/*
 * Runs SQL commands and queries against the configured databases. Every public runner in
 * ModifyDataBase goes through Run, which opens a new connection per call, executes once with
 * ExecuteNonQuery, and closes the connection; RunProcASPAPP alone uses the ASP connection string.
 * MakeParam builds parameters for both classes, and Database.ExecuteDataset fills a DataSet
 * through a SqlDataAdapter on the main connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DataAccess
{
	/// <summary>
	/// 执行存储过程/SQL 的帮助类：ModifyData 的全部写操作经此执行。
	/// </summary>
	public class ModifyDataBase
	{
		public SqlParameter MakeInParam(string ParamName, SqlDbType DbType, int Size, object Value)
		{
			return MakeParam(ParamName, DbType, Size, ParameterDirection.Input, Value);
		}

		public SqlParameter MakeOutParam(string ParamName, SqlDbType DbType, int Size)
		{
			return MakeParam(ParamName, DbType, Size, ParameterDirection.Output, null);
		}

		internal static SqlParameter MakeParam(string ParamName, SqlDbType DbType, int Size, ParameterDirection Direction, object Value)
		{
			// A Size of 0 or less leaves the size to the type, which suits fixed-size types such
			// as int.
			SqlParameter param = Size > 0 ? new SqlParameter(ParamName, DbType, Size) : new SqlParameter(ParamName, DbType);
			param.Direction = Direction;
			// An output parameter gets a value only if one is given. Otherwise a null value
			// becomes DBNull.Value, so the parameter is still sent as SQL NULL instead of being
			// left out.
			if (Direction != ParameterDirection.Output || Value != null)
			{
				param.Value = Value == null ? DBNull.Value : Value;
			}
			return param;
		}

		public void RunProc(string procName, SqlParameter[] prams)
		{
			Run(SystemFramework.ApplicationConfiguration.Dsn, CommandType.StoredProcedure, procName, prams);
		}

		/// <summary>
		/// 执行存储过程，返回输出参数 @count 的值。
		/// </summary>
		public int RunProce(string procName, SqlParameter[] prams)
		{
			Run(SystemFramework.ApplicationConfiguration.Dsn, CommandType.StoredProcedure, procName, prams);
			foreach (SqlParameter param in prams)
			{
				// @count is matched case-insensitively and only when its direction is not Input,
				// so the caller must add it as Output, InputOutput or ReturnValue. If it is
				// missing or NULL, the method returns 0.
				if (string.Compare(param.ParameterName, "@count", true) == 0 && param.Direction != ParameterDirection.Input)
				{
					return param.Value == DBNull.Value ? 0 : Convert.ToInt32(param.Value);
				}
			}
			return 0;
		}

		public void RunProcForText(string sql, SqlParameter[] prams)
		{
			Run(SystemFramework.ApplicationConfiguration.Dsn, CommandType.Text, sql, prams);
		}

		public void RunProcASPAPP(string procName, SqlParameter[] prams)
		{
			Run(SystemFramework.ApplicationConfiguration.DsnASP, CommandType.StoredProcedure, procName, prams);
		}

		private static void Run(string connectionString, CommandType type, string text, SqlParameter[] prams)
		{
			using (SqlConnection con = new SqlConnection(connectionString))
			{
				SqlCommand cmd = new SqlCommand(text, con);
				cmd.CommandType = type;
				if (prams != null)
				{
					foreach (SqlParameter param in prams)
					{
						cmd.Parameters.Add(param);
					}
				}
				con.Open();
				cmd.ExecuteNonQuery();
				// Clearing detaches the parameters so that the same SqlParameter objects can be
				// added to another command later, since a parameter can belong to only one
				// collection at a time; output values stay readable on the objects.
				cmd.Parameters.Clear();
			}
		}
	}

	/// <summary>
	/// 站点数据库的静态入口：连接串与查询。
	/// </summary>
	public class Database
	{
		public static string ConnectionString
		{
			get { return SystemFramework.ApplicationConfiguration.Dsn; }
		}

		public static SqlParameter MakeInParam(string ParamName, SqlDbType DbType, int Size, object Value)
		{
			return ModifyDataBase.MakeParam(ParamName, DbType, Size, ParameterDirection.Input, Value);
		}

		public static DataSet ExecuteDataset(CommandType commandType, string commandText, params SqlParameter[] commandParameters)
		{
			using (SqlConnection con = new SqlConnection(ConnectionString))
			{
				SqlCommand cmd = new SqlCommand(commandText, con);
				cmd.CommandType = commandType;
				if (commandParameters != null)
				{
					foreach (SqlParameter param in commandParameters)
					{
						cmd.Parameters.Add(param);
					}
				}
				DataSet ds = new DataSet();
				// Fill opens and closes the connection itself, so no explicit Open is needed.
				new SqlDataAdapter(cmd).Fill(ds);
				cmd.Parameters.Clear();
				return ds;
			}
		}
	}
}
