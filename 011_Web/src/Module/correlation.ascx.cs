/*
 * Shows news related to the current item by title and subheading keywords. It builds SQL from the
 * '|'-separated keyword list, runs it with NewsByAbout, gives each row a link, and binds the rows
 * to a repeater. Keywords and the current news id come from the parameters on the first load only;
 * postbacks do no work.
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
	///		correlation 的摘要说明。
	/// </summary>
	public partial  class correlation : ModuleBase
	{
		protected System.Web.UI.WebControls.Repeater aboutInfoShow;
		protected System.Web.UI.WebControls.Label noAboutInfo;
		protected  System.Web.UI.WebControls.TextBox itemParameters;
        public string width;
		public int height;

		/// <summary>
		/// num is never set from parameters, so at most 7 related items are queried.
		/// </summary>
		public  int num=7;
		public int newsId=10;
		protected string aboutContent="";

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				getAparams();
				about(aboutContent);
			}
		}
		private void about(string aboutInfo)
		{
			DataSet ds=new DataSet();
			GetData gd =new GetData();
			ds=gd.NewsByAbout(getAboutSql(aboutInfo));
			
			// With no matching rows, the repeater is hidden and the noAboutInfo label is left as
			// it is.
			if(ds.Tables["table"].Rows.Count!=0)
			{
				DataView dataview=new DataView();
				dataview.Table=ds.Tables["table"];
				dataview.Table.Columns.Add("newHref");
				foreach (DataRowView row in dataview)
				{
					// When useSubHeading is "1", the subheading replaces the title, and the result
					// is HTML-encoded.
					if(row["useSubHeading"].ToString().Trim()=="1")
					{
						row["intactTitle"]=row["subheading"].ToString();
					} 
					row["intactTitle"]=System.Web.HttpUtility.HtmlEncode(row["intactTitle"].ToString());					
					if(row["useListTitle"].ToString().Trim()=="1")
					{
						if(row["listTitle"].ToString()=="" || row["listTitle"].ToString()=="http://")
						{
						    row["newHref"]="#";					
						}
						else
						{
                            row["newHref"]=row["listTitle"].ToString();
						}
					}
					else
					{
                        //如果是开启静态模式，并且是静态页就执行
                        if (Common.Config.IsStatic == 2 && row["isStatic"].ToString() == "1")
                            row["newHref"] = PathPrefix + "news/" + row["staticurl"];
                        else
						    row["newHref"]=PathPrefix + "newsInfo.aspx?pkId=" + row["pkId"];
					}
				}
				noAboutInfo.Visible=false;
				aboutInfoShow.DataSource=dataview;
				aboutInfoShow.DataBind();
			}
			else
			{
				aboutInfoShow.Visible=false;		
			}
		}

		/// <summary>
		/// Each non-blank '|' part becomes a group of LIKE tests on intactTitle and subheading, and
		/// the groups are joined with "or". E.g. "rain|flood" matches either word. Results keep
		/// only passed, non-duplicated rows within the grade, with gate not equal to GateId,
		/// excluding newsId, newest pkId first.
		/// </summary>
		private string getAboutSql(string aboutInfo)
		{
			string[] aboutInfos=aboutInfo.Split('|');
			string where="";
			foreach(string str in aboutInfos)
			{
				if(str.Trim()!="")
				{
					if(where!="")
					{
						where=where+" or ";
					}
                    // Single quotes are doubled so a keyword stays inside its SQL string literal.
                    string keyword = str.Trim().Replace("'", "''");
                    where = where + " intactTitle like '%" + keyword + "%' or intactTitle like '%" + keyword + "%' or subheading like '%" + keyword + "%'";
				}
			}
			if(where.Trim()!="")
			{
                aboutInfo = "select top "+ num +" * from news where ("+ where +") and gradeId<="+GradeId+" and gate<>"+GateId+" and passed=1 and pkId<>"+newsId+" and isDuplicated<>1 order by pkId desc";
			}
			else
			{
				// With no keywords, "top 0" makes the query return no rows, so the empty-result
				// branch runs.
				aboutInfo = "select top "+ 0 +" * from news where gradeId<="+GradeId+" and gate<>"+GateId+" and passed=1 and pkId<>"+newsId+" and isDuplicated<>1 order by pkId desc";
			}
			return aboutInfo;
		}

		private void getAparams()
		{
            Hashtable aparams = getAparamsBase(itemParameters.Text.Trim());
			width=aparams["width"].ToString();

			if(width!="auto")
			{
				width=width+"px";
			}

			// A missing height or newsId converts to 0, while a missing about key makes ToString
			// throw.
			height=Convert.ToInt32(aparams["height"]);
			newsId=Convert.ToInt32(aparams["newsId"]);
			aboutContent=aparams["about"].ToString();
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
