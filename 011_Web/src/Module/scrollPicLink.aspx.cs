/*
 * Renders a list of image links for one category, driven by a parameter string in the
 * itemParameters text box. Page_Load calls getAparams first to fill the fields, then init, which
 * reads bigClassPkId, GradeId, GateId and a row count. init builds and runs a query, adds a
 * ready-made anchor tag to each row and binds the rows to scrollPicLinkRepeater.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Web.Module
{
	public class scrollPicLink : ModuleBase
	{
		protected global::System.Web.UI.WebControls.Repeater scrollPicLinkRepeater;
		protected global::System.Web.UI.WebControls.TextBox itemParameters;
		protected int Width;
		protected int bigClassPkId;
		protected int num;
		protected int currentPage;
		protected int pageSize;
		protected int layoutTemplateId;

		protected int Height;
		protected string scrollPicLinkCss;
		protected string privilioName;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			getAparams();
			init();
        }
        private void GetCssName()
		{
			DataAccess.GetData getData=new DataAccess.GetData();
			DataSet ds;
			// Reads only the first row of the result, so an empty table throws here; column 7
			// supplies the CSS name.
			ds=getData.BigClassByPkId(bigClassPkId);
			this.privilioName=ds.Tables[0].Rows[0]["name"].ToString();
			this.scrollPicLinkCss=ds.Tables[0].Rows[0][7].ToString();
		}


		private void init()
		{
			string LinkInfoimage;
			string strSql;

			int num1;				//数量
			// A pageSize of zero falls back to recorderNum: pageSize 0 with num 8 fetches 8 rows,
			// while pageSize 5 fetches 5.
			if(pageSize==0)
			{
				num1=num;
			}
			else
			{
				num1=pageSize;
			}
			DataAccess.GetData getData=new DataAccess.GetData();
			strSql=getData.LinkByBigClassIdAndPassed(this.GradeId, this.GateId, bigClassPkId, 0, 1, num1);
			
			DataSet ds=getData.FillDataSet(strSql,CommandType.Text,null);
			
			DataView dv=new DataView();
			dv.Table=ds.Tables["table"];
			// The column must exist before the loop so each row can be assigned drv["newHref"] for
			// the repeater template to read.
			dv.Table.Columns.Add("newHref");

			foreach(DataRowView drv in dv)
			{
				LinkInfoimage="<img src=\""+HttpUtility.HtmlAttributeEncode(drv[2].ToString())+"\" width=\""+drv[16].ToString()+"\" height=\""+drv[15].ToString()+"\" />";//图片
				#region 是否启用站点链接
				// A "#" href is replaced in the row itself, so the generated link does nothing
				// when clicked.
				if(drv[3].ToString()=="#")
				{
					drv[3]="javascript:void(0)";
				}

				// A title attribute is added only when the name column is non-empty.
				if(drv[1].ToString().ToString()!="")//链接名称是否为空
				{
					drv["newHref"]="<a class=\"privilio-scrollPicLinkImg\" target=\"_blank\" href=\""+drv[3].ToString()+"\" title=\""+drv[1].ToString()+"\" >"+LinkInfoimage+"</a>";

				}
				else
				{
					drv["newHref"]="<a class=\"privilio-scrollPicLinkImg\" target=\"_blank\" href=\""+drv[3].ToString()+"\" >"+LinkInfoimage+"</a>";

				}
				#endregion 
			}

			scrollPicLinkRepeater.DataSource=dv;
			scrollPicLinkRepeater.DataBind();
		}

		private void getAparams()
		{
			Hashtable htItemParams=this.getAparamsBase(itemParameters.Text.Trim());
			// "auto" maps to 200. A missing key makes ToString throw, and a non-numeric value
			// makes Convert throw.
			if(htItemParams["width"].ToString()=="auto")
			{
				Width=200;
			}
			else
			{
				this.Width=System.Convert.ToInt32(htItemParams["width"]);
			}
			bigClassPkId=System.Convert.ToInt32(htItemParams["bigClassId"]);
			num=System.Convert.ToInt32(htItemParams["recorderNum"]);
			layoutTemplateId=System.Convert.ToInt32(htItemParams["layoutTemplateId"]);
			currentPage=System.Convert.ToInt32(htItemParams["currentPage"].ToString());
			pageSize=System.Convert.ToInt32(htItemParams["pageSize"].ToString());
			// The name and CSS class come from the parameters here, not from the database.
			privilioName=htItemParams["name"].ToString();
			scrollPicLinkCss=htItemParams["cssname"].ToString();
		}
	}
}
