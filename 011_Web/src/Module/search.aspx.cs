/*
 * Renders a search box with a search-type list and a category list, and turns a submission into a
 * redirect to moreInfo.aspx with the query in its query string. Page_Load reads the item
 * parameters and then fills the category list. It uses the stored option strings for the
 * configured category or, when there are none, the news-like categories. Button1_Click runs each
 * input through HTML encoding and the DataSecurity filters before it builds the URL.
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
using Common;

namespace Web.Module
{
	public class search : ModuleBase
	{
		protected global::System.Web.UI.WebControls.DropDownList type;
		protected global::System.Web.UI.WebControls.DropDownList newsType;
		protected global::System.Web.UI.WebControls.TextBox content;
		protected global::System.Web.UI.WebControls.Button Button1;
		protected global::System.Web.UI.WebControls.TextBox itemParameters;
		protected string width;
		protected int layoutTemplateId;
		protected int bigClassPkId;
		protected string privilioName;
		protected string searchCss;
		
        protected string menuId;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			getAparams();
			init();
		}
		private void init()
		{
			DataAccess.GetData getData=new DataAccess.GetData();
			DataSet ds=new DataSet();
			ds=getData.searchOptions(bigClassPkId);
			if(ds.Tables[0].Rows.Count>0)
			{
				// OptionsName and OptionsValue are parallel "|"-separated lists that are read by
				// the same index.
				String[] getOptionsName=ds.Tables[0].Rows[0]["OptionsName"].ToString().Split('|');
				String[] getOptionsValue=ds.Tables[0].Rows[0]["OptionsValue"].ToString().Split('|');
				newsType.Items.Clear();
				ListItem item=new ListItem();
				item.Text="全部类别";
				item.Value="0";
				item.Selected=true;
				newsType.Items.Insert(0,item);
				// The loop skips the first and last pieces of each split, so "|A|B|" yields items
				// A and B after the all-categories item at index 0.
				for(int i=1;i<getOptionsName.Length-1;i++)
				{
					ListItem option=new ListItem();
					option.Text=getOptionsName[i];
					option.Value=getOptionsValue[i];
					newsType.Items.Insert(i,option);
				}
			}
			else
			{
				DataAccess.GetData getData1=new DataAccess.GetData();
				DataSet ds1=new DataSet();
				ds1=getData1.BigClass();
				DataView dv=new DataView();
				dv.Table=ds1.Tables["table"];
				// With no stored options, the list binds to the categories whose code is one of
				// the listed news kinds, and the all-categories item with value 0 is inserted
				// first.
				dv.RowFilter="code='news' or code='medianews' or code='picnews' or code='picnews1' or code='picnews2' or code='scrollpicnews' or code = 'scrollflashnews' or code='gameTitleList' or code='gamePicList' or code='gameList' or code='todayInHistory'";
				newsType.DataSource=dv;
				newsType.DataBind();
				ListItem item=new ListItem();
				item.Text="全部类别";
				item.Value="0";
				item.Selected=true;
				newsType.Items.Insert(0,item);
			}
		}

		
		protected void Button1_Click(object sender, System.EventArgs e)
		{
			// All three inputs go through the same encode-and-filter chain, so the redirect
			// carries the filtered values rather than the raw selections.
			string keyword0 = type.SelectedValue.ToString();
			keyword0 = HttpUtility.HtmlEncode(keyword0);
			keyword0 = DataSecurity.FilterBadChar(keyword0);
			keyword0 = DataSecurity.FilterSqlKeyword(keyword0);
			string keyword1 = newsType.SelectedValue.ToString();
			keyword1 = HttpUtility.HtmlEncode(keyword1);
			keyword1 = DataSecurity.FilterBadChar(keyword1);
			keyword1 = DataSecurity.FilterSqlKeyword(keyword1);
			String keyword = content.Text.Trim();
			keyword = HttpUtility.HtmlEncode(keyword);
			keyword = DataSecurity.FilterBadChar(keyword);
			keyword = DataSecurity.FilterSqlKeyword(keyword);
			string keyword2 = "";

			// An empty keyword, including one the filters emptied, shows an alert and reloads the
			// current URL instead of searching.
			if (keyword == "")
			{
				this.Page.Response.Write("<script language=\"javascript\">alert(\"检测到搜索内容为空，请重新输入搜索内容！\");location.href=\"" + HttpUtility.JavaScriptStringEncode(Request.Url.ToString()) + "\"</script>");
				return;
			}
			else
			{ 
				// When ProcessSqlStr returns false, the alert shows keyword2 as it was set through
				// the ref argument.
				if(!DataSecurity.ProcessSqlStr(keyword, ref keyword2))
				{
					this.Page.Response.Write("<script language=\"javascript\">alert(\"检测到搜索内容中包含非法字符“" + HttpUtility.JavaScriptStringEncode(keyword2) + "”，请重新输入搜索内容！\");location.href=\"" + HttpUtility.JavaScriptStringEncode(Request.Url.ToString()) + "\"</script>");
					return;
				}
			}
			String url;
			if (menuId == "0")
			{
                url = "moreInfo.aspx?layoutTemplateId=" + layoutTemplateId + "&bigClassPkId=" + bigClassPkId +"&searchtype=" + keyword0 + "&newstype=" + keyword1 + "&search=" + Server.UrlEncode(keyword);
			}
			else
			{
                url = "moreInfo.aspx?layoutTemplateId=" + layoutTemplateId + "&bigClassPkId=" + bigClassPkId + "&searchtype=" + keyword0 + "&newstype=" + keyword1 + "&search=" + Server.UrlEncode(keyword);
			}
			// Only the keyword is URL-encoded; the type values are appended as filtered.
			Response.Redirect(url);
		}

		private void getAparams()
		{
			Hashtable htItemParams=this.getAparamsBase(itemParameters.Text.Trim());
			width=htItemParams["width"].ToString();
			// Any width other than "auto" gets a px suffix, so 300 becomes 300px.
			if(width!="auto")
				width+="px";
			bigClassPkId=System.Convert.ToInt32(htItemParams["bigClassId"]);
			layoutTemplateId=System.Convert.ToInt32(htItemParams["layoutTemplateId"]);

			privilioName=htItemParams["name"].ToString();
			searchCss=htItemParams["cssname"].ToString();
			menuId=htItemParams["menuId"].ToString();
		}
	}
}
