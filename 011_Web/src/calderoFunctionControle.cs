/*
 * Reads a license serial through the native jserial3.dll and turns the result into feature
 * switches for the web site. Most checks call funControlCode, which fetches a character code for
 * the serial, and then test single positions of that code; a '0' turns a feature off, and
 * itemControle removes the matching module rows from a DataView by their code column.
 * authorizationSN ties the pieces together: CheckStandAlone first compares the stored site setting
 * against the serial, then validateCopyright and GetSerialVersion check the serial itself, and the
 * result comes back as a short status string. Several methods also write shared fields of
 * Common.Config as a side effect.
 */
using System;
using System.Web;
using System.Data;
using System.Configuration;
using System.Text;
using System.Xml;
using System.Runtime.InteropServices;
using System.IO;
using SystemFramework;

namespace Web
{
	/// <summary>
	///时代部落功能控制工具类
	///System Html Build Web Functin Controle
	/// </summary>
	public class calderoFunctionControle
	{
		[DllImport("Kernel32", EntryPoint="GetProcAddress")]     
			public static extern int GetProcAddress(int handle,string funcname);   
		[DllImport("Kernel32", EntryPoint="LoadLibrary")]     
			public static extern int LoadLibrary(string funcname);     
		[DllImport("Kernel32", EntryPoint="FreeLibrary")]     
			public static extern int FreeLibrary(int handle);     

		/// <summary>
		/// The jserial3.dll entry points take the serial as a string and report through an int
		/// return code; GetFunction1 and GetTime1 also write text into the byte buffer the caller
		/// supplies.
		/// </summary>
		[DllImport("jserial3.dll", EntryPoint="GetFunction1")] 
			public static extern int GetFunction1(string sSerial,byte[] sFunction);

		[DllImport("jserial3.dll", EntryPoint="GetTime1")] 
			public static extern int GetTime1(string sSerial,byte[] sDate);

		[DllImport("jserial3.dll", EntryPoint="VerifySerial1")] 
			public static extern int VerifySerial1(string sSerial,string sProdID,string sName,string sUserID);
		[DllImport("jserial3.dll", EntryPoint="GetVersion1")] 
			public static extern int GetVersion1(string sSerial);

		public calderoFunctionControle()
		{
		}


		/// <summary>
		/// 获取精华设备到期时间
		/// </summary>
		/// <returns></returns>
		public static DateTime GetSerialTime()
		{
			// 1024-byte buffer that GetTime1 fills with the expiry date as text.
			byte[] b = new byte[1024];
			int iRet = GetTime1(ApplicationConfiguration.SerialNo, b);
			string ret = "";
			// Only a return of 1 fills ret, so the date text comes solely from a successful call.
			if(iRet == 1)
			{
				// Null characters left in the unused part of the buffer are removed before
				// parsing, with trims on both sides.
				ret = new string (System.Text.Encoding.UTF8.GetChars(b)).Trim().Replace("\0","").Trim();
			}
			return System.Convert.ToDateTime(ret);
		}

		/// <summary>
		/// Passes the version number from the native library straight through; authorizationSN
		/// accepts only 60.
		/// </summary>
		public static int GetSerialVersion(string SN)
		{
			int iRet = 0;
			iRet = GetVersion1(SN);
			return iRet;
		}
		/// <summary>
		/// Same as the parameterless overload, but for a serial given by the caller; IsStandAlone
		/// and SupportASP use it to read codes of serials other than the configured one.
		/// </summary>
		public static string funControlCode(string serialNo)
		{
			string funCode="";
			byte[] b = new byte[1024];
			int iRet = GetFunction1(serialNo, b);
			//ret ==-5，超出作用期限，功能编码照样可取出
			if(iRet==-5 || iRet == 1)
			{
				// A return of 1 or -5 yields the code; any other return leaves funCode empty, so
				// callers that take Substring of it throw ArgumentOutOfRangeException.
				funCode = new string (System.Text.Encoding.UTF8.GetChars(b)).Trim();				
			}
			return funCode;
		}


