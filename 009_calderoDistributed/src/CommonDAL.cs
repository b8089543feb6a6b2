/*
 * Helpers shared by the master and the sub-stations: UTF-8 conversion of message text, the local
 * IPv4 list, free space on the drive that holds a path, and a loop that runs this node's pending
 * operations. ExecuteCommand loads the OperateList rows for nodeName and builds an operateRefering
 * from each row. It finds the handler through OperateChain and runs it. A row the handler left at
 * state 0 is then marked complete (2). Any exception marks the row -1 unless the operation already
 * did so. isProcessing is set true before the loop and false after it.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Common;
using OperateFramework;
using OperateFramework.DataAccess;

namespace calderoDistributed
{
    /// <summary>
    /// 主站与子站共用：报文编码、本机地址与磁盘空间，以及执行本节点待执行操作的调度。
    /// </summary>
    public class CommonDAL
    {
        public byte[] convertToBytes(string message)
        {
            return Encoding.UTF8.GetBytes(message);
        }

        /// <summary>
        /// Decodes only the first length bytes, so a reused receive buffer with stale bytes after
        /// the message decodes correctly.
        /// </summary>
        public string convertToString(byte[] buffer, int length)
        {
            return Encoding.UTF8.GetString(buffer, 0, length);
        }

        /// <summary>
        /// 本机的 IPv4 地址，以逗号分隔。
        /// </summary>
        public string GetIpList()
        {
            StringBuilder ipList = new StringBuilder();
            // The host can report IPv6 addresses as well; the InterNetwork check keeps only IPv4.
            foreach (IPAddress address in Dns.GetHostAddresses(Dns.GetHostName()))
            {
                if (address.AddressFamily == AddressFamily.InterNetwork)
                {
                    // A comma goes before every address except the first, so two addresses give
                    // "a,b" and none gives an empty string.
                    if (ipList.Length > 0)
                    {
                        ipList.Append(",");
                    }
                    ipList.Append(address.ToString());
                }
            }
            return ipList.ToString();
        }

        /// <summary>
        /// 本机上 path 所在磁盘的可用空间（字节）；ip 为本机地址，两端都只问自己的磁盘。取不到时为 0。
        /// </summary>
        public double GetAvailableSpace(string ip, string path)
        {
            try
            {
                string fullPath = Path.GetFullPath(path);
                DriveInfo found = null;
                foreach (DriveInfo drive in DriveInfo.GetDrives())
                {
                    string root = drive.RootDirectory.FullName;
                    // When several drive roots prefix the path, the longest root wins, so the most
                    // specific drive is chosen. The comparison ignores case.
                    if (fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase) && (found == null || root.Length > found.RootDirectory.FullName.Length))
                    {
                        found = drive;
                    }
                }
                // found stays null when no root prefixes the path. That case, and any exception
                // such as an invalid path, both give 0.
                return found == null ? 0 : found.AvailableFreeSpace;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 依次执行本节点（nodeName）的待执行操作：由 OperateList 行建立操作参数，交给该操作代码的 IOperate 执行。
        /// 操作自身记录状态（1 执行中，2 完成，-1 失败）；不能建立或没有实现的操作记为 -1，备注写明原因。
        /// </summary>
        public void ExecuteCommand(string connString, string sourcePath, string nodeName, ref bool isProcessing)
        {
            isProcessing = true;
            OperateDataAccess operateDataAccess = new OperateDataAccess(connString, nodeName);
            OperateBusiness operateBusiness = new OperateBusiness(connString, nodeName);
            DataSet ds = operateDataAccess.GetOperateListByOperateList(nodeName);
            foreach (DataRow row in ds.Tables["table"].Rows)
            {
                // Read before the try so that the catch block can look up the same row's state.
                int operateID = Convert.ToInt32(row["pkId"]);
                try
                {
                    operateRefering refering = new operateRefering(row["parameters"].ToString());
                    refering.operateID = operateID;
                    refering.applyID = Convert.ToInt32(row["applyID"]);
                    refering.operateType = (operateRefering.Operate)Convert.ToInt32(row["operation"]);
                    refering.sourcePath = sourcePath;
                    // An operation code with no handler throws. The catch block below then records
                    // -1 with that message.
                    OperateFramework.IOperate.IOperate operate = OperateChain.GetOperate(refering.operateType);
                    if (operate == null)
                    {
                        throw new NotSupportedException("操作 " + refering.operateType + " 没有实现");
                    }
                    operate.Execute(refering, operateBusiness);
                    // 操作未记录状态时（如节点磁盘结算），记为完成，免得再次下发。
                    if (Convert.ToInt32(operateDataAccess.GetOperateListByPkID(operateID).Tables["table"].Rows[0]["operateState"]) == 0)
                    {
                        operateBusiness.settingOperateState(operateID, 2, "成功完成！");
                    }
                }
                catch (Exception e)
                {
                    // Re-reads the row so that a -1 state and remark the operation wrote itself
                    // are kept and not overwritten by the exception message.
                    DataRow current = operateDataAccess.GetOperateListByPkID(operateID).Tables["table"].Rows[0];
                    if (Convert.ToInt32(current["operateState"]) != -1)
                    {
                        operateBusiness.settingOperateState(operateID, -1, e.Message);
                    }
                }
            }
            isProcessing = false;
        }
    }
}
