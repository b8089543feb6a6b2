/*
 * Offers three independent text checks: two regex filters that strip characters or whole keywords
 * from a string, and ProcessSqlStr, which reports the first listed fragment found in the
 * URL-decoded input. None calls another; callers choose which to apply.
 */
using System;
using System.Text.RegularExpressions;
using System.Web;

namespace Common
{
	/// <summary>
	/// 过滤用户输入中会拼进 SQL 的字符和关键字
	/// </summary>
	public class DataSecurity
	{
		private static readonly Regex badChar = new Regex("['\";<>()%\\\\]|--");
		/// <summary>
		/// The \b word boundaries mean "order" and "selected" are left intact while "SELECT" is
		/// removed; xp_ is removed together with any word characters that follow it.
		/// </summary>
		private static readonly Regex sqlKeyword = new Regex(@"\b(and|or|exec|execute|insert|select|delete|update|count|chr|mid|master|truncate|char|declare|drop|create|alter|union|xp_\w*)\b", RegexOptions.IgnoreCase);

		/// <summary>
		/// 去掉引号、分号、尖括号、括号、%、\ 和 --
		/// </summary>
		public static string FilterBadChar(string str)
		{
			if (string.IsNullOrEmpty(str))
			{
				return "";
			}
			return badChar.Replace(str, "");
		}

		/// <summary>
		/// 去掉 SQL 关键字（整词，不分大小写）
		/// </summary>
		public static string FilterSqlKeyword(string str)
		{
			if (string.IsNullOrEmpty(str))
			{
				return "";
			}
			return sqlKeyword.Replace(str, "");
		}

		/// <summary>
		/// 检查（UrlDecode 后的）字符串是否含有注入用的词；含有时返回 false，outStr 为找到的词。
		/// </summary>
		public static bool ProcessSqlStr(string Str, ref string outStr)
		{
			bool ReturnValue = true;
			try
			{
				if (Str != "")
				{
					// Each entry is trimmed before the search, so " and " is looked for as "and"
					// anywhere in the text, including inside a word such as "band"; "% " becomes
					// "%".
					string SqlStr = "'| and |exec |insert |select |delete |update |count | * |chr |mid |master " +
								  "|truncate |char |declare |xp_ |% |@ |& |; |: ";
					string[] anySqlStr = SqlStr.Split('|');
					foreach (string ss in anySqlStr)
					{
						// Input is URL-decoded before each search. outStr receives the untrimmed
						// entry, such as " and " with its spaces, and the loop stops at the first
						// hit in list order.
						if (HttpUtility.UrlDecode(Str).IndexOf(ss.Trim()) >= 0)
						{
							ReturnValue = false;
							outStr = ss;
							break;
						}
					}
				}
			}
			catch
			{
				// A null Str passes the empty check, UrlDecode returns null and IndexOf throws, so
				// null input yields false; an empty string yields true.
				ReturnValue = false;
			}
			return ReturnValue;
		}
	}
}