		/// <summary>
		/// Reads the function code of the configured serial; every feature check in this class
		/// indexes single characters of this string, at positions up to 39.
		/// </summary>
		public static string funControlCode()
		{
			string funCode="";
			byte[] b = new byte[1024];
			int iRet = GetFunction1(ApplicationConfiguration.SerialNo, b);
			//ret ==-5，超出作用期限，功能编码照样可取出
			if(iRet==-5 || iRet == 1)
			{
				funCode = new string (System.Text.Encoding.UTF8.GetChars(b)).Trim();				
			}
			return funCode;
		}

		/// <summary>
		///验证版权
		/// </summary>
		public static int validateCopyright()
		{
			int retn=0;

			// The product id is fixed to "CALDERO". The return code is passed through; authorizationSN
			// treats 1 and -5 as valid and -2 as expired.
			retn = VerifySerial1(ApplicationConfiguration.SerialNo,"CALDERO",ApplicationConfiguration.CompanyName,ApplicationConfiguration.UserName);
			return retn;

		}

		/// <summary>
		/// Checks a serial, company and user given by the caller instead of the configured values;
		/// the return code is passed through unchanged.
		/// </summary>
		public static int validateCopyright(string serial, string companyName, string userName)
		{
			int retn=0;

			retn = VerifySerial1(serial,"CALDERO",companyName,userName);
			return retn;

		}



