/*
 * ItemControle hands back the same DataView instance unchanged, so callers get no rows removed and
 * no filter applied.
 */
using System.Data;

namespace SystemFramework
{
	/// <summary>
	/// 定制功能控制：按客户定制隐藏模板（模块类型）。本版本是标准版，没有客户定制清单，所有模板都保留。
	/// </summary>
	public class CustomizeFunctionControle
	{
		public static DataView ItemControle(DataView dv)
		{
			return dv;
		}
	}
}
