/*
 * Renders a vertically scrolling list of news headlines for one category through a repeater.
 * Page_Load must call getAparams before init, because init reads every field that getAparams sets.
 * init fetches the rows and adds display columns. It fills them for each row with the target,
 * tooltip, shortened title, link, CSS classes and HTML badges for latest, hot, top, click count,
 * time, department and lock, each switched by a flag parsed from the item parameters. Site-wide
 * settings in Common.Config decide the open mode, the tooltip content, static linking and the
 * latest and hot thresholds.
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
	public class scrollUpNews : ModuleBase
	{
		protected global::System.Web.UI.WebControls.Repeater scrollUpNewsRepeater;
		protected global::System.Web.UI.WebControls.TextBox itemParameters;
		public int Width;
		public int Height;
		public int num;
		public string flagPic;
		public int CurrentPage;
		public int PageSize;
		public int layoutTemplateId;
		public int bigClassPkId;

		protected string scrollUpNewsCss;
		protected string privilioName;

		protected int userIntercept;	//风格拾取：使用标题截取
		protected int interceptNums;		//风格拾取：标题截取长度
		protected string newListTitle;	//风格拾取：使用纯标题链接

		//标示图片
		protected string newImageVar;		//新闻样式：标记新闻图片

		protected string hotImageVar;		//新闻样式：标记热键图片

		protected string topImageVar;		//新闻样式：标记置顶图片

		protected string topMoreInfoImageVar;    //新闻修改页面最上面的超链接图片参数

		protected int enableFlag;		//新闻样式：是否使用新闻小图标
		protected int enableNews;		//新闻样式：是否启用标记新闻图片
		protected int enableHot;		//新闻样式：是否启用标记热键图片
		protected int enableTop;		//新闻样式：是否启用标记置顶图片
		protected int enableMore;		//是否启用更多与标题同行

		protected int enableClick;	//新闻样式：是否启用点击率显示

		protected int enableReleaseTime;	//新闻样式：是否启用发布时间显示
		protected int enableDepartment;	//是否启用发表单位显示
		protected string showflagPic;

		protected string NewsTarget;		//新窗口等打开方

		protected int NewsTip;		//新闻鼠标停留效果
		
		//新增2008年5月19日
		protected string showMore;		//更多显示区域
		protected string menuId;
		protected void Page_Load(object sender, System.EventArgs e)
		{
			getAparams();
			init();
        }

		private void init()
		{
			DataAccess.GetData getData=new DataAccess.GetData();
			DataSet ds=new DataSet();			//新闻信息型新闻
			int num1;				//数量
			// A pageSize of 0 means unpaged, so recorderNum sets the count; otherwise pageSize
			// does. CurrentPage is not passed to the query, which is always asked for page 1.
			if(PageSize==0)
			{
				num1=num;
			}
			else
			{
				num1=PageSize;
			}
			ds=getData.NewsByBigClassIdAndpassed(this.GradeId, -1, bigClassPkId, 1, num1, 1);//1是查询该大类下已经发布的新闻
			DataView dv=new DataView();
			dv.Table=ds.Tables["table"];
			// These columns hold values and HTML fragments computed for each row below, so the
			// repeater template can bind them directly.
			dv.Table.Columns.Add("newHref");//此列储存新闻页面的链接地址路径
			dv.Table.Columns.Add("newTip");//此列储存新闻受鼠标停留时悬浮框的提示信息
			dv.Table.Columns.Add("scrollUpNewsLiCss");//此列储存li的class属性
			dv.Table.Columns.Add("enableNews");//此列储存最新标记图片
			dv.Table.Columns.Add("enableHot");//此列储存最热标记图片
			dv.Table.Columns.Add("enableTop");//此列储存置顶标记图片
			dv.Table.Columns.Add("enableClick");//此列储存点击量
			dv.Table.Columns.Add("enableReleaseTime");//此列储存发布时间
			dv.Table.Columns.Add("enableDepartment");//此列储存发布单位
			dv.Table.Columns.Add("enableLock");//此列储存加密标记
			dv.Table.Columns.Add("target");//此列保存target
			// The more link is built only for an unpaged list inside a layout template with em
			// nonzero. em 1 places it top right, other values place it bottom right, and "#" in
			// its text becomes "=".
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
				showMore="<div class=\"privilio-scrollUpNewsMore\" style=\"width:"+Width+"px;\" ><a class=\"privilio-aMore "+strBlock+"\" target=\"_blank\" href=\""+this.PathPrefix+"moreInfo.aspx?menuId="+this.menuId+"\" >"+topMoreInfoImageVar.Replace('#','=')+"</a></div>";
			}
			else
			{
				showMore="";
			}


			//新闻打开新窗口
			if (Common.Config.newsOpenMode == 1)
			{
				NewsTarget = "_blank";
			}
			else
			{
				NewsTarget = "_self";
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
			foreach(DataRowView drv in dv)
			{
				//新闻打开新窗口
				drv["target"] = NewsTarget;

				//新闻鼠标停留效果点
				if (NewsTip == 1)
				{
					// The tooltip takes the full title before any subheading swap or shortening
					// below.
					drv.Row["newTip"] = HttpUtility.HtmlEncode ("发表时间：" + drv.Row["updateTime"].ToString() + "  作者：" + drv.Row["Author"].ToString() + "  访问次数：" + drv.Row["click"].ToString());
				}
				else
				{
					drv.Row["newTip"] = HttpUtility.HtmlEncode (drv.Row["intactTitle"].ToString());
				}

				//使用副标题

				if (drv["useSubHeading"].ToString()=="1")
				{
					drv["intactTitle"] = drv["subheading"].ToString();
                }
				
				//根据标题数量截取标题
				if(userIntercept==1 && drv.Row["intactTitle"].ToString().Length>interceptNums)
				{
					drv.Row["intactTitle"]=GetSubStringNew(drv.Row["intactTitle"].ToString().Trim(),interceptNums*2)+"…";
				}
				
                //推荐为纯标题
				if(drv.Row["useListTitle"].ToString().Trim()=="1")
				{
					drv.Row["scrollUpNewsLiCss"]=" privilio-scrollUpNewsListTitle";
					if(drv.Row["listTitle"].ToString()==""||drv.Row["listTitle"].ToString()=="http://")
					{
						drv.Row["newHref"]="#";
					}
					else
					{
						drv.Row["newHref"]=drv.Row["listTitle"].ToString();
					}
				}
				else
				{
					if(Common.Config.IsStatic == 2 && drv.Row["isStatic"].ToString()=="1")
					{
						drv.Row["newHref"]=PathPrefix+"news/"+drv.Row["staticurl"];
					}
					else
					{
						drv.Row["newHref"]=PathPrefix+"newsInfo.aspx?pkId="+drv.Row["pkId"];
					}
				}
				//是否打开最新标记开关
				if(enableNews==1)
				{
					// updateTime must parse as a date.
					DateTime dt=Convert.ToDateTime(drv.Row["updateTime"].ToString());
					TimeSpan ts=DateTime.Now-dt;
					// A row counts as latest when it was updated within the last showNewHours
					// hours and not in the future. With 24, a row updated 5 hours ago gets the
					// class and badge, and a row 30 hours old does not.
					if(ts.TotalHours>0 && ts.TotalHours<=Convert.ToDouble(Common.Config.showNewHours))
					{
						drv.Row["scrollUpNewsLiCss"]=drv.Row["scrollUpNewsLiCss"]+" privilio-newsLatest";
						//新闻样式：标记新闻图片
						if(this.newImageVar.ToString().Trim()!="")
						{							
							// A configured image replaces the default text badge; the hot and top
							// badges follow the same pattern.
							drv.Row["enableNews"]="<img alt=\"最新\" class=\"privilio-newsLatest\" src=\"" + newImageVar + "\" />";
						}
						else
						{
							drv.Row["enableNews"]="<span class=\"privilio-newsLatest\">最新</span>";
						}
					}
					else
					{
						drv.Row["scrollUpNewsLiCss"]=drv.Row["scrollUpNewsLiCss"]+"";
						drv.Row["enableNews"]="";
					}
				}
				else
				{
					drv.Row["scrollUpNewsLiCss"]=drv.Row["scrollUpNewsLiCss"]+"";
					drv.Row["enableNews"]="";
				}
				//是否启用标记热键图片开关
				if(enableHot==1)
				{
					// Hot means a click count at or above showHotClick; the click column must hold
					// an integer.
					if(Convert.ToInt32(drv.Row["click"].ToString().Trim())>=Common.Config.showHotClick)
					{
						//新闻样式：标记热键图片
						drv.Row["scrollUpNewsLiCss"]=drv.Row["scrollUpNewsLiCss"]+" privilio-newsHot";
						if(hotImageVar!="")
						{
                            drv.Row["enableHot"]="<img alt=\"最热\" class=\"privilio-newsHot\" src=\"" + hotImageVar + "\" />";
						}
						else
						{
							drv.Row["enableHot"]="<span class=\"privilio-newsHot\">最热</span>";
						}
					}
					else
					{
						drv.Row["scrollUpNewsLiCss"]=drv.Row["scrollUpNewsLiCss"]+"";
						drv.Row["enableHot"]="";
					}
				}
				else
				{
					drv.Row["scrollUpNewsLiCss"]=drv.Row["scrollUpNewsLiCss"]+"";
					drv.Row["enableHot"]="";
				}
				//是否启用标记置顶图片开关
				if(enableTop==1)
				{
					// Only an isTop value of 1 marks the row as top.
					if(Convert.ToInt32(drv.Row["isTop"].ToString().Trim())==1)
					{
						//新闻样式：标记置顶图片
						drv.Row["scrollUpNewsLiCss"]=drv.Row["scrollUpNewsLiCss"]+" privilio-newsTop";
						if(topImageVar!="")
						{
							drv.Row["enableTop"]="<img alt=\"置顶\" class=\"privilio-newsTop\" src=\"" + topImageVar + "\" />";
						}
						else
						{
							drv.Row["enableTop"]="<span class=\"privilio-newsTop\">置顶</span>";
						}
					}
					else
					{
						drv.Row["scrollUpNewsLiCss"]=drv.Row["scrollUpNewsLiCss"]+"";
						drv.Row["enableTop"]="";
					}
				}
				else
				{
					drv.Row["scrollUpNewsLiCss"]=drv.Row["scrollUpNewsLiCss"]+"";
					drv.Row["enableTop"]="";
				}
				//是否启用点击量开关
				if(enableClick==1)
				{
					drv.Row["enableClick"]="<span class=\"privilio-newsClick\">"+drv.Row["click"]+"</span>";
				}
				else
				{
					drv.Row["enableClick"]="";
				}

				//是否启用发布时间开关
				if(enableReleaseTime>0)
				{
					// enableReleaseTime is both the switch and the second argument to ConvertDate,
					// so any positive value shows the time.
					string strTime=ConvertDate(drv.Row["updateTime"].ToString(),enableReleaseTime);
					drv.Row["enableReleaseTime"]="<span class=\"privilio-newsTime\">"+strTime+"</span>";
				}
				else
				{
					drv.Row["enableReleaseTime"]="";
				}
				//是否启用发表单位开关
				if(enableDepartment==1)
				{
					drv.Row["enableDepartment"]="<span class=\"privilio-newsDepartment\">"+drv.Row["Department"]+"</span>";
				}
				else
				{
					drv.Row["enableDepartment"]="";
				}
				//是否加密
				if(Convert.ToInt32(drv.Row["gate"])>0)
				{
					drv.Row["enableLock"]="<img alt=\"lock\" class=\"privilio-newsLock\" src=\"/images/resfile/lock.gif\" />";
				}
				else
				{
					drv.Row["enableLock"]="";
				}
			}
			//当前栏目没有内容时显示一项
			DataRowView drv1;
			// An empty result gets one row whose title holds a no-data message, so the repeater
			// still renders an item; its other columns stay unset.
			if(dv.Count==0)
			{
				drv1=dv.AddNew();
				drv1["intactTitle"]="<span>暂无数据</span>";
			}
			// The flag image markup is built only when it is enabled and a path is given;
			// otherwise showflagPic stays null.
			if(enableFlag==1 && flagPic.ToString().Trim()!="")
			{
				//标志图片前显示
                showflagPic="<img alt=\"\" class=\"privilio-newsFlag\" src=\"" + flagPic + "\" />";
			}
			scrollUpNewsRepeater.DataSource=dv;
			scrollUpNewsRepeater.DataBind();
		}

		private void getAparams()
		{
			Hashtable htItemParams=this.getAparamsBase(itemParameters.Text.Trim());

			// Height is read from the contributeSortType parameter, and 0 or a missing value falls
			// back to 170.
			Height=System.Convert.ToInt32(htItemParams["contributeSortType"]);
			if(Height==0)
			{
				Height=170;	//未设置高度时默认高度为170
			}

			// A width of "auto" maps to 200 pixels; other values must parse as integers.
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
			flagPic=htItemParams["flagPic"].ToString();
			newImageVar=htItemParams["newImageVar"].ToString();
			hotImageVar=htItemParams["hotImageVar"].ToString();
			topImageVar=htItemParams["topImageVar"].ToString();
			topMoreInfoImageVar=htItemParams["topMoreInfoImageVar"].ToString();
			CurrentPage=System.Convert.ToInt32(htItemParams["currentPage"].ToString());
			PageSize=System.Convert.ToInt32(htItemParams["pageSize"].ToString());
			userIntercept=System.Convert.ToInt32(htItemParams["userIntercept"].ToString());
			interceptNums=System.Convert.ToInt32(htItemParams["interceptNums"].ToString());

			// The short keys hold the switches: ef flag, en latest, eh hot, et top, em more link,
			// ec clicks, ert release time and ed department.
			enableFlag=System.Convert.ToInt32(htItemParams["ef"].ToString());
			enableNews=System.Convert.ToInt32(htItemParams["en"].ToString());
			enableHot=System.Convert.ToInt32(htItemParams["eh"]);
			enableTop=System.Convert.ToInt32(htItemParams["et"]);
			enableMore=System.Convert.ToInt32(htItemParams["em"]);
			enableClick=System.Convert.ToInt32(htItemParams["ec"]);
			enableReleaseTime=System.Convert.ToInt32(htItemParams["ert"]);
			enableDepartment=System.Convert.ToInt32(htItemParams["ed"]);

			privilioName=htItemParams["name"].ToString();

			scrollUpNewsCss=htItemParams["cssname"].ToString();
			menuId=htItemParams["menuId"].ToString();
		}
	}
}
