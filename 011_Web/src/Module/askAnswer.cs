/*
 * Renders one page of message-board entries and their replies for a single big class, inside a
 * page module. Page_Load calls getAparams first, which fills the public parameter fields from the
 * itemParameters text, and then init, which reads those fields. init resolves the menu id, fetches
 * one page of rows, filters script out of the text columns and optionally shortens the content,
 * and binds the repeater. It then walks the repeater items beside the table rows to show or hide
 * the reply labels, and builds the optional "more" link HTML into showMore.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using DataAccess;

namespace Web.Module
{
using System;
	public class askAnswer : ModuleBase
	{
		#region Params
		public string Width = "auto";   //宽度
		public int num = 0;
		public int CurrentPage = 1; 	//当前页
		/// <summary>
		/// When 0, num becomes the page size and the "more" link becomes possible; any other value
		/// is used as the page size directly.
		/// </summary>
		public int PageSize = 0;		//专题参数
		public int layoutTemplateId = 0;   //模板ID
		public int bigClassPkId = 0;   //大类ID
		#endregion End Params

 		/// <summary>
 		/// Filled through the ref argument of the message query; nothing else in this class reads
 		/// it.
 		/// </summary>
 		private int recordCount = 0;   //记录数
		protected string AskAnswerCss = "";   //样式
		protected string nsyName = "";   //名字
		/// <summary>
		/// Raw HTML for the "more" link, or empty when the link is not shown.
		/// </summary>
		protected string showMore = "";//更多
		/// <summary>
		/// 0 shows no "more" link, 1 gives it the rightTop class, and any other non-zero value
		/// gives it rightBottom.
		/// </summary>
		protected int enableMore = 0;
		protected string topMoreInfoImageVar = "";
		protected int MenuId = 0;
		/// <summary>
		/// Only the value 1 turns on truncation of content and reContent.
		/// </summary>
		protected int userIntercept = 0;
		/// <summary>
		/// The default of 20 is replaced by getAparams on every load.
		/// </summary>
		protected int interceptNums = 20;
		protected System.Web.UI.WebControls.Repeater newsRepeater;
		protected System.Web.UI.WebControls.HyperLink AddMessageHyperLink;
        protected System.Web.UI.WebControls.TextBox itemParameters;
		
		protected void Page_Load(object sender, EventArgs e)
        {
            //程序功能:并比较网页中的参数赋值给相应的变量，依据变量个数初始化
            getAparams();
            // Must follow getAparams, because init reads bigClassPkId, MenuId, PageSize, num and
            // the truncation settings that it sets.
            init();
                
		}

		/// <summary>
		/// 论坛外壳。
		/// </summary>
		private void init()
		{
			int MenuPkId = MenuId;
			// With no menu id configured, the first menu row of the big class supplies it; Rows[0]
			// needs that query to return at least one row.
			if(MenuId == 0)
			{
				DataSet ds1 = new GetData().MenuByBigClassId(bigClassPkId);
				MenuPkId = Convert.ToInt32(ds1.Tables[0].Rows[0]["pkId"]);
			}
			// The client-side showReleasea call receives the big class id and the resolved menu
			// id, not the raw MenuId field.
			AddMessageHyperLink.Attributes["onClick"] = "javascript: showReleasea('" + bigClassPkId + "', '" + MenuPkId + "');";
			GetData gd = new GetData();
			DataSet ds = new DataSet();
			int PageSizeLocal;
			// Example: pageSize 0 and recorderNum 10 give 10 rows per page.
			if (PageSize == 0)
			{
				PageSizeLocal = num;
			}
			else
			{
				PageSizeLocal = PageSize;
			}

            ds = gd.MessageBoardByBigClassIdAndpassed(GradeId, -1, bigClassPkId, CurrentPage, PageSizeLocal, 1, ref recordCount);//调取出可视范围内的信息
            
            DataView dv = new DataView();
			// With no sort or filter set, the view keeps the table's row order, and the label loop
			// below relies on that order when it indexes Rows.
			dv.Table = ds.Tables["table"];		
			string InfoContent, InfoReContent;
			foreach (DataRowView rowView in dv)
            {
                rowView["title"] = FilterJavaScript(rowView["title"].ToString());
                rowView["author"] = FilterJavaScript(rowView["author"].ToString());
                rowView["tel"] = FilterJavaScript(rowView["tel"].ToString());
                rowView["homePage"] = FilterJavaScript(rowView["homePage"].ToString());
                //-----截取内容处理----------------
                if (userIntercept == 1)
                {

                    InfoContent = FilterJavaScript(rowView["content"].ToString().Trim());
					// The length test counts characters, but GetSubStringNew receives twice
					// interceptNums. Example: with interceptNums 20, a 30-character text is cut
					// with limit 40 and gets "…" appended.
					if(InfoContent.Length>interceptNums)
					{
                        rowView["content"] = GetSubStringNew(InfoContent, interceptNums * 2) + "…";
					}
                    
                    InfoReContent = FilterJavaScript(rowView["reContent"].ToString().Trim());
					if(InfoReContent.Length>interceptNums)
					{
                        rowView["reContent"] = GetSubStringNew(InfoReContent, interceptNums * 2) + "…";
					}

                }
                else
                {
                    // Without truncation, the text is still passed through FilterJavaScript.
                    rowView["content"] = FilterJavaScript(rowView["content"].ToString());
                    rowView["reContent"] = FilterJavaScript(rowView["reContent"].ToString());
                }
                //-----截取内容处理----------------
 
                rowView["userName"] = FilterJavaScript(rowView["userName"].ToString());
            }
			newsRepeater.DataSource = dv;
			newsRepeater.DataBind();

			DataRow dr;
			int index=0;
			// Repeater items are paired with table rows by position, which assumes one item per
			// row in the same order.
			foreach (RepeaterItem myitem in newsRepeater.Items) 
			{ 
				dr = ds.Tables["table"].Rows[index];
				// A row with no reply hides all three reply labels.
				if(dr["reContent"].ToString() == string.Empty)
				{
                    ((Label)myitem.FindControl("LabelDa1")).Visible = false;
                    ((Label)myitem.FindControl("LabelDa2")).Visible = false;
                    ((Label)myitem.FindControl("LabelDa3")).Visible = false;
				}
				else
				{
					// Only a reAudit value of exactly "1" after trimming shows the reply; any
					// other value hides all three labels.
					if(dr["reAudit"].ToString().Trim() == "1")
					{
                        ((Label)myitem.FindControl("LabelDa1")).Visible = true;
                        ((Label)myitem.FindControl("LabelDa2")).Visible = true;
						// The gate value decides whether LabelDa2 keeps its bound text. Case "1"
						// replaces it with a notice unless GateId is "2". Case "2" replaces it
						// with a login link for anonymous users. Case "3" does the same unless
						// GateId is "2". Any other value leaves the bound text.
						switch (dr["gate"].ToString() )
						{
							case "1":
								if(GateId.ToString() == "2")
								{
									break;
								}
                                ((Label)myitem.FindControl("LabelDa2")).Text = "当前回复内容只能内网用户访问";
								break;
							case "2":
								if (UserName == "")
								{
							        // In SSO mode the auth value is the lowercase MD5 hex of
							        // server key, server id, the raw return URL and root. It is
							        // hashed before the URL is encoded, so it covers the unencoded
							        // URL.
							        if (Common.Config.SSOLoginMode)
							        {
								        string returnUrl = System.Web.HttpContext.Current.Request.Url.ToString();  
								        string hashKey = Common.Config.SSOServerKey + Common.Config.SSOServerId + returnUrl + Common.Config.SSORoot;
								        returnUrl = System.Web.HttpContext.Current.Server.UrlEncode(returnUrl);
								        hashKey = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(hashKey, "MD5").ToLower();
                                        ((Label)myitem.FindControl("LabelDa2")).Text = "浏览此回复内容需要身份认证！<a class='passportlogin' href='" + Common.Config.SSOPassportUrl + "/login?server=" + Common.Config.SSOServerId + "&url=" + returnUrl + "&root=" + Common.Config.SSORoot + "&auth=" + hashKey + "' >请登录！</a>";
								        // This break leaves the switch, so the trailing break of
								        // the case is only reached by signed-in users.
								        break;
							        }
							        else
							        {
								        string url2 = System.Web.HttpContext.Current.Request.Url.ToString();
								        url2 = System.Web.HttpContext.Current.Server.UrlEncode(url2);
                                        ((Label)myitem.FindControl("LabelDa2")).Text = "浏览此回复内容需要身份认证！<a class='userlogin' href='/user/zmkm.aspx?url=" + url2 + "' >请登录！</a>";
								        break;
							        }
								}
								break;
							case "3":
								if(GateId.ToString() == "2")
                                {
                                    break;
								}
								if (UserName == "")
								{
							        if (Common.Config.SSOLoginMode)
							        {
								        string returnUrl = System.Web.HttpContext.Current.Request.Url.ToString();  
								        string hashKey = Common.Config.SSOServerKey + Common.Config.SSOServerId + returnUrl + Common.Config.SSORoot;
								        returnUrl = System.Web.HttpContext.Current.Server.UrlEncode(returnUrl);
								        hashKey = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(hashKey, "MD5").ToLower();
                                        ((Label)myitem.FindControl("LabelDa2")).Text = "浏览此回复内容需要身份认证！<a class='passportlogin' href='" + Common.Config.SSOPassportUrl + "/login?server=" + Common.Config.SSOServerId + "&url=" + returnUrl + "&root=" + Common.Config.SSORoot + "&auth=" + hashKey + "' >请登录！</a>";
								        break;
							        }
							        else
							        {
								        string url2 = System.Web.HttpContext.Current.Request.Url.ToString();
								        url2 = System.Web.HttpContext.Current.Server.UrlEncode(url2);
                                        ((Label)myitem.FindControl("LabelDa2")).Text = "浏览此回复内容需要身份认证！<a class='userlogin' href='/user/zmkm.aspx?url=" + url2 + "' >请登录！</a>";
								    
								        break;
							        }
								}
								break;
						}
                        ((Label)myitem.FindControl("LabelDa3")).Visible = true;
					}
					else
					{
                        ((Label)myitem.FindControl("LabelDa1")).Visible = false;
                        ((Label)myitem.FindControl("LabelDa2")).Visible = false;
                        ((Label)myitem.FindControl("LabelDa3")).Visible = false;
					}
				}
				// The index advances once per item, keeping it in step with Rows.
				index++;
			}

			// The "more" link needs all three conditions: unpaged mode, a non-zero layout template
			// and a non-zero enableMore.
			if (PageSize == 0 && layoutTemplateId != 0 && enableMore != 0 ) 
			{
                if (topMoreInfoImageVar.Trim() == "")
				{
					topMoreInfoImageVar = "更多&gt;&gt;";
				}
				string classnames = "";
				if (enableMore == 1) classnames="rightTop";
				else classnames="rightBottom";
                // Any '#' in the configured link text is turned into '=' before output, and the
                // link uses the resolved MenuPkId.
                showMore = "<div class=\"nsy-newsMore\"><a class=\"nsy-aMore " + classnames + "\" target=\"_blank\" href=\"" + PathPrefix + "moreInfo.aspx?menuId=" + MenuPkId.ToString() + "\" >" + topMoreInfoImageVar.Replace("#","=") + "</a></div>";
			}
			else
			{
				showMore = "";
			}

		}





		
		/// <summary>
		/// Keys read with .ToString() must be present in the hash or a NullReferenceException
		/// follows. Keys passed straight to Convert.ToInt32 become 0 when missing.
		/// </summary>
		private void getAparams()
		{
            //根据传递值不同将各个参数传递进来
            System.Collections.Hashtable hash = getAparamsBase(itemParameters.Text.Trim());

            //模块专用信息
            Width = hash["width"].ToString();
            // Example: "300" becomes "300px", while "auto" is kept as is.
            if (Width != "auto")
                Width += "px";
            bigClassPkId = Convert.ToInt32(hash["bigClassId"]);
            num = Convert.ToInt32(hash["recorderNum"]);//num
            layoutTemplateId = Convert.ToInt32(hash["layoutTemplateId"]);
            topMoreInfoImageVar = hash["topMoreInfoImageVar"].ToString();//更多超链接
			CurrentPage = Convert.ToInt32(hash["currentPage"].ToString());
			PageSize = Convert.ToInt32(hash["pageSize"].ToString());
			MenuId = Convert.ToInt32(hash["menuId"]);
			enableMore = Convert.ToInt32(hash["em"]);

			nsyName = hash["name"].ToString();//模块名
			AskAnswerCss = hash["cssname"].ToString();

            userIntercept = Convert.ToInt32(hash["userIntercept"].ToString());
            interceptNums = Convert.ToInt32(hash["interceptNums"].ToString());
			                                                   
		}

		/// <summary>
		/// True when the assignment query for the current user and the raw MenuId field returns any
		/// rows. It runs a new query on each read.
		/// </summary>
		private bool IsManage
		{
			get
			{
				GetData gd = new GetData();
				DataSet ds = new DataSet();
				ds = gd.ModuleAssignByUsersIdAndMenuId(UserId, MenuId);	
				if (ds.Tables["table"].Rows.Count != 0)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Backed by the session; a missing key converts to false, and a value that fails
		/// conversion is also reported as false.
		/// </summary>
		private bool IsViewer
		{
			get
			{
				try 
				{
					return Convert.ToBoolean(Session["IsViewer"]);
				}
				catch 
				{
					return false;
				}
			}
			set
			{
				Session["IsViewer"] = value;
			}
		}

	}
}
