/*
 * Renders a scrolling list of image news for one category through a repeater. Page_Load runs
 * getAparams first, which fills the fields from the item parameter text, and then init, which
 * needs those fields. init queries the news, gives each row a tooltip, link, image size and
 * fallback image, and builds the optional more-link markup. The marquee element ids end with the
 * control's ClientID, so several instances on one page get distinct ids.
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
	public class scrollPicNews : ModuleBase
	{
		protected global::System.Web.UI.WebControls.Repeater scrollPicNewsRepeater;
		protected global::System.Web.UI.WebControls.TextBox itemParameters;
		protected int Width;
		protected int bigClassPkId;
		protected int num;
		protected int CurrentPage;
		protected int Department;
		protected int PageSize;
		protected int layoutTemplateId;

		protected int enableMore;		//是否启用更多与标题同行
		protected string showMore;		//更多显示区域
		protected string topMoreInfoImageVar;    //新闻修改页面最上面的超链接图片参数
		protected int NewsTip;			//新闻鼠标停留效果

		protected string scrollPicNewsCss;

		protected string privilioName;
		protected string marqueeDivId;
		protected string marqueeDiv3BoxentId;

		protected int isRandom;
		protected int imgWidth; //图片的宽
		protected int imgHeight;	//图片的高
		protected string menuId;//栏目菜单

		protected void Page_Load(object sender, System.EventArgs e)
		{
			getAparams();
			init();
        }

		private void init()
		{
			DataAccess.GetData getData=new DataAccess.GetData();
			DataSet ds=new DataSet();
			//新闻信息型新闻
			int newsNum;
			// A pageSize of 0 means no paging, so recorderNum sets the count; pageSize 0 with
			// recorderNum 8 fetches 8 rows, and pageSize 10 fetches 10.
			if(PageSize==0)
			{
				newsNum=num;
			}
			else
			{
				newsNum=PageSize;
			}
			ds=getData.NewsByBigClassIdAndisImageNewsAndPassed(this.GradeId, -1, bigClassPkId, CurrentPage, newsNum,isRandom);
			
			DataView dv=new DataView();
			dv.Table=ds.Tables["table"];
			// The added columns let the repeater bind the tooltip and link URL that are computed
			// for each row.
			dv.Table.Columns.Add("newTip");
			dv.Table.Columns.Add("aurl");

			// The more link appears only on an unpaged list inside a layout template with em set;
			// em 1 puts it top right, and any other nonzero value puts it bottom right.
			if(PageSize==0 && layoutTemplateId!=0 && enableMore!=0)
			{
				if(topMoreInfoImageVar.Trim()=="")
				{
					topMoreInfoImageVar ="更多&gt;&gt;";
				}
				string strBlock="";
				if(enableMore==1)
				{
					strBlock="rightTop";
				}
				else
				{
					strBlock="rightBottom";
				}
				showMore="<div class=\"privilio-scrollPicNewsMore\" style=\"width:"+Width+"px;\" ><a class=\"privilio-aMore "+strBlock+"\" target=\"_blank\" href=\""+this.PathPrefix+"moreInfo.aspx?menuId="+this.menuId+"\" >"+topMoreInfoImageVar.Replace('#','=')+"</a></div>";
			}
			else
			{
				showMore="";
			}
			

			//新闻鼠标停留效果点
			if (Common.Config.IsShowinfo)
			{
				NewsTip = 1;
			}
			else
			{
				NewsTip = 0;
			}
			// The edits go into the underlying rows, so the repeater bound to this view below sees
			// every change.
			foreach(DataRowView drv in dv)
			{
				//新闻鼠标停留效果点
				if (NewsTip == 1)
				{
					drv.Row["newTip"] = HttpUtility.HtmlEncode("发表时间：" + drv.Row["updateTime"].ToString() + "  作者：" + drv.Row["Author"].ToString() + "  访问次数：" + drv.Row["click"].ToString());
				}
				else
				{
					// The tooltip reads intactTitle before the subheading may replace it, so it
					// keeps the full title.
					drv.Row["newTip"] = HttpUtility.HtmlEncode(drv.Row["intactTitle"].ToString());
				}
				//使用副标题

				if (drv["useSubHeading"].ToString()=="1")
				{
					drv["intactTitle"] = drv["subheading"].ToString();
				}
				
				//是否启用站点链接
				if (drv["useListTitle"].ToString() == "1")
				{
					if (drv["listTitle"].ToString() == "" || drv["listTitle"].ToString() == "http://")
					{
						drv["aurl"] = "#";
					}
					else
					{
						drv["aurl"] = drv["listTitle"].ToString();
					}
				}
				else
				{
					// A static page is linked only when the site-wide IsStatic setting is 2 and
					// the row is flagged static; otherwise the link goes to the newsInfo page.
					if (Common.Config.IsStatic == 2 && drv["isStatic"].ToString() == "1")
					{
						drv["aurl"] = this.PathPrefix + "news/" + drv["staticurl"].ToString();
					}
					else
					{
						drv["aurl"] = this.PathPrefix + "newsInfo.aspx?pkId=" + drv["pkId"].ToString();
					}
				}

				//图片大小
				drv["width"] = imgWidth.ToString();
				drv["height"] = imgHeight.ToString();
				// Rows without an image fall back to a default picture path.
				if (drv["imageName"].ToString() == "")
				{
					drv["imageName"] = "../images/uploadfiles/nopic.gif";
				}

			}

			scrollPicNewsRepeater.DataSource=dv;
			scrollPicNewsRepeater.DataBind();
		}

        private void getAparams()
		{
			Hashtable htItemParams=this.getAparamsBase(itemParameters.Text.Trim());

			//高度和宽度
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
			topMoreInfoImageVar=htItemParams["topMoreInfoImageVar"].ToString();
			//翻页
			CurrentPage=System.Convert.ToInt32(htItemParams["currentPage"].ToString());
			PageSize=System.Convert.ToInt32(htItemParams["pageSize"].ToString());

			enableMore=System.Convert.ToInt32(htItemParams["em"]);
			//拾取参数

			privilioName=htItemParams["name"].ToString();

			scrollPicNewsCss=htItemParams["cssname"].ToString();

			//鼠标上下滚动的滚动框

			if(scrollPicNewsCss=="privilio-scrollPicNews01")
			{
				marqueeDivId="MarqueeDiv01"+this.ClientID;
				marqueeDiv3BoxentId="MarqueeDiv3BoxentId01"+this.ClientID;
			}
			else if(scrollPicNewsCss=="privilio-scrollPicNews02")
			{
				marqueeDivId="MarqueeDiv02"+this.ClientID;
				marqueeDiv3BoxentId="MarqueeDiv3BoxentId02"+this.ClientID;
			}
			else
			{
				scrollPicNewsCss="privilio-scrollPicNews01";
				marqueeDivId="MarqueeDiv01"+this.ClientID;
				marqueeDiv3BoxentId="MarqueeDiv3BoxentId01"+this.ClientID;
			}
			isRandom =Convert.ToInt32(htItemParams["contributeSortType"]);
			imgWidth =Convert.ToInt32(htItemParams["imgWidth"].ToString());
			imgHeight =Convert.ToInt32(htItemParams["imgHeight"].ToString());
			menuId=htItemParams["menuId"].ToString();
		}
	}
}
