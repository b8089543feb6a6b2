/*
 * Business-layer front for news statistics. Each method creates a new GetData or ModifyData from
 * DataAccess, forwards its arguments unchanged and returns the DataSet it gets back, so no state
 * is shared between calls. Only the existence check adds logic, turning a flag row into a bool.
 */
using System;
using System.Data;
using DataAccess;

namespace Business
{
	/// <summary>
	/// Summary description for NewsStat.
	/// </summary>
	public class NewsStat
	{
		/// <summary>
		/// Reads the first row of the first table and returns true only when its Existing column
		/// equals 1. The query must return at least one row or Rows[0] throws, and the column must
		/// hold an Int32 for the unboxing cast to succeed.
		/// </summary>
		public bool IsExistingNewsForStat(int statType)
		{
			bool existing=false;
			GetData gd=new GetData();
			DataSet ds=gd.IsExistingInfoForStating(statType);
			DataRow dr;
			dr=ds.Tables[0].Rows[0];
			if((int)dr["Existing"]==1)
			{
				existing=true;
			}
			else
			{
				existing=false;
			}
			return existing;
		}
		public DataSet GetNewsStatByPkID(int pkID)
		{
			GetData gd = new GetData();
			return gd.GetNewsStatByPkID(pkID);
		}
		public void InsertNewsStat(DataRow row)
		{
			ModifyData md=new ModifyData();
			md.InsertNewsStat(row);
		}
		public DataSet GetNewsStat(int applyID,int type,DateTime timeFrom,DateTime timeTo)
		{
			GetData gd=new GetData();
			return gd.GetNewsStat(applyID,type,timeFrom,timeTo);
		}
		public DataSet GetNewsStat(int type,DateTime statTime)
		{
			GetData gd=new GetData();
			return gd.GetNewsStat(type,statTime);
		}
		public DataSet GetNewsStat(int type,DateTime statTime,int applyID)
		{
			GetData gd=new GetData();
			return gd.GetNewsStat(type,statTime,applyID);
		}
		public DataSet GetLastStatInfo(int statType)
		{
			GetData gd = new GetData();
			return gd.GetLastStatInfo(statType);
		}
		public DataSet StatSchoolNewsCount(string server,string userName,string userPwd,string databaseName,DateTime statTime,int statType)
		{
			GetData gd = new GetData();
			return gd.StatSchoolNewsCount(server,userName,userPwd,databaseName,statTime,statType);
		}
		/// <summary>
		/// pageCount and recordCount are ref, so the data layer writes the totals for the pager
		/// back into the caller's variables.
		/// </summary>
		public DataSet TurnOverPage_GetNewsStat(int pageIndex,int pageSize,ref int pageCount,ref int recordCount)
		{
			GetData gd=new GetData();
			return gd.TurnOverPage_GetNewsStat(pageIndex,pageSize,ref pageCount,ref recordCount);
		}
	}
}
