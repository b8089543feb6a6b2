namespace calderoDistributed
{
    /// <summary>
    /// 主站服务与子站服务之间的指令代码（报文第一个字段）。两端对同一指令使用不同的名称，同一对名称取相同的值。
    /// </summary>
    public class DistributeCommand
    {
        public enum SocketCommand
        {
            GetSignId = 0,                      // 子站 -> 主站：申请身份ID（主站名称 ApplyOrderId）
            ApplyOrderId = GetSignId,
            SetClientStart = 1,                 // 子站 -> 主站：子站启动并注册（主站名称 ConnectionSucess）
            ConnectionSucess = SetClientStart,
            SetClientStop = 2,                  // 子站 -> 主站：子站停止（主站名称 Close）
            Close = SetClientStop,
            SetDBconnect = 3,                   // 主站 -> 子站：数据库连接串与 ServerId（主站名称 ConnectionString）
            ConnectionString = SetDBconnect,
            DataOperateReq = 4,                 // 主站 -> 子站：执行待执行操作（主站名称 Message）
            Message = DataOperateReq,
            Shutdown = 5,                       // 主站 -> 子站：主站关闭（主站名称 Transfer）
            Transfer = Shutdown,
            Upgrade = 6,                        // 主站 -> 子站：升级
            TestConnection = 7,                 // 外部 -> 主站：测试连接
            movesites = 8                       // 外部 -> 主站：迁移站点工具取安装目录
        }
    }
}
