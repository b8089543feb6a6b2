/*
 * Shows one news item. On the first request, Page_Load reads pkID from the request, and GetNews
 * fetches the item by that key and copies five of its fields into labels. Any failure in parsing
 * or lookup is caught, pkID is reset to 0, and the labels keep their markup values.
 */
using System;
using System.Web;
using System.Data;
using Common;
using DataAccess;

namespace web
{
	/// <summary>
	/// newsInfoASPAPP 的摘要说明。
	/// </summary>
	public partial class newsInfoASPAPP : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label Label2;
		private static int pkID;

        protected void Page_Load(object sender, System.EventArgs e)
		{
			// Labels are filled only on the first request; on postback their Text comes back from
			// view state.
			if (!this.Page.IsPostBack)
			{
				try
				{
					// A missing pkID converts to 0, while a non-numeric one throws FormatException
					// and lands in the catch.
					pkID = Convert.ToInt32(Request.Params["pkID"]);
					GetNews(pkID);
				}
				catch
				{
					pkID	= 0;
				}
			}
		}
		
		private void GetNews(int pkID)
		{
			GetData a = new GetData();
			DataSet ds = a.GetPublicNewsByPkId(pkID);
			// Only the first row is used; an empty result throws here and is handled by the
			// caller's catch.
			DataRow dr = ds.Tables[0].Rows[0];
			lblIntactTitle.Text = dr["intactTitle"].ToString();
			lblSubheading.Text = dr["subheading"].ToString();
			lblAuthor.Text = dr["author"].ToString();
			lblUpdateTime.Text = dr["updateTime"].ToString();
			lblContent.Text = dr["content"].ToString();
		}

		#region Web 窗体设计器生成的代码
        protected System.Web.UI.HtmlControls.HtmlForm frmNews;
        protected System.Web.UI.WebControls.Label lblIntactTitle;
		protected System.Web.UI.WebControls.Label lblSubheading;
		protected System.Web.UI.WebControls.Label lblAuthor;
        protected System.Web.UI.WebControls.Label lblUpdateTime;
		protected System.Web.UI.WebControls.Label lblContent;
        protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
		}
		#endregion
	}
}
