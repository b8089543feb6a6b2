namespace GalvaDor.CALDERO.Patch.Common
{
    /// <summary>
    ///  所更新程序及站点的类别
    /// </summary>
    public enum UpgradeType
    {
        //要更新的程序为asp程序（即综合办公程序）
        aspUpgrade, 
        //为主更新
        masterUpgrade,
        //要更新的程序为PTUnitApp程序
        unitUpgrade,
        //要更新的程序为Web数据交换程序（webdataupdate.asp）
        webDataUpgrade,
        //要更新的程序为服务端|CALDEROApp
        serverUpgrade,
        //要更新的程序为代理站点
        upgradeProxy
    }
    /// <summary>
    /// 更新过程中
    /// </summary>
    public enum UpgradeState
    {
        //当前版本等于关键元素所指定的版本
        equalVersion,
        //当前版本低于关键元素所指定的版本
        patchLow,
        //当前版本高于关键元素所指定的版本，此时放弃该|CALDEROApp的升级工作。
        patchSkip,
        //数据的更新过程
        databasePatch,
        //文件的更新过程
        filesPatch,
        //程序版本的设置过程
        versionSet,
        //站点的全部更新过程（即更新文件过程，数据的更新过程，程序版本的设置过程）
        allPatch
    }
    /// <summary>
    /// 配置文件中指定升级程序的类型
    /// </summary>
    public enum ServerType
    {
        //客户端
        calderoClient,
        //服务端
        calderoServer,
        //总管理主站（安装时写入注册表serverType为0）
        masterSite
    }
    /// <summary>
    /// 升级过程中返回的状态
    /// </summary>
    public enum PatchResult
    {
        //升级过程文件升级失败
        filesPatchFail,
        //数据库文件升级失败
        databasePatchFail,
        //设置版本失败
        versionSetFail,
        //升级成功
        patchSucess,
        //设置asp程序属性失败
        aspPropertyFail
    }
}
