/*
 * Decides whether a virtual path may hold a new upload folder by comparing its first segment,
 * lower-cased, with a fixed list of lower-case names.
 */
using System;

namespace DataAccess.Model
{
	/// <summary>
	/// Images 下允许上传时新建的目录：按第一级目录名判断（不分大小写），路径中不能有 ..
	/// </summary>
	public class EnableUploadPathNameList
	{
		private static readonly string[] names = {
			"uploadfiles", "userphoto", "subject", "resfile", "signupuploadfiles", "artdesign", "cymevo", "background",
			"watermark", "banner", "menu", "pageitem", "question", "answer", "newask", "datefiles" };

		public static bool IsEnable(string virtualPath)
		{
			if (string.IsNullOrEmpty(virtualPath))
			{
				return false;
			}
			// Backslashes become slashes and outer slashes are trimmed, so "\UserPhoto\a\" splits
			// to ["UserPhoto", "a"] and matches on "userphoto".
			string[] parts = virtualPath.Replace('\\', '/').Trim('/').Split('/');
			// A .. segment anywhere rejects the path, even when the first segment is on the list.
			if (Array.IndexOf(parts, "..") >= 0)
			{
				return false;
			}
			return Array.IndexOf(names, parts[0].ToLower()) >= 0;
		}
	}
}
