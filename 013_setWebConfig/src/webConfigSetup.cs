/*
 * A console tool that edits an ASP.NET web.config in place. Main picks a branch by argument count.
 * With two user arguments it writes the IIS site root path into an appSettings entry, and with
 * three it sets an appSettings value. With four it rewrites the sessionState mode and timeout.
 * setRegInfo and setSessionState share return codes (1 saved, -1 file missing, -2 no matching
 * element, -3 save failed), and Main adds -4 for bad arguments; HostName, UserName and Password
 * feed GetDirectoryEntry.
 */
using System;
using System.IO;
using System.Xml;
using System.DirectoryServices;

namespace setWebConfig {
	internal class webConfigSetup		{
		private static string hostName="localhost";
		private static string userName;
		private static string password;

		[STAThread]//单线程
		static int Main(string[] args) {
			int i=0;			
			// GetCommandLineArgs puts the program path at element 0, so iCount is one more than
			// the number of user arguments and 1 means none were given.
			string[] slParam=Environment.GetCommandLineArgs() ;			
			int iCount=slParam.Length;
			switch(iCount){
				// With no arguments the usage examples are printed and the program waits for Enter
				// before returning -4.
				case 1:
					Console.WriteLine("webConfigSetup path connectionString 数据库连接字符串");
					Console.WriteLine("例:webConfigSetup G:\\web\\web.config connectionString server=dbhost.example;uid=sa;pwd=test;database=caldero4");
					Console.WriteLine("webConfigSetup path zdsoftsbw 注册信息");
					Console.WriteLine("例:webConfigSetup G:\\web\\web.config zdsoftsbw companyname=演示学校;serialno=XXXXX-XXXXX-XXXXX-XXXXX-XXXXX-XXXXX-XXXXX;username=演示学校");
					Console.WriteLine("webConfigSetup path galvadorWebPath ");
					Console.WriteLine("例:webConfigSetup G:\\web\\web.config galvadorWebPath ");
					Console.WriteLine("webConfigSetup path sessionState sessionMode timeOut ");
					Console.WriteLine("例:webConfigSetup G:\\web\\web.config sessionState StateServer 20");
					Console.ReadLine();
					return -4;
				case 3:					
						string Path=slParam[1];
						string Param=slParam[2];
					// Only galvadorWebPath is accepted with two arguments; any other key is echoed
					// back and rejected.
					if(Param!="galvadorWebPath"){
						Console.WriteLine(Param);
						return -4;
					}
						string tempPath="";
						try{
						// If the IIS lookup throws, an empty string is written instead, so the
						// appSettings key is still updated.
						tempPath=getSitePath();
						}catch{
							tempPath="";
						}
						
						i=setRegInfo(Path, Param, tempPath);
						// Environment.Exit ends the process here, handing i to the caller as the
						// exit code.
						Environment.Exit(i);   
						Console.WriteLine(i);	
						return i;
				case 4://设置连接字符串
					string sPath=slParam[1];
					string sParam=slParam[2];
					string strValue=slParam[3];
						// sParam names the appSettings key, such as connectionString, and strValue
						// becomes its whole new value.
						i=setRegInfo(sPath, sParam, strValue);
						Environment.Exit(i);   
						Console.WriteLine(i);	
					return i;
				case 5:					
						string Path1=slParam[1];
						string Param1=slParam[2];
						string sessionMode=slParam[3];
						string timeOut=slParam[4];
					if(Param1!="sessionState"){
						Console.WriteLine(Param1);
						return -4;
					}					
						i=setSessionState(Path1, sessionMode, timeOut);
						Environment.Exit(i);   
						Console.WriteLine(i);	
						return i;
				default:
					Console.WriteLine("参数数量不对！");
				return -4;
			}//end switch
		}//end Main