		/// <summary>
		/// 控制DataView
		/// </summary>
		public static DataView itemControle(DataView dv)
		{
			// Each position checked below holds one switch; '0' removes the listed module codes
			// from dv, any other character keeps them. For example, a '0' at position 3 deletes
			// the row whose code is "ad". The code is fetched once per call, so every position is
			// read from the same serial.
			string funCode = funControlCode();			

			//信息
			string group  = funCode.Substring(0,1);
			// Position 0 gates two lists of module codes.
			if (group == "0")
			{
				validateDataView(dv,"news,picLink,letterLink,board,shareNews,download,newsSummary");
				validateDataView(dv,"LatestNews,AdminLogin");
			} 

			group  = funCode.Substring(1,1);
			if (group  == "0")//allow '1' only 
			{
				validateDataView(dv,"people,newsTop,search,special");
			}
			group  = funCode.Substring(2,1);
			if (group == "0")//allow '1' only 
			{
				validateDataView(dv,"login,picNews,nav,resear,SearchHorizontal,LoginHorizontal");
			}
			group  = funCode.Substring(3,1);
			if (group == "0")//allow '1' only 
			{
				validateDataView(dv,"ad");
			}

			group  = funCode.Substring(4,1);
			if (group == "0")//allow '1' only 
			{
				validateDataView(dv,"IncludePage");
			}
			//百度连接
			group  = funCode.Substring(5,1);
			if (group == "0")//allow '1' only 
			{
				validateDataView(dv,"baidu");
			}
			//向上滚动
			group  = funCode.Substring(6,1);
			if (group == "0")//allow '1' only 
			{
				validateDataView(dv,"scrollUpNews");
			}
			//图片滚动
			group  = funCode.Substring(7,1);
			if (group == "0")//allow '1' only 
			{
				validateDataView(dv,"scrollPicNews");
			}
			//Flash滚动
			group  = funCode.Substring(8,1);
			if (group == "0")//allow '1' only 
			{
				validateDataView(dv,"scrollFlashNews");
			}

			group  = funCode.Substring(9,1);
			if (group == "0")//allow '1' only 
			{
				validateDataView(dv,"askAnswer,messageBoard,latestMessage,linkGroup,bigNews,mediaNews");
			}
			group  = funCode.Substring(10,1);
			if (group == "0")//allow '1' only 
			{
				validateDataView(dv,"PicNews1,PicNews2,signUp");
			}
			group  = funCode.Substring(11,1);
			if (group == "0")//allow '1' only 
			{
				validateDataView(dv,"listLink,scrollPicLink,Contribute,contributeStat,contributeTop,latestContribute");
			}
			group  = funCode.Substring(12,1);
			if (group == "0")//allow '1' only 
			{
				validateDataView(dv,"infoSearch");
			}
			group  = funCode.Substring(13,1);
			if (group == "0")//allow '1' only 
			{
				validateDataView(dv,"discuss,WebResear,ColumnList,newsCalendar");
			}
			//任务调查范本，默认项
			group  = funCode.Substring(27,1);
			// Positions 27 and 29 are the same ones IsSupportTasks and IsSupportShuZiXiaoYuan
			// test, so those methods and this filter agree.
			if (group == "0")//allow '1' only 
			{
				validateDataView(dv,"Tasks");
			}
			//数字校园
			group  = funCode.Substring(29,1);
			if (group == "0")//allow '1' only 
			{
				validateDataView(dv,"gameTitleList,gamePicList,latestGame,gameTop,gameList,todayInHistory,searchTodayInHistory,todayInHistoryShort,todayInHistoryPic,userApply");
			}
 
			// The same DataView object is returned after its rows are deleted in place.
			return dv;

		}
		/// <summary>
		/// 是否是用的通行证用户
		/// </summary>
		public static bool IsControlByPassport()
		{
			// Position 30 of the function code; any character other than '0' counts as support.
			string funCode = funControlCode();			
 
			string group  = funCode.Substring(30,1);
			if (group == "0")//不是支持通行证用户
			{
				return false;				
			} 
			return true;			
		}
		/// <summary>
		/// 是否是支持傻瓜化的界面
		/// </summary>
		public static bool IsSupportSimpleMode()
		{
			// Reads the IsForQD app setting; only the exact string "1" gives true, so a missing
			// key yields false.
			string useFool = ConfigurationSettings.AppSettings["IsForQD"];
			if(useFool == "1")
				return true;
			else
				return false;
		}
		/// <summary>
		/// 是否支持数字校园
		/// </summary>
		public static bool IsSupportShuZiXiaoYuan()
		{
			// Position 29, the same one itemControle uses to hide the matching module rows.
			string funCode = funControlCode();			

			string group  = funCode.Substring(29,1);
			if (group == "0")
			{
				return false;				
			} 
			return true;			
		}
		public static bool IsSupportTasks()
		{
			// Position 27, also used by itemControle for the "Tasks" row.
			string funCode = funControlCode();			

			string group  = funCode.Substring(27,1);
			if (group == "0")
			{
				return false;				
			} 
			return true;			
		}
		public static bool IsEditUser()
		{
			bool isEUser = false;
			// Passport control wins: user editing is allowed only when the serial does not enable
			// passport mode and Common.Config.SSOControl is false.
			if(IsControlByPassport())
			{
				isEUser = false;
			}
			else
			{
				isEUser = !Common.Config.SSOControl;
			}
			return isEUser;
		
		}

		///
		///验证数据表里的数据，并删除不符合的纪录，以字段名为参数，多个字段名用“,”号分隔		
		///
		private static DataView validateDataView(DataView dv, string param)
		{
			// Split on commas without trimming, so a space inside the list becomes part of the
			// code and matches nothing.
			string[] items = param.Split(new char[]{','});
			foreach(string item in items)
			{
				// Each code is removed in turn; codes not present in the view leave it unchanged.
				dv = deleteRowInDataView(dv, item);
			}
	
			return dv;

		}


		///
		///删除DataView中的一行
		private static DataView deleteRowInDataView(DataView dv, string item)
		{
			int i = 0;
			bool deleted = false;
			
			// Scans for the first row whose code column equals item, counting its view index in i.
			foreach(DataRowView drv in dv)
			{
				if(item==drv["code"].ToString())
				{
					deleted = true;
					// Stopping at the first match keeps i on that row; only that one row is
					// deleted even if more rows share the code.
					break;
				}
				i++;
			}
			if(deleted)
			{
				// Deletes the row at view index i, the position counted in the loop, after the
				// enumeration has ended.
				dv.Delete(i);
			}
			return dv;
		}

