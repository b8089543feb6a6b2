/*
 * Renders image news items for one category through a repeater. Page_Load runs getAparams to copy
 * the module settings into fields, then init fetches one page of image news, adds string display
 * columns and fills each row with a link URL, encoded title, image size and badge HTML before
 * binding. It follows the same badge rules as the plain news list but keeps the link in mediaUrl.
 * It has no lock, target or category-label handling.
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
	public class mediaNews : ModuleBase
	{
		#region 变量声明
		protected Repeater mediaNewsRepeater;
		protected TextBox itemParameters;
		public int num;

		public string Width;
		public string flagPic;
		public int CurrentPage;
		public int PageSize;
		public int layoutTemplateId;
		public int bigClassPkId;
		protected string mediaNewsCss;
		protected string nsyName;
		protected string newImageVar;
		protected string hotImageVar;
		protected string topImageVar;
        protected string topMoreInfoImageVar; 
		protected string newListTitle;
		protected int enableNews;
		protected int enableHot;
		protected int enableTop;
		protected int enableMore;
		protected int enableClick;
		protected int enableReleaseTime;
		protected int enableDepartment;
		protected string showflagPic;
		protected string NewsTarget;
		protected int NewsTip;
		protected string showMore;
        protected int isRandom;
        protected int imgWidth;
        protected int imgHeight;
        protected string menuId;
		#endregion
		
        #region URL参数
		private void getAparams()
		{
			Hashtable htAparams=getAparamsBase(itemParameters.Text.Trim());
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
            topMoreInfoImageVar = htAparams["topMoreInfoImageVar"].ToString();
			CurrentPage=Convert.ToInt32(htAparams["currentPage"].ToString());
			PageSize=Convert.ToInt32(htAparams["pageSize"].ToString());			
			enableNews=Convert.ToInt32(htAparams["en"].ToString());
			enableHot=Convert.ToInt32(htAparams["eh"]);
			enableTop=Convert.ToInt32(htAparams["et"]);
			enableMore=Convert.ToInt32(htAparams["em"]);
			enableClick=Convert.ToInt32(htAparams["ec"]);
			enableReleaseTime=Convert.ToInt32(htAparams["ert"]);
			enableDepartment=Convert.ToInt32(htAparams["ed"]);
			nsyName=htAparams["name"].ToString();
			mediaNewsCss=htAparams["cssname"].ToString();
            // The whole contributeSortType value is parsed as one integer and passed to the query
            // as its last argument.
            isRandom = Convert.ToInt32(htAparams["contributeSortType"]);
            imgWidth = Convert.ToInt32(htAparams["imgWidth"].ToString());
            imgHeight = Convert.ToInt32(htAparams["imgHeight"].ToString());
            // menuId is kept as a string and inserted directly into the "more" link.
            menuId = htAparams["menuId"].ToString();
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

			// PageSize 0 means unpaged: num rows are fetched, e.g. num 6 fetches 6.
			int pageSize;
			if(PageSize==0)
				pageSize=num;
			else
				pageSize=PageSize;

            ds = oData.NewsByBigClassIdAndisImageNewsAndPassed(GradeId, -1, bigClassPkId, CurrentPage, pageSize, isRandom);
			DataView dv=new DataView();
			dv.Table=ds.Tables["table"];
			dv.Table.Columns.Add("newTip"); 
			dv.Table.Columns.Add("mediaNewsLiCss");
			dv.Table.Columns.Add("enableNews");
			dv.Table.Columns.Add("enableHot");
			dv.Table.Columns.Add("enableTop");
			dv.Table.Columns.Add("enableClick");
			dv.Table.Columns.Add("enableReleaseTime");
			dv.Table.Columns.Add("enableDepartment");
            dv.Table.Columns.Add("mediaUrl");

            // The "more" link appears only for an unpaged list with a layout template and
            // enableMore set. enableMore 1 places it top right, and any other non-zero value
            // places it bottom right.
            if (PageSize == 0 && layoutTemplateId != 0 && enableMore != 0)
            {
				if(topMoreInfoImageVar.Trim()=="")
					topMoreInfoImageVar="更多&gt;&gt;";

				string showPosition="";
				if(enableMore==1)
					showPosition="rightTop";
				else
					showPosition="rightBottom";

                showMore = "<div class=\"nsy-mediaNewsMore\"><a class=\"nsy-aMore " + showPosition + "\" target=\"_blank\" href=\"" + PathPrefix + "moreInfo.aspx?menuId=" + menuId + "\" >" + topMoreInfoImageVar.Replace('#', '=') + "</a></div>";
			}
            else
                showMore = "";

			foreach(DataRowView dr in dv)
			{
				// The tooltip is the original title before the subheading swap, and it is not
				// HTML-encoded.
				dr.Row["newTip"]=dr.Row["intactTitle"];

					if(dr["useSubHeading"].ToString()=="1")
						dr["intactTitle"]=dr["subheading"].ToString();

					if(dr["useListTitle"].ToString()=="1")
					{
						// Only an empty list-title URL becomes "#". Otherwise a static page is
						// used when the site mode is 2 and the row is static, else the dynamic
						// page by pkId.
						if(dr["listTitle"].ToString()=="")
							dr["mediaUrl"]="#";
						else
							dr["mediaUrl"]=dr["listTitle"].ToString();
					}
                    else if (Config.IsStatic == 2 && dr["isStatic"].ToString() == "1")
                    {
                        dr["mediaUrl"] = PathPrefix + "news/" + dr["staticurl"].ToString();
                    }                                                
                    else                    
						dr["mediaUrl"]=PathPrefix+"newsInfo.aspx?pkId="+dr["pkId"].ToString();

				// Encoding happens after the subheading swap, so either title source is encoded
				// once.
				dr["intactTitle"]=HttpUtility.HtmlEncode(dr["intactTitle"].ToString());
                
				// A blank image name falls back to the placeholder picture path.
				if(dr["imageName"].ToString().Trim()=="")
					dr["imageName"]="../images/uploadfiles/nopic.gif";

				// The width and height columns are not added above, so they must already be in the
				// query result; every row gets the configured image size.
				dr["width"]=imgWidth.ToString();
                dr["height"] = imgHeight.ToString();
 
				if(enableNews==1)
				{
					DateTime converDate=Convert.ToDateTime(dr.Row["updateTime"].ToString());
					TimeSpan ts=DateTime.Now-converDate;
					// With showNewHours 48, an item updated 30 hours ago is marked. An item with a
					// future updateTime gives negative hours and is not marked.
					if(ts.TotalHours>0 && ts.TotalHours<=Convert.ToDouble(Config.showNewHours))
					{
						dr.Row["mediaNewsLiCss"]=dr.Row["mediaNewsLiCss"]+" nsy-newsLatest";
						if(newImageVar.ToString().Trim()!="")
							dr["enableNews"]="<img alt=\"最新\" class=\"nsy-newsLatest\" src=\""+newImageVar+"\" />";
						else
							dr["enableNews"]="<span class=\"nsy-newsLatest\">最新</span>";
					}
					else
					{
						dr["mediaNewsLiCss"]=dr["mediaNewsLiCss"] ;
						dr["enableNews"]="";
					}
				}
				else
				{
					dr["mediaNewsLiCss"]=dr["mediaNewsLiCss"] ;
					dr["enableNews"]="";
				}

				if(enableHot==1)
				{
					// An item counts as hot when its click count is at least Config.showHotClick,
					// and " nsy-newsHot" is appended to any classes already set.
					if(Convert.ToInt32(dr["click"].ToString().Trim())>=Config.showHotClick)
					{
						dr.Row["mediaNewsLiCss"]=dr.Row["mediaNewsLiCss"]+" nsy-newsHot";
						if(hotImageVar!="")
							dr["enableHot"]="<img alt=\"最热\" class=\"nsy-newsHot\" src=\""+hotImageVar+"\" />";
						else
							dr["enableHot"]="<span class=\"nsy-newsHot\">最热</span>";
					}
					else
					{
						dr["mediaNewsLiCss"]=dr["mediaNewsLiCss"] ;
						dr["enableHot"]="";
					}
				}
				else
				{
					dr["mediaNewsLiCss"]=dr["mediaNewsLiCss"];
					dr["enableHot"]="";
				}

				if(enableTop==1)
				{
					if(Convert.ToInt32(dr["isTop"].ToString().Trim())==1)
					{
						dr.Row["mediaNewsLiCss"]=dr.Row["mediaNewsLiCss"]+" nsy-newsTop";
						if(topImageVar!="")
							dr["enableTop"]="<img alt=\"置顶\" class=\"nsy-newsTop\" src=\""+topImageVar+"\" />";
						else
							dr["enableTop"]="<span class=\"nsy-newsTop\">置顶</span>";
					}
					else
					{
						dr["mediaNewsLiCss"]=dr["mediaNewsLiCss"] ;
						dr["enableTop"]="";
					}
				}
				else
				{
					dr["mediaNewsLiCss"]=dr["mediaNewsLiCss"] ;
					dr["enableTop"]="";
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
			}

			mediaNewsRepeater.DataSource=dv;
			mediaNewsRepeater.DataBind();
		}
		#endregion
	}
}
