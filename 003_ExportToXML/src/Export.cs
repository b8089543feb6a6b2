/*
 * Exports each table in a database, reached through the SQLOLEDB provider, to its own XML file.
 * Main takes the connection details from the first argument or from a console prompt, then calls
 * readXml, which lists the tables, fills a DataSet for each and writes it to disk. Main returns 1
 * on success and 0 on any error.
 */
using System;
using System.Data.OleDb;
using System.Data;

namespace ExportToXML
{
	class Export
	{
		[STAThread]
		static int Main(string[] args)
		{   
            String dsn; //数据库连接字符串
            if (args.Length == 0)
            {
                Console.WriteLine("请输入DSN：");
                Console.WriteLine("示例：ExportToXML server=192.168.0.42;uid=sa;pwd=<password>;database=obriDex1");
                dsn = Console.ReadLine();
            }
            else
                dsn = args[0].ToString();
			try
			{
                readXml(dsn);
				Console.WriteLine("数据导出完毕！");
				return 1;
			}
			catch(Exception e)
			{
				Console.WriteLine("数据导出错误！");
				Console.WriteLine("{0}",e.Message);
				return 0;
			}

		}
		/// <summary>
		/// 转置数据库表为xml文件
		/// </summary>
		/// <param name="dsn">数据库位置</param>
		private static void readXml(string dsn)
		{
            OleDbConnection myConnection = new OleDbConnection(@"PROVIDER=SQLOLEDB;" + dsn);
			try
			{
				myConnection.Open();

                // The fourth restriction filters on table type, so views are left out; item 2 of
                // each row is the table name.
                DataTable table = myConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
				for (int i=0;i<table.Rows.Count;i++)
				{
                    // Doubling ] keeps the bracketed name intact, so a table named a]b is queried
                    // as [a]]b].
                    OleDbDataAdapter myDataAdapter = new OleDbDataAdapter("select * from [" + table.Rows[i].ItemArray[2].ToString().Replace("]", "]]") + "]", myConnection);
					DataSet myDataSet=new DataSet();
					myDataAdapter.Fill(myDataSet,table.Rows[i].ItemArray[2].ToString());
					// The path is relative to the working directory, and the DataBase folder must
					// already exist or WriteXml throws.
					string path=@".\DataBase\"+table.Rows[i].ItemArray[2].ToString();
					
					Console.WriteLine("正在备份数据库表"+table.Rows[i].ItemArray[2].ToString());
					myDataSet.WriteXml(path+".xml");
					
				}

				
			}
			catch(System.Exception ex)
			{
				// Errors are reported here and rethrown, so Main reports failure and
				// returns 0. One failure stops the remaining tables.
				Console.WriteLine("数据导出出错：{0}",ex.Message);
				throw;
			}
			finally
			{
				myConnection.Close();

			}
		}
	}
}
