/*
 * Renders the administrator login box of a page module and handles its sign-out button. On each
 * load, the configuration flags choose one of two panels: the site's own login form or the
 * passport (single sign-on) panel. With the passport panel, a user already signed in here sees the
 * logout container. Anyone else gets a PPService object whose Type decides whether CheckFpfLogin
 * is called. After the panel choice, the module parameters set the width, title and CSS class, and
 * the markup reads these fields.
 */
using System;
using System.Collections;
using System.Data;
using System.Web.Security;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataAccess;
using System.Web.Configuration;

namespace Web.Module
{
	/// <summary>
	///		AdminLogin 的摘要说明。
	/// </summary>
	public partial  class AdminLogin : ModuleBase
	{
        protected string passportUrl = Common.Config.SSOPassportUrl;    //通行证地址
        protected string officeUrl = Common.Config.SSOOfficeUrl;        //办公系统地址
        protected string memberUrl = Common.Config.SSOMemberUrl;        //个人中心地址
        protected string serverId = Common.Config.SSOServerId;          //服务器编号
        protected string serverKey = Common.Config.SSOServerKey;        //服务器密钥
        protected string webUrl = Common.Config.SSOWebUrl;              //aaa网站地址

        //pass服务的地址根
        protected string root = Common.Config.SSORoot;

        protected  System.Web.UI.WebControls.TextBox itemParameters;
        protected HtmlGenericControl weblogin;
        protected HtmlGenericControl passportlogin;
        protected HtmlGenericControl logoutContainer;
        protected LinkButton passportloginout;
        protected string width;
        protected string nsyName;	//模块标题名称
        protected string adminLoginCss;
        protected int bigClassPkId;

		protected void Page_Load(object sender, System.EventArgs e)
		{

            // SSOControl and SSOLoginMode lead to the same panel logic below. If either is true,
            // the passport panel replaces the web login form. If both are false, only the web form
            // is shown.
            if (Common.Config.SSOControl == true)//双点登录
            {
                weblogin.Visible = false;
                passportlogin.Visible = true;
                // A user signed in to this system skips the passport check entirely and only gets
                // the logout container.
                if (isSystemLogin() == true)
                {
                    // Keeps FullName in view state so it travels with the page across postbacks.
                    ViewState["fullname"] = FullName;
                    logoutContainer.Visible = true;

                }
                else
                {
                    logoutContainer.Visible = false;
                    //判断为pass登录
                    PPService pp = new PPService();
                    // The Type read from PPService picks the action. Type 0 does nothing here.
                    // Type 1 calls CheckFpfLogin. Any other value also falls through with no
                    // action.
                    int LoginType = pp.Type;
                    switch (LoginType)
                    {
                        case 0://直接登录办公系统

                            break;
                        case 1:
                            pp.CheckFpfLogin();
                            break;
                    }
                }
            }
            else
            {//新增的登录类型
                if (Common.Config.SSOLoginMode == true)
                {
                    weblogin.Visible = false;
                    passportlogin.Visible = true;
                    if (isSystemLogin() == true)
                    {
                        ViewState["fullname"] = FullName;
                        logoutContainer.Visible = true;

                    }
                    else
                    {
                        logoutContainer.Visible = false;
                        //判断为pass登录
                        PPService pp = new PPService();
                        switch (pp.Type)
                        {
                            case 0://直接登录办公系统

                                break;
                            case 1:
                                pp.CheckFpfLogin();
                                break;
                        }
                    }

                }
                else
                {
                    // With both single sign-on flags off, only the site's own login form is
                    // rendered.
                    weblogin.Visible = true;
                    passportlogin.Visible = false;
                }

            }

            // Parameters are parsed after the panel logic on every request, postbacks included, so
            // the width, name and CSS fields are always set before rendering.
            getAparams();
		}
        /// <summary>
        /// 判断是否是系统登录
        /// </summary>
        /// <returns></returns>
        protected bool isSystemLogin()
        {
            // Counts as signed in only when PurviewSet exists and UserName is non-empty. Either a
            // null PurviewSet or an empty or null UserName returns false.
            if (PurviewSet == null || string.IsNullOrEmpty(UserName))
                return false;
            else
                return true;
        }
        private void GetCssName()
        {
            GetData gd = new GetData();
            DataSet ds = gd.BigClassByPkId(bigClassPkId);
            adminLoginCss = ds.Tables[0].Rows[0][7].ToString();
            // A blank value from column index 7 falls back to the default class "nsy-adminLogin".
            if (adminLoginCss.Trim() == string.Empty || adminLoginCss.Trim() == null)
            {
                adminLoginCss = "nsy-adminLogin";
            }
        }
		private void getAparams()
		{
            // itemParameters carries the module's settings as text, and getAparamsBase turns it
            // into a key/value table. The keys width, bigClassId, name and cssname must all be
            // present, or the ToString calls below throw.
            Hashtable aparams = getAparamsBase(itemParameters.Text.Trim());

            width = aparams["width"].ToString();
			// "auto" is passed through unchanged. Any other value becomes a pixel size, e.g. "180"
			// becomes "180px".
			if(width != "auto")
			{
				width = width + "px";
			}

            bigClassPkId = Convert.ToInt32(aparams["bigClassId"]);

            nsyName = aparams["name"].ToString();

            adminLoginCss = aparams["cssname"].ToString();
            
		}

        //统一系统退出
        protected void AdminQuit_Click(object sender, EventArgs e)
        {
            // Only when SSOType is the string "1" is the passport logout called, and it runs
            // before the local session is abandoned.
            if (Common.Config.SSOType == "1")
            {
                PPService pp = new PPService();
                pp.FpfLogout();
            }
            Session.Abandon();
        }
	}
}
