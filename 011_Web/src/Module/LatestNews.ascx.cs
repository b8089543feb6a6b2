/*
 * Renders one category's published news items through a repeater. Page_Load must call getAparams
 * before init, because init reads every setting that getAparams copies into fields from the
 * itemParameters text. init fetches one page of rows, adds string columns for display, and fills
 * each row with a link, an encoded title and HTML badge fragments chosen by those settings, then
 * binds the view. After loading, the markup can read Width, showMore and showflagPic from this
 * control.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataAccess;
using Common;

namespace Web.Module
{
	public class LatestNews:ModuleBase
	{
		protected Repeater latestNewsRepeater;
		protected TextBox itemParameters;

		protected int num;

		protected string Width;
		protected string flagPic;
		protected int CurrentPage;
		/// <summary>
		/// Zero means the list is not paged: init then asks for num rows, and the "more" link may
		/// be built.
		/// </summary>
		protected int PageSize;
		protected int layoutTemplateId;
		protected int bigClassPkId;
		protected string newImageVar;
		protected string hotImageVar;
		protected string topImageVar;
		protected string topMoreInfoImageVar;
		protected int userIntercept;
		protected int interceptNums;
		protected string newListTitle;
		protected int enableFlag;
		protected int enableNews;
		protected int enableHot;
		protected int enableTop;
		protected int enableMore;
		protected int enableClick;
		protected int enableReleaseTime;
		protected int enableDepartment;
		protected string showflagPic;
		protected string NewsTarget;
		protected string showMore;
		private int menuId;
		protected string latestNewsCss;
		protected string nsyName;
		/// <summary>
		/// If the first character is "1", the category label is hidden on every row. The second
		/// character, if it is a digit, is the sort order passed to the query.
		/// </summary>
		protected string contributeSortType;

		protected void Page_Load(object sender,System.EventArgs e)
		{
			getAparams();
			init();
		}

		private void init()
		{
			GetData oData=new GetData();
			DataSet ds=new DataSet();

			// For example, PageSize 0 with num 8 fetches 8 rows, and PageSize 20 fetches 20
			// whatever num is.
			int pageSize;
			if(PageSize==0)
				pageSize=num;
			else
				pageSize=PageSize;

      // If contributeSortType has fewer than two characters or a non-digit second character, the
      // exception is swallowed and sortType stays 1.
      int sortType = 1;
      try
      {
        sortType =Convert.ToInt32(contributeSortType.Substring(1,1));
      }
      catch 
      {
                
      }

			ds=oData.LatestNewsByPassed(GradeId,-1,CurrentPage,pageSize,1,bigClassPkId,sortType);
			
			DataView dv=new DataView();
			dv.Table=ds.Tables["table"];
			// Columns added by name are string-typed, and they must exist before the loop below
			// writes into every row.
			dv.Table.Columns.Add("newHref");
			dv.Table.Columns.Add("newTip"); 
			dv.Table.Columns.Add("newsLiCss");
			dv.Table.Columns.Add("enableNews");
			dv.Table.Columns.Add("enableHot");
			dv.Table.Columns.Add("enableTop");
			dv.Table.Columns.Add("enableClick");
			dv.Table.Columns.Add("enableReleaseTime");
			dv.Table.Columns.Add("enableDepartment");
			dv.Table.Columns.Add("enableLock");
			dv.Table.Columns.Add("target");
			dv.Table.Columns.Add("aCss");

            // The link is built only for an unpaged list with a layout template and enableMore
            // set. enableMore 1 places it top right, and any other non-zero value places it bottom
            // right.
            if (PageSize == 0 && layoutTemplateId != 0 && enableMore!=0)
            {
				if(topMoreInfoImageVar.Trim()=="")
					topMoreInfoImageVar="更多&gt;&gt;";

				string showPosition="";
				if(enableMore==1)
					showPosition="rightTop";
				else
					showPosition="rightBottom";

                // Any '#' in the label is turned into '='; the label is not HTML-encoded here.
                showMore = "<div class=\"nsy-newsMore\"><a class=\"nsy-aMore " + showPosition + "\" target=\"_blank\" href=\"" + PathPrefix + "moreInfo.aspx?menuId=" + menuId.ToString() + "\" >" + topMoreInfoImageVar.Replace('#', '=') + "</a></div>";
			}
			else
				showMore="";

			if(Config.newsOpenMode==1)
				NewsTarget="_blank";
			else
				NewsTarget="_self";

			foreach(DataRowView dr in dv)
			{
				dr.Row["target"]=NewsTarget;
				// The tooltip keeps the full original title, taken before the subheading swap and
				// the truncation below.
				dr.Row["newTip"]=HttpUtility.HtmlEncode(dr.Row["intactTitle"].ToString());
				
				if(dr.Row["useSubHeading"].ToString().Trim()=="1")
					dr.Row["intactTitle"]=dr.Row["subheading"].ToString();

				// The limit passed to GetSubStringNew is twice interceptNums. For example, with
				// interceptNums 10, a 15-character title is cut with a limit of 20 and gets "…"
				// appended.
				if(userIntercept==1&&dr.Row["intactTitle"].ToString().Length>interceptNums)
					dr.Row["intactTitle"]=GetSubStringNew(dr.Row["intactTitle"].ToString().Trim(),interceptNums*2)+"…";

				// Encoding runs after truncation, so the cut counts raw characters and cannot
				// split an entity such as &amp;.
				dr.Row["intactTitle"]=HttpUtility.HtmlEncode(dr.Row["intactTitle"].ToString());                                

				// An empty contributeSortType falls to the else branch, so the label is shown.
				if(contributeSortType.Length>0&&contributeSortType.Substring(0,1)=="1")
				{
					dr.Row["BigClassName"]="";
				}
				else
				{
					dr.Row["BigClassName"]="<span class=\"nsy-latestNews-lm\" >["+dr.Row["BigClassName"].ToString()+"]</span>";
				}

				if(dr.Row["useListTitle"].ToString().Trim()=="1")
				{
					dr.Row["newsLiCss"]=" nsy-newsListTitle";
					if(dr.Row["listTitle"].ToString()==""||dr.Row["listTitle"].ToString()=="http://")
						dr.Row["newHref"]="#";
					else
						dr.Row["newHref"]=dr.Row["listTitle"].ToString();

					dr.Row["aCss"]="nsy-newsListTitle";
				}

				else
				{
					dr.Row["aCss"]="nsy-latestNewsTitle";
					// A static page path is used only when the site-wide mode is 2 and this row
					// has isStatic "1". Otherwise the link goes to the dynamic page by pkId.
					if(Config.IsStatic==2&& dr.Row["isStatic"].ToString()=="1")
					{
						dr.Row["newHref"]=this.PathPrefix+"news/"+ dr.Row["staticurl"];
					}
					else
						dr.Row["newHref"]=PathPrefix+"newsInfo.aspx?pkId="+dr.Row["pkId"];
				}
					

				// newsLiCss builds up space-separated classes, e.g. " nsy-newsListTitle
				// nsy-newsLatest nsy-newsHot" when all three apply.
				if(enableNews==1)
				{
					DateTime converDate=Convert.ToDateTime(dr.Row["updateTime"].ToString());
					TimeSpan ts=DateTime.Now-converDate;
					// With showNewHours 24, an item updated 5 hours ago is marked. An item with a
					// future updateTime has negative hours and is not marked.
					if(ts.TotalHours>0 && ts.TotalHours<=Convert.ToDouble(Config.showNewHours))
					{
						dr.Row["newsLiCss"]=dr.Row["newsLiCss"]+" nsy-newsLatest";
						if(newImageVar.ToString().Trim()!="")
							dr.Row["enableNews"]="<img alt=\"最新\" class=\"nsy-newsLatest\" src=\""+newImageVar+"\" />";
						else
							dr.Row["enableNews"]="<span class=\"nsy-newsLatest\">最新</span>";
					}
					else
					{
						dr.Row["newsLiCss"]=dr.Row["newsLiCss"];
						dr.Row["enableNews"]="";
					}
				}
				else
				{
					dr.Row["newsLiCss"]=dr.Row["newsLiCss"];
					dr.Row["enableNews"]="";
				}

				if(enableHot==1)
				{
					// An item counts as hot when its click count is at least Config.showHotClick.
					if(Convert.ToInt32(dr.Row["click"].ToString().Trim())>=Config.showHotClick)
					{
						dr.Row["newsLiCss"]=dr.Row["newsLiCss"]+" nsy-newsHot";
						if(hotImageVar!="")
							dr.Row["enableHot"]="<img alt=\"最热\" class=\"nsy-newsHot\" src=\""+hotImageVar+"\" />";
						else
							dr.Row["enableHot"]="<span class=\"nsy-newsHot\">最热</span>";
					}
					else
					{
						dr.Row["newsLiCss"]=dr.Row["newsLiCss"];
						dr.Row["enableHot"]="";
					}
				}
				else
				{
					dr.Row["newsLiCss"]=dr.Row["newsLiCss"];
					dr.Row["enableHot"]="";
				}

				if(enableTop==1)
				{
					if(Convert.ToInt32(dr.Row["isTop"].ToString().Trim())==1)
					{
						dr.Row["newsLiCss"]=dr.Row["newsLiCss"]+" nsy-newsTop";
						if(topImageVar!="")
							dr.Row["enableTop"]="<img alt=\"置顶\" class=\"nsy-newsTop\" src=\""+topImageVar+"\" />";
						else
							dr.Row["enableTop"]="<span class=\"nsy-newsTop\">置顶</span>";
					}
					else
					{
						dr.Row["newsLiCss"]=dr.Row["newsLiCss"];
						dr.Row["enableTop"]="";
					}
				}
				else
				{
					dr.Row["newsLiCss"]=dr.Row["newsLiCss"];
					dr.Row["enableTop"]="";
				}
				
				if(enableClick==1)
					dr.Row["enableClick"]="<span class=\"nsy-newsClick\">"+ dr.Row["click"] +"</span>";
				else
					dr.Row["enableClick"]="";

				// Any positive enableReleaseTime is passed on to ConvertDate as the format choice.
				if(enableReleaseTime>0)
				{
					string tempDateTime=ConvertDate(dr.Row["updateTime"].ToString(),enableReleaseTime);
					dr.Row["enableReleaseTime"]="<span class=\"nsy-newsTime\">"+tempDateTime+"</span>";
				}
				else
					dr.Row["enableReleaseTime"]="";

				if(enableDepartment==1)
					dr.Row["enableDepartment"]="<span class=\"nsy-newsDepartment\">"+ dr.Row["Department"] +"</span>";
				else
					dr.Row["enableDepartment"]="";

				// Rows with a positive gate value get a lock icon.
				if(Convert.ToInt32(dr.Row["gate"])>0)
        {
          dr.Row["enableLock"]="<img alt=\"lock\" class=\"nsy-newsLock\" src=\"/images/resfile/lock.gif\" />";
        }
				else
					dr.Row["enableLock"]="";
			}

			// Otherwise showflagPic keeps whatever value it already had.
			if(enableFlag==1&&flagPic.ToString().Trim()!="")
				showflagPic="<img alt=\"\" class=\"nsy-newsFlag\" src=\""+flagPic+"\" />";

			latestNewsRepeater.DataSource=dv;
			latestNewsRepeater.DataBind();
		}

		private void getAparams()
		{
			Hashtable htAparams=getAparamsBase(itemParameters.Text.Trim());

			// A numeric width gets a px suffix, e.g. "300" becomes "300px", while "auto" is kept
			// as is.
			Width=htAparams["width"].ToString();
			if(Width!="auto")
				Width+="px";
			
			bigClassPkId=Convert.ToInt32(htAparams["bigClassId"]);
			num=Convert.ToInt32(htAparams["recorderNum"]);
			layoutTemplateId=Convert.ToInt32(htAparams["layoutTemplateId"]);
			flagPic=htAparams["flagPic"].ToString();
			newImageVar=htAparams["newImageVar"].ToString();
			hotImageVar=htAparams["hotImageVar"].ToString();
			topImageVar=htAparams["topImageVar"].ToString();
			topMoreInfoImageVar=htAparams["topMoreInfoImageVar"].ToString();
			CurrentPage=Convert.ToInt32(htAparams["currentPage"].ToString());
			PageSize=Convert.ToInt32(htAparams["pageSize"].ToString());
			userIntercept=Convert.ToInt32(htAparams["userIntercept"].ToString());
			interceptNums=Convert.ToInt32(htAparams["interceptNums"].ToString());
			enableFlag=Convert.ToInt32(htAparams["ef"].ToString());
			menuId=Convert.ToInt32(htAparams["menuId"]);
			enableNews=Convert.ToInt32(htAparams["en"].ToString());
			enableHot=Convert.ToInt32(htAparams["eh"]);
			enableTop=Convert.ToInt32(htAparams["et"]);
			enableMore=Convert.ToInt32(htAparams["em"]);
			enableClick=Convert.ToInt32(htAparams["ec"]);
			enableReleaseTime=Convert.ToInt32(htAparams["ert"]);
			enableDepartment=Convert.ToInt32(htAparams["ed"]);
			nsyName=htAparams["name"].ToString();
			latestNewsCss=htAparams["cssname"].ToString();
			contributeSortType=htAparams["contributeSortType"].ToString();
		}
	}
}
