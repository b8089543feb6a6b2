/*
 * Applies the ASP application patch through the injected operate object, then registers this host
 * and its database servers through GetData before writing the upgrade config and the outcome.
 * Excute selects the row for refer.upgradeOrder, runs operate.Execute, derives a connection string
 * and a web path from refer.destPath, and calls SetDefaultData before updating initState and the
 * grid. SetDefaultData runs SetDefaultWebId and then SetDefaultDbId, sharing one GetData built
 * from that connection string. Web and database service records are looked up with the Is...Exist
 * helpers and inserted only when missing.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Net;

using System.Data;
using System.DirectoryServices;

using GalvaDor.CALDERO.Patch.Common;
using GalvaDor.CALDERO.Patch.IBLL;

namespace GalvaDor.CALDERO.Patch.BLL
{
    public class ASPUpgrade :IUpgrade
    {
        public ASPUpgrade(UpgradeRefering refer, GalvaDor.CALDERO.Patch.IBLL.IOperate operate)
            : base(refer, operate)
        {

        }

        public override PatchResultInfo Excute(ProgressBar progressBarCurrentUpgradeSite, Label labelUpgradeProgress, Patch frm, DataTable initState, DataTable AspUnitState, DataGrid dataGridInitInfo, DataGrid dataGridUnitGroupUpgrade, Label labelUpgradeSiteName)
        {
          
            dataGridInitInfo.Select(refer.upgradeOrder);
            labelUpgradeSiteName.Text = "正在升级ASP应用";
            frm.Refresh();

            PatchResultInfo resultInfo= operate.Execute(refer,progressBarCurrentUpgradeSite,labelUpgradeProgress,frm); 

            string connString = UpgradeTool.getConn(refer.destPath);
            string webPath = Path.GetFullPath(refer.destPath + @"\..\unit");
            // Runs only after operate.Execute has finished, and its bool result is ignored, so
            // registration does not change the patch result.
            SetDefaultData(connString, webPath);
            UpgradeTool.SetUpgradeConfig(refer.destPath, resultInfo.patchResult, resultInfo.resultInfo, refer.supportUpgradeVersion, refer.afterUpgradeVersion);

            labelUpgradeProgress.Text = "升级完毕！";
            progressBarCurrentUpgradeSite.Value = progressBarCurrentUpgradeSite.Maximum;

            // The description column is always filled, but the flag column is set to true only on
            // patchSucess and otherwise keeps its earlier value.
            initState.Rows[refer.upgradeOrder]["升级结果说明"] = UpgradeTool.ConvertPatchResult(resultInfo.patchResult);
            if (resultInfo.patchResult == PatchResult.patchSucess)
            {
                initState.Rows[refer.upgradeOrder]["升级结果"] = true;
            }
            dataGridInitInfo.UnSelect(refer.upgradeOrder);
            dataGridInitInfo.DataSource = initState;

            dataGridInitInfo.TableStyles[0].GridColumnStyles[7].Width =80;
            dataGridInitInfo.TableStyles[0].GridColumnStyles[8].Width = 110;

            UpgradeTool.Log("升级ASP应用："+ "升级结果说明："+ initState.Rows[refer.upgradeOrder]["升级结果说明"]+ "  升级结果："+ initState.Rows[refer.upgradeOrder]["升级结果"]);

            frm.Refresh();

            return resultInfo;
        }
       
        /// <summary>
        /// The value returned is the one from SetDefaultDbId.
        /// </summary>
        private bool SetDefaultData(string connString,string webPath)
        {  
            bool ret = true;

            GetData getData = new GetData(connString);
            ret=SetDefaultWebId(webPath, getData);

            ret = SetDefaultDbId(getData);
            return ret;
        }
        /// <summary>
        /// Returns true when the list is empty or every row is skipped; otherwise it returns the
        /// result of the last UpdataWebInfoByDbId call.
        /// </summary>
        private bool SetDefaultDbId(GetData getData)
        {
            bool ret = true;

            DataSet webInfo = getData.GetWebInfoList();
           
            foreach (DataRow item in webInfo.Tables[0].Rows)
            {
                string ip = item["dbIP"].ToString();
                string dbUser = item["dbAdmin"].ToString();
                string dbPwd = item["dbAdminPwd"].ToString();
                int webId = Convert.ToInt32(item["pkID"].ToString());

                int dbId = 0;

                // A missing database service is inserted with the row's admin credentials on port
                // 1433; a dbId still 0 afterwards skips the row.
                if (!IsDBServiceExist(ip, getData, out dbId))
                {
                    dbId = getData.InsertDBService(ip,dbUser,dbPwd,1433); 
                }

                if (dbId == 0)
                {
                    continue;
                }

                ret = getData.UpdataWebInfoByDbId(dbId, webId);
            }
            return ret;
        }
        private bool SetDefaultWebId(string webPath, GetData getData)
        {
            bool ret = true;
           
            // The first non-loopback IPv4 address the local host name resolves to is used as this
            // server's IP, and its reverse lookup (or the host name, if that fails) gives the name
            // matched against the web server list.
            IPHostEntry hostEntry = Dns.GetHostEntry(Dns.GetHostName());
            string ip = hostEntry.AddressList[0].ToString();
            foreach (IPAddress address in hostEntry.AddressList)
            {
                if (address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork && !IPAddress.IsLoopback(address))
                {
                    ip = address.ToString();
                    break;
                }
            }
            string serverName;
            try
            {
                // If the reverse lookup fails with SocketException, the forward entry's HostName
                // is used; other exceptions propagate.
                serverName = Dns.GetHostEntry(ip).HostName;
            }
            catch (System.Net.Sockets.SocketException)
            {
                serverName = hostEntry.HostName;
            }

            int serverId = 0;
            int webId = 0;
            if (!IsWebServerExist(serverName, getData, out serverId))
            { 
            
            }

            // With no matching web server, serverId stays 0 and false is returned without touching
            // web services.
            if (serverId == 0)
            {
                return false;
            }

            // Web services are keyed by ip, webPath and port 80; a new one is stored under
            // serverId with the free space of webPath's drive.
            if (!IsWebServiceExist(ip, webPath,80, getData, out webId))
            {
                webId = getData.InsertWebService(ip, webPath,80 ,serverId,GetAvailableSpace(ip, webPath));  
            }

            if (webId == 0)
            {
                return false;
            }

            // All web info is pointed at this webId in one batch, whose result is returned.
            ret = getData.BatchUpdataWebInfoByWebId(webId);
            return ret;


        }


        /// <summary>
        /// Reads the first table; when it has rows, the first row's pkId is unboxed as int into the
        /// out value, otherwise the out value stays 0 and false is returned.
        /// </summary>
        private bool IsWebServerExist(string serverName,GetData getData,out int serverId)
        {
            bool ret = true;
            serverId = 0;
            DataSet ds=getData.GetWebServerByServerName(serverName);
            if (ds.Tables[0].Rows.Count == 0)
            {
                ret = false; 
            }
            else
            {
                ret = true;
                serverId = (int)ds.Tables[0].Rows[0]["pkId"]; 
            }

            return ret;
        }
        private bool IsWebServiceExist(string ip,string webPath,int webPort, GetData getData, out int webId)
        {
            bool ret = true;
            webId = 0;

            DataSet ds = getData.GetWebServiceByIP(ip,webPath,webPort);

            if (ds.Tables[0].Rows.Count == 0)
            {
                ret = false;
            }
            else
            {
                ret = true;
                webId = (int)ds.Tables[0].Rows[0]["pkId"]; 
            }

            return ret;
        }
        private bool IsDBServiceExist(string ip, GetData getData, out int dbId)
        {
            dbId = 0; 

            bool ret = true;

            DataSet ds = getData.GetDBServiceByIP(ip);

            if (ds.Tables[0].Rows.Count == 0)
            {
                ret = false;

            }
            else
            {
                ret = true;
                dbId = (int)ds.Tables[0].Rows[0]["pkId"]; 
            }

            return ret;
        }

        /// <summary>
        /// Splits on ';' then '=' and matches keys case-insensitively after trimming: server=db1;
        /// UID = u gives ip db1 and dbUser u, and unmatched outputs stay empty.
        /// </summary>
        private void GetDbParamters(string connString, out string ip, out string dbUser, out string dbPwd)
        {
            ip = "";
            dbUser = "";
            dbPwd = "";

            string[] x = connString.Split(';');

            foreach (string v in x)
            {
                string[] y = v.Split('=');

                switch (y[0].ToLower().Trim())
                {
                    case "server":
                        ip = y[1].Trim();
                        break;
                    case "uid":
                        dbUser = y[1].Trim();
                        break;
                    case "pwd":
                        dbPwd = y[1].Trim();
                        break;

                    default:
                        break;
                }
            }
        
        }
    
        private double GetAvailableSpace(string ip,string webPath)
        {
            double availableSpace;

            System.Management.ConnectionOptions conn = new System.Management.ConnectionOptions();
            System.Management.ManagementPath path = new System.Management.ManagementPath(@"\\" + ip + @"\root\cimv2");
            System.Management.ManagementScope scope = new System.Management.ManagementScope(path, conn);

            string driverLetter =webPath.Substring(0, 1);

            try
            {
                scope.Connect();

                System.Management.ManagementObject manageObject = new System.Management.ManagementObject(scope, new System.Management.ManagementPath("Win32_logicaldisk=" + "'" + driverLetter + ":'"), null);
                manageObject.Get();

                availableSpace = Convert.ToDouble(manageObject["FreeSpace"].ToString());

            }
            catch 
            {
                // Any failure while connecting, reading or converting yields 0, so the insert
                // still proceeds.
                availableSpace = 0;
            }

            return availableSpace;
        }
    }
}
