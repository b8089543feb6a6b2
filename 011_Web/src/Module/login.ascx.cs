/*
 * Renders a login box that shows either the site's own login form or the passport single sign-on
 * area, depending on the SSO switches in configuration. When the local form is active, a login
 * first checks a one-time verification code and the site-wide login setting. It then decodes the
 * Base64 password, MD5-hashes it and looks up the user, storing a PurviewUtility in PurviewSet and
 * issuing a forms ticket. Logout abandons the session and, for enterprise SSO, also signs out of
 * the passport platform. Display settings come from the text in itemParameters.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DataAccess;
using Common;

namespace Web.Module
{
    public class login : ModuleBase
    {
        protected string width;
        protected string nsyName;
        protected string loginCss;
        protected int bigClassPkId;
        /// <summary>
        /// The SSO settings are copied from configuration once, when each instance of the control
        /// is created.
        /// </summary>
        protected string passportUrl = Common.Config.SSOPassportUrl;
        protected string officeUrl = Common.Config.SSOOfficeUrl;
        protected string memberUrl = Common.Config.SSOMemberUrl;
        protected string serverId = Common.Config.SSOServerId;
        protected string serverKey = Common.Config.SSOServerKey;
        protected string webUrl = Common.Config.SSOWebUrl;
        protected string root = Common.Config.SSORoot;  

        protected TextBox itemParameters;
        protected HtmlGenericControl weblogin;
        protected Panel notLoginDiv;
        protected TextBox loginName;
        protected HiddenField loginPassword;
        protected TextBox VerifyCode;
        protected LinkButton loginBtn;
        protected Label loginerror;
        protected Panel loginDiv;
        protected Label sucess;
        protected HyperLink mangeLink;
        protected LinkButton quit;
        protected HtmlGenericControl passportlogin;
        protected LinkButton passportloginout;

        protected void Page_Load(object sender, EventArgs e)
        {
            //web.Config中，SSO开启了SSO集中登录功能，或者本地局部登录功能
            if (Common.Config.SSOControl)
            {
                // Either SSO switch shows the passport area; the local form, user state and item
                // parameters are only handled when both switches are off.
                weblogin.Visible = false;
                passportlogin.Visible = true;
            }
            else if (Common.Config.SSOLoginMode)
            {                
                weblogin.Visible = false;
                passportlogin.Visible = true;
            }
            else
            {
                //web.Config中，SSO模块关闭，且关闭了SSO局部登录功能
                weblogin.Visible = true;
                passportlogin.Visible = false;

                // A user counts as logged in only when both PurviewSet and UserName are set, so
                // the greeting shows UserName.
                if (isUserLogin())
                {
                    notLoginDiv.Visible = false;
                    loginDiv.Visible = true;
                    sucess.Text = UserName;
                }
                else
                {
                    notLoginDiv.Visible = true;
                    loginDiv.Visible = false;
                }

                //获取控件参数
                getAparams();
            }
        }

        void GetCssName()
        {
            GetData data = new GetData();
            // Reads column index 7 of the first row of the first table as the CSS name, so the
            // lookup must return at least one row.
            DataSet ds = data.BigClassByPkId(bigClassPkId);

            loginCss = ds.Tables[0].Rows[0][7].ToString();
            if (loginCss.Trim() == string.Empty || loginCss.Trim() == null)
                loginCss = "";
        }

        protected void quit_Click(object sender, EventArgs e)
        {
            //注销认证：注销本系统的认证Ticket、再调用统一认证平台的注销接口
            
            //通行证登录，且开启了登录功能
            if (Common.Config.SSOControl)
            {
                string SSOType = Common.Config.SSOType;

                //装配：标准登录
                if (SSOType == "0")
                {
                }
                else if (SSOType == "1")
                {
                    //企业登录
                    PPService pp = new PPService();
                    try
                    {
                        // The internal web service is tried first; only when it throws is the
                        // passport logout URL built by hand.
                        pp.FpfLogout(); //用内部webservice
                    }
                    catch
                    {
                        Session.Abandon();

                        //直接写web.config的标识配置面题，使用外发的
                        string ticket = "";

                        // The return address is this site's index page, built from the server name
                        // and the application path with any trailing slash removed.
                        string affirmReUrl = "http://" + System.Web.HttpContext.Current.Request.ServerVariables["SERVER_NAME"] + System.Web.HttpContext.Current.Request.ApplicationPath.TrimEnd('/') + "/index.aspx";
                        string SSOServerKey = Common.Config.SSOServerKey;
                        string SSOServerId = Common.Config.SSOServerId;
                        string logoutUrl = Common.Config.SSOPassportUrl;

                        //使用'Http GET'方式 获得退出登录的地址进行退出自定系统的会话
                        string md = SSOServerKey + SSOServerId + ticket + affirmReUrl; //格式化ticket验证串  
                        // The auth value is the lowercase MD5 hex of server key + server id +
                        // ticket + return URL, which lets the passport side check the request.
                        md = FormsAuthentication.HashPasswordForStoringInConfigFile(md, "MD5").ToLower();
                        string logoutUrlS = logoutUrl + "/logout?server=" + SSOServerId + "&ticket=" + ticket + "&url=" + this.Server.UrlEncode(affirmReUrl) + "&auth=" + md;
                        // Response.Redirect with one argument ends the response, so in this path
                        // the session abandon and reload below are not reached.
                        Response.Redirect(logoutUrlS);

                    }
                }
            }
    
            Session.Abandon();

            // Reloading the same URL after abandoning the session makes Page_Load show the
            // logged-out panel.
            Response.Redirect(this.Request.Url.ToString(), true);
        }

        private void getAparams()
        {
            // Every key read below must be present in the parsed parameters; a missing key makes
            // ToString or the conversion fail.
            Hashtable ht = getAparamsBase(itemParameters.Text.Trim());
            width = ht["width"].ToString();
            // A numeric width gets a pixel unit, so "200" becomes "200px", while "auto" is kept
            // unchanged.
            if (width != "auto") width = width + "px";

            bigClassPkId = Convert.ToInt32(ht["bigClassId"]);
            nsyName = ht["name"].ToString(); ;
            loginCss = ht["cssname"].ToString();
        }

        protected bool isUserLogin()
        {
            if (PurviewSet == null || string.IsNullOrEmpty(UserName))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        protected void loginBtn_Click(object sender, EventArgs e)
        {
            // A missing code in session is reported as expired, for example after a session
            // timeout or a second post of the same form.
            if (Session["u_verifycode"] != null)
            {
                string sessionVerifyCode = Session["u_verifycode"].ToString();
                // The stored code is removed before it is compared, so each code can be tried only
                // once, whether the attempt succeeds or not.
                Session.Remove("u_verifycode");
                // The comparison ignores case, so "AbC" matches "abc".
                if (string.Compare(sessionVerifyCode, VerifyCode.Text.Trim().ToString(), true) != 0)
                {
                    loginerror.Text = "验证码错误。";
                    loginerror.Visible = true;
                    return;
                }
                // allowLogin returns true when the site's allowlogin setting is 0, and here that
                // result blocks every login.
                if (allowLogin())
                {
                    loginerror.Text = "此用户已被禁止登录";
                    VerifyCode.Text = "";
                    return;
                }
                DataSet ds = new DataSet();
                GetData g = new GetData();
                // The user name is lowercased and trimmed before lookup, so name matching does not
                // depend on case.
                string usenameow = loginName.Text.ToLower().Trim();
                string passwordN = this.loginPassword.Value.Trim();
                if (usenameow == "")
                {
                    loginerror.Text = "用户名不能为空。";
                    loginerror.Visible = true;
                    return;
                }
                if (passwordN == "")
                {
                    loginerror.Text = "密码不能为空。";
                    loginerror.Visible = true;
                    return;
                }
                // The hidden field holds the password as Base64 of its UTF-8 bytes; malformed
                // Base64 makes base64Decode throw instead of showing an error message.
                string passwordowq = base64Decode(passwordN);

                ds = g.UsersByNameAndPassword(usenameow,
                System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(passwordowq, "MD5"), Request.UserHostAddress);
                if (ds.Tables["table"].Rows.Count != 0)
                {
                    DataRow dr = ds.Tables["table"].Rows[0];
                    // An examine value of 0 blocks the account even when the name and password
                    // match.
                    if (System.Convert.ToInt32(dr["examine"]) == 0)
                    {
                        loginerror.Text = "此用户已被禁止登录";
                        VerifyCode.Text = "";
                        return;
                    }
                    if (System.Convert.ToInt32(dr["isDel"]) == 1)
                    {
                        loginerror.Text = "此用户已被管理员删除";
                        VerifyCode.Text = "";
                        return;
                    }

                    Web.PurviewUtility ap = new Web.PurviewUtility(
                        Convert.ToInt32(dr["pkId"]),
                        dr["userName"].ToString(),
                        Convert.ToInt32(dr["gradeId"]),
                        Convert.ToInt32(dr["networkTest"]),
                        Convert.ToInt32(dr["manageAll"]),
                        Convert.ToInt32(dr["Auditing"]),
                        Convert.ToInt32(dr["TopRight"]),
                        Convert.ToInt32(dr["RecommandRight"]),
                        Convert.ToInt32(dr["ReadInfoType"]),
                        Convert.ToInt32(dr["departmentId"]),
                        Convert.ToInt32(dr["usersGroupId"]),
                        dr["fullName"].ToString(),
                        Convert.ToInt32(dr["isCalderoUser"]),
                        dr["photo"].ToString());

                    // PurviewSet holds the user's rights and identity; isUserLogin relies on it on
                    // later requests.
                    this.PurviewSet = ap;

                    // The forms ticket is issued under the fixed name "*" and is not persistent;
                    // the real identity is kept in PurviewSet.
                    System.Web.Security.FormsAuthentication.RedirectFromLoginPage("*", false);

                    Response.Redirect(Request.Url.ToString());
                }
                else
                {
                    loginerror.Visible = true;
                    loginerror.Text = "帐号或密码错误！";
                    VerifyCode.Text = "";
                }
            }
            else
            {
                loginerror.Visible = true;
                loginerror.Text = "验证码已过期，请重新登录";
                VerifyCode.Text = "";
            }
        }
        private bool allowLogin()
        {
            GetData g = new GetData();
            DataSet ds = g.GetSiteparaData("RegUser");
            DataTable dt = ds.Tables[0];
            // When no allowlogin row exists, regTep stays 0 and the method returns true, which
            // blocks logins.
            int regTep = 0;
            foreach (DataRow dr in dt.Rows)
            {
                switch (dr["pcode"].ToString().ToLower())
                {
                    case "allowlogin":
                        {
                            // If several rows are named allowlogin, the last one wins; a
                            // non-numeric value throws here, outside the try block.
                            regTep = Convert.ToInt32(dr["pvalue"].ToString());
                            break;
                        }
                }
            }
            try
            {
                if (regTep == 0)
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        ///  base64解码
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string base64Decode(string data)
        {
            try
            {

                byte[] bytes = Convert.FromBase64String(data);
                return System.Text.Encoding.UTF8.GetString(bytes);
            }
            catch (Exception ex)
            {
                // The original message is appended to the new exception's text, but the exception
                // type and stack trace are replaced.
                throw new Exception("Error in base64Decode" + ex.Message);
            }
        }
    }
}
