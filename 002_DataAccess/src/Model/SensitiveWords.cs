/*
 * Keeps the sensitive-word table and applies it to posts. The first Filter loads every word
 * through GetData.GetSensitiveWords and records each one found in the title or content; the second
 * Filter takes that result, masks the recorded words in a given text and reports the highest level
 * among them. Monitor posts the same result as a form to a platform URL. Delete and Get look rows
 * up by the platform ID, while Update matches on pkId. Check compares a caller's key with the
 * configured convention.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Net;
using System.Text;

namespace DataAccess.Model
{
	/// <summary>
	/// 敏感词（SensitiveWords 表一行）：ID 为监管平台的编号，Level 3 禁止发表，1、2 以 * 代替。
	/// </summary>
	public class SensitiveWord
	{
		public int pkId { get; set; }
		public string ID { get; set; }
		public int Level { get; set; }
		public string Word { get; set; }
	}

	/// <summary>
	/// 一次发表中找到的一个敏感词
	/// </summary>
	public class SensitiveWordMonitorDataRecord
	{
		public string Word { get; set; }
		public int WordLevel { get; set; }
	}

	/// <summary>
	/// 一次发表（标题、内容、发表人、IP）的检查结果
	/// </summary>
	public class SensitiveWordMonitorData
	{
		public string Title { get; set; }
		public string Content { get; set; }
		public string AccountId { get; set; }
		public string Ip { get; set; }
		public string Url { get; set; }
		public List<SensitiveWordMonitorDataRecord> Records { get; set; }
	}

	public class SensitiveWords
	{
		/// <summary>
		/// 与监管平台约定的密钥（web.config appSettings 的 SensitiveWordConvention）
		/// </summary>
		public static string convention = ConfigurationManager.AppSettings["SensitiveWordConvention"] ?? "";

		/// <summary>
		/// 监管平台调用时带的密钥是否为约定的密钥（未约定时一律不通过）
		/// </summary>
		public static bool Check(string key)
		{
			// The comparison is exact and ordinal, so the key's case and spacing must match the
			// setting.
			return convention != "" && key == convention;
		}

		public static void Insert(SensitiveWord word)
		{
			new ModifyDataBase().RunProcForText("insert into SensitiveWords (ID, Level, Word) values (@ID, @Level, @Word)", Params(word));
		}

		public static void Update(SensitiveWord word)
		{
			// Matched by pkId, so this can change a row's ID; Delete and Get find rows by ID
			// instead.
			new ModifyDataBase().RunProcForText("update SensitiveWords set ID=@ID, Level=@Level, Word=@Word where pkId=@pkId", Params(word));
		}

		public static void Delete(string id)
		{
			// Removes every row carrying this ID, not just one.
			new ModifyDataBase().RunProcForText("delete from SensitiveWords where ID=@ID", new SqlParameter[] { new SqlParameter("@ID", id) });
		}

		/// <summary>
		/// 按平台编号取敏感词；没有时为 null
		/// </summary>
		public static SensitiveWord Get(string id)
		{
			DataSet ds = new GetData().FillDataSet("select * from SensitiveWords where ID=@ID", CommandType.Text, new SqlParameter("@ID", id));
			if (ds.Tables[0].Rows.Count == 0)
			{
				return null;
			}
			DataRow dr = ds.Tables[0].Rows[0];
			return new SensitiveWord { pkId = Convert.ToInt32(dr["pkId"]), ID = dr["ID"].ToString(), Level = Convert.ToInt32(dr["Level"]), Word = dr["Word"].ToString() };
		}

		/// <summary>
		/// 检查一次发表的标题和内容，记下其中出现的敏感词
		/// </summary>
		public static SensitiveWordMonitorData Filter(string title, string content, string accountId, string ip, string url)
		{
			SensitiveWordMonitorData data = new SensitiveWordMonitorData { Title = title, Content = content, AccountId = accountId, Ip = ip, Url = url, Records = new List<SensitiveWordMonitorDataRecord>() };
			// The word list is read from the database on every call. Matching is an ordinal
			// substring search, so a word inside a longer word also counts.
			foreach (DataRow dr in new GetData().GetSensitiveWords().Tables[0].Rows)
			{
				string word = dr["Word"].ToString();
				// Empty words are skipped because every string contains the empty string; a null
				// title or content counts as empty.
				if (word != "" && ((title ?? "").Contains(word) || (content ?? "").Contains(word)))
				{
					data.Records.Add(new SensitiveWordMonitorDataRecord { Word = word, WordLevel = Convert.ToInt32(dr["Level"]) });
				}
			}
			return data;
		}

		/// <summary>
		/// 把 text 中出现的敏感词换成同样长的 *；record 为其中等级最高的词（没有时等级为 0）
		/// </summary>
		public static string Filter(string text, SensitiveWordMonitorData data, out SensitiveWordMonitorDataRecord record)
		{
			// Starts at level 0, so any found word of level 1 or higher replaces it; a later word
			// of equal level does not replace an earlier one.
			record = new SensitiveWordMonitorDataRecord { Word = "", WordLevel = 0 };
			foreach (SensitiveWordMonitorDataRecord r in data.Records)
			{
				if (text.Contains(r.Word))
				{
					if (r.WordLevel > record.WordLevel)
					{
						record = r;
					}
					// Words are masked in Records order, so masking can hide a later word. For
					// example, with records "ab" then "abc", the text "abc" becomes "**c", and
					// "abc" is no longer found or counted.
					text = text.Replace(r.Word, new string('*', r.Word.Length));
				}
			}
			return text;
		}

		/// <summary>
		/// 把找到敏感词的发表报给监管平台（表单 POST 到 url）；没有敏感词时不报
		/// </summary>
		public static void Monitor(string url, SensitiveWordMonitorData data, int appId)
		{
			if (data.Records.Count == 0 || string.IsNullOrEmpty(url))
			{
				return;
			}
			string words = "";
			foreach (SensitiveWordMonitorDataRecord r in data.Records)
			{
				// Builds word,level pairs joined by |; records ("x", 3) and ("y", 1) give
				// "x,3|y,1".
				words += (words == "" ? "" : "|") + r.Word + "," + r.WordLevel;
			}
			System.Collections.Specialized.NameValueCollection form = new System.Collections.Specialized.NameValueCollection();
			form["appId"] = appId.ToString();
			form["accountId"] = data.AccountId;
			form["ip"] = data.Ip;
			form["url"] = data.Url;
			form["title"] = data.Title;
			form["content"] = data.Content;
			form["words"] = words;
			using (WebClient client = new WebClient())
			{
				// The client encoding is set before upload so that non-ASCII titles and content
				// are form-encoded as UTF-8.
				client.Encoding = Encoding.UTF8;
				// Nothing is caught here, so a network or HTTP failure reaches the caller as an
				// exception.
				client.UploadValues(url, form);
			}
		}

		private static SqlParameter[] Params(SensitiveWord word)
		{
			// @pkId is bound even for Insert, whose statement does not use it; null ID and Word
			// become empty text.
			return new SqlParameter[] {
				new SqlParameter("@pkId", word.pkId),
				new SqlParameter("@ID", word.ID ?? ""),
				new SqlParameter("@Level", word.Level),
				new SqlParameter("@Word", word.Word ?? "") };
		}
	}
}
