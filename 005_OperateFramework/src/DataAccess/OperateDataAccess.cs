/*
 * Wraps stored procedure calls on one database for operation lists, web info, backup info, service
 * lists and ASP property rows. Every method goes through the single OperateDataBase built in the
 * constructor. Read methods build a SqlParameter array with MakeInParam and return the DataSet
 * from FillDataSet. Save methods map DataRow columns to parameters by position. They then run the
 * Insert procedure when column 0 is zero and the Update procedure otherwise, passing the same
 * parameter array to both.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace OperateFramework.DataAccess
{
	public class OperateDataAccess
	{
		/// <summary>
		/// Helper created once from the constructor's connection string; every procedure call in
		/// this class goes through it.
		/// </summary>
		private OperateDataBase operateDataBase;
		private string ServerName;

		/// <summary>
		/// connString picks the database all procedures run against; serverName is kept in
		/// ServerName.
		/// </summary>
		public OperateDataAccess(string connString,string serverName)
		{
			operateDataBase=new OperateDataBase(connString);
			ServerName=serverName;
		}

		/// <summary>
		/// Sends the caller's serverName argument as a VarChar(100) to procedure
		/// GetOperateListByForNode; the ServerName field is not used for this.
		/// </summary>
		public DataSet GetOperateListByOperateList(string serverName)
		{
			SqlParameter[] prams={
									 operateDataBase.MakeInParam("@serverName",SqlDbType.VarChar,100,serverName)
								 };
			return operateDataBase.FillDataSet("GetOperateListByForNode",prams);
		}

		/// <summary>
		/// Fetches operation list rows by primary key through GetOperateListByPkID.
		/// </summary>
		public DataSet GetOperateListByPkID(int pkID)
		{
			SqlParameter[] prams={
									 operateDataBase.MakeInParam("@pkID",SqlDbType.Int,4,pkID)
								 };
			return operateDataBase.FillDataSet("GetOperateListByPkID",prams);
		}
		/// <summary>
		/// Fetches web info rows for one apply ID through GetWebInfoByApplyID.
		/// </summary>
		public DataSet GetWebInfoByApplyID(int applyID)
		{
			SqlParameter[] prams={
									 operateDataBase.MakeInParam("@applyID",SqlDbType.Int,4,applyID)
								 };
			return operateDataBase.FillDataSet("GetWebInfoByApplyID",prams);
		}
		/// <summary>
		/// Reads columns 0 to 8 and then column 13 by index, so the row must have at least 14
		/// columns in that layout; columns 9 to 12 are not sent.
		/// </summary>
		public void OperateList(DataRow row)
		{
			SqlParameter[] prams={
									 operateDataBase.MakeInParam("@pkID",SqlDbType.Int,4,row[0]),
									 operateDataBase.MakeInParam("@applyID",SqlDbType.Int,4,row[1]),
									 operateDataBase.MakeInParam("@operation",SqlDbType.Int,4,row[2]),
									 operateDataBase.MakeInParam("@parameters",SqlDbType.VarChar,2000,row[3]),
									 operateDataBase.MakeInParam("@operateState",SqlDbType.Int,4,row[4]),
									 operateDataBase.MakeInParam("@priority",SqlDbType.Int,4,row[5]),
									 operateDataBase.MakeInParam("@internalState",SqlDbType.Int,4,row[6]),
									 operateDataBase.MakeInParam("@interRemark",SqlDbType.VarChar,200,row[7]),
									 operateDataBase.MakeInParam("@remark",SqlDbType.VarChar,200,row[8]),
									 operateDataBase.MakeInParam("@serverId",SqlDbType.Int,4,row[13])
								 };
			// The cast unboxes column 0, so it must hold an Int32; DBNull there throws
			// InvalidCastException. For example pkID 0 runs InsertOperateList and pkID 37 runs
			// UpdateOperateList.
			if((int)row[0]==0)
				operateDataBase.RunProc("InsertOperateList",prams);
			else
				operateDataBase.RunProc("UpdateOperateList",prams);
		}
		/// <summary>
		/// Maps columns 0 to 27 in order onto 28 parameters, so the row's column order must match
		/// this list exactly.
		/// </summary>
		public void WebInfo(DataRow row)
		{
			SqlParameter[] prams={
									 operateDataBase.MakeInParam("@pkID",SqlDbType.Int,4,row[0]),
									 operateDataBase.MakeInParam("@applyID",SqlDbType.Int,4,row[1]),
									 operateDataBase.MakeInParam("@schoolName",SqlDbType.VarChar,100,row[2]),
									 operateDataBase.MakeInParam("@serialNO",SqlDbType.VarChar,100,row[3]),
									 operateDataBase.MakeInParam("@domainName",SqlDbType.VarChar,100,row[4]),
									 operateDataBase.MakeInParam("@IP",SqlDbType.VarChar,100,row[5]),
									 operateDataBase.MakeInParam("@port",SqlDbType.Int,4,row[6]),
									 operateDataBase.MakeInParam("@webSpace",SqlDbType.Int,4,row[7]),
									 operateDataBase.MakeInParam("@destinationPath",SqlDbType.VarChar,100,row[8]),
									 operateDataBase.MakeInParam("@regTime",SqlDbType.DateTime,8,row[9]),
									 operateDataBase.MakeInParam("@operateIP",SqlDbType.VarChar,100,row[10]),
									 operateDataBase.MakeInParam("@webState",SqlDbType.Int,4,row[11]),
									 operateDataBase.MakeInParam("@remark",SqlDbType.VarChar,100,row[12]),
									 operateDataBase.MakeInParam("@sysIP",SqlDbType.VarChar,100,row[13]),
									 operateDataBase.MakeInParam("@sysUser",SqlDbType.VarChar,100,row[14]),
									 operateDataBase.MakeInParam("@sysPwd",SqlDbType.VarChar,100,row[15]),
									 operateDataBase.MakeInParam("@dbIP",SqlDbType.VarChar,100,row[16]),
									 operateDataBase.MakeInParam("@dbUser",SqlDbType.VarChar,100,row[17]),
									 operateDataBase.MakeInParam("@dbPwd",SqlDbType.VarChar,100,row[18]),
									 operateDataBase.MakeInParam("@dbName",SqlDbType.VarChar,100,row[19]),
									 operateDataBase.MakeInParam("@usedSpace",SqlDbType.Float,-1,row[20]),
									 operateDataBase.MakeInParam("@spaceStateTime",SqlDbType.DateTime,8,row[21]),
									 operateDataBase.MakeInParam("@dbAdmin",SqlDbType.VarChar,100,row[22]),
									 operateDataBase.MakeInParam("@dbAdminPwd",SqlDbType.VarChar,100,row[23]),
									 operateDataBase.MakeInParam("@usedImageSpace",SqlDbType.Float,10,row[24]),
									 operateDataBase.MakeInParam("@usedBackupSpace",SqlDbType.Float,10,row[25]),
				                     operateDataBase.MakeInParam("@dbId",SqlDbType.Int,4,row[26]),
				                     operateDataBase.MakeInParam("@webId",SqlDbType.Int,4,row[27])
								 };

			// A zero key means a new record, so it is inserted; any other key updates the existing
			// record with the same parameters.
			if((int)row[0]==0)
				operateDataBase.RunProc("InsertWebInfo",prams);
			else
				operateDataBase.RunProc("UpdateWebInfo",prams);
		}
		public void BackupInfo(DataRow row,ref int pkID)
		{
			SqlParameter[] prams={
									 operateDataBase.MakeInParam("@pkID",SqlDbType.Int,4,row[0]),
									 operateDataBase.MakeInParam("@applyID",SqlDbType.Int,4,row[1]),
									 operateDataBase.MakeInParam("@name",SqlDbType.VarChar,100,row[2]),
									 operateDataBase.MakeInParam("@zipName",SqlDbType.VarChar,100,row[3]),
									 operateDataBase.MakeInParam("@fileSize",SqlDbType.Float,-1,row[4]),
									 operateDataBase.MakeInParam("@updateTime",SqlDbType.DateTime,8,row[5]),
									 operateDataBase.MakeInParam("@state",SqlDbType.Int,4,row[6]),
									 operateDataBase.MakeInParam("@remark",SqlDbType.VarChar,200,row[7]),
									 operateDataBase.MakeInParam("@type",SqlDbType.Int,4,row[8]),
									 operateDataBase.MakeOutParam("@pkIDOut",SqlDbType.Int,4)
								 };
			if((int)row[0]==0)
			{
				operateDataBase.RunProc("InsertBackupInfo",prams);
				// @pkIDOut is the tenth element, hence index 9; its value must be an int for the
				// cast to succeed.
				pkID=(int)prams[9].Value;
			}
			else
			{
				operateDataBase.RunProc("UpdateBackupInfo",prams);
				// The update path reads @pkIDOut as well, so UpdateBackupInfo has to set it too.
				pkID=(int)prams[9].Value;
			}
		}
		/// <summary>
		/// Runs GetUnitInfo on a different database than the one given to the constructor. It
		/// builds that connection string from the four arguments concatenated as given and uses the
		/// FillDataSet overload that takes a connection string.
		/// </summary>
		public DataSet GetSchoolVersion(string server,string userName,string userPwd,string databaseName)
		{
			string connString="server="+server+";user id="+userName+";password="+userPwd+";database="+databaseName;			
			return operateDataBase.FillDataSet(connString,"GetUnitInfo");
		}
		/// <summary>
		/// Fetches one backup info record by key.
		/// </summary>
		public DataSet GetBackupInfoByPkId(int pkId)
		{
			SqlParameter[] prams={
									 operateDataBase.MakeInParam("@pkID",SqlDbType.Int,4,pkId)
								 };
			return operateDataBase.FillDataSet("GetBackupInfoByPkId",prams);
		}
		/// <summary>
		/// Fetches one service list record by key.
		/// </summary>
		public DataSet GetServiceListByPkId(int pkId)
		{
			SqlParameter[] prams={
									 operateDataBase.MakeInParam("@pkID",SqlDbType.Int,4,pkId)
								 };
			return operateDataBase.FillDataSet("GetServiceListByPkId",prams);
		}
		/// <summary>
		/// Fetches one database service list record by key.
		/// </summary>
		public DataSet GetDBServiceListByPkId(int pkId)
		{
			SqlParameter[] prams={
									 operateDataBase.MakeInParam("@pkID",SqlDbType.Int,4,pkId)
								 };
			return operateDataBase.FillDataSet("GetDBServiceListByPkId",prams);
		}

		/// <summary>
		/// Looks up web services by host name, passed as a VarChar(255).
		/// </summary>
		public DataSet GetWebServiceListByHostName(string hostName)
		{
			SqlParameter[] prams={
									 operateDataBase.MakeInParam("@hostName",SqlDbType.VarChar,255,hostName)
								 };
			return operateDataBase.FillDataSet("GetWebServiceListByHostName",prams);
		}
		/// <summary>
		/// Looks up web services by service ID.
		/// </summary>
		public DataSet GetWebServiceListByServiceId(int serviceId)
		{
			SqlParameter[] prams={
									 operateDataBase.MakeInParam("@serviceId",SqlDbType.Int,4,serviceId)
								 };
			return operateDataBase.FillDataSet("GetWebServiceListByServiceId",prams);
		}

		/// <summary>
		/// Maps columns 0 to 7 onto the service list parameters.
		/// </summary>
		public void ServiceList(DataRow row)
		{
			SqlParameter[] prams={
									 operateDataBase.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
									 operateDataBase.MakeInParam("@serviceName",SqlDbType.VarChar,100,row[1]),
									 operateDataBase.MakeInParam("@ip",SqlDbType.VarChar,100,row[2]),
									 operateDataBase.MakeInParam("@webPath",SqlDbType.VarChar,100,row[3]),
									 operateDataBase.MakeInParam("@webPort",SqlDbType.Int,4,row[4]),
									 operateDataBase.MakeInParam("@onUsing",SqlDbType.Int,4,row[5]),
									 operateDataBase.MakeInParam("@serverId",SqlDbType.Int,4,row[6]),
									 operateDataBase.MakeInParam("@availableSpace",SqlDbType.Float,10,row[7])
								 };

			// Column 0 equal to 0 inserts and any other value updates, as in the other save
			// methods.
			if((int)row[0]==0)
				operateDataBase.RunProc("InsertServiceList",prams);
			else
				operateDataBase.RunProc("UpdateServiceList",prams);
		}
		/// <summary>
		/// Deletes the apply record with the given key through DeleteApplyInfo.
		/// </summary>
		public void DeleteApplyInfo(int pkID)
		{
			SqlParameter[] prams={
									 operateDataBase.MakeInParam("@pkID",SqlDbType.Int,4,pkID)
								 };
			operateDataBase.RunProc("DeleteApplyInfo",prams);
		}

		/// <summary>
		/// Maps columns 0 to 6 onto the ASP property parameters.
		/// </summary>
		public void AspProperty(DataRow row)
		{
			SqlParameter[] prams={
									 operateDataBase.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
									 operateDataBase.MakeInParam("@url",SqlDbType.VarChar,100,row[1]),
									 operateDataBase.MakeInParam("@space",SqlDbType.Int,4,row[2]),
									 operateDataBase.MakeInParam("@usedImagesSpace",SqlDbType.Float,10,row[3]),
									 operateDataBase.MakeInParam("@usedBackupSpace",SqlDbType.Float,10,row[4]),
									 operateDataBase.MakeInParam("@usedSpace",SqlDbType.Float,10,row[5]),
				                     operateDataBase.MakeInParam("@buildByAsp",SqlDbType.VarChar,200,row[6])
								 };

			// A zero pkId inserts a new ASP property row; otherwise the row with that key is
			// updated.
			if((int)row[0]==0)
				operateDataBase.RunProc("InsertAspProperty",prams);
			else
				operateDataBase.RunProc("UpdateAspProperty",prams);
		}
		/// <summary>
		/// Uses the FillDataSet overload with no parameter array.
		/// </summary>
		public DataSet GetAspProperty()
		{
			return operateDataBase.FillDataSet("GetAspProperty");
		}
	}
}
