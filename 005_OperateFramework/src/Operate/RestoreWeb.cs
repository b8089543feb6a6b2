/*
 * Restores a unit from a backup archive. It clears the target folders according to backupType,
 * then unpacks the archive recorded under BackupInfoID from the unit's backupUnit folder into
 * destinationPath. After that it grants file permissions, restores the database tables and removes
 * the temporary XML. Internal states 2 to 5 mark each step, and the operation ends by recomputing
 * node disk space. Overall state is 1 while running, 2 on success and -1 on failure, after which
 * the exception is rethrown.
 */
using System;
using System.Data.SqlClient;
using Common;
using OperateFramework;
using OperateFramework.DataAccess;

namespace OperateFramework.Operate
{
	public class RestoreWeb:OperateFramework.IOperate.IOperate
	{
		public void Execute(operateRefering operateRefering,OperateBusiness operateDA)
		{
			try
			{
				//settingOperateState
				operateDA.settingOperateState(operateRefering.operateID,1,"正在执行...");
				operateDA.CreateOperateRefering(operateRefering);

				//1.删除资料目录现有文件，如压缩的为images文件夹，如备份的为数据库文件
				if(operateRefering.backupType==1)
				{
					// Backup type 1 clears the whole images folder; any other type clears only
					// images\database.
					compress.delDires(operateRefering.destinationPath+"\\webAPP\\images");
				}
				else
				{
					compress.delDires(operateRefering.destinationPath+"\\webAPP\\images\\database");
				}
				//2.解压文件
				operateDA.settingOperateInternalState(operateRefering.operateID,2,"正在解压文件...");
				
				// The archive name comes from the stored backup record, not from
				// operateRefering.name.
				string fileName=operateDA.getBackupInfoName(operateRefering.BackupInfoID);
				string backupFilePath=operateRefering.destinationPath.Substring(operateRefering.destinationPath.LastIndexOf("\\")+1);
				// sourcePath is overwritten here, so the later steps and AccountNodeDiskSpace all
				// see the backup folder. Example: C:\op\bin with destination D:\web\s1 becomes
				// C:\op\bin\..\..\AspApp\backupUnit\s1.
				operateRefering.sourcePath=operateRefering.sourcePath+"\\..\\..\\AspApp\\backupUnit\\"+backupFilePath;

				compress.uncomprocess(fileName,operateRefering.sourcePath,operateRefering.destinationPath);
				//赋权限
				accredit(operateRefering.sourcePath+"\\..\\..\\..\\WebData\\WebAppData",operateRefering.destinationPath);
				//3.恢复数据库
				operateDA.settingOperateInternalState(operateRefering.operateID,3,"正在恢复数据...");
				// Table restore uses operateRefering.name together with the unit's database
				// credentials.
				compress.resumeTable(operateRefering.sourcePath,operateRefering.destinationPath,operateRefering.name,operateRefering.dbName,operateRefering.dbUser,operateRefering.dbPwd,operateRefering.dbIP);
				
				//5.备份中的xml临时文件
				operateDA.settingOperateInternalState(operateRefering.operateID,4,"正在删除临时文件...");
				compress.delXml(operateRefering.destinationPath);
				
				operateDA.settingOperateInternalState(operateRefering.operateID,5,"执行完毕！.");
				//settingOperateState

				AccountNodeDiskSpace accountNodeDiskSpce=new AccountNodeDiskSpace();
				// Disk space is recomputed with the modified operateRefering, which includes the
				// rewritten sourcePath.
				accountNodeDiskSpce.Execute(operateRefering,operateDA);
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
		/// 恢复数据之后需要赋权限
		/// </summary>
		private void accredit(string sourcePath,string destinationPath)
		{
            // cacls.exe is run from sourcePath; /T recurses, /E edits the ACL instead of replacing
            // it, and /G grants NETWORK SERVICE full control (F). The same grant is applied to
            // Backup, images, web.config, SSOConfig.xml and resumeTable.xml.
            OperateTools.operateCmd(sourcePath,"\""+sourcePath+"\\cacls.exe\"","\""+destinationPath+"\\webAPP\\Backup\\*.*\" /T /E /G \"NT AUTHORITY\\NETWORK SERVICE\":F");
            OperateTools.operateCmd(sourcePath,"\""+sourcePath+"\\cacls.exe\"","\""+destinationPath+"\\webAPP\\images\\*.*\" /T /E /G \"NT AUTHORITY\\NETWORK SERVICE\":F");
            OperateTools.operateCmd(sourcePath,"\""+sourcePath+"\\cacls.exe\"","\""+destinationPath+"\\webAPP\\web.config\" /T /E /G \"NT AUTHORITY\\NETWORK SERVICE\":F");
            OperateTools.operateCmd(sourcePath,"\""+sourcePath+"\\cacls.exe\"","\""+destinationPath+"\\webAPP\\FPFLogin\\SSOConfig.xml\" /T /E /G \"NT AUTHORITY\\NETWORK SERVICE\":F");
            OperateTools.operateCmd(sourcePath,"\""+sourcePath+"\\cacls.exe\"","\""+destinationPath+"\\webAPP\\Admin\\Backup\\resumeTable.xml\" /T /E /G \"NT AUTHORITY\\NETWORK SERVICE\":F");
		}
	}
}
