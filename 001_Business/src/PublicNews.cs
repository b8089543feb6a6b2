/*
 * Pass-through for public news: paged lists, fetch or delete one item by key, and a row handed to
 * ModifyData.News for writing. Each call uses a new GetData, ModifyData or DeleteData object.
 */
using System.Data;
using DataAccess;

namespace Business
{
	/// <summary>
	/// PublicNews 的摘要说明。
	/// </summary>
	public class PublicNews
	{
		/// <summary>
		/// The ref totals are filled by the data layer and carried back to the caller unchanged.
		/// </summary>
		public DataSet GetPublicNewsList(int pageIndex,int pageSize,ref int pageCount,ref int recordCount)
		{
			GetData gd = new GetData();
			return gd.GetPublicNewsList(pageIndex,pageSize,ref pageCount,ref recordCount);
		}
		public DataSet GetPublicNewsListAll(int pageIndex,int pageSize,ref int pageCount,ref int recordCount)
		  {
				GetData gd = new GetData();
				return gd.GetPublicNewsListAll(pageIndex,pageSize,ref pageCount,ref recordCount);
}
		public void News(DataRow row)
		{
			ModifyData md=new ModifyData();
			md.News(row);
		}
		public DataSet GetPublicNewsByPkId(int pkId)
		{
			GetData gd=new GetData();
			return gd.GetPublicNewsByPkId(pkId);
		}
		public void DeletePublicNews(int pkId)
		{
			DeleteData dd=new DeleteData();
			dd.DeletePublicNews(pkId);
		}


	}
}