		/// <summary>
		/// 授权的栏目数
		/// </summary>
		public static int itemNum()
		{
			string funCode = funControlCode();

			// Positions 32 to 36 hold four digits of column count followed by one edition digit.
			// For example, "00121" gives 12 columns, and calderoVersion reads its last digit 1 as the
			// edition.
			string GroupItemNum  = funCode.Substring(32,5);
		
			// Convert.ToInt32 throws if those four characters are not digits or the code is too
			// short; this method has no catch.
			int num = System.Convert.ToInt32(GroupItemNum.Substring(0,4));

			return num;
		}

		/// <summary>
		/// 是否支持ASP
		/// </summary>
		/// <returns></returns>
		public static int SupportASP()
		{
			// Position 31 as a number, the same character calderoVersion tests for the ASP label;
			// the catch turns an empty or non-numeric code into 0.
			string funCode = funControlCode();
			try
			{
				string group  = funCode.Substring(31,1);
				int num = System.Convert.ToInt32(group);
				return num;
			}
			catch 
			{
				return 0;
			}
		}

		/// <summary>
		/// 是否支持ASP
		/// </summary>
		/// <returns></returns>
		public static int SupportASP(string serialNo)
		{
			// Unlike the overload above, there is no catch: a short or non-numeric code throws to
			// the caller.
			string funCode = funControlCode(serialNo);
			string group  = funCode.Substring(31,1);
			int num = System.Convert.ToInt32(group);
			return num;
		}


		/// <summary>
		/// 是否是独立部份子站，不能复制
		/// </summary>
		/// <returns></returns>
		public static int IsStandAlone(string serialNo)
		{
			// Position 39 as a number; CheckStandAlone compares it with 1 and IsStandAlone() turns
			// it into canChangeSN.
			string funCode = funControlCode(serialNo);
			string group  = funCode.Substring(39,1);
			int num = System.Convert.ToInt32(group);
			return num;
		}
		/// <summary>
		/// 是否是独立部份子站，不能复制
		/// </summary>
		/// <returns></returns>
		public static int IsStandAlone()
		{
			// Reads the stored buildByAsp value from the first row of the first table returned by
			// GetAspProperty; an empty result throws here.
			DataAccess.GetData gd = new DataAccess.GetData();

			DataSet ds = gd.GetAspProperty();

			DataRow dr = ds.Tables[0].Rows[0];
			
			string buildByAsp = dr["buildByAsp"].ToString().Trim();

			// A plain "0" or "1" is returned as is, without touching canChangeSN.
			if(buildByAsp == "0" || buildByAsp == "1")
			{
				return System.Convert.ToInt32(buildByAsp);
			}
			else
			{
				SystemFramework .des DesClass;
				
				// Any other value is treated as encrypted text; if decryption fails, the raw text
				// continues to the split below.
				try
				{
					DesClass = new SystemFramework.des();
					buildByAsp = DesClass.Decrypto(buildByAsp);
				}
				catch
				{

				}

				string[] cmps = new string[5];
				
				// The decrypted value has the form flag|company|serial, the same layout
				// CheckStandAlone encrypts; for example "1|name|serial" gives 1 and the serial to
				// test.
				cmps = buildByAsp.Split('|');

				// Any other number of parts gives 0.
				if(cmps.Length != 3)
				{
					return 0;
				}
				
				try
				{
					string SerialNo=cmps[2].ToString();

					// Side effect: canChangeSN becomes false when position 39 of that serial's
					// code is nonzero, and true when it is 0.
					Common.Config.canChangeSN=!System.Convert.ToBoolean(IsStandAlone(SerialNo));
					return System.Convert.ToInt32(cmps[0].ToString());
				}
				catch
				{
					// A bad serial code or a non-numeric flag also gives 0.
					return 0;
				}
			}
			
		}
		/// <summary>
		/// 是否是独立部份子站，不能复制
		/// </summary>
		/// <returns></returns>
		public static string IsStandAlone2(string serialNo)
		{
			// Returns the whole function code for the serial, empty when the native call fails.
			string funCode = funControlCode(serialNo);
			return funCode;
		}

