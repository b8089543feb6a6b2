/*
 * Runs login for a user session. CheckUserLogin first checks a one-time verification code kept in
 * session, then a site parameter that turns login on or off, then looks the user up by name and
 * MD5-hashed password. If the account is approved, it stores a PurviewUtility in session under
 * "purviewSet". CheckUserIsLogin reads that entry back through the PurviewSet and UserName
 * properties. LogOut abandons the session, so the entry is gone for later requests.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.Security;
using System.Data;
using System.Web.Services;
using DataAccess;



namespace Web.Service
{
    [System.Web.Script.Services.ScriptService]
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public class LoginService : System.Web.Services.WebService
    {
        #region 设置Web方法常量

        /// <summary>
        /// 退出登录
        /// </summary>
        [System.Web.Script.Services.ScriptMethod]
        [System.Web.Services.WebMethod(EnableSession = true)]
        public void LogOut()
        {
            // Abandoning the session discards every session entry, including "purviewSet", so
            // later CheckUserIsLogin calls report "0".
            Session.Abandon();
        }

        /// <summary>
        /// 验证用户登录正确性
        /// </summary>
        /// <param name="userName">用户登录名</param>
        /// <param name="userPwd">用户密码</param>
        /// <param name="verifyCode">用户输入验证码</param>
        /// <returns>0-会员系统已关闭；1-登录成功；2-用户待审核；3-验证失败；4-验证码已失效；5-验证码错误</returns>
        [System.Web.Script.Services.ScriptMethod]
        [System.Web.Services.WebMethod(EnableSession = true)]
        public int CheckUserLogin(string userName, string userPwd, string verifyCode)
        {
            // Starts as 1 (success) and is overwritten by the first check that fails; it stays 1
            // only when a user row is found and its examine value is non-zero.
            int loginResult = 1;

            //检测验证码
            string session_verifyCode = (string)Session["u_verifycode"];
            // The stored code is removed before it is compared, so each code serves one attempt
            // only. A retry after a wrong guess gets 4 until a new code is put in session.
            Session.Remove("u_verifycode");
            // A missing or empty stored code gives 4 before any comparison. Otherwise the typed
            // code is compared ignoring case, so "aB3" matches "AB3".
            if (session_verifyCode == null || session_verifyCode == "")
            {
                loginResult = 4;
            }

            else if (string.Compare(session_verifyCode, verifyCode, true) != 0)
            {
                loginResult = 5;
            }

            else
            {
                //是否关闭会员系统
                DataSet dstPara = new GetData().GetSiteparaData("RegUser");
                DataTable dtbPara = dstPara.Tables[0];
                // Defaults to 0, so if no row has pcode "allowlogin", login counts as closed and 0
                // is returned. When several rows match, the last one wins. A non-numeric pvalue
                // makes Convert.ToInt32 throw.
                int allowlogin = 0;
                foreach (DataRow drowPara in dtbPara.Rows)
                {
                    string pcode = drowPara["pcode"].ToString().ToLower();
                    switch (pcode)
                    {
                        case "allowlogin":
                            allowlogin = Convert.ToInt32(drowPara["pvalue"].ToString());
                            break;
                    }
                }
                if (allowlogin == 0)
                {
                    loginResult = 0;
                }
                else
                {
                    // The name is lowercased and trimmed, but the password is only trimmed, so it
                    // stays case-sensitive. Its MD5 hex hash and the client address go to the
                    // lookup.
                    userName = userName.ToLower().Trim();
                    userPwd = userPwd.Trim();
                    dstPara = new GetData().UsersByNameAndPassword(userName, FormsAuthentication.HashPasswordForStoringInConfigFile(userPwd, "MD5"), HttpContext.Current.Request.UserHostAddress);
                    int rowsCount = dstPara.Tables["table"].Rows.Count;
                    if (rowsCount != 0)
                    {
                        // Only the first returned row is used. An examine value of 0 gives 2, and
                        // no session entry is written.
                        DataRow drow = dstPara.Tables["table"].Rows[0];
                        if (Convert.ToInt32(drow["examine"]) == 0)
                        {
                            loginResult = 2;
                        }
                        else
                        {
                            PurviewUtility tuple = new PurviewUtility(Convert.ToInt32(drow["pkId"]), drow["userName"].ToString(),
                              Convert.ToInt32(drow["gradeId"]), Convert.ToInt32(drow["networkTest"]), Convert.ToInt32(drow["manageAll"]),
                              Convert.ToInt32(drow["Auditing"]), Convert.ToInt32(drow["TopRight"]), Convert.ToInt32(drow["RecommandRight"]),
                              Convert.ToInt32(drow["ReadInfoType"]), Convert.ToInt32(drow["departmentId"]),
                              Convert.ToInt32(drow["usersGroupId"]), drow["fullName"].ToString(), Convert.ToInt32(drow["isCalderoUser"]), drow["photo"].ToString());

                            // Stored under the same key that PurviewSet reads.
                            HttpContext.Current.Session["purviewSet"] = tuple;

                        }
                    }
                    else
                    {
                        loginResult = 3;
                    }
                }
            }
            return loginResult;
        }

        /// <summary>
        /// 检查当前用户是否登陆
        /// </summary>
        [System.Web.Services.WebMethod(EnableSession = true)]
        public string[] CheckUserIsLogin()
        {
            string[] results = new string[2];
            // UserName is empty when no PurviewUtility is in session, giving ["0","NULL"];
            // otherwise the result is ["1", name].
            if (this.UserName != null && this.UserName != "")
            {
                results[0] = "1";
                results[1] = this.UserName;
            }
            else
            {
                results[0] = "0";
                results[1] = "NULL";
            }
            return results;
        }
        #endregion

        #region Web服务内部方法

        private PurviewUtility PurviewSet
        {
            get
            {
                return Session["purviewSet"] as PurviewUtility;
            }
            set
            {
                Session["purviewSet"] = value;
            }
        }

        /// <summary>
        /// 获取 UserName
        /// </summary>
        private string UserName
        {
            get
            {
                try
                {
                    // PurviewSet is null when the entry is missing or is not a PurviewUtility. The
                    // resulting exception is caught and turned into an empty string.
                    return PurviewSet.UserName;
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        #endregion

    }
}
