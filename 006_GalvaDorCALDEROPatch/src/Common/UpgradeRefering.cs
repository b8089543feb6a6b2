namespace GalvaDor.CALDERO.Patch.Common
{
    /// <summary>
    /// 参与升级的升级工具模块和升级任务的参考类；
    /// 每个升级工具只需要一个参考类
    /// </summary>
    public class UpgradeRefering
    {
        /// <summary>
        /// 升级类型 
        /// </summary>
        public UpgradeType upgradeType;
        /// <summary>
        /// 当前 版本
        /// </summary>
        public string version;
        /// <summary>
        /// 源目录
        /// </summary>
        public string sourcePath;
        /// <summary>
        /// 目标目录
        /// </summary>
        public string destPath;
        /// <summary>
        /// 数据库连接
        /// </summary>
        public string conn;
        /// <summary>
        /// 升级状态
        /// </summary>
        public UpgradeState upgradeState;
        /// <summary>
        /// 支持从哪个版本开始升级
        /// </summary>
        public string supportUpgradeVersion;
        /// <summary>
        /// 升级后的版本
        /// </summary>
        public string afterUpgradeVersion;
        /// <summary>
        /// 升级种类的顺序
        /// </summary>
        public int upgradeOrder;
        /// <summary>
        /// 单位名称
        /// </summary>
        public string unitName;
        /// <summary>
        /// 序列号
        /// </summary>
        public string serialNo;
        /// <summary>
        /// 是否允许用安装的方式升级
        /// </summary>
        public bool allowUpgrade = false;
        /// <summary>
        /// 是否允许用替换文以的方式升级ASPAPP
        /// </summary>
        public bool allowASPUpgrade = false;

        /// <summary>
        /// 服务器类型
        /// </summary>
        public ServerType serverType = ServerType.calderoClient;

        /// <summary>
        /// All fields keep their defaults: both upgrade permissions are false and the server type
        /// is the client (sub-site). A reference that is never filled in therefore allows neither
        /// upgrade path.
        /// </summary>
        public UpgradeRefering()
        {
        }
    }
}
