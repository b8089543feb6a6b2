/*
 * Business layer over OperateDataAccess, which is built from the connection string and server name
 * given to the constructor. The state setters read an OperateList row by id, change two fields and
 * write the whole row back. They report success as 1 and any exception as 0. The other methods
 * read or write rows of WebInfo, ServiceList, BackupInfo and the site's property table through the
 * same data access object.
 */
using System;
using System.Data;
using Common;
using OperateFramework.DataAccess;

namespace OperateFramework
{
	/// <summary>
	/// 操作的业务层：记录 OperateList 的执行状态，读写中心数据库（连接串由节点给出）与站点数据库的相关信息。
	/// </summary>
	public class OperateBusiness
	{
		private OperateDataAccess operateDataAccess;

		public OperateBusiness(string connString, string serverName)
		{
			operateDataAccess = new OperateDataAccess(connString, serverName);
		}

		//操作状态 0 请求 1 执行中 2 完成 -1 失败
		public int settingOperateState(int operateid, int state, string remarking)
		{
			// Any failure, including an id with no row (Rows[0] then throws), is swallowed and
			// reported as 0.
			try
			{
				DataRow row = operateDataAccess.GetOperateListByPkID(operateid).Tables["table"].Rows[0];
				// The first column is set to the id before the row is written back through
				// OperateList.
				row[0] = operateid;
				row["operateState"] = state;
				row["remark"] = remarking;
				operateDataAccess.OperateList(row);
			}
			catch
			{
				return 0;
			}
			return 1;
		}

		//操作的内部步骤
		public int settingOperateInternalState(int operateid, int state, string remarking)
		{
			try
			{
				DataRow row = operateDataAccess.GetOperateListByPkID(operateid).Tables["table"].Rows[0];
				row[0] = operateid;
				row["internalState"] = state;
				row["interRemark"] = remarking;
				operateDataAccess.OperateList(row);
			}
			catch
			{
				return 0;
			}
			return 1;
		}

		/// <summary>
		/// 补全操作参数中未序列化的学校名称（按 applyID 取自 WebInfo）。
		/// </summary>
		public void CreateOperateRefering(operateRefering refering)
		{
			// An already set school name is kept; when WebInfo has no row for the applyID, the
			// name stays null.
			if (refering.schoolName != null)
			{
				return;
			}
			DataTable webInfo = operateDataAccess.GetWebInfoByApplyID(refering.applyID).Tables["table"];
			if (webInfo.Rows.Count > 0)
			{
				refering.schoolName = webInfo.Rows[0]["schoolName"].ToString();
			}
		}

		public void DeleteApplyInfo(int applyID)
		{
			operateDataAccess.DeleteApplyInfo(applyID);
		}

		public DataSet GetWebServiceListByServiceId(int serviceId)
		{
			return operateDataAccess.GetWebServiceListByServiceId(serviceId);
		}

		public void UpdateWebService(DataRow row)
		{
			operateDataAccess.ServiceList(row);
		}

		/// <summary>
		/// 查询压缩备份名
		/// </summary>
		public string getBackupInfoName(int backupInfoID)
		{
			// Throws when no BackupInfo row has this id.
			DataRow row = operateDataAccess.GetBackupInfoByPkId(backupInfoID).Tables["table"].Rows[0];
			return row["zipName"].ToString();
		}

		/// <summary>
		/// 记录站点属性（本对象须以站点数据库连接串构造）。buildByAsp 为 "1|单位名称|序列号" 的加密串，由站点读取。
		/// </summary>
		public void AspProperty(string url, int space, double usedImagesSpace, double usedBackupSpace, double usedSpace, string schoolName, string serialNo)
		{
			DataTable table = operateDataAccess.GetAspProperty().Tables["table"];
			DataRow row;
			// The first existing row is updated. Otherwise a new row is made with 0 in its first
			// column, and the row is then saved through AspProperty.
			if (table.Rows.Count > 0)
			{
				row = table.Rows[0];
			}
			else
			{
				row = table.NewRow();
				row[0] = 0;
			}
			row["url"] = url;
			row["space"] = space;
			row["usedImagesSpace"] = usedImagesSpace;
			row["usedBackupSpace"] = usedBackupSpace;
			row["usedSpace"] = usedSpace;
			// The plain text is "1|" + school name + "|" + serial number, encrypted by the des
			// class before it is stored.
			row["buildByAsp"] = new SystemFramework.des().Encrypto("1|" + schoolName + "|" + serialNo);
			operateDataAccess.AspProperty(row);
		}
	}
}
