/*
 * Outputs a stored menu's HTML for the menu id given in the module settings. If the lookup in init
 * throws, the exception is swallowed and menushow keeps its default text.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataAccess;

namespace Web.Module
{
	public class menuLayout : ModuleBase
	{
		protected TextBox itemParameters;
        protected string menuName;
        protected string menushow = "菜单缺少数据";

		protected void Page_Load(object sender, System.EventArgs e)
		{
			getAparams();
			try
			{
				init();
			}
			catch
			{}
		}

        /// <summary>
        /// Defaults to 1, but getAparams overwrites it, and a missing menuId key converts to 0.
        /// </summary>
        protected int menuId = 1;
		private void init()
		{
			GetData oData=new GetData();
			DataSet ds=new DataSet();

            ds = oData.MenuSetByPkId(menuId);
            DataRow dr = ds.Tables["table"].Rows[0];
            menushow = dr["menulist"].ToString();
		}
		
		private void getAparams()
		{
			Hashtable htAparams=getAparamsBase(itemParameters.Text.Trim());
			menuId=Convert.ToInt32(htAparams["menuId"]);
		}
	}
}
