using System.Data;
using System.IO;

namespace DataAccess.Model
{
	/// <summary>
	/// 域名与版面的对应（站点 Wpcfg/domainToLayout.xml）。
	/// </summary>
	public class DomainToLayout
	{
		/// <summary>
		/// 读入对应表；文件不存在时为空 DataSet。
		/// </summary>
		public static DataSet List(string xmlPath)
		{
			DataSet ds = new DataSet();
			if (File.Exists(xmlPath))
			{
				ds.ReadXml(xmlPath);
			}
			return ds;
		}
	}
}
