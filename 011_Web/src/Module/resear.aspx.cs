/*
 * Shows one survey for a module. Page_Load reads the module settings, then init loads survey rows
 * for bigClassPkId, binds them as options of the sati radio list and sets the title from the first
 * row. When no rows exist, it shows a notice and hides the options panel.
 */
using System;
using System.Collections;

namespace Web.Module
{
	/// <summary>
	/// 调查模块
	/// </summary>
	public class resear : ModuleBase
	{
		#region 字段定义
        protected System.Web.UI.WebControls.Label title;
        protected System.Web.UI.WebControls.RadioButtonList sati;
        protected System.Web.UI.WebControls.Panel Panel1;
        protected System.Web.UI.WebControls.TextBox itemParameters;
		
        protected string Width;
		
		protected int bigClassPkId;//模块中设置的要显示调查的大类的Id
		protected int num;//模块中设置的要显示的总数
		protected int CurrentPage;
		protected int PageSize;
		protected string id;
		protected int count;
		public int layoutTemplateId;//模块Id		
		protected string researCss;
		#endregion
		
		#region Page_Load
		protected void Page_Load(object sender, System.EventArgs e)
		{
			getAparams();
			
			init();
		}
		#endregion
		#region init()
		//绑定调查选项
		private void init()
		{
			System.Data.DataSet ds = new System.Data.DataSet();
            DataAccess.GetData getData = new DataAccess.GetData();
            ds = getData.ResearByBigClassId(bigClassPkId);
			sati.DataSource= ds;
			
			// count keeps the number of survey rows in a protected field; zero means no survey
			// exists for this class.
			count =ds.Tables["table"].Rows.Count;
			if (count== 0)
			{	
				title.Text="尚未输入调查主题！";
				Panel1.Visible=false;
			}
			else
			{
				// Only the first row's title is used, trimmed, as the survey heading.
				title.Text=ds.Tables["table"].Rows[0]["title"].ToString().Trim(); 
			}
			
			// Binding the whole page also fills sati from the DataSource set above.
			this.DataBind();
			// Set after DataBind, which rebuilds the list items, so the survey starts with no
			// option chosen.
			sati.SelectedIndex=-1;
		}
		#endregion
		
		#region getAparams();
		private void getAparams()
		{
			Hashtable ht = getAparamsBase(itemParameters.Text.Trim());
			Width = ht["width"].ToString();
            if (Width != "auto")
            {
                Width = Width + "px";
            }
            bigClassPkId = Convert.ToInt32(ht["bigClassId"]);
			num = Convert.ToInt32(ht["recorderNum"]);
			layoutTemplateId = Convert.ToInt32(ht["layoutTemplateId"]);

            // id is read through ToString, so the settings must include an id key.
            id = ht["id"].ToString();
        }
		#endregion

    }
}
