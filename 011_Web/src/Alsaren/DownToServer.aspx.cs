/*
 * Copies a shared template or backup package from the central share server onto this server and
 * registers it as a local backup record. Page_Load downloads the zip by pkId into the Wpbak folder
 * under a random name. It then reads the zip's nsy.ini through getNsyInfo and getNsyZipInfo and
 * derives the backup type and an optional encrypted last-line payload. When the payload exists it
 * is decrypted and split into name, remark and system-flag values; otherwise the query-string name
 * is used. A name already present in the backup table stops the import and deletes the downloaded
 * zip.
 */
using System;
using System.Data;
using Common;
using webBase;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Net;
using System.IO;
using PostMsg_Net;
using ICSharpCode.SharpZipLib.Zip;
using SystemFramework;
namespace Web.Alsaren{
	/// <summary>
	/// DownToServer 的摘要说明。
	/// </summary>
	public class DownToServer : AdminPageBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
			authorizationAdmin();
			if (!IsPostBack)
			{
				// Only admin level 4 or a nonzero BackupAssign may continue; everyone else is
				// redirected to the error page.
				if(IsEqualAdmin !=4 && BackupAssign==0)
				{
					Response.Redirect("~/ErrorSys.aspx?type=limited");
				}
				//共享模板的获取下载地址
				string shareUrl="";
				//共享模板zip本地名称
				string fileName=this.buildZipName();
				//共享模板zip本地存储路径
				string saveFileName = Server.MapPath("~/Wpbak/"+fileName) ; 	
				//组成完整下载路径
				shareUrl=Config.shareNewsUrl+"/alsaren/ShareBackup/down.aspx?pkId="+this.PkId;
				// The download and the nsy.ini parsing run before the try, so only the decrypt,
				// duplicate check and save steps fall under the catch below that deletes the zip.
				WebClient myWebClient = new WebClient();
				myWebClient.DownloadFile(shareUrl,saveFileName);	

				// This is the same Wpbak folder as saveFileName, resolved relative to the page,
				// and every abort path uses it to delete the downloaded zip.
				string backPath = Server.MapPath("..\\..\\Wpbak");
				//获得解压缩包内nsy配置文件
				string sysString=getNsyInfo(fileName);
				//得到最后一行含有sys的行
				string nsyString=GetNsyInfoByLastLine(sysString);
				//获得解压缩包的备份类型（0、数据备份 1、完整备份 2、样式设置备份）
				int type=GetNsyInfoForBackupType(sysString);

				try
				{
					//样式备份共享
					if(nsyString.Trim() != String.Empty)
					{
						des des=new des();
						string decryptoString=des.Decrypto(nsyString);
						string [] sys = GetSysInfo(decryptoString);
						// The duplicate check uses the decrypted name sys[0], while the saved row
						// and the messages use the query-string Name.
						if(!isExistingBackupName(sys[0]) )
						{
							this.saveRow(0 ,sys,fileName,type);
						}
						else
						{
							this.alert("共享模板包“"+this.Name+"”在本地服务器上已经存在！");
							this.close();
							//删除服务器上的压缩文件
							File.Delete(backPath+"\\"+fileName);
							return;
						}
					}
						//数据备份
					else if(!isExistingBackupName(this.Name) )
					{
						this.saveRow(0 ,this.Name,fileName,type);
					}
					else
					{
						this.alert("共享模板包“"+this.Name+"”在本地服务器上已经存在！");
						this.close();
						//删除服务器上的压缩文件
						File.Delete(backPath+"\\"+fileName);
						return;
					}
					// On success the browser is told the package is ready for restore, and the
					// popup window is closed.
					Response.Write("<script>alert('共享模板包“"+this.Name+"”已经下载到本地服务器上！\\r\\n您可以通过数据备份恢复进行数据恢复操作，恢复数据前请注意数据的备份！')</script>");
					Response.Write("<script>window.close();</script>");
				}
				catch
				{
					this.alert("获取到本地服务器失败，请直接下载后通过数据备份恢复上传！");
					//删除服务器上的压缩文件
					try
					{File.Delete(backPath+"\\"+fileName);}catch{}
					this.close();
				}
			}
		}
		
		//生成发布内容包文件名
		private string buildZipName()
		{
			string _zipname = ConvertString.FileName("a.ascx");
			// The name is 'nsy' followed by 20 and then 5 random characters from ConvertString,
			// then ConvertString.FileName's result for a.ascx, so repeated downloads of the same
			// pkId get distinct local files.
			_zipname = "nsy"+ConvertString.RndFilename(20)+ConvertString.RndString(5)+_zipname;
			return _zipname;
		}


		//模板包的信息
		private  void saveRow(int pkId,string [] sys,string filename,int type)
		{
			DataSet backupInfo=new DataSet();
			DataAccess.GetData MyCommand=new DataAccess.GetData();
			// Loading pkId 0 only supplies the table schema for NewRow; the new row goes to
			// ModifyData.BackupInfo without being added to the table.
			backupInfo =  MyCommand.BackupInfoByPkId(pkId);
			DataRow row= backupInfo.Tables["table"].NewRow();
			// sys is the value array from GetSysInfo: index 2 is stored as isSystem and index 1 as
			// remark, so the decrypted string needs at least three items.
			row["isSystem"] = sys[2];
			row["name"] = this.Name;
			row["pkId"] = pkId;
			row["zipName"] = filename;
			row["updateTime"] = DateTime.Now;
			row["remark"] = sys[1];
			row["type"] = type;
			DataAccess.ModifyData MData=new DataAccess.ModifyData();
			MData.BackupInfo(row);
		}

		//备份数据包的信息
		private  void saveRow(int pkId,string name,string filename,int type)
		{
			DataSet backupInfo=new DataSet();
			DataAccess.GetData MyCommand=new DataAccess.GetData();
			backupInfo =  MyCommand.BackupInfoByPkId(pkId);
			DataRow row= backupInfo.Tables["table"].NewRow();
			// This uses the same schema approach as the other overload; a plain data backup is
			// stored with isSystem 0 and a fixed remark.
			row["isSystem"] =0;
			row["name"] = name;
			row["pkId"] = pkId;
			row["zipName"] = filename;
			row["updateTime"] = DateTime.Now;
			row["remark"] = "主站共享模板获取";
			row["type"] = type;
			DataAccess.ModifyData MData=new DataAccess.ModifyData();
			MData.BackupInfo(row);
		}


		//判断模板包的名称在数据库中是否存在
		private bool isExistingBackupName(string backupName)
		{
			bool backupNameExisted=false;
			DataAccess.GetData MyCommand=new DataAccess.GetData();
			DataSet backupInfo = MyCommand.BackupInfo();
			foreach(DataRow row in backupInfo.Tables[0].Rows)
			{
				// Stored names are trimmed and both sides are lowered, so ' blue ' matches 'Blue';
				// the incoming name itself is not trimmed.
				if(row["name"].ToString().Trim().ToLower()== backupName.ToLower())
				{backupNameExisted =true;break;}
			}
			return backupNameExisted;
		}


		//取得nsy中的Sys标识值
		private string [] GetSysInfo(string sysString)
		{
			// Input like 'a=1@b=2@c=0' yields ['1','2','0']. Every item must contain '=' or
			// single[1] throws, and only the values are returned.
			string[] sysArray = sysString.Split('@');
			int length=sysArray.Length;
			string [] name=new string [length];
			string [] values=new string [length];
			for(int i = 0 ;i < sysArray.Length ;i++)
			{
				string [] single =sysArray[i].Split('=');
				name[i]=single[0];
				values[i]=single[1];
			}
			return values;
		}

		/// <summary>
		/// 得到备份类型信息
		/// </summary>
		/// <param name="nsyString">备份包nsy.ini配置文件信息</param>
		/// <returns></returns>
		private int GetNsyInfoForBackupType(string nsyString)
		{
			// Without any backupType line the result stays 1, a full backup.
			int result=1;
			string[] nsyArray = nsyString.Split('\n');
			int length=nsyArray.Length;
			string [] name=new string [length];
			string [] values=new string [length];
			// The last split piece is skipped, treating the text as newline-terminated, and every
			// other line must contain '='.
			for(int i = 0 ; i < nsyArray.Length-1 ; i++ )
			{
				string [] single =nsyArray[i].Split('=');
				name[i]=single[0].TrimStart();
				values[i]=single[1];
				if(name[i]=="backupType")
				{
					// 'backupType=数据备份' gives 0, '完整备份' gives 1, and any other value gives 2.
					if(values[i]=="数据备份")
					{result=0;break;}
					else if(values[i]=="完整备份")
					{result=1;break;}
					else
					{result=2;break;}
				}
			}
			return result;
		}

		//判断nsy配置文件内容是不是用编辑器加密的,并取得文件最后一行
		private string GetNsyInfoByLastLine(string nsyString)
		{
			string[] nsyArray = nsyString.Split('\n');
			int length=nsyArray.Length;
			string templine;
			string pre,suff,com;
			// Takes the last line before the final newline. For 'nsy=XYZ', pre is 'nsy', the
			// character at index 3 is skipped and suff is 'XYZ'. The text needs at least five
			// lines, and this line needs at least four characters.
			templine=nsyArray[length-2];
			pre=templine.Substring(0,3);
			suff=templine.Substring(4,templine.Length-4);
			// The fifth line's value must equal the fixed package tag; any other package yields
			// empty and is handled as a plain data backup.
			com=nsyArray[4].Split('=')[1];
			if(com =="浙大网络系统模板包")
			{
				if(pre=="nsy" && suff!=string.Empty)
					return suff ;
				return string.Empty;
			}
			return string.Empty ;
		}

		/// <summary>
		/// 取得nsy.ini信息字符串
		/// </summary>
		/// <param name="fileName">备份包文件名</param>
		/// <returns></returns>
		private string getNsyInfo(string fileName)
		{
			string file = Server.MapPath("..\\..\\Wpbak\\");
			string backPathstr = Server.MapPath("..\\");
			string[] argss=new string[3];
			//压缩文件名
			argss[0] = file +fileName;
			// args[1] only supplies a root directory to getNsyZipInfo, and args[2] is the entry
			// file name to search for.
			argss[1] = backPathstr;
			argss[2] = "nsy.ini";
			return getNsyZipInfo(argss);
		}

		//获取压缩包中的nsy.ini内容
		private string  getNsyZipInfo(string [] args)
		{
			string nsystring="";
			// The zip is streamed entry by entry, and the first non-directory entry named nsy.ini
			// in any folder is read.
			ZipInputStream s = new ZipInputStream(File.OpenRead(args[0]));
			string rootd = Path.GetDirectoryName(@args[1]);
			try
			{
				ZipEntry theEntry;
				//循环读压缩文件entry
				while ((theEntry = s.GetNextEntry()) != null) 
				{
					//构造entry解压出来的绝对目录 
					string directoryName = rootd + @"\" + Path.GetDirectoryName(theEntry.Name); 
					if (!theEntry.IsDirectory) 
					{
						//循环读压缩文件中一个entry的每一个文件
						string entryname = Path.GetFileName(theEntry.Name);
						string entrypath=Path.GetDirectoryName(theEntry.Name);
						if(entryname == args[2])
						{
							try
							{
								int size = 2048;
								byte[] data = new byte[2048];
								MemoryStream ms = new MemoryStream();
								// Reads the current entry in 2048-byte chunks until Read returns
								// 0, then decodes the whole buffer as UTF-8.
								while (true) 
								{
									size = s.Read(data, 0, data.Length);
									if (size > 0) 
									{
										ms.Write(data, 0, size);
									}
									else
									{
										break;
									}
								}
								System.Text.Encoding encoding = System.Text.Encoding.UTF8;
								nsystring = encoding.GetString(ms.ToArray());
								break;
							}
							catch 
							{
								throw;
							}
						}
					}
				}
				//输出结果
				s.Close();
			}
			catch
			{
				// Any read error only closes the stream, so a damaged zip yields an empty string
				// instead of an exception.
				s.Close();
			}
			// Removing NUL and CR leaves LF-only lines for the '\n' splits in the parsers.
			nsystring=nsystring.Replace("\0","");
			nsystring=nsystring.Replace("\r","");
			return nsystring;
		}

		private int PkId
		{
			get
			{
				try
				{
					// A missing or non-numeric pkId yields 0.
					return Convert.ToInt32(Request.QueryString["pkId"]);
				}
				catch
				{
					return 0;
				}
			}
		}

		private string Name
		{
			get{
				// The name is URL-decoded and then HTML-encoded before it reaches alerts, inline
				// script and the saved record.
				return HttpUtility.HtmlEncode(Server.UrlDecode(Request.QueryString["name"]));
			}
		}
	}
}
