/*
 * Provides static helpers for the node service that share no state: reading and writing INI-style
 * values through the kernel32 profile functions, showing modal message boxes, reading registry
 * values, and building a usable SQL Server connection string from a web.config. GetConnInfo is the
 * involved path: it finds the connectionString entry, decrypts its uid and pwd parts with des, and
 * opens a test connection to choose which form of the credentials to return. Both registry readers
 * turn a missing key or value into an empty string, with GetServiceKey first trying an app
 * setting.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Xml;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using SystemFramework;

namespace calderoDistributed
{
	/// <summary>
	/// 节点服务的基类，如读写配置，弹出提示，读取本系统存放在注册表中的键值等
	/// </summary>
	public class ServerBase
	{
        #region win api

		[DllImport("kernel32",EntryPoint="WritePrivateProfileString")]
		static extern long WritePrivateProfileString(string section,string key,string val,string filePath);
		[DllImport("kernel32",EntryPoint="GetPrivateProfileString")]
		static extern int GetPrivateProfileString(string section,string key,string def, System.Text.StringBuilder retVal,int size , string filePath); 
		public ServerBase()
		{
		}
        #endregion
        #region 写入、读取配置值

		public static void WriteInfo(string section,string key,string val,string filePath)
		{ 
			try
			{
				// Writes val under key in [section] of the INI file at filePath; the value the API
				// returns is discarded.
				WritePrivateProfileString(section,key,val ,filePath);
			}
			catch
			{
				throw;
			}
        }

        public static void ReadInfo(string section, string key, string def, StringBuilder retVal, int size, string filePath)
        { 
            try
			{
				// The value, or def when the section or key is absent, is copied into retVal and
				// cut to fit size characters; the count the API returns is discarded, so callers
				// read the result only from retVal.
				GetPrivateProfileString(section,key,def, retVal, size,filePath); 
			}
			catch
			{
				throw;
			}
		}

        #endregion
        #region 一个弹出各类提示框的方法
        /// <summary>
		/// 消息框类型
		/// </summary>
		public static void Information(string msg)
		{
            // MessageBox.Show is modal, so each of these helpers blocks the calling thread until
            // the box is dismissed; they differ only in caption and icon.
            MessageBox.Show(msg, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
		/// <summary>
		/// 警告类型
		/// </summary>
		public static void Warning(string msg)
		{
            MessageBox.Show(msg, "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
		/// <summary>
		/// 错误类型
		/// </summary>
		public static void Error(string msg)
		{
            MessageBox.Show(msg, "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}

        #endregion
        #region 获得在注册表中存储的键值

        /// <summary>
        /// 获取网站生成系统注册表指定键的信息 如安装路径
        /// </summary>
        /// <param name="keyName"></param>
        /// <returns></returns>
        public static string GetCalderoKey(string keyName)
        {
            string retVal = string.Empty;

            // OpenSubKey returns null for a missing key and GetValue returns null for a missing
            // value, so any missing step along the path under HKEY_LOCAL_MACHINE throws, and the
            // catch turns that into an empty string.
            try
            {	//需要写入注册表键的地方  
                /*目前写入以下四项
                 * Iis_Server 或 IisExpress_Server;  IIS版本类型
                 * InstallPath 安装路径
                 * MemcachedServers memcached服务声明
                 * memcached_port memcached端口
                 * */
                retVal = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SoftWare").OpenSubKey("GalvaDor").OpenSubKey("ZDSoft网站生成系统").GetValue(keyName).ToString();

            }
            catch
            { 
                retVal = string.Empty;

            }

            // A trailing backslash is trimmed so callers can append one themselves, e.g. "C:\caldero\"
            // becomes "C:\caldero".
            if (retVal.EndsWith("\\"))
            {
                retVal = retVal.Remove(retVal.Length - 1, 1);

            }

            return retVal;
            
        }

        /// <summary>
        /// 获取服务注册键的信息 如 TcpPort
        /// </summary>
        /// <param name="keyName"></param>
        /// <returns></returns>
        public static string GetServiceKey(string serviceName, string keyName)
        {
            string retVal = string.Empty;

            try
            {
                // Any missing key along Services\serviceName, or a missing value, throws and leads
                // to the configuration fallback in the catch.
                retVal = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("System")
                                                             .OpenSubKey("CurrentControlSet")
                                                             .OpenSubKey("Services")
                                                             .OpenSubKey(serviceName).GetValue(keyName).ToString();

            }
            catch
            {
                // No service registry (Mono): the value is a setting of the program's .config.
                retVal = System.Configuration.ConfigurationManager.AppSettings[keyName] ?? string.Empty;
            }

            // An empty string is returned when neither the registry nor the setting has the value.
            // Unlike GetCalderoKey, no trailing backslash is trimmed.
            return retVal;
        }
        #endregion

        /// <summary>
        /// 读取webconfig中的数据库连接串
        /// </summary>
        /// <param name="filePath"></param>
        public static string GetConnInfo(string filePath)
        {
            string mark = "connectionString";
            string strConn = "";
            //注意：这里获取的web.config 的路径
            FileInfo fileWebConfig = new FileInfo(filePath);
            // A missing file yields an empty string, as does a file with no add element whose key
            // is connectionString.
            if (!fileWebConfig.Exists)
            {
                return strConn;
            }

            XmlDocument doc = new XmlDocument();
            // Load throws on malformed XML, and that exception is not caught here.
            doc.Load(fileWebConfig.FullName);

            //兼容数据库密码架构变化：账户密码可能是加密的，也可能是未加密的
            //先用解密后的账户密码创建SqlConnection，如果成功打开，证明账户密码是加密的，
            //反之，则是未加密，使用加密后的账户密码串
            XmlNodeList elemList = doc.GetElementsByTagName("add");
            // Every add element in the document is scanned at any depth, but the break statements
            // below stop at the first one whose key is connectionString.
            foreach (XmlNode xnode in elemList)
            {
                // Add elements without a key attribute are skipped.
                if (xnode.Name == "add" &&
                    xnode.Attributes.GetNamedItem("key") != null &&
                    xnode.Attributes.GetNamedItem("key").Value == mark)
                {
                    strConn = xnode.Attributes.GetNamedItem("value").Value;

                    string uid_verifyPass = string.Empty;
                    string uid_unpass = string.Empty;
                    string pwd_verifyPass = string.Empty;
                    string pwd_unpass = string.Empty;

                    string retVal = strConn;
                    string[] strConns = strConn.Split(';');
                    // Both indexes stay 0, and the matching value stays empty, when no segment
                    // starts with uid= or pwd=.
                    int keyId_uid = 0;
                    int keyId_pwd = 0;

                    try
                    {
                        des desCrypto = new des();


                        // Segments match after trimming, so " pwd=x" counts; the value is
                        // everything after the first '=', e.g. "pwd=a=b" gives "a=b". A later
                        // matching segment overwrites an earlier one.
                        for (int i = 0; i < strConns.Length; i++)
                        {  
                            if(strConns[i].Trim().IndexOf("uid=")==0)
                            {
                                keyId_uid = i;
                                uid_unpass = strConns[i].Substring(strConns[i].IndexOf('=')+1);
                            }
                            if(strConns[i].Trim().IndexOf("pwd=")==0)
                            {
                                keyId_pwd = i;
                                pwd_unpass = strConns[i].Substring(strConns[i].IndexOf('=')+1);
                            }

                        }

                        // Both forms are kept: the re-encrypted values feed the fallback below,
                        // and the decrypted ones build the candidate string. If des throws here,
                        // control goes to the outer catch.
                        uid_verifyPass = desCrypto.Encrypto(uid_unpass);
                        pwd_verifyPass = desCrypto.Encrypto(pwd_unpass);


                        uid_unpass = desCrypto.Decrypto(uid_unpass);
                        pwd_unpass = desCrypto.Decrypto(pwd_unpass);

                        // Each original segment, e.g. "uid=abc", is replaced by "uid=" plus its
                        // decrypted value; Replace acts on every occurrence in the string.
                        retVal =retVal.Replace(strConns[keyId_uid],"uid="+uid_unpass);
                        retVal =retVal.Replace(strConns[keyId_pwd],"pwd="+pwd_unpass);

                        #region 兼容操作

                       
                        try 
                        {
                            // Opening a connection decides which form is right: if the decrypted
                            // credentials log in, retVal keeps them. The using block closes the
                            // connection at once.
                            using (System.Data.SqlClient.SqlConnection connz = new System.Data.SqlClient.SqlConnection(retVal))
                            {
                                connz.Open();
                            }
                            
                        }
                        catch
                        {

                            // Any failure to open, including a network or server error, falls back
                            // to the string as read from the file.
                            retVal = strConn;
                           
                            //替换账户为加密账户，密码，用客户执行重传密码串方式替换解密密码串
                            retVal = retVal
                                    .Replace("uid=" + uid_unpass,"uid=" + uid_verifyPass)
                                    .Replace("pwd=" + pwd_unpass, "pwd=" + pwd_verifyPass);


                        }
                        #endregion

                        // The chosen string becomes the result, and break ends the scan after this
                        // first connectionString entry.
                        strConn = retVal;
                        break;
                        
                    }
                    catch 
                    {
                        // Reached when creating des, encrypting or decrypting throws. strConn
                        // still holds the value read from the file, and that is what the method
                        // returns after the break.
                        string retStr = strConn;
                        if (uid_verifyPass != "" && uid_unpass == "")
                        {
                            retStr = retStr.Replace(strConns[keyId_uid], "uid=" + uid_verifyPass);
                        }

                        if (pwd_verifyPass != "" && pwd_unpass == "")
                        {
                            retStr = retStr.Replace(strConns[keyId_pwd], "pwd=" + pwd_verifyPass);
                        }

                        break;

                    }
                    
                }

            }
            return strConn;


        }
	}
}
