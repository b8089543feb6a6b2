/*
 * Deletes one stored backup file of a unit and then recomputes the node's disk space through
 * AccountNodeDiskSpace. Operation state is set to 1 before the work starts and to 2 on success. On
 * failure the exception message is saved as internal state -1, the state is set to -1, and the
 * exception is rethrown.
 */
using System;
using System.IO;
using Common;
using OperateFramework;
using OperateFramework.DataAccess;
namespace OperateFramework.Operate
{
	public class DelBackup:OperateFramework.IOperate.IOperate
	{
		public void Execute(operateRefering operateRefering,OperateBusiness operateDA)
		{
			try
			{
				//settingOperateState
				operateDA.settingOperateState(operateRefering.operateID,1,"正在执行...");
				operateDA.CreateOperateRefering(operateRefering);

				// Takes the last segment of destinationPath, so D:\web\school1 gives school1; with
				// no backslash, LastIndexOf returns -1 and the whole string is used.
				string backupFilePath=operateRefering.destinationPath.Substring(operateRefering.destinationPath.LastIndexOf("\\")+1);
				// The backup lives two folders above sourcePath, under
				// AspApp\backupUnit\<segment>\<name>.
				DelFile(operateRefering.sourcePath+"\\..\\..\\AspApp\\backupUnit\\"+backupFilePath+"\\"+operateRefering.name);
				AccountNodeDiskSpace accountNodeDiskSpce=new AccountNodeDiskSpace();
				accountNodeDiskSpce.Execute(operateRefering,operateDA);
				//settingOperateState
				operateDA.settingOperateState(operateRefering.operateID,2,"成功完成！");
			}
			catch (Exception e)
			{
				//settingOperateState
				operateDA.settingOperateInternalState(operateRefering.operateID,-1,e.Message);
				operateDA.settingOperateState(operateRefering.operateID,-1,"执行失败！");
				
				// Rethrows the original exception after the failure state is saved, keeping its
				// stack trace.
				throw;
			}
		}
		/// <summary>
		/// 删除文件
		/// </summary>
		private void DelFile(string path)
		{
			// A file that is already missing is skipped, so running the delete again does not
			// fail.
			if(File.Exists(path))
			{
				File.Delete(path);
			}
		}
	}
}
