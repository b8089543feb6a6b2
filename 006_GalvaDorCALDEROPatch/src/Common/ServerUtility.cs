/*
 * Stops the product's Windows service before an upgrade and brings it back afterwards, updating
 * the status label along the way. sType decides whether the service is calderoServer or
 * calderoClient and where its executable lives. Stopping is refused when the other role's service
 * is installed. Stopping also kills the ServiceControl and calderoConsole programs. Starting
 * reinstalls the service if needed, starts it and aspnet_state, refreshes ServiceControl.exe from
 * the current directory, rebuilds its shortcuts and launches it. Several helpers catch their own
 * exceptions and only log or drop them.
 */
using System;
using System.Text;
using System.ServiceProcess;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using System.Windows.Forms;
namespace GalvaDor.CALDERO.Patch.Common
{
    /// <summary>
    /// Stops and restarts the product's Windows service around file replacement. StopCALDEROServer must
    /// run first: it sets serviceName and servicePath, which StartCALDEROServer relies on.
    /// </summary>
    public class ServerUtility
    {
        /// <summary>
        /// SetServiceStartupType passes member names to sc.exe as text, so they must stay the exact
        /// sc.exe start keywords.
        /// </summary>
        private enum ServiceStartupType
        {
            auto = 0,
            demand = 1,
            disabled = 2
        }

        /// <summary>
        /// Any state other than these three, including the pending states, maps to unknow in
        /// GetServiceStatus.
        /// </summary>
        private enum ServiceStatus
        {
            paused = 0,
            running = 1,
            stopped = 2,
            unknow = 3

        }

        private Label labelUpgradeSiteName;

        /// <summary>
        /// For the main-server role this is one level below the folder that holds AspApp. For the
        /// client role it is that folder itself.
        /// </summary>
        private string InstallPath = "";

        private ServerType sType = ServerType.calderoServer;

        private string serviceName = "";

        private string servicePath = "";

        public ServerUtility(Label labelUpgradeSiteName, string InstallPath, ServerType sType)
        {
            this.labelUpgradeSiteName = labelUpgradeSiteName;
            this.InstallPath = InstallPath;
            this.sType = sType;
        }

        /// <summary>
        /// Asks UpgradeTool.ReadInfo for the InstallProperty/version value from configPath. If that
        /// is empty, it retries with the path lower-cased and \config.dll swapped for \config.ini.
        /// If both are empty, it uses the built-in default. Example: C:\App\Config.dll with no
        /// value is retried as c:\app\config.ini.
        /// </summary>
        string GetVersion(string configPath)
        {
            string version = "v4.5.2.60105";

            System.Text.StringBuilder tempString = new System.Text.StringBuilder(255);
            UpgradeTool.ReadInfo("InstallProperty", "version", "", tempString, 255, configPath);
            if (tempString.ToString() == String.Empty)
            {
                // Lower-casing first lets the replacement also match Config.DLL. Windows treats
                // the resulting lower-case path the same.
                configPath = configPath.ToLower().Replace(@"\config.dll", @"\config.ini");
                UpgradeTool.ReadInfo("InstallProperty", "version", "", tempString, 255, configPath);
                if (tempString.ToString() == String.Empty)
                {
                    version = "v4.5.2.60105";
                }
                else
                {
                    version = tempString.ToString();
                }
            }
            else
            {
                version = tempString.ToString();
            }

            return version;

        }


