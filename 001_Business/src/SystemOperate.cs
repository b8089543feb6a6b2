/*
 * Business front for system administration: database backup records, the system log, the version
 * value, administrator login and password change, whole-system backups, unit information and
 * upload-file properties. Most methods forward straight to a new GetData, ModifyData or
 * DeleteData. The plain-password login and password-change methods first MD5-hash through
 * FormsAuthentication, so stored and compared passwords share one form.
 */
using System;
using System.Data;
using DataAccess;
using System.Web.Security;

namespace Business
{
	/// <summary>
	/// SystemOperate 的摘要说明。
	/// </summary>
	public class SystemOperate
	{
		/// <summary>
		/// Login outcomes in the order the checks run: missing account, credential mismatch,
		/// disabled account, success.
		/// </summary>
		public enum LoginResult{notExist = 0,wrongPwd = 1,userForbidden = 2,logined = 3};
		#region 数据库备份相关
		public DataSet GetBackupInfoList(int serverId,int applyId,int pageIndex,int pageSize,ref int pageCount,ref int recordCount)
		{
			GetData gd =new GetData();
			return gd.GetBackupInfoList(serverId,applyId,pageIndex,pageSize,ref pageCount,ref recordCount);
		}
		public DataSet GetBackupInfoListByApplyID(int applyID,int pageIndex,int pageSize,
			ref int pageCount,ref int recordCount)
		{
			GetData gd=new GetData();
			return gd.GetBackupInfoListByApplyID(applyID,pageIndex,pageSize,
				ref pageCount,ref recordCount);
		}
		/// <summary>
		/// pageIndex is ref here, unlike GetBackupInfoListByApplyID, so the data layer can write a
		/// page number back to the caller.
		/// </summary>
		public DataSet GetBackupInfoListByApplyID_Ref(int serverId,int applyID,ref int pageIndex,int pageSize,
			ref int pageCount,ref int recordCount)
		{
			GetData gd=new GetData();
			return gd.GetBackupInfoListByApplyID_Ref(serverId,applyID,ref pageIndex,pageSize,
				ref pageCount,ref recordCount);
		}
		/// <summary>
		/// pkID is ref, so a key can come back from the data layer after the row is written.
		/// </summary>
		public void BackupInfo(DataRow row,ref int pkID)
		{
			ModifyData md =new ModifyData();
			md.BackupInfo(row,ref pkID);
		}
		public DataSet GetBackupInfoByPkId(int pkId)
		{
			GetData gd=new GetData();
			return gd.GetBackupInfoByPkId(pkId);
		}
		public void DeleteBackupInfo(int pkId)
		{
			DeleteData dd =new DeleteData();
			dd.DeleteBackupInfo(pkId);
		}
		#endregion
	
		#region 系统日志相关
		public DataSet GetLogInfoList(int pageIndex,int pageSize,ref int pageCount,ref int recordCount)
		{
			GetData gd=new GetData();
			return gd.TurnOverPage_GetLogInfo(pageIndex,pageSize,ref pageCount,ref recordCount);
		}
		public DataSet GetLogInfoList_Ref(string sqlCondition,ref int pageIndex,int pageSize,
			ref int pageCount,ref int recordCount)
		{
			GetData gd=new GetData();
			return gd.TurnOverPage_GetLogInfo(sqlCondition,ref pageIndex,pageSize,
							ref pageCount,ref recordCount);
		}
		public void InsertLogInfo(DataRow row)
		{
			ModifyData md=new ModifyData();
			md.InsertLogInfo(row);
		}
		public DataSet GetLogInfoByPkId(int pkId)
		{
			GetData gd=new GetData();
			return gd.GetLogInfoByPkID(pkId);
		}
		public void DeleteAllLogInfo()
		{
			DeleteData dd=new DeleteData();
			dd.DeleteLogInfo();
		}
		#endregion
	
		#region 版本升级相关
		public DataSet SelectVersion()
		{
			GetData gd=new GetData();
			return gd.SelectVersion();
		}
		public void UpdateVersion(string version)
		{
			ModifyData md=new ModifyData();
			md.UpdateVersion(version);
		}
		#endregion

		#region  系统性能参数
		public enum BackupState{apply = 0,finish = 1};//备份-申请=0，备份-执行=1
		#endregion

