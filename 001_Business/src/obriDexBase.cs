/*
 * Writes a whole pager as HTML into a Label: a script that checks a typed page number, first and
 * previous links, a window of numbered links around the current page, next and last links, a
 * summary line and a jump box. Every link and the script's redirect append &currentPageIndex=n to
 * url, so url must already carry a query string.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Security.Principal;

namespace Business
{
	public class obriDexBase
	{
		public void turnOverPage(int currentPageIndex,int recordCount,int pageSize,string url,Label showPage)
			{//用于没有控件引发后退操作，显示连接已经过时
				//number of pages
				int numOfPages;
				// Ceiling division: 95 records at 10 per page gives 9 remainder 5, so 10 pages. 0
				// records gives 0 pages, and a pageSize of 0 throws.
				if(recordCount % pageSize == 0)
					numOfPages = recordCount / pageSize;
				else
					numOfPages = recordCount / pageSize + 1;

				int fromPage,toPage;
				// Shows at most NumericButtonCount pages on each side of the current one, clamped
				// to 1..numOfPages. On page 3 of 10 the window is 1 to 10, clamped from -6 and 12.
				fromPage = currentPageIndex - this.NumericButtonCount;
				if(fromPage < 1)
					fromPage = 1;
				toPage = currentPageIndex + this.NumericButtonCount;
				if(toPage > numOfPages)
					toPage = numOfPages;
				int i;
				string s;
				s="<script language=\"Javascript\">"
					+ "function doCheck(el){"
					+ "var r=new RegExp(\"^\\\\s*(\\\\d+)\\\\s*$\");"
					+ "if(r.test(el.value)){"
					+"if(RegExp.$1<1||RegExp.$1>"
					+numOfPages
					+"){alert(\"页数必须介于1和"
					+numOfPages
					+"之间!\");document.all['pager_input'].select();return false;}"
					+"location.href=\""
					+url
					+"&currentPageIndex=\"+document.all['pager_input'].value;"
					+"return true;}"
					+"alert(\"输入的页索引无效！\");document.all['pager_input'].select();return false;}"
					+"</script>";
                showPage.Text = s+ "<div>";

                if(currentPageIndex != 1)
				{
					showPage.Text += pageUrl(1,"首页",url);
					showPage.Text += pageUrl(currentPageIndex-1,"上一页",url);
				}

				for(i=fromPage;i<=toPage;i++)
				{
					if(currentPageIndex != i)
					{
						showPage.Text += " " + pageUrl(i,i.ToString(),url) + " ";
					}
					else
					{
						showPage.Text += " " + pageFont(i) + " ";
					}
				}
				// The numOfPages != 0 test keeps next and last from appearing when there are no
				// records, a case where the numbered loop also emits nothing.
				if(currentPageIndex != numOfPages && numOfPages != 0)
				{
					showPage.Text += pageUrl(currentPageIndex+1,"下一页",url);
					showPage.Text += pageUrl(numOfPages,"尾页",url);
				}

				showPage.Text += "  记录数：" + pageFont(recordCount) +
					" 页数：" + pageFont(numOfPages) +
					" 每页：" + pageFont(pageSize) +
					" 当前页：" + pageFont(currentPageIndex) +
					" 跳转到：";
				showPage.Text += "<INPUT type=\"text\" style=\"width:30px\" size=\"2\" name=\"pager_input\" "
					+ "onkeydown=\"if(event.keyCode==13){doCheck(document.all['pager_input']);}\">页"
					+ "<INPUT  type=\"button\" value=\"跳转\" onclick=\"doCheck(document.all['pager_input'])\">";

				showPage.Text += "</div>";
			}
		
		private string pageFont(int i)
			{//加粗突出页码显示
				return "<font color=red><b>" + i.ToString() + "</b></font>";
			}
		
		private string pageUrl(int i,string explain,string url)
			{
				string s;
				s=" <a href=" + url + "&currentPageIndex=" + i + ">" + explain + "</a>";
				return s;
			}

		protected int NumericButtonCount
			{
				get{return 9;}
			}
	}
}
