/*
 * Business layer for school applications, web sites and the operation queue. The paging methods
 * select every column from the ApplyInfo, WebInfo or OperateList table and supply a pkID sort in
 * both directions. GetPageDataByUserDefine then fetches one page and writes the page and record
 * totals back through the ref arguments. The other methods forward to a new GetData, ModifyData or
 * DeleteData; only GetWebInfoByServerId adds a branch.
 */
using System.Data;
using DataAccess;

namespace Business
{
	/// <summary>
	/// WebControl 的摘要说明。
	/// </summary>
	public class WebControl
	{
		#region added 09-24-2003
		public DataSet TurnOverPage_GetSchoolsByApplyState(int applyState,int pageIndex,int pageSize,
			ref int pageCount,ref int recordCount)
		{
			GetData gd=new GetData();
			string fields,tableName,orderDESC,orderASC;
			fields = "*";
			tableName = "ApplyInfo";
			// The filter is built from the int, so applyState 2 yields the condition ApplyState=2
			// with no quoting needed.
			string sqlCondition = "ApplyState=" + applyState.ToString();
			orderDESC = "pkID DESC";
			orderASC = "pkID ASC";
			return gd.GetPageDataByUserDefine(fields,tableName,sqlCondition,orderDESC,
				orderASC,pageIndex,pageSize,ref pageCount,ref recordCount);
		}
		public DataSet TurnOverPage_GetSchoolsBySQL(string sqlCondition,int pageIndex,int pageSize,
			ref int pageCount,ref int recordCount)
		{
			// The caller's sqlCondition is sent on unchanged as the filter over ApplyInfo.
			GetData gd=new GetData();
			string fields,tableName,orderDESC,orderASC;
			fields = "*";
			tableName = "ApplyInfo";
			orderDESC = "pkID DESC";
			orderASC = "pkID ASC";
			return gd.GetPageDataByUserDefine(fields,tableName,sqlCondition,orderDESC,
				orderASC,pageIndex,pageSize,ref pageCount,ref recordCount);
		}
		public DataSet TurnOverPage_GetWebInfoBySqlCondition(string sqlCondition,int pageIndex,int pageSize,
			ref int pageCount,ref int recordCount)
		{
			// Same paging shape as the ApplyInfo methods, but over WebInfo with a condition built
			// by the caller.
			GetData gd=new GetData();
			string fields,tableName,orderDESC,orderASC;
			fields = "*";
			tableName = "WebInfo";
			orderDESC = "pkID DESC";
			orderASC = "pkID ASC";
			return gd.GetPageDataByUserDefine(fields,tableName,sqlCondition,orderDESC,
				orderASC,pageIndex,pageSize,ref pageCount,ref recordCount);
		}
		#endregion
		public DataSet TurnOverPaeg_GetOperateListByOperateStateASC(int pageIndex,int pageSize,
			ref int pageCount,ref int recordCount)
		{
			GetData gd=new GetData();
			string fields,tableName,orderDESC,orderASC,sqlCondition;
			fields = "*";
			tableName = "OperateList";
			// Selects rows with operateState 0 or 1, a separate set from the 2 or -1 filter of the
			// next method.
			sqlCondition = " (operateState=0 or operateState=1) ";
			orderDESC = "pkID DESC";
			orderASC = "pkID ASC";
			return gd.GetPageDataByUserDefine(fields,tableName,sqlCondition,orderDESC,
				orderASC,pageIndex,pageSize,ref pageCount,ref recordCount);
		}
		public DataSet TurnOverPage_GetOperateListByFinishedAsc(int pageIndex,int pageSize,
			ref int pageCount,ref int recordCount)
		{
			GetData gd=new GetData();
			string fields,tableName,orderDESC,orderASC,sqlCondition;
			fields = "*";
			tableName = "OperateList";
			sqlCondition = "(operateState=2) or (operateState=-1)";
			orderDESC = "pkID DESC";
			orderASC = "pkID ASC";
			return gd.GetPageDataByUserDefine(fields,tableName,sqlCondition,orderDESC,
				orderASC,pageIndex,pageSize,ref pageCount,ref recordCount);
		}
		#region added 09-24-2003
		/// <summary>
		/// Lets the caller supply the whole OperateList filter, for states outside the two fixed
		/// sets above.
		/// </summary>
		public DataSet TurnOverPage_GetOperateListByState(string sqlCondition,int pageIndex,int pageSize,
			ref int pageCount,ref int recordCount)
		{
			GetData gd=new GetData();
			string fields,tableName,orderDESC,orderASC;
			fields = "*";
			tableName = "OperateList";
			orderDESC = "pkID DESC";
			orderASC = "pkID ASC";
			return gd.GetPageDataByUserDefine(fields,tableName,sqlCondition,orderDESC,
				orderASC,pageIndex,pageSize,ref pageCount,ref recordCount);
		}
		#endregion

		public DataSet GetServerTime()
		{
			GetData gd = new GetData();
			return gd.GetServerTime();
		}
		