        /// <summary>
        /// Returns false when the machine carries the opposite role's service, before anything is
        /// stopped. Otherwise it returns true, even if the service was missing or failed to stop,
        /// since those cases are only logged.
        /// </summary>
        public bool StopCALDEROServer()
        {
            labelUpgradeSiteName.Text = "正在停止服务";
            if (sType == ServerType.calderoServer)
            {
                serviceName = "calderoServer";
                // Example: InstallPath C:\Soft\Web gives
                // C:\Soft\Web\..\AspApp\Tools\calderoServer.exe, which is
                // C:\Soft\AspApp\Tools\calderoServer.exe.
                servicePath = InstallPath + @"\..\AspApp\Tools\calderoServer.exe";
                // A main server must not also host the client service. The message box alerts the
                // operator and the method returns before touching anything.
                if (ExistService("calderoClient"))
                {
                    MessageBox.Show("该服务器为主站服务器，但检测到安装有子站服务，请审查！", "升级ASPAPP应用提示：", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
            }
            else
            {
                serviceName = "calderoClient";
                servicePath = InstallPath + @"\AspApp\Tools\calderoClient.exe";
                if (ExistService("calderoServer"))
                {
                    MessageBox.Show("该服务器为子站服务器，但检测到安装有主站服务，请审查！", "升级ASPAPP应用提示：", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
            }

            // A missing service is only logged, and the rest of the stop sequence still runs.
            if (ExistService(serviceName))
            {
                if (GetServiceStatus(serviceName) != ServerUtility.ServiceStatus.stopped)
                {
                    // Stop sends the request and waits until the service reaches the Stopped
                    // state.
                    StopService(serviceName);
                }

            }
            else
            {
                UpgradeTool.Log("升级前停止" + serviceName + "服务失败");
            }
            // The control program is killed here so it can be replaced; StartCALDEROServer starts it
            // again.
            KillProcess("ServiceControl");
            DeleteCalderoConsole();

            return true;

        }

        /// <summary>
        /// Relies on serviceName and servicePath set by StopCALDEROServer. When the service is not
        /// registered, it is installed with installutil, and it is started unless already running.
        /// Always returns true.
        /// </summary>
        public bool StartCALDEROServer()
        {
            labelUpgradeSiteName.Text = "正在启动服务";
            //启动服务
            if (!ExistService(serviceName))
            {
                InstallService(servicePath);
                if (GetServiceStatus(serviceName) != ServerUtility.ServiceStatus.running)
                {
                    StartService(serviceName);
                }
            }
            else
            {
                if (GetServiceStatus(serviceName) != ServerUtility.ServiceStatus.running)
                {
                    StartService(serviceName);
                }
            }
            // aspnet_state is both switched to automatic start and started now, so it also comes
            // up after a reboot.
            SetServiceStartupType(ServerUtility.ServiceStartupType.auto, "aspnet_state");
            if (GetServiceStatus("aspnet_state") != ServerUtility.ServiceStatus.running)
            {
                StartService("aspnet_state");
            }
            //启动ServiceControl
            string calderoFile = System.IO.Directory.GetCurrentDirectory() + @"\ServiceControl.exe";
            string path = "";
            // The AspApp root is resolved the same way as in StopCALDEROServer: the parent of
            // InstallPath for the main server, InstallPath itself otherwise.
            if (sType == ServerType.calderoServer)
            {
                path = System.IO.Path.GetFullPath(InstallPath + @"\..\");
            }
            else
            {
                path = System.IO.Path.GetFullPath(InstallPath + @"\");
            }
            // A new ServiceControl.exe in the current directory is copied over the installed one
            // and the shortcuts are rebuilt. Without it, the installed copy is launched unchanged.
            if (File.Exists(calderoFile))
            {
                File.Copy(calderoFile, path + "\\AspApp\\Tools\\ServiceControl.exe", true);
                CreateStartMenuShortCut(path + "\\AspApp\\Tools\\ServiceControl.exe");
                CreateInstallMenuShortCut(Path.GetFullPath(path + "\\AspApp\\Tools\\ServiceControl.exe"), Path.GetFullPath(path + "\\caldero.ico"));
            }

            // Only the file name is given, so the executable is resolved from the working
            // directory that StartProcess sets.
            StartProcess("ServiceControl.exe", path + "\\AspApp\\Tools\\");

            labelUpgradeSiteName.Text = "升级完毕";
            return true;
        }

        #region  工具类
        /// <summary>
        /// Reads a value under HKLM\System\CurrentControlSet\Services\&lt;serviceName&gt;. Any
        /// failure on the way, such as a missing key or value, yields an empty string.
        /// </summary>
        private static string GetServiceKey(string serviceName, string keyName)
        {
            string ret = string.Empty;
            try
            {
                ret = Registry.LocalMachine.OpenSubKey("System").OpenSubKey("CurrentControlSet").
                         OpenSubKey("Services").OpenSubKey(serviceName).GetValue(keyName).ToString();
            }
            catch
            {
            }
            return ret;
        }

        /// <summary>
        /// Constructing a ServiceController does not check the name. Reading ServiceName does, and
        /// it throws when no such service is installed, which becomes false.
        /// </summary>
        private static bool ExistService(string serviceName)
        {
            bool rightFlag = false;
            ServiceController sc = new ServiceController(serviceName);
            try
            {
                string n = sc.ServiceName;
                rightFlag = true;
            }
            catch
            {
            }
            finally
            {
                sc.Dispose();
            }
            return rightFlag;
        }

        /// <summary>
        /// Nothing is caught here, unlike ExistService: reading Status for a service that is not
        /// installed throws to the caller.
        /// </summary>
        private static ServerUtility.ServiceStatus GetServiceStatus(string serviceName)
        {
            ServerUtility.ServiceStatus ve = ServerUtility.ServiceStatus.unknow;
            ServiceController sc = new ServiceController(serviceName);
            switch (sc.Status)
            {
                case ServiceControllerStatus.Paused:
                    ve = ServerUtility.ServiceStatus.paused;
                    break;
                case ServiceControllerStatus.Running:
                    ve = ServerUtility.ServiceStatus.running;
                    break;
                case ServiceControllerStatus.Stopped:
                    ve = ServerUtility.ServiceStatus.stopped;
                    break;
            }
            sc.Dispose();
            return ve;
        }

        /// <summary>
        /// Any error, such as the service refusing to stop, is only logged. The wait has no
        /// timeout, so a service that never reaches Stopped blocks the call.
        /// </summary>
        private static void StopService(string serviceName)
        {
            ServiceController sc = new ServiceController(serviceName);
            try
            {
                sc.Stop();
                sc.WaitForStatus(ServiceControllerStatus.Stopped);
                UpgradeTool.Log("停止" + serviceName + "成功");
            }
            catch
            {
                UpgradeTool.Log("停止" + serviceName + "失败");
            }
            finally
            {
                sc.Dispose();
            }
        }

        /// <summary>
        /// Start only sends the request and does not wait. The success log means the request was
        /// accepted, not that the service is running.
        /// </summary>
        private static void StartService(string serviceName)
        {
            ServiceController sc = new ServiceController(serviceName);
            try
            {
                sc.Start();
                UpgradeTool.Log("启动" + serviceName + "成功");
            }
            catch
            {
                UpgradeTool.Log("启动" + serviceName + "失败");
            }
            finally
            {
                sc.Dispose();
            }
        }

        private static void SetServiceStartupType(ServerUtility.ServiceStartupType type, string serviceName)
        {
            string workDir = System.Environment.SystemDirectory;
            string cmd = @"sc.exe";
            // Example: auto and aspnet_state give "config aspnet_state start= auto"; sc.exe needs
            // the space after start=.
            string arguments = "config " + serviceName + " start= " + type;
            UpgradeTool.operateCmd(workDir, cmd, arguments);
        }

        private static void InstallService(string path)
        {
            string workDir = System.Environment.SystemDirectory;
            // Example: C:\Windows\System32 resolves to
            // C:\Windows\Microsoft.NET\Framework\v2.0.50727, the 32-bit .NET 2.0 folder that holds
            // installutil.exe.
            workDir = System.IO.Path.GetFullPath(workDir + @"\..\Microsoft.NET\Framework\v2.0.50727");
            string cmd = workDir + @"\installutil.exe";
            string arguments = path;
            UpgradeTool.operateCmd(workDir, cmd, arguments);
        }

        /// <summary>
        /// Kills every process with the given name, given without .exe. The first failed kill
        /// returns false and leaves later matches running; no matches returns true.
        /// </summary>
        private static bool KillProcess(string processName)
        {
            bool res = false;
            try
            {
                Process[] proc = Process.GetProcessesByName(processName);

                foreach (Process p in proc)
                {
                    p.CloseMainWindow();
                    p.Kill();
                }
                res = true;
            }
            catch
            {
                res = false;
            }

            return res;
        }

        /// <summary>
        /// Any launch error, such as a missing executable, is swallowed, so the caller cannot tell
        /// whether ServiceControl started.
        /// </summary>
        private static void StartProcess(string processName, string path)
        {
            //启动ServiceControl
            System.Diagnostics.ProcessStartInfo sInfo = new System.Diagnostics.ProcessStartInfo(processName);
            sInfo.WindowStyle = ProcessWindowStyle.Normal;
            sInfo.Arguments = "";
            sInfo.WorkingDirectory = path;
            try
            {
                Process.Start(sInfo);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The shortcut goes to the current user's Startup folder, so ServiceControl runs at logon.
        /// Any old shortcut is deleted first, and the executable's own icon is used.
        /// </summary>
        private static void CreateStartMenuShortCut(string pathLink)
        {

            string folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Startup);
            String LnkName = "SBW服务控制";
            if (File.Exists(folderPath + @"\SBW服务控制.lnk"))
            {
                File.Delete(folderPath + @"\SBW服务控制.lnk");
            }
            LnkUtility.CreateShortcutLnk(folderPath, pathLink, LnkName, "", pathLink);
        }

        /// <summary>
        /// Creates the program-menu folder if it is missing. It then writes a .url shortcut whose
        /// URL is the local ServiceControl.exe path, replacing any earlier file of that name.
        /// </summary>
        private static void CreateInstallMenuShortCut(string pathLink, string iconPath)
        {
            string folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Programs);

            folderPath = folderPath + @"\ZDSoft网站生成系统";
            String shortCutName = "SBW服务控制";

            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            if (File.Exists(folderPath + @"\SBW服务控制.url"))
            {
                File.Delete(folderPath + @"\SBW服务控制.url");
            }
            LnkUtility.CreateUrlShortcut(folderPath, shortCutName, "", pathLink, iconPath, 0);
        }
        /// <summary>
        /// Stops the console program and removes its Startup shortcut so it no longer launches at
        /// logon.
        /// </summary>
        private static void DeleteCalderoConsole()
        {
            KillProcess("calderoConsole");
            string folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Startup);
            if (File.Exists(folderPath + @"\SBWASP控制台.lnk"))
            {
                File.Delete(folderPath + @"\SBWASP控制台.lnk");
            }
        }

        #endregion
    }
}
