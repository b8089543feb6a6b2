/*
 * Signs users in. On first load, site parameters in the "RegUser" group decide whether ordinary
 * users may log in and whether the register link shows, and the result is kept in ViewState.
 * btnlogin_Click checks the one-time captcha held in Session, then looks up the account with the
 * Base64-decoded zm value and the raw km value. A found row must pass a chain of refusals (closed
 * login for level 0, single sign-on, examine 0, isDel 1) before a PurviewUtility built from its
 * columns is stored in PurviewSet. The browser then goes to the "url" query target only when it is
 * the sole query value and passes IsLocalUrl; otherwise the target depends on manageAll and
 * ReadInfoType.
 */
using System;
using System.Data;
using Common;
using DataAccess;

namespace Web.User
{
    /// <summary>
    /// 管理员登陆界面
    /// </summary>
    public class login: UserPageBase
    {
        protected System.Web.UI.WebControls.Label error; 
        protected System.Web.UI.WebControls.Label webname;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.TextBox verifycode;
        protected System.Web.UI.WebControls.Button btnlogin;
        /// <summary>
        /// zm is Base64-decoded before the lookup; km is passed only trimmed.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField zm;
        protected System.Web.UI.WebControls.HiddenField km;
        protected System.Web.UI.HtmlControls.HtmlAnchor linkReg;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
                // Login defaults to allowed; only a non-empty message from allowLogin turns it
                // off.
                this.ViewState["allowLogin"] = "1";
                this.ViewState["loginmsg"] = "";

                string msg = allowLogin();
                if (msg != "")
                {
                    this.ViewState["allowLogin"] = "0";
                    this.ViewState["loginmsg"] = msg;
                    // When ordinary login is closed, the register link is hidden as well.
                    linkReg.Visible = false;
                }
                //判断是否允许注册
                if (!checkUserRegState())
                {
                    linkReg.Visible = false;
                }

