/*
 * Static wrappers over DustbinFile: each static method creates a new DustbinFile and calls its
 * instance method of the same name. The static RubbishFileNames property hides the inherited one
 * and goes through a new DelRubbishFile's private FileNames, which reaches the base
 * RubbishFileNames.
 */
namespace Common
{
	/// <summary>
	/// DustbinFile 的静态用法：在当前请求（HttpContext.Current）上删除上传后未用的文件。
	/// </summary>
	public class DelRubbishFile : DustbinFile
	{
		public static new void delRubbishFile(string template)
		{
			new DustbinFile().delRubbishFile(template);
		}

		public static new void delRubbishFiles()
		{
			new DustbinFile().delRubbishFiles();
		}

		public static new void delRubbishFiles(string template)
		{
			new DustbinFile().delRubbishFiles(template);
		}

		public static new string RubbishFileNames
		{
			get { return new DelRubbishFile().FileNames; }
			set { new DelRubbishFile().FileNames = value; }
		}

		/// <summary>
		/// The private property is needed because the static RubbishFileNames hides the inherited
		/// member by name; base. here still reaches the inherited one.
		/// </summary>
		private string FileNames
		{
			get { return base.RubbishFileNames; }
			set { base.RubbishFileNames = value; }
		}
	}
}
