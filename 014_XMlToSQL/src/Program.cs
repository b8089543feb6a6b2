/*
 * Loads table rows from XML files under .\DataBase\ into a SQL Server database named by a
 * connection string from the command line or console. readXml reads the list of table names from
 * resumeTable.xml. For each table it turns identity_insert on, builds a parameterised INSERT from
 * the XML columns, runs it through a data adapter, and turns identity_insert off. For the unitinfo
 * and version tables, inserSql then checks the live table and, if it is still empty, has
 * inserSqlOut repeat the load. Per-table failures set loadFailed, which Main turns into exit code
 * 0; a clean run returns 1.
 */
using System;
using System.Data.SqlClient;
using System.Data;

namespace XMlToSQL
{
    class Program
    {
        // set when a table fails to load; Main then ends with 0
        static bool loadFailed;

        /// <summary>
        /// Takes the connection string from the first argument, or prompts for it when none is
        /// given. Exceptions that escape readXml's per-table handlers land in the catch here and
        /// also give 0, such as a missing resumeTable.xml or a connection that cannot open.
        /// </summary>
        static int Main(string[] args)
        {
            string connectStr;
            if (args.Length == 0)
            {
                Console.WriteLine("请输入DSN：");
                Console.WriteLine("ExportToXML 示例：server=192.168.0.42;uid=sa;pwd=<password>;database=sampleDb");
                connectStr = Console.ReadLine();
            }
            else
            {
                connectStr = args[0].ToString();
            }
            try
            {
                readXml(connectStr);
                if (loadFailed)
                {
                    Console.WriteLine("数据导出错误！");
                    return 0;
                }
                Console.WriteLine("数据导出完毕！");
                return 1;
            }
            catch (Exception ex)
            {
                Console.WriteLine("数据导出错误！");
                Console.WriteLine("{0}", ex.Message);
                return 0;
            }
            
        }