		public static int setSessionState(string path, string sessionMode, string timeOut) {
			// Any sessionMode other than StateServer or SQLServer falls back to InProc with the
			// plain timeout attribute; for example StateServer 20 gives mode="StateServer"
			// stateNetworkTimeout="20".
			string mode="InProc";
			string valueName="timeout";
			switch (sessionMode) {
				case "StateServer":
					mode="StateServer";
					valueName="stateNetworkTimeout";
					break;
				case "SQLServer":
					mode="SQLServer";
					valueName="sqlCommandTimeout";
					break;
				default:
					break;
			}//end switch

			FileInfo fi = new FileInfo(path);
			if (fi.Exists == false) {
				return -1;                      //path错误或web.config不存在
			}
			XmlDocument doc = new XmlDocument();
			doc.Load(fi.FullName);
			bool isChange = false;
			// The search covers the whole document, and the loop stops after the first
			// sessionState element it changes.
			XmlNodeList lstAttrs = doc.GetElementsByTagName("sessionState");
			foreach (XmlNode nd in lstAttrs) {
				if (nd.Name == "sessionState") {
					XmlAttribute newTimeOut=doc.CreateAttribute(valueName);
					newTimeOut.Value=timeOut;
					// The element must already carry a mode attribute, whose value is overwritten.
					nd.Attributes.GetNamedItem("mode").Value=mode;
					// All three timeout attributes are removed before the one matching the mode is
					// appended, so exactly one remains.
					if (nd.Attributes.GetNamedItem("sqlCommandTimeout")!=null)
					{
						nd.Attributes.RemoveNamedItem("sqlCommandTimeout");
					}
					if (nd.Attributes.GetNamedItem("timeout")!=null)
					{
						nd.Attributes.RemoveNamedItem("timeout");
					}
					if (nd.Attributes.GetNamedItem("stateNetworkTimeout")!=null)
					{
						nd.Attributes.RemoveNamedItem("stateNetworkTimeout");
					}
					nd.Attributes.Append(newTimeOut);
						isChange = true;
						break;
				}
				
			}
			if (isChange == false) {
				return -2;   //没有符合要求的配置节
			}
			try {
				doc.Save(fi.FullName);
			} catch {
				return -3;					//没有写权限
			}
			//创建返回值
			return 1;
		}


		public static int setRegInfo(string path,string param,string key) {
			string strNewValue=key;
			FileInfo fi = new FileInfo(path);
			if (fi.Exists == false) {
				return -1;                      //path错误或web.config不存在
			}
			XmlDocument doc = new XmlDocument();
			doc.Load(fi.FullName);
			bool isChange = false;
			XmlNodeList lstAttrs = doc.GetElementsByTagName("add");
			foreach (XmlNode nd in lstAttrs)
			{
				// Only add elements under appSettings count, with the parent name compared in any
				// case, and the first whose key equals param exactly gets the new value.
				if (nd.Name == "add" && nd.ParentNode.Name.ToLower() == "appsettings")
				{
					string strNodeValue = nd.Attributes.GetNamedItem("key").Value;
					string oldValue=nd.Attributes.GetNamedItem("value").Value;
					if (nd.Attributes.GetNamedItem("key").Value == param)
					{
						nd.Attributes.GetNamedItem("value").Value = strNewValue;						
						isChange = true;
						break;
					}
				}
			}
			if (isChange == false) {
				return -2;   //没有符合要求的配置节
			}
			try {
				doc.Save(fi.FullName);
			} catch {
				return -3;					//没有写权限
			}
			//创建返回值
			return 1;
		}

		/// <summary>
		/// 获取Web的物理路径
		/// </summary>
		/// <returns></returns>
		public static string getSitePath() {
			string hostentEntry = String.Format("IIS://{0}/w3svc/{1}", HostName, 1);
			DirectoryEntry entry = GetDirectoryEntry(hostentEntry);
			DirectoryEntry vDir = entry.Children.Find("root","IIsWebVirtualDir");
			string path=vDir.Properties["Path"].Value.ToString();
			return path;
		}
		public static string HostName {
			set {
				hostName = value;
			}
			get {
				return hostName;
			}
		}

		public static string UserName {
			set {
				userName = value;
			}
			get {
				return userName;
			}
		}
		public static string Password {
			set {
				// Password can be set only once UserName holds more than one character, which is
				// why RemoteConfig assigns UserName first.
				if (UserName.Length<=1)
				{
					throw new ArgumentException("还没有指定好用户名。请先指定用户名");
				}
				password = value;
			}
			get {
				return password;
			}
		}
		public static void RemoteConfig(string hostName,string userName,string password)
		{
			HostName=hostName;
			UserName = userName;
			Password = password;		
		}
		public static DirectoryEntry GetDirectoryEntry(string entPath) 
		{
			// If we specified a username, we must also specify a password 
			DirectoryEntry vDir;
			// With a user name set, the entry binds with these credentials and Secure
			// authentication; otherwise it uses the current security context.
			if (UserName != null) 
			{
				vDir = new DirectoryEntry(entPath, UserName, Password,
					AuthenticationTypes.Secure);
			} 
			else 
			{
				vDir = new DirectoryEntry(entPath);
			}
			return vDir;
		}
	}
}
