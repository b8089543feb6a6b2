/*
 * Shows a category's links in a horizontal DataList whose column count and item width come from
 * the module settings. Page_Load runs getAparams to fill the fields, then init queries the links,
 * rewrites placeholder URLs and binds them.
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
	public class letterLink:ModuleBase
	{
		#region 变量声明
		protected DataList newsGrid;
		protected TextBox itemParameters;
		protected string Width;
		protected int bigClassPkId;		
		protected int pageSize;
		protected int layoutTemplateId;
		protected string letterLinkCss;
		protected string nsyName;
		protected int column;
		protected string TdWidth;
		#endregion

		#region URL参数
		private void getAparams()
		{
			Hashtable htAparams=getAparamsBase(itemParameters.Text.Trim());
			Width=htAparams["width"].ToString();
			if(Width!="auto")
				Width+="px";
            bigClassPkId=Convert.ToInt32(htAparams["bigClassId"]);
            // The recorderNum setting is used here as the number of columns, not a row count.
            column=Convert.ToInt32(htAparams["recorderNum"]);
			layoutTemplateId=Convert.ToInt32(htAparams["layoutTemplateId"]);
            pageSize=Convert.ToInt32(htAparams["pageSize"].ToString());
			nsyName=htAparams["name"].ToString();
        letterLinkCss=htAparams["cssname"].ToString();
			
		}
		#endregion

		#region 页面载入
		protected void Page_Load(object sender, System.EventArgs e)
		{
			getAparams();
			init();
		}
		#endregion

		#region 函数
		private void init()
		{	
			GetData oData=new GetData();
			DataSet ds=new DataSet();

			string sql=oData.LinkByBigClassIdAndPassed(GradeId,GateId,bigClassPkId,0,0,-1);
			ds=oData.FillDataSet(sql,CommandType.Text,null);
			DataView dv=new DataView();
			dv.Table=ds.Tables["table"];
									
			foreach(DataRowView r in dv)
			{			
				// A "#" in the fourth column becomes a no-op javascript URL.
				if(r[3].ToString()=="#")
					r[3]="javascript:void(0)";
			}

			newsGrid.RepeatDirection=RepeatDirection.Horizontal;

			newsGrid.RepeatColumns=column;
            if (Width != "auto")
            {
                // Width was given a px suffix in getAparams, so the suffix is stripped again
                // before parsing to pixels.
                Width = Width.Replace("px","");
                newsGrid.Width = Convert.ToInt32(Width);
            }		   			

			// Each cell gets an equal share, e.g. 3 columns gives Math.Round(100/3m,2) = 33.33%.
			// Zero columns falls back to 20%.
			if(column==0)
				TdWidth="20%";
			else
				TdWidth=Math.Round(100/(decimal)column,2).ToString()+"%";

			newsGrid.ItemStyle.Width=new Unit(TdWidth); 			
			newsGrid.DataSource=dv;
			newsGrid.DataBind();
		}
		#endregion
	}
}
