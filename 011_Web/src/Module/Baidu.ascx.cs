/*
 * Reads the module's width from its parameter text on each load and exposes it as a raw string for
 * the markup.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataAccess;

namespace Web.Module
{
	/// <summary>
	///		moduleList 的摘要说明。
	/// </summary>
	public partial  class Baidu : ModuleBase
	{
		protected System.Web.UI.WebControls.TextBox itemParameters;
		public string Width;
		protected void Page_Load(object sender, System.EventArgs e)
		{
			getAparams();
		}
		private void getAparams()
		{
            Hashtable aparams = getAparamsBase(itemParameters.Text.Trim()); 
			// Width is copied as given, with no "px" suffix or "auto" handling, and a missing
			// width key makes ToString throw.
			Width = aparams["width"].ToString();
		}
		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
		}
		#endregion
	}
}