        /// <summary>
        /// Wraps an identifier in square brackets and doubles any closing bracket, so a]b becomes
        /// [a]]b]; used for the table and column names placed into SQL text.
        /// </summary>
        static string QuoteName(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// The connection is opened and closed once per table, so each table gets its own session
        /// for the identity_insert setting.
        /// </summary>
        static void readXml(string dsn)
        {
            SqlConnection sqlcon = new SqlConnection(dsn);
            string str = ".\\DataBase\\";
            //读表index
            DataSet dataSet2 = new DataSet();
            dataSet2.ReadXml(str + "resumeTable.xml");
            // Fills the array from the end, so table names run in reverse file order: rows A, B, C
            // give {C, B, A}, and tables load in that order.
            int n = dataSet2.Tables["resumeTable"].Rows.Count;
            string[] indexs = new string[n];
            foreach (DataRow dataRow_1 in dataSet2.Tables["resumeTable"].Rows)
            {
                string tableName = dataRow_1["tableName"].ToString().Trim();
                n--;
                indexs[n] = tableName;
            }

            foreach(string index in indexs)
            {
                string strindex = index + ".xml";
                //读各表信息
                SqlDataAdapter adapter1 = new SqlDataAdapter("select * from " + QuoteName(index), sqlcon);
                SqlDataAdapter adapter = new SqlDataAdapter("select * from " + QuoteName(index), sqlcon);

                // Open is outside the try blocks, so a connection failure ends the whole run
                // through Main's catch.
                sqlcon.Open();
                // identity_insert lets the INSERT supply explicit values for the identity column;
                // a failure here is only printed and the load still goes ahead.
                SqlCommand sqlcmd2 = new SqlCommand("Set identity_insert " + QuoteName(index) + " on", sqlcon);
                try
                {
                    sqlcmd2.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("数据导入错误！");
                    Console.WriteLine("{0}", ex.Message);
                }
                try
                {
                    DataSet dataSet = new DataSet();
                    dataSet.ReadXml(str + strindex);

                    string str1 = "";
                    string str2 = "";
                    SqlCommand mySqlCommand = new SqlCommand("", sqlcon);
                    // pkId is bound by hand as an int parameter. The loop below adds one parameter
                    // for each column shared by the command builder's generated INSERT and the
                    // XML, copying type and size from the builder.
                    mySqlCommand.Parameters.Add(("@pkId"), SqlDbType.Int, 0, "pkId");

                    SqlCommandBuilder mySqlBuilder = new SqlCommandBuilder(adapter1);
                    foreach (SqlParameter mySqlParameter in mySqlBuilder.GetInsertCommand().Parameters)
                    {
                        foreach (DataColumn dataColumn_1 in dataSet.Tables[index].Columns)
                        {
                            if (dataColumn_1.Caption.Trim() == mySqlParameter.SourceColumn.Trim())
                            {
                                mySqlCommand.Parameters.Add(("@" + mySqlParameter.SourceColumn), mySqlParameter.SqlDbType, mySqlParameter.Size, mySqlParameter.SourceColumn);
                                break;
                            }
                        }
                        
                    }
                    string strTemp = mySqlBuilder.GetInsertCommand().CommandText;

                    // Column list and value list are built in the same pass, so their order
                    // matches: captions Id, Name give ([Id],[Name]) and (@Id,@Name). Each @ name
                    // needs a parameter added above, or the statement cannot run.
                    foreach (DataColumn dataColumn_1 in dataSet.Tables[index].Columns)
                    {
                        if (str1 != "")
                        {
                            str1 = str1 + ",";
                            str2 = str2 + ",";
                        }
                        str1 = str1 + QuoteName(dataColumn_1.Caption.ToString());
                        str2 = str2 + "@" + dataColumn_1.Caption.ToString();
                    }
                    string strSql = "insert into " + QuoteName(index) + " (" + str1 + ") values(" + str2 + ")";

                    mySqlCommand.CommandText = strSql;
                    adapter.InsertCommand = mySqlCommand;
                    // Rows read from XML are in the Added state, so Update runs the INSERT once
                    // per row, with each parameter taking its value from the column it names.
                    adapter.Update(dataSet, index);

                    // Only these two tables get the empty-table check and a second load.
                    if (index.ToLower() == "unitinfo" || index.ToLower() == "version")
                    {
                        inserSql(sqlcon, str, strindex, adapter1, adapter, index, dataSet, 0);
                    }
                }
                catch (Exception ex)
                {
                    loadFailed = true;
                    Console.WriteLine("数据导入错误！");
                    Console.WriteLine("{0},{1}", ex.Message,index);
                }

                // The off statement needs an open connection, so it is reopened here in case
                // something in the try left it closed.
                if (sqlcon.State == System.Data.ConnectionState.Closed) { sqlcon.Open(); }

                // Turns identity_insert back off for this table; SQL Server allows it on for only
                // one table per session at a time.
                sqlcmd2.CommandText = "Set identity_insert " + QuoteName(index) + " off";
                try
                {
                    sqlcmd2.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("数据导入错误！");
                    Console.WriteLine("{0}", ex.Message);
                }
                sqlcon.Close();
                
            }

           
        }

        /// <summary>
        /// Entered with dsnum 0 and the set just loaded. It fills a fresh set from the live table
        /// and, if that set has no rows, reloads the file through inserSqlOut and calls itself with
        /// dsnum 1. That call fails the first test and returns, so the file is reloaded at most
        /// once.
        /// </summary>
        static void inserSql(SqlConnection sqlcon, string str, string strindex, SqlDataAdapter adapter1, SqlDataAdapter adapter, string index, DataSet dataSet2, int dsnum)
        {
            // Recursion goes on only while the last loaded set has rows and the live table is
            // still empty. It stops once a load leaves rows in the table, the file has none, or
            // the second load attempt has been made.
            if (dsnum == 0 && (index.ToLower() == "unitinfo" || index.ToLower() == "version") && dataSet2.Tables.Count > 0 && dataSet2.Tables[0].Rows.Count > 0)
            {
                if (sqlcon.State == System.Data.ConnectionState.Closed) { sqlcon.Open(); }
                SqlDataAdapter DataAdapter_1 = new SqlDataAdapter("select * from " + QuoteName(index), sqlcon);
                DataSet dataSet1 = new DataSet();
                DataAdapter_1.Fill(dataSet1);
                if (dataSet1.Tables[0].Rows.Count == 0)
                {
                    DataSet dataSetOut = new DataSet();
                    dsnum = dsnum + 1;
                    inserSqlOut(sqlcon, str, strindex, adapter1, adapter, index, out dataSetOut);
                    inserSql(sqlcon, str, strindex, adapter1, adapter, index, dataSetOut, dsnum);
                }
            }
           
        }

        /// <summary>
        /// Repeats readXml's load for one table on a new DataSet and a new INSERT command, reusing
        /// both adapters. Errors are only printed and do not set loadFailed.
        /// </summary>
        static void inserSqlOut(SqlConnection sqlcon, string str, string strindex, SqlDataAdapter adapter1, SqlDataAdapter adapter, string index, out DataSet ds)
        {
            DataSet dataSet1 = new DataSet();
            try
            {
                dataSet1.ReadXml(str + strindex);

                string str1 = "";
                string str2 = "";
                SqlCommand mySqlCommand = new SqlCommand("", sqlcon);
                mySqlCommand.Parameters.Add(("@pkId"), SqlDbType.Int, 0, "pkId");

                SqlCommandBuilder mySqlBuilder = new SqlCommandBuilder(adapter1);
                foreach (SqlParameter mySqlParameter in mySqlBuilder.GetInsertCommand().Parameters)
                {
                    foreach (DataColumn dataColumn_1 in dataSet1.Tables[index].Columns)
                    {
                        if (dataColumn_1.Caption.Trim() == mySqlParameter.SourceColumn.Trim())
                        {
                            mySqlCommand.Parameters.Add(("@" + mySqlParameter.SourceColumn), mySqlParameter.SqlDbType, mySqlParameter.Size, mySqlParameter.SourceColumn);
                            break;
                        }
                    }

                }
                string strTemp = mySqlBuilder.GetInsertCommand().CommandText;

                foreach (DataColumn dataColumn_1 in dataSet1.Tables[index].Columns)
                {
                    if (str1 != "")
                    {
                        str1 = str1 + ",";
                        str2 = str2 + ",";
                    }
                    str1 = str1 + QuoteName(dataColumn_1.Caption.ToString());
                    str2 = str2 + "@" + dataColumn_1.Caption.ToString();
                }
                string strSql = "insert into " + QuoteName(index) + " (" + str1 + ") values(" + str2 + ")";

                mySqlCommand.CommandText = strSql;
                adapter.InsertCommand = mySqlCommand;
                adapter.Update(dataSet1, index);
                
            }
            catch (Exception ex)
            {
                Console.WriteLine("数据导入错误！");
                Console.WriteLine("{0}", ex.Message);
            }
            // ds is assigned even after an error, so the caller gets whatever the read produced.
            // If nothing was read, the set has no tables and inserSql stops.
            ds = dataSet1;
        }
    }
}
