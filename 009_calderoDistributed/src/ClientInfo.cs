/*
 * Holds the master's record of one node: its name, endpoint, socket, service thread, in-use flag,
 * remark and IP list, all set in the constructor. OnUsing is the only value that can change after
 * construction. IsConnected needs both a non-null socket and a socket whose Connected is true, so
 * a record built without a socket, such as one loaded from the database, counts as offline.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace calderoDistributed
{
    /// <summary>
    /// 一个节点（子站服务，或主站自身）：名称（SignId）、连接、服务线程、是否在用、备注与 IP 列表。
    /// </summary>
    public class ClientInfo
    {
        private string clientName;
        private EndPoint endPoint;
        private Socket clientSocket;
        private Thread clientThread;
        /// <summary>
        /// Integer flag rather than bool; ServerDAL.GetClientList builds records only from rows
        /// whose onUsing is 1.
        /// </summary>
        private int onUsing;
        private string remark;
        private string ipList;

        public ClientInfo(string clientName, EndPoint endPoint, Socket clientSocket, Thread clientThread, int onUsing, string remark, string ipList)
        {
            this.clientName = clientName;
            this.endPoint = endPoint;
            this.clientSocket = clientSocket;
            this.clientThread = clientThread;
            this.onUsing = onUsing;
            this.remark = remark;
            this.ipList = ipList;
        }

        public string ClientName
        {
            get { return clientName; }
        }

        public Socket ClientSocket
        {
            get { return clientSocket; }
        }

        public Thread ClientThread
        {
            get { return clientThread; }
        }

        public int OnUsing
        {
            get { return onUsing; }
            set { onUsing = value; }
        }

        public string Remark
        {
            get { return remark; }
        }

        /// <summary>
        /// 与主站保持着连接的节点。
        /// </summary>
        public bool IsConnected
        {
            get { return clientSocket != null && clientSocket.Connected; }
        }
    }
}
