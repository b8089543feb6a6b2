using System.Data;
using Newtonsoft.Json;

namespace Common
{
	/// <summary>
	/// DataTable 转 JSON：每行一个对象，列名为键
	/// </summary>
	public class ConvertJson
	{
		/// <summary>
		/// 数据交换用（日期为 ISO 8601）
		/// </summary>
		public static string ToJson(DataTable dt)
		{
			return JsonConvert.SerializeObject(dt);
		}

		/// <summary>
		/// 对外接口用（日期为 yyyy-MM-dd HH:mm:ss）
		/// </summary>
		public static string ToJsonForAPI(DataTable dt)
		{
			return JsonConvert.SerializeObject(dt, new JsonSerializerSettings { DateFormatString = "yyyy-MM-dd HH:mm:ss" });
		}
	}
}
