/*
 * Reads a column id and an item count from the query string and, when both are positive, runs a
 * stored procedure and keeps its first result table in the public table field. If either value is
 * missing or not positive, no query runs and table stays null.
 */
namespace Web.Customize.torsanex
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using DataAccess;

	/// <summary>
	/// jbedu图片新闻数据绑定(T12页面).
	/// </summary>
	public class PicNews2 : System.Web.UI.Page
	{
		/// <summary>
		/// 数据源
		/// </summary>
		public DataTable table;
		protected System.Web.UI.HtmlControls.HtmlForm form1;

		/// <summary>
		/// 页面加载.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			int bigClassId = BigClassID;
			int pageSize = PageSize;
			// Both values must be above zero; for example, PageSize=0 skips the database call
			// entirely.
			if(bigClassId > 0 && pageSize > 0)
			{
				Initialize(bigClassId,pageSize);
			}
		}

		/// <summary>
		/// 栏目编号
		/// </summary>
		public int BigClassID
		{
			get
			{
				int i = 0;
				// TryParse leaves i at 0 when the parameter is absent or not an integer, such as
				// "abc", so invalid input falls into the skip case.
				int.TryParse(Request.QueryString["BigClassID"],out i);
				return i;
			}
		}

		/// <summary>
		/// 数据个数
		/// </summary>
		public int PageSize
		{
			get
			{
				int i = 0;
				int.TryParse(Request.QueryString["PageSize"],out i);
				return i;
			}
		}

		/// <summary>
		/// 初始化
		/// </summary>
		/// <param name="bigClassID"></param>
		/// <param name="pageSize"></param>
		private void Initialize(int bigClassID,int pageSize)
		{
			// Both values go to the procedure as 4-byte SQL ints.
			SqlParameter[] parameters = new SqlParameter[]{
															  Database.MakeInParam("@bigClassId",System.Data.SqlDbType.Int,4,bigClassID),
															  Database.MakeInParam("@pageSize", System.Data.SqlDbType.Int,4,pageSize)
														  };
			DataSet ds = Database.ExecuteDataset(CommandType.StoredProcedure,"GetNewsByBigClassIdAndisImageNewsAndPassed2",parameters);
			// A null dataset or one with no tables leaves table unchanged, so it stays null.
			if(ds != null && ds.Tables.Count > 0)
			{
				table = ds.Tables[0];
			}
		}

	}
}
