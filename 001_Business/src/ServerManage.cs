/*
 * Routes server, service and database-service records between the pages and DataAccess. Reads go
 * through GetData, row writes through ModifyData and deletes by key through DeleteData, each
 * created per call. The class keeps no fields, so its methods can be called in any order on one
 * instance, and each returns exactly what the data layer gives.
 */
using System.Data;
using DataAccess;


namespace Business
{
	/// <summary>
	/// Summary description for ServerManage.
	/// </summary>
	public class ServerManage
	{
		public ServerManage()
		{
		}

		#region operate DataBase
		/// <separator/>
		public void ServerList(DataRow row)
		{
			ModifyData md=new ModifyData();
			md.ServerList(row);
		}
		/// <separator/>
		public void ServiceList(DataRow row)
		{
			ModifyData md=new ModifyData();
			md.ServiceList(row);
		}
		/// <separator/>
		public void DBServiceList(DataRow row)
		{
			ModifyData md=new ModifyData();
			md.DBServiceList(row);
		}
		/// <separator/>
		public DataSet GetServerListByPkId(int pkId)
		{
			GetData gd=new GetData();
			return gd.GetServerListByPkId(pkId);
		}
		/// <separator/>
		public DataSet GetServerist()
		{
			GetData gd=new GetData();
			return gd.GetServerList();
		}
		/// <separator/>
		public DataSet GetWebInfoByWebId(int webId)
		{
			// Looks up web info by the site's own key.
			GetData gd = new GetData();
			return gd.GetWebInfoByWebId(webId);
		}
		/// <separator/>
		public DataSet GetWebInfoByDbId(int dbId)
		{
			// Same lookup, keyed by the database-service id instead of the web id.
			GetData gd = new GetData();
			return gd.GetWebInfoByDbId(dbId);
		}
		/// <separator/>
		public DataSet GetDBServerist()
		{
			GetData gd=new GetData();
			return gd.GetDBServerList();
		}
		/// <separator/>
		public DataSet GetServiceListByServerId(int serverId)
		{
			GetData gd=new GetData();
			return gd.GetServiceListByServerId(serverId);
		}
		/// <separator/>
		public DataSet GetServiceListByPkId(int pkId)
		{
			GetData gd=new GetData();
			return gd.GetServiceListByPkId(pkId);
		}
		/// <separator/>
		public DataSet GetDBServiceListByPkId(int pkId)
		{
			GetData gd=new GetData();
			return gd.GetDBServiceListByPkId(pkId);
		}
		/// <separator/>
		public DataSet GetServerListByPage(int pageIndex,int pageSize,ref int recordCount,ref int pageCount)
		{
			// This signature takes recordCount before pageCount, while the data layer takes
			// pageCount first. Each ref is forwarded by name to its matching slot, so callers must
			// mind the order here.
			GetData gd=new GetData();
			return gd.GetServerListByPage(pageIndex,pageSize,ref pageCount,ref recordCount);
		}
		/// <separator/>
		public DataSet GetServiceListByPage(string fields,string tableName,string sqlCondition,
			string orderDESC,string orderASC,int pageIndex,int pageSize,ref int recordCount,ref int pageCount)
		{
			GetData gd=new GetData();
			// fields, tableName, sqlCondition and both order strings go to the data layer
			// unchanged. The same recordCount and pageCount reordering as above applies to the ref
			// totals.
			return gd.GetServiceListByPage(fields,tableName,sqlCondition,orderDESC,orderASC,
				pageIndex,pageSize,ref pageCount,ref recordCount);
		}
		/// <separator/>
		public void DeleteServerList(int pkId)
		{
			DeleteData dd=new DeleteData();
			dd.DeleteServerList(pkId);
		}
		/// <separator/>
		public void DeleteServiceList(int pkId)
		{
			DeleteData dd=new DeleteData();
			dd.DeleteServiceList(pkId);
		}
		/// <separator/>
		public void DeleteDBServiceList(int pkId)
		{
			DeleteData dd=new DeleteData();
			dd.DeleteDBServiceList(pkId);
		}
		#endregion

		#region added 09-24-2003
		/// <separator/>
		public DataSet GetSearchFields()
		{
			GetData gd=new GetData();
			return gd.GetSearchFields();
		}
		/// <separator/>
		public DataSet GetSearchResult(string searchKey)
		{
			GetData gd=new GetData();
			// searchKey is forwarded as given; this layer does no trimming or checking.
			return gd.GetSearchResult(searchKey);
		}
		#endregion
	}
}
