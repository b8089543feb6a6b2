/*
 * Abstract base for IIS managers in which every instance operation is an empty virtual method,
 * plus two static helpers that choose a concrete manager for the running OS. WindowsVersion reads
 * the Windows NT major version from the OS string, and Initialize maps that number to the IIS6,
 * IIS7 or IIS8 manager.
 */
using System;

namespace OperateFramework.IOperate
{
    public abstract class IIISManage
    {
        public virtual void SetIIS(string destinationPath, string schoolName, string domainDns, int port, string ip)
        { }
        public virtual void DelIIS(string schoolName)
        { }
        public virtual void StopIIS(int state, string schoolName)
        { }
        public virtual void SetAspNet(string sourcePath, string version, string schoolName, string domainDns, int port)
        { }
        public static int WindowsVersion()
        {
            string windows = System.Environment.OSVersion.VersionString;
            // Only the NT 5 and NT 6 prefixes are recognised; NT 6.1 or 6.2 also return 6, and any
            // other string returns 0.
            if (windows.StartsWith("Microsoft Windows NT 5"))
            {
                return 5;
            }
            if (windows.StartsWith("Microsoft Windows NT 6"))
            {
                return 6;
            }
            return 0;
        }
        public static IIISManage Initialize(int version)
        {
            switch (version)
            {
                case 5:
                    return new IISManage.IIS6Manage();
                case 6:                  
                    return new IISManage.IIS7Manage();
                case 7:
                    return new IISManage.IIS8Manage();
                // Any version not listed, including the 0 returned by WindowsVersion, falls back
                // to the IIS6 manager; because WindowsVersion never returns 7, the IIS8 manager is
                // reached only when a caller passes 7 directly.
                default:
                    return new IISManage.IIS6Manage();
            }
        }
    }
}
