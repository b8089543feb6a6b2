/*
 * Builds the list of upgrade jobs for an installed system from a patch folder and fills two
 * WinForms grids with the status of each application and each member site. The caller creates
 * Generate with the install path, the job list, the grids and two DataTables, then calls
 * GenerateUpgrade. GenerateUpgrade reads patchConfig.xml from the current directory to learn which
 * packages the patch carries and the versions each moves from and to. For every application it
 * finds the installed version, decides an UpgradeState, adds a status row to initState and appends
 * an IUpgrade to the shared list; member sites come from a database query through the admin
 * connection and go to AspUnitState. A count of items that need upgrading is built up in a field,
 * partly by UpgradeTool helpers through a ref argument, and is returned.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;

using GalvaDor.CALDERO.Patch.Common;
using GalvaDor.CALDERO.Patch.BLL;
using GalvaDor.CALDERO.Patch.IBLL;
using System.IO;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Net;

namespace GalvaDor.CALDERO.Patch.Upgrade
{
    /// <summary>
    /// Keeps the state of one GenerateUpgrade run in fields: the flags and versions read from
    /// patchConfig.xml, the order counter and the site count. None of them is reset, so a second
    /// call on the same instance would continue from the first run's values and would attach table
    /// styles and rows again.
    /// </summary>
    public class Generate
    {
        /// <summary> 
        /// 用于显示INIT文件数据的DataGrid
        /// </summary> 
        private DataGrid dataGridInitInfo;

        /// <summary>
        /// Grid for member sites. It is bound to AspUnitState only when the patch carries a unit
        /// package; otherwise it is hidden.
        /// </summary>
        private DataGrid dataGridUnitGroupUpgrade;

        /// <summary>
        /// Supplied by the caller; this class only appends to it. On a server the order is master,
        /// ASP admin, WebData, server tools, then each member site. On a node the order is WebData,
        /// server tools, then member sites.
        /// </summary>
        private IList<IUpgrade> upgradeList;
        /// <summary>
        /// Hidden together with the member grid when the ASP branch is skipped.
        /// </summary>
        private Label labelUnitApp;
        private ServerType sType;
        /// <summary>
        /// Serial number of the install. On a server, IsEnterprise and AllowASPUpgrade are single
        /// characters of the control code computed from it.
        /// </summary>
        private string seiralNo;

        /// <summary>
        /// GetOperate maps an UpgradeState to the operation passed to master, ASP admin and
        /// member-site jobs. WebData and server-tool jobs are built without one.
        /// </summary>
        private OperateChain chain = OperateChain.CreateOperateChain();

        /// <summary>
        /// Column styles for the application grid, filled at the end of GenerateUpgrade.
        /// </summary>
        private DataGridTableStyle tablestyle = new DataGridTableStyle();

        /// <summary>
        /// Column styles for the member-site grid, filled only when the patch carries a unit
        /// package.
        /// </summary>
        private DataGridTableStyle AspUnitDataGridTableStyle = new DataGridTableStyle();

        /// <summary>
        /// Both tables come from the caller without their columns; GenerateUpgrade adds them. If a
        /// table already has the first column, the Add throws inside a catch-all and no columns are
        /// added.
        /// </summary>
        private DataTable initState = null;
        private DataTable AspUnitState = null;

        /// <summary>
        /// Taken from the current working directory, not the executable's folder. patchConfig.xml
        /// and every source path resolve under it, so the tool has to run with the patch folder as
        /// its working directory.
        /// </summary>
        private string patchPath;
        /// <summary>
        /// Set from the 是否升级 column of patchConfig.xml. Only the value 1 enables the matching
        /// checks; any other value leaves that package out.
        /// </summary>
        private int UpgradeEnterprise = 0;
        private int UpgradeUnit = 0;
        private int UpgradeASP = 0;

        /// <summary>
        /// Only stores the references it is given. The grids and tables are not touched until
        /// GenerateUpgrade runs.
        /// </summary>
        public Generate(string installPath, IList<IUpgrade> upgradeList, DataGrid dataGridInitInfo, DataGrid dataGridUnitGroupUpgrade, Label labelUnitApp, ServerType sType, DataTable initState, DataTable AspUnitState)
        {
            this.installPath = installPath;
            this.upgradeList = upgradeList;
            this.dataGridInitInfo = dataGridInitInfo;
            this.dataGridUnitGroupUpgrade = dataGridUnitGroupUpgrade;
            this.labelUnitApp = labelUnitApp;
            this.sType = sType;
            this.initState = initState;
            this.AspUnitState = AspUnitState;
            // Only a node (calderoClient) reads the admin connection string here. On a server it is
            // taken from the ASP admin module's own connection later in GenerateUpgrade.
            if (sType == ServerType.calderoClient)
            {
                GetAspConn(installPath);
            }
        }

        /// <summary>
        /// Root of the installed application. On a server, ASPAPP and WebData are resolved as
        /// siblings through installPath\..\; on a node they are subfolders of installPath.
        /// </summary>
        private string installPath;

        /// <summary>
        /// Version pairs per package from patchConfig.xml. Each before value is shown with the
        /// suffix 及以上版本 and passed on as supportUpgradeVersion.
        /// </summary>
        private string BeforeUpgradeEnterpriseVersion;
        private string AfterUpgradeEnterpriseVersion = string.Empty;
        private string BeforeUpgradeUnitVersion;
        private string AfterUpgradeUnitVersion;

        /// <summary>
        /// Connection string of the admin database, used for the member-site query. On a node it is
        /// read from the Tools config file. On a server it is overwritten with the ASP admin
        /// module's connection.
        /// </summary>
        private string aspConn;
        /// <summary>
        /// Reads ConnectionString in section Server of AspApp\Tools\Config.dll into a 255-character
        /// buffer. When that gives only whitespace, it reads again. This method is called from the
        /// constructor, before patchConfig.xml is read, so AfterUpgradeASPVersion still holds its
        /// empty initial value. The negated test is then true, and the second read always goes to
        /// config.ini.
        /// </summary>
        private void GetAspConn(string installPath)
        {
            string configPath = installPath + "\\AspApp\\Tools\\Config.dll";
            System.Text.StringBuilder sb = new System.Text.StringBuilder(255);
            UpgradeTool.ReadInfo("Server", "ConnectionString", "", sb, 255, configPath);
            if (sb.ToString().Trim() == string.Empty)
            {
                if (!(AfterUpgradeASPVersion.CompareTo("v4.6.4.70413") > 0 && AfterUpgradeASPVersion.Trim() != string.Empty))
                {
                    // ToLower lowers the whole path before the replace, so the name matches
                    // whatever its original case. Windows resolves the lowered path to the same
                    // folder.
                    configPath = configPath.ToLower().Replace(@"\config.dll", @"\config.ini");
                }
                UpgradeTool.ReadInfo("Server", "ConnectionString", "", sb, 255, configPath);
            }
            aspConn = sb.ToString();
        }
        private string BeforeUpgradeASPVersion;
        private string AfterUpgradeASPVersion = string.Empty;

        private string UnitSourcePath;

        private string GetVersion(string configPath)
        {
            string version = "v4.5.2.60105";
            System.Text.StringBuilder sb = new System.Text.StringBuilder(255);
            UpgradeTool.ReadInfo("InstallProperty", "version", "", sb, 255, configPath);
            if (sb.ToString() == string.Empty)
            {
                if (AfterUpgradeASPVersion.CompareTo("v4.6.4.70413") <= 0)
                {
                    configPath = configPath.ToLower().Replace(@"\config.dll", @"\config.ini");
                }
                UpgradeTool.ReadInfo("InstallProperty", "version", "", sb, 255, configPath);
                if (sb.ToString() == string.Empty)
                    version = "v4.5.2.60105";
                else
                    version = sb.ToString();
            }
            else
                version = sb.ToString();
            return version;
        }

        /// <summary>
        /// Total returned by GenerateUpgrade. It is raised here when WebData or the server tools
        /// need a file patch, and passed by ref to the UpgradeTool judging helpers for the other
        /// items.
        /// </summary>
        private int UpgradeSiteCount = 0;
        /// <summary>
        /// Result of the member-site query. Its table named table is read row by row.
        /// </summary>
        private DataSet aspDataSet = new DataSet();

        /// <summary>
        /// Character 38 of the control code. A value of 1 selects the enterprise package for the
        /// master application; any other digit selects the unit package.
        /// </summary>
        private int IsEnterprise;
        /// <summary>
        /// On a server, character 31 of the control code; on a node it is forced to 1. Only 1 lets
        /// the ASP admin, WebData, server-tool and member-site steps run.
        /// </summary>
        private int AllowASPUpgrade;

        /// <summary>
        /// Order number given to each application-level job as it is created. When every step runs
        /// on a server, master gets 0, ASP admin 1, WebData 2 and server tools 3. On a node,
        /// WebData gets 0 and server tools 1.
        /// </summary>
        private int aspOrder = 0;
        //生成升级列表
        public int GenerateUpgrade(out string serverLog)
        {
            serverLog = "";
            #region init升级配置表
            // The first Add that fails ends the block. Columns added before it stay, and the error
            // is swallowed.
            try
            {
                DataColumn dcAppName = new DataColumn("应用名称", System.Type.GetType("System.String"));
                DataColumn dcAppType = new DataColumn("类别", System.Type.GetType("System.String"));
                DataColumn dcBeforeVersionId = new DataColumn("当前版本号", System.Type.GetType("System.String"));
                DataColumn dcSupportUpgradeVersion = new DataColumn("补丁包支持升级版本号", System.Type.GetType("System.String"));
                DataColumn dcAfterVersionId = new DataColumn("升级后版本号", System.Type.GetType("System.String"));

                DataColumn dcIsSiteUpgradable = new DataColumn("是否支持升级", System.Type.GetType("System.Boolean"));
                DataColumn dcUpgradeDescription = new DataColumn("升级说明", System.Type.GetType("System.String"));
                DataColumn dcUpgradeResultDescription = new DataColumn("升级结果说明", System.Type.GetType("System.String"));
                DataColumn dcUpgradeSuccess = new DataColumn("升级结果", System.Type.GetType("System.Boolean"));

                initState.Columns.Add(dcAppName);
                initState.Columns.Add(dcAppType);
                initState.Columns.Add(dcBeforeVersionId);
                initState.Columns.Add(dcSupportUpgradeVersion);
                initState.Columns.Add(dcAfterVersionId);
                initState.Columns.Add(dcIsSiteUpgradable);
                initState.Columns.Add(dcUpgradeDescription);
                // Added before 升级结果说明 although it is declared after it. The grid code below treats
                // indices 5 and 7 as the Boolean columns 是否支持升级 and 升级结果, so this order must stay.
                initState.Columns.Add(dcUpgradeSuccess);
                initState.Columns.Add(dcUpgradeResultDescription);
            }
            catch
            { }
            #endregion
            seiralNo = UpgradeTool.getSeiralNo(installPath);
            // Every later path under the patch builds on this value. It is also logged for
            // diagnosis.
            patchPath = Directory.GetCurrentDirectory();
            UpgradeTool.Log("补丁包路径：" + patchPath);
            DataSet ds = new DataSet();
            // A missing or malformed patchConfig.xml is not caught in this method.
            ds.ReadXml(patchPath + "\\patchConfig.xml");
            // Each row describes one package, named by 应用类别. The match ignores case, and unknown
            // categories are ignored. A repeated category overwrites the values from the earlier
            // row, and a non-numeric 是否升级 makes Convert.ToInt32 throw.
            foreach (DataRow dr in ds.Tables["升级配置文件"].Rows)
            {
                string tempSign = dr["应用类别"].ToString().ToLower();
                switch (tempSign)
                {
                    case "enterprise":
                        UpgradeEnterprise = Convert.ToInt32(dr["是否升级"].ToString());
                        BeforeUpgradeEnterpriseVersion = dr["升级前版本号"].ToString();
                        AfterUpgradeEnterpriseVersion = dr["升级后版本号"].ToString();
                        break;
                    case "unit":
                        UpgradeUnit = Convert.ToInt32(dr["是否升级"].ToString());
                        BeforeUpgradeUnitVersion = dr["升级前版本号"].ToString();
                        AfterUpgradeUnitVersion = dr["升级后版本号"].ToString();
                        // Fixed here and reused as the source of every member-site job.
                        UnitSourcePath = patchPath + "\\unit\\upgradeFiles";
                        break;
                    case "asp":
                        UpgradeASP = Convert.ToInt32(dr["是否升级"].ToString());
                        BeforeUpgradeASPVersion = dr["升级前版本号"].ToString();
                        AfterUpgradeASPVersion = dr["升级后版本号"].ToString();
                        break;
                }
            }

            // Filled by the master block on a server. On a node it is never added and is replaced
            // before WebData.
            DataRow drInitState = initState.NewRow();
            //主站
            #region 是否升级主站
            if (sType == ServerType.calderoServer)
            {
                // Substring(38, 1) needs a control code of at least 39 characters. Convert.ToInt32
                // throws if that character is not a digit.
                IsEnterprise = Convert.ToInt32(UpgradeTool.funControlCode(seiralNo).Substring(38, 1));
                drInitState["应用名称"] = "主应用";
                UpgradeRefering upgradeReferingMaster = new UpgradeRefering();
                upgradeReferingMaster.serverType = this.sType;
                upgradeReferingMaster.upgradeType = UpgradeType.masterUpgrade;
                upgradeReferingMaster.upgradeOrder = aspOrder++;
                // The enterprise and unit installs differ only in the source folder and the
                // version pair taken from the patch config.
                if (IsEnterprise == 1)
                {
                    upgradeReferingMaster.sourcePath = patchPath + "\\enterpriseWeb\\upgradeFiles";
                    upgradeReferingMaster.supportUpgradeVersion = BeforeUpgradeEnterpriseVersion;
                    upgradeReferingMaster.afterUpgradeVersion = AfterUpgradeEnterpriseVersion;
                    drInitState["类别"] = "enterprise";
                }
                else
                {
                    upgradeReferingMaster.supportUpgradeVersion = BeforeUpgradeUnitVersion;
                    upgradeReferingMaster.afterUpgradeVersion = AfterUpgradeUnitVersion;
                    upgradeReferingMaster.sourcePath = patchPath + "\\unit\\upgradeFiles";
                    drInitState["类别"] = "unit";
                }
                upgradeReferingMaster.destPath = installPath;
                // The master's database connection is resolved from its own install path, and
                // GetCalderoVersion reads the installed version through it.
                upgradeReferingMaster.conn = UpgradeTool.getConn(upgradeReferingMaster.destPath);
                GetData data = new GetData(upgradeReferingMaster.conn);
                upgradeReferingMaster.version = data.GetCalderoVersion();
                // A ';'-separated list of key=value pairs. GetUnitName takes the companyname value
                // from it.
                string zdsoftsbw = UpgradeTool.GetGalvadorCalderoString(upgradeReferingMaster.destPath);
                upgradeReferingMaster.unitName = GetUnitName(zdsoftsbw);
                upgradeReferingMaster.serialNo = UpgradeTool.getSeiralNo(upgradeReferingMaster.destPath);
                UpgradeTool.Log("初始化主站升级参数: " + drInitState["应用名称"] + "类别：" + drInitState["类别"] + " destPath:" + installPath + "  version:" + upgradeReferingMaster.version + "  serialNo:" + upgradeReferingMaster.serialNo);
                // Read before the master row is judged. It decides whether the ASP block below
                // runs at all.
                AllowASPUpgrade = Convert.ToInt32(UpgradeTool.funControlCode(seiralNo).Substring(31, 1));
                upgradeReferingMaster.allowASPUpgrade = AllowASPUpgrade == 1 ? true : false;


                drInitState["当前版本号"] = upgradeReferingMaster.version;
                drInitState["补丁包支持升级版本号"] = (upgradeReferingMaster.supportUpgradeVersion + "及以上版本");
                drInitState["升级后版本号"] = upgradeReferingMaster.afterUpgradeVersion;

                // The master row is judged only when the patch carries the enterprise package.
                // This holds for both enterprise and unit installs. Otherwise the row shows as not
                // upgradable with a fixed note.
                if (UpgradeEnterprise == 1)
                {
                    // UpgradeSiteCount goes in by reference, so this helper can raise the total
                    // returned at the end.
                    upgradeReferingMaster.upgradeState = UpgradeTool.JudgeAppUpgradeState(upgradeReferingMaster.version, upgradeReferingMaster.destPath, upgradeReferingMaster.supportUpgradeVersion, upgradeReferingMaster.afterUpgradeVersion, ref UpgradeSiteCount);
                    upgradeReferingMaster.allowUpgrade = UpgradeTool.IsSupportUpgradeInfo(upgradeReferingMaster.upgradeState);
                    drInitState["是否支持升级"] = UpgradeTool.IsSupportUpgradeInfo(upgradeReferingMaster.upgradeState);
                    drInitState["升级说明"] = UpgradeTool.ConvertUpgradeState(upgradeReferingMaster.upgradeState);
                }
                else
                {
                    upgradeReferingMaster.allowUpgrade = false;
                    drInitState["是否支持升级"] = false;
                    drInitState["升级说明"] = "补丁包中不含主应用升级包";
                }
                drInitState["升级结果说明"] = "";
                drInitState["升级结果"] = false;
                initState.Rows.Add(drInitState);
                UpgradeTool.Log("初始化主站升级获取： 当前版本号：" + drInitState["当前版本号"] + "  补丁包支持升级版本号:" + drInitState["补丁包支持升级版本号"] + "  升级后版本号：" + drInitState["升级后版本号"] + "  是否支持升级:" + drInitState["是否支持升级"] + "  升级说明:" + drInitState["升级说明"] + "  升级结果:" + drInitState["升级结果"]);
                // The chain supplies the operation that matches the computed state.
                IUpgrade upgradeMaster = new MasterUpgrade(upgradeReferingMaster, chain.GetOperate(upgradeReferingMaster.upgradeState));
                upgradeList.Add(upgradeMaster);
            }
            else if (sType == ServerType.calderoClient)
            {
                // A node has no master application and no control-code check, so it always goes on
                // to WebData, server tools and member sites.
                AllowASPUpgrade = 1;
            }
            #endregion
            //init是否升级ASP管理
            if (AllowASPUpgrade == 1)
            {
                #region ASP升级判断
                // The ASP admin module is handled only for a server install, where it sits beside
                // the install folder.
                if (sType == ServerType.calderoServer)
                {
                    UpgradeRefering upgradeReferingASP = new UpgradeRefering();
                    upgradeReferingASP.serverType = this.sType;
                    upgradeReferingASP.upgradeType = UpgradeType.aspUpgrade;
                    upgradeReferingASP.upgradeOrder = aspOrder++;
                    upgradeReferingASP.sourcePath = patchPath + "\\ASPAPP\\upgradeFiles";
                    upgradeReferingASP.destPath = installPath + "\\..\\ASPAPP";
                    upgradeReferingASP.conn = UpgradeTool.getConn(upgradeReferingASP.destPath);
                    upgradeReferingASP.supportUpgradeVersion = BeforeUpgradeASPVersion;
                    upgradeReferingASP.afterUpgradeVersion = AfterUpgradeASPVersion;
                    // From here on aspConn points at the admin module's database. The member-site
                    // query below uses it.
                    aspConn = upgradeReferingASP.conn;
                    upgradeReferingASP.allowASPUpgrade = true;
                    try
                    {
                        // If reading the version throws, the base v4.5.2.60105 is assumed and
                        // written to the admin database. A failure of that insert is not caught.
                        upgradeReferingASP.version = new GetData(upgradeReferingASP.conn).GetAspVersion();
                    }
                    catch
                    {
                        upgradeReferingASP.version = "v4.5.2.60105";
                        new GetData(upgradeReferingASP.conn).InsertAspVersion(upgradeReferingASP.version);
                    }



                    drInitState = initState.NewRow();
                    drInitState["应用名称"] = "ASP管理";
                    drInitState["类别"] = "ASP";
                    drInitState["当前版本号"] = upgradeReferingASP.version;
                    drInitState["补丁包支持升级版本号"] = (upgradeReferingASP.supportUpgradeVersion + "及以上版本");
                    drInitState["升级后版本号"] = upgradeReferingASP.afterUpgradeVersion;

                    // Judged the same way as the master row, but gated by the ASP package flag.
                    if (UpgradeASP == 1)
                    {
                        upgradeReferingASP.upgradeState = UpgradeTool.JudgeAppUpgradeState(upgradeReferingASP.version, upgradeReferingASP.destPath, upgradeReferingASP.supportUpgradeVersion, upgradeReferingASP.afterUpgradeVersion, ref UpgradeSiteCount);
                        upgradeReferingASP.allowUpgrade = UpgradeTool.IsSupportUpgradeInfo(upgradeReferingASP.upgradeState);
                        drInitState["是否支持升级"] = UpgradeTool.IsSupportUpgradeInfo(upgradeReferingASP.upgradeState);
                        drInitState["升级说明"] = UpgradeTool.ConvertUpgradeState(upgradeReferingASP.upgradeState);
                    }
                    else
                    {
                        upgradeReferingASP.allowUpgrade = false;
                        drInitState["是否支持升级"] = false;
                        drInitState["升级说明"] = "补丁包中不含ASP管理升级包";
                    }
                    drInitState["升级结果说明"] = "";
                    drInitState["升级结果"] = false;
                    initState.Rows.Add(drInitState);
                    UpgradeTool.Log("初始化ASP升级参数： 应用程序：ASP管理  当前版本号：" + drInitState["当前版本号"] + "  补丁包支持升级版本号:" + drInitState["补丁包支持升级版本号"] + "  升级后版本号：" + drInitState["升级后版本号"] + "  是否支持升级:" + drInitState["是否支持升级"] + "  升级说明:" + drInitState["升级说明"] + "  升级结果:" + drInitState["升级结果"]);
                    IUpgrade upgradeASP = new ASPUpgrade(upgradeReferingASP, chain.GetOperate(upgradeReferingASP.upgradeState));
                    upgradeList.Add(upgradeASP);
                }

                //init是否升级WEBDATA
                drInitState = initState.NewRow();
                drInitState["应用名称"] = "WebData数据";
                drInitState["类别"] = "unit";
                UpgradeRefering upgradeReferingWebData = new UpgradeRefering();
                upgradeReferingWebData.serverType = sType;
                upgradeReferingWebData.upgradeType = UpgradeType.webDataUpgrade;
                upgradeReferingWebData.allowASPUpgrade = true;
                upgradeReferingWebData.upgradeOrder = aspOrder++;

                if (UpgradeUnit == 1)
                {
                    if (sType == ServerType.calderoServer)
                    {
                        // On a server, WebData sits beside the install folder; on a node it sits
                        // inside it.
                        upgradeReferingWebData.destPath = installPath + "\\..\\WebData";
                    }
                    else
                    {
                        upgradeReferingWebData.destPath = installPath + "\\WebData";
                    }
                    upgradeReferingWebData.supportUpgradeVersion = BeforeUpgradeUnitVersion;
                    upgradeReferingWebData.afterUpgradeVersion = AfterUpgradeUnitVersion;
                    upgradeReferingWebData.sourcePath = patchPath + "\\WebData\\upgradeFiles";
                    DataSet webDataset = new DataSet();
                    try
                    {
                        // Reads column 版本号 from row 0 of table WebDataConfig. A missing file,
                        // table, row or column falls into the catch below.
                        webDataset.ReadXml(upgradeReferingWebData.destPath + "\\webDataConfig.xml");
                        upgradeReferingWebData.version = webDataset.Tables["WebDataConfig"].Rows[0]["版本号"].ToString();
                        drInitState["当前版本号"] = upgradeReferingWebData.version;

                        if (upgradeReferingWebData.version.Trim().ToLower() != upgradeReferingWebData.afterUpgradeVersion.Trim().ToLower())
                        {
                            if (upgradeReferingWebData.version.Trim().ToLower().CompareTo(upgradeReferingWebData.afterUpgradeVersion.Trim().ToLower()) > 0)
                            {
                                upgradeReferingWebData.upgradeState = UpgradeState.patchLow;
                            }
                            else
                            {
                                upgradeReferingWebData.upgradeState = UpgradeState.filesPatch;
                                UpgradeSiteCount++;
                            }
                        }
                        else
                        {
                            upgradeReferingWebData.upgradeState = UpgradeState.equalVersion;
                        }

                    }
                    catch
                    {
                        // Any failure is treated as the base version needing a full file patch,
                        // and it counts toward the total.
                        upgradeReferingWebData.version = "v4.5.2.60105";
                        drInitState["当前版本号"] = "v4.5.2.60105";
                        upgradeReferingWebData.upgradeState = UpgradeState.filesPatch;
                        UpgradeSiteCount++;
                    }

                    upgradeReferingWebData.allowUpgrade = UpgradeTool.IsSupportUpgradeInfo(upgradeReferingWebData.upgradeState);

                    drInitState["补丁包支持升级版本号"] = (upgradeReferingWebData.supportUpgradeVersion + "及以上版本");
                    drInitState["升级后版本号"] = upgradeReferingWebData.afterUpgradeVersion;

                    drInitState["是否支持升级"] = UpgradeTool.IsSupportUpgradeInfo(upgradeReferingWebData.upgradeState);
                    drInitState["升级说明"] = UpgradeTool.ConvertUpgradeState(upgradeReferingWebData.upgradeState);
                }
                else
                {
                    upgradeReferingWebData.allowUpgrade = false;
                    drInitState["是否支持升级"] = false;
                }

                drInitState["升级结果说明"] = "";
                drInitState["升级结果"] = false;
                initState.Rows.Add(drInitState);
                UpgradeTool.Log("初始化WebData升级参数： 应用名称：WebData数据   类别：unit  当前版本号：" + drInitState["当前版本号"] + "  补丁包支持升级版本号:" + drInitState["补丁包支持升级版本号"] + "  升级后版本号：" + drInitState["升级后版本号"] + "  是否支持升级:" + drInitState["是否支持升级"] + "  升级说明:" + drInitState["升级说明"] + "  升级结果:" + drInitState["升级结果"]);
                // Appended in both cases. When the patch has no unit package, allowUpgrade is
                // false.
                IUpgrade upgradeWebData = new WebDataUpgrade(upgradeReferingWebData);
                upgradeList.Add(upgradeWebData);


                //init是否升级ASPTools
                drInitState = initState.NewRow();
                drInitState["应用名称"] = "服务数据";
                drInitState["类别"] = "Server";
                UpgradeRefering upgradeReferingServerTool = new UpgradeRefering();

                upgradeReferingServerTool.serverType = sType;
                // Covers the AspApp\Tools folder; its row and job follow the same pattern as
                // WebData.
                upgradeReferingServerTool.upgradeType = UpgradeType.serverUpgrade;
                upgradeReferingServerTool.allowASPUpgrade = true;
                upgradeReferingServerTool.upgradeOrder = aspOrder++;

                string cfoInfoPath = sType == ServerType.calderoServer ? installPath + "\\..\\AspApp\\Tools\\Config.dll" : installPath + "\\AspApp\\Tools\\Config.dll";

                if (UpgradeASP == 1)
                {
                    // Server and node installs take different tool packages: ToolsRoot for a
                    // server and ToolsNode for a node.
                    if (sType == ServerType.calderoServer)
                    {
                        upgradeReferingServerTool.destPath = installPath + "\\..\\AspApp\\Tools";
                        upgradeReferingServerTool.sourcePath = patchPath + "\\ToolsRoot";
                        // cfoInfoPath is also used later to read the SignId for the member-site
                        // query. It is set before the admin package check as well.
                        cfoInfoPath = installPath + "\\..\\AspApp\\Tools\\Config.dll";
                    }
                    else
                    {
                        upgradeReferingServerTool.destPath = installPath + "\\AspApp\\Tools";
                        upgradeReferingServerTool.sourcePath = patchPath + "\\ToolsNode";
                        cfoInfoPath = installPath + "\\AspApp\\Tools\\Config.dll";
                    }

                    // The server tools follow the ASP package's version pair, not the unit pair.
                    upgradeReferingServerTool.supportUpgradeVersion = BeforeUpgradeASPVersion;
                    upgradeReferingServerTool.afterUpgradeVersion = AfterUpgradeASPVersion;
                    try
                    {
                        // GetVersion already falls back to v4.5.2.60105 on empty reads, so the
                        // catch below only handles an exception from the reads themselves.
                        upgradeReferingServerTool.version = GetVersion(cfoInfoPath);
                        drInitState["当前版本号"] = upgradeReferingServerTool.version;

                        // Same three-way string comparison as WebData: equal, above the target, or
                        // below it, where below counts as one more item to upgrade.
                        if (upgradeReferingServerTool.version.Trim().ToLower() != upgradeReferingServerTool.afterUpgradeVersion.Trim().ToLower())
                        {
                            if (upgradeReferingServerTool.version.Trim().ToLower().CompareTo(upgradeReferingServerTool.afterUpgradeVersion.Trim().ToLower()) > 0)
                            {
                                upgradeReferingServerTool.upgradeState = UpgradeState.patchLow;
                            }
                            else
                            {
                                upgradeReferingServerTool.upgradeState = UpgradeState.filesPatch;
                                UpgradeSiteCount++;
                            }
                        }
                        else
                        {
                            upgradeReferingServerTool.upgradeState = UpgradeState.equalVersion;
                        }

                    }
                    catch
                    {
                        upgradeReferingServerTool.version = "v4.5.2.60105";
                        drInitState["当前版本号"] = "v4.5.2.60105";
                        upgradeReferingServerTool.upgradeState = UpgradeState.filesPatch;
                        UpgradeSiteCount++;
                    }

                    upgradeReferingServerTool.allowUpgrade = UpgradeTool.IsSupportUpgradeInfo(upgradeReferingServerTool.upgradeState);

                    drInitState["补丁包支持升级版本号"] = (upgradeReferingServerTool.supportUpgradeVersion + "及以上版本");
                    drInitState["升级后版本号"] = upgradeReferingServerTool.afterUpgradeVersion;

                    drInitState["是否支持升级"] = UpgradeTool.IsSupportUpgradeInfo(upgradeReferingServerTool.upgradeState);
                    drInitState["升级说明"] = UpgradeTool.ConvertUpgradeState(upgradeReferingServerTool.upgradeState);
                }
                else
                {
                    upgradeReferingServerTool.allowUpgrade = false;
                    drInitState["是否支持升级"] = false;
                }
                drInitState["升级结果说明"] = "";
                drInitState["升级结果"] = false;
                // Built outside the ASP check. When the patch has no ASP package, destPath was
                // never set, so the path starts at \Log\ with nothing in front. The file name is
                // today's date in yyyyMMdd form.
                serverLog = upgradeReferingServerTool.destPath + "\\Log\\" + DateTime.Now.ToString("yyyyMMdd") + ".log";
                initState.Rows.Add(drInitState);

                UpgradeTool.Log("初始化服务升级参数： 应用程序：服务数据  当前版本号：" + drInitState["当前版本号"] + "  补丁包支持升级版本号:" + drInitState["补丁包支持升级版本号"] + "  升级后版本号：" + drInitState["升级后版本号"] + "  是否支持升级:" + drInitState["是否支持升级"] + "  升级说明:" + drInitState["升级说明"] + "  升级结果:" + drInitState["升级结果"]);
                IUpgrade upgradeServerTool = new ServerUpgrade(upgradeReferingServerTool);
                upgradeList.Add(upgradeServerTool);
                #endregion

                #region 子站
                // Member sites are listed only when the patch carries a unit package.
                if (UpgradeUnit == 1)
                {
                    // GetSignId identifies this machine to the query, by host name or by the
                    // configured SignId depending on the target ASP version. The returned rows
                    // already carry each site's upgrade state, and UpgradeSiteCount goes in by
                    // ref.
                    aspDataSet = UpgradeTool.JudgeUnitGroupUpgrade(GetSignId(cfoInfoPath), aspConn, BeforeUpgradeUnitVersion, AfterUpgradeUnitVersion, ref UpgradeSiteCount);
                    // Same catch-all column setup as initState. The Boolean columns again sit at
                    // indices 5 and 7.
                    try
                    {
                        DataColumn dcUnitName = new DataColumn("单位名称", System.Type.GetType("System.String"));
                        DataColumn dcDomainName = new DataColumn("域名", System.Type.GetType("System.String"));
                        DataColumn dcBeforeVersionId = new DataColumn("当前版本号", System.Type.GetType("System.String"));
                        DataColumn dcSupportUpgradeVersion = new DataColumn("补丁包支持升级版本号", System.Type.GetType("System.String"));
                        DataColumn dcAfterVersionId = new DataColumn("升级后版本号", System.Type.GetType("System.String"));
                        DataColumn dcIsSiteUpgradable = new DataColumn("是否支持升级", System.Type.GetType("System.Boolean"));
                        DataColumn dcUpgradeDescription = new DataColumn("升级说明", System.Type.GetType("System.String"));
                        DataColumn dcUpgradeSuccess = new DataColumn("升级结果", System.Type.GetType("System.Boolean"));
                        DataColumn dcUpgradeResultDescription = new DataColumn("升级结果说明", System.Type.GetType("System.String"));
                        DataColumn dcWebState = new DataColumn("网站运行状态", System.Type.GetType("System.String"));
                        DataColumn dcPath = new DataColumn("目标路径", System.Type.GetType("System.String"));
                        DataColumn dcConn = new DataColumn("数据连接", System.Type.GetType("System.String"));
                        DataColumn dcserialNo = new DataColumn("序列号", System.Type.GetType("System.String"));

                        AspUnitState.Columns.Add(dcUnitName);
                        AspUnitState.Columns.Add(dcDomainName);
                        AspUnitState.Columns.Add(dcBeforeVersionId);
                        AspUnitState.Columns.Add(dcSupportUpgradeVersion);
                        AspUnitState.Columns.Add(dcAfterVersionId);
                        AspUnitState.Columns.Add(dcIsSiteUpgradable);
                        AspUnitState.Columns.Add(dcUpgradeDescription);
                        AspUnitState.Columns.Add(dcUpgradeSuccess);
                        AspUnitState.Columns.Add(dcUpgradeResultDescription);
                        AspUnitState.Columns.Add(dcWebState);
                        AspUnitState.Columns.Add(dcPath);
                        AspUnitState.Columns.Add(dcConn);
                        AspUnitState.Columns.Add(dcserialNo);

                    }
                    catch
                    { }
                    // Member-site jobs are numbered from 0, independently of aspOrder, so site
                    // order values overlap those of the application jobs.
                    int webUpgradeOrder = 0;
                    // Each row must have upgradeState, versionId, destPath, conn, schoolName,
                    // serialNo, domainName and webState. A missing column or a non-numeric state
                    // or webState throws.
                    foreach (DataRow dr1 in aspDataSet.Tables["table"].Rows)
                    {
                        UpgradeRefering upgradeReferingUnit = new UpgradeRefering();
                        upgradeReferingUnit.serverType = this.sType;
                        upgradeReferingUnit.upgradeType = UpgradeType.unitUpgrade;
                        upgradeReferingUnit.upgradeOrder = webUpgradeOrder;
                        // upgradeState is stored as the integer value of UpgradeState and cast
                        // back each time it is used.
                        upgradeReferingUnit.allowUpgrade = UpgradeTool.IsSupportUpgradeInfo((UpgradeState)Convert.ToInt32(dr1["upgradeState"].ToString()));
                        upgradeReferingUnit.version = dr1["versionId"].ToString();
                        upgradeReferingUnit.sourcePath = UnitSourcePath;
                        upgradeReferingUnit.destPath = dr1["destPath"].ToString();
                        upgradeReferingUnit.conn = dr1["conn"].ToString();
                        upgradeReferingUnit.upgradeState = (UpgradeState)Convert.ToInt32(dr1["upgradeState"].ToString());
                        upgradeReferingUnit.supportUpgradeVersion = BeforeUpgradeUnitVersion;
                        upgradeReferingUnit.afterUpgradeVersion = AfterUpgradeUnitVersion;
                        upgradeReferingUnit.allowASPUpgrade = true;
                        upgradeReferingUnit.unitName = dr1["schoolName"].ToString();
                        upgradeReferingUnit.serialNo = dr1["serialNo"].ToString();

                        DataRow dr2 = AspUnitState.NewRow();
                        dr2["单位名称"] = dr1["schoolName"].ToString();
                        dr2["域名"] = dr1["domainName"].ToString();
                        dr2["当前版本号"] = dr1["versionId"].ToString();
                        dr2["补丁包支持升级版本号"] = (upgradeReferingUnit.supportUpgradeVersion + "及以上版本");
                        dr2["升级后版本号"] = upgradeReferingUnit.afterUpgradeVersion;
                        dr2["是否支持升级"] = UpgradeTool.IsSupportUpgradeInfo((UpgradeState)Convert.ToInt32(dr1["upgradeState"].ToString()));
                        dr2["升级说明"] = UpgradeTool.ConvertUpgradeState((UpgradeState)Convert.ToInt32(dr1["upgradeState"].ToString()));
                        dr2["升级结果"] = false;
                        // Codes 0 to 3 map to the labels for running, stopped, deleted and
                        // cleared. Any other value is shown as running.
                        switch (Convert.ToInt32(dr1["webState"].ToString()))
                        {
                            case 0:
                                dr2["网站运行状态"] = "运行";
                                break;
                            case 1:
                                dr2["网站运行状态"] = "停止";
                                break;
                            case 2:
                                dr2["网站运行状态"] = "删除";
                                break;
                            case 3:
                                dr2["网站运行状态"] = "清除";
                                break;
                            default:
                                dr2["网站运行状态"] = "运行";
                                break;
                        }
                        dr2["目标路径"] = dr1["destPath"].ToString();
                        dr2["数据连接"] = dr1["conn"].ToString();
                        dr2["序列号"] = dr1["serialNo"].ToString();
                        AspUnitState.Rows.Add(dr2);
                        UpgradeTool.Log("初始化ASP子站升级参数：单位名称：" + dr2["单位名称"] + "  域名：" + dr2["域名"] + "  当前版本号：" + drInitState["当前版本号"] + "  补丁包支持升级版本号:" + drInitState["补丁包支持升级版本号"] + "  升级后版本号：" + drInitState["升级后版本号"] + "  是否支持升级:" + drInitState["是否支持升级"] + "  升级说明:" + drInitState["升级说明"] + "  升级结果:" + drInitState["升级结果"] + "  网站运行状态:" + dr2["网站运行状态"]);
                        // Each site gets its own chain operation for its own state. All sites
                        // share UnitSourcePath as the source.
                        IUpgrade upgradeUnitUpgrade = new UnitUpgrade(upgradeReferingUnit, chain.GetOperate(upgradeReferingUnit.upgradeState));
                        upgradeList.Add(upgradeUnitUpgrade);
                        webUpgradeOrder++;
                    }

                    // A DataGridTableStyle applies only when its MappingName equals the bound
                    // table's TableName. The AspUnitState passed in must carry this name for these
                    // styles to show.
                    AspUnitDataGridTableStyle.MappingName = "子站升级信息表";
                    // Indices 5 and 7 are the two Boolean columns and get read-only check boxes;
                    // all others get read-only text columns. PreferredColumnWidth is overwritten
                    // for each text column, so the last one's TextBox width is what remains.
                    for (int i = 0; i < AspUnitState.Columns.Count; i++)
                    {
                        if (i != 5 && i != 7)
                        {
                            DataGridTextBoxColumn textCol = new DataGridTextBoxColumn();
                            textCol.MappingName = AspUnitState.Columns[i].ColumnName;
                            textCol.HeaderText = AspUnitState.Columns[i].ColumnName;
                            textCol.TextBox.AutoSize = true;
                            textCol.ReadOnly = true;
                            AspUnitDataGridTableStyle.GridColumnStyles.Add(textCol);
                            AspUnitDataGridTableStyle.PreferredColumnWidth = textCol.TextBox.Width;
                        }
                        else
                        {
                            DataGridBoolColumn chkColumn = new DataGridBoolColumn();
                            chkColumn.ReadOnly = true;
                            chkColumn.MappingName = AspUnitState.Columns[i].ColumnName;
                            chkColumn.HeaderText = AspUnitState.Columns[i].ColumnName;
                            AspUnitDataGridTableStyle.GridColumnStyles.Add(chkColumn);
                        }
                    }
                    // Column 3, the supported-version text, is widened to 150. Columns 7 and 8,
                    // the result flag and the result note, are hidden with width 0.
                    AspUnitDataGridTableStyle.GridColumnStyles[3].Width = 150;
                    AspUnitDataGridTableStyle.GridColumnStyles[7].Width = 0;
                    AspUnitDataGridTableStyle.GridColumnStyles[8].Width = 0;
                    dataGridUnitGroupUpgrade.DataSource = AspUnitState;
                    dataGridUnitGroupUpgrade.TableStyles.Add(AspUnitDataGridTableStyle);
                }
                else
                {
                    // With no unit package, the member grid stays unbound and is hidden.
                    dataGridUnitGroupUpgrade.Visible = false;
                }
                #endregion

            }
            else
            {
                // Reached on a server whose control code does not allow the ASP part, or for any
                // server type other than the two handled. Only the application grid is shown.
                labelUnitApp.Visible = false;
                dataGridUnitGroupUpgrade.Visible = false;
            }
            #region init升级信息数据绑定
            // The same MappingName rule applies: initState must be named 升级信息表 for these styles to
            // take effect.
            tablestyle.MappingName = "升级信息表";
            for (int i = 0; i < initState.Columns.Count; i++)
            {
                if (i != 5 && i != 7)
                {
                    DataGridTextBoxColumn textCol = new DataGridTextBoxColumn();
                    textCol.MappingName = initState.Columns[i].ColumnName;
                    textCol.HeaderText = initState.Columns[i].ColumnName;
                    textCol.TextBox.AutoSize = true;
                    textCol.ReadOnly = true;
                    tablestyle.GridColumnStyles.Add(textCol);
                    tablestyle.PreferredColumnWidth = textCol.TextBox.Width;

                }
                else
                {
                    DataGridBoolColumn chkColumn = new DataGridBoolColumn();
                    chkColumn.ReadOnly = true;
                    chkColumn.MappingName = initState.Columns[i].ColumnName;
                    chkColumn.HeaderText = initState.Columns[i].ColumnName;
                    tablestyle.GridColumnStyles.Add(chkColumn);

                }
            }

            dataGridInitInfo.DataSource = initState;
            dataGridInitInfo.TableStyles.Add(tablestyle);
            // Widths are set after the style is attached. The indices match the member grid
            // because both tables put the supported version at 3 and the result flag and note at 7
            // and 8.
            tablestyle.GridColumnStyles[3].Width = 150;
            tablestyle.GridColumnStyles[7].Width = 0;
            tablestyle.GridColumnStyles[8].Width = 0;
            #endregion
            // Includes the items counted here and any counted by the UpgradeTool helpers through
            // the ref argument.
            return UpgradeSiteCount;
        }

        /// <summary>
        /// For a target ASP version that sorts below v4.6.4.70413, the machine's name as returned
        /// by DNS is used; Dns.GetHostEntry does a lookup and throws if the name cannot be
        /// resolved. From that version on, SignId is read from InstallProperty in the given file,
        /// with no config.ini retry. At exactly v4.6.4.70413 this method reads the file, while
        /// GetVersion at that version still falls back to config.ini.
        /// </summary>
        private string GetSignId(string configPath)
        {
            string signId = "";
            if (AfterUpgradeASPVersion.CompareTo("v4.6.4.70413") < 0)
            {
                signId = Dns.GetHostEntry(Dns.GetHostName()).HostName;
            }
            else
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder(255);
                UpgradeTool.ReadInfo("InstallProperty", "SignId", "", sb, 255, configPath);
                signId = sb.ToString();
            }
            return signId;
        }

        /// <summary>
        /// Splits on ';' and then on '='. Every segment must contain '=', otherwise indexing
        /// tmpInfo[1] throws; an empty segment left by a trailing ';' also throws. The key match
        /// ignores case, and a later companyname entry replaces an earlier one. Example:
        /// "Key=A;CompanyName=B" gives B, and a string without the key gives an empty name.
        /// </summary>
        private string GetUnitName(string zdsoftsbwString)
        {
            string unitName = string.Empty;

            string[] info = zdsoftsbwString.Split(';');
            int iLength = info.Length;
            // s1 and s2 keep every key and value, but only the companyname match is used.
            string[] s1 = new string[iLength];
            string[] s2 = new string[iLength];
            for (int i = 0; i < info.Length; i++)
            {
                string[] tmpInfo = info[i].Split('=');
                s1[i] = tmpInfo[0];
                // A value that itself contains '=' keeps only the part before its first '='.
                s2[i] = tmpInfo[1];
                switch (s1[i].ToLower())
                {
                    case "companyname":
                        unitName = s2[i];
                        break;
                }
            }

            return unitName;
        }
    }
}
