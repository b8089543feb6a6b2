/*
 * Declares the contract a server node offers: keeping a list of client publishing sites, probing
 * clients for liveness, sending them commands, querying data and recording server and service
 * entries. Implementations supply the behaviour; this interface only fixes the signatures callers
 * depend on.
 */
using System.Data;
using System.Data.SqlClient;

using System.Net.Sockets;

using System.Runtime.Remoting;
using SystemFramework;

namespace calderoDistributed
{
    public interface IServer
    {
        /// <summary>
        /// 生成客户端（网站发布站点）列表
        /// </summary>
        /// <returns></returns>
        Server GetClientList();

        /// <summary>
        /// 侦测所有网站发布项目的服务是否在线
        /// </summary>
        /// <param name="client">客户端在数据库中插入的记录值，用于编辑客户端记录心跳</param>
        /// <returns>客户侦测请求等待重试值，如果返回false，客户端可能存储器发布站点ASP支持服务挂掉</returns>
        bool DetectClient(ClientInfo client, string serverSignId);

        /// <summary>
        /// 用于向客户端发送指令
        /// </summary>
        /// <param name="command"></param>
        /// <param name="client"></param>
        /// <returns></returns>
        bool SendToClient(string command, ClientInfo client);

        /// <summary>
        ///  根据键值获取发布站点列值
        /// </summary>
        /// <param name="clientList"></param>
        /// <returns></returns>
        DataSet InspectAsp(string clientList);

        /// <summary>
        /// Results come back through the two ref parameters rather than a return value, so callers
        /// must pass variables that are already assigned.
        /// </summary>
        void UpdateServerList(ClientInfo client, ref int serverIds, ref int isExisting);

        void InsertServiceList(int pkId, string serviceName, string ip, string webPath, int port, int onUsing, int serverId, float availableSpace);

        string GetAspVersion();

    }
}
