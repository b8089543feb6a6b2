/*
 * Static helpers for running SQL Server commands through ADO.NET. Every execute method builds a
 * fresh SqlCommand and passes it through PrepareCommand, which opens the connection if needed and
 * attaches the transaction and parameters; after running, the parameters are cleared so the same
 * SqlParameter objects can be added to another command. Methods given a connection string create
 * and close their own connection, while those given a SqlConnection or SqlTransaction leave it to
 * the caller. A shared synchronized parameter cache and a bulk-copy import complete the class.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
namespace Web
{
    public class operateSql
    { 
        /// <summary>
        /// Connection string read once when the class is first used; ShowInfoSearchResult and
        /// ImportTable use it, the other methods take their own.
        /// </summary>
        public static readonly string SQLCON = SystemFramework.ApplicationConfiguration.Dsn;
 
        //Hashtable to store cached parameters
        private static Hashtable parmCache = Hashtable.Synchronized(new Hashtable());         
        public operateSql()
        {
        }


        #region DataSet 操作

        /// <summary>
        /// Opens, runs and disposes its own connection through the using block; returns the
        /// affected row count reported by SQL Server.
        /// </summary>
        public static int ExecuteNonQuery(string connString, CommandType cmdType, string cmdText, params SqlParameter[] cmdParms)
        {
            SqlCommand cmd=new SqlCommand();            
            using (SqlConnection conn=new SqlConnection(connString))
            {
                PrepareCommand(cmd, conn,null, cmdType, cmdText, cmdParms);
                int val = cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
                return val;
            }
        }

        /// <summary>
        /// 执行Sql语句
        /// </summary>
        /// <param name="conn">数据库连接</param>
        /// <param name="cmdType"></param>
        /// <param name="cmdText">Sql语句</param>
        /// <param name="cmdParms"></param>
        /// <returns></returns>
        public static int ExecuteNonQuery(SqlConnection conn, CommandType cmdType, string cmdText, params SqlParameter[] cmdParms)
        {
            // The caller's connection is opened if needed but never closed here; the caller owns
            // it.
            SqlCommand cmd=new SqlCommand();     
            PrepareCommand(cmd, conn, null, cmdType, cmdText, cmdParms);
            int val = cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
            return val;
        }

        ///<summary>
        /// 在事务中执行SQL(在命令中增加参数)
        ///</summary> 
        public static int ExecuteNonQuery(SqlTransaction trans, CommandType cmdType, string cmdText, params SqlParameter[] cmdParms)
        {
            SqlCommand cmd=new SqlCommand();
            // The command runs on the transaction's own connection and is enlisted in it; commit
            // or rollback stays with the caller.
            PrepareCommand(cmd, trans.Connection, trans, cmdType, cmdText, cmdParms);
            int val = cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
            return val;
        }

        /// <summary>
        /// The connection must outlive this method, so it is not disposed here:
        /// CommandBehavior.CloseConnection closes it when the caller closes the returned reader. If
        /// preparing or executing fails, the connection is closed and the exception rethrown.
        /// </summary>
        public static SqlDataReader ExecuteReader(string connString, CommandType cmdType, string cmdText, params SqlParameter[] cmdParms)
        {
            SqlCommand cmd=new SqlCommand();             
            SqlConnection conn=new SqlConnection(connString);
            try
            {
                PrepareCommand(cmd, conn, null, cmdType, cmdText, cmdParms);
                SqlDataReader rdr=cmd.ExecuteReader(CommandBehavior.CloseConnection);
                cmd.Parameters.Clear();
                return rdr;
            }
            catch       
            {
                conn.Close();                
                throw;
            }            
        }

        /// <summary>
        /// Fills a new DataSet with the results under tableName; the finally closes the connection
        /// whether the fill succeeds or throws.
        /// </summary>
        public static DataSet ExecuteDataSet(string connString, CommandType cmdType, string cmdText,
            SqlParameter[] cmdParms,string tableName)
        {
            DataSet ds=new DataSet();
            SqlCommand cmd=new SqlCommand();             
            SqlConnection conn=new SqlConnection(connString);            

            try
            {                
                PrepareCommand(cmd, conn,null,cmdType, cmdText, cmdParms);
                SqlDataAdapter da=new SqlDataAdapter(cmd);
                da.Fill(ds, tableName);
                cmd.Parameters.Clear();
                return ds;  
            }
            catch        
            {
                conn.Close();
 
                throw;
            }
            finally
            {
                conn.Close();
            }          
        }

        /// <summary>
        /// Same as above but adds the result table to a DataSet supplied by the caller, which lets
        /// several tables share one set.
        /// </summary>
        public static void ExecuteDataSet(string connString, CommandType cmdType, string cmdText,
            SqlParameter[] cmdParms, DataSet dataSet, string tableName)
        {
            SqlCommand cmd=new SqlCommand();             
            SqlConnection conn=new SqlConnection(connString);            

            try
            {                
                PrepareCommand(cmd, conn,null,cmdType, cmdText, cmdParms);
                SqlDataAdapter da=new SqlDataAdapter(cmd);
                da.Fill(dataSet, tableName);
                cmd.Parameters.Clear();
                return;  
            }
            catch                        
            {
                conn.Close();                
                throw;
            }
            finally
            {
                conn.Close();
            }          
        }
                
        //分页
        public static DataSet ExecuteDataSet(string connString, CommandType cmdType, 
            string cmdText,SqlParameter[] cmdParms,string tableName,int CurrentPage,int PageSize)        {
            // CurrentPage is zero-based: page 2 with PageSize 10 skips 20 rows and keeps rows 20
            // to 29.
            int firstReult = CurrentPage*PageSize;
            
            SqlCommand cmd=new SqlCommand();             
            SqlConnection conn=new SqlConnection(connString);   
            DataSet ds=new DataSet();
            try
            {                
                PrepareCommand(cmd, conn,null,cmdType, cmdText, cmdParms);                
                SqlDataAdapter da=new SqlDataAdapter(cmd);
                
                // Fill still reads the skipped rows from the server and discards them; only
                // PageSize rows land in the table.
                da.Fill(ds,firstReult,PageSize,tableName);                
                cmd.Parameters.Clear();
                return ds;  
            }
            catch                
            {
                conn.Close();
                throw;
            }
            finally
            {
                conn.Close();
            }          

        }        
        
 
 
        ///CacheParameters方法 将命令参数添加到缓冲中
        ///<summary>
        /// 增加Hastable缓冲
        ///</summary>
        ///Parename 参数解释：cacheKey参数组键; cmdParms参数列表
 
        public static void CacheParameters(string cacheKey, params SqlParameter[] cmdParms)
        {
            // Stores the array itself under cacheKey, replacing any earlier entry;
            // GetCachedParameters hands out copies of it.
            parmCache[cacheKey] = cmdParms;
        }
 
        //GetCachedParameters方法 获取缓冲的参数列表
        ///<summary>
        /// 获取Hastable中的参数数组
        ///</summary>
        ///Parename 参数解释：cacheKey参数组键
        
        public static SqlParameter[] GetCachedParameters(string cacheKey)
        {
            // A key never cached gives null.
            SqlParameter[] cachedParms = (SqlParameter[])parmCache[cacheKey];
 
            if (cachedParms == null)
                return null;
 
            // Each parameter is cloned so callers can set values and add them to a new command
            // without changing the cached originals; a SqlParameter can belong to only one
            // command's collection at a time.
            SqlParameter[] clonedParms = new SqlParameter[cachedParms.Length];
 
            for (int i = 0, j = cachedParms.Length; i < j; i++)
                clonedParms[i] = (SqlParameter)((ICloneable)cachedParms[i]).Clone();
            return clonedParms;
        }

        ///PrepareCommand方法 prepareCommand方法作用是构造方法，构造一个内存的CMD对象
        ///<summary>
        /// 内部共用方法，创建，初始化SqlCommand对象。
        ///</summary>
        ///Parename 参数解释：cmd SqlCommand对象
        ///Parename 参数解释：conn 数据库连接对象
        ///Parename 参数解释：cmdType 命令行类型（SQL语句还是存储过程）
        ///Parename 参数解释：或者trans事务对象
        ///Parename 参数解释：conn 数据库连接对象
        private static void PrepareCommand(SqlCommand cmd, SqlConnection conn,SqlTransaction trans,  
            CommandType cmdType, string cmdText, SqlParameter[] cmdParms)
        {
            // Only a closed connection is opened, so a connection or transaction the caller
            // already opened is reused.
            if (conn.State != ConnectionState.Open)
                conn.Open();
 
            cmd.Connection = conn;
            cmd.CommandText = cmdText;
 
            //加入事务
            if (trans != null)
                cmd.Transaction = trans;
 
            cmd.CommandType = cmdType;
            // A null array means no parameters; each given parameter is added as is, not copied,
            // which is why the callers clear cmd.Parameters after running.
            if (cmdParms != null)
            {
                foreach (SqlParameter parm in cmdParms)
                    cmd.Parameters.Add(parm);
            }
        }
        /// <summary>
        /// 导入到数据库(目前采用)
        /// </summary>
        /// <returns></returns>
        public static bool ImportTable(DataSet source, string table)
        { 
            // With the default batch size the whole copy runs as one batch inside its own
            // transaction, so a failure rolls the batch back.
            SqlBulkCopy sbc= new SqlBulkCopy(SQLCON, SqlBulkCopyOptions.UseInternalTransaction);
            sbc.DestinationTableName = table;
            // Timeout in seconds.
            sbc.BulkCopyTimeout = 360000;
            for ( int i=0; i < source.Tables[0].Columns.Count; i++)
            {
                // Source column i goes to destination column i+1, e.g. source column 0 fills
                // destination column 1, so the destination's first column receives nothing from
                // the source and the destination needs one more column than the source.
                sbc.ColumnMappings.Add(i ,i+1);
            }
            try
            {
                // Only the first table of source is copied; any error is reported as false instead
                // of thrown.
                sbc.WriteToServer(source.Tables[0]);
            }
            catch   
            {
                return false;
            }
        
            sbc.Close();
            return true;
        }

        #region 主题教育搜索相关
        /// <summary>
        /// 注：只支持主题教育相关查询 
        /// </summary>
        /// <param name="sqlStr"></param>

        public static DataSet ShowInfoSearchResult(string sqlStr)
        {
            // Runs the given SQL text as is, with no parameters, and returns every result set in a
            // new DataSet; Fill opens and closes the connection itself, and the finally closes it
            // again.
            SqlConnection myConnection = new SqlConnection(SQLCON);
            SqlCommand myCommand = new SqlCommand( sqlStr , myConnection);
            myCommand.CommandType= CommandType.Text;
            DataSet calderoDS=new DataSet();
            SqlDataAdapter myAdapter=new SqlDataAdapter();
            myAdapter.SelectCommand = myCommand;
            
            try
            {
                myAdapter.Fill(calderoDS);		
		
                return calderoDS;
            }
            catch 
            {
                myConnection.Close();
                throw;    	
            }
            finally
            {
                myConnection.Close();
            }	
        }
        #endregion
        #endregion
    }
}