		#region 系统管理员登陆与修改密码
		/// <summary>
		/// The password is replaced by its MD5 hex string before the query, so the stored column
		/// must hold the same HashPasswordForStoringInConfigFile output.
		/// </summary>
		public LoginResult GetAdminByAdminNameAndPassword(string adminName,string password)
		{
			//密码加密
			password = FormsAuthentication.HashPasswordForStoringInConfigFile(password,"MD5");
			LoginResult loginResult;
			GetData gd =new GetData();
			DataSet ds = gd.GetAdminByAdminNameAndPassword(adminName,password);
			// Classifies in order. No row gives notExist. Column 1 differing from adminName, or
			// column 3 from the hash, gives wrongPwd. Column 7 not converting to 1 gives
			// userForbidden. Anything else is logined. Example: a matching row whose column 7
			// holds "0" returns userForbidden. Comparisons are exact, case-sensitive string
			// equality, and a non-numeric column 7 makes Convert.ToInt32 throw.
			if(ds.Tables[0].Rows.Count==0)
				loginResult = LoginResult.notExist;
			else if(adminName != ds.Tables[0].Rows[0][1].ToString() || password != ds.Tables[0].Rows[0][3].ToString())
				loginResult = LoginResult.wrongPwd;
			else if(1 != System.Convert.ToInt32(ds.Tables[0].Rows[0][7].ToString()))
				loginResult = LoginResult.userForbidden;
			else 
				loginResult = LoginResult.logined;
			return loginResult;
		}
		/// <summary>
		/// Same checks as the overload above but with no hashing. The password is queried and
		/// compared exactly as given, so callers pass the value already in stored form.
		/// </summary>
		public LoginResult GetAdminByAdminNameAndPassword(string adminName,string password, bool isEncryptPwd)
		{
			LoginResult loginResult;
			GetData gd =new GetData();
			DataSet ds = gd.GetAdminByAdminNameAndPassword(adminName,password);
			if(ds.Tables[0].Rows.Count==0)
				loginResult = LoginResult.notExist;
			else if(adminName != ds.Tables[0].Rows[0][1].ToString() || password != ds.Tables[0].Rows[0][3].ToString())
				loginResult = LoginResult.wrongPwd;
			else if(1 != System.Convert.ToInt32(ds.Tables[0].Rows[0][7].ToString()))
				loginResult = LoginResult.userForbidden;
			else 
				loginResult = LoginResult.logined;
			return loginResult;
		}
		/// <summary>
		/// Hashes with the same MD5 routine as the login check, so a later login with the new plain
		/// password matches.
		/// </summary>
		public void AdminChangePassword(string adminName,string password)
		{
			//密码加密
			password = FormsAuthentication.HashPasswordForStoringInConfigFile(password,"MD5");
			ModifyData md=new ModifyData();
			md.AdminChangePassword(adminName,password);
		}
		/// <summary>
		/// Stores the password exactly as given, with no hashing, matching the login overload that
		/// also skips it.
		/// </summary>
		public void AdminChangePassword(string adminName,string password, bool isEncryptPwd)
		{
			ModifyData md=new ModifyData();
			md.AdminChangePassword(adminName,password);
		}
		#endregion

		#region 系统备份与还原
		public void SystemBackup(DataRow row)
		{
			ModifyData md=new ModifyData();
			md.SystemBackup(row);
		}
		public DataSet TurnOverPage_SystemBackup(int pageIndex,int pageSize,ref int pageCount,ref int recordCount)
		{
			GetData gd=new GetData();
			return gd.TurnOverPage_SystemBackup(pageIndex,pageSize,ref pageCount,ref recordCount);
		}
		public DataSet GetSystemBackup()
		{
			GetData gd=new GetData();
			return gd.GetSystemBackup();
		}
		public DataSet GetSystemBackupByPkID(int pkID)
		{
			GetData gd=new GetData();
			return gd.GetSystemBackupByPkID(pkID);
		}
		public DataSet GetSystemBackupByUpdateTime()
		{
			GetData gd=new GetData();
			return gd.GetSystemBackupByUpdateTime();
		}
		public void DeleteSystemBackup(int pkID)
		{
			DeleteData dd=new DeleteData();
			dd.DeleteSystemBackup(pkID);
		}
		#endregion

		#region 单位信息相关
		public DataSet GetUnitInfo()
		{
			GetData gd = new GetData();
			return gd.GetUnitInfo();
		}
		public void UnitInfo(DataRow row)
		{
			ModifyData md=new ModifyData();
			md.unitInfo(row);
		}
		public void UploadFilesProperty(DataRow row)
		{
			ModifyData md=new ModifyData();
			md.uploadFilesProperty(row);
		}
		public DataSet GetUploadFilesProperty()
		{
			GetData gd=new GetData();
			return gd.GetUploadFilesProperty();
		}
		#endregion
	}
}
