/*
 * Reads data for the site's pages and admin screens from SQL Server into DataSets, or builds
 * SELECT text that callers run themselves. Most queries go through one SqlDataAdapter created in
 * the constructor. A FillDataSet overload sets the text and command type on its SelectCommand,
 * adds typed parameters, calls Fill and then disposes the adapter, and the Disposed handler puts a
 * fresh command and connection back so the next call starts clean. The many small wrappers either
 * name a stored procedure or compose SQL, and they choose an overload purely by the types of the
 * values they pass; the string-returning wrappers all reuse one shared StringBuilder. A second
 * connection string, DsnASP, serves the FillDataSetASPAPP overloads and DeleteRow, which build
 * their own adapter or command on every call.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DataAccess
{
	/// <summary>
	/// Summary description for GetData.
	/// </summary>
	public class GetData
	{
		/// <summary>
		/// Scratch SQL text for the few methods that assign it just before running it. Several
		/// other methods declare a local named strSql, which hides this field inside those methods,
		/// so only the assigning methods ever touch it.
		/// </summary>
		private string strSql;
        /// <summary>
        /// Shared builder for composed SQL. Every method that uses it first clears it with
        /// Remove(0, Length) and then appends. The string-returning methods hand back ToString(),
        /// which is a separate string, so clearing and reusing the builder later does not change
        /// text that was already returned.
        /// </summary>
        private StringBuilder strbSql = new StringBuilder();
        /// <summary>
        /// The adapter behind every FillDataSet, FillDataSetForText, FillDataSetAbout and
        /// FillDataSetRef call. It is assigned only in the constructor and never replaced. Only its
        /// SelectCommand changes, through the Disposed handler, so each query's parameters are left
        /// on a discarded command and never reach the next query.
        /// </summary>
        private SqlDataAdapter dsCommand;
        /// <summary>
        /// Adapter for the DsnASP database. Each FillDataSetASPAPP overload assigns a new adapter
        /// here before use, so this field needs no reset handler, unlike dsCommand.
        /// </summary>
        private SqlDataAdapter dsCommandASPAPP;
		/// <summary>
		/// Readies dsCommand with an empty SelectCommand bound to a new, unopened connection built
		/// from the Dsn setting. DataAdapter.Fill opens a closed connection itself and closes it
		/// again afterwards, which is why no method here calls Open on this connection.
		/// </summary>
		public GetData()
		{
            dsCommand = new SqlDataAdapter();
			dsCommand.SelectCommand = new SqlCommand();
            // The connection string is read here for the first command. The Disposed handler reads
            // it again for every replacement command.
            dsCommand.SelectCommand.Connection = new SqlConnection(SystemFramework.ApplicationConfiguration.Dsn);
            // each query disposes the adapter, which drops its command: the next query on this object gets a new one
            dsCommand.Disposed += delegate { dsCommand.SelectCommand = new SqlCommand(); dsCommand.SelectCommand.Connection = new SqlConnection(SystemFramework.ApplicationConfiguration.Dsn); };
		}

		#region Method to implement

		/// <summary>
		/// Runs a parameterless stored procedure and returns each of its result sets as a table of
		/// a new DataSet. The tables are named Table, Table1 and so on, in the order the procedure
		/// returns them.
		/// </summary>
		public DataSet FillDataSet(string commandText)
		{
			DataSet ds = new DataSet();
			SqlCommand command = dsCommand.SelectCommand;
			// commandText is a procedure name, not SQL. With CommandType.StoredProcedure,
			// SqlClient calls the procedure directly and passes the parameters collection as named
			// arguments.
			command.CommandText = commandText;
			command.CommandType = CommandType.StoredProcedure;
			// Fill opens the connection, reads every result set into ds, and closes the connection
			// again.
			dsCommand.Fill(ds);
			// Dispose has to come after Fill. It swaps a new SelectCommand into the adapter, while
			// the local command still refers to the old one.
			dsCommand.Dispose();
			return ds;
		}
		public DataSet FillDataSetForText(string commandText,string paramName,int paramValue)
		{
			DataSet ds = new DataSet();
			SqlCommand command = dsCommand.SelectCommand;
			command.CommandText = commandText;
			// Text rather than StoredProcedure, so commandText is executed as a SQL batch, with
			// the parameter declared alongside it.
			command.CommandType = CommandType.Text;
			// Declaring the parameter as Int sends the value typed and separate from the text, so
			// nothing is pasted into the SQL.
			command.Parameters.Add(paramName, SqlDbType.Int).Value = paramValue;
			dsCommand.Fill(ds);
			dsCommand.Dispose();
			return ds;
		}
        /// <summary>
        /// String form of the text runner, binding the value as VarChar(1000).
        /// SignUpTableByStringField and GetlibrariesTemplateByName use it.
        /// </summary>
        public DataSet FillDataSetForText(string commandText, string paramName, string paramValue)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.Text;
            // For a variable-length type, Size caps the input that is sent. A 1200-character value
            // would reach the server as its first 1000 characters.
            command.Parameters.Add(paramName, SqlDbType.VarChar,1000).Value = paramValue;
            dsCommand.Fill(ds);
            dsCommand.Dispose();
            return ds;
        }
		/// <summary>
		/// Stored-procedure form for one int argument. Most single-id lookups in this class land
		/// here, such as adminByPkId, GradeByPkId and MenuByBigClassId.
		/// </summary>
		public DataSet FillDataSet(string commandText,string paramName,int paramValue)
		{
			DataSet ds = new DataSet();
			SqlCommand command = dsCommand.SelectCommand;
			command.CommandText = commandText;
			command.CommandType = CommandType.StoredProcedure;
			command.Parameters.Add(paramName, SqlDbType.Int).Value = paramValue;
			dsCommand.Fill(ds);
			dsCommand.Dispose();
			return ds;
		}
        /// <summary>
        /// Chosen when the value's static type is long, as in LockIpByIp. The parameter is declared
        /// Float, so the procedure receives a floating-point number; integers up to 2^53 convert
        /// exactly.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName, long paramValue)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Add(paramName, SqlDbType.Float).Value = paramValue;
            dsCommand.Fill(ds);
            dsCommand.Dispose();
            return ds;
        }
		/// <summary>
		/// One VarChar(100) argument, used by adminByAdminName, UsersByName, BigClassByCode,
		/// pushNewsByType and similar lookups by name or code.
		/// </summary>
		public DataSet FillDataSet(string commandText,string paramName,string paramValue)
		{
			DataSet ds = new DataSet();
			SqlCommand command = dsCommand.SelectCommand;
			command.CommandText = commandText;
			command.CommandType = CommandType.StoredProcedure;
			// Strings longer than 100 characters are cut to 100 before they are sent, following
			// the Size rule.
			command.Parameters.Add(paramName, SqlDbType.VarChar, 100).Value = paramValue;
			dsCommand.Fill(ds);
			dsCommand.Dispose();
			return ds;
		}

		/// <summary>
		/// Two VarChar(100) arguments. adminByAdminNameAndPassword, UsersByNameForLogin,
		/// MessageBoardByNameAndPwd and GetSMSRecord bind here. The parameters are added in
		/// argument order, but the procedure matches them by name.
		/// </summary>
		public DataSet FillDataSet(string commandText,string paramName1,string paramValue1,string paramName2,string paramValue2)
		{
			DataSet ds = new DataSet();
			SqlCommand command = dsCommand.SelectCommand;
			command.CommandText = commandText;
			command.CommandType = CommandType.StoredProcedure;
			// Parameters.Add returns the SqlParameter it just created, so the single local param
			// is reused to set each value in turn.
			SqlParameter param=command.Parameters.Add(paramName1, SqlDbType.VarChar, 100);
			param.Value = paramValue1;
			param=command.Parameters.Add(paramName2, SqlDbType.VarChar, 100);
			param.Value = paramValue2;
			dsCommand.Fill(ds);
			dsCommand.Dispose();
			return ds;
		}
		/// <summary>
		/// A VarChar(250) followed by an Int. LayoutTemplateByName, CheckMenuSetName,
		/// pushNewsByNewsId, NewsByBigClassIds and GetRegServiceListByRegServiceCodeAndServiceId
		/// all have this string-then-int shape.
		/// </summary>
		public DataSet FillDataSet(string commandText,string paramName1,string paramValue1,string paramName2,int paramValue2)
		{
			DataSet ds = new DataSet();
			SqlCommand command = dsCommand.SelectCommand;
			command.CommandText = commandText;
			command.CommandType = CommandType.StoredProcedure;
			SqlParameter param=command.Parameters.Add(paramName1, SqlDbType.VarChar, 250);
			param.Value = paramValue1;
			// The 4 passed here is a byte size. Int is a fixed-size type, so the size has no
			// effect.
			param=command.Parameters.Add(paramName2, SqlDbType.Int, 4);
			param.Value = paramValue2;
			dsCommand.Fill(ds);
			dsCommand.Dispose();
			return ds;
		}
        /// <summary>
        /// Same shape as the string-and-int overload, plus a third Int that comes back as an
        /// output. MessageForwardByUserName uses it to return recordCount. The value the caller
        /// puts in the ref argument is never sent; the procedure only writes to it.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, string paramValue1, string paramName2, int paramValue2, string paramName3, ref int paramValue3)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.VarChar, 250);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int, 4);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.Int, 4);
            // Marked Output and given no Value, so nothing goes in for this parameter; the
            // procedure is expected to assign it.
            param.Direction = ParameterDirection.Output;
            dsCommand.Fill(ds);
            // SqlClient fills in output values only after the reader has been closed, which Fill
            // does once every result set has been read, so this read has to follow Fill. If the
            // procedure leaves the output NULL, Value is DBNull and the cast to int throws
            // InvalidCastException.
            paramValue3 = (int)command.Parameters[paramName3].Value;
            // The output is read before Dispose, so the value comes from the same command object
            // that ran the query.
            dsCommand.Dispose();
            return ds;
        }
		/// <summary>
		/// Three VarChar(100) arguments. UsersByNameAndPassword passes the user name, the password
		/// and the login IP here.
		/// </summary>
		public DataSet FillDataSet(string commandText,string paramName1,string paramValue1,string paramName2,string paramValue2,string paramName3,string paramValue3)
		{
			DataSet ds = new DataSet();
			SqlCommand command = dsCommand.SelectCommand;
			command.CommandText = commandText;
			command.CommandType = CommandType.StoredProcedure;
			SqlParameter param=command.Parameters.Add(paramName1, SqlDbType.VarChar, 100);
			param.Value = paramValue1;
			param=command.Parameters.Add(paramName2, SqlDbType.VarChar, 100);
			param.Value = paramValue2;
			param=command.Parameters.Add(paramName3, SqlDbType.VarChar, 100);
			param.Value = paramValue3;
			dsCommand.Fill(ds);
			dsCommand.Dispose();
			return ds;
		}

		/// <summary>
		/// Two Int arguments. This is the overload behind the many id-pair wrappers, such as
		/// MenuByPkIdAndGradeId, MenuAssign, ReviewByNewsIdAndPassed, FlashGameGetRank and
		/// WebResearSummary.
		/// </summary>
		public DataSet FillDataSet(string commandText,string paramName1,int paramValue1,string paramName2,int paramValue2)
		{
			DataSet ds = new DataSet();
			SqlCommand command = dsCommand.SelectCommand;
			command.CommandText = commandText;
			command.CommandType = CommandType.StoredProcedure;
			// No size is given because Int is fixed-size.
			SqlParameter param=command.Parameters.Add(paramName1, SqlDbType.Int);
			param.Value = paramValue1;
			param=command.Parameters.Add(paramName2, SqlDbType.Int);
			param.Value = paramValue2;
			dsCommand.Fill(ds);
			dsCommand.Dispose();
			return ds;
		}
        /// <summary>
        /// An Int followed by a VarChar(100). FlashGameGetScore, FlashGameGetScoreRecord and
        /// FlashGameGetScoreRecordRankByUserName pass a game id and a user name here.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, string paramValue2)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.VarChar, 100);
            param.Value = paramValue2;
            dsCommand.Fill(ds);
            dsCommand.Dispose();
            return ds;
        }
        /// <summary>
        /// Two Ints and a VarChar(100). BoardByBigClassIdAndDuplicatedPkId passes its
        /// duplicatedFrom text as the third value.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, int paramValue2, string paramName3, string paramValue3)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.VarChar, 100);
            param.Value = paramValue3;
            dsCommand.Fill(ds);
            dsCommand.Dispose();
            return ds;
        }
        /// <summary>
        /// Three Int arguments. This is the usual shape for the pkId, gradeId and gateId lookups,
        /// such as NewsByBeforePkId, PopWindowByPkId and MessageBoardByAfterPkId, and for the
        /// three-argument MenuByParentId.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, int paramValue2, string paramName3, int paramValue3)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.Int);
            param.Value = paramValue3;
            dsCommand.Fill(ds);
            dsCommand.Dispose();
            return ds;
        }
        /// <summary>
        /// Four Int arguments, used for example by AdByBigClassIdAndType,
        /// BoardByBigClassIdAndUserId, NewsByClick, MessageBoardBySearch and ArticleStatistics.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, int paramValue2, string paramName3, int paramValue3, string paramName4, int paramValue4)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.Int);
            param.Value = paramValue3;
            param = command.Parameters.Add(paramName4, SqlDbType.Int);
            param.Value = paramValue4;
            dsCommand.Fill(ds);
            dsCommand.Dispose();
            return ds;
        }
        /// <summary>
        /// Two Int inputs and two Int outputs. UserApplyList sends a page size and a page index and
        /// gets its page count and record count back through the two ref arguments.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, int paramValue2, string paramName3, ref int paramValue3, string paramName4, ref int paramValue4)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.Int);
            param.Direction = ParameterDirection.Output;
            param = command.Parameters.Add(paramName4, SqlDbType.Int);
            param.Direction = ParameterDirection.Output;
            dsCommand.Fill(ds);
            paramValue3 = (int)command.Parameters[paramName3].Value;
            // Each output is read separately after Fill. A NULL in either one makes its cast
            // throw.
            paramValue4 = (int)command.Parameters[paramName4].Value;
            dsCommand.Dispose();
            return ds;
        }
        /// <summary>
        /// Five Int arguments, for paged calls such as PopWindowByUserId, IncludePageByBigClassId,
        /// WebResearList and LatestMessageBoardByPassed.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, int paramValue2, string paramName3, int paramValue3, string paramName4, int paramValue4, string paramName5, int paramValue5)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.Int);
            param.Value = paramValue3;
            param = command.Parameters.Add(paramName4, SqlDbType.Int);
            param.Value = paramValue4;
            param = command.Parameters.Add(paramName5, SqlDbType.Int);
            param.Value = paramValue5;
            dsCommand.Fill(ds);
            dsCommand.Dispose();
            return ds;
        }
        /// <summary>
        /// An Int followed by a BigInt. WebResearVoteIPByPkId sends its long IP value here. Unlike
        /// the single-long overload, this one keeps the long as an integer type.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, long paramValue2)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param=command.Parameters.Add(paramName1, SqlDbType.Int);
            param.Value = paramValue1;
            // BigInt covers the full range of a C# long, so no value is narrowed.
            param=command.Parameters.Add(paramName2, SqlDbType.BigInt);
            param.Value = paramValue2;
            dsCommand.Fill(ds);
            dsCommand.Dispose();
            return ds;
        }
        #region FillDataSet9Param
        /// <summary>
        /// Six arguments: two Ints, a VarChar(100), and three more Ints. Which wrapper binds to an
        /// overload depends only on the pattern of value types it passes.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, int paramValue2, string paramName3, string paramValue3, string paramName4, int paramValue4, string paramName5, int paramValue5, string paramName6, int paramValue6)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.VarChar,100);
            param.Value = paramValue3;
            param = command.Parameters.Add(paramName4, SqlDbType.Int);
            param.Value = paramValue4;
            param = command.Parameters.Add(paramName5, SqlDbType.Int);
            param.Value = paramValue5;
            param = command.Parameters.Add(paramName6, SqlDbType.Int);
            param.Value = paramValue6;
            dsCommand.Fill(ds);
            dsCommand.Dispose();
            return ds;
        }
        /// <summary>
        /// Four Ints and a VarChar(200). TodayInHistoryByBigClassIdAndisImageNewsAndPassed binds
        /// here, so its happenDate string travels as VarChar(200).
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, int paramValue2, string paramName3, int paramValue3, string paramName4, int paramValue4, string paramName5, string paramValue5)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.Int);
            param.Value = paramValue3;
            param = command.Parameters.Add(paramName4, SqlDbType.Int);
            param.Value = paramValue4;
            // The string is the last argument here, so its size rule (200) differs from the 100
            // used by most other overloads.
            param = command.Parameters.Add(paramName5, SqlDbType.VarChar, 200);
            param.Value = paramValue5;
            dsCommand.Fill(ds);
            dsCommand.Dispose();
            return ds;
        }
        /// <summary>
        /// Six Ints and a VarChar(100). TodayInHistoryByBigClassIdAndpassed binds here, with
        /// happenDate as the string.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, int paramValue2, string paramName3, int paramValue3, string paramName4, int paramValue4, string paramName5, int paramValue5, string paramName6, int paramValue6, string paramName7, string paramValue7)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.Int);
            param.Value = paramValue3;
            param = command.Parameters.Add(paramName4, SqlDbType.Int);
            param.Value = paramValue4;
            param = command.Parameters.Add(paramName5, SqlDbType.Int);
            param.Value = paramValue5;
            param = command.Parameters.Add(paramName6, SqlDbType.Int);
            param.Value = paramValue6;
            param = command.Parameters.Add(paramName7, SqlDbType.VarChar, 100);
            param.Value = paramValue7;
            dsCommand.Fill(ds);
            dsCommand.Dispose();
            return ds;
        }
        /// <summary>
        /// Six Int inputs, one Int output and a string. NewsByBigClassIdAndUserId uses it, with
        /// recordCount as the output and searchStr as the string. The output is seventh in the
        /// argument list but is added to the collection last.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, int paramValue2, string paramName3, int paramValue3, string paramName4, int paramValue4, string paramName5, int paramValue5, string paramName6, int paramValue6, string paramName7, ref int paramValue7, string paramName8, string paramValue8)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.Int);
            param.Value = paramValue3;
            param = command.Parameters.Add(paramName4, SqlDbType.Int);
            param.Value = paramValue4;
            param = command.Parameters.Add(paramName5, SqlDbType.Int);
            param.Value = paramValue5;
            param = command.Parameters.Add(paramName6, SqlDbType.Int);
            param.Value = paramValue6;
            // The string is added before the output. Stored-procedure parameters are bound by
            // name, so their order in the collection makes no difference to SQL Server.
            param = command.Parameters.Add(paramName8, SqlDbType.VarChar,100);
            param.Value = paramValue8;
            param = command.Parameters.Add(paramName7, SqlDbType.Int);
            param.Direction = ParameterDirection.Output;
            dsCommand.Fill(ds);
            // The ref argument receives the procedure's value only once Fill has finished reading.
            paramValue7 = (int)command.Parameters[paramName7].Value;
            dsCommand.Dispose();
            return ds;
        }
        /// <summary>
        /// The shape used by the news search wrappers NewsByAll, NewsByAuthor, NewsByCopyFrom,
        /// NewsByContent and NewsByTitle. The search text is VarChar(100), and the start and end
        /// date strings are the last two arguments.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, int paramValue2, string paramName3, string paramValue3, string paramName4, int paramValue4, string paramName5, int paramValue5, string paramName6, int paramValue6, string paramName7, int paramValue7, string paramName8, string paramValue8, string paramName9, string paramValue9)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.VarChar, 100);
            param.Value = paramValue3;
            param = command.Parameters.Add(paramName4, SqlDbType.Int);
            param.Value = paramValue4;
            param = command.Parameters.Add(paramName5, SqlDbType.Int);
            param.Value = paramValue5;
            param = command.Parameters.Add(paramName6, SqlDbType.Int);
            param.Value = paramValue6;
            param = command.Parameters.Add(paramName7, SqlDbType.Int);
            param.Value = paramValue7;
            // The date strings are declared VarChar(20), so any text longer than 20 characters is
            // cut to 20 before it reaches the procedure.
            param = command.Parameters.Add(paramName8, SqlDbType.VarChar, 20);
            param.Value = paramValue8;
            param = command.Parameters.Add(paramName9, SqlDbType.VarChar, 20);
            param.Value = paramValue9;
            dsCommand.Fill(ds);
            dsCommand.Dispose();
            return ds;
        }
        /// <summary>
        /// Two Ints, two DateTimes and four more Ints. NewsCalendarSearch binds here with its begin
        /// and end search times.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, int paramValue2, string paramName3, DateTime paramValue3, string paramName4, DateTime paramValue4, string paramName5, int paramValue5, string paramName6, int paramValue6, string paramName7, int paramValue7, string paramName8, int paramValue8)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int);
            param.Value = paramValue2;
            // The 8 is ignored, because DateTime is a fixed-size type.
            param = command.Parameters.Add(paramName3, SqlDbType.DateTime, 8);
            param.Value = paramValue3;
            param = command.Parameters.Add(paramName4, SqlDbType.DateTime, 8);
            param.Value = paramValue4;
            param = command.Parameters.Add(paramName5, SqlDbType.Int);
            param.Value = paramValue5;
            param = command.Parameters.Add(paramName6, SqlDbType.Int);
            param.Value = paramValue6;
            param = command.Parameters.Add(paramName7, SqlDbType.Int);
            param.Value = paramValue7;
            param = command.Parameters.Add(paramName8, SqlDbType.Int);
            param.Value = paramValue8;
            dsCommand.Fill(ds);
            dsCommand.Dispose();
            return ds;
        }
        /// <summary>
        /// The six-argument version of the calendar shape, with no paging arguments.
        /// NewsCalendarByDaySearch binds here.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, int paramValue2, string paramName3, DateTime paramValue3, string paramName4, DateTime paramValue4, string paramName5, int paramValue5, string paramName6, int paramValue6)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.DateTime, 8);
            param.Value = paramValue3;
            param = command.Parameters.Add(paramName4, SqlDbType.DateTime, 8);
            param.Value = paramValue4;
            param = command.Parameters.Add(paramName5, SqlDbType.Int);
            param.Value = paramValue5;
            param = command.Parameters.Add(paramName6, SqlDbType.Int);
            param.Value = paramValue6;
            dsCommand.Fill(ds);
            dsCommand.Dispose();
            return ds;
        }
        /// <summary>
        /// GetAssessorNewsStat binds here. It has an NVarChar(50) string, which keeps Unicode text,
        /// and a C# out argument, which the method must assign on every return path.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, int paramValue2, string paramName3, DateTime paramValue3, string paramName4, DateTime paramValue4, string paramName5, string paramValue5, string paramName6, out int paramValue6)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.DateTime);
            param.Value = paramValue3;
            param = command.Parameters.Add(paramName4, SqlDbType.DateTime);
            param.Value = paramValue4;
            param = command.Parameters.Add(paramName5, SqlDbType.NVarChar, 50);
            param.Value = paramValue5;
            param = command.Parameters.Add(paramName6, SqlDbType.Int);
            // The collection indexer looks the parameter up by name and finds the same object that
            // param already refers to.
            command.Parameters[paramName6].Direction = ParameterDirection.Output;
            dsCommand.Fill(ds);
            // Dispose runs before the output is read here. The read still works because command
            // holds the old SqlCommand even after the handler has given the adapter a new one.
            dsCommand.Dispose();
            // Convert.ToInt32 turns a null Value into 0, but it throws on DBNull, so a NULL output
            // still fails here.
            paramValue6 = Convert.ToInt32(command.Parameters[paramName6].Value);
            return ds;
        }
        /// <summary>
        /// GetUnitsNewsList binds here. The unit id list travels as NVarChar(2000), and two outputs
        /// return the totals.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, int paramValue2, string paramName3, DateTime paramValue3, string paramName4, DateTime paramValue4, string paramName5, string paramValue5, string paramName6, out int paramValue6, string paramName7, out int paramValue7)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.DateTime);
            param.Value = paramValue3;
            param = command.Parameters.Add(paramName4, SqlDbType.DateTime);
            param.Value = paramValue4;
            param = command.Parameters.Add(paramName5, SqlDbType.NVarChar, 2000);
            param.Value = paramValue5;
            // Both outputs are added first and given their direction afterwards through the
            // indexer. Either order works, as long as it is done before Fill.
            param = command.Parameters.Add(paramName6, SqlDbType.Int);
            param = command.Parameters.Add(paramName7, SqlDbType.Int);
            // Until Direction is changed, a newly added parameter is an Input with no value.
            command.Parameters[paramName6].Direction = ParameterDirection.Output;
            command.Parameters[paramName7].Direction = ParameterDirection.Output;
            dsCommand.Fill(ds);
            dsCommand.Dispose();
            paramValue6 = Convert.ToInt32(command.Parameters[paramName6].Value);
            paramValue7 = Convert.ToInt32(command.Parameters[paramName7].Value);
            return ds;
        }

        /// <summary>
        /// GetNewsUnitStat binds here: a date range, an NVarChar(2000) id list, and four Int
        /// outputs returned as out arguments.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, DateTime paramValue1, string paramName2, DateTime paramValue2, string paramName3, string paramValue3, string paramName4, out int paramValue4, string paramName5, out int paramValue5, string paramName6, out int paramValue6, string paramName7, out int paramValue7)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.DateTime);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.DateTime);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.NVarChar, 2000);
            param.Value = paramValue3;
            param = command.Parameters.Add(paramName4, SqlDbType.Int);
            param = command.Parameters.Add(paramName5, SqlDbType.Int);
            param = command.Parameters.Add(paramName6, SqlDbType.Int);
            param = command.Parameters.Add(paramName7, SqlDbType.Int);

            // All four outputs have to be marked before Fill, because direction is fixed when the
            // command is sent.
            command.Parameters[paramName4].Direction = ParameterDirection.Output;
            command.Parameters[paramName5].Direction = ParameterDirection.Output;
            command.Parameters[paramName6].Direction = ParameterDirection.Output;
            command.Parameters[paramName7].Direction = ParameterDirection.Output;
            dsCommand.Fill(ds);
            dsCommand.Dispose();
            paramValue4 = Convert.ToInt32(command.Parameters[paramName4].Value);
            paramValue5 = Convert.ToInt32(command.Parameters[paramName5].Value);
            paramValue6 = Convert.ToInt32(command.Parameters[paramName6].Value);
            paramValue7 = Convert.ToInt32(command.Parameters[paramName7].Value);
            return ds;
        }

        /// <summary>
        /// GetUserNewsStatistics binds here. The big class id list is NVarChar(4000), the user name
        /// is NVarChar(50), and three outputs return the totals.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, int paramValue2, string paramName3, string paramValue3, string paramName4, DateTime paramValue4, string paramName5, DateTime paramValue5, string paramName6, string paramValue6, string paramName7, out int paramValue7, string paramName8, out int paramValue8, string paramName9, out int paramValue9)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int);
            param.Value = paramValue2;
            // 4000 is the largest fixed size an NVarChar parameter accepts, so longer id lists are
            // truncated to 4000 characters.
            param = command.Parameters.Add(paramName3, SqlDbType.NVarChar,4000);
            param.Value = paramValue3;
            param = command.Parameters.Add(paramName4, SqlDbType.DateTime, 8);
            param.Value = paramValue4;
            param = command.Parameters.Add(paramName5, SqlDbType.DateTime, 8);
            param.Value = paramValue5;
            param = command.Parameters.Add(paramName6, SqlDbType.NVarChar, 50);
            param.Value = paramValue6;
            param = command.Parameters.Add(paramName7, SqlDbType.Int);
            param = command.Parameters.Add(paramName8, SqlDbType.Int);
            param = command.Parameters.Add(paramName9, SqlDbType.Int);
            command.Parameters[paramName7].Direction = ParameterDirection.Output;
            command.Parameters[paramName8].Direction = ParameterDirection.Output;
            command.Parameters[paramName9].Direction = ParameterDirection.Output;
            dsCommand.Fill(ds);
            dsCommand.Dispose();
            paramValue7 = Convert.ToInt32(command.Parameters[paramName7].Value);
            paramValue8 = Convert.ToInt32(command.Parameters[paramName8].Value);
            paramValue9 = Convert.ToInt32(command.Parameters[paramName9].Value);
            return ds;
        }
        /// <summary>
        /// Five Ints and a VarChar(100). The six-argument MessageBoardByBigClassIdAndForwardUser
        /// binds here, with the user name as the string.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, int paramValue2, string paramName3, int paramValue3, string paramName4, int paramValue4, string paramName5, int paramValue5, string paramName6, string paramValue6)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.Int);
            param.Value = paramValue3;
            param = command.Parameters.Add(paramName4, SqlDbType.Int);
            param.Value = paramValue4;
            param = command.Parameters.Add(paramName5, SqlDbType.Int);
            param.Value = paramValue5;
            param = command.Parameters.Add(paramName6, SqlDbType.VarChar, 100);
            param.Value = paramValue6;
            dsCommand.Fill(ds);
            dsCommand.Dispose();
            return ds;
        }
        /// <summary>
        /// Like the previous overload with one more Int at the end. The isReply variant of
        /// MessageBoardByBigClassIdAndForwardUser binds here.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, int paramValue2, string paramName3, int paramValue3, string paramName4, int paramValue4, string paramName5, int paramValue5, string paramName6, string paramValue6, string paramName7, int paramValue7)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.Int);
            param.Value = paramValue3;
            param = command.Parameters.Add(paramName4, SqlDbType.Int);
            param.Value = paramValue4;
            param = command.Parameters.Add(paramName5, SqlDbType.Int);
            param.Value = paramValue5;
            param = command.Parameters.Add(paramName6, SqlDbType.VarChar, 100);
            param.Value = paramValue6;
            param = command.Parameters.Add(paramName7, SqlDbType.Int);
            param.Value = paramValue7;
            dsCommand.Fill(ds);
            dsCommand.Dispose();
            return ds;
        }
        /// <summary>
        /// Five Int inputs, an Int output and a VarChar(100). MessageBoardByBigClassId and
        /// NewsByBigClassId use it, returning recordCount and passing searchStr as the string.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, int paramValue2, string paramName3, int paramValue3, string paramName4, int paramValue4, string paramName5, int paramValue5, string paramName6, ref int paramValue6, string paramName7, string paramValue7)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.Int);
            param.Value = paramValue3;
            param = command.Parameters.Add(paramName4, SqlDbType.Int);
            param.Value = paramValue4;
            param = command.Parameters.Add(paramName5, SqlDbType.Int);
            param.Value = paramValue5;
            // The string is added before the output, but since binding is by name, argument order
            // and collection order need not agree.
            param = command.Parameters.Add(paramName7, SqlDbType.VarChar, 100);
            param.Value = paramValue7;
            param = command.Parameters.Add(paramName6, SqlDbType.Int);
            param.Direction = ParameterDirection.Output;
            dsCommand.Fill(ds);
            paramValue6 = (int)command.Parameters[paramName6].Value;
            dsCommand.Dispose();
            return ds;
        }

        /// <summary>
        /// Five Int inputs and one Int output. GetContributesByUserId, GetContributesByPassed and
        /// ContributeByMenuIdAndBigClassIdAndUserIdForAudit return their record counts through it.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, int paramValue2, string paramName3, int paramValue3, string paramName4, int paramValue4, string paramName5, int paramValue5, string paramName6, ref int paramValue6)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.Int);
            param.Value = paramValue3;
            param = command.Parameters.Add(paramName4, SqlDbType.Int);
            param.Value = paramValue4;
            param = command.Parameters.Add(paramName5, SqlDbType.Int);
            param.Value = paramValue5;
            param = command.Parameters.Add(paramName6, SqlDbType.Int);
            param.Direction = ParameterDirection.Output;
            dsCommand.Fill(ds);
            paramValue6 = (int)command.Parameters[paramName6].Value;
            dsCommand.Dispose();
            return ds;
        }

        /// <summary>
        /// Three Int inputs and one Int output, used by GetContributeByPage and GetNewsByDGSQMY.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, int paramValue2, string paramName3, int paramValue3, string paramName4, ref int paramValue4)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.Int);
            param.Value = paramValue3;
            param = command.Parameters.Add(paramName4, SqlDbType.Int);
            param.Direction = ParameterDirection.Output;
            dsCommand.Fill(ds);
            paramValue4 = (int)command.Parameters[paramName4].Value;
            dsCommand.Dispose();
            return ds;
        }

        /// <summary>
        /// Two Ints, a VarChar(255) and an Int output. SignUpTableByAll binds here, with the table
        /// name as the string.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, int paramValue2, string paramName3, string paramValue3, string paramName4, ref int paramValue4)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.VarChar, 255);
            param.Value = paramValue3;            
            param = command.Parameters.Add(paramName4, SqlDbType.Int);
            param.Direction = ParameterDirection.Output;
            dsCommand.Fill(ds);
            paramValue4 = (int)command.Parameters[paramName4].Value;
            dsCommand.Dispose();
            return ds;
        }

        /// <summary>
        /// A VarChar(500), two Ints and two Int outputs. This is the paging shape for NewsByPage,
        /// OperationLogByPage, GetUsersByPage, GetInfoList, DownloadFileListBypkId and
        /// TopicReviewByNewsId, which return a record count and a page count.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, string paramValue1, string paramName2, int paramValue2, string paramName3, int paramValue3, string paramName4, ref int paramValue4, string paramName5, ref int paramValue5)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.VarChar, 500);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.Int);
            param.Value = paramValue3;
            param = command.Parameters.Add(paramName4, SqlDbType.Int);
            param.Direction = ParameterDirection.Output;
            param = command.Parameters.Add(paramName5, SqlDbType.Int);
            param.Direction = ParameterDirection.Output;
            dsCommand.Fill(ds);
            paramValue4 = (int)command.Parameters[paramName4].Value;
            paramValue5 = (int)command.Parameters[paramName5].Value;
            dsCommand.Dispose();
            return ds;
        }

        /// <summary>
        /// Two Ints, a VarChar(100), two more Ints and an Int output.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, int paramValue2, string paramName3, string paramValue3, string paramName4, int paramValue4, string paramName5, int paramValue5, string paramName6, ref int paramValue6)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.VarChar, 100);
            param.Value = paramValue3;
            param = command.Parameters.Add(paramName4, SqlDbType.Int);
            param.Value = paramValue4;
            param = command.Parameters.Add(paramName5, SqlDbType.Int);
            param.Value = paramValue5;
            param = command.Parameters.Add(paramName6, SqlDbType.Int);
            param.Direction = ParameterDirection.Output;
            dsCommand.Fill(ds);
            paramValue6 = (int)command.Parameters[paramName6].Value;
            dsCommand.Dispose();
            return ds;
        }

        /// <summary>
        /// Six Int inputs and one Int output. MessageBoardByBigClassIdAndpassed,
        /// LinkGangsByGroupIdAndUserId and MessageBoardSummaryByBigClassIdAndpassed use it for
        /// their record counts.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, int paramValue2, string paramName3, int paramValue3, string paramName4, int paramValue4, string paramName5, int paramValue5, string paramName6, int paramValue6, string paramName7, ref int paramValue7)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.Int);
            param.Value = paramValue3;
            param = command.Parameters.Add(paramName4, SqlDbType.Int);
            param.Value = paramValue4;
            param = command.Parameters.Add(paramName5, SqlDbType.Int);
            param.Value = paramValue5;
            param = command.Parameters.Add(paramName6, SqlDbType.Int);
            param.Value = paramValue6;
            param = command.Parameters.Add(paramName7, SqlDbType.Int);
            param.Direction = ParameterDirection.Output;
            dsCommand.Fill(ds);
            paramValue7 = (int)command.Parameters[paramName7].Value;
            dsCommand.Dispose();
            return ds;
        }

        /// <summary>
        /// The auditing shape. The Auditing*ByUserId wrappers pass gradeId, gateId, the manageAll
        /// string, paging and user ids here, and get recordCount back.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, int paramValue2, string paramName3, string paramValue3, string paramName4, int paramValue4, string paramName5, int paramValue5, string paramName6, int paramValue6, string paramName7, ref int paramValue7)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int);
            param.Value = paramValue2;
            // 8000 is the largest fixed size for VarChar, so the manageAll text can be up to 8000
            // characters before it is truncated.
            param = command.Parameters.Add(paramName3, SqlDbType.VarChar,8000);
            param.Value = paramValue3;
            param = command.Parameters.Add(paramName4, SqlDbType.Int);
            param.Value = paramValue4;
            param = command.Parameters.Add(paramName5, SqlDbType.Int);
            param.Value = paramValue5;
            param = command.Parameters.Add(paramName6, SqlDbType.Int);
            param.Value = paramValue6;
            param = command.Parameters.Add(paramName7, SqlDbType.Int);
            param.Direction = ParameterDirection.Output;
            dsCommand.Fill(ds);
            paramValue7 = (int)command.Parameters[paramName7].Value;
            dsCommand.Dispose();
            return ds;
        }
        /// <summary>
        /// AuditingCountByUserId binds here. Four inputs, with the manageAll string as
        /// VarChar(8000), are followed by seven Int outputs that come back as counts through the
        /// ref arguments.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, int paramValue2, string paramName3, string paramValue3, string paramName4, int paramValue4, string paramName5, ref int paramValue5, string paramName6, ref int paramValue6, string paramName7, ref int paramValue7, string paramName8, ref int paramValue8, string paramName9, ref int paramValue9, string paramName10, ref int paramValue10, string paramName11, ref int paramValue11)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.VarChar, 8000);
            param.Value = paramValue3;
            param = command.Parameters.Add(paramName4, SqlDbType.Int);
            param.Value = paramValue4;
            param = command.Parameters.Add(paramName5, SqlDbType.Int);
            param.Direction = ParameterDirection.Output;
            param = command.Parameters.Add(paramName6, SqlDbType.Int);
            param.Direction = ParameterDirection.Output;
            param = command.Parameters.Add(paramName7, SqlDbType.Int);
            param.Direction = ParameterDirection.Output;
            param = command.Parameters.Add(paramName8, SqlDbType.Int);
            param.Direction = ParameterDirection.Output;
            param = command.Parameters.Add(paramName9, SqlDbType.Int);
            param.Direction = ParameterDirection.Output;
            param = command.Parameters.Add(paramName10, SqlDbType.Int);
            param.Direction = ParameterDirection.Output;
            param = command.Parameters.Add(paramName11, SqlDbType.Int);
            param.Direction = ParameterDirection.Output;
            // All seven outputs become readable only once Fill returns. Each cast that follows
            // throws if its output is NULL.
            dsCommand.Fill(ds);
            paramValue5 = (int)command.Parameters[paramName5].Value;
            paramValue6 = (int)command.Parameters[paramName6].Value;
            paramValue7 = (int)command.Parameters[paramName7].Value;
            paramValue8 = (int)command.Parameters[paramName8].Value;
            paramValue9 = (int)command.Parameters[paramName9].Value;
            paramValue10 = (int)command.Parameters[paramName10].Value;
            paramValue11 = (int)command.Parameters[paramName11].Value;
            dsCommand.Dispose();
            return ds;
        }
        /// <summary>
        /// Six Int arguments, for the many paged list calls such as NewsByBigClassIdAndpassed,
        /// PhotosByAlbumIdAndPassed, NewsBySpecialAndPassed, LinkByBigClassIdAndUserId and
        /// IncludePageByBigClassIdAndUserId.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, int paramValue2, string paramName3, int paramValue3, string paramName4, int paramValue4, string paramName5, int paramValue5, string paramName6, int paramValue6)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.Int);
            param.Value = paramValue3;
            param = command.Parameters.Add(paramName4, SqlDbType.Int);
            param.Value = paramValue4;
            param = command.Parameters.Add(paramName5, SqlDbType.Int);
            param.Value = paramValue5;
            param = command.Parameters.Add(paramName6, SqlDbType.Int);
            param.Value = paramValue6;
            dsCommand.Fill(ds);
            dsCommand.Dispose();
            return ds;
        }
        /// <summary>
        /// Seven Int arguments. LatestNewsByPassed and NewsBySpecialId bind here, and so does
        /// LatestGameByPassed with its two literal 1 values.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, int paramValue2, string paramName3, int paramValue3, string paramName4, int paramValue4, string paramName5, int paramValue5, string paramName6, int paramValue6, string paramName7, int paramValue7)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.Int);
            param.Value = paramValue3;
            param = command.Parameters.Add(paramName4, SqlDbType.Int);
            param.Value = paramValue4;
            param = command.Parameters.Add(paramName5, SqlDbType.Int);
            param.Value = paramValue5;
            param = command.Parameters.Add(paramName6, SqlDbType.Int);
            param.Value = paramValue6;
            param = command.Parameters.Add(paramName7, SqlDbType.Int);
            param.Value = paramValue7;
            dsCommand.Fill(ds);
            dsCommand.Dispose();
            return ds;
        }
        /// <summary>
        /// Eight Int arguments, all inputs.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, int paramValue2, string paramName3, int paramValue3, string paramName4, int paramValue4, string paramName5, int paramValue5, string paramName6, int paramValue6, string paramName7, int paramValue7, string paramName8, int paramValue8)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.Int);
            param.Value = paramValue3;
            param = command.Parameters.Add(paramName4, SqlDbType.Int);
            param.Value = paramValue4;
            param = command.Parameters.Add(paramName5, SqlDbType.Int);
            param.Value = paramValue5;
            param = command.Parameters.Add(paramName6, SqlDbType.Int);
            param.Value = paramValue6;
            param = command.Parameters.Add(paramName7, SqlDbType.Int);
            param.Value = paramValue7;
            param = command.Parameters.Add(paramName8, SqlDbType.Int);
            param.Value = paramValue8;
            dsCommand.Fill(ds);
            dsCommand.Dispose();
            return ds;
        }
        /// <summary>
        /// Two VarChar(100) values followed by two Ints.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, string paramValue1, string paramName2, string paramValue2, string paramName3, int paramValue3, string paramName4, int paramValue4)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.VarChar, 100);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.VarChar, 100);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.Int);
            param.Value = paramValue3;
            param = command.Parameters.Add(paramName4, SqlDbType.Int);
            param.Value = paramValue4;
            dsCommand.Fill(ds);
            dsCommand.Dispose();
            return ds;
        }
        /// <summary>
        /// Lets the caller choose the VarChar size for a single string argument. NewsByAbout passes
        /// 1000, so its text is truncated at 1000 characters rather than at the 100 that the plain
        /// string overload would use.
        /// </summary>
        public DataSet FillDataSetAbout(string commandText, string paramName, string paramValue, int size)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            // If size is 0, SqlClient infers the size from the value instead of truncating it.
            command.Parameters.Add(paramName, SqlDbType.VarChar, size).Value = paramValue;
            dsCommand.Fill(ds);
            dsCommand.Dispose();
            return ds;
        }
        /// <summary>
        /// Two Int inputs and an Int output, each declared with the size 4, which has no effect.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, int paramValue2, string paramName3, ref int paramValue3)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            // Size 4 matches the byte width of an Int, but fixed-size types ignore it.
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int, 4);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int, 4);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Output;
            dsCommand.Fill(ds);
            paramValue3 = (int)command.Parameters[paramName3].Value;
            dsCommand.Dispose();
            return ds;
        }
        /// <summary>
        /// Two VarChar(20) values, two Ints and an Int output. Text longer than 20 characters in
        /// the first two arguments is cut to 20.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, string paramValue1, string paramName2, string paramValue2, string paramName3, int paramValue3, string paramName4, int paramValue4, string paramName5, ref int paramValue5)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.VarChar, 20);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.VarChar, 20);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.Int, 4);
            param.Value = paramValue3;
            param = command.Parameters.Add(paramName4, SqlDbType.Int, 4);
            param.Value = paramValue4;
            param = command.Parameters.Add(paramName5, SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Output;
            dsCommand.Fill(ds);
            paramValue5 = (int)command.Parameters[paramName5].Value;
            dsCommand.Dispose();
            return ds;
        }
        /// <summary>
        /// GetContributeStat binds here. Its begin and end times travel as VarChar(20) text, and
        /// its sort type is the sixth, input, argument.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, string paramValue1, string paramName2, string paramValue2, string paramName3, int paramValue3, string paramName4, int paramValue4, string paramName5, ref int paramValue5, string paramName6, int paramValue6)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.VarChar, 20);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.VarChar, 20);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.Int, 4);
            param.Value = paramValue3;
            param = command.Parameters.Add(paramName4, SqlDbType.Int, 4);
            param.Value = paramValue4;
            // The sixth argument is an input and is added before the fifth, which is the output.
            // Name binding makes this order harmless.
            param = command.Parameters.Add(paramName6, SqlDbType.Int, 4);
            param.Value = paramValue6;
            param = command.Parameters.Add(paramName5, SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Output;
            dsCommand.Fill(ds);
            paramValue5 = (int)command.Parameters[paramName5].Value;
            dsCommand.Dispose();
            return ds;
        }
        /// <summary>
        /// Two Ints, two DateTimes, two more Ints and an Int output. NewsCalendarSearchCount
        /// returns recordCount through it.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, int paramValue2, string paramName3, DateTime paramValue3, string paramName4, DateTime paramValue4, string paramName5, int paramValue5, string paramName6, int paramValue6, string paramName7, ref int paramValue7)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int, 4);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int, 4);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.DateTime, 8);
            param.Value = paramValue3;
            param = command.Parameters.Add(paramName4, SqlDbType.DateTime, 8);
            param.Value = paramValue4;
            param = command.Parameters.Add(paramName5, SqlDbType.Int, 4);
            param.Value = paramValue5;
            param = command.Parameters.Add(paramName6, SqlDbType.Int, 4);
            param.Value = paramValue6;
            param = command.Parameters.Add(paramName7, SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Output;
            dsCommand.Fill(ds);
            paramValue7 = (int)command.Parameters[paramName7].Value;
            dsCommand.Dispose();
            return ds;
        }
        /// <summary>
        /// Has its own name, so overload resolution never picks it; it must be called as
        /// FillDataSetRef. Four Int inputs and an Int output.
        /// </summary>
        public DataSet FillDataSetRef(string commandText, string paramName1, int paramValue1, string paramName2, int paramValue2, string paramName3, int paramValue3, string paramName4, int paramValue4, string paramName5, ref int paramValue5)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int);
            param.Value = paramValue2;
            param = command.Parameters.Add(paramName3, SqlDbType.Int);
            param.Value = paramValue3;
            param = command.Parameters.Add(paramName4, SqlDbType.Int);
            param.Value = paramValue4;
            param = command.Parameters.Add(paramName5, SqlDbType.Int);
            param.Direction = ParameterDirection.Output;
            dsCommand.Fill(ds);
            paramValue5 = (int)command.Parameters[paramName5].Value;
            dsCommand.Dispose();
            return ds;
        }
        /// <summary>
        /// NewsSearchCount binds here. The two strings are declared VarChar with no size, and the
        /// output is added last.
        /// </summary>
        public DataSet FillDataSet(string commandText, string paramName1, int paramValue1, string paramName2, int paramValue2, string paramName3, string paramValue3, string paramName4, int paramValue4, string paramName5, int paramValue5, string paramName6, int paramValue6, string paramName7, ref int paramValue7, string paramName8, string paramValue8)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add(paramName1, SqlDbType.Int);
            param.Value = paramValue1;
            param = command.Parameters.Add(paramName2, SqlDbType.Int);
            param.Value = paramValue2;
            // With no size given, SqlClient sizes the parameter from the value it is sent, so
            // nothing is truncated.
            param = command.Parameters.Add(paramName3, SqlDbType.VarChar);
            param.Value = paramValue3;
            param = command.Parameters.Add(paramName4, SqlDbType.Int);
            param.Value = paramValue4;
            param = command.Parameters.Add(paramName5, SqlDbType.Int);
            param.Value = paramValue5;
            param = command.Parameters.Add(paramName6, SqlDbType.Int);
            param.Value = paramValue6;
            // The eighth argument is added before the seventh, which is the output. As elsewhere,
            // binding is by name.
            param = command.Parameters.Add(paramName8, SqlDbType.VarChar);
            param.Value = paramValue8;
            param = command.Parameters.Add(paramName7, SqlDbType.Int);
            param.Direction = ParameterDirection.Output;
            dsCommand.Fill(ds);
            paramValue7 = (int)command.Parameters[paramName7].Value;
            dsCommand.Dispose();
            return ds;
        }
        /// <summary>
        /// The general overload. The caller supplies the command type and ready-built SqlParameter
        /// objects. The composed-SQL wrappers pass CommandType.Text with null, and NewsCount and
        /// NewsReleaseTopBy* pass StoredProcedure with an array.
        /// </summary>
        public DataSet FillDataSet(string cmdText, CommandType cmdType, params SqlParameter[] sqlParams)
        {
            DataSet ds = new DataSet();
            SqlCommand command = dsCommand.SelectCommand;
            command.CommandText = cmdText;
            command.CommandType = cmdType;
            // A caller that writes null as the params argument passes a null array rather than an
            // empty one, so the check skips the loop instead of throwing.
            if (sqlParams != null)
            {
                foreach (SqlParameter param in sqlParams)
                {
                    // A SqlParameter can belong to only one collection. These instances stay
                    // attached to the command that is thrown away, so every caller builds new ones
                    // for each call, as all the callers here do.
                    command.Parameters.Add(param);
                }
            }
            dsCommand.Fill(ds);
            dsCommand.Dispose();
            return ds;
        }
        #endregion
		#endregion

        #region GetAdmin
        /// <summary>
        /// Runs the parameterless procedure through the first overload, so every admin row comes
        /// back as Tables[0].
        /// </summary>
        public DataSet admin()
        {
            return FillDataSet("GetAdmin");
        }
        public DataSet adminByPkId(int pkId)
        {
            // A single int, so the one-Int stored-procedure overload is used.
            return FillDataSet("GetAdminByPkId", "@pkId", pkId);
        }
        public DataSet adminByAdminName(string adminName)
        {
            // A single string, so it goes through the VarChar(100) overload; a name longer than
            // 100 characters is truncated.
            return FillDataSet("GetAdminByAdminName", "@adminName", adminName);
        }
        public DataSet adminByAdminNameAndPassword(string adminName, string password)
        {
            // Two strings, so both values travel as VarChar(100) through the two-string overload.
            return FillDataSet("GetAdminByAdminNameAndPassword", "@adminName", adminName, "@password", password);
        }
        /// <summary>
        /// Counts an admin's big classes by loading every matching row and reading Rows.Count.
        /// </summary>
        public int GetBigClassCountByAdminId(int adminId)
        {
            // A local named strSql that hides the field; the id is sent as a parameter, not pasted
            // into the text.
            string strSql = "select * from bigClass where adminId=@adminId";
            // A SELECT always yields a table, even with no rows, so Tables[0] exists and an admin
            // with no classes gives 0.
            return FillDataSetForText(strSql, "@adminId", adminId).Tables[0].Rows.Count;
        }
        #endregion

        #region DuplicateBigClass
        /// <summary>
        /// Joins the names and ids of the big classes a news item was duplicated into, as two
        /// pipe-separated strings in matching order.
        /// </summary>
        public string[] GetDuplicatedBigClassInfoForNews(int pkId)
        {
            DataSet ds = this.FillDataSet("GetBigClassForDuplicatedNews", "@pkId", pkId);
            string bigClassName=string.Empty,bigClassId=string.Empty;
            // Each row adds a leading "|". For example, rows ("A", 3) and ("B", 7) give "|A|B" and
            // "|3|7".
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                bigClassName=bigClassName+"|"+dr["name"].ToString();
                bigClassId=bigClassId+"|"+dr["pkId"].ToString();
            }
            // Only the name string is tested. Both strings gain a leading "|" exactly when there
            // is at least one row, so both get trimmed together.
            if (bigClassName.StartsWith("|"))
            {
                // Drops the first character. "|A|B" becomes "A|B" and "|3|7" becomes "3|7". With
                // no rows, both strings stay empty.
                bigClassName = bigClassName.Substring(1, bigClassName.Length - 1);
                bigClassId = bigClassId.Substring(1, bigClassId.Length - 1);
            }
            // Index 0 holds the names and index 1 the ids. Callers split both strings on "|" and
            // pair them by position.
            return new string[]{bigClassName,bigClassId};
        }
        /// <summary>
        /// Same pipe-joining as the news version, but for board duplication. With no rows, both
        /// strings are empty.
        /// </summary>
        public string[] GetDuplicatedBigClassInfoForBoard(int pkId)
        {
            DataSet ds = this.FillDataSet("GetBigClassForDuplicatedBoard", "@pkId", pkId);
            string bigClassName=string.Empty,bigClassId=string.Empty;
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                bigClassName=bigClassName+"|"+dr["name"].ToString();
                bigClassId=bigClassId+"|"+dr["pkId"].ToString();
            }
            if (bigClassName.StartsWith("|"))
            {
                bigClassName = bigClassName.Substring(1, bigClassName.Length - 1);
                bigClassId = bigClassId.Substring(1, bigClassId.Length - 1);
            }
            return new string[]{bigClassName,bigClassId};
        }
        /// <summary>
        /// Two ints and a string, so the procedure receives duplicatedFrom as VarChar(100).
        /// </summary>
        public DataSet BoardByBigClassIdAndDuplicatedPkId(int bigClassId,int duplicatedPkId, string duplicatedFrom)
        {
            return FillDataSet("GetBoardByBigClassIdAndDuplicatedPkId", "@bigClassId", bigClassId,"@duplicatedPkId",duplicatedPkId, "@duplicatedFrom", duplicatedFrom);
        }
        #endregion

        #region News
        /// <summary>
        /// Loads duplicated news rows, joined with their content, for one big class and one source
        /// item. The two ids are written into the text, and duplicatedFrom goes as a parameter.
        /// </summary>
        public DataSet NewsByBigClassIdAndDuplicatedPkId(int bigClassId, int duplicatedPkId, string duplicatedFrom)
        {
            // Clears whatever SQL the shared builder holds from an earlier call.
            strbSql.Remove(0, strbSql.Length);
            // {0} and {1} are filled with int values, so only digits and a possible minus sign
            // reach the text.
            strbSql.AppendFormat(@"SELECT N.[pkId],N.[specialId],N.[gradeId],N.[gate],N.[departmentId],N.[listTitle],N.[intactTitle],N.[subheading],N.[isRecommand],N.[isTop],N.[useListTitle],N.[showReviewLink],N.[Author],N.[AuthorMail],N.[CopyFrom],N.[copyFromLink],N.[about],N.[pageType],N.[autoPageCharNum],N.[readPoint],N.[itemType],N.[descript],N.[usersId],N.[editor],N.[click],N.[updateTime],N.[passed],N.[isReview],N.[isImageNews],N.[imageName],N.[MenuId],N.[bigClassId],N.[width],N.[height],N.[updateIp],N.[useSubHeading],N.[isDuplicated],N.[duplicateFrom],N.[duplicatedPkId],N.[validDays],N.[mediaAutostart],N.[AuditUserID],N.[Priority],N.[isStatic],N.[staticUrl],N.[staticTime],N.[albumId],C.content FROM news N, newsContent C WHERE N.pkid=C.newsid AND N.bigClassId = {0}  AND N.duplicatedPkId = {1}  AND N.duplicateFrom =@duplicatedFrom ",
                                     bigClassId, duplicatedPkId);
            SqlParameter[] param ={
                new SqlParameter("@duplicatedFrom", SqlDbType.VarChar)
            };
            // A null Value would leave the parameter unsupplied and the query would fail, so null
            // is mapped to an empty string.
            param[0].Value = duplicatedFrom ?? string.Empty;
            // Text runs through the general overload, with the one parameter attached.
            return FillDataSet(strbSql.ToString(), CommandType.Text, param);
        }
        #endregion


        #region 获取站点参数
        /// <summary>
        /// 获取站点参数
        /// </summary>
        /// <param name="ptype"></param>
        /// <returns></returns>
        public DataSet GetSiteparaData(string ptype)
        {
            SqlParameter[] param ={
                new SqlParameter("@ptype", SqlDbType.VarChar)
            };
            // Null becomes an empty string so that @ptype always carries a value.
            param[0].Value = ptype ?? string.Empty;
            // Plain text with a single VarChar parameter, through the general overload.
            return FillDataSet("select * from sitePara where ptype=@ptype", CommandType.Text, param);
        }
        #endregion

        #region 校园相册

        /// <summary>
        /// Lists albums for one menu and big class. num 0 means all rows, and any other value caps
        /// the count with TOP.
        /// </summary>
        public DataSet GetAlbumData(int num, int menuid, int bigclassid)
        {
            // num is 0, so there is no TOP clause and every matching album is returned, with
            // pinned ones first.
            if (num == 0)
            {
                return FillDataSet("select * from album where menuid=" + menuid + " and bigclassid=" + bigclassid + " ORDER BY istop desc,Priority desc,updateTime desc,pkid desc", CommandType.Text, null);
            }
            else
            {
                // For example, num 5, menuid 2 and bigclassid 9 give "select top 5 * from album
                // where menuid=2 and bigclassid=9 ORDER BY ...". A negative num makes TOP invalid
                // SQL.
                return FillDataSet("select top " + num + " * from album where menuid=" + menuid + " and bigclassid=" + bigclassid + " ORDER BY istop desc,Priority desc,updateTime desc,pkid desc", CommandType.Text, null);
            }
            
        }
        /// <summary>
        /// The int id is written straight into the text, and the result comes back as Tables[0].
        /// </summary>
        public DataSet AlbumByPkId(int pkid)
        {
            return FillDataSet("select * from album where pkid=" + pkid , CommandType.Text, null);
        }

        /// <summary>
        /// Returns SQL text, without running it, for the news items of one album visible at a given
        /// grade and gate.
        /// </summary>
        public string GetNewsByAlbumId(int gradeId, int gateId, int bigClassId, int userId ,int albumId)
        {
            strbSql.Remove(0, strbSql.Length);
            // gradeId is an upper bound (gradeId <= N) and gateId is excluded (gate <> N). Only
            // items with passed 0, 1 or 2 are listed.
            strbSql.AppendFormat("select * from v_news where gate <>{0} and gradeId <={1}  and (passed = 0 or passed = 1 or passed = 2) ", gateId, gradeId);
            // userId 0 means no author filter. Any other value keeps only that user's items.
            if (userId != 0)
            {
                strbSql.AppendFormat(" and usersId ={0}", userId);
            }
            strbSql.AppendFormat(" and albumid ={0}", albumId);
            strbSql.AppendFormat(" and bigclassId = {0}  ", bigClassId);
            strbSql.Append(" ORDER BY istop desc,Priority desc,updateTime desc");
            // For example, gradeId 3, gateId 1, userId 0, albumId 8 and bigClassId 5 give the base
            // filter followed by " and albumid =8 and bigclassId = 5" and the ORDER BY.
            return strbSql.ToString();
        }

        /// <summary>
        /// Every news row in the album, whatever its passed state.
        /// </summary>
        public DataSet GetPhoto(int albumid)
        {
            return FillDataSet("select * from news where albumid=" + albumid, CommandType.Text, null);
        }
        /// <summary>
        /// Returns a one-row, one-column table. The count of passed items is at
        /// Tables[0].Rows[0][0], because the column has no name.
        /// </summary>
        public DataSet GetNewsCountByAlbumId(int albumid)
        {
            return FillDataSet("select count(*) from news where albumid=" + albumid + " and passed=1", CommandType.Text, null);
        }
        #endregion

        #region 获取AspProperty
        /// <summary>
        /// 获得ASP，aspx，swf，aspnet扩展名
        /// </summary>
        /// <returns></returns>
        public DataSet GetAspProperty()
        {
            // The empty sort means GetSingleTable adds no ORDER BY, so the row order is whatever
            // the server returns.
            return GetSingleTable("AspProperty", "");
        }
        #endregion

        #region 重定向文章

        public DataSet GetDuplicateBigClassByUserIdAndTemplateId(int userId, int templateId)
        {
            // Two ints, so the procedure is called through the two-Int overload.
            return FillDataSet("GetDuplicateBigClassByUserIdAndTemplateId", "@userId", userId, "@templateId", templateId);

        }

        #endregion

        #region Method of usersGroup
        public DataSet usersGroup()
        {
            // A parameterless procedure, run through the first overload.
            return FillDataSet("GetUsersGroup");
        }
        public DataSet usersGroupByPkId(int pkId)
        {
            // The one-Int procedure overload.
            return FillDataSet("GetUsersGroupByPkId", "@pkId", pkId);
        }
        public DataSet GetUsersGroupByGroupName(string groupName)
        {
            // The group name travels as VarChar(100).
            return FillDataSet("GetUsersGroupByGroupName", "@groupName", groupName);
        }
        #endregion

        #region Method of Grade
        public DataSet Grade()
        {
            // The sort "asc" makes GetSingleTable run "SELECT * FROM grade order by pkid asc".
            return GetSingleTable("grade", "asc");
        }
        public DataSet GradeByAdmin()
        {
            // TOP 1 with pkId descending returns only the grade with the highest pkId.
            return FillDataSet("select top 1 * from grade order by pkId desc", CommandType.Text, null);
        }
        public DataSet GradeByPkId(int pkId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetGradeByPkId", "@pkId", pkId);
        }
        #endregion

        #region Method of department
        public DataSet DepartmentByPkId(int pkId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetDepartmentByPkId", "@pkId", pkId);
        }
        public DataSet Department()
        {
            // Like Grade(), this runs "SELECT * FROM department order by pkid asc".
            return GetSingleTable("department", "asc");
        }
        #endregion

        #region Method of Special
        /// <summary>
        /// 信息特征取数据时按固定顺序排列
        /// </summary>
        /// <returns></returns>
        public DataSet Special()
        {            
            // The CASE gives pkid 1 the sort key 0 and every other row 1, so pkid 1 always comes
            // first and the rest follow in descending order. For pkids 1, 2, 3, 4 the result order
            // is 1, 4, 3, 2.
            strSql="select * from special order by (case pkid when 1 then 0 else 1 end), pkid desc";
            // This uses the strSql field, not a local, and it is overwritten on every call.
            return FillDataSet(strSql, CommandType.Text, null);
        }
        public DataSet SpecialByPkId(int pkId)
        {
            // The int is concatenated into the text, so only a number can reach the SQL.
            strSql = "SELECT * FROM special where pkId=" + pkId;
            return FillDataSet(strSql, CommandType.Text, null);
        }
        #endregion

        #region Method of lockIp
        public DataSet LockIp()
        {
            // The leading space in " desc" just gives a double space in "order by pkid  desc",
            // which the server ignores.
            return GetSingleTable("lockIp", " desc");
        }
        public DataSet LockIpByIp(long ip)
        {
            // A long argument picks the Float-typed single-value overload.
            return FillDataSet("GetLockIpByIp", "@ip", ip);
        }
        public DataSet LockIpByPkId(int pkId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetLockIpByPkId", "@pkId",pkId);
        }
        #endregion

        #region Method of Users
        public DataSet Users()
        {
            // GetSingleTable with no sort, so the user rows come back in the server's order.
            return GetSingleTable("Users", "");
        }
        public DataSet UsersByName(string userName)
        {
            // The user name is VarChar(100).
            return FillDataSet("GetUsersByName", "@userName", userName);
        }
        public DataSet UsersByNameAndPassword(string userName, string password, string loginIp)
        {
            // Three strings bind to the three-VarChar(100) overload: the name, the password and
            // the login IP.
            return FillDataSet("GetUsersByNameAndPassword", "@userName", userName, "@password", password, "@loginIp", loginIp);
        }
        public DataSet UsersByNameForLogin(string userName, string loginIp)
        {
            // Two strings, name then login IP, through the two-VarChar overload.
            return FillDataSet("GetUsersByNameForLogin", "@userName", userName, "@loginIp", loginIp);
        }
        public DataSet UsersByUsersGroupId(int usersGroupId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetUsersByUsersGroupId", "@usersGroupId", usersGroupId);
        }
        /// <summary>
        /// Loads a user with the name of their department added. Only users whose departmentId
        /// matches a department row are returned.
        /// </summary>
        public DataSet UsersByPkId(int pkId)
        {
            // The id is written inside quotes, for example u.pkId='5', and SQL Server converts the
            // literal to compare it with the int key.
            string strSql="select u.*,d.name department from Users u,department d where u.departmentId=d.pkId and u.pkId='"+pkId+"'";
            return FillDataSet(strSql, CommandType.Text, null);
        }

        public DataSet UsersGroupByPkId(int pkId)
        {
            // A local strSql hides the field. The quoted id is converted by the server in the same
            // way as in UsersByPkId.
            string strSql = "select * from usersgroup where pkId='" + pkId + "'";
            return FillDataSet(strSql, CommandType.Text, null);
        }

        public DataSet UsersByUsersGroupPkId(int pkId)
        {
            // Lists a group's users. Two CASE expressions work out the department name and map the
            // examine flag (0 versus any other value) to one of two fixed labels.
            string strSql = "select u.pkid,u.userName,u.fullName,(case u.departmentId when d.pkid then d.name end ) as departmentname,(case u.examine when 0 then '不允许' else '允许' end ) as examine from Users u,usersgroup ug,department d where u.usersGroupId=ug.pkId and u.departmentId=d.pkId and ug.pkId='" + pkId + "'";
            return FillDataSet(strSql, CommandType.Text, null);
        }
         #endregion

        #region Method of SignUpField
        /// <summary>
        /// 现在报名字段表中共存两张表的记录，一张报名表的，一张建表向导建的
        /// </summary>
        public DataSet SignUpField()
        {
            // A parameterless procedure that returns every sign-up field row.
            return FillDataSet("GetAllSignUpField");
        }
        public DataSet SignUpFieldByPkId(int pkId)
        {
            // One-Int procedure overload, with the name "@PkId".
            return FillDataSet("GetSignUpFieldByPkId", "@PkId", pkId);
        }
        /// <summary>
        /// Reads one row by id from a table chosen at run time. The id is a parameter, but the
        /// table name is pasted into the text, so it has to be a valid table name.
        /// </summary>
        public DataSet SignUpTableByPkId(int pkId,string tableName)
        {
            // For example, tableName "t1" gives "select * from t1 where PkId=@PkId".
            string strSql = "select * from "+tableName+" where PkId=@PkId";
            return FillDataSetForText(strSql, "@PkId", pkId);
        }
        /// <summary>
        /// Selects rows where a named column equals a string. The column name serves both as the
        /// column and as the parameter name.
        /// </summary>
        public DataSet SignUpTableByStringField(string tableName,string fieldName,string fieldValue)
        {                     
            // For example, tableName "t", fieldName "code" gives "select * from t where
            // code=@code", with "@code" bound below.
            string strSql = "select * from " + tableName + " where " + fieldName + "=@"+fieldName;
            // The placeholder name is rebuilt the same way as in the text, so the two always
            // match. The value is limited to VarChar(1000).
            return FillDataSetForText(strSql, "@"+fieldName, fieldValue);
        }
        public DataSet SignUpFieldByName(string name)
        {
            // The name travels as VarChar(100).
            return FillDataSet("GetSignUpFieldByName", "@Name", name);
        }
        
        /// <summary>
        /// 返回建表向导字段中在initGradeSignField的字段
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public DataSet SignUpBuildFieldByTableName(string tableName)
        { 
            // The table name is a VarChar(100) parameter here, not part of the text.
            return FillDataSet("GetSignUpBuildFieldByTableName", "@TableName", tableName);
        
        }

        public DataSet SignUpBuildFieldByBigClassId(int bigClassId)
        { 
            // One-Int procedure overload.
            return FillDataSet("GetSignUpBuildFieldByBigClassId", "@BigClassId", bigClassId);
        
        }
        public DataSet SignUpBuildFieldByPkId(int pkId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetSignUpBuildField", "@PkId", pkId);
        }
        #endregion

        #region Method of SignUpTable
        public DataSet SignUpTableByAll(int currentPage, int pageSize, string tableName, ref int recordCount)
        {
            // Binds to the overload with two Ints, a VarChar(255) and an Int output, so
            // recordCount holds the procedure's total after the call.
            return FillDataSet("GetAllSignUpTable", "@currentPage", currentPage, "@pageSize", pageSize, "@tableName", tableName, "@recordCount",ref recordCount);
        }
        #endregion

        #region Method of SignUpRelation
        public DataSet SignUpRelationByBigClassId(int bigClassId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetSignUpRelationByBigClassId", "@BigClassId", bigClassId);
        }
        #endregion

        #region Method of SensitiveWords
        public DataSet GetSensitiveWords()
        {
            // Every sensitive word, in pkId order.
            return FillDataSet("SELECT * FROM SensitiveWords ORDER BY pkId", CommandType.Text, null);
        }
        #endregion

        #region Method of bigClass

        /// <summary>
        /// Lists every big class with its template, template type and owning admin. It uses inner
        /// joins in the WHERE clause, so classes without a matching template, type or user are left
        /// out.
        /// </summary>
        public DataSet BigClass()
        {
            // Each fragment starts or ends with a space, so the concatenated pieces never run
            // together.
            string sqlField = " SELECT b.*, t.name 'template',t.code,t.previewTemplate,a.username as adminName, tp.type, tp.pkid as typeid ";
            string sqlFrom = " FROM bigClass b,template t,users a, templateType tp ";
            string sqlWhere = " where b.templateId=t.pkId and b.adminId=a.pkId and tp.pkId = t.typeId ";
            // System items come first, then the rest in ascending pkId order.
            string sqlOrder = "order by b.isSystemItem desc, b.pkId ";
            return FillDataSet(sqlField + sqlFrom + sqlWhere + sqlOrder, CommandType.Text, null);
        }
        /// <summary>
        /// The same join, limited to one admin. This time the ORDER BY sits at the end of sqlWhere.
        /// </summary>
        public DataSet BigClassByAdminId(int adminId)
        {
            string sqlField = " SELECT b.*, t.name 'template',t.code,t.previewTemplate,a.username as adminName, tp.type, tp.pkId	 ";
            string sqlFrom = " FROM bigClass b,template t,users a, templateType tp ";
            // adminId is an int pasted into the text. The order is isSystemItem ascending, then
            // type, then class id.
            string sqlWhere = " where b.templateId=t.pkId and b.adminId=" + adminId + " and b.adminId=a.pkId and t.typeId=tp.pkId order by b.isSystemItem, tp.pkId, b.pkId ";
            return FillDataSet(sqlField + sqlFrom + sqlWhere, CommandType.Text, null);
        }
        /// <summary>
        /// One big class with its template name, code, preview, admin name and template type id.
        /// </summary>
        public DataSet BigClassByPkId(int pkId)
        {
            string sqlField = " SELECT b.*,t.name 'template',t.code 'code',t.previewTemplate,a.username as adminName, tp.pkId as typeId	 ";
            string sqlFrom = " FROM bigClass b,template t,users a, templateType tp ";
            // Zero rows come back when the class has no matching template, type or admin.
            string sqlWhere = " where b.pkId=" + pkId + " and b.templateId=t.pkId and a.pkId=b.adminId and t.typeId = tp.pkId ";
            return FillDataSet(sqlField + sqlFrom + sqlWhere, CommandType.Text, null);
        }
        public DataSet BigClassByCode(string code)
        {
            // The code travels as VarChar(100).
            return FillDataSet("GetBigClassByCode", "@code", code);
        }
        #endregion

        #region Method of template
        public DataSet Template()
        {
            // A parameterless procedure.
            return FillDataSet("GetTemplate");
        }
        public DataSet GetTemplateType()
        {
            // A parameterless procedure.
            return FillDataSet("GetTemplateType");
        }
        public DataSet GetTemplatePrivilegeSet()
        {
            // A parameterless procedure.
            return FillDataSet("GetTemplatePrivilegeSet");
        }
        public DataSet GetTemplateByMenuId(int menuId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetTemplateByMenuId", "@menuId", menuId);
        }
        #endregion

        #region Method of BigClassDesign
        public DataSet GetBigClassDesignByMenuId(int menuId)
        {
            // Joins design rows to their menu's width and height. menuId is pasted in as an int.
            return FillDataSet("SELECT b.* ,m.width,m.height from menu m,bigClassDesign b where m.pkId=b.menuId and b.menuid=" + menuId, CommandType.Text, null);
        }
        #endregion

        #region Method of LayoutTemplate
        public DataSet LayoutTemplate()
        {
            // Uses the strSql field and lists a fixed set of columns rather than *.
            strSql = " SELECT pkid,name,itemnum,itemName,isartdesign,layouttemplatetype,issystem,adminid,bgpic FROM layoutTemplate";
            return FillDataSet(strSql, CommandType.Text, null);
        }

        public DataSet LayoutTemplateByType(int type)
        {
            // type.ToString() writes the int in invariant digits, for example 2 becomes "2".
            strSql = " SELECT pkid,name,isartdesign,layouttemplatetype,issystem,adminid FROM layoutTemplate where layoutTemplateType=" + type.ToString();
            return FillDataSet(strSql, CommandType.Text, null);
        }
        public DataSet NewsLayoutTemplate()
        {
            // A parameterless procedure.
            return FillDataSet("GetNewsLayoutTemplate");
        }
        public DataSet LayoutTemplateByAdminId(int adminId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetLayoutTemplateByAdminId", "@adminId", adminId);
        }
        public DataSet LayoutTemplateByName(string name, int layoutTemplateType)
        {
            // A string then an int, so the VarChar(250)-and-Int overload is used.
            return FillDataSet("GetLayoutTemplateByName", "@name", name, "@type", layoutTemplateType);
        }
        public DataSet LayoutTemplateByPkId(int pkId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetLayoutTemplateByPkId", "@pkId", pkId);
        }
        #endregion

        #region Method of menu
        /// <summary>
        /// Lists menus with their grade and mode names, sorted by ordering.
        /// </summary>
        public DataSet Menu()
        {
            string sqlField = "SELECT m.*,g.name grade,o.name mode ";
            string sqlFrom = " FROM menu m,grade g,mode o ";
            // Leaves out menus whose bigClassId is -1 and menus in mode 4.
            string sqlWhere = " where  m.gradeId=g.pkId and m.modeId=o.pkId and m.bigClassId<>-1 and m.modeId<>4 ";
            // Higher ordering values come first, with ties broken by pkId ascending.
            string sqlOrder = "order by ordering desc,m.pkId ";
            return FillDataSet(sqlField + sqlFrom + sqlWhere + sqlOrder, CommandType.Text, null);
        }
        public DataSet MenuTreeByParentId(int parentId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetMenuTreeByParentId", "@parentId", parentId);
        }
        public DataSet MenuByPkIdAndGradeId(int pkId, int gradeId)
        {
            // Two-Int procedure overload.
            return FillDataSet("GetMenuByPkIdAndGradeId", "@pkId", pkId, "@gradeId", gradeId);
        }
        public DataSet MenuByPkId(int pkId)
        {
            // Unlike Menu(), this applies neither the bigClassId -1 exclusion nor the mode 4
            // exclusion.
            return FillDataSet("SELECT m.*,g.name grade,o.name mode FROM menu m,grade g,mode o where m.gradeId=g.pkId and m.modeId=o.pkId and m.pkId=" + pkId, CommandType.Text, null);
        }
        public DataSet MenuByBigClassId(int bigClassId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetMenuByBigClassId", "@bigClassId", bigClassId);
        }
        /// <summary>
        /// 检查是否已经存在不上报信息的栏目
        /// </summary>
        /// <param name="bigClassId"></param>
        /// <returns></returns>
        public DataSet CheckNewsInBigClassIdCount(int bigClassId) {
            // Returns the procedure's rows as they are. Callers read the count from Tables[0].
            return FillDataSet("GetNewsCountByBigClassId", "@bigClassId", bigClassId);
        }
        public DataSet MenuByBigClassIdA(int bigClassId)
        {
            // One-Int procedure overload, with a differently named procedure from
            // MenuByBigClassId.
            return FillDataSet("GetMenuByBigClassIdA", "@bigClassId", bigClassId);
        }

        public DataSet MenuById(int pkId)
        {
            // Adds the template code and type id. A menu whose big class or template is missing
            // yields no row.
            return FillDataSet("SELECT m.*, t.code,t.typeId FROM menu m, bigClass b, template t where m.bigClassId=b.pkId and b.templateId=t.pkId and m.pkId=" + pkId, CommandType.Text, null);
        }
        public DataSet MenuByParentIdAndGradeId(int parentId, int gradeId)
        {
            strbSql.Remove(0, strbSql.Length);
            // {0} is gradeId and {1} is parentId. Children at or below the grade are listed,
            // excluding bigClassId -1, in descending ordering.
            strbSql.AppendFormat(@"SELECT m.*,g.name grade,o.name mode FROM menu m,grade g,mode o where m.gradeId=g.pkId and m.modeId=o.pkId and m.gradeId<={0} and m.parentId={1} and m.bigClassId<>-1 order by ordering  desc",gradeId,parentId);
            return FillDataSet(strbSql.ToString(), CommandType.Text, null);
        }
        public DataSet MenuByParentId(int parentId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetMenuByParentId", "@parentId", parentId);
        }
        public DataSet MenuByParentId(int parentId, int gradeId, int gate)
        {
            // Three ints, so the procedure is called through the three-Int overload.
            return FillDataSet("GetMenuByParentIdAndGradeIdAndGate", "@parentId", parentId, "@gradeId", gradeId, "@gate", gate);
        }
        public DataSet MenuByParentIdAndAdminId(int parentId, int adminId)
        {
            // Two-Int procedure overload.
            return FillDataSet("GetMenuByParentIdAndAdminId", "@parentId", parentId, "@adminId", adminId);
        }
        public DataSet MenuIDByArtDesignTemplateID(int artDesignTemplateID)
        {
            // One-Int procedure overload.
            return FillDataSet("GetMenuIDByArtDesignTemplateID", "@artDesignTemplateID", artDesignTemplateID);
        }
        #endregion

        #region Method of LayoutTemplateByMenuId
        public DataSet LayoutTemplateByMenuId(int menuId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetLayoutTemplateByMenuId", "@menuId", menuId);
        }
        public DataSet LayoutTemplateByBigClassId(int bigClassId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetLayoutTemplateByBigClassId", "@bigClassId", bigClassId);
        }
        #endregion

        #region Method of Accredit
        public DataSet MenuAssign(int gradeId, int userId)
        {
            // Two-Int procedure overload.
            return FillDataSet("GetMenuAssign", "@gradeId", gradeId, "@userId", userId);
        }
        public DataSet MenuByGate(int gradeId, int gate)
        {
            // Two-Int procedure overload.
            return FillDataSet("GetMenuAndGate", "@gradeId", gradeId, "@gate", gate);
        }
        public DataSet Accredit()
        {
            // Parameterless overload. The int overload below filters by admin instead.
            return FillDataSet("GetAccredit");
        }
        public DataSet Accredit(int adminId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetAccreditByAdminId", "@adminId", adminId);
        }
        public DataSet ModuleAssignByusersId(int usersId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetModuleAssignByusersId", "@usersId", usersId);
        }
        public DataSet ModuleAssignByUsersIdAndMenuId(int usersId, int menuId)
        {
            // Two-Int procedure overload.
            return FillDataSet("GetModuleAssignByusersIdAndMenuId", "@usersId", usersId, "@menuId", menuId);
        }
        public DataSet ModuleAssignByUsersIdAndBigClassId(int usersId, int bigClassId)
        {
            // Two-Int procedure overload.
            return FillDataSet("GetModuleAssignByusersIdAndBigClassId", "@usersId", usersId, "@bigClassId", bigClassId);
        }
        public DataSet adminAssignByAdminId(int adminId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetAdminAssignByAdminId", "@adminId", adminId);
        }
        #endregion

        #region Method of GroupAssign
        public DataSet GroupAssignByGroupId(int groupId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetGroupAssignByGroupId", "@groupId", groupId);
        }
        #endregion

        #region Method of MessageBoard
        /// <summary>
        /// Loads one message if its grade is at or below gradeId and its gate differs from gateId.
        /// </summary>
        public DataSet MessageBoardByPkId(int pkId, int gradeId, int gateId)
        {
            // Each int is wrapped in quotes and converted back by the server for comparison.
            string strSql="select * from messageBoard where pkId='"+pkId+"' and gradeId<='"+gradeId+"' and gate<>'"+gateId+"'";
            return FillDataSet(strSql, CommandType.Text, null);
        }
        public DataSet MessageBoardByBigClassId(int gradeId, int gateId, int bigClassId, int currentPage, int pageSize, ref int recordCount, string searchStr)
        {
            // Binds to the overload with five Int inputs, an Int output and a VarChar(100), so
            // searchStr is cut at 100 characters.
            return FillDataSet("GetMessageBoardByBigClassId", "@gradeId", gradeId, "@gateId", gateId, "@bigClassId", bigClassId, "@currentPage", currentPage, "@pageSize", pageSize, "@recordCount", ref recordCount, "@searchStr", searchStr);
        }

        /// <summary>
        /// Returns SQL text for a board's messages. searchStr is pasted in raw between the grade
        /// filter and the big class filter.
        /// </summary>
        public string MessageBoardByBigClassId1(int gradeId, int gateId, int bigClassId, string searchStr)
        {
            strbSql.Remove(0, strbSql.Length);
            strbSql.Append("select m.*,g.name grade from messageBoard m INNER JOIN grade g on m.gradeId=g.pkId where ");
            // For the SQL to stay valid, searchStr must be empty or start with a connector such as
            // "and". The result is then "... m.gradeId <=3  and m.bigClassId =5 ...".
            strbSql.AppendFormat(" m.gate<>{0} and m.gradeId <={1} {2} and m.bigClassId ={3} ", gateId, gradeId, searchStr,
                                    bigClassId);
            strbSql.Append("ORDER BY m.istop desc,m.updateTime desc,m.pkid desc");
            return strbSql.ToString();
        }
        /// <summary>
        /// Five ints and a string, so this binds to the overload that ends in VarChar(100).
        /// </summary>
        public DataSet MessageBoardByBigClassIdAndForwardUser(int gradeId, int gateId, int bigClassId, int currentPage, int pageSize, string userName)
        {
            return FillDataSet("GetMessageBoardByBigClassIdAndForwardUser", "@gradeId", gradeId, "@gateId", gateId, "@bigClassId", bigClassId, "@currentPage", currentPage, "@pageSize", pageSize, "@userName", userName);
        }
        /// <summary>
        /// Returns SQL text for the messages forwarded to one user. The user name is quoted into
        /// the text after its quotes are doubled.
        /// </summary>
        public string MessageBoardByBigClassIdAndForwardUser1(int gradeId, int gateId, int bigClassId, string userName)
        {
            strbSql.Remove(0, strbSql.Length);
            strbSql.Append("select m.*,g.name grade from messageBoard m,messageForward mf,grade g");
            // Replace turns each ' into '', so a name like a'b becomes 'a''b' in the SQL. A null
            // userName throws NullReferenceException here.
            strbSql.AppendFormat(@"  where m.pkid = mf.messageId and m.gradeid=g.pkid and mf.ForwardToUserName ='{0}' and  m.gate<>{1} and m.bigClassId={2} and m.gradeId<={3}",
                userName.Replace("'", "''"), gateId, bigClassId, gradeId);
            // Pinned messages come first, then unaudited ones (reaudit ascending), then the
            // newest.
            strbSql.Append(" order by istop desc,reaudit asc,m.updatetime desc,m.pkId desc");
            return strbSql.ToString();
        }
        /// <summary>
        /// 会员任务中的转发信件
        /// </summary>
        /// <param name="gradeId"></param>
        /// <param name="gateId"></param>
        /// <param name="bigClassId"></param>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="userName"></param>
        /// <param name="isReply">是否回复,0待办,1已办</param>
        /// <returns></returns>
        public DataSet MessageBoardByBigClassIdAndForwardUser(int gradeId, int gateId, int bigClassId, int currentPage, int pageSize, string userName, int isReply)
        {
            // Adds an int after the user name, so the overload with five Ints, a VarChar(100) and
            // an Int is used.
            return FillDataSet("GetMessageBoardByBigClassIdAndForwardUser", "@gradeId", gradeId, "@gateId", gateId, "@bigClassId", bigClassId, "@currentPage", currentPage, "@pageSize", pageSize, "@userName", userName, "isReply", isReply);
        }
        public DataSet MessageBoardByBigClassIdAndpassed(int gradeId, int gateId, int bigClassId, int currentPage, int pageSize, int passed, ref int recordCount)
        {
            // Six Int inputs and an Int output, so recordCount receives the procedure's total.
            return FillDataSet("GetMessageBoardByBigClassIdAndpassed", "@gradeId", gradeId, "@gateId", gateId, "@bigClassId", bigClassId, "@currentPage", currentPage, "@pageSize", pageSize, "@passed", passed, "@recordCount", ref recordCount);
        }
        public DataSet MessageBoardByBeforePkId(int pkId, int gradeId, int gateId)
        {
            // Three-Int procedure overload.
            return FillDataSet("GetMessageBoardByBeforePkId", "@pkId", pkId, "@gradeId", gradeId, "@gateId", gateId);
        }
        public DataSet MessageBoardByAfterPkId(int pkId, int gradeId, int gateId)
        {
            // Three-Int procedure overload.
            return FillDataSet("GetMessageBoardByAfterPkId", "@pkId", pkId, "@gradeId", gradeId, "@gateId", gateId);
        }
        public DataSet MessageBoardByBeforePkIdAndPassed(int pkId, int gradeId, int gateId)
        {
            // Three-Int procedure overload.
            return FillDataSet("GetMessageBoardByBeforePkIdAndPassed", "@pkId", pkId, "@gradeId", gradeId, "@gateId", gateId);
        }
        public DataSet MessageBoardByAfterPkIdAndPassed(int pkId, int gradeId, int gateId)
        {
            // Three-Int procedure overload.
            return FillDataSet("GetMessageBoardByAfterPkIdAndPassed", "@pkId", pkId, "@gradeId", gradeId, "@gateId", gateId);
        }
        public DataSet MessageBoardByNameAndPwd(string username, string password)
        {
            // Both strings travel as VarChar(100).
            return FillDataSet("GetMessageBoardByNameAndPwd", "@username", username, "@password", password);
        }
        public DataSet LatestMessageBoardByPassed(int gradeId, int gateId, int currentPage, int pageSize, int passed)
        {
            // Five-Int procedure overload.
            return FillDataSet("GetLatestMessageBoardByPassed", "@gradeId", gradeId, "@gateId", gateId, "@currentPage", currentPage, "@pageSize", pageSize, "@passed", passed);
        }


        public DataSet MessageBoardBySearch(int gradeId, int gateId, int bigClassId, int isManage)
        {
            // Four-Int procedure overload.
            return FillDataSet("GetMessageBoardBySearch", "@gradeId", gradeId, "@gateId", gateId, "@bigClassId", bigClassId, "@isManage", isManage);
        }
        
        #endregion

        #region Method of News
        public DataSet NewsByAll(int NewSearchbigClassId, int gradeId, int gateId, string searchStr, int currentPage, int pageSize, int bigClassId, string sdate, string edate)
        {
            // Binds to the search-shaped overload, where searchStr is VarChar(100) and sdate and
            // edate are VarChar(20).
            return FillDataSet("GetNewsByAll", "@gradeId", gradeId, "@gateId", gateId, "@searchStr", searchStr, "@currentPage", currentPage, "@pageSize", pageSize, "@bigClassId", bigClassId, "@NewSearchbigClassId", NewSearchbigClassId, "sdate", sdate, "edate", edate);
        }
        public DataSet NewsByAuthor(int NewSearchbigClassId, int gradeId, int gateId, string author, int currentPage, int pageSize, int bigClassId, string sdate, string edate)
        {
            // Same overload as NewsByAll, with the author text in the VarChar(100) slot.
            return FillDataSet("GetNewsByAuthor", "@gradeId", gradeId, "@gateId", gateId, "@author", author, "@currentPage", currentPage, "@pageSize", pageSize, "@bigClassId", bigClassId, "@NewSearchbigClassId", NewSearchbigClassId, "sdate", sdate, "edate", edate);
        }
        public DataSet NewsByCopyFrom(int NewSearchbigClassId, int gradeId, int gateId, string copyFrom, int currentPage, int pageSize, int bigClassId, string sdate, string edate)
        {
            // Same overload as NewsByAll, with the source text in the VarChar(100) slot.
            return FillDataSet("GetNewsByCopyFrom", "@gradeId", gradeId, "@gateId", gateId, "@copyFrom", copyFrom, "@currentPage", currentPage, "@pageSize", pageSize, "@bigClassId", bigClassId, "@NewSearchbigClassId", NewSearchbigClassId, "sdate", sdate, "edate", edate);
        }
        public DataSet NewsByAbout(string about)
        {
            // Uses the size-choosing runner with 1000, so the about text is not cut at 100.
            return FillDataSetAbout("GetNewsByAbout", "@about", about, 1000);
        }

        public DataSet GetAuditUserName()
        {
            // A parameterless procedure.
            return FillDataSet("GetAuditUserName");
        }
        public DataSet GetAssessorNewsStat(int currentPageIndex, int pageSize, DateTime starttime, DateTime endtime, string username, out int Totalnews)
        {
            // Binds to the overload with an NVarChar(50) name and one out argument. Totalnews is
            // assigned after Fill.
            return FillDataSet("GetAssessorNewsStat", "@PageIndex", currentPageIndex, "@PageSize", pageSize, "@StartTime", starttime, "@EndTime", endtime, "@UserName", username, "@Totalnews", out Totalnews);
        }
        public DataSet GetUnitsNewsList(int currentPageIndex, int pageSize, DateTime starttime, DateTime endtime, string UnitIds, out int Totalpass, out int Totalnews)
        {
            // The unit id list goes as NVarChar(2000). Totalpass and Totalnews come back as out
            // values.
            return FillDataSet("GetUnitsNewsList", "@PageIndex", currentPageIndex, "@PageSize", pageSize, "@StartTime", starttime, "@EndTime", endtime, "@UnitIds", UnitIds, "@Totalpass", out Totalpass, "@Totalnews", out Totalnews);
        }
        public DataSet GetNewsUnitStat(DateTime starttime, DateTime endtime, string UnitIds, out int TotalUnits, out int Totalnews, out int Totalmedias, out int Totalnums)
        {
            // Four out totals are filled from the procedure's outputs in the order they are named.
            return FillDataSet("GetNewsUnitStat", "@StartTime", starttime, "@EndTime", endtime, "@UnitIds", UnitIds, "@TotalUnits", out TotalUnits, "@Totalnews", out Totalnews, "@Totalmedias", out Totalmedias, "@Totalnums", out Totalnums);
        }
        public DataSet GetUserNewsStatistics(int currentPageIndex, int pageSize, string bigClassId, DateTime starttime, DateTime endtime, string username, out int TotalRecords, out int TotalNews, out int TotalPassed)
        {
            // The bigClassId string is the NVarChar(4000) slot and the user's full name is
            // NVarChar(50). Three totals come back.
            return FillDataSet("GetUserNewsStatistics", "@PageIndex", currentPageIndex, "@PageSize", pageSize, "@BigClassIDs", bigClassId, "@StartTime", starttime, "@EndTime", endtime, "@FullName", username, "@TotalRecords", out TotalRecords, "@TotalNews", out TotalNews, "@TotalPassed", out TotalPassed);
        }
        public DataSet NewsByBigClassIdAndisImageNewsAndPassed(int gradeId, int gateId, int bigClassId, int currentPage, int pageSize, int isRandom)
        {
            // Six-Int procedure overload, with isRandom as the last Int.
            return FillDataSet("GetNewsByBigClassIdAndisImageNewsAndPassed", "@gradeId", gradeId, "@gateId", gateId, "@bigClassId", bigClassId, "@currentPage", currentPage, "@pageSize", pageSize, "@isRandom", isRandom);
        }
        public DataSet TodayInHistoryByBigClassIdAndisImageNewsAndPassed(int gradeId, int gateId, int currentPage, int pageSize, int isImageNews, string happenDate)
        {
            // Binds to the overload with four Ints and a VarChar(200), sending gradeId, gateId,
            // paging and happenDate.
            return FillDataSet("GetTodayInHistoryByBigClassIdAndisImageNewsAndPassed", "@gradeId", gradeId, "@gateId", gateId, "@currentPage", currentPage, "@pageSize", pageSize, "@happenDate", happenDate);
        }
        public DataSet NewsByClick(int gradeId, int gateId, int pageSize, int menuId)
        {
            // Four-Int procedure overload.
            return FillDataSet("GetNewsByClick", "@gradeId", gradeId, "@gateId", gateId, "@pageSize", pageSize, "@menuId", menuId);
        }
        /// <summary>
        /// 暂时用来获取Flash游戏版本 单机版
        /// </summary>
        /// <param name="gradeId"></param>
        /// <param name="gateId"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public DataSet GameByClick(int gradeId, int gateId, int pageSize)
        {
            // Three-Int procedure overload.
            return FillDataSet("GetGameByClick", "@gradeId", gradeId, "@gateId", gateId, "@pageSize", pageSize);
        }

        public DataSet NewsByBigClassId(int gradeId, int gateId, int bigClassId, int currentPage, int pageSize, ref int recordCount, string searchStr)
        {
            // Five Ints, recordCount as an output, and searchStr as VarChar(100).
            return FillDataSet("GetNewsByBigClassId", "@gradeId", gradeId, "@gateId", gateId, "@bigClassId", bigClassId, "@currentPage", currentPage, "@pageSize", pageSize, "@recordCount", ref recordCount, "@searchStr", searchStr);
        }

        /// <summary>
        /// Returns SQL text for a big class's news from v_news. searchStr is pasted in raw before
        /// the class filter.
        /// </summary>
        public string NewsByBigClassId1(int gradeId, int gateId, int bigClassId, int userId, string searchStr)
        {
            strbSql.Remove(0, strbSql.Length);
            // Only items with passed 0, 1 or 2 are included. Grade is an upper bound and gate an
            // exclusion.
            strbSql.AppendFormat("select * from v_news where gate <>{0} and gradeId <={1}  and (passed = 0 or passed = 1 or passed = 2) ", gateId, gradeId);
            // userId 0 lists every author. A non-zero userId restricts the list to that user's
            // items.
            if (userId != 0)
            { 
                strbSql.AppendFormat(" and usersId ={0}",userId);
            }
            // searchStr has to be empty or begin with a connector, because it comes straight after
            // the previous condition.
            strbSql.AppendFormat(" {0}  and bigclassId = {1}  ",searchStr, bigClassId);
            strbSql.Append(" ORDER BY istop desc,Priority desc,updateTime desc");
            return strbSql.ToString();
        }

        /// <summary>
        /// 信息审核中心-批量审稿-专栏文章列表
        /// </summary>
        /// <param name="gradeId"></param>
        /// <param name="gateId"></param>
        /// <param name="bigClassId"></param>
        /// <param name="userId"></param>
        /// <param name="searchStr"></param>
        /// <returns></returns>
        public string NewsByBigClassId2(int gradeId, int gateId, int bigClassId, int userId, string searchStr)
        {
            strbSql.Remove(0, strbSql.Length);
            // Left joins discussProperty so that news items without a discussion row still appear.
            strbSql.AppendFormat(@"select v.*,(case mustlogin when  null then 0 else mustlogin end) mustlogin,(case mustcheckpass when  null then 0 else mustcheckpass end) mustcheckpass from v_news v left join discussProperty d on v.pkid=d.discussid where gate <>{0} and gradeId <={1}  and (passed = 0 or passed = 1 or passed = 2) ", gateId, gradeId);
            if (userId != 0)
            {
                strbSql.AppendFormat(" and usersId ={0}", userId);
            }
            // Same raw searchStr placement as NewsByBigClassId1.
            strbSql.AppendFormat(" {0}  and bigclassId = {1}  ", searchStr, bigClassId);           
            strbSql.Append(" ORDER BY istop desc,Priority desc,updateTime desc");
            return strbSql.ToString();
        }


        /// <summary>
        /// Binds to the overload with six Int inputs, an Int output and a VarChar(100) added before
        /// the output.
        /// </summary>
        public DataSet NewsByBigClassIdAndUserId(int gradeId, int gateId, int bigClassId, int currentPage, int pageSize, int userId, ref int recordCount, string searchStr)
        {
            return FillDataSet("GetNewsByBigClassIdAndUsersId", "@gradeId", gradeId, "@gateId", gateId, "@bigClassId", bigClassId, "@currentPage", currentPage, "@pageSize", pageSize, "@usersId", userId, "@recordCount", ref recordCount, "@searchStr", searchStr);
        }
        public DataSet NewsByBigClassIdAndpassed(int gradeId, int gateId, int bigClassId, int currentPage, int pageSize, int passed)
        {
            // Six-Int procedure overload.
            return FillDataSet("GetNewsByBigClassIdAndpassed", "@gradeId", gradeId, "@gateId", gateId, "@bigClassId", bigClassId, "@currentPage", currentPage, "@pageSize", pageSize, "@passed", passed);
        }
        public DataSet PhotosByAlbumIdAndPassed(int gradeId, int gateId, int albumid, int currentPage, int pageSize, int passed)
        {
            // Six-Int procedure overload, with albumid in place of a big class id.
            return FillDataSet("GetNewsByAlbumIdAndPassed", "@gradeId", gradeId, "@gateId", gateId, "@albumid", albumid, "@currentPage", currentPage, "@pageSize", pageSize, "@passed", passed);
        }
        public DataSet TodayInHistoryByBigClassIdAndpassed(int gradeId, int gateId, int bigClassId, int currentPage, int pageSize, int passed, string happenDate)
        {
            // Six Ints and a string, so happenDate travels as VarChar(100).
            return FillDataSet("GetTodayInHistoryByBigClassIdAndpassed", "@gradeId", gradeId, "@gateId", gateId, "@bigClassId", bigClassId, "@currentPage", currentPage, "@pageSize", pageSize, "@passed", passed, "@happenDate", happenDate);
        }
        /// <summary>
        /// Returns SQL for link-gang entries awaiting audit (passed=0) in the big classes this
        /// user, or their group, may audit.
        /// </summary>
        public string AuditingLinkGangByUserId(int gradeId, int gateId,int userId,int UsersGroupId)
        {
            strbSql.Remove(0, strbSql.Length);
            strbSql.Append(" select n.*,u.userName,u.fullName,z.menuName, l.bigClassId,z.sourceMenuId FROM ");
            // The subquery z yields one row per big class and menu name, with the highest menu
            // pkId as sourceMenuId.
            strbSql.Append(" (select b.pkId bigclassId, m.name menuName,max(m.pkId) sourceMenuId  from bigClass b, menu m, ");
            // UsersGroupId 1 checks the user's own moduleAssign rows. Any other value checks
            // groupAssign for that group id, and userId is then not used in the SQL.
            if (UsersGroupId == 1)
            {
                strbSql.AppendFormat(" moduleAssign a where m.bigClassId=b.pkId and m.pkId=a.menuId and a.usersId={0}", userId);

            }
            else
            {
                strbSql.AppendFormat(" groupAssign a where m.bigClassId=b.pkId and m.pkId=a.menuId and a.groupId={0}", UsersGroupId);
            }
            // charindex > 0 means the text 'canAuditNews=1' occurs somewhere in privilegeSet.
            strbSql.Append(" and charindex('canAuditNews=1',privilegeSet)>0 group by b.pkId,m.name");
            strbSql.Append("  )z, linkGang n,users u,  linkGroup l,grade g");
            strbSql.Append(" where l.bigClassId = z.bigclassId and n.userId=u.pkId  and n.groupId=l.pkId and n.gradeId=g.pkId   ");
            strbSql.AppendFormat(" and n.passed=0 and n.gradeId<={0} and n.gate<>{1}",gradeId, gateId);            
            // Entries are grouped by the newest source menu first, then by newest entry.
            strbSql.Append(" order by sourceMenuId DESC, n.pkId DESC");
            return strbSql.ToString();
        }

        /// <summary>
        /// Returns SQL for news awaiting audit (passed=0) in the big classes the user, or their
        /// group, may audit, together with the template code.
        /// </summary>
        public string AuditingNewsByUserId(int gradeId, int gateId, int userId, int UsersGroupId)
        {
            strbSql.Remove(0, strbSql.Length);
            strbSql.Append(" select n.pkId ,n.intactTitle,n.updateIp ,n.updateTime ,n.isRecommand ,n.isTop ,n.gradeid ,n.gate ,n.menuId");         
			strbSql.Append(" ,n.uselisttitle,n.bigclassid,n.passed ,n.isDuplicated,n.click,n.duplicatedPkId,n.validDays");
			strbSql.Append(",u.userName,u.fullName,z.menuName,z.sourceMenuId,t.code FROM");
            strbSql.Append(" (select b.pkId bigclassId, m.name menuName,max(m.pkId) sourceMenuId  from bigClass b, menu m, ");
            // For example, UsersGroupId 1 and userId 7 give "moduleAssign a ... a.usersId=7".
            // UsersGroupId 3 gives "groupAssign a ... a.groupId=3".
            if (UsersGroupId == 1)
            {
                strbSql.AppendFormat(" moduleAssign a where m.bigClassId=b.pkId and m.pkId=a.menuId and a.usersId={0}", userId);

            }
            else
            {
                strbSql.AppendFormat(" groupAssign a where m.bigClassId=b.pkId and m.pkId=a.menuId and a.groupId={0}", UsersGroupId);
            }
            // Keeps only menu assignments whose privilege text includes the audit right.
            strbSql.Append(" and charindex('canAuditNews=1',privilegeSet)>0 group by b.pkId,m.name");
            strbSql.Append("  )z, news n,users u,grade g,department d, template t, bigClass b");
            // Inner joins to users, grade, department, template and bigClass drop any news item
            // missing one of them.
            strbSql.Append(" where n.bigClassId = z.bigclassId and z.bigclassId = b.pkid and b.templateId = t.pkId and n.usersId=u.pkId and n.gradeId=g.pkId  and n.departmentId=d.pkId ");
            strbSql.AppendFormat(" and n.passed=0 and n.gradeId<={0} and n.gate<>{1}", gradeId, gateId);
            strbSql.Append(" order by sourceMenuId DESC, n.updatetime DESC");
            return strbSql.ToString();
        }

        /// <summary>
        /// The same pending-audit query over a table whose name the caller supplies. That table
        /// must have bigClassId, userId, gradeId, passed, gate and updatetime columns.
        /// </summary>
        public string AuditingInfoByUserId(int gradeId, int gateId, int userId, int UsersGroupId, string tableName)
        {
            strbSql.Remove(0, strbSql.Length);
            strbSql.Append(" select n.*,u.userName,u.fullName,z.menuName,z.sourceMenuId  FROM ");
            strbSql.Append(" (select b.pkId bigclassId, m.name menuName,max(m.pkId) sourceMenuId  from bigClass b, menu m, ");
            if (UsersGroupId == 1)
            {
                strbSql.AppendFormat(" moduleAssign a where m.bigClassId=b.pkId and m.pkId=a.menuId and a.usersId={0}", userId);

            }
            else
            {
                strbSql.AppendFormat(" groupAssign a where m.bigClassId=b.pkId and m.pkId=a.menuId and a.groupId={0}", UsersGroupId);
            }
            strbSql.Append(" and charindex('canAuditNews=1',privilegeSet)>0 group by b.pkId,m.name");
            // The table name is pasted in raw as the alias n, so it has to be a valid table name.
            strbSql.AppendFormat("  )z, {0} n,users u,grade g",tableName);
            strbSql.Append(" where n.bigClassId = z.bigclassId and n.userId=u.pkId and n.gradeId=g.pkId   ");
            strbSql.AppendFormat(" and n.passed=0 and n.gradeId<={0} and n.gate<>{1}", gradeId, gateId);
            strbSql.Append(" order by sourceMenuId DESC, n.updatetime DESC");
            return  strbSql.ToString();         
        }

        public DataSet AuditingLinkByUserId(int gradeId, int gateId, string manageAll, int currentPage, int pageSize, int userId, ref int recordCount)
        {
            // The manageAll string goes as VarChar(8000), and recordCount receives the total.
            return FillDataSet("GetAuditingLinkByUserId", "@gradeId", gradeId, "@gateId", gateId, "@manageAll", manageAll, "@currentPage", currentPage, "@pageSize", pageSize, "@userId", userId, "@recordCount", ref recordCount);
        }
        public DataSet AuditingLinkGangByUserId(int gradeId, int gateId, string manageAll, int currentPage, int pageSize, int userId, ref int recordCount)
        {
            // Same auditing overload as AuditingLinkByUserId.
            return FillDataSet("GetAuditingLinkGangByUserId", "@gradeId", gradeId, "@gateId", gateId, "@manageAll", manageAll, "@currentPage", currentPage, "@pageSize", pageSize, "@userId", userId, "@recordCount", ref recordCount);
        }
        public DataSet AuditingBoardByUserId(int gradeId, int gateId, string manageAll, int currentPage, int pageSize, int userId, ref int recordCount)
        {
            // Same auditing overload as AuditingLinkByUserId.
            return FillDataSet("GetAuditingBoardByUserId", "@gradeId", gradeId, "@gateId", gateId, "@manageAll", manageAll, "@currentPage", currentPage, "@pageSize", pageSize, "@userId", userId, "@recordCount", ref recordCount);
        }
        public DataSet AuditingPeopleByUserId(int gradeId, int gateId, string manageAll, int currentPage, int pageSize, int userId, ref int recordCount)
        {
            // Same auditing overload as AuditingLinkByUserId.
            return FillDataSet("GetAuditingPeopleByUserId", "@gradeId", gradeId, "@gateId", gateId, "@manageAll", manageAll, "@currentPage", currentPage, "@pageSize", pageSize, "@userId", userId, "@recordCount", ref recordCount);
        }
        /// <summary>
        /// Returns SQL for news items that have at least one unpassed review, within the big
        /// classes the user may audit.
        /// </summary>
        public string AuditingReviewsByUserId(int gradeId, int gateId, int userId, int UsersGroupId)
        {
            strbSql.Remove(0, strbSql.Length);
            strbSql.Append(" select n.pkid,n.intactTitle,n. updateIp,n.updateTime ,n.click,n.useListTitle ,u.fullName,z.menuName,z.sourceMenuId  FROM ");
            strbSql.Append(" (select b.pkId bigclassId, m.name menuName,max(m.pkId) sourceMenuId  from bigClass b, menu m, ");
            if (UsersGroupId == 1)
            {
                strbSql.AppendFormat(" moduleAssign a where m.bigClassId=b.pkId and m.pkId=a.menuId and a.usersId={0}", userId);

            }
            else
            {
                strbSql.AppendFormat(" groupAssign a where m.bigClassId=b.pkId and m.pkId=a.menuId and a.groupId={0}", UsersGroupId);
            }
            strbSql.Append(" and charindex('canAuditNews=1',privilegeSet)>0 group by b.pkId,m.name");
            strbSql.Append("  )z, news n,users u,grade g");
            strbSql.Append(" where n.bigClassId = z.bigclassId and n.usersId=u.pkId and n.gradeId=g.pkId   ");
            // An item is listed once however many pending reviews it has, because the reviews are
            // matched with IN rather than joined.
            strbSql.Append(" and n.pkid in(select newsid from review where passed=0) ");
            strbSql.AppendFormat(" and n.gradeId<={0} and n.gate<>{1}", gradeId, gateId);
            strbSql.Append(" order by n.updatetime DESC, sourceMenuId DESC, n.pkid DESC ");
            return strbSql.ToString();
        }
        /// <summary>
        /// 批量审留言(个人中心)
        /// </summary>
        /// <param name="gradeId"></param>
        /// <param name="gateId"></param>
        /// <param name="userId"></param>
        /// <param name="UsersGroupId"></param>
        /// <returns></returns>
        public string AuditingMessageBoardByUserId(int gradeId, int gateId, int userId, int UsersGroupId)
        {
            // Returns SQL for unchecked messages (checked=0) in the big classes the user, or their
            // group, may audit.
            strbSql.Remove(0, strbSql.Length);
            // pkid is selected a second time under the alias IsAskAnswer.
            strbSql.Append(" select n.*,n.pkid as IsAskAnswer,z.menuName,z.sourceMenuId  FROM ");
            strbSql.Append(" (select b.pkId bigclassId, m.name menuName,max(m.pkId) sourceMenuId  from bigClass b, menu m, ");
            if (UsersGroupId == 1)
            {
                strbSql.AppendFormat(" moduleAssign a where m.bigClassId=b.pkId and m.pkId=a.menuId and a.usersId={0}", userId);

            }
            else
            {
                strbSql.AppendFormat(" groupAssign a where m.bigClassId=b.pkId and m.pkId=a.menuId and a.groupId={0}", UsersGroupId);
            }
            strbSql.Append(" and charindex('canAuditNews=1',privilegeSet)>0 group by b.pkId,m.name");
            strbSql.Append("  )z, MessageBoard n,grade g");
            strbSql.Append(" where n.bigClassId = z.bigclassId  and n.gradeId=g.pkId   ");
            strbSql.AppendFormat(" and n.gradeId<={0} and n.gate<>{1}", gradeId, gateId);
            // checked=0 is the only state filter, so messages that have been checked are left out.
            strbSql.Append(" and n.checked=0 ");
            strbSql.Append(" order by n.updatetime DESC, sourceMenuId DESC, n.pkid DESC ");
            return strbSql.ToString();
        }

        public DataSet AuditingCountByUserId(int gradeId, int gateId, string manageAll, int userId, ref int newsCount, ref int reviewsCount, ref int messageBoardCount, ref int linkCount, ref int peopleCount, ref int boardCount,ref int linkGangCount)
        {
            // Seven counts come back through the ref arguments, filled from the procedure's
            // outputs after Fill.
            return FillDataSet("GetAuditingCount", "@gradeId", gradeId, "@gateId", gateId, "@manageAll", manageAll, "@userId", userId, "@newsCount", ref newsCount, "@reviewsCount", ref reviewsCount, "@messageBoardCount", ref messageBoardCount, "@linkCount", ref linkCount, "@peopleCount", ref peopleCount, "@boardCount", ref boardCount, "@linkGangCount", ref linkGangCount);
        }

        public DataSet LatestNewsByPassed(int gradeId, int gateId, int currentPage, int pageSize, int passed, int menuId, int sortType)
        {
            // Seven-Int procedure overload.
            return FillDataSet("GetLatestNewsByPassed", "@gradeId", gradeId, "@gateId", gateId, "@pageIndex", currentPage, "@pageSize", pageSize, "@passed", passed, "@menuId", menuId, "@sortType", sortType);
        }


        public DataSet LatestScrollFlashNews(int gradeId, int gateId, int currentPage, int pageSize, int passed, int menuId)
        {
            // Six-Int procedure overload.
            return FillDataSet("GetLatestScrollFlashNews", "@gradeId", gradeId, "@gateId", gateId, "@pageIndex", currentPage, "@pageSize", pageSize, "@passed", passed, "@menuId", menuId);
        }

        public DataSet TodayInHistoryShortByPassed(int gradeId, int gateId, int currentPage, int pageSize, int passed, string happenDate)
        {
            // Five Ints and a string, so happenDate travels as VarChar(100).
            return FillDataSet("GetTodayInHistoryShortByPassed", "@gradeId", gradeId, "@gateId", gateId, "@currentPage", currentPage, "@pageSize", pageSize, "@passed", passed, "@happenDate", happenDate);
        }

        public DataSet LatestGameByPassed(int gradeId, int gateId, int currentPage, int pageSize, int passed)
        {
            // The two literal 1 values are sent as Int inputs, which gives a seven-Int call.
            // Nothing is read back from them.
            return FillDataSet("GetLatestGameByPassed", "@gradeId", gradeId, "@gateId", gateId, "@pageIndex", currentPage, "@pageSize", pageSize, "@passed", passed, "@recordCount", 1, "@pageCount", 1);
        }

        public DataSet NewsBySpecialAndPassed(int gradeId, int gateId, int special, int currentPage, int pageSize, int passed)
        {
            // Six-Int procedure overload.
            return FillDataSet("GetNewsBySpecialAndpassed", "@gradeId", gradeId, "@gateId", gateId, "@special", special, "@currentPage", currentPage, "@pageSize", pageSize, "@passed", passed);
        }
        public DataSet NewsByRecommand(int pageSize, int gradeId, int gateId)
        {
            // Three-Int procedure overload.
            return FillDataSet("GetNewsByRecommand", "@pageSize", pageSize, "@gradeId", gradeId, "@gateId", gateId);
        }
        public DataSet ImageNewsByRecommand(int pageSize, int gradeId, int gateId)
        {
            // Three-Int procedure overload.
            return FillDataSet("GetImageNewsByRecommand", "@pageSize", pageSize, "@gradeId", gradeId, "@gateId", gateId);
        }
        public DataSet NewsByContent(int NewSearchbigClassId, int gradeId, int gateId, string content, int currentPage, int pageSize, int bigClassId, string sdate, string edate)
        {
            // Search-shaped overload, with the content text cut at 100 characters.
            return FillDataSet("GetNewsByContent", "@gradeId", gradeId, "@gateId", gateId, "@content", content, "@currentPage", currentPage, "@pageSize", pageSize, "@bigClassId", bigClassId, "@NewSearchbigClassId", NewSearchbigClassId, "sdate", sdate, "edate", edate);
        }
        /// <summary>
        /// Loads one news item with its author's user name and content. The gate and grade checks
        /// can rule it out.
        /// </summary>
        public DataSet NewsByPkId(int pkId, int gradeId, int gateId)
        {
            strbSql.Remove(0, strbSql.Length);
            // {0} is gateId, {1} is gradeId and {2} is pkId. An item without a newsContent row or
            // a matching user yields no row.
            strbSql.AppendFormat("select N.[pkId],N.[specialId],N.[gradeId],N.[gate],N.[departmentId],N.[listTitle],N.[intactTitle],N.[subheading],N.[isRecommand],N.[isTop],N.[useListTitle],N.[showReviewLink],N.[Author],N.[AuthorMail],N.[CopyFrom],N.[copyFromLink],N.[about],N.[pageType],N.[autoPageCharNum],N.[readPoint],N.[itemType],N.[descript],N.[usersId],N.[editor],N.[click],N.[updateTime],N.[passed],N.[isReview],N.[isImageNews],N.[imageName],N.[MenuId],N.[bigClassId],N.[width],N.[height],N.[updateIp],N.[useSubHeading],N.[isDuplicated],N.[duplicateFrom],N.[duplicatedPkId],N.[validDays],N.[mediaAutostart],N.[AuditUserID],N.[Priority],N.[isStatic],N.[staticUrl],N.[staticTime],N.[albumId],u.userName,c.content from news n,newsContent C, users u where n.pkid = C.newsid and n.usersId=u.pkId  and n.gate<>{0} and n.gradeId<={1} and n.pkId = {2}", gateId, gradeId, pkId);
            return FillDataSet(strbSql.ToString(), CommandType.Text, null);
        }

        public DataSet NewsByPkIdAndClick(int pkId, int gradeId, int gateId)
        {
            // Three-Int procedure overload.
            return FillDataSet("GetNewsByPkIdAndClick", "@pkId", pkId, "@gradeId", gradeId, "@gateId", gateId);
        }
        public DataSet NewsBySpecialId(int gradeId, int gateId, int bigClassId, int currentPage, int pageSize, int passed, int special)
        {
            // Seven-Int procedure overload.
            return FillDataSet("GetNewsByNewsBySpecialId", "@gradeId", gradeId, "@gateId", gateId, "@bigClassId", bigClassId, "@currentPage", currentPage, "@pageSize", pageSize, "@passed", passed, "@special", special);
        }
        public DataSet NewsByTitle(int NewSearchbigClassId, int gradeId, int gateId, string title, int currentPage, int pageSize, int bigClassId, string sdate, string edate)
        {
            // Search-shaped overload, with the title text cut at 100 characters.
            return FillDataSet("GetNewsByTitle", "@gradeId", gradeId, "@gateId", gateId, "@title", title, "@currentPage", currentPage, "@pageSize", pageSize, "@bigClassId", bigClassId, "@NewSearchbigClassId", NewSearchbigClassId, "sdate", sdate, "edate", edate);
        }
        public DataSet NewsSearchCount(int gradeId, int gateId, string searchStr, int type, int bigClassId, int NewSearchbigClassId, ref int recordCount,string date)
        {
            // Binds to the overload whose strings have no declared size, so neither searchStr nor
            // date is cut.
            return FillDataSet("GetNewsSearchCount", "@gradeId", gradeId, "@gateId", gateId, "@searchStr", searchStr, "@type", type, "@bigClassId", bigClassId, "@NewSearchbigClassId", NewSearchbigClassId, "@recordCount", ref recordCount, "@date", date);
        }
        public DataSet NewsByPage(string searchStr, int currentPage, int pageSize, ref int recordCount, ref int pageCount)
        {
            // Uses the VarChar(500) paging overload, which returns recordCount and pageCount.
            return FillDataSet("GetNewsByPage", "@searchStr", searchStr, "@pageIndex", currentPage, "@pageSize", pageSize, "@recordCount", ref recordCount, "@pageCount", ref pageCount);
        }
        public DataSet OperationLogByPage(string searchStr, int currentPage, int pageSize, ref int recordCount, ref int pageCount)
        {
            // Same paging overload as NewsByPage.
            return FillDataSet("GetOperationLogByPage", "@searchStr", searchStr, "@pageIndex", currentPage, "@pageSize", pageSize, "@recordCount", ref recordCount, "@pageCount", ref pageCount);
        }
        public DataSet OperationLogByPkId(int pkId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetOperationLogByPkId", "@pkId", pkId);
        }

        public DataSet GetUsersByPage(string searchStr, int currentPage, int pageSize, ref int recordCount, ref int pageCount)
        {
            // Same paging overload as NewsByPage.
            return FillDataSet("GetUsersByPage", "@searchStr", searchStr, "@pageIndex", currentPage, "@pageSize", pageSize, "@recordCount", ref recordCount, "@pageCount", ref pageCount);
        }
        public DataSet NewsByBeforePkId(int pkId, int gradeId, int gateId)
        {
            // Three-Int procedure overload.
            return FillDataSet("GetNewsByBeforePkId", "@pkId", pkId, "@gradeId", gradeId, "@gateId", gateId);
        }
        public DataSet NewsByAfterPkId(int pkId, int gradeId, int gateId)
        {
            // Three-Int procedure overload.
            return FillDataSet("GetNewsByAfterPkId", "@pkId", pkId, "@gradeId", gradeId, "@gateId", gateId);
        }
        public DataSet TodayInHistoryByPkId(int pkId, int gradeId, int gateId)
        {
            // Three-Int procedure overload.
            return FillDataSet("GetTodayInHistoryByPkId", "@pkId", pkId, "@gradeId", gradeId, "@gateId", gateId);
        }

        #endregion

        #region Method of ArtDesignTemplate
        public DataSet ArtDesignTemplate()
        {
            // A parameterless procedure.
            return FillDataSet("GetArtDesignTemplate");
        }
        #endregion

        #region Method of ArtDesign
        public DataSet ArtDesignByMenuId(int menuId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetArtDesignByMenuId", "@menuId", menuId);
        }
        public DataSet ArtDesignByPkId(int pkId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetArtDesignByPkId", "@pkId", pkId);
        }
        public DataSet ArtDesignTemplateByPkId(int pkId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetArtDesignTemplateByPkId", "@pkId", pkId);
        }
        public DataSet ArtDesignTemplateByName(string name)
        {
            // The name travels as VarChar(100).
            return FillDataSet("GetArtDesignTemplateByName", "@name", name);
        }        

        #endregion

        #region Method of PopWindow
        public DataSet PopWindowByPkId(int pkId, int gradeId, int gateId)
        {
            // Three-Int procedure overload.
            return FillDataSet("GetPopWindowByPkId", "@pkId", pkId, "@gradeId", gradeId, "@gateId", gateId);
        }
        public DataSet PopWindow(int gradeId, int gateId, int currentPage, int pageSize)
        {
            // Four-Int procedure overload.
            return FillDataSet("GetPopWindow", "@gradeId", gradeId, "@gateId", gateId, "@currentPage", currentPage, "@pageSize", pageSize);
        }
        public DataSet PopWindowByUserId(int gradeId, int gateId, int currentPage, int pageSize, int userId)
        {
            // Five-Int procedure overload.
            return FillDataSet("GetPopWindowByUserId", "@gradeId", gradeId, "@gateId", gateId, "@currentPage", currentPage, "@pageSize", pageSize, "@userId", userId);
        }
        public DataSet PopWindowByPassed(int gradeId, int gateId)
        {
            // Two-Int procedure overload.
            return FillDataSet("GetPopWindowByPassed", "@gradeId", gradeId, "@gateId", gateId);
        }
        #endregion

        #region Method of MenuSet
        public DataSet ShowItem(int parentId, int gradeId, int gateId)
        {
            // Three-Int procedure overload.
            return FillDataSet("GetShowItem", "@parentId", parentId, "@gradeId", gradeId, "@gateId", gateId);
        }
        public DataSet MenuSetByPkId(int pkId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetMenuSetByPkId", "@pkId", pkId);
        }
        public DataSet MenuSetByAdminId(int AdminId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetMenuSetByAdminId", "@AdminId", AdminId);
        }
        public DataSet MenuSet()
        {
            // A parameterless procedure.
            return FillDataSet("GetMenuSet");
        }
        #endregion

        #region Method of Banner
        public DataSet BannerByPkId(int pkId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetBannerByPkId", "@pkId", pkId);
        }
        public DataSet Banner()
        {
            // Every banner row, with no ORDER BY.
            return GetSingleTable("banner", "");
        }
        public DataSet BannerGroup()
        {
            // A parameterless procedure.
            return FillDataSet("GetBannerGroup");
        }
        public DataSet BannerGroupByAdminId(int adminId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetBannerGroupByAdminId", "@adminId", adminId);
        }
        public DataSet BannerByAdminId(int adminId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetBannerByAdminId", "@adminId", adminId);
        }
        public DataSet BannerByGroupingId(int groupingId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetBannerByGroupingId", "@groupingId", groupingId);
        }
        #endregion

        #region Method of unitInfo
        public DataSet UnitInfo()
        {
            // Every unitInfo row, in the server's order.
            return GetSingleTable("unitInfo", "");
        }
        #endregion

        #region Method of librariesTemplate
        public DataSet LibrariesTemplate()
        {
            // A parameterless procedure.
            return FillDataSet("GetLibrariesTemplate");
        }
        public DataSet LibrariesTemplateByAdminId(int adminId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetLibrariesTemplateByAdminId", "@adminId", adminId);
        }
        public DataSet LibrariesTemplateByPkId(int pkId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetLibrariesTemplateByPkId", "@pkId", pkId);
        }
        #endregion

        #region Method of stat
        public DataSet Stat()
        {
            // A parameterless procedure.
            return FillDataSet("GetStat");
        }
        #endregion

        #region Method of Link
        /// <summary>
        /// 获取指定栏目下链接的查询语句
        /// </summary>
        /// <param name="gradeId"></param>
        /// <param name="gateId"></param>
        /// <param name="bigClassId"></param>
        /// <param name="userId"></param>
        /// <param name="IsPicLink"></param>
        /// <param name="pagesize">大于-1时只取前若干条</param>
        /// <returns></returns>
        public string LinkByBigClassId(int gradeId, int gateId, int bigClassId, int userId, int IsPicLink,int pagesize)
        {
            // Clears the shared builder before composing the link query.
            strbSql.Remove(0, strbSql.Length);
            // For example, pagesize 10 gives "SELECT  top 10 L.*..." and -1 gives no TOP. A
            // pagesize of 0 gives "top 0", which returns no rows.
            if (pagesize > -1)
                strbSql.AppendFormat(" SELECT  top {0} L.*,u.userName as userName,u.fullName ",pagesize);
            else
                strbSql.Append(" SELECT  L.*,u.userName as userName,u.fullName  ");
            
            // Links without a matching user or grade row are not listed.
            strbSql.Append(" FROM link AS L, Users AS u,grade g where L.userId=u.pkId and g.pkid=L.gradeid");
            strbSql.AppendFormat(" and L.gate <> {0} and L.gradeId <={1} and L.IsPicLink ={2}",gateId, gradeId , IsPicLink);
            // userId 0 lists every owner's links. A non-zero userId restricts the list to that
            // user's links.
            if (userId != 0)
            {
                strbSql.AppendFormat(" and L.userId ={0}", userId);
            }
            // The trailing spaces keep this clause apart from the ORDER BY appended next.
            strbSql.AppendFormat(" and L.bigClassId ={0}  ",bigClassId);
            strbSql.Append(" ORDER BY L.istop DESC,L.Priority desc,L.pkid desc");
            return strbSql.ToString();

        }


        /// <summary>
        /// The same query as LinkByBigClassId with passed=1 added, so only approved links are
        /// listed.
        /// </summary>
        public string LinkByBigClassIdAndPassed(int gradeId, int gateId, int bigClassId, int userId, int IsPicLink, int pagesize)
        {
            strbSql.Remove(0, strbSql.Length);
            if (pagesize > -1)
                strbSql.AppendFormat(" SELECT  top {0} L.*,u.userName as userName,u.fullName ", pagesize);
            else
                strbSql.Append(" SELECT  L.*,u.userName as userName,u.fullName  ");

            strbSql.Append(" FROM link AS L, Users AS u,grade g where L.userId=u.pkId and g.pkid=L.gradeid");
            strbSql.AppendFormat(" and L.gate <> {0} and L.gradeId <={1} and L.IsPicLink ={2}", gateId, gradeId, IsPicLink);
            if (userId != 0)
            {
                strbSql.AppendFormat(" and L.userId ={0}", userId);
            }
            // passed has no alias. It resolves to the link table, since neither Users nor grade is
            // selected for it here.
            strbSql.AppendFormat(" and L.bigClassId ={0} and passed=1  ", bigClassId);
            strbSql.Append(" ORDER BY L.istop DESC,L.Priority desc,L.pkid desc");
            return strbSql.ToString();
        }


        public DataSet LinkByBigClassIdAndUserId(int gradeId, int gateId, int bigClassId, int currentPage, int pageSize, int userId)
        {
            // Six-Int procedure overload.
            return FillDataSet("GetLinkByBigClassIdAndUserId", "@gradeId", gradeId, "@gateId", gateId, "@bigClassId", bigClassId, "@currentPage", currentPage, "@pageSize", pageSize, "@userId", userId);
        }
        /// <summary>
        /// 通过link的pkid查询链接信息
        /// </summary>
        /// <param name="pkId"></param>
        /// <param name="gradeId"></param>
        /// <param name="gateId"></param>
        /// <returns></returns>
        public string LinkByPkId(int pkId, int gradeId, int gateId)
        {
            // Returns SQL for one link with its grade name, subject to the grade and gate checks.
            strbSql.Remove(0, strbSql.Length);
            strbSql.Append(" select l.*,g.name grade from link l,grade g where l.gradeid=g.pkid");
            strbSql.AppendFormat("  and l.gate<>{0} and l.gradeid<={1} and l.pkid={2}", gateId, gradeId, pkId);
            return strbSql.ToString();
        }

        /// <summary>
        /// 通过linkGroup的pkid查询链接集信息
        /// </summary>
        /// <param name="pkId"></param>
        /// <param name="gradeId"></param>
        /// <param name="gateId"></param>
        /// <returns></returns>
        public string LinkGroupByPkId(int pkId, int gradeId, int gateId)
        {
            // Returns SQL for one link group with its grade name, filtered in the same way as
            // LinkByPkId.
            strbSql.Remove(0, strbSql.Length);
            strbSql.Append(" select l.*,g.name grade from linkGroup l,grade g ");
            strbSql.AppendFormat(" where l.gradeid=g.pkid and l.gate<>{0} and l.gradeid<={1} and l.pkid={2}",gateId,gradeId,pkId);
            return strbSql.ToString();
        }
        
        /// <summary>
        /// Returns SQL for a big class's link groups. num works like pagesize in LinkByBigClassId:
        /// -1 means all rows, and n means top n.
        /// </summary>
        public string LinkGroupByBigClassId(int gradeId, int gateId, int bigClassId, int userId, int num)
        {
            strbSql.Remove(0, strbSql.Length);
            // Both branches alias the table as l or L. T-SQL aliases are case-insensitive under
            // the usual collations, so the later clauses match either.
            if (num > -1)
                strbSql.AppendFormat(" SELECT  top {0} L.*,u.userName as userName,u.fullName ", num);
            else
                strbSql.Append(" select l.*,u.userName  as userName,u.fullName ");
            strbSql.AppendFormat(" FROM linkGroup AS l, Users AS u,grade g  where l.userId=u.pkId and l.gradeId=g.pkId and l.gate <> {0} and l.gradeId <={1} ",gateId, gradeId);
            if (userId != 0)
            {
                strbSql.AppendFormat(" and l.userId ={0}", userId);
            }
            strbSql.AppendFormat(" and l.bigClassId ={0}  ", bigClassId);
            // Ordered by ordering first, then priority, then newest pkId.
            strbSql.Append(" order by ordering desc,l.priority desc,l.pkId desc ");
            return strbSql.ToString();

        }
        public DataSet LinkGroupByBigClassIdAndUserId(int gradeId, int gateId, int currentPage, int pageSize, int bigClassId, int userId)
        {
            // Six-Int procedure overload.
            return FillDataSet("GetLinkGroupByBigClassIdAndUserId", "@gradeId", gradeId, "@gateId", gateId, "@currentPage", currentPage, "@pageSize", pageSize, "@bigClassId", bigClassId, "@userId", userId);
        }
        public DataSet LinkGangsByGroupIdAndUserId(int gradeId, int gateId, int currentPage, int pageSize, int groupId, int userId, ref int recordCount)
        { 
            // Six Int inputs and an Int output, so recordCount receives the procedure's total.
            return FillDataSet("GetLinkGangsByGroupIdAndUserId", "@gradeId", gradeId, "@gateId", gateId, "@currentPage", currentPage, "@pageSize", pageSize, "@groupId", groupId, "@userId", userId, "@recordCount", ref recordCount);
        
        }

        /// <summary>
        /// Returns SQL for the link-gang entries of one group. userId 0 lists every owner.
        /// </summary>
        public string LinkGangsByGroupId(int gradeId, int gateId, int groupId, int userId)
        {
            strbSql.Remove(0, strbSql.Length);
            strbSql.Append(@" SELECT  l.*,u.userName as userName,u.fullName FROM	 linkGang AS l, Users AS u,grade g  where  l.gradeId=g.pkId and  l.userId=u.pkId  ");
            strbSql.AppendFormat(" and l.gate <> {0} and l.gradeId <={1} ",gateId,gradeId);
            if (userId != 0)
            {
                strbSql.AppendFormat(" and l.userId ={0}",userId);
            }
            strbSql.AppendFormat(" and l.groupId ={0}  ",groupId);
            strbSql.Append(" ORDER BY l.istop DESC,l.priority desc,l.pkId DESC");
            return strbSql.ToString();
        }
        /// <summary>
        /// Returns SQL for one link-gang entry. Its format order is gradeId, then gateId, then
        /// pkId.
        /// </summary>
        public string LinkGangByPkId(int pkId, int gradeId, int gateId)
        {
            strbSql.Remove(0, strbSql.Length);
            strbSql.Append(" select l.*,g.name 'grade' from linkGang l,grade g where l.gradeId = g.pkId");
            strbSql.AppendFormat(" and l.gradeId <= {0} and l.gate <> {1} and  l.pkId = {2}", gradeId, gateId, pkId);
            return strbSql.ToString();

        }

        #endregion

        #region Method of People
        /// <summary>
        /// Returns SQL for a big class's people entries. userId 0 lists every owner; a non-zero
        /// userId lists one owner's entries.
        /// </summary>
        public string PeopleByBigClassId(int gradeId, int gateId, int bigClassId, int userId)
        {
            strbSql.Remove(0, strbSql.Length);
            strbSql.Append(@"SELECT  p.*,u.userName as userName,u.fullName,g.name as grade FROM	 people AS p, Users AS u, grade as  g  where p.userId=u.pkId and  p.gradeId=g.pkId ");
            strbSql.AppendFormat(" and p.gate <> {0} and p.gradeId <={1} and p.bigClassId ={2}",gateId, gradeId ,bigClassId);
            if (userId != 0)
            {
                strbSql.AppendFormat(" and p.userId ={0}", userId);
            }
            strbSql.Append(" ORDER BY p.istop DESC, p.pkId DESC");
            return strbSql.ToString();
        }
        public DataSet PeopleByBigClassIdAndPassed(int gradeId, int gateId, int bigClassId, int currentPage, int pageSize, int passed)
        {
            // Six-Int procedure overload.
            return FillDataSet("GetPeopleByBigClassIdAndPassed", "@gradeId", gradeId, "@gateId", gateId, "@bigClassId", bigClassId, "@currentPage", currentPage, "@pageSize", pageSize, "@passed", passed);
        }
        public DataSet PeopleByPkId(int pkId, int gradeId, int gateId)
        {
            strbSql.Remove(0,strbSql.Length);
            // {0} is gateId, {1} is gradeId and {2} is pkId. An entry outside the grade or gate
            // yields no row.
            strbSql.AppendFormat("select p.* from people p  where p.gate<>{0} and p.gradeId<={1} and p.pkId ={2}", gateId, gradeId, pkId);
            return FillDataSet(strbSql.ToString(), CommandType.Text, null);
        }
        #endregion

        #region Method of Board
        public DataSet BoardByBigClassIdAndPassed(int gradeId, int gateId, int bigClassId)
        {
            // Three-Int procedure overload.
            return FillDataSet("GetBoardByBigClassIdAndPassed", "@gradeId", gradeId, "@gateId", gateId, "@bigClassId", bigClassId);
        }
        public DataSet BoardByBigClassIdAndUserId(int gradeId, int gateId, int bigClassId, int userId)
        {
            // Four-Int procedure overload.
            return FillDataSet("GetBoardByBigClassIdAndUserId", "@gradeId", gradeId, "@gateId", gateId, "@bigClassId", bigClassId, "@userId", userId);
        }
        /// <summary>
        /// Returns SQL for a big class's boards, with pinned boards first and then the newest.
        /// </summary>
        public string BoardByBigClassId(int gradeId, int gateId, int bigClassId, int userId)
        {
            strbSql.Remove(0, strbSql.Length);
            strbSql.Append("select b.*,u.userName as userName, g.name as grade,u.fullName from board b,users u,grade g");
            // gate and bigClassId have no alias and resolve to the board table, the only table
            // here with those columns.
            strbSql.AppendFormat(" where b.gradeId=g.pkId and b.userId=u.pkId and b.gradeId<={0} and gate<>{1} and bigClassId={2}", gradeId, gateId, bigClassId);
            if (userId != 0)
            {
                strbSql.AppendFormat(" and b.userId ={0}", userId);
            }
            strbSql.Append(" order by IsTop desc,b.updateTime desc"); 
            return strbSql.ToString();
        }
        public DataSet BoardByPkId(int pkId, int gradeId, int gateId)
        {
            // A local strSql hides the field. The quoted ints are converted by the server, and
            // gradeId is not used in the filter.
            string strSql="SELECT b.*,u.userName userName,g.name grade FROM board b,users u,grade g where b.userId=u.pkId and b.gradeId=g.pkId and b.pkid='"+pkId+"' and gate<>'"+gateId+"'";
            return FillDataSet(strSql, CommandType.Text, null);
        }
        #endregion

        #region Method of Review
        public string ReviewByNewsId(int NewsId, int gradeId)
        {
            strbSql.Remove(0, strbSql.Length);
            // Returns SQL for a news item's reviews at or below the grade, newest first, without
            // running it.
            strbSql.AppendFormat("select * from review where newsId={0} and gradeId<={1} order by pkId desc", NewsId, gradeId);
            return strbSql.ToString();
        }

        public DataSet ReviewByNewsIdAndPassed(int NewsId, int gradeId)
        {
            // Two-Int procedure overload.
            return FillDataSet("GetReviewByNewsIdAndPassed", "@NewsId", NewsId, "@gradeId", gradeId);
        }
        public DataSet ReviewByPkId(int pkId, int gradeId)
        {
            strbSql.Remove(0, strbSql.Length);
            // Runs the query directly, filtering by grade and pkId. The ORDER BY has little to do
            // with at most one matching row.
            strbSql.AppendFormat("select * from review where gradeId<={0} and pkId={1} order by pkId desc", gradeId, pkId);
            return FillDataSet(strbSql.ToString(), CommandType.Text, null);
        }
        #endregion

        #region Method of Ad
        public DataSet AdByBigClassIdAndType(int gradeId, int gateId, int bigClassId, int type)
        {
            // Four-Int procedure overload.
            return FillDataSet("GetAdByBigClassIdAndType", "@gradeId", gradeId, "@gateId", gateId, "@bigClassId", bigClassId, "@type", type);
        }
        public DataSet AdByPkId(int pkId, int gradeId, int gateId)
        {
            strbSql.Remove(0, strbSql.Length);
            // {0} is pkId, {1} is gradeId and {2} is gateId.
            strbSql.AppendFormat("select a.*,g.name grade from ad a,grade g where a.gradeId=g.pkId  and a.pkId={0} and a.gradeid<={1} and a.gate<>{2}", pkId, gradeId, gateId);
            return FillDataSet(strbSql.ToString(), CommandType.Text, null);
        }
        /// <summary>
        /// Returns SQL for a big class's ads. userId 0 lists every owner.
        /// </summary>
        public string AdByBigClassId(int gradeId, int gateId, int bigClassId, int userId)
        {
            strbSql.Remove(0, strbSql.Length);
            strbSql.Append("select m.*,u.userName userName, g.name grade from Ad m,users u,grade g ");
            // The placeholders are gateId, bigClassId and gradeId, in that order, which differs
            // from the argument order.
            strbSql.AppendFormat(" where m.gradeId=g.pkId and m.userId=u.pkId and m.gate<>{0} and m.bigClassId={1} and m.gradeId<={2}", gateId, bigClassId, gradeId);
            if (userId != 0)
            {
                strbSql.AppendFormat(" and m.userId ={0}", userId);
            }
            strbSql.Append(" order by istop desc,m.pkId desc");
            return strbSql.ToString();
        }
        #endregion

        #region Method of IncludePage
        public DataSet IncludePageByBigClassId(int gradeId, int gateId, int bigClassId, int currentPage, int pageSize)
        {
            // Five-Int procedure overload.
            return FillDataSet("GetIncludePageByBigClassId", "@gradeId", gradeId, "@gateId", gateId, "@bigClassId", bigClassId, "@currentPage", currentPage, "@pageSize", pageSize);
        }

        /// <summary>
        /// Returns SQL for a big class's include pages, with pinned ones first and then the newest.
        /// </summary>
        public string IncludePageByBigClassId1(int gradeId, int gateId, int bigClassId, int userId)
        {
            strbSql.Remove(0, strbSql.Length);
            strbSql.Append("select m.*,u.userName userName,g.name grade from IncludePage m,users u,grade g ");
            strbSql.AppendFormat(" where m.gradeId=g.pkId and m.userId=u.pkId and m.gradeId<={0} and m.gate<>{1} and m.bigClassId={2}",gradeId, gateId, bigClassId);
            if (userId != 0)
            {
                strbSql.AppendFormat(" and m.userId ={0}", userId);
            }
            strbSql.Append(" order by istop desc,m.pkId desc");
            return strbSql.ToString();
        }

        public DataSet IncludePageByBigClassIdAndUserId(int gradeId, int gateId, int bigClassId, int currentPage, int pageSize, int userId)
        {
            // Six-Int procedure overload.
            return FillDataSet("GetIncludePageByBigClassIdAndUserId", "@gradeId", gradeId, "@gateId", gateId, "@bigClassId", bigClassId, "@currentPage", currentPage, "@pageSize", pageSize, "@userId", userId);
        }
        public DataSet IncludePageByPkId(int pkId, int gradeId, int gateId)
        {
            strbSql.Remove(0, strbSql.Length);
            // Only the grade is checked here, and gateId is not used in the filter.
            strbSql.AppendFormat("select a.*,g.name grade from IncludePage a,grade g where a.gradeId=g.pkId and a.gradeid<={0} and a.pkId={1}", gradeId, pkId);
            return FillDataSet(strbSql.ToString(), CommandType.Text, null);
        }
        #endregion

        #region Method of backupInfo
        public DataSet BackupInfo()
        {
            // Every backupInfo row, with no ORDER BY.
            return GetSingleTable("BackupInfo", "");
        }
        public DataSet BackupInfoByPkId(int pkId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetBackupInfoByPkId", "@pkId", pkId);
        }

        #endregion

        #region Method of ContributePostil
        public DataSet GetContributePostilByPkId(int pkId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetContributePostilByPkId", "@pkId", pkId);
        }

        public DataSet GetAllContributePostil()
        {
            // Every ContributePostil row, with no ORDER BY.
            return GetSingleTable("ContributePostil","");
        }
        #endregion

        #region Method of Resear
        public DataSet ResearByPkId(int pkId)
        {
            // A local strSql hides the field. The id is pasted in as an int.
            string strSql="select * from resear where pkId="+pkId;
            return FillDataSet(strSql, CommandType.Text, null);
        }
        public DataSet ResearByBigClassId(int bigClassId)
        {
            // All rows for the big class, with the oldest first.
            string strSql = "select * from resear where bigClassId=" + bigClassId+" order by pkId asc ";
            return FillDataSet(strSql, CommandType.Text, null);
        }
        #endregion

        #region Method of Contribute
        public DataSet ContributeByPkId(int pkId)
        {
            // Joins to the big class whose pkId equals the contribution's contributeid, to add
            // that class's templateId.
            strSql="SELECT c.*,b.templateId FROM contribute c,bigClass b where b.pkId=c.contributeid and c.pkId="+pkId;
            return FillDataSet(strSql, CommandType.Text, null);
        }
        public DataSet SiteContributeByPkId(int pkId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetSiteContributeByPkId", "@pkId", pkId);
        }

        /// <summary>
        /// Returns SQL for contributions in one menu and big class, newest first.
        /// </summary>
        public string ContributeByMenuIdAndBigClassId(int menuId, int bigClassId, int userId)
        {
            strbSql.Remove(0, strbSql.Length);
            strbSql.AppendFormat(@"select c.*,u.username ,u.fullName  from contribute c, users u where c.userId=u.pkId and c.menuId={0} and c.bigClassId={1} ",menuId,bigClassId);
            // userId 0 leaves out state 5. A non-zero userId lists that user's contributions in
            // every state, 5 included.
            if (userId != 0)
            {
                strbSql.AppendFormat(" and c.userId={0}",userId);
            }
            else
            {
                strbSql.AppendFormat(" and c.state<>5 ");
            }
            strbSql.Append(" ORDER BY c.pkId DESC");
            return strbSql.ToString();
        }
        public string ContributeByMenuIdAndBigClassIdAndState(int menuId, int bigClassId, int state,  int userId)
        {
            strbSql.Remove(0, strbSql.Length);
            // Adds an exact state match. userId 0 lists every user's contributions in that state.
            strbSql.AppendFormat(@"select c.*,u.username ,u.fullName  from contribute c, users u where c.userId=u.pkId and c.menuId={0} and c.bigClassId={1} and c.state={2}", menuId, bigClassId, state);
            if (userId != 0)
            {
                strbSql.AppendFormat(" and c.userId={0}", userId);
            }
            strbSql.Append(" ORDER BY c.pkId DESC");
            return strbSql.ToString();
        }
        /// <summary>
        /// Returns SQL for contributions awaiting audit, meaning state 0 or 2, with each one's
        /// target class name looked up by a subquery.
        /// </summary>
        public string ContributeByMenuIdAndBigClassIdForAudit(int menuId, int bigClassId, int userId)
        {
            strbSql.Remove(0, strbSql.Length);
            strbSql.Append(" SELECT   c.*,u.userName as userName ,u.fullName as fullName ");
            strbSql.Append(" ,(select name from bigclass where pkid=c.contributeId) contributename from  contribute c, users u ");
            strbSql.AppendFormat(" where  c.menuId= {0} and c.bigClassId={1} ",menuId, bigClassId);
            if (userId != 0)
            {
                strbSql.AppendFormat(" and c.userId ={0}", userId);
            }
            // The user join appears here rather than in the FROM clause, but it still limits the
            // rows to contributions whose user exists.
            strbSql.Append(" and c.userId=u.pkId and (c.state=0 or c.state=2) ORDER BY c.pkId DESC");            
            return strbSql.ToString();
        }

        public DataSet ContributeByMenuIdAndBigClassIdAndUserIdForAudit(int menuId, int currentPage, int pageSize, int bigClassId, int userId, ref int recordCount)
        {
            // Five Int inputs and an Int output, so recordCount receives the procedure's total.
            return FillDataSet("GetContributeByMenuIdAndBigClassIdAndUserIdForAudit", "@menuId", menuId, "@currentPage", currentPage, "@pageSize", pageSize, "@bigClassId", bigClassId, "@userId", userId, "@recordCount", ref recordCount);
        }
        public DataSet SiteContributeByState(int currentPage, int pageSize, int state, ref int recordCount)
        {
            // Three Int inputs and an Int output.
            return FillDataSet("GetSiteContributeByState", "@currentPage", currentPage, "@pageSize", pageSize, "@state", state, "@recordCount", ref recordCount);
        }

        /// <summary>
        /// 栏目稿件统计
        /// </summary>
        /// <param name="beginTime"></param>
        /// <param name="endTime"></param>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="recordCount"></param>
        /// <param name="contributeSortType"></param>
        /// <returns></returns>
        public DataSet GetContributeStat(string beginTime, string endTime, int currentPage, int pageSize, ref int recordCount,int contributeSortType)
        {
            // The begin and end times go as VarChar(20) text. contributeSortType is added before
            // the recordCount output.
            return FillDataSet("GetContributeByStatTime", "@beginTime", beginTime, "@endTime", endTime, "@pageIndex", currentPage, "@pageSize", pageSize, "@recordCount",ref recordCount,"@contributeSortType",contributeSortType);
        }
        /// <summary>
        /// 获取已发布的稿件
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="gradeId"></param>
        /// <param name="gateId"></param>
        /// <param name="userId"></param>
        /// <param name="recordCount"></param>
        /// <returns></returns>
        public DataSet GetContributesByUserId(int pageIndex, int pageSize, int gradeId, int gateId,int userId,ref int recordCount)
        {
            // Five Ints and an output, so recordCount receives the total.
            return FillDataSet("GetContributesByUserId","@pageIndex", pageIndex, "@pageSize", pageSize, "@gradeId", gradeId,"@gateId",gateId, "@userId", userId, "@recordCount",ref recordCount);
        }
        /// <summary>
        /// 获取部门收到的稿件
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="gradeId"></param>
        /// <param name="gateId"></param>
        /// <param name="recordCount"></param>
        /// <returns></returns>
        public DataSet GetContributesByPassed(int pageIndex, int pageSize, int gradeId, int gateId, ref int recordCount)
        {
            // passed is fixed at 1 here, making five Int inputs before the output.
            return FillDataSet("GetContributesByPassed", "@pageIndex", pageIndex, "@pageSize", pageSize, "@gradeId", gradeId, "@gateId", gateId, "@passed",1,"@recordCount", ref recordCount);
        }
        public DataSet GetContributeByPage(int pageIndex, int pageSize, ref int recordCount, int contributeSortType)
        {
            // contributeSortType is passed before recordCount, which makes three Ints and an
            // output.
            return FillDataSet("GetContributesByPage", "@pageIndex", pageIndex, "@pageSize", pageSize,"@contributeSortType",contributeSortType, "@recordCount", ref recordCount);
        }

        public DataSet MenuByContributeId(int contributeId, int gradeId)
        {
            strbSql.Remove(0, strbSql.Length);
            // Returns the big classes linked to a contribution class, with pkId repeated as
            // bigClassId.
            strbSql.AppendFormat("select b.*,b.pkId bigClassId FROM bigClass b,contributeClass c where b.pkId=c.bigClassId and c.contributeClassId={0}",contributeId);
            return FillDataSet(strbSql.ToString(), CommandType.Text, null);
        }

        public DataSet BigClassAssociateByMenuId(int menuId)
        {
            //稿件文章关联连接使用这条语句
            return FillDataSet("SELECT b.*,b.pkId bigClassId FROM bigClass b,BigClassAssociation c where b.pkId=c.bigClassId and c.menuId=" + menuId+" order by c.pkId  desc", CommandType.Text, null);
        }

        public DataSet GetSiteContributeClass()
        {
            // A parameterless procedure.
            return FillDataSet("GetSiteContributeClass");
        }

        public DataSet ContributeClassByPkId(int pkId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetContributeClassById", "@pkId", pkId);
        }

        public DataSet BigClassAssocateByPkId(int pkId)
        {
            // The id is pasted in as an int.
            return FillDataSet("select * from BigClassAssociation where pkId=" + pkId, CommandType.Text, null);
        }

        public DataSet SiteContributeClassByPkId(int pkId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetSiteContributeClassById", "@pkId", pkId);
        }
        #endregion

        #region 获取文章检索

        public DataSet GetInfoSearch(int bci)
        {
            // One-Int procedure overload, with the name "@BigClassID".
            return FillDataSet("GetInfoSearch", "@BigClassID", bci);
        }

        public DataSet GetInfoSearchByNewsId(int bci)
        {
            // One-Int procedure overload. The argument is named bci, but it is sent as "@NewsID".
            return FillDataSet("GetInfoSearchByNewsId", "@NewsID", bci);
        }

        public DataSet GetInfoList(string tableName, int pageSize, int pageIndex, ref int pageCount, ref int recordCount)
        {
            // Binds to the VarChar(500) paging overload. Note that pageCount is listed before
            // recordCount here, the reverse of NewsByPage.
            return FillDataSet("GetInfoList", "@TableName", tableName, "@PageSize", pageSize, "@PageIndex", pageIndex,
                               "@PageCount", ref pageCount, "@RecordCount", ref recordCount);
        }
        #endregion

        #region 注册服务类别管理
        public DataSet GetRegServiceList()
        {
            // A parameterless procedure.
            return FillDataSet("GetRegServiceList");
        }
        public DataSet GetRegServiceListByPkId(int pkId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetRegServiceListByPkId", "@pkId", pkId);
        }

        #endregion

        #region 注册服务栏目的结构
        /// <summary>
        /// 注册服务栏目的结构
        /// </summary>
        /// <param name="regServiceId">注册服务的ID</param>
        /// <returns></returns>
        public DataSet MenuByRegServiceId(int regServiceId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetMenuByRegServiceId", "@regServiceId", regServiceId);
        }

        #endregion

        #region 注册服务的信息数据管理

        public DataSet GetServiceClassByPkId(int pkId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetServiceClassByPkId", "@pkId", pkId);
        }
        public DataSet GetRegServiceListByRegServiceCodeAndServiceId(string regServiceCode,int serviceId)
        {
            // A string then an int, so the code travels as VarChar(250).
            return FillDataSet("GetRegServiceListByRegServiceCodeAndServiceId", "@regServiceCode", regServiceCode, "@serviceId", serviceId);
        }

        #endregion

        #region 通用数据管理

        public DataSet DynamicTableList()
        {
            // A parameterless procedure.
            return FillDataSet("DynamicTableList");
        }
        /// <summary>
        /// 按PKID查找lastTableName中的一条查询配置信息条目
        /// </summary>
        /// <param name="pkId"></param>
        /// <returns></returns>
        public DataSet DynamicTableSearchByPkId(int pkId)
        {
            // One-Int procedure overload.
            return FillDataSet("DynamicTableSearchByPkId", "@PkId", pkId);
        }
        public DataSet UserApplyList(int pageSize,int pageIndex,ref int pageCount,ref int recordCount)
        {
            // Two Int inputs and two Int outputs, written back to pageCount and recordCount.
            return FillDataSet("UserApplyList", "@PageSize", pageSize, "@PageIndex", pageIndex, "@PageCount",ref pageCount,"@RecordCount",ref recordCount);
        }
        public DataSet UserApplyDetails(int pkId)
        {
            // One-Int procedure overload.
            return FillDataSet("UserApplyDetails", "@PkId", pkId);
        }
        #endregion


        #region 在线调查
        public DataSet WebResearQuestionByBigClassId(int bigClassId)
        { 
            // One-Int procedure overload.
            return FillDataSet("GetWebResearQuestionByBigClassId","@bigClassId",bigClassId);
        }
        public string WebResearQuestionByBigClassId1(int bigClassId)
        {
            strbSql.Remove(0, strbSql.Length);
            // Returns SQL for the questions of one questionnaire special. The argument is compared
            // with qS.pkId, and grouping by every selected column removes duplicate rows.
            strbSql.Append("SELECT q.pkId, q.questionName, q.optionsType, q.optionsCount, q.NotNull,qS.questionnaireSpecialName,q.questionnaireSpecialId FROM questionnaireSpecial qS,question q where q.questionnaireSpecialId=qS.pkId and qS.pkId="+bigClassId + " group by q.pkId , q.questionName , q.optionsType , q.optionsCount , q.NotNull,qS.questionnaireSpecialName,q.questionnaireSpecialId order by q.pkId asc ");
            return strbSql.ToString();
        }
        public DataSet WebResearOptionsBypkId(int pkId)
        { 
            // One-Int procedure overload.
            return FillDataSet("GetWebResearOptionsBypkId","@pkId",pkId);
        }
        /// <summary>
        /// 读取question的数据
        /// </summary>
        /// <param name="pkId"></param>
        /// <returns></returns>
        public DataSet WebResearByPkId(int pkId)
        {
            // Uses the strSql field, with the id pasted in as an int.
            strSql = "SELECT * FROM question where pkId=" + pkId;
            return FillDataSet(strSql, CommandType.Text, null);
        }
        /// <summary>
        /// 读取options的数据
        /// </summary>
        /// <param name="pkId"></param>
        /// <returns></returns>
        public DataSet WebResearOptionsByOptionsId(int pkId)
        { 
            // Uses the strSql field, with the id pasted in as an int.
            strSql="select * from options where pkId="+pkId;
            return FillDataSet(strSql, CommandType.Text, null);
        }

        public DataSet WebResearOptionsByBigClassId(int bigClassId)
        { 
            // One-Int procedure overload.
            return FillDataSet("GetWebResearOptionsBybigClassID","@bigClassId",bigClassId);
        }

        public string WebResearOptionsByBigClassId1(int bigClassId)
        {
            //先按是否文本框排序，使“其他”选项排在最后
            strbSql.Remove(0, strbSql.Length);
            // The argument is compared with options.questionId.
            strbSql.AppendFormat("select * from options where options.questionId ={0} order by options.IsTextbox asc,options.pkId asc", bigClassId);
            return strbSql.ToString();
        }

        public DataSet WebResearSpecialNameByBigClassId(int pkId)
        {
            // Uses the strSql field, reading one special by pkId.
            strSql = "SELECT * from questionnaireSpecial where pkId ="+pkId;
            return FillDataSet(strSql, CommandType.Text, null);
        }

        /// <summary>
        /// Returns SQL for the answers to one question, newest first. The argument is compared with
        /// a.questionId.
        /// </summary>
        public string WebResearAnswerByBigClassId(int bigClassId)
        {
            strbSql.Remove(0, strbSql.Length);
            strbSql.Append("select a.pkId,q.questionName,o.optionsName,a.userName,a.IP,a.Message,a.Date,o.IsTextbox ");
            // Inner joins drop any answer whose question or option row is missing.
            strbSql.AppendFormat("from question q,options o,answer a where a.questionId = q.pkId and a.optionsId = o.pkId and a.questionId ={0}", bigClassId);
            strbSql.Append(" order by a.pkId desc");
            return strbSql.ToString();
        }
        /// <summary>
        /// 在线调查用IP判断是否同一用户
        /// </summary>
        /// <param name="bigClassPkId"></param>
        /// <param name="IP"></param>
        /// <returns></returns>
        public DataSet WebResearVoteIPByPkId(int bigClassPkId, long IP)
        { 
            // An int and a long, so the IP travels as BigInt.
            return FillDataSet("GetWebResearVoteIPByPkId","@bigClassPkId",bigClassPkId,"@IP",IP);
        }
        /// <summary>
        /// 专题调查(现在都用专题调查了)
        /// </summary>
        /// <param name="gradeId"></param>
        /// <param name="gateId"></param>
        /// <param name="bigClassPkId"></param>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public DataSet WebResearList(int gradeId, int gateId, int bigClassPkId, int currentPage, int pageSize)
        {
            // Five-Int procedure overload.
            return FillDataSet("GetWebResearList","@gradeId",gradeId,"@gateId",gateId,"@bigClassPkId",bigClassPkId,"@currentPage",currentPage,"@pageSize",pageSize);
        }
        /// <summary>
        /// 专题管理；调查管理；投票管理进入管理系统的列表
        /// </summary>
        /// <param name="bigClassPkId"></param>
        /// <returns></returns>
        public string WebResearListUser(int bigClassPkId)
        {
            strbSql.Remove(0, strbSql.Length);
            // A correlated subquery counts each special's questions into QuestionCount. The
            // bigClassPkId value is concatenated as an int.
            strbSql.Append("select questionnaireSpecial.*,(select count(*) from question where questionnaireSpecialId = questionnaireSpecial.pkId) QuestionCount,layoutTemplate.name from questionnaireSpecial,layoutTemplate where ItemType = layoutTemplate.pkId and bigClassId=" + bigClassPkId + " order by questionnaireSpecial.pkId asc");
            return strbSql.ToString();
        }

        public DataSet WebResearListByPkId(int PkId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetWebResearListByPkId", "@PkId", PkId);
        }
        /// <summary>
        /// 栏目向导里的是否为专题模块；投票模块；调查模块
        /// </summary>
        /// <param name="bigClassId"></param>
        /// <returns></returns>
        public DataSet IsFlippy(int bigClassId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetIsFlippy","@bigClassId",bigClassId);
        }

        #endregion


        #region 下载文件管理

        public DataSet DownloadFileListBypkId(string searchStr, int currentPage, int pageSize, ref int recordCount, ref int pageCount)
        {
            // VarChar(500) paging overload, returning recordCount and pageCount.
            return FillDataSet("GetDownloadFileListBypkId", "@searchStr", searchStr, "@pageIndex", currentPage, "@pageSize", pageSize, "@recordCount", ref recordCount, "@pageCount", ref pageCount);
        }
        public DataSet DownloadFileBypkId(int pkId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetDownloadFileBypkId","@pkId",pkId);
        }
        
        #endregion

        #region 专题调查

        public DataSet SpecialShowTypeBybigClassId(int bigClassId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetSpecialShowTypeBybigClassId", "@bigClassId", bigClassId);
        }

        public DataSet SpecialShowTypeListBybigClassId(int bigClassId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetSpecialShowTypeListBybigClassId", "@bigClassId", bigClassId);
        }

        #endregion

        #region 网站搜索Gd

        public DataSet searchOptions(int bigClassId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetsearchOptions", "@bigClassId", bigClassId);
        }

        #endregion
        /// <summary>
        /// 评论管理
        /// </summary>
        /// <param name="searchStr"></param>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="recordCount"></param>
        /// <param name="pageCount"></param>
        /// <returns></returns>
        public DataSet TopicReviewByNewsId(string searchStr, int currentPage, int pageSize, ref int recordCount, ref int pageCount)
        {
            // VarChar(500) paging overload.
            return FillDataSet("GetTopicReviewByNewsId", "@searchStr", searchStr, "@pageIndex", currentPage, "@pageSize", pageSize, "@recordCount", ref recordCount, "@pageCount", ref pageCount);
        }
        /// <summary>
        /// 评论管理配置
        /// </summary>
        /// <param name="pkId"></param>
        /// <returns></returns>
        public DataSet discussPropertyByPkId(int pkId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetdiscussPropertyByPkId", "@pkId", pkId);
        }
        /// <summary>
        /// 读取栏目对应的布局模板
        /// </summary>
        /// <param name="newsId"></param>
        /// <returns></returns>
        public DataSet TemplateBypkId(int newsId)
        {
            // One-Int procedure overload, with the news id sent as "@newsId".
            return FillDataSet("GetTemplateBypkId", "@newsId", newsId);
        }


        /// <summary>
        /// 在线调查按问题读取调查结果
        /// </summary>
        /// <param name="pkId"></param>
        /// <returns></returns>
        public DataSet WebResearAnswerByQuestionId(int pkId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetWebResearAnswerByQuestionId", "@pkId", pkId);
        }

        #region 部门调查（简要统计）
        /// <summary>
        /// 网上调查简要统计
        /// </summary>
        /// <param name="PageNum"></param>
        /// <param name="PageSize"></param>
        /// <returns></returns>
        public DataSet WebResearSummary(int PageNum, int PageSize)
        {
            // Two-Int procedure overload.
            return FillDataSet("GetWebResearSummary", "@PageNum", PageNum, "@PageSize", PageSize);
        }
        /// <summary>
        /// 调查统计--统计单位，
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageCount"></param>
        /// <param name="recordCount"></param>
        /// <returns></returns>
        public DataSet SchoolUserVoteListFirstResear(int pageSize, int pageIndex, ref int pageCount, ref int recordCount)
        {
            // Two Int inputs and two Int outputs.
            return FillDataSet("GetWebResearSummaryFirstResear", "@PageSize", pageSize, "@PageIndex", pageIndex, "@PageCount", ref pageCount, "@RecordCount", ref recordCount);
        }
        /// <summary>
        /// 学校情况反馈表统计
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageCount"></param>
        /// <param name="recordCount"></param>
        /// <returns></returns>
        public DataSet SchoolUserVoteListSecondResear(int pageSize, int pageIndex, ref int pageCount, ref int recordCount)
        {
            // Same two-in, two-out shape as the first summary.
            return FillDataSet("GetWebResearSummarySecondResear", "@PageSize", pageSize, "@PageIndex", pageIndex, "@PageCount", ref pageCount, "@RecordCount", ref recordCount);
        }
        /// <summary>
        /// 简要统计查看详细内容
        /// </summary>
        /// <param name="UserId"></param>
        /// <returns></returns>
        public DataSet SchoolUserDetails(int UserId)
        {
            // One-Int procedure overload.
            return FillDataSet("GetWebResearSchoolUserDetails", "@UserId", UserId);
        }
        #endregion

        #region 按日历检索

        public DataSet NewsCalendarSearchCount(int gradeId, int gateId, DateTime SearchTimeBegin, DateTime SearchTimeEnd, int bigClassId, int NewSearchbigClassId, ref int recordCount)
        {
            // Ints and DateTimes, ending in an output, so recordCount receives the total.
            return FillDataSet("GetNewsCalendarSearchCount", "@gradeId", gradeId, "@gateId", gateId, "@searchTimeBegin", SearchTimeBegin, "@searchTimeEnd", SearchTimeEnd, "@bigClassId", bigClassId, "@NewSearchbigClassId", NewSearchbigClassId, "@recordCount", ref recordCount);
        }

        public DataSet NewsCalendarSearch(int NewSearchbigClassId, int gradeId, int gateId, DateTime SearchTimeBegin, DateTime SearchTimeEnd, int currentPage, int pageSize, int bigClassId)
        {
            // Binds to the overload with two Ints, two DateTimes and four Ints.
            return FillDataSet("GetNewsCalendarSearch", "@gradeId", gradeId, "@gateId", gateId, "@searchTimeBegin", SearchTimeBegin, "@searchTimeEnd", SearchTimeEnd, "@currentPage", currentPage, "@pageSize", pageSize, "@bigClassId", bigClassId, "@NewSearchbigClassId", NewSearchbigClassId);
        }

        public DataSet NewsCalendarByDaySearch(int NewSearchbigClassId, int gradeId, int gateId, DateTime SearchTimeBegin, DateTime SearchTimeEnd, int bigClassId)
        {
            // Binds to the overload with two Ints, two DateTimes and two Ints.
            return FillDataSet("GetNewsCalendarByDay", "@gradeId", gradeId, "@gateId", gateId, "@searchTimeBegin", SearchTimeBegin, "@searchTimeEnd", SearchTimeEnd, "@bigClassId", bigClassId, "@NewSearchbigClassId", NewSearchbigClassId);
        }
        #endregion
        #region 跨栏目批量发文

        public DataSet NewsByBigClassIds(string bigClassIds, int pagesize)
        {
            // The id list is a string, so it travels as VarChar(250); a longer list is cut at 250
            // characters.
            return FillDataSet("GetNewsByBigClassIds", "@bigClassIds", bigClassIds, "@pageSize", pagesize);
        }

        #endregion

        #region MessageForward
        /// <summary>
        /// 通过转发对象ID（用户ID或者成员组ID）取得信件
        /// </summary>
        /// <param name="forwardToUserName"></param>
        /// <param name="Status">是否已审核通过[1审核 空(null)未审]</param>
        /// <param name="recordCount">数量</param>
        /// <returns></returns>
        public DataSet MessageForwardByUserName(string forwardToUserName, int Status, ref int recordCount)
        {
            // A string, an Int and an output, so recordCount receives the procedure's total.
            return FillDataSet("GetMessageForwardByUserName", "@ForwardToUserName", forwardToUserName, "@Status", Status, "@recordCount", ref recordCount);
        }
        #endregion

        #region Flash游戏排行榜
        /// <summary>
        /// 根据游戏ID取得排行榜前N条数据
        /// </summary>
        /// <param name="GameId"></param>
        /// <param name="topNumber"></param>
        /// <returns></returns>
        public DataSet FlashGameGetRank(int GameId, int topNumber)
        {
            // Two-Int procedure overload.
            return FillDataSet("GetFlashGameGetRank", "@gameId", GameId, "@topNumber", topNumber);
        }
        /// <summary>
        /// 根据游戏ID和用户名取得成绩
        /// </summary>
        /// <param name="GameId"></param>
        /// <param name="userName"></param>
        /// <returns></returns>
        public DataSet FlashGameGetScore(int GameId, string userName)
        {
            // An int and a string, so the user name travels as VarChar(100).
            return FillDataSet("GetFlashGameGetScore", "@gameId", GameId, "@userName", userName);
        }

        /// <summary>
        /// 排行榜 跳转到自己的位置 根据用户名取得排行榜位置
        /// </summary>
        /// <returns></returns>
        public DataSet FlashGameGetRankByUserName(string userName)
        {
            // One string, VarChar(100).
            return FillDataSet("GetFlashGameGetRankByUserName", "@userName", userName);
        }
        public DataSet FlashGameGetScoreRecordRankByUserName(int gameId,string userName)
        {
            // The int-and-VarChar(100) overload.
            return FillDataSet("GetFlashGameGetScoreRecordRankByUserName", "@gameId", gameId, "@userName", userName);
        }
        public DataSet FlashGameGetScoreRecord(int GameId, string userName)
        {
            // The int-and-VarChar(100) overload.
            return FillDataSet("GetFlashGameGetScoreRecord", "@gameId", GameId, "@userName", userName);
        }
        #endregion

        #region ArticleStatistics  文章统计
        /// <summary>
        /// 按照栏目ID 状态获取文章统计
        /// </summary>
        /// <param name="bigClassId"></param>
        /// <param name="passed"></param>
        /// <param name="gradeid"></param>
        /// <param name="gateid"></param>
        /// <returns></returns>
        public DataSet ArticleStatistics(int bigClassId, int passed,int gradeid,int gateid)
        {
            // Four-Int procedure overload.
            return FillDataSet("GetArticleStatistics", "@bigClassId", bigClassId, "@passed", passed, "@gradeid", gradeid, "@gateid", gateid);
        }
        #endregion
        #region 根据栏目ID和布局模板id获取所有栏目
        public DataSet GetMenuByBigClassidAndLayouttemplateid(int bigClassId, int layouttemplateid)
        {
            // Two-Int procedure overload.
            return FillDataSet("GetMenuByBigClassidAndLayouttemplateid", "@bigClassId", bigClassId, "@layouttemplateid", layouttemplateid);
        }
        #endregion

        #region 根据栏目ID和导航用语获取所有栏目
        public DataSet GetMenuByBigClassidAndNavigate(int bigClassId, int navigate)
        {
            // Two-Int procedure overload.
            return FillDataSet("GetMenuByBigClassidAndNavigate", "@bigClassId", bigClassId, "@navigate", navigate);
        }
        #endregion

        #region 根据菜单名获取菜单
        public DataSet CheckMenuSetName(string menuName,int menuSetId)
        {
            // A string then an int, so the name travels as VarChar(250).
            return FillDataSet("CheckMenuSetName", "@menuName", menuName,"@menuSetId",menuSetId);
        }
        #endregion

        #region 获取发布稿件统计
        
        /// <summary>
        /// Calls GetNewsCount through the general overload with parameters it builds itself,
        /// instead of using a typed overload.
        /// </summary>
        public DataSet NewsCount(int gradeid, string begintime, string endtime, int bigclassyn, int bigclassid, int passed)
        {
            // The VarChar parameters have no size, so the begin and end strings are sized from
            // their values and not truncated.
            SqlParameter[] parameters ={
                new SqlParameter("gradeid", SqlDbType.Int),
                new SqlParameter("begintime", SqlDbType.VarChar),
                new SqlParameter("endtime", SqlDbType.VarChar),
                new SqlParameter("bigclassYn", SqlDbType.Int),
                new SqlParameter("bigclassId", SqlDbType.Int),
                new SqlParameter("passed", SqlDbType.Int)
            };
            // Each value is assigned by array index, which must follow the order in which the
            // parameters were declared above.
            parameters[0].Value = gradeid;
            parameters[1].Value = begintime;
            parameters[2].Value = endtime;
            parameters[3].Value = bigclassyn;
            parameters[4].Value = bigclassid;
            parameters[5].Value = passed;
            // StoredProcedure is passed explicitly because the general overload takes the command
            // type from the caller.
            return FillDataSet("GetNewsCount", CommandType.StoredProcedure, parameters);

        }

        #endregion

        #region 获取发布稿件统计（按栏目）

        /// <summary>
        /// Counts news per big class, with passed totals and click sums, optionally within a time
        /// window.
        /// </summary>
        public DataSet NewsCountBybigclass(string begintime, string endtime)
        {
            // Both parameters are attached even when the clauses that use them are left out. An
            // unused parameter does no harm to the batch.
            SqlParameter[] parameters ={
                new SqlParameter("begintime", SqlDbType.VarChar),
                new SqlParameter("endtime", SqlDbType.VarChar)
            };
            parameters[0].Value = begintime;
            parameters[1].Value = endtime;
            string sqlfield = "select b.name,count(n.pkid) fbcount,  "
                              +
                              "SUM(case passed when 1 then 1 else 0 end) passedcount,sum(n.click)  clicksum ";
            string sqlfrom = " from bigClass b,news n ";
            string sqlwhere = " where b.pkId=n.bigClassId  ";
            // An empty begintime drops the lower bound. For example, with begintime "" and endtime
            // set, only "n.updatetime <= @endtime" is added.
            if (begintime != "")
                sqlwhere += " and n.updatetime > @begintime ";
            if (endtime != "")
                sqlwhere += " and n.updatetime <= @endtime ";
            // Classes are grouped by name, so two classes with the same name are merged into one
            // row, and the busiest comes first.
            string sqlorder = " group by b.name order by fbcount desc ";

            return FillDataSet(sqlfield + sqlfrom + sqlwhere + sqlorder, CommandType.Text, parameters);

        }

        #endregion

        #region 获取多个栏目的Id

        public DataSet GetMoreMenuId(int bigclassId)
        {
            // The id is a parameter, and the menus come back ordered by parentId.
            string strsql = "select pkId from menu where bigclassId=@bigclassId order by parentId";
            return FillDataSetForText(strsql, "@bigclassId", bigclassId);
        }
        #endregion
        #region 获取系统参数
        /// <summary>
        /// 根据参数编码获取系统参数值
        /// </summary>
        /// <param name="pcode"></param>
        /// <returns></returns>
        public string GetSyspara(string pcode)
        {

            // Reads one system setting's pvalue by its code.
            SqlParameter[] param ={
                new SqlParameter("pcode", SqlDbType.VarChar)
            };
            param[0].Value = pcode;
            // Text command through the general overload, with the one VarChar parameter.
            DataSet ds = FillDataSet("select * from sitePara where pcode = @pcode", CommandType.Text, param);          
           
            // Only the first matching row is used. With no matching row, Rows[0] throws
            // IndexOutOfRangeException, and a DBNull pvalue becomes an empty string through
            // ToString().
            return ds.Tables[0].Rows[0]["pvalue"].ToString();
            
        }
        public DataSet SitePara()
        {
            // Every setting row, in the server's order.
            string strsql = "select * from SitePara";
            return FillDataSet(strsql, CommandType.Text, null);
        }
        #endregion
        #region artDesign
     /// <summary>
     /// 获取美术创意
     /// </summary>
     /// <returns></returns>
        public DataSet ArtDesignByState()
        {
            // A parameterless procedure.
            return FillDataSet("GetArtDesignByState");
        }
        /// <summary>
        /// 获取美术创意
        /// </summary>
        /// <returns></returns>
        public DataSet GetArtDesignByState()
        {
            // Only the artStyle column, for rows whose artState is '1'.
            return FillDataSet("select artStyle from artDesigntemplate where artState = '1'", CommandType.Text, null);
        }
        #endregion 

        #region 获取未使用的栏目信息
/// <summary>
/// 栏目向导设计 
///selectType==0默认管理员查询所有未使用栏目
///selectType==1自定义管理员查询自己创建的未使用栏目
/// </summary>
/// <param name="type"></param>
/// <param name="adminId"></param>
/// <returns></returns>
        public DataSet GetUnusedBigClass(int type, int adminId)
        {
            // Lists big classes that no menu refers to, with their template, type and admin.
            string sqlField = "select b.*, t.name 'template',t.code,t.previewTemplate,a.username as adminName, tp.type, tp.pkid as typeid ";
            string sqlFrom = "from bigClass b,template t,users a, templateType tp ";
            string sqlWhere;
            string sqlOrder = "order by b.isSystemItem desc, b.pkId";
            // type 0 lists unused classes from every admin. Any other type lists only the classes
            // of adminId.
            if (type == 0)
            {
                sqlWhere = "where b.templateId=t.pkId and b.adminId=a.pkId and tp.pkId = t.typeId and not exists(select 1 from menu m where m.bigClassId = b.pkid) ";
            }
            else {
                // The admin id is quoted, for example b.adminId='4', and the server converts it
                // back.
                sqlWhere = "where  b.templateId=t.pkId and b.adminId='" + adminId + "' and b.adminId=a.pkId and t.typeId=tp.pkId and not exists(select 1 from menu m where m.bigClassId = b.pkid) ";
            }
            // The second semicolon is an empty statement and has no effect.
            return FillDataSet(sqlField + sqlFrom + sqlWhere + sqlOrder, CommandType.Text, null); ;
        }
        #endregion

        #region 维护栏目被引用情况
        /// <summary>
        /// 查询模板或栏目被引用的情况
        /// </summary>
        /// <param name="type"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataSet menuApply(string type, int id)
        {
            // Finds where a template or class is referenced. With a type not listed in the switch,
            // strsql stays empty.
            string strsql = "";
            switch (type)
            {
                // Type "0" combines up to 10 menus with newsTemplateId = id and up to 10 albums
                // with itemType = id.
                case "0":
                    strsql = "select  top 10  pkid,name,navigate " +
                             "from menu where newsTemplateId=" + id +
                             "union all select  top 10  pkid,albumname as name,0 as navigate from album where itemType=" +
                             id + "";
                    break;
                // Type "1" returns up to 10 mode-4 menus that use the layout template.
                case "1":
                    strsql = "select  top 10 pkid,name,navigate from menu " +
                             "where modeId=4 and layouttemplateid=" + id + "";
                    break;
                // Type "2" returns every mode-1 menu that uses the layout template, with no TOP.
                case "2":
                    strsql = "select  pkid,name,navigate from menu where modeId=1 " +
                             "and layouttemplateid=" + id + "";
                    break;
                // Type "9" returns the parent menus of the menus attached to big class id.
                case "9":
                    strsql = "select  pkid,name,navigate from menu " +
                        "where pkid in ( select m.parentid from menu m where m.bigclassID=" + id + " )";
                    break;
                // Here the text stays empty, and running a command with empty CommandText throws
                // InvalidOperationException.
                default:
                    break;
            }
            return FillDataSet(strsql, CommandType.Text, null);
        }
        #endregion 

        #region 信息发布排行

        public DataSet NewsReleaseTopByUser(int bigClassPkId,int CurrentPage, int pagesize, int selectType, DateTime aparamTime)
        {
            // The parameters are built by hand and run as a stored procedure through the general
            // overload. aparamTime is typed DateTime.
            SqlParameter[] parameters ={
                new SqlParameter("bigClassPkId", SqlDbType.Int),
                new SqlParameter("pageIndex", SqlDbType.Int),
                new SqlParameter("pageSize", SqlDbType.Int),
                new SqlParameter("selectType", SqlDbType.Int),
                new SqlParameter("aparamTime", SqlDbType.DateTime)
            };
            // The values are assigned by index in declaration order: class, page index, page size,
            // select type, time.
            parameters[0].Value = bigClassPkId;
            parameters[1].Value = CurrentPage;
            parameters[2].Value = pagesize;
            parameters[3].Value = selectType;
            parameters[4].Value = aparamTime;
            return FillDataSet("GetNewsReleaseTopByUser", CommandType.StoredProcedure, parameters);
        }
        public DataSet NewsReleaseTopByDepartment(int bigClassPkId, int CurrentPage, int pagesize, int selectType, DateTime aparamTime)
        {
            // Same parameter shape as NewsReleaseTopByUser, for the department procedure.
            SqlParameter[] parameters ={
                new SqlParameter("bigClassPkId", SqlDbType.Int),
                new SqlParameter("pageIndex", SqlDbType.Int),
                new SqlParameter("pageSize", SqlDbType.Int),
                new SqlParameter("selectType", SqlDbType.Int),
                new SqlParameter("aparamTime", SqlDbType.DateTime)
            };
            parameters[0].Value = bigClassPkId;
            parameters[1].Value = CurrentPage;
            parameters[2].Value = pagesize;
            parameters[3].Value = selectType;
            parameters[4].Value = aparamTime;
            return FillDataSet("GetNewsReleaseTopByDepartment", CommandType.StoredProcedure, parameters);
        }
        #endregion

        #region  获取留言资料代码

        /// <summary>
        /// Builds an export of a board's messages, with display aliases as the column headers.
        /// </summary>
        public DataSet GetMessageBoardExcel(int bigclassId,string searchStr)
        {
            // The two CASE expressions turn the flags 1 and 0 into labels, and any other value
            // into NULL.
            string sqlfield = "select m.pkId,m.title as '标题',(case when m.checked =1 then '通过' when m.checked =0 then '待审' else null end) as '审核',m.author as '留言人',"
                +"m.sex as '性别',m.Content as '留言内容',m.updateTime as '留言时间',m.reContent as '回复内容',u.username as '回复人',m.redept as '回复部门',m.retime as '回复时间',"
                +"m.updateIp as '留言者IP',m.tel as '联系方式',m.email as '电子邮箱',m.homePage as '主页',(case when m.isSecrecy =1 then '是' when m.isSecrecy =0 then '否' else null end) as '保密',m.username as '保密编号'"
                +",m.password as '密码',m.click as '点击量' ";
            // A left join keeps messages that have no replying user, leaving the replier column
            // NULL.
            string sqlfrom = " from messageBoard m left join users u on m.userId=u.pkId ";
            // The class id is quoted and searchStr is pasted in before the ORDER BY, so searchStr
            // must be empty or begin with a connector.
            string sqlwhere = " where m.bigClassId='" + bigclassId + "'" + searchStr + " order by m.updateTime desc";
            return FillDataSet(sqlfield + sqlfrom + sqlwhere, CommandType.Text, null);
        }
        #endregion

        #region  获取新闻资料代码
        
        /// <summary>
        /// Builds a news export. searchStr forms the whole WHERE body, and path is used as the
        /// prefix of each row's link.
        /// </summary>
        public DataSet GetNewsInfoExcel(string searchStr,string path)
        {
            // The title gets a fixed prefix when isduplicated is 1. The link is @path followed by
            // pkId as text, so pkId 42 gives path + "42".
            string sqlfield = "select n.pkId as '编号',((case when n.isduplicated=1 then '[抄送]' else '' end)+n.intactTitle) as '标题',b.name as '所属栏目',d.name as '发布部门',u.fullName as '发布人',n.updateTime as '发文时间',(@path+CAST(n.pkId as VARCHAR(10))) as '链接'";
            string sqlfrom = " from [News] AS n INNER JOIN [Users] AS u ON n.UsersID = u.PKID INNER JOIN [Department] AS d ON n.DepartmentID = d.PKID INNER JOIN [bigclass] As b ON n.bigclassId=b.pkId";
            // An empty searchStr would leave "where  order by", which is not valid SQL, so callers
            // must pass a condition.
            string sqlwhere = " where " + searchStr + " order by n.istop desc,n.Priority desc,n.pkid desc";
            SqlParameter[] param ={
                new SqlParameter("@path", SqlDbType.VarChar)
            };
            // Null becomes an empty string, so the link column is then just the id.
            param[0].Value = path ?? string.Empty;
            return FillDataSet(sqlfield + sqlfrom + sqlwhere, CommandType.Text, param);
        }
        #endregion

        #region MessageBoardSummaryByBigClassIdAndpassed 网上调查概要信息
        /// <summary>
        /// 留言分页
        /// </summary>
        /// <param name="gradeId"></param>
        /// <param name="gateId"></param>
        /// <param name="bigClassId"></param>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="passed"></param>
        /// <param name="recordCount"></param>
        /// <returns></returns>
        public DataSet MessageBoardSummaryByBigClassIdAndpassed(int gradeId, int gateId, int bigClassId, int currentPage, int pageSize, int passed, ref int recordCount)
        {
            // Six Int inputs and an output, so recordCount receives the total.
            return FillDataSet("GetMessageBoardSummaryByBigClassIdAndpassed", "@gradeId", gradeId, "@gateId", gateId, "@bigClassId", bigClassId, "@currentPage", currentPage, "@pageSize", pageSize, "@passed", passed, "@recordCount", ref recordCount);
        }
        #endregion

        #region 获取父栏目下的子栏目（要求类型相同）
        public DataSet GetMenubyParentIdAndType(int parentId)
        {
            string sqlField = "select m.pkId,m.name,m.bigclassid";
            string sqlFrom = " from menu m,bigclass b";
            // parentId and the mode are compared as quoted literals, which the server converts to
            // the columns' types.
            string sqlWhere = " where m.bigclassid=b.pkId and m.parentid='" + parentId + "' and m.modeId='4'";
            // Big classes whose templateId is one of the three listed values are excluded.
            sqlWhere += " and b.templateId not in(45,46,70)";
            return FillDataSet(sqlField + sqlFrom + sqlWhere, CommandType.Text, null);
        }
        #endregion

        #region 静态化栏目代码
        /// <summary>
        /// 根据模型（modeid）来读取静态栏目 切换改为按字段形式选取改为：isStatic=1
        /// </summary>
        /// <param name="modeid"></param>
        /// <returns></returns>
         public DataSet GetMenuByIsStaticAndMode(string modeid)
        {
            // Static menus of one mode. The mode arrives as a string parameter.
            string strsql = "select * from menu where isStatic=1 and modeId=@modeid";
            SqlParameter[] param ={
                new SqlParameter("@modeid", SqlDbType.VarChar)
            };
            // Null becomes an empty string, so the parameter is always supplied.
            param[0].Value = modeid ?? string.Empty;
            return FillDataSet(strsql, CommandType.Text, param);
        }

        #endregion

        #region 获取学校图片蒙缅新闻

        /// <summary>
        /// 分页获取栏目下停留期内的图片新闻
        /// </summary>
        /// <param name="currentPageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="bigClassId"></param>
        /// <param name="NewsRecords"></param>
        /// <returns></returns>
        public DataSet GetNewsByDGSQMY(int currentPageIndex,int pageSize,int bigClassId,ref int NewsRecords)
        {
            // Three Ints and an output, so NewsRecords receives the procedure's total.
            return FillDataSet("GetNewsByDGSQMY", "@currentPage", currentPageIndex, "@PageSize", pageSize, "@BigClassID", bigClassId, "@NewsRecords", ref NewsRecords);
        }
        #endregion
        
        #region 短信服务
        public DataSet GetSMSServer(int sid)
        {
            // One-Int procedure overload.
            return FillDataSet("GetSMSServer", "@sid", sid);
        }

        public DataSet GetSMSRecord(string sphone, string stime)
        {
            // Two strings, so each is VarChar(100).
            return FillDataSet("GetSMSRecord", "@sphone", sphone,"@stime",stime);
        }
        #endregion

        
        #region 信息报表用户查看

        /// <summary>
        /// Returns SQL for news in the big classes the user, or their group, is assigned to. type
        /// "A" lists the user's items with passed below 3, and "B" lists those with passed = 3.
        /// </summary>
        public string GetNewsByUserId(string type,int userId, int UsersGroupId, int GradeId, string searchStr)
        {
            strbSql.Remove(0, strbSql.Length);
            strbSql.Append(" select n.*,z.menuName,z.sourceMenuId,t.code FROM");
            strbSql.Append(" (select b.pkId bigclassId, m.name menuName,max(m.pkId) sourceMenuId from bigClass b, menu m, ");
            // UsersGroupId 1 uses the user's own assignments. Any other value uses the group's.
            if (UsersGroupId == 1)
            {
                strbSql.AppendFormat(" moduleAssign a where m.bigClassId=b.pkId and m.pkId=a.menuId and a.usersId={0}", userId);

            }
            else
            {
                strbSql.AppendFormat(" groupAssign a where m.bigClassId=b.pkId and m.pkId=a.menuId and a.groupId={0}", UsersGroupId);
            }
            // Unlike the auditing queries, there is no privilege filter here; any assignment
            // counts.
            strbSql.Append(" group by b.pkId,m.name");
            strbSql.Append(" )z, v_news n, template t, bigClass b");
            strbSql.AppendFormat(" where n.bigClassId = z.bigclassId and z.bigclassId = b.pkid and b.templateId = t.pkId and n.gradeId<={0} ",GradeId);
            switch (type)
            {
                // For example, userId 7 and searchStr "" give " and n.passed<3 and n.usersId=7  ",
                // with the newest source menus first.
                case "A":
                    strbSql.AppendFormat(" and n.passed<3 and n.usersId={0} {1} ",userId,searchStr);
                    strbSql.Append(" order by sourceMenuId DESC, n.updatetime DESC");
                    break;
                // searchStr is not used in this branch.
                case "B":
                    strbSql.AppendFormat(" and n.passed=3 and n.usersId={0} ",userId);
                    strbSql.Append(" order by n.updatetime DESC");
                    break;
                    
                // Any other type adds no state or user filter and no ORDER BY, so every visible
                // item in the assigned classes is returned.
                default:
                    break;
            }
            return strbSql.ToString();
        }
        /// <summary>
        /// 已发布状态的文章
        /// </summary>
        /// <param name="gradeId"></param>
        /// <param name="userId"></param>
        /// <param name="searchStr"></param>
        /// <returns></returns>
        public string SearchAllNews(int gradeId, int userId, string searchStr)
        {
            // Returns SQL for all published news, plus the user's own drafts.
            strbSql.Remove(0, strbSql.Length);
            strbSql.Append(" select n.*,b.name menuName, n.menuid sourceMenuId, t.code FROM ");
            strbSql.Append(" v_news n, bigClass b,template t ");
            strbSql.Append(" where n.bigClassId = b.pkid and b.templateId = t.pkId ");
            // An item is kept if passed is 1, or if passed is 0 or 2 and the item is this user's.
            // searchStr follows raw and must be empty or begin with a connector.
            strbSql.AppendFormat(" and (n.passed=1 or ((n.passed=0 or n.passed=2) and n.usersId={0} )) and n.gradeId<={1} {2} ", userId, gradeId, searchStr);
            strbSql.Append(" order by n.updatetime DESC");
            return strbSql.ToString();

        }

        /// <summary>
        /// 已发布状态的留言
        /// </summary>
        /// <param name="gradeId"></param>
        /// <param name="searchStr"></param>
        /// <returns></returns>
        public string SearchAllMessageboard(int gradeId, string searchStr)
        {
            // Returns SQL for messages up to the given grade, with searchStr pasted in raw.
            strbSql.Remove(0, strbSql.Length);
            // Several columns are renamed: title to intactTitle, checked to passed, author to
            // fullName, and later userId to usersId.
            strbSql.Append(" select n.pkId ,n.title intactTitle ,n.updateIp ,n.updateTime ,n.checked passed ,n.author fullName ,n.tel ,n.isSecrecy ,n.email ,n.sex");
            strbSql.Append(" ,n.isTop,n.bigclassid ,n.homePage,n.click,n.userId usersId ,n.gradeId,n.gate,n.MenuId");
            strbSql.Append(" ,b.name menuName,n.menuid sourceMenuId,t.code FROM");
            strbSql.Append(" messageboard n, bigClass b, template t");
            strbSql.Append(" where n.bigClassId = b.pkid and b.templateId = t.pkId ");
            strbSql.AppendFormat(" and n.gradeId<={0}  {1} ", gradeId, searchStr);
            strbSql.Append(" order by n.updatetime DESC");
            return strbSql.ToString();

        }
        #endregion


        #region 提交门户
        /// <summary>
        /// 按类型和文章ID获取提交门户的文章
        /// </summary>
        /// <param name="type"></param>
        /// <param name="newsid"></param>
        /// <returns></returns>
        public DataSet pushNewsByNewsId(string type,int newsid)
        {
            // A string then an int, so type travels as VarChar(250).
            return FillDataSet("GetPushNewsByNewsId", "@type", type, "@newsid", newsid);
        }
        /// <summary>
        /// 按类型获取提交门户的文章
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public DataSet pushNewsByType(string type)
        {
            // One VarChar(100) argument.
            return FillDataSet("GetPushNewsByType", "@type", type);
        }
        #endregion

        #region 根据栏目Id获取文章信息(静态访问)

        /// <summary>
        /// 判断子栏目下的文章是否静态化
        /// </summary>
        /// <param name="bigclassid"></param>
        /// <returns></returns>
        public DataSet GetNewsByBigClassIdAndIsStatic(string  bigclassid)
        {
            //筛选属性：公开信息 切换栏目属性 符合 最新发布时间  的文章
            string strsql = "select pkid,updatetime,isStatic,staticUrl,staticTime from news where gradeId=1 and gate=0 and useListTitle=0 and passed=1 and bigclassId=@bigclassid";
            // The id arrives as a string and is bound as VarChar. The server converts it when
            // comparing it with the column.
            SqlParameter[] param ={
                new SqlParameter("@bigclassid", SqlDbType.VarChar)
            };
            // Null becomes an empty string, so the parameter is always supplied.
            param[0].Value = bigclassid ?? string.Empty;
            return FillDataSet(strsql, CommandType.Text, param);
        }
        /// <summary>
        /// 判断子栏目下的文章是否静态化
        /// </summary>
        /// <returns></returns>
        public DataSet GetNewsByPkIdAndIsStatic(string pkid)
        {
            // Returns the static-page columns for one news item, looked up by its key.
            string strsql = "select pkid,updatetime,isStatic,staticUrl,staticTime,bigclassid,passed,gradeId,gate,useListTitle from news where pkId=@pkid";
            SqlParameter[] param ={
                new SqlParameter("@pkid", SqlDbType.VarChar)
            };
            param[0].Value = pkid ?? string.Empty;
            return FillDataSet(strsql, CommandType.Text, param);
        }

        /// <summary>
        /// 通过栏目Id获取父目录下的多个静态化子栏目
        /// </summary>
        /// <param name="bigclassid"></param>
        /// <returns></returns>
        public DataSet GetMenuByBigclassIdAndIsStaticMore(string bigclassid)
        {
            // Static mode-4 menus for a big class, with the id bound as a VarChar parameter.
            string strsql = "select * from menu where isstatic=1 and modeid=4 and bigclassid=@bigclassid";
            SqlParameter[] param ={
                new SqlParameter("@bigclassid", SqlDbType.VarChar)
            };
            param[0].Value = bigclassid ?? string.Empty;
            return FillDataSet(strsql, CommandType.Text, param);
        }


        /// <summary>
        /// 根据栏目Id获父目录静态化(目前只考虑新闻查看方式情况,文章列表的情况)
        /// </summary>
        /// <param name="bigclassid"></param>
        /// <returns></returns>
        public DataSet GetMenuByBigclassIdAndIsStatic(string bigclassid)
        {
            // Static mode-1 menus that are parents of the mode-4 menus attached to the class.
            string strsql = "select * from menu where isstatic=1 and modeid=1 and pkid in (select parentid from menu where modeid=4 and bigclassid=@bigclassid)";
            SqlParameter[] param ={
                new SqlParameter("@bigclassid", SqlDbType.VarChar)
            };
            param[0].Value = bigclassid ?? string.Empty;
            return FillDataSet(strsql, CommandType.Text, param);
        }


        /// <summary>
        /// 通过文章ID获取栏目中对应的抄送文章
        /// </summary>
        /// <param name="duplicatedpkid"></param>
        /// <param name="bigclassid"></param>
        /// <returns></returns>
        public DataSet GetNewsByBigClassIdAndDuplicated(int duplicatedpkid,int bigclassid)
        {
            // Both ints are written into the text with ToString(), so only digits and a possible
            // minus sign are added.
            string strsql = "select pkid,updatetime,isStatic,staticUrl,staticTime,bigclassid,passed,gradeId,gate,useListTitle from news where duplicatedPkId="+duplicatedpkid.ToString() + " and bigClassId ="+bigclassid.ToString();
            return FillDataSet(strsql, CommandType.Text, null);
        }




        #endregion


        #region 获取栏目下的文章mod=4
        /// <summary>
        /// 获取栏目下的子栏目及其栏目类型
        /// </summary>
        /// <param name="bigclassid"></param>
        /// <returns></returns>
        public DataSet GetBigclassType(int bigclassid)
        {
            // tpname puts the template type in brackets before the template name. The menus are
            // the children of the given parent id.
            string strsql = "SELECT m.*,'【'+tp.type+'】'+t.name tpname "
                            + " FROM menu m,bigClass b,template t,templateType tp "
                            + " where  m.bigclassid=b.pkId and m.bigClassId<>-1 and b.templateId=t.pkId"
                            + " and t.typeId = tp.pkId and  m.parentId=" + bigclassid + " order by ordering DESC ,m.pkId ";
            return FillDataSet(strsql, CommandType.Text, null);
        }

        #endregion

        #region 判断是否是超管
        /// <summary>
        /// 统计指定管理权限的用户数
        /// </summary>
        /// <param name="manageAll"></param>
        /// <returns></returns>
        public int GetAdminCount(int manageAll)
        {
            // A local strSql hides the field. The count is the number of rows loaded, and 0 when
            // none match.
            string strSql = "select * from users where manageAll=@manageAll";
            // Tables[0] exists even with no rows, so Rows.Count safely gives 0.
            return FillDataSetForText(strSql, "@manageAll", manageAll).Tables[0].Rows.Count;
        }
        #endregion


        /// <summary>
        /// 按名称获取库模板
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public DataSet GetlibrariesTemplateByName(string name)
        {
            // The name is bracketed as [name], and the value is sent as VarChar(1000).
            string strSql = "SELECT * FROM librariesTemplate where [name] = @name";
            return FillDataSetForText(strSql, "@name", name);
        }

        #region 根据表名获取 所有字段的数据
        /// <summary>
        /// Runs SELECT * on the named table, ordering by pkid only when sort is not empty.
        /// </summary>
        public DataSet GetSingleTable(string TableName, string sort)
        {
            string orderBy = "";
            // The table name is pasted into the text, so it has to be a valid table name.
            string sql = "SELECT * FROM " + TableName;
            // For example, ("grade", "asc") gives "SELECT * FROM grade order by pkid asc", and
            // ("Users", "") gives "SELECT * FROM Users".
            if (!string.IsNullOrEmpty(sort))
                orderBy = " order by pkid " + sort;
            return FillDataSet(sql + orderBy, CommandType.Text, null);
        }
        #endregion

        #region GetPublicNewsList asp page 对应的公共文章
        
        /// <summary>
        /// 获取公共文章列表（只显示审核通过的）
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageCount"></param>
        /// <param name="recordCount"></param>
        /// <returns></returns>
        public DataSet GetPublicNewsList(int pageIndex, int pageSize, ref int pageCount, ref int recordCount)
        {
            string fileds = "*";
            string tableName = "PublicNews";
            //自定义条件
            string sqlCondition = "passed = 1";
            // Both the descending and the ascending order text go to the procedure as separate
            // arguments.
            string orderDESC = "isTop DESC, pkID DESC";
            string orderASC = "isTop ASC, pkID ASC";
            return GetPageDataByUserDefine(fileds, tableName, sqlCondition, orderDESC, orderASC, pageIndex, pageSize, ref pageCount, ref recordCount);
        }

        /// <summary>
        /// 获取所有（包括未审核的）公共文章列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageCount"></param>
        /// <param name="recordCount"></param>
        /// <returns></returns>
        public DataSet GetPublicNewsListAll(int pageIndex, int pageSize, ref int pageCount, ref int recordCount)
        {
            string fileds = "*";
            string tableName = "PublicNews";
            //自定义条件
            string sqlCondition = "1=1 ";
            string orderDESC = "isTop DESC, pkID DESC";
            string orderASC = "isTop ASC, pkID ASC";
            return GetPageDataByUserDefine(fileds, tableName, sqlCondition, orderDESC, orderASC, pageIndex, pageSize, ref pageCount, ref recordCount);
        }

        #region GetPageDataByUserDefine asp page 对应的公共文章

        /// <summary>
        /// 根据用户输入的条件，查询特定表的特定字段
        /// </summary>
        /// <param name="fields">查询字段</param>
        /// <param name="tableName">表名</param>
        /// <param name="sqlCondition">过滤条件</param>
        /// <param name="orderDESC">正向排序字段</param>
        /// <param name="orderASC">反向排序字段</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="pageCount">总页数</param>
        /// <param name="recordCount">总记录数</param>
        /// <returns></returns>
        public DataSet GetPageDataByUserDefine(string fields,
                                               string tableName,
                                               string sqlCondition,
                                               string orderDESC,
                                               string orderASC,
                                               int pageIndex,
                                               int pageSize,
                                               ref int pageCount,
                                               ref int recordCount)
        {
            // Runs against the DsnASP database. With pageIndex passed by value, this binds to the
            // FillDataSetASPAPP overload that does not read the page index back.
            return FillDataSetASPAPP("GetPageDataByUserDefine",
                                     "@fields", fields,
                                     "@TableName", tableName,
                                     "@sqlCondition", sqlCondition,
                                     "@orderDESC", orderDESC,
                                     "@orderASC", orderASC,
                                     "@PageIndex", pageIndex,
                                     "@PageSize", pageSize,
                                     "@PageCount", ref pageCount,
                                     "@RecordCount", ref recordCount);
        }

        #endregion

        /// <summary>
        /// Deletes by key in the DsnASP database, using the DeletePublicNews procedure.
        /// </summary>
        public void DeletePublicNewsASPAPP(int pkId)
        {
            DeleteRow("DeletePublicNews", pkId);
        }

        /// <summary>
        /// 用指定的存储过程名和主键值删除指定的行
        /// </summary>
        /// <param name="commandText">存储过程名</param>
        /// <param name="pkId">主键值</param>
        private void DeleteRow(string commandText, int pkId)
        {
            // A fresh connection on the DsnASP string, owned and closed by this method alone.
            SqlConnection cn = new SqlConnection(SystemFramework.ApplicationConfiguration.DsnASP);
            SqlCommand command = new SqlCommand(commandText, cn);
            command.CommandType = CommandType.StoredProcedure;
            SqlParameter param = command.Parameters.Add("@pkId", SqlDbType.Int);
            param.Value = pkId;

            // ExecuteNonQuery needs an open connection, unlike Fill, so it is opened here
            // explicitly.
            cn.Open();
            // Any rows-affected count is discarded.
            command.ExecuteNonQuery();
            cn.Close();
        }


        public DataSet GetPublicNewsByPkId(int pkId)
        {            
            // Runs the one-int ASPAPP runner, so the lookup goes to the DsnASP database.
            return FillDataSetASPAPP("GetPublicNewsByPkId", "@pkId", pkId);
        }



        #endregion

        #region FillDataSetASP asp page 对应的公共文章




        /// <summary>
        /// 用指定的sql param,连接ASPAPP数据库
        /// </summary>
        /// <param name="commandText"></param>
        /// <param name="paramName"></param>
        /// <param name="paramValue"></param>
        /// <returns></returns>
        public DataSet FillDataSetASPAPP(string commandText, string paramName, int paramValue)
        {
            // A new adapter, command and connection for each call, so nothing carries over between
            // calls.
            dsCommandASPAPP = new SqlDataAdapter();
            dsCommandASPAPP.SelectCommand = new SqlCommand();
            dsCommandASPAPP.SelectCommand.Connection = new SqlConnection(SystemFramework.ApplicationConfiguration.DsnASP);

            DataSet ds = new DataSet();
            SqlCommand command = dsCommandASPAPP.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            // The one value is bound as Int.
            command.Parameters.Add(paramName, SqlDbType.Int).Value = paramValue;

            dsCommandASPAPP.Fill(ds);
            // Disposal here needs no reset, because the next call builds its own adapter.
            dsCommandASPAPP.Dispose();
            return ds;
        }


        #region FillDataSetASPAPP

        /// <summary>
        /// 读取ASP数据库的公共文章数据
        /// </summary>
        /// <returns></returns>
        public DataSet FillDataSetASPAPP(string commandText, string paramName0, string paramValue0, string paramName1, string paramValue1, string paramName2, string paramValue2, string paramName3, string paramValue3, string paramName8, string paramValue8, string paramName4, int paramValue4, string paramName5, int paramValue5, string paramName6, ref int paramValue6, string paramName7, ref int paramValue7)
        {
            // New DsnASP adapter for each call. Five strings, two Ints and two Int outputs make up
            // GetPageDataByUserDefine's shape.
            dsCommandASPAPP = new SqlDataAdapter();
            dsCommandASPAPP.SelectCommand = new SqlCommand();
            dsCommandASPAPP.SelectCommand.Connection = new SqlConnection(SystemFramework.ApplicationConfiguration.DsnASP);
            
            DataSet ds = new DataSet();
            SqlCommand command = dsCommandASPAPP.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            // The sizes differ by position: 500 for the first string, 1000 for the third and 100
            // for the rest, with each value truncated to its size.
            command.Parameters.Add(paramName0, SqlDbType.VarChar,500).Value = paramValue0;
            command.Parameters.Add(paramName1, SqlDbType.VarChar,100).Value = paramValue1;
            command.Parameters.Add(paramName2, SqlDbType.VarChar,1000).Value = paramValue2;
            command.Parameters.Add(paramName3, SqlDbType.VarChar, 100).Value = paramValue3;
            command.Parameters.Add(paramName8, SqlDbType.VarChar, 100).Value = paramValue8;
            command.Parameters.Add(paramName4, SqlDbType.Int).Value = paramValue4;
            command.Parameters.Add(paramName5, SqlDbType.Int).Value = paramValue5;
            // Add returns the parameter, so its direction is set in the same expression.
            command.Parameters.Add(paramName6, SqlDbType.Int).Direction=ParameterDirection.Output;
            command.Parameters.Add(paramName7, SqlDbType.Int).Direction = ParameterDirection.Output;
            
            dsCommandASPAPP.Fill(ds);
            
            // Both outputs are read after Fill, while the command is still the one that ran.
            paramValue6 = (int)command.Parameters[paramName6].Value;
            paramValue7 = (int)command.Parameters[paramName7].Value;
            
            dsCommandASPAPP.Dispose();
            return ds;
        }

        
        /// <summary>
        /// 查询ASP APP库的公共文章
        /// </summary>
        /// <param name="commandText"></param>
        /// <param name="paramName0"></param>
        /// <param name="paramValue0"></param>
        /// <param name="paramName1"></param>
        /// <param name="paramValue1"></param>
        /// <param name="paramName2"></param>
        /// <param name="paramValue2"></param>
        /// <param name="paramName3"></param>
        /// <param name="paramValue3"></param>
        /// <param name="paramName9"></param>
        /// <param name="paramValue9"></param>
        /// <param name="paramName4"></param>
        /// <param name="paramValue4"></param>
        /// <param name="paramName5"></param>
        /// <param name="paramValue5"></param>
        /// <param name="paramName6"></param>
        /// <param name="paramValue6"></param>
        /// <param name="paramName7"></param>
        /// <param name="paramValue7"></param>
        /// <returns></returns>
        public DataSet FillDataSetASPAPP(string commandText, 
                                         string paramName0, string paramValue0, //关键字
                                         string paramName1, string paramValue1, 
                                         string paramName2, string paramValue2,
                                         string paramName3, string paramValue3, 
                                         string paramName9, string paramValue9, 
                                         string paramName4, ref int paramValue4, //当前页码
                                         string paramName5, int paramValue5,    //每页大小
                                         string paramName6, ref int paramValue6,
                                         string paramName7, ref int paramValue7)
        {
            // New DsnASP adapter for each call. This overload also returns a page index through
            // the ref paramValue4.
            dsCommandASPAPP = new SqlDataAdapter();
            dsCommandASPAPP.SelectCommand = new SqlCommand();
            dsCommandASPAPP.SelectCommand.Connection = new SqlConnection(SystemFramework.ApplicationConfiguration.DsnASP);
            
            DataSet ds = new DataSet();
            SqlCommand command = dsCommandASPAPP.SelectCommand;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Add(paramName0, SqlDbType.VarChar,500).Value = paramValue0;
            command.Parameters.Add(paramName1, SqlDbType.VarChar,100).Value = paramValue1;
            command.Parameters.Add(paramName2, SqlDbType.VarChar,1000).Value = paramValue2;
            command.Parameters.Add(paramName3, SqlDbType.VarChar, 100).Value = paramValue3;
            // paramName9 takes the fifth slot, so collection indexes 0 to 8 follow the argument
            // order 0, 1, 2, 3, 9, 4, 5, 6, 7.
            command.Parameters.Add(paramName9, SqlDbType.VarChar, 100).Value = paramValue9;
            command.Parameters.Add(paramName4, SqlDbType.Int).Value = paramValue4;
            command.Parameters.Add(paramName5, SqlDbType.Int).Value = paramValue5;
            command.Parameters.Add(paramName6, SqlDbType.Int).Direction=ParameterDirection.Output;
            command.Parameters.Add(paramName7, SqlDbType.Int).Direction = ParameterDirection.Output;
            // A tenth parameter is added with a fixed name, whatever names the caller passes. It
            // sits at index 9.
            command.Parameters.Add("@PageIndexOut", SqlDbType.Int).Direction = ParameterDirection.Output;
            dsCommandASPAPP.Fill(ds);
            
            // Index 9 is the @PageIndexOut output added above, not paramName9. Its value is copied
            // into the page-index ref argument.
            paramValue4 = (int)command.Parameters[9].Value;
            paramValue6 = (int)command.Parameters[paramName6].Value;
            paramValue7 = (int)command.Parameters[paramName7].Value;
            
            dsCommandASPAPP.Dispose();
            // The ASPAPP adapter is dropped after every call, like the others.
            return ds;
        }
        #endregion

        #region 提交门户

        public DataSet pushNews(string searchStr)
        {
            // searchStr is the whole WHERE body and is pasted in raw, so an empty value leaves
            // "where" with nothing after it.
            string strsql = "select intactTitle,newsid,pushTime,state from pushnews where "+searchStr+"  ";
            return FillDataSet(strsql, CommandType.Text, null);
        }

        #endregion
    }
}
#endregion