        /// <summary>
        /// 获取授权号信息
        /// </summary>
        /// <returns></returns>
        public static string calderoVersion()
        {
            string ver = "";
            try
            {
                string item,org;
                string funCode = funControlCode();

                // Positions 37 and 38 together pick one of four organisation labels: 37 chooses
                // the pair, 38 the label within it; for example '1' and '0' give the third label.
                item = funCode.Substring(37, 1);
                org = funCode.Substring(38, 1);

                if (item == "0")
                {
                    if (org == "0")
                    {
                        ver = "企业";
                    }
                    else
                    {
                        ver = "集团";
                    }

                }
                else
                {
                    if (org == "0")
                    {
                        ver = "学校";
                    }
                    else
                    {
                        ver = "教育局";
                    }
                }


                // A '1' at position 31 appends the ASP label.
                string aspgroup = funCode.Substring(31, 1);

                if (aspgroup == "1")
                {
                    ver += "ASP应用";
                }

                string GroupItemNum = funCode.Substring(32, 5);

                // The last digit of the 32 to 36 block picks the edition label for 0, 1 or 2; any
                // other digit appends nothing.
                int versionGroup = System.Convert.ToInt32(GroupItemNum.Substring(4, 1));

                switch (versionGroup)
                {
                    case 0:
                        ver += "标准版";
                        break;
                    case 1:
                        ver += "专业版";
                        break;
                    case 2:
                        ver += "豪华版";
                        break;
                }
            }
            catch
            {
                // Any exception, such as a code too short for these positions, replaces the whole
                // result with the unauthorized label.
                ver = "未受权";
            }
            
			return ver;
		}
		/// <summary>
		/// 写入注册信息
		/// </summary>
		/// <returns></returns>
		public static int setRegInfo(string path ,string companyname ,string serialno ,string username)
		{
			// The three values are joined as key=value pairs separated by semicolons and stored as
			// one attribute value.
			string sqlcon = "companyname="+ companyname +";serialno="+ serialno +";username="+ username;
			
			FileInfo file = new FileInfo(path);
			if(!file.Exists)
			{
				// Return codes: -1 file missing, -2 no add element with the expected key, -3 save
				// failed, 1 written.
				return -1;
			}
			XmlDocument xmldoc = new XmlDocument();
			xmldoc.Load(file.FullName);
			bool DogCacell=false;
			// Only the first add element with key "zdsoftsbw" is updated; the loop stops there.
			XmlNodeList nodes = xmldoc.GetElementsByTagName("add");
			foreach(XmlNode node in nodes)
			{
				if(node.Name=="add"  && node.Attributes.GetNamedItem("key")!= null  && 
					node.Attributes.GetNamedItem("key").Value== "zdsoftsbw")
				{
					node.Attributes.GetNamedItem("value").Value = sqlcon;
					DogCacell=true;
					break;
				}
			}
			
			if(!DogCacell)
			{
				return -2;
			}
			else
			{
				try
				{
					// The file is rewritten only when the key was found.
					xmldoc.Save(file.FullName);
					return 1;
				}
				catch
				{
					return -3;
				}
			}
		}

