/*
 * Reads connection strings and registration values from appSettings on every property access, with
 * nothing cached. Dsn and DsnASP pass through GetConnInfo, which decrypts uid and pwd parts with
 * des. The three registration properties pick named parts out of the single zdsoftsbw setting
 * through GetRegInfo.
 */
using System;
using System.Configuration;

namespace SystemFramework
{
	/// <summary>
	/// 程序配置：读取运行程序配置文件（网站为 Web.config）的 appSettings。
	/// connectionString：站点数据库，uid/pwd 可为 des 加密；connectionStringASP：ASP 应用数据库；
	/// zdsoftsbw：companyname=...;serialno=...;username=...
	/// </summary>
	public class ApplicationConfiguration
	{
		public static string Dsn
		{
			get { return GetConnInfo("connectionString"); }
		}

		public static string DsnASP
		{
			get { return GetConnInfo("connectionStringASP"); }
		}

		public static string CompanyName
		{
			get { return GetRegInfo("companyname"); }
		}

		public static string SerialNo
		{
			get { return GetRegInfo("serialno"); }
		}

		public static string UserName
		{
			get { return GetRegInfo("username"); }
		}

		/// <summary>
		/// 连接串中 uid/pwd 能解密的换成明文，不能解密的视为明文原样保留。
		/// </summary>
		private static string GetConnInfo(string key)
		{
			string strConn = ConfigurationManager.AppSettings[key];
			if (strConn == null)
			{
				return string.Empty;
			}
			string[] strConns = strConn.Split(';');
			des desCrypto = new des();
			for (int i = 0; i < strConns.Length; i++)
			{
				string part = strConns[i].Trim();
				// Only parts starting exactly with lower-case "uid=" or "pwd=" are decrypted, so
				// "UID=" or "User ID=" stay as written. When decryption fails, the trimmed text is
				// not written back and the original part keeps its spacing.
				if (part.IndexOf("uid=") == 0 || part.IndexOf("pwd=") == 0)
				{
					try
					{
						strConns[i] = part.Substring(0, 4) + desCrypto.Decrypto(part.Substring(4));
					}
					catch
					{
					}
				}
			}
			return string.Join(";", strConns);
		}

		private static string GetRegInfo(string name)
		{
			string regInfo = ConfigurationManager.AppSettings["zdsoftsbw"];
			if (regInfo == null)
			{
				return string.Empty;
			}
			foreach (string part in regInfo.Split(';'))
			{
				int i = part.IndexOf('=');
				// Names match case-insensitively because callers pass them in lower case, and the
				// value keeps its spaces; "SerialNo = 1" matches serialno and yields " 1".
				if (i > 0 && part.Substring(0, i).Trim().ToLower() == name)
				{
					return part.Substring(i + 1);
				}
			}
			return string.Empty;
		}
	}
}
