/*
 * Pass-through for share-backup records: list all, fetch or delete one by key, or hand a row to
 * ModifyData.ShareBackup for writing. Each call uses a new data-access object.
 */
using System.Data;
using DataAccess;

namespace Business
{
	/// <summary>
	/// Summary description for ShareBackupManage.
	/// </summary>
	public class ShareBackupManage
	{
		public DataSet GetShareBackup()
		{
			GetData gd =new GetData();
			return gd.GetShareBackup();
		}
		public void ShareBackup(DataRow row)
		{
			ModifyData md=new ModifyData();
			md.ShareBackup(row);
		}
		public DataSet GetShareBackupByPkId(int pkId)
		{
			GetData gd=new GetData();
			return gd.GetShareBackupByPkId(pkId);
		}
		public void DeleteShareBackup(int pkId)
		{
			DeleteData dd=new DeleteData();
			dd.DeleteShareBackup(pkId);
		}
	}
}
