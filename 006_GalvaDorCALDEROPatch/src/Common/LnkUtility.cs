/*
 * Writes Windows shortcut files: a .lnk through the Windows Script Host COM object, or an
 * INI-style .url Internet shortcut through UpgradeTool.WriteInfo. Both methods swallow every
 * failure, so a shortcut that was not written leaves no trace.
 */
using System;

namespace GalvaDor.CALDERO.Patch.Common
{
    public class LnkUtility
    {
        //创建.lnk文件
        public static void CreateShortcutLnk(String FolderPath, String PathLink, String LnkName, string LnkNote, string IconLocationPath)
        {
            try
            {
                IWshRuntimeLibrary.WshShell wshShell = new IWshRuntimeLibrary.WshShellClass();
                // CreateShortcut only prepares the object; nothing reaches the disk until Save.
                IWshRuntimeLibrary.IWshShortcut shortCutObject = (IWshRuntimeLibrary.IWshShortcut)wshShell.CreateShortcut(FolderPath + "\\" + LnkName + ".lnk");
                shortCutObject.TargetPath = PathLink;
                // 1 is the normal, activated window style.
                shortCutObject.WindowStyle = 1;
                shortCutObject.Description = LnkNote;
                shortCutObject.IconLocation = IconLocationPath;
                shortCutObject.Save();
            }
            catch
            {
            }
        }
        public static void CreateUrlShortcut(String FolderPath, String shortCutName,string  baseUrl,string url,string iconPath,int iconIndex)
        {
            try
            {
                // The sections and keys follow the Internet shortcut format: URL is the target,
                // and IconFile and IconIndex choose the icon.
                string fullPath = FolderPath + "\\" + shortCutName + ".url";

                UpgradeTool.WriteInfo("DEFAULT", "BASEURL", baseUrl, fullPath);
                UpgradeTool.WriteInfo("InternetShortcut", "URL", url, fullPath);
                UpgradeTool.WriteInfo("InternetShortcut", "IconFile", iconPath, fullPath);
                UpgradeTool.WriteInfo("InternetShortcut", "IconIndex", iconIndex.ToString(), fullPath);

            }
            catch
            { 
            }
        }
    }
}
