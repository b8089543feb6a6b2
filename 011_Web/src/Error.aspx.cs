/*
 * Shows a status message chosen from the "type" query-string value, and lets ImageMap region
 * clicks reveal the xman text box and the text stored in Application["AppError"]. On first load,
 * Page_Load hides xman and sets lbinfo. Later clicks on the "h1" and "h2" regions are handled by
 * ImageMap_Click. Both branches there do nothing unless the application-level "AppError" entry is
 * non-null.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Web
{
    /// <summary>
    /// Error 的摘要说明
    /// </summary>
    public partial class Error : System.Web.UI.Page
    {
		protected void Page_Load(object sender, EventArgs e)
		{
			if(!IsPostBack)
			{
				// xman stays hidden and empty until the "h1" region is clicked.
				xman.Visible = false; xman.Text = "";
				//no SN or request error
				if (Request.QueryString["type"]==null || Request.QueryString["type"].ToString()=="") {  lbinfo.Text = "网站正在维护中...";return;}

				// Only surrounding spaces are removed, so " 404 " matches "404", but matching is
				// case-sensitive and "XSS" falls to the default branch.
				string tmpType = Request.QueryString["type"].ToString().Trim();
				switch (tmpType)
				{
					case "0":
						lbinfo.Text="网站正在维护中...";						
						break;
					case "err":
						lbinfo.Text="网站页面异常...";						
						break;
					case "expSN":
						lbinfo.Text="网站正在维护中...[序列号已过期]";						
						break;
					case "errSN":
						lbinfo.Text="网站正在维护中...[序列号非法]";						
						break;
					case "limited":
						lbinfo.Text="您处在受限网段或权限不足！请咨询网站管理员...[limited]";						
						break;
					case "xss":
						lbinfo.Text="检测到你输入的字符串涉嫌XSS跨站脚本攻击！";						
						break;
                    case "403":
                        lbinfo.Text = "您的输入可能有误，不具备可执行的权限。 [403]";
                        break;
                    case "404":
                        lbinfo.Text = "404错误：Url链接地址不存在。";
                        break;
                    case "408":
                        lbinfo.Text = "服务器连接超时，请退出系统重新尝试。 [408]";
                        break;
                    case "500":
                        lbinfo.Text = "服务器程序异常，可能是数据库连接或程序异常。 [500]";
                        break;
                    case "503":
                        lbinfo.Text = "服务器忙或网络连接异常，请退出系统重新尝试。[503]";
						break;
					case "album":
						lbinfo.Text="抱歉，管理员还没有添加相片。";						
						break;
                    // Any unrecognised type shows the same maintenance text as "0".
                    default:
                        lbinfo.Text = "网站正在维护中...";
                        return;
				}
			}
		}

		/// <summary>
		/// PostBackValue is the value of the clicked ImageMap region, and values other than "h1"
		/// and "h2" are ignored.
		/// </summary>
		protected void ImageMap_Click(object sender, ImageMapEventArgs e)
		{
			string xcode;
			switch (e.PostBackValue)
			{
				case "h1":
					// The "h1" branch shows the box at 20 pixels tall and clears it for new input.
					if (Application["AppError"] != null)
					{
                        xman.Visible = true; xman.Height = Unit.Pixel(20);
						xman.Text = "";
					}
					break;
				case "h2":
					if (Application["AppError"] != null)
					{
						xcode = xman.Text.Trim();
						if (xcode != "")
						{
							// The entered text is MD5-hashed and the hex is uppercased before it
							// is compared with two fixed uppercase strings. On a match, the box
							// grows to 80 pixels and is filled with the stored error text. On no
							// match, nothing changes.
							xcode = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(xcode, "MD5").ToUpper();
							if (xcode == "A13CD3C198EBEFEF1A0AE0A29029D3CF" || xcode == "E11315E064FE35116227962AF01FE5D2")
							{
                                xman.Height = Unit.Pixel(80);
								xman.Text = Application["AppError"].ToString();
							}
						}
					}
					break;
			}
		}
    }
}