		/// <summary>
		/// fields and sqlStr are forwarded as given; this layer adds no registration-time filter of
		/// its own.
		/// </summary>
		public DataSet GetWebsByRegTime(string fields,string sqlStr)
		{
			GetData gd = new GetData();
			return gd.GetWebsByRegTime(fields,sqlStr);
		}

		public DataSet GetAllWebs()
		{
			GetData gd = new GetData();
			return gd.GetAllWebs();
		}

		public DataSet GetWebInfoByServerId(int serverId)
		{
			GetData gd=new GetData();
			// -1 means every server, so the call switches to GetAllWebs instead of filtering. Any
			// other value, including 0, goes to the per-server query.
			if(serverId == -1)
			{
				return gd.GetAllWebs();
			}
			else
			{
				return gd.GetWebInfoByServerId(serverId);
			}
		}

		/// <summary>
		/// sqlStr reaches GetWebsByWebState as given.
		/// </summary>
		public DataSet GetWebInfoByWebState(string sqlStr)
		{
			GetData gd = new GetData();
			return gd.GetWebsByWebState(sqlStr);
		}

		public DataSet GetWebInfoForNewsStat(int statType)
		{
			GetData gd=new GetData();
			return gd.GetWebInfoForNewsStat(statType);
		}

		public DataSet GetApplyInfoBySchoolName(string schoolName)
		{
			GetData gd = new GetData();
			return gd.GetApplyInfoBySchoolName(schoolName);
		}
		public DataSet GetApplyInfoByDomainName(string domainName)
		{
			GetData gd = new GetData();
			return gd.GetApplyInfoByDomainName(domainName);
		}
		public DataSet GetApplyInfoByPkID(int applyID)
		{
			GetData gd = new GetData();
			return gd.GetApplyInfoByPkID(applyID);
		}
		public DataSet GetWebInfoByApplyID(int applyID)
		{
			GetData gd = new GetData();
			return gd.GetWebInfoByApplyID(applyID);
		}
		public DataSet GetWebInfoByPkID(int pkID)
		{
			GetData gd = new GetData();
			return gd.GetWebInfoByPkID(pkID);
		}
		public DataSet GetOperateListByPkID(int pkID)
		{
			GetData gd = new GetData();
			return gd.GetOperateListByPkID(pkID);
		}
		public DataSet GetOperateListByApplyID(int applyID)
		{
			GetData gd=new GetData();
			return gd.GetOperateListByApplyID(applyID);
		}
		public DataSet GetOperateListByApplyIDAndOperation(int applyID,int operation)
		{
			GetData gd=new GetData();
			return gd.GetOperateListByApplyIDAndOperation(applyID,operation);
		}
		public DataSet GetOperateListByOperateList()
		{
			GetData gd=new GetData();
			return gd.GetOperateListByOperateList();
		}

		/// <summary>
		/// Returns the data layer's int result unchanged. webId travels with the domain, path and
		/// school name, and this layer does not interpret the code.
		/// </summary>
		public int IsValidWebData(string domainName,string destinationPath,string schoolName,
			int webId)
		{
			GetData gd=new GetData();
			return gd.IsValidWebData(domainName,destinationPath,schoolName,webId);
		}

		public bool IsValidDataBase(string dbIP,string dbName)
		{
			GetData gd=new GetData();
			return gd.IsValidDataBase(dbIP,dbName);
		}

		public bool IsExistingSchool(string schoolName)
		{
			GetData gd=new GetData();
			return gd.IsExistingSchool(schoolName);
		}

		public bool IsValidSN(string schoolName,string serialNO)
		{
			return false;
		}

		/// <summary>
		/// pkID is ref, so the key of the written ApplyInfo row can flow back to the caller.
		/// </summary>
		public void ApplyInfo(DataRow row,ref int pkID)
		{
			ModifyData md=new ModifyData();
			md.ApplyInfo(row,ref pkID);
		}
		public void DeleteApplyInfo(int pkID)
		{
			DeleteData dd=new DeleteData();
			dd.DeleteApplyInfo(pkID);
		}
		public void WebInfo(DataRow row)
		{
			ModifyData md=new ModifyData();
			md.WebInfo(row);
		}
		public void DeleteWebInfo(int pkID)
		{
			DeleteData dd=new DeleteData();
			dd.DeleteWebInfo(pkID);
		}
		/// <summary>
		/// Hands both the application row and the web row to one data-layer call, which can also
		/// write a key back through pkID.
		/// </summary>
		public void AddRegister(DataRow applyRow,DataRow webRow,ref int pkID)
		{
			ModifyData md=new ModifyData();
			md.AddRegister(applyRow,webRow,ref pkID);
		}
		public void OperateList(DataRow row)
		{
			ModifyData md=new ModifyData();
			md.OperateList(row);
		}
		public void DeleteOperateList(int pkID)
		{
			DeleteData dd=new DeleteData();
			dd.DeleteOperateList(pkID);
		}
	}
}
