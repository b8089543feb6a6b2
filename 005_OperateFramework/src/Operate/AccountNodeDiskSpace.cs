/*
 * Refreshes the recorded free disk space for every web service row tied to the request's webId.
 * Execute loads those rows, asks each row's host over WMI for the free bytes on the drive that
 * holds its web path, writes that figure back into the row and saves it. Any exception, such as an
 * empty web path, ends the loop silently, and rows not yet reached keep their old values.
 */
using System;
using Common;
using System.Management;

namespace OperateFramework.Operate
{
    public class AccountNodeDiskSpace : IOperate.IOperate
    {
        public void Execute(operateRefering operateRefering, OperateBusiness operateDA)
        {
            try{

                System.Data.DataSet ds = operateDA.GetWebServiceListByServiceId(operateRefering.webId);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    foreach (System.Data.DataRow dr in ds.Tables[0].Rows)
                    {
                        // Free space is in bytes; a host that cannot be reached over WMI is saved
                        // as 0 rather than skipped.
                        dr["availableSpace"] = GetAvailableSpace(dr["ip"].ToString(), dr["webPath"].ToString());
                        operateDA.UpdateWebService(dr);
                    }
                }
          }
          catch
          {
          }
        }
        private double GetAvailableSpace(string ip, string webPath)
        {
            double availableSpace;
            ConnectionOptions conn = new ConnectionOptions();         
            ManagementPath mp = new ManagementPath("\\\\" + ip + "\\root\\cimv2");
            ManagementScope scope = new ManagementScope(mp, conn);
            // Only the first character is taken as the drive letter, so D:\web\site is queried as
            // Win32_logicaldisk='D:'.
            string tempWebPath = webPath.Substring(0, 1);
            try
            {
                scope.Connect();
                ManagementObject wmiService = new ManagementObject(scope, new ManagementPath("Win32_logicaldisk='" + tempWebPath + ":'"), null);
                wmiService.Get();
                availableSpace = Convert.ToDouble(wmiService["FreeSpace"].ToString());
            }
            catch
            {
                availableSpace = 0;
            }
            return availableSpace;
        }
        
    }
}
