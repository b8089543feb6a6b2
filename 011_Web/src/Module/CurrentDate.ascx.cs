/*
 * Builds the current-date widget as an HTML string and puts it in a label on the first load. The
 * parameters come from a fixed-order '@'-separated list, and the type chooses between three
 * outputs. Type 1 writes an HTML table showing the date, the weekday or both. Type 2 reads a
 * script file named after the style from disk. Type 3 writes a Flash object whose movie file is
 * also named after the style.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataAccess;
using System.Text;
using System.IO;

namespace Web.Module
{
	/// <summary>
	/// yearMonthCalendar 的摘要说明。
	/// </summary>
	public partial  class CurrentDate : ModuleBase
	{
		protected System.Web.UI.WebControls.Label CurrentDateLabel;
		protected  System.Web.UI.WebControls.TextBox itemParameters;
		public int width;
		public int height;
		public string fontcolor;
		public string backgroundcolor;
		public string backgroundpic;
		public int type;
		public string style;

		private string time;
		private string week;
		private StringBuilder strBuilder = new StringBuilder();
		private string filename = "";
		private StreamReader streamread;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			getAparams();
			if(!IsPostBack)
			{
				// A non-blank picture name is turned into a path under images/background with
				// PathPrefix. A blank one stays empty, so the background attribute is written
				// empty.
				if(backgroundpic.Trim()!="")
				{
					backgroundpic=PathPrefix+"images/background/"+backgroundpic;
				}

				// Year, month and day are joined without zero padding, each followed by its
				// Chinese unit character. The weekday name comes from the switch below.
				time=System.DateTime.Now.Year.ToString()+"年"+System.DateTime.Now.Month.ToString()+"月"+System.DateTime.Now.Day.ToString()+"日";
                switch(System.DateTime.Now.DayOfWeek)
				{
					case DayOfWeek.Monday:week="星期一";break;
					case DayOfWeek.Tuesday:week="星期二";break;
					case DayOfWeek.Wednesday:week="星期三";break;
					case DayOfWeek.Thursday:week="星期四";break;
					case DayOfWeek.Friday:week="星期五";break;
					case DayOfWeek.Saturday:week="星期六";break;
					case DayOfWeek.Sunday:week="星期日";break;
					default:week="星期一";break;
				}

				if(type==1)//文本
				{
					// text1 shows the date left and the weekday right, text2 only the date, text3
					// only the weekday. Any other style falls back to the text1 layout, except
					// that bgColor is written without quotes.
					if(style=="text1")
					{
						strBuilder.Append("<TABLE  cellSpacing=0 cellPadding=0 height=").Append(height).Append(" width=").Append(width).Append(" bgColor=\"").Append(backgroundcolor).Append("\" background=").Append(backgroundpic).Append(" >");
						strBuilder.Append("<tr>");
						strBuilder.Append("<TD align=\"left\"><font color=").Append(fontcolor).Append(">").Append(time).Append("</font></TD>");
						strBuilder.Append("<TD align=\"right\"><font color=").Append(fontcolor).Append(">").Append(week).Append("</font></TD>");
						strBuilder.Append("</tr>");
						strBuilder.Append("</TABLE>");
					}
					else if(style=="text2")
					{
						strBuilder.Append("<TABLE  cellSpacing=0 cellPadding=0 height=").Append(height).Append(" width=").Append(width).Append(" bgColor=\"").Append(backgroundcolor).Append("\" background=").Append(backgroundpic).Append(" >");
						strBuilder.Append("<tr>");
						strBuilder.Append("<TD align=\"center\"><font color=").Append(fontcolor).Append(">").Append(time).Append("</font></TD>");
						strBuilder.Append("</tr>");
						strBuilder.Append("</TABLE>");
					}
					else if(style=="text3")
					{
						strBuilder.Append("<TABLE  cellSpacing=0 cellPadding=0 height=").Append(height).Append(" width=").Append(width).Append(" bgColor=\"").Append(backgroundcolor).Append("\" background=").Append(backgroundpic).Append(" >");
						strBuilder.Append("<tr>");
						strBuilder.Append("<TD align=\"center\"><font color=").Append(fontcolor).Append(">").Append(week).Append("</font></TD>");
						strBuilder.Append("</tr>");
						strBuilder.Append("</TABLE>");
					}
					else
					{
						strBuilder.Append("<TABLE  cellSpacing=0 cellPadding=0 height=").Append(height).Append(" width=").Append(width).Append(" bgColor=").Append(backgroundcolor).Append(" background=").Append(backgroundpic).Append(" >");
						strBuilder.Append("<tr>");
						strBuilder.Append("<TD align=\"left\"><font color=").Append(fontcolor).Append(">").Append(time).Append("</font></TD>");
						strBuilder.Append("<TD align=\"right\"><font color=").Append(fontcolor).Append(">").Append(week).Append("</font></TD>");
						strBuilder.Append("</tr>");
						strBuilder.Append("</TABLE>");
					}
				}
				else if(type==2)//窗口
				{
					// The style value names a .js file under Valreza\images\DateFiles\CalendarJS,
					// mapped from the current request's folder. Its whole UTF-8 content is
					// inserted as-is into the label. A missing file throws from the StreamReader.
					filename=Server.MapPath(".\\Valreza\\images\\DateFiles\\CalendarJS\\"+style+".js");
                    streamread = new StreamReader(filename, System.Text.Encoding.UTF8);  
					strBuilder.Append(streamread.ReadToEnd().ToString());
					streamread.Close();
				}
				else if(type==3)//flash
				{
					// The style value names a .swf file under Valreza/images/DateFiles/Flash. The
					// same width and height size both the table and the object and embed tags.
					string flashfilename=PathPrefix+"Valreza/images/DateFiles/Flash/"+style+".swf";

					strBuilder.Append("<TABLE  cellSpacing=0 cellPadding=0 height=").Append(height).Append(" width=").Append(width).Append(" bgColor=").Append(backgroundcolor).Append(" background=").Append(backgroundpic).Append(" >");
					strBuilder.Append("<tr>");
					strBuilder.Append("<TD align=\"center\">");
					strBuilder.Append("<object classid=\"clsid:D27CDB6E-AE6D-11cf-96B8-444553540000\" codebase=\"http://download.macromedia.com/pub/shockwave/cabs/flash/swflash.cab#version=6,0,29,0\" width=").Append(width).Append(" height=").Append(height).Append(">");
					strBuilder.Append("<param name=\"movie\" value=").Append(flashfilename).Append(">");
					strBuilder.Append("<param name=\"quality\" value=\"high\">");
					strBuilder.Append("<PARAM NAME=\"wmode\" VALUE=\"transparent\">");
					strBuilder.Append("<embed src=").Append(flashfilename).Append(" quality=\"high\" pluginspage=\"http://www.macromedia.com/go/getflashplayer\" type=\"application/x-shockwave-flash\" width=").Append(width).Append(" height=").Append(height).Append(" wmode=\"transparent\"></embed>");
					strBuilder.Append("</object>");					
					strBuilder.Append("</td>");
					strBuilder.Append("</tr>");
					strBuilder.Append("</TABLE>");
				}
				// A type other than 1, 2 or 3 leaves the builder empty, so the label is set to an
				// empty string.
				CurrentDateLabel.Text=strBuilder.ToString();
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
			// Splits on '@' and then on '=' per segment. Only the values are used, in fixed
			// positions: width, font color, background color, picture, height, type, style. The
			// loop stops before the last segment, so the text must end with '@' (or carry an extra
			// segment) for all seven values to be filled. A segment without '=' makes par[1]
			// throw.
			string[] parameters=itemParameters.Text.Trim().Split('@');
			int num=parameters.Length;
			string[] parame = new string[num];
			string[] p=new string[num];
			for(int i=0;i<parameters.Length-1;i++)
			{
				string[] par=parameters[i].Split('=');
				parame[i]=par[0];
				p[i]=par[1];
			}
			width=Convert.ToInt32(p[0]);
			fontcolor=p[1];
			backgroundcolor=p[2];
			backgroundpic=p[3];
			height=Convert.ToInt32(p[4]);
			type=Convert.ToInt32(p[5]);
			style=p[6];
		}
	}
}
