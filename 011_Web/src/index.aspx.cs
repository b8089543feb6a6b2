/*
 * Builds a content page chosen by pkId. On the first load it checks the serial-number day count
 * and then applies a cache policy, a warning or a transfer to an error page; it also runs the
 * once-a-day jobs and emits popup windows. On every request, init loads the menu row, applies the
 * gate access rule, sets the title and meta tags, and fetches the layout template. layout then
 * interleaves the template's HTML pieces with modules: "300" slots become article lists through
 * BuildModuleList, and other codes load user controls through LoadModule. BuildModuleList passes
 * data through inherited fields (parent, item, itemParams and the enable flags) set just before
 * rendering, so the order of those assignments matters.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web;

namespace Web
{
    /// <summary>
    /// index 的摘要说明
    /// </summary>
    public partial class index : ArtDesign
    {
        /// <summary>
        /// Holds either an empty string or an inline style attribute with the template's background
        /// image, set in init.
        /// </summary>
        protected string bgpic;
        /// <summary>
        /// Stays null unless the serial has been expired for more than 30 days; it then holds a
        /// warning div.
        /// </summary>
        protected string warning;

		protected void Page_Load(object sender, EventArgs e)
		{
            if(!IsPostBack)
			{
				// Cases: 0 turns on public output caching; above 30 sets the warning; -1 transfers
				// to the error page so the steps below do not run; 1 to 30 and other negatives get
				// no special handling.
				int daydiff = CheckSNCommonUser();			
				if (daydiff==0)
				{
					Response.Cache.SetExpires(DateTime.Now.AddSeconds(Common.Config.outputCacheTime));
					Response.Cache.SetCacheability(HttpCacheability.Public);
					Response.Cache.SetValidUntilExpires(true);
					// Varying by every parameter caches each query string separately.
					Response.Cache.VaryByParams["*"] = true;
				}
				else if (daydiff>30)
				{
					warning = " <div class='fn-warning'> " +
						" 提醒：本网站系统的序列号已过期 " + daydiff.ToString()+ "天，请尽快联系厂商。" +
						" </div>";
				}
				else if (daydiff==-1)
				{
					Server.Transfer("Error.aspx?type=errSN");
				}
                InitStopContextMenu();
                popwindow();
			}
            // Runs on postbacks too, because controls added in code are not kept between requests
            // and must be rebuilt each time.
            init();
		}

        /// <summary>
        /// Only request-validation failures are handled here, by redirecting to the xss error page.
        /// Other errors are left to the normal error handling.
        /// </summary>
        protected void Page_Error(object sender, EventArgs e)
        {
            Exception ex = Server.GetLastError();
            if (ex is HttpRequestValidationException)
            {
                // The error is cleared first so that the redirect replaces the error response.
                Server.ClearError();
                Response.Redirect("Error.aspx?type=xss");
            }
        }

        private void popwindow()
        {
            // In cluster mode the day marker lives in the shared cache so all servers see one
            // value. Otherwise it lives in Application state. Only the day-of-month number is
            // compared: a stored 14 against today's 15 runs oneDay and InfoValidUpdate once and
            // stores 15.
            if (Common.Config.IsCluster)
            {
                // Seeds the key with today when it is missing, so an empty cache does not by
                // itself trigger the daily jobs.
                if (Common.MemCachedCacheProvider.Instanse().Get("day") == null)
                {
                    Common.MemCachedCacheProvider.Instanse().Set("day", System.DateTime.Now.Day);
                }
                int tmpday = Common.MemCachedCacheProvider.Instanse().Get<int>("day");
                if (tmpday.ToString() != System.DateTime.Now.Day.ToString())
                {
                    Common.MemCachedCacheProvider.Instanse().Set("day", System.DateTime.Now.Day);
                    Common.Utility.oneDay();
                    Common.Utility.InfoValidUpdate();
                }
            }
            else
            {
                // Expects Application["day"] to have been set before this runs.
                if (Application["day"].ToString() != System.DateTime.Now.Day.ToString())
                {
                    // The lock keeps concurrent requests from interleaving writes to the shared
                    // Application value.
                    Application.Lock();
                    Application["day"] = System.DateTime.Now.Day;
                    Application.UnLock();
                    Common.Utility.oneDay();
                    Common.Utility.InfoValidUpdate();
                }
            }

            // Popups are emitted only when the page is requested without any query string.
            if (Request.QueryString.Count == 0)
			{
                DataAccess.GetData dataAccess = new DataAccess.GetData();
				DataSet ds = new DataSet();
				ds = dataAccess.PopWindowByPassed(GradeId, GateId);		
				DataView dv = new DataView();
				dv.Table = ds.Tables["table"];
				string script = "";
				// Each row produces one window.open call. Column 0 is the id and columns 7 and 8
				// are the width and height. Example: id 12, width 400 and height 300 open
				// popwindow.aspx?pkId=12 at 400 by 300.
				foreach(DataRowView drv in dv)
				{
					string urlstr = "popwindow.aspx?pkId=" + drv[0].ToString();
					string strBoder = drv[1].ToString();
					
					int width = Convert.ToInt32(drv[7].ToString());
					int height = Convert.ToInt32(drv[8].ToString());
					script += "window.open (\"" +urlstr+ "\",\"\",\"toolbar=no,menubar=no,scrollbars=yes,resizable=yes,location=no,status=no,width=" + width + ",height=" + height + "\");";  
                }
				// The true argument wraps the accumulated calls in script tags. An empty string
				// yields an empty script.
				System.Web.UI.ScriptManager.RegisterStartupScript(this.Page,this.Page.GetType(),"",script,true);  
			}
		}
        #region ArtCMS1.5
        /// <summary>
        /// A posted value is HTML-encoded and then passed through both DataSecurity filters.
        /// Without one, today's month and day are used, e.g. 3 March gives "0303".
        /// </summary>
        protected string happenDate
        {
            get
            {
                if (Request.Form["happenDate"] != null && Request.Form["happenDate"] != "")
                {
                    string tmpVal = HttpUtility.HtmlEncode(Request.Form["happenDate"]);
                    tmpVal = Common.DataSecurity.FilterBadChar(tmpVal);
                    tmpVal = Common.DataSecurity.FilterSqlKeyword(tmpVal);
                    return tmpVal;
                }
                else
                {
                    return System.DateTime.Now.ToString("MMdd");
                }
            }
        }
        #endregion
        #region init 初始化方法

        private void init()
        {
            // A zero pkId and a missing menu row both end in the 404 error page before any output
            // is built.
            if (pkId == 0)
            {
                Response.Redirect("Error.aspx?type=404");
                return;
            }
            DataSet ds = new DataSet();
            DataAccess.GetData dataAccess = new DataAccess.GetData();
            ds = dataAccess.MenuByPkIdAndGradeId(pkId, GradeId);
            
			//数据库检测
			if (ds==null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
			{
				Response.Redirect("Error.aspx?type=404");
				return;
			}

			///反回的记录数大于０为有效连接            
			DataRow drv = ds.Tables["table"].Rows[0];
			string gate = drv["gate"].ToString();
			// Gates 1 to 3 switch the response to private caching, which overrides the public
			// caching that Page_Load may have set.
			if (gate == "1" || gate == "2" || gate == "3")
			{
				Response.Cache.SetCacheability(HttpCacheability.Private);
			}

            //检测栏目访问权限            
			switch  (drv["gate"].ToString())
			{
				case "1":   //会员栏目
					if (GateId.ToString() != "2")
					{
						Response.Redirect("Error.aspx?type=limited");
						return;
					}
					break;
				case "2": //登录栏目
					if (UserName=="")
					{
                        if (Common.Config.SSOLoginMode)
                        {
                            string passportUrl= HttpContext.Current.Request.Url.ToString();
                            // The auth value is the lowercase MD5 hex of the key, server id, raw
                            // URL and root. It is hashed before the URL is encoded, while the
                            // query carries the encoded URL.
                            string preSetString =  Common.Config.SSOServerKey+Common.Config.SSOServerId+passportUrl+Common.Config.SSORoot;
                            passportUrl= HttpContext.Current.Server.UrlEncode(passportUrl);
                            preSetString = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(preSetString,"MD5").ToLower();

                            Response.Redirect(Common.Config.SSOPassportUrl+"/login?server="+Common.Config.SSOServerId+"&url="+passportUrl+"&root="+Common.Config.SSORoot+"&auth="+preSetString);
                        }
                        else
                        {
                            string urlstr = HttpContext.Current.Request.Url.ToString();
                            urlstr = HttpContext.Current.Server.UrlEncode(urlstr);
                            // Without SSO, the user is sent to the local login page with the
                            // current URL as the return address.
                            Response.Redirect("user/zmkm.aspx?url=" + urlstr);
                        }
                      
                        return;
					}
					break;
				case "3": //登录栏目
					if (GateId.ToString()!="2" && UserName=="")
					{
                        if (Common.Config.SSOLoginMode)
                        {
                            string passportUrl = HttpContext.Current.Request.Url.ToString();
                            string preSetString = Common.Config.SSOServerKey + Common.Config.SSOServerId + passportUrl + Common.Config.SSORoot;
                            passportUrl = HttpContext.Current.Server.UrlEncode(passportUrl);
                            preSetString = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(preSetString, "MD5").ToLower();

                            Response.Redirect(Common.Config.SSOPassportUrl + "/login?server=" + Common.Config.SSOServerId + "&url=" + passportUrl + "&root=" + Common.Config.SSORoot + "&auth=" + preSetString);
                        }
                        else
                        {
                            string urlstr = System.Web.HttpContext.Current.Request.Url.ToString();
                            urlstr = System.Web.HttpContext.Current.Server.UrlEncode(urlstr);
                            Response.Redirect("user/zmkm.aspx?url=" + urlstr);
                        }
                        return;
					}
					break;
			}

			////设定当前模版
			int layoutTemplateId = Convert.ToInt32(drv["layoutTemplateId"]);
            string menuname = drv["name"].ToString();
            this.Page.Title = menuname + "－" + SystemFramework.ApplicationConfiguration.CompanyName;
            HtmlMeta Des = new HtmlMeta();
            Des.Name = "description";
            Des.Content = menuname + "," + Common.Config.description;
            // AddAt needs the header to already hold at least 2 controls here and 3 below, or it
            // throws.
            Header.Controls.AddAt(2, Des);

            HtmlMeta Key = new HtmlMeta();
            Key.Name = "keywords";
            Key.Content = menuname + "," + Common.Config.keyword;
            Header.Controls.AddAt(3, Key);         
        
			/////通过pkId获得该模版的模块布局
			drv=GetLayoutTemplate(layoutTemplateId);
			string template=drv["template"].ToString();
            // Each name is expected as "code?params". The template is split into the HTML pieces
            // that surround the items.
            string[] itemNames = splitNames(drv["itemName"].ToString());
			int itemNum=Convert.ToInt32(drv["itemNum"].ToString());
            string[] layoutItems = splitItem(template);
            if (drv["bgpic"].ToString() == "")
            {
                bgpic = "";
            }
            else
            {
                bgpic = "style=\"background:url(" + drv["bgpic"].ToString() + ")\"";
            }
			layout(itemNames,layoutItems,itemNum);
        }

        #endregion

        #region layout 布局方法

        /// <summary>
        /// Piece i is written before item i, and the extra piece at index itemNames.Length is
        /// written last. Example: pieces [A,B,C] with items ["300?x","001?y"] give A, article list,
        /// B, banner, C.
        /// </summary>
        private void layout(string[] itemNames, string[] layoutItems, int itemNum)
        {

            DataSet ds = new DataSet();
            DataAccess.GetData dataAccess = new DataAccess.GetData();
            ds = dataAccess.ShowItem(pkId, GradeId, GateId);

            DataView dv = new DataView();

            dv.Table = ds.Tables["table"];            
            // parent receives the controls added by LoadModule, and indexShow writes into left as
            // well, so both go into one container in order.
            parent = left;
            int mLoop = 0;

            // The width array is sized by itemNum and passed by ref to GetItemIds along with the
            // ids.
            string[] myWidth = new string[itemNum];
            string[] itemIds = GetItemIds(itemNames, itemNum, ref myWidth);
            for (int i = 0; i < itemNames.Length; i++)
            {
                indexShow(layoutItems[i]);
                string[] tmpstr = itemNames[i].Split('?');
                string tmpItemName = tmpstr[0];
                // A name without "?" has no second part and throws here.
                string tmpParams = tmpstr[1];
                if (tmpItemName == "300")
                {                    
                    // mLoop counts only "300" slots, so the nth such slot uses itemIds[n] and
                    // myWidth[n]. RowFilter limits the rows to that item.
                    dv.RowFilter = "itemId='" + itemIds[mLoop] + "'";
				    BuildModuleList(dv, "width=" + myWidth[mLoop]); 
				    mLoop++;
                }
                else
                {
                    LoadModule(tmpItemName, tmpParams);
                }
            }

			try
			{
				// A missing trailing piece throws, and the empty catch ignores it.
				indexShow(layoutItems[itemNames.Length]);
			}
			catch
			{
			}
        }

        #endregion

        #region BuildModuleList 文章动态显示

        /// <summary>
        /// For each row, sets the inherited fields the module renderers read, then renders through
        /// either loadMoudle or loadSystemDesign plus OutDiv. Example: "width=300" with bigClassId
        /// 5, recorderNum 10 and template 2 becomes
        /// "width=300@bigClassId=5@recorderNum=10@layoutTemplateId=2".
        /// </summary>
        private void BuildModuleList(DataView dv, string aParams)
        {
            string itemParams;
            foreach (DataRowView drv in dv)
            {
                // Reset for each row so that parameters do not pile up across rows.
                itemParams = aParams;
                GetBigClassDesign(drv);
                item = drv["code"].ToString();
                itemParams += "@bigClassId=" + drv["bigClassId"].ToString() + "@recorderNum=" + drv["recorderNum"].ToString();
                if (item == "infoSearch")
                {
                    itemParams += "@layoutTemplateId=" + drv["newsTemplateId"].ToString();
                }
                else
                {
                    itemParams += "@layoutTemplateId=" + drv["layoutTemplateId"].ToString();
                }
                // The three history codes are matched after trimming and ignoring case, and get
                // the date from happenDate.
                if (item.Trim().ToLower() == "todayinhistory" || item.Trim().ToLower()=="todayinhistorypic" || item.Trim().ToLower() == "searchtodayinhistory")
                {
                    itemParams += "@happenDate=" + happenDate;
                }
                this.itemParams = itemParams;
                name = drv["name"].ToString();
                cssname = drv["cssname"].ToString();
                menuname = name;
                displayRoot = drv["displayRoot"].ToString();
                bigClassMenuId = Convert.ToInt32(drv["pkId"].ToString());
                
                // Width and height change only when both are present; otherwise the previous row's
                // values stay in place.
                if (drv["height"].ToString() != "" && drv["width"].ToString() != "")
                {
                    imgWidth = Convert.ToInt32(drv["width"].ToString());
                    imgheight = Convert.ToInt32(drv["height"].ToString());
                }
                // Empty or non-numeric values fall back to defaults: 0 for most fields and 1 for
                // columnNum.
                try
                {
                    //栏目发布模式
                    contributeSortType = Convert.ToInt32(drv["contributeSortType"].ToString());
                }
                catch
                {
                    contributeSortType = 0;
                }
                aq = Convert.ToInt32(drv["layoutTemplateId"].ToString());                
                bigClassPkId = Convert.ToInt32(drv["bigClassId"].ToString());
                recorderNum = drv["recorderNum"].ToString();
                try
                {
                    userIntercept = Convert.ToInt32(drv["userIntercept"].ToString());
                }
                catch
                {
                    userIntercept = 0;
                }
                try
                {
                    interceptNums = Convert.ToInt32(drv["interceptNums"].ToString());
                }
                catch
                {
                    interceptNums = 0;
                }
                try
                {
                    deslength = Convert.ToInt32(drv["deslength"].ToString());
                }
                catch
                {
                    deslength = 0;
                }
                try
                {
                    columnNum = Convert.ToInt32(drv["columnNum"].ToString());
                }
                catch
                {
                    columnNum=1;
                }
                int sysDesignId = 0;
                try
                {
                    sysDesignId = Convert.ToInt32(drv["artDesignTemplateId"].ToString());
                }
                catch
                {
                    sysDesignId= 0;
                }
                // Rows with no design template, and all "ad" rows, go through loadMoudle. When
                // zdyName is empty, the row name titles the OutDiv wrapper.
                if (sysDesignId == 0 || item == "ad")
                {
                    loadMoudle();
                }
                else
                {
                    loadSystemDesign(sysDesignId);
                    if (zdyName == "")
                    {
                        OutDiv(drv["name"].ToString());
                    }
                    else
                    {
                        OutDiv(zdyName);
                    }
                }
            }
        }

        #endregion

        #region LoadModule 模块装载

        private void LoadModule(string itemName, string aParams)
		{
            string cname = "";
            // Maps the code to a control name; for example "001" loads ./Module/banner.ascx. Codes
            // 005 and 006 both load remind, and unknown codes return without adding anything.
            switch (itemName)
            {
                case "000":
                    cname = "OnlineStatistics";
                    break;
                case "001":
                    cname = "banner";
                    break;
                case "002":
                    cname = "menuLayout";
                    break;
                case "003":
                    cname = "library";
                    break;
                case "004":
                    cname = "AddToFavorite";
                    break;
				case "005": //栏目
					cname = "remind";
					break;
				case "006":  //模块
					cname = "remind";
					break;
                case "007":
                    cname = "SetHomePage";
                    break;
				default: 
					return;
            }
			string path = "./Module/" + cname + ".ascx";
			Control control = this.Page.LoadControl(path);
			parent.Controls.Add(control);
			// The control is added before ClientID is read so the id reflects its place in the
			// page. The control must contain a TextBox named itemParameters.
			string clientID = control.ClientID.ToString();  aParams += "@id=" + clientID;
			((TextBox)control.FindControl("itemParameters")).Text=aParams;
        }

        #endregion

        #region GetBigClassDesign 文章动态的部分设计的显示与否

        /// <summary>
        /// Each display flag falls back to "0" when empty, and only isMore is trimmed. The image
        /// values are copied as they are.
        /// </summary>
        private void GetBigClassDesign(DataRowView dr)
        {
            if (dr["isFlag"].ToString() != "")
            {
                enableflag = dr["isFlag"].ToString();
            }
            else
            {
                enableflag = "0";
            }
            if (dr["isNew"].ToString() != "")
            {
                enableNews = dr["isNew"].ToString();
            }
            else
            {
                enableNews = "0";
            }
            if (dr["isHot"].ToString() != "")
            {
                enableHot = dr["isHot"].ToString();
            }
            else
            {
                enableHot = "0";
            }
            if (dr["isTop"].ToString() != "")
            {
                enableTop = dr["isTop"].ToString();
            }
            else
            {
                enableTop = "0";
            }
            if (dr["isClick"].ToString() != "")
            {
                enableClick = dr["isClick"].ToString();
            }
            else
            {
                enableClick = "0";
            }
            if (dr["isTime"].ToString() != "")
            {
                enableReleaseTime = dr["isTime"].ToString();
            }
            else
            {
                enableReleaseTime = "0";
            }
            if (dr["isDept"].ToString() != "")
            {
                enableDepartment = dr["isDept"].ToString();
            }
            else
            {
                enableDepartment = "0";
            }
            if (dr["isMore"].ToString() != "")
            {
                enableMore = dr["isMore"].ToString().Trim();
            }
            else
            {
                enableMore = "0";
            }
            itemImageVar = dr["imageFlag"].ToString();
            newImageVar = dr["imageNew"].ToString();
            hotImageVar = dr["imageHot"].ToString();
            topImageVar = dr["imageTop"].ToString();
            topMoreInfoImageVar = dr["imageMore"].ToString();
        }

        #endregion

        #region GetLayoutTemplate 获得模板的布局信息


        private DataRow GetLayoutTemplate(int layoutTemplateId)
        {
            DataSet ds = new DataSet();
            DataAccess.GetData dataAccess = new DataAccess.GetData();
            ds = dataAccess.LayoutTemplateByPkId(layoutTemplateId);
            // Assumes the template exists; an unknown id leaves no row and throws.
            DataRow dr = ds.Tables["table"].Rows[0];
            return dr;
        }

        #endregion

        #region indexShow 页面输出

        protected void indexShow(string code)
        {
            // The template text is added as a literal, so its HTML is written out without
            // encoding.
            left.Controls.Add(new LiteralControl(code));
        }

        #endregion
    }
}
