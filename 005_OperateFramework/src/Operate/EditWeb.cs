/*
 * Rebuilds a unit's IIS site after its settings change. It deletes the existing site, creates it
 * again at destinationPath\webAPP, and writes the company name and serial number into web.config
 * through an external tool. It then records disk usage in the unit's own database and applies
 * ASP.NET v2.0.50727 to the site. State reporting follows the same 1, 2 and -1 pattern as the
 * other operations, and errors from the disk usage step are ignored so they cannot fail the edit.
 */
using System;
using System.IO;
using Common;
using OperateFramework;
using OperateFramework.DataAccess;
namespace OperateFramework.Operate
{
	public class EditWeb:OperateFramework.IOperate.IOperate
	{
		public void Execute(operateRefering operateRefering,OperateBusiness operateDA)
		{
			try
			{
				//settingOperateState
				operateDA.settingOperateState(operateRefering.operateID,1,"正在执行...");
				operateDA.CreateOperateRefering(operateRefering);

				// If the name changed and the old one is not blank, the site under the old name is
				// removed (old A, new B deletes A); otherwise the site under the current name is
				// deleted.
				if(operateRefering.oldschoolName.Trim()!=operateRefering.schoolName.Trim() && operateRefering.oldschoolName.Trim()!=string.Empty)
				{
					OperateChain.iisManager.DelIIS(operateRefering.oldschoolName);//删除老的虚拟目录
				}
				else
				{
					OperateChain.iisManager.DelIIS(operateRefering.schoolName);//删除老的虚拟目录
				}
				
				// The site is created only after the old one is removed, so the same name can be
				// reused without a clash.
				OperateChain.iisManager.SetIIS(operateRefering.destinationPath+"\\webAPP",operateRefering.schoolName,operateRefering.domainName,operateRefering.port,operateRefering.ip);//建立新的IIS虚拟目录
                setWebconfig(operateRefering.sourcePath,operateRefering.destinationPath+"\\webAPP",operateRefering.schoolName,operateRefering.serialno);//设置Web.Config的单位名称
				// Saving disk usage is best effort; any exception, including one from an
				// unreachable unit database, is ignored.
				try
				{
					SaveAspProperty(operateRefering.destinationPath,operateRefering.aspUrl,operateRefering.siteSpace,operateRefering.dbName,operateRefering.dbIP,operateRefering.dbUser,operateRefering.dbPwd,operateRefering.schoolName,operateRefering.serialno);
				}
				catch{}
				// The ASP.NET version is fixed here and passed with the same name, domain and port
				// used to create the site.
				OperateChain.iisManager.SetAspNet(operateRefering.sourcePath,"v2.0.50727",operateRefering.schoolName,operateRefering.domainName,operateRefering.port);

				//settingOperateState
				operateDA.settingOperateState(operateRefering.operateID,2,"成功完成！");
			}
			catch (Exception e)
			{
				//settingOperateState
				operateDA.settingOperateInternalState(operateRefering.operateID,-1,e.Message);
				operateDA.settingOperateState(operateRefering.operateID,-1,"执行失败！");
				
				throw;
			}
		}
		/// <summary>
		/// Moves the directory at oldDirPath to newDirPath; DirectoryInfo.MoveTo throws if the
		/// target already exists.
		/// </summary>
		private void RenameDirectory(string newDirPath,string oldDirPath)
		{
			DirectoryInfo di=new DirectoryInfo(oldDirPath);
			di.MoveTo(newDirPath);
		}
		/// <summary>
		/// 获取asp.net占用空间
		/// </summary>
		private void SaveAspProperty(string destinationPath,string aspUrl,int space,string dbName,string ip,string dbUser,string dbPwd,string schoolName,string serialNo)
		{
			double usedImageSpace,usedBackupSpace,usedSpace;
			// Builds a connection string to the unit's own database from the values passed in, not
			// from the operation database.
			string connString="server="+ip+";uid="+dbUser+";pwd="+dbPwd+";database="+dbName;//拼Asp.net数据
			countDiskSpace(destinationPath,out usedSpace,out usedImageSpace,out usedBackupSpace);
			// A separate OperateBusiness is created for this database with an empty server name.
			OperateBusiness operateBuss=new OperateBusiness(connString,"");
            operateBuss.AspProperty(aspUrl,space,usedImageSpace,usedBackupSpace,usedSpace,schoolName,serialNo);
		}
		/// <summary>
		/// 车计算已使用的硬盘空间
		/// </summary>
		private void countDiskSpace(string destinationPath,out double usedSpace,out double usedImageSpace,out double usedBackupSpace)
		{
			// The out values start at zero, so a failed measurement below leaves 0 rather than an
			// unset value.
			usedSpace=0;
			usedImageSpace=0;
			usedBackupSpace=0;
			// Total usage covers the whole destinationPath tree; it sits outside the try, so a
			// missing folder throws up to the caller.
			usedSpace=GetFilesSize(destinationPath,0);//计算空间大小

			// If the images folder is missing, GetFileSystemInfos throws and the Backup size is
			// never read, so both values stay 0.
			try
			{
				usedImageSpace=GetFilesSize(destinationPath+"\\webAPP\\images",0);//计算空间大小
				usedBackupSpace=GetFilesSize(destinationPath+"\\webAPP\\Backup",0);//计算空间大小
			}
			catch
			{}
		}
		
		/// <summary>
		/// 获取页面所使用空间
		/// </summary>
		private double GetFilesSize(string dire,double length)//计算文件大小 
		{ 
			// Recursively adds up file lengths in bytes, with length as an accumulator that starts
			// at 0. Example: two files of 100 and 200 bytes plus a subfolder holding 50 bytes give
			// 350.
			DirectoryInfo di = new DirectoryInfo(dire); 
			double temp=0.0;
			foreach(FileSystemInfo fsi in di.GetFileSystemInfos()) 
			{ 
				if (fsi is FileInfo) 
				{ 
					FileInfo fi = (FileInfo)fsi;
					temp=fi.Length;
					length += temp; 
				} 
				else 
				{ 
					// Each subfolder is measured from 0 and its total added here, so no file is
					// counted twice.
					length += GetFilesSize(fsi.FullName,0); 
				} 
			}
			return length; 
		}
		/// <summary>
		/// 设置Web.config单位名称
		/// </summary>
		private void setWebconfig(string sourcePath,string destinationPath,string companyname,string serialno)
		{
            // Example: company X and serial S give companyname=X;serialno=S;username=X, so the
            // user name repeats the company name.
            string flag="companyname="+companyname+";serialno="+serialno+";username="+companyname;            
            destinationPath=destinationPath+"\\web.config";
            // The web.config path is quoted, while the fixed token and the flag string are passed
            // unquoted after it.
            OperateTools.operateCmd(sourcePath,"webConfigSetup","\""+destinationPath+"\" zdsoftsbw "+flag);
		}
	}
}
