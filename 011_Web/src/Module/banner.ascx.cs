/*
 * Shows one banner from the database, either a fixed one by id or a random one from a group, and
 * keeps the result as HTML in the show field. The file extension picks the markup: an img tag, a
 * Flash object, or a media embed. When the row has a URL, the markup is wrapped in a link opening
 * a new window. Parameters are read before init. Any failure in init is swallowed, so show keeps
 * its default not-found message.
 */
using System;
using System.Web;
using System.Collections;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using DataAccess;
using System.Web.Security;

namespace Web.Module
{
	/// <summary>
	/// ad 的摘要说明。
	/// </summary>
	/// 
	public partial  class banner : ModuleBase
	{
		protected  System.Web.UI.WebControls.TextBox itemParameters;

		protected int width;
		private int height;
		private int random;
		private int bannerId;
		private int groupingId;
		/// <summary>
		/// Default text shown whenever init fails or does not replace it.
		/// </summary>
		protected string show = "广告横幅不存在!";
		protected string bannerBgPic;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			getAparams();
            // A missing row, an empty group or a bad column makes init throw. The empty catch then
            // keeps the default message instead of an error page.
            try { 
		        init(); 
		    }
		    catch
		    {
            }
		}

		private void init()
		{
			GetData gd=new GetData();
			DataSet ds=new DataSet();
			DataRow row;
			// random 0 loads the single banner bannerId. Any other value picks one row from
			// groupingId.
			if(random==0)//不随机
			{
				ds=gd.BannerByPkId(bannerId);
				row=ds.Tables["table"].Rows[0];
			}
			else        //随机
			{
				ds=gd.BannerByGroupingId(groupingId);
				int len=ds.Tables["table"].Rows.Count;
				Random random=new Random();
				// Random.Next excludes its upper bound, so with 3 rows the index is 0, 1 or 2.
				// With 0 rows it returns 0, and Rows[0] throws into the caught path.
				len=random.Next(0,len);
				row=ds.Tables["table"].Rows[len];
			}
            // Column 3 is used as the file name and column 2 as the title. The empty prefix means
            // stored paths are used as they are.
            show = htmlBanner("", row[3].ToString(), row[2].ToString(), height, width);
            if (row["url"].ToString().Trim() != "")
            {
                show = htmlurl(show, row["url"].ToString(), "_blank");
            }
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

		private void getAparams()
		{
            Hashtable aparams = getAparamsBase(itemParameters.Text.Trim());       	

			width=Convert.ToInt32(aparams["width"]);
			height=Convert.ToInt32(aparams["height"]);
			random=Convert.ToInt32(aparams["random"]);
			bannerId=Convert.ToInt32(aparams["bannerId"]);
			groupingId=Convert.ToInt32(aparams["groupingId"]);
		}


		/// <summary>
		/// Builds the tag for a media file from its lower-cased extension. A height or width of 0
		/// means that dimension is left out, e.g. width 300 with height 0 gives style "width:
		/// 300px;". The title and file name are attribute-encoded before use.
		/// </summary>
		private string htmlBanner(string PathPrefix,string fileName,string title,int height,int width)
		{
			if(fileName==null)
				fileName="";
			title = HttpUtility.HtmlAttributeEncode(title);
			// A null file name was already replaced by "", and an empty name has an empty
			// extension, so it reaches the default case.
			string extension = Path.GetExtension(fileName).ToLower().Trim();
			fileName = HttpUtility.HtmlAttributeEncode(fileName);
		
			switch(extension)
			{
				case ".png":case ".bmp":case ".jpg":case ".gif":
					// The title was encoded above and so is never null here. Only an empty title
					// skips the title and alt text.
					if(title==""||title==null)
					{
						if(height==0 && width==0)
						{
							fileName = "<img alt=\"\" src=\""+PathPrefix+fileName+"\" />";
						}
						else if(height==0)
						{
							fileName = "<img style=\"width: "+width+"px;\" alt=\"\" src=\""+PathPrefix+fileName+"\" />";
						}
						else if(width==0)
						{
							fileName = "<img style=\"height: "+height+"px;\" alt=\"\" src=\""+PathPrefix+fileName+"\" />";
						}
						else
						{
							fileName = "<img style=\"width: "+width+"px; height: "+height+"px;\" alt=\"\" src=\""+PathPrefix+fileName+"\" />";
						}
					}
					else
					{
						if(height==0 && width==0)
						{
							fileName = "<img title=\""+title+"\" alt=\""+title+"\" src=\""+PathPrefix+fileName+"\" />";
						}
						else if(height==0)
						{
							fileName = "<img style=\"width: "+width+"px;\" title=\""+title+"\" alt=\""+title+"\" src=\""+PathPrefix+fileName+"\" />";
						}
						else if(width==0)
						{
							fileName = "<img style=\"height: "+height+"px;\" title=\""+title+"\" alt=\""+title+"\" src=\""+PathPrefix+fileName+"\" />";
						}
						else
						{
							fileName = "<img style=\"width: "+width+"px; height: "+height+"px;\" title=\""+title+"\" alt=\""+title+"\" src=\""+PathPrefix+fileName+"\" />";
						}
					}
					break;
				case ".swf":
					fileName="<object classid=\"clsid:D27CDB6E-AE6D-11cf-96B8-444553540000\" codebase=\"http://download.macromedia.com/pub/shockwave/cabs/flash/swflash.cab#version=7\" height=\""+height+"\" width=\""+width+"\" ><param name=\"movie\" value=\""+PathPrefix+fileName+"\"><param name=\"quality\" value=\"high\"> <param name=\"wmode\" value=\"transparent\"><EMBED src=\""+PathPrefix+fileName+"\" type=\"application/x-shockwave-flash\" height=\""+height+"\" width=\""+width+"\" quality=\"high\"></EMBED></object>";
					break;
				// Audio and video types share one embed tag whose src is not quoted. Its
				// attributes also omit zero dimensions.
				case ".wmv":case ".rm":case ".mp3":case ".wav":case ".mid":case ".ra":case ".avi":case ".mpg":case ".mpeg":case ".asf":case ".wma":case ".rmvb":
					if(height==0 && width==0)
					{
						fileName="<EMBED src="+PathPrefix+fileName+" type=audio/x-pn-realaudio-plugin console=\"Clip1\" controls=\"IMAGEWINDOW,ControlPanel,StatusBar\" autostart=\"false\"></EMBED>";
					}
					else
					{
						if(height==0)
							fileName="<EMBED src="+PathPrefix+fileName+" width="+width+" type=audio/x-pn-realaudio-plugin console=\"Clip1\" controls=\"IMAGEWINDOW,ControlPanel,StatusBar\" autostart=\"false\"></EMBED>";
						else if(width==0)
							fileName="<EMBED src="+PathPrefix+fileName+" height="+height+" type=audio/x-pn-realaudio-plugin console=\"Clip1\" controls=\"IMAGEWINDOW,ControlPanel,StatusBar\" autostart=\"false\"></EMBED>";
						else
							fileName="<EMBED src="+PathPrefix+fileName+" height="+height+" width="+width+" type=audio/x-pn-realaudio-plugin console=\"Clip1\" controls=\"IMAGEWINDOW,ControlPanel,StatusBar\" autostart=\"false\"></EMBED>";
					}
					break;
				default:
					// Unknown extensions yield an empty string, so the banner renders nothing
					// rather than the default message.
					fileName="";
					break;
			}
			return fileName;
		}

		private string htmlurl(string name,string link,string target)
		{
			// Only the link is attribute-encoded. name is already markup from htmlBanner and is
			// inserted unchanged.
			name="<a href=\""+HttpUtility.HtmlAttributeEncode(link)+"\" target=\""+target+"\" >"+name+"</a>";
			return name;
		}
	}
}
