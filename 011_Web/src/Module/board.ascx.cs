/*
 * Shows the bulletin content of a column for the current grade and gate by concatenating every
 * returned row's boardContent into one label. Paging buttons are stripped from the content first.
 * Width, title and CSS class come from the module parameters.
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
	/// <summary>
	/// ad 的摘要说明。
	/// </summary>
	public partial  class board : ModuleBase
	{
		protected  System.Web.UI.WebControls.Label boardshow;
		protected  System.Web.UI.WebControls.TextBox itemParameters;
		
		
		protected string Width;
        protected int bigClassPkId;
		protected string boardCss;
		protected string nsyName;	//模块标题名称
		protected void Page_Load(object sender, System.EventArgs e)
		{
			getAparams();
        
            init();
		}

		private void init()
		{
		    DataSet ds=new DataSet();
			GetData gd=new GetData();
		    ds=gd.BoardByBigClassIdAndPassed(GradeId,GateId,bigClassPkId);
			if(ds.Tables["table"].Rows.Count!=0)
			{
				DataView dataview=new DataView();
				dataview.Table=ds.Tables["table"];
				boardshow.Text="";
				// Removes each button element whose id is ZDSOFTPAGINGTAG, ignoring case. Without
				// the Singleline option, '.' does not cross line breaks, so only buttons written
				// on one line are removed.
				System.Text.RegularExpressions.Regex regb = new System.Text.RegularExpressions.Regex(@"<button.*?id=""ZDSOFTPAGINGTAG"".*?</button>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				foreach (DataRowView row in dataview)
				{
					row["boardContent"] = regb.Replace(row["boardContent"].ToString(), string.Empty);
					// Rows are appended in the order the query returns them, with no separator
					// between them.
					if(boardshow.Text=="")
						boardshow.Text=row["boardContent"].ToString();
					else
						boardshow.Text=boardshow.Text+row["boardContent"].ToString();
				}
			}
		}

		private void getAparams()
		{
            Hashtable aparams = getAparamsBase(itemParameters.Text.Trim());

			Width=aparams["width"].ToString();

			// Any value other than "auto" gets "px" appended, e.g. "250" becomes "250px".
			if(Width!="auto")
			{
				Width=Width+"px";
			}

            bigClassPkId = Convert.ToInt32(aparams["bigClassId"]);
			nsyName = aparams["name"].ToString();
            
			boardCss=aparams["cssname"].ToString();
		}
	}
}