                try
                {
                    // Any exception reading the configured site name falls back to a fixed title.
                    webname.Text = Common.Config.siteName.ToString();
                }
                catch
                {
                    webname.Text = "WPCMS综合门户";
                }
                
            }
        }

        /// <summary>
        /// 登陆
        /// </summary>
        protected void btnlogin_Click(object sender, System.EventArgs e)
        {
            // No captcha in Session means it was never issued or was already used, so the attempt
            // is reported as expired.
            if (Session["u_verifycode"] != null)
            {
                string vcode = verifycode.Text.Trim();
                // An over-long code is rejected before the stored code is removed, so the same
                // captcha can still be tried.
                if (vcode.Length > 4)
                {
                    error.Text = "验证码位数超出";
                    verifycode.Text = "";
                    return;
                }
                string sessionCode = Session["u_verifycode"].ToString();
                // The code is removed before comparing, so each captcha is checked once and a
                // wrong guess needs a new one.
                Session.Remove("u_verifycode");
                // The captcha comparison ignores case.
                if (string.Compare(sessionCode, vcode, true) == 0)// 验证码正确
                {
                    DataSet ds = new DataSet(); 
                    DataAccess.GetData gd=new DataAccess.GetData();
                    string password = zm.Value.Trim();
                    string myPwd = base64Decode(password);
                    string mykm = km.Value.Trim();
                    ds = gd.UsersByNameAndPassword(myPwd, mykm, Request.UserHostAddress);
                    if (ds.Tables["table"].Rows.Count != 0)
                    {
                        DataRow dr = ds.Tables["table"].Rows[0];


                        // A closed site blocks only accounts whose manageAll is "0"; any admin
                        // level still gets in.
                        if (this.ViewState["allowLogin"].ToString() == "0" && dr["manageAll"].ToString() == "0")
                        {
                            error.Text = "网站已关闭普通用户登录！";
                            return;
                        }

                        //是否通过接口登录
                        if (Common.Config.SSOControl && Convert.ToInt32(dr["manageAll"]) !=4)
                        {
                            error.Text = "系统当前已接入单点登录验证，仅允许超级管理员在此登录";
                            verifycode.Text = "";
                            return;
                        }
               
                        //该用户是否被禁止登录
                        if (System.Convert.ToInt32(dr["examine"]) == 0)
                        {
                            error.Text = "此用户已被禁止登录";
                            verifycode.Text = "";
                            return;
                        }

                        if (System.Convert.ToInt32(dr["isDel"]) == 1)
                        {
                            error.Text = "此用户已被管理员删除";
                            verifycode.Text = "";
                            return;
                        }

                        // Every column read here must convert to an int, so a DBNull in any of
                        // them makes the constructor call throw.
                        PurviewUtility pu = new PurviewUtility(System.Convert.ToInt32(dr["pkId"]), dr["userName"].ToString(), System.Convert.ToInt32(dr["gradeId"]), System.Convert.ToInt32(dr["networkTest"]), System.Convert.ToInt32(dr["manageAll"]), System.Convert.ToInt32(dr["Auditing"]), System.Convert.ToInt32(dr["TopRight"]), System.Convert.ToInt32(dr["RecommandRight"]), System.Convert.ToInt32(dr["ReadInfoType"]), System.Convert.ToInt32(dr["departmentId"]), System.Convert.ToInt32(dr["usersGroupId"]), dr["fullName"].ToString(), System.Convert.ToInt32(dr["isCalderoUser"]),dr["photo"].ToString());
                        PurviewSet = pu;
                        // The "url" target is honoured only when it is the only query value; an
                        // empty or non-local one falls back to the default pages.
                        if (Request.QueryString.Count == 1)
                        {
                            if (URL.Trim() == "" || !IsLocalUrl(URL.Trim()))
                            {
                                // Example: manageAll 2 with ReadInfoType 1 goes to
                                // ../alsaren/manageSystem.aspx, manageAll 2 with ReadInfoType 0
                                // goes to manageInfos.aspx, and manageAll 0 always goes to
                                // manageInfos.aspx.
                                if (System.Convert.ToInt32(dr["manageAll"]) > 0)//系统管理员(2次调转)
                                {
                                    if (System.Convert.ToInt32(dr["ReadInfoType"]) == 1)
                                    {
                                        Response.Redirect("../alsaren/manageSystem.aspx");
                                    }
                                    else
                                    {
                                        Response.Redirect("manageInfos.aspx");
                                    }
                                }
                                else
                                {
                                    Response.Redirect("manageInfos.aspx");
                                }
                            }
                            else
                            {
                                Response.Redirect(URL.Trim());
                            }
                        }
                        else
                        {
                            if (System.Convert.ToInt32(dr["manageAll"]) > 0)//系统管理员(2次调转)
                            {
                                if (System.Convert.ToInt32(dr["ReadInfoType"]) == 1)
                                {
                                    Response.Redirect("../alsaren/manageSystem.aspx");
                                }
                                else
                                {
                                    Response.Redirect("manageInfos.aspx");
                                }
                            }
                            else
                            {
                                Response.Redirect("manageInfos.aspx");
                            }
                        }
                    }
                    else//用户名密码错误
                    {
                        // When no account matches, the message depends on whether single sign-on
                        // is configured.
                        if (Common.Config.SSOControl)
                        {
                            error.Text = "当前系统受基础服务平台控制，仅允许超级管理员从此入口登录";
                            verifycode.Text = "";
                        }
                        else
                        {
                            error.Text = "帐号或密码错误";
                            verifycode.Text = "";
                        }
                    }
                }
                else//验证码错误
                {
                    error.Text = "验证码错误";
                    verifycode.Text = "";
                }
            }
            else//为null时会报错
            {
                error.Text = "验证码已过期";
                verifycode.Text = "";
            }
        }

        /// <summary>
        /// 登录后转向的页面
        /// </summary>
        private string URL
        {
            // Reads the "url" query value as the target after login.
            get { return System.Convert.ToString(Request.QueryString["url"]); }
        }

        /// <summary>
        /// 判断转向地址是否为本站相对地址
        /// </summary>
        /// <param name="url">转向地址</param>
        /// <returns>本站相对地址为true</returns>
        private static bool IsLocalUrl(string url)
        {
            // Accepts only relative paths: empty text, control characters, a leading backslash, or
            // a leading "//" or "/\" are refused before parsing.
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }
            foreach (char c in url)
            {
                if (char.IsControl(c))
                {
                    return false;
                }
            }
            if (url.StartsWith("\\") || (url.Length > 1 && url[0] == '/' && (url[1] == '/' || url[1] == '\\')))
            {
                return false;
            }
            Uri uri;
            return Uri.TryCreate(url, UriKind.Relative, out uri);
        }

        /// <summary>
        /// base64类型解码
        /// </summary>
        /// <param name="data">加密数据</param>
        /// <returns>解码后的数据</returns>
        public static string base64Decode(string data)
        {
            try
            {
                // The Base64 text is decoded to bytes and read as UTF-8; invalid input is rethrown
                // with the original message appended.
                byte[] encData_byte = Convert.FromBase64String(data);

                return System.Text.Encoding.UTF8.GetString(encData_byte);

            }
            catch (Exception e)
            {
                throw new Exception("Error in base64Decode" + e.Message);
            }
        }

        /// <summary>
        /// 判断普通用户是否允许登录
        /// </summary>
        /// <returns></returns>
        private string allowLogin()
        {
            try
            {
                GetData gd = new GetData();
                DataSet ds = new DataSet();

                // Both settings live in the "RegUser" parameter group, matched by pcode ignoring
                // case.
                ds = gd.GetSiteparaData("RegUser");
                DataTable dt = ds.Tables[0];
                int allow = 0;
                string msg = "";
                foreach (DataRow dr in dt.Rows)
                {
                    switch (dr["pcode"].ToString().ToLower())
                    {
                        case "allowlogin":
                            // allowlogin's pvalue must be an integer; anything else throws and is
                            // caught below as allowed.
                            allow = System.Convert.ToInt32(dr["pvalue"].ToString());
                            break;
                        case "forbidloginexplain":
                            // An empty explanation is replaced by a fixed maintenance message.
                            if (dr["pvalue"].ToString().Trim() != "")
                                msg = dr["pvalue"].ToString().Trim();
                            else msg = "因网站维护，已暂时关闭普通用户登录！";
                            break;
                    }
                }
                // Returns the message only when allowlogin is 0 or missing; with no explanation
                // row that message is "", so login stays open.
                if (allow == 0)
                    return msg;
                else return "";

            }
            catch
            {
                // Any failure reading the parameters leaves login allowed.
                return "";
            }
        }

        /// <summary>
        /// 判断用户是否允许注册了
        /// </summary>
        /// <returns>允许true,不允许false</returns>
        private bool checkUserRegState()
        {
            try
            {

                DataSet ds = new DataSet();
                GetData gd=new GetData();

                ds = gd.GetSiteparaData("RegUser");
                DataTable dt = ds.Tables[0];
                int allow = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    switch (dr["pcode"].ToString().ToLower())
                    {
                        // Only the allowreg row matters; a missing row or a 0 value means
                        // registration is off.
                        case "allowreg":
                            allow = System.Convert.ToInt32(dr["pvalue"].ToString());
                            break;
                    }
                }
                if (allow == 0)
                    return false;
                else return true;

            }
            catch
            {
                // Any failure hides the register link.
                return false;
            }
        }

        /// <summary>
        /// 获取客户端浏览器类型及版本(第一个数字)
        /// </summary>
        /// <returns>浏览器版本信息</returns>
        private string GetClientBrowserVersions()
        {
            string browserVersions = string.Empty;
            System.Web.HttpBrowserCapabilities bc =
                System.Web.HttpContext.Current.Request.Browser;
            string browser = bc.Browser.ToString();
            double version = System.Convert.ToDouble(bc.Version.ToString());
            // A version of 8 or lower gives "error"; otherwise the name and version are joined, so
            // a browser "X" at version 9.0 gives "X9".
            if (version <= 8)
            {
                browserVersions = "error";
            }
            else
            {
                browserVersions = browser + version;
            }
            return browserVersions;
        }
    }
}
