/*
 * Version-specific IIS manager whose SetIIS and DelIIS overrides only call the base versions,
 * which are empty in IIISManage, so both calls do nothing here.
 */
using Common;
using OperateFramework.IOperate;

namespace OperateFramework.IISManage
{
    /// <summary>
    /// 类名：IIS8Manage
    /// 描述：操作IIS8
    /// </summary>
    public class IIS8Manage : IIISManage
    {
        public override void SetIIS(string destinationPath, string schoolName, string domainDns, int port, string ip)
        {
            base.SetIIS(destinationPath, schoolName, domainDns, port, ip);
        }

        public override void DelIIS(string schoolName)
        {
            base.DelIIS(schoolName);
        }
    }
}
