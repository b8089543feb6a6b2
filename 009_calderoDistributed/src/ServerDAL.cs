/*
 * Wraps the central database's stored procedures and the master's socket send. RunProc opens a
 * connection for each call, fills a DataTable named "table" and returns it. The public methods
 * pass typed parameters built by Param and read the returned rows. SendToClient frames each
 * message as a 4-byte length from BitConverter, in machine byte order, followed by the UTF-8
 * bytes. It locks the socket so that frames sent from different threads do not interleave.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Net.Sockets;

namespace calderoDistributed
{
    /// <summary>
    /// 主站的数据与通讯：中心数据库中的节点（ServerList）、站点服务（ServiceList）、待执行操作（OperateList），
    /// 以及向子站发送报文（4 字节长度 + 内容，子站 ReceiveVarData 按此读取）。
    /// </summary>
    public class ServerDAL : IServer
    {
        private string connString;

        public ServerDAL(string connString)
        {
            this.connString = connString;
        }

        private DataTable RunProc(string procName, params SqlParameter[] prams)
        {
            // The using block disposes the connection on every path. The adapter's Fill opens and
            // closes the connection itself.
            using (SqlConnection con = new SqlConnection(connString))
            {
                SqlCommand cmd = new SqlCommand(procName, con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(prams);
                DataTable table = new DataTable("table");
                new SqlDataAdapter(cmd).Fill(table);
                // Detaching the parameters frees the SqlParameter objects, since one can belong to
                // only one command's collection.
                cmd.Parameters.Clear();
                return table;
            }
        }

        private static SqlParameter Param(string name, SqlDbType type, object value)
        {
            SqlParameter param = new SqlParameter(name, type);
            // A null Value would leave the parameter unsent. DBNull.Value passes SQL NULL instead.
            param.Value = value == null ? DBNull.Value : value;
            return param;
        }

        /// <summary>
        /// 数据库中登记为在用的节点（尚无连接）。
        /// </summary>
        public Server GetClientList()
        {
            Server server = new Server();
            foreach (DataRow row in RunProc("GetServerList").Rows)
            {
                // Only rows with onUsing 1 are kept. Endpoint, socket and thread are null, so each
                // record reports offline until a connected record replaces it by name.
                if (Convert.ToInt32(row["onUsing"]) == 1)
                {
                    server.AddClient(new ClientInfo(row["serverName"].ToString(), null, null, null, 1, row["remark"].ToString(), string.Empty));
                }
            }
            return server;
        }

        /// <summary>
        /// 主站自身总在线；子站要有连接才在线。
        /// </summary>
        public bool DetectClient(ClientInfo client, string serverSignId)
        {
            // The master's own record has no socket but always counts as online.
            if (string.Compare(client.ClientName, serverSignId, true) == 0)
            {
                return true;
            }
            return client.IsConnected;
        }

        public bool SendToClient(string command, ClientInfo client)
        {
            if (client == null || !client.IsConnected)
            {
                throw new InvalidOperationException("client is not connected");
            }
            byte[] data = new CommonDAL().convertToBytes(command);
            // A 10-byte message gives the size bytes 0A 00 00 00 on a little-endian machine, and
            // the receiver reads those four bytes first.
            byte[] size = BitConverter.GetBytes(data.Length);
            lock (client.ClientSocket)
            {
                client.ClientSocket.Send(size);
                client.ClientSocket.Send(data);
            }
            // The method either returns true or throws; it never returns false.
            return true;
        }

        /// <summary>
        /// 有待执行操作（operateState 0）的节点名称（列 serverName），不含失败列表（"|a|b|"）中的节点。
        /// </summary>
        public DataSet InspectAsp(string clientList)
        {
            DataTable table = RunProc("GetServerListByPendingOperate");
            // Walks backwards because rows are removed. With clientList "|a|b|", a row for "B"
            // becomes "|b|", is found, and is dropped.
            for (int i = table.Rows.Count - 1; i >= 0; i--)
            {
                if (clientList.IndexOf("|" + table.Rows[i]["serverName"].ToString().ToLower() + "|") >= 0)
                {
                    table.Rows.RemoveAt(i);
                }
            }
            DataSet ds = new DataSet();
            ds.Tables.Add(table);
            return ds;
        }

        /// <summary>
        /// 登记或更新节点；serverIds 取得节点的 ServerList.pkId，isExisting 为该节点已有的站点服务记录数（0 为没有）。
        /// </summary>
        public void UpdateServerList(ClientInfo client, ref int serverIds, ref int isExisting)
        {
            DataRow row = RunProc("UpdateServerList",
                Param("@serverName", SqlDbType.VarChar, client.ClientName),
                Param("@remark", SqlDbType.VarChar, client.Remark),
                Param("@onUsing", SqlDbType.Int, client.OnUsing)).Rows[0];
            // serverId and isExisting come from the first row the procedure returns.
            serverIds = Convert.ToInt32(row["serverId"]);
            isExisting = Convert.ToInt32(row["isExisting"]);
        }

        public void UpdateServerList(ClientInfo client)
        {
            // Convenience overload that discards the returned id and count.
            int serverId = 0;
            int isExisting = 0;
            UpdateServerList(client, ref serverId, ref isExisting);
        }

        /// <summary>
        /// 同名、同地址、同路径与端口的站点服务记录数。
        /// </summary>
        public int GetServiceList(string serviceName, string ip, string webPath, int port)
        {
            // Returns the count of matching rows, not the rows themselves.
            return RunProc("GetServiceListByAddress",
                Param("@serviceName", SqlDbType.VarChar, serviceName),
                Param("@ip", SqlDbType.VarChar, ip),
                Param("@webPath", SqlDbType.VarChar, webPath),
                Param("@webPort", SqlDbType.Int, port)).Rows.Count;
        }

        public void InsertServiceList(int pkId, string serviceName, string ip, string webPath, int port, int onUsing, int serverId, float availableSpace)
        {
            RunProc("InsertServiceList",
                Param("@pkId", SqlDbType.Int, pkId),
                Param("@serviceName", SqlDbType.VarChar, serviceName),
                Param("@ip", SqlDbType.VarChar, ip),
                Param("@webPath", SqlDbType.VarChar, webPath),
                Param("@webPort", SqlDbType.Int, port),
                Param("@onUsing", SqlDbType.Int, onUsing),
                Param("@serverId", SqlDbType.Int, serverId),
                Param("@availableSpace", SqlDbType.Float, availableSpace));
        }

        public string GetAspVersion()
        {
            DataTable table = RunProc("GetAspVersion");
            // Returns an empty string when the procedure returns no rows.
            return table.Rows.Count == 0 ? string.Empty : table.Rows[0]["versionId"].ToString();
        }
    }
}