		/// <summary>
		/// Returns a status string: "errSN" when the check throws or the serial is rejected,
		/// "uvChildSN" or "uvMainSN" when the stored site setting does not match, "expSN" for an
		/// expired serial, "uvSN6" when the version is not 60, and "Bingle" when everything passes.
		/// </summary>
		public static string authorizationSN()
		{
			StatusOfCheckingStandAlone flag = StatusOfCheckingStandAlone.ChildSiteWithValidSN;
			
			try
			{
				// CheckStandAlone runs first and updates Common.Config.buildByAsp before the
				// serial itself is verified; any exception from it, for example from a short
				// function code, is reported as "errSN".
				flag = CheckStandAlone();
			}
			catch
			{
				return "errSN";
			}

			switch(flag)
			{
				case StatusOfCheckingStandAlone.ChildSiteWithUnValidSN:
					return "uvChildSN";
				case StatusOfCheckingStandAlone.MainSiteWithUnValidSN:
					return "uvMainSN";
				// Both valid states, child or main site, fall through to the serial check.
				default:
					// check sn first
					int isValidSN;

					isValidSN = validateCopyright();

					if(isValidSN==-5 || isValidSN == 1)
					{
						// check sn's version
						if(GetSerialVersion(ApplicationConfiguration.SerialNo)!=60)
						{
							return "uvSN6";
						}
						
						// break leaves the switch to reach the success string.
						break;
						
					}
					else if(isValidSN==-2)
					{
						return "expSN";
					}
					else
					{
						return "errSN";
					}
			}

			return "Bingle";
			
		}

		/// <summary>
		/// Outcome of CheckStandAlone: whether the site is a child or main site and whether its
		/// stored setting matches the serial.
		/// </summary>
		protected enum StatusOfCheckingStandAlone
		{
			ChildSiteWithValidSN,ChildSiteWithUnValidSN,MainSiteWithValidSN,MainSiteWithUnValidSN
		}

		protected static StatusOfCheckingStandAlone CheckStandAlone()
		{
			// Refreshes the shared buildByAsp flag from the stored value; IsStandAlone() may also
			// set canChangeSN here.
			Common.Config.buildByAsp=System.Convert.ToBoolean(IsStandAlone());

			// An encryptString of "0" marks a main site, which is valid only when position 39 of
			// the serial's code is not 1.
			if(Common.Config.encryptString.ToString()=="0")
			{
				if(IsStandAlone(ApplicationConfiguration.SerialNo)==1)
				{
					return StatusOfCheckingStandAlone.MainSiteWithUnValidSN;
				}
				else
				{
					return StatusOfCheckingStandAlone.MainSiteWithValidSN;
				}
			}
			else if(Common.Config.encryptString.ToString()=="1")
			{
				// An encryptString of "1" marks a child site, which is valid only when position 39
				// is 1.
				if(IsStandAlone(ApplicationConfiguration.SerialNo)==1)
				{
					return StatusOfCheckingStandAlone.ChildSiteWithValidSN;
				}
				else
				{
					return StatusOfCheckingStandAlone.ChildSiteWithUnValidSN;
				}
			}
			else
			{
				// Otherwise encryptString must equal the encryption of flag|company|serial built
				// from current settings, e.g. buildByAsp true gives "1|company|serial"; buildByAsp
				// then decides whether a mismatch is reported for a child or a main site.
				SystemFramework.des DesClass = new SystemFramework.des();
			
				string encrtpto = DesClass.Encrypto(
					System.Convert.ToInt32(Common.Config.buildByAsp)+"|"+
					ApplicationConfiguration.CompanyName+"|"+
					ApplicationConfiguration.SerialNo);

				//如果是子站
				if(Common.Config.buildByAsp)
				{
					if(encrtpto != Common.Config.encryptString)
					{
						return StatusOfCheckingStandAlone.ChildSiteWithUnValidSN;
					}
					else
					{
						return StatusOfCheckingStandAlone.ChildSiteWithValidSN;
					}
				}
				else
				{
					if(encrtpto !=Common.Config.encryptString)
					{
						return StatusOfCheckingStandAlone.MainSiteWithUnValidSN;
					}
					else
					{
						return StatusOfCheckingStandAlone.MainSiteWithValidSN;
					}
				}
			}
		}
	}
}
