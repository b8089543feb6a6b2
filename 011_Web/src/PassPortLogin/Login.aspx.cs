/*
 * Completes a passport single sign-on. Page_Load reads the ticket from the request, and checkData
 * resolves it to an account held in the user field. allowLogin can refuse system-type accounts,
 * and validate builds permissions, fills session and application state, then redirects. Because
 * the user field is shared, checkData must run before the other two. Each refusal writes a message
 * and calls Response.End, which halts the page so later steps never run.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Collections.Generic;
using Common;
using DataAccess;
using Web.User;

namespace Web.PassPortLogin
{
    /// <summary>
    /// Login 的摘要说明。
    /// </summary>
    public partial class Login : UserPageBase
    {
        private PPService ppService = new PPService();
        /// <summary>
        /// 页面加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // A missing ticket parameter reaches this check as an empty string, because Ticket
            // swallows the lookup failure.
            if (Ticket.Trim() != string.Empty)
            {
                if (checkData())
                {
                    // allowLogin ends the response itself when login is disabled, so validate only
                    // runs for accounts that pass it.
                    allowLogin();
                    validate();
                }
                else
                {
                    Response.Write("passport用户不存在");
                    Response.End();
                }
            }
            else
            {
                Response.Write("Ticket不能为空");
                Response.End();
            }
        }

		#region Web 窗体设计器生成的代码
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
		#endregion

        //获取Ticket值
        private string Ticket
        {
            get
            {
                try
                {
                    // Request[...] returns null for an absent key, so ToString throws and the
                    // catch turns that into an empty string.
                    return Request["ticket"].ToString();
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        //passport登录验证
        PassPort.Account user;
        private bool checkData()
        {
            bool result = false;
            // Stores the account in the user field that allowLogin and validate read; null means
            // the service found no account for this ticket.
            user = ppService.GetUserByTicket(Ticket);
            if (user != null)
            {
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 系统用户验证是否允许登录
        /// </summary>
        private void allowLogin()
        {
            // Only system-type accounts are checked against the site parameter; other types pass
            // straight through.
            if (user.type == (int)PassPort.AccountType.system)//系统类型的用户
            {
                DataSet ds = new GetData().GetSiteparaData("RegUser");
                DataTable dt = ds.Tables[0];
                int allow = 0;
                // The last row whose pcode is allowlogin, compared case-insensitively, sets allow.
                // With no such row allow stays 0 and login is refused.
                foreach (DataRow r in dt.Rows)
                {
                    switch (r["pcode"].ToString().ToLower())
                    {
                        case "allowlogin"://判断是否允许登录
                            allow = Convert.ToInt32(r["pvalue"].ToString()); break;
                        default: break;
                    }
                }
                if (allow == 0)
                {
                    Response.Write("当前系统不允许用户登录");
                    Response.End();
                }
            }
        }

        private void validate()
        {
            DataSet ds;
            GetData gd;
            DataRow dr;
            PurviewUtility pu;
            // With SSOControl on, the account is matched against the local user table and
            // synchronized. Otherwise fixed permissions are built from passport data alone.
            if (Config.SSOControl)
            {
                ds = new DataSet();
                gd = new GetData();
                ds = gd.UsersByNameForLogin(user.username, Request.UserHostAddress);
                dr = null;
                // Only the first matching row is used. An examine value of 0 blocks the account
                // locally even though the passport accepted it.
                if (ds.Tables["table"].Rows.Count != 0)
                {
                    dr = ds.Tables["table"].Rows[0];

                    if (Convert.ToInt32(dr["examine"]) == 0)
                    {
                        Response.Write("对不起，此应用系统禁止该用户登录！<a href=\"" + ppService.WebServerUrl + "/Login\">换个帐号登录</a>");
                        Response.End();
                    }

                    //同步内容管理系统中账号的信息
                    dr = ppService.ModifyUser(user, dr);
                }
                else
                {
                    //同步内容管理系统中账号的信息
                    dr = ppService.AddUser(user);
                }


                // Each integer column is converted with Convert.ToInt32, so the row from
                // ModifyUser or AddUser must carry all these columns.
                pu = new PurviewUtility(Convert.ToInt32(dr["pkId"]), user.username, Convert.ToInt32(dr["gradeId"]),
                   Convert.ToInt32(dr["networkTest"]), Convert.ToInt32(dr["manageAll"]), Convert.ToInt32(dr["Auditing"]),
                   Convert.ToInt32(dr["TopRight"]), Convert.ToInt32(dr["RecommandRight"]), Convert.ToInt32(dr["ReadInfoType"]),
                   Convert.ToInt32(dr["departmentId"]), Convert.ToInt32(dr["usersGroupId"]), dr["fullName"].ToString(), Convert.ToInt32(dr["isCalderoUser"]), dr["photo"].ToString());

                PurviewSet = pu;
            }
            else
            {
                // Uses the passport username and real name with constant permission values and the
                // default photo path.
                PurviewUtility tempPu = new PurviewUtility(0, user.username, 2,
                  0, 0, 1,
                  0, 0, 0,
                  1, 1, user.realName, 0, "/images/userphoto/nouserphoto.jpg");

               
                PurviewSet = tempPu;
            }

            // The same account id is stored under both UserId and AccountId and is also sent as an
            // AccountId cookie.
            Session["Ticket"] = Ticket; 
            Session["userName"] = user.username;
            Session["UserId"] = user.id;
            Session["AccountId"] = user.id;
            Response.Cookies.Add(new HttpCookie("AccountId", user.id));

            // The lock serializes the counter increment and updates to both shared collections
            // across concurrent logins until UnLock.
            Application.Lock();
            Application["currentOnline"] = (int)Application["currentOnline"] + 1;
            IList<string> iListOnlineAccountId = Application["Ticket"] as IList<string>;
            // The ticket list behaves as a set, so a repeat login with the same ticket adds no
            // duplicate. currentOnline is still incremented.
            if (!iListOnlineAccountId.Contains(Ticket))
            {
                iListOnlineAccountId.Add(Ticket);
            }

            //添加Session与AccountId的关联关系
            Dictionary<string, string> iListSessionAccountId = Application["OnlineAccountIds"] as Dictionary<string, string>;
            // The map is created on first use. Because it is keyed by SessionID, a second login in
            // one session overwrites the account id.
            if (iListSessionAccountId == null)
            {
                iListSessionAccountId = new Dictionary<string, string>();
            }
            iListSessionAccountId[Session.SessionID] = user.id;
            Application["OnlineAccountIds"] = iListSessionAccountId;
            Application.UnLock();

            string url = "";
            try
            {
                // A missing url parameter throws here, and the catch picks the same default target
                // as an empty url.
                url = HttpContext.Current.Server.UrlDecode(Request.QueryString["url"].ToString());
                //如果直接输入地址回车，重定向到之前输入的页面，如果有从配置中取得的地址，则重定向到配置中的页面
                if (url.Trim().ToString() == "" || !IsLocalUrl(url.Trim()))
                {
                    if (Config.SSOWebUrl == "") { url = "../index.aspx"; } else { url = Config.SSOWebUrl; }
                }
                //屏蔽跳转到用户登录前页面
                else if (url.IndexOf("from")!=-1 && url.IndexOf("user") != -1 && url.IndexOf("login") != -1)
                {
                    // A return address containing from, user and login, matched case-sensitively,
                    // is replaced with the user management page.
                    url = "../user/manageInfos.aspx";
                }
            }
            catch
            {
                if (Config.SSOWebUrl == "") { url = "../index.aspx"; } else { url = Config.SSOWebUrl; }
            }

            try
            {
                Response.Redirect(url);
            }
            catch
            {
                Response.Write("Object moved to <a href=\"" + HttpUtility.HtmlAttributeEncode(url) + "\">here</a>");
            }
        }

        private bool IsLocalUrl(string url)
        {
            // Browsers read forms such as //host or /\host as another host, so they are rejected
            // before parsing.
            if (url.StartsWith("//") || url.StartsWith("/\\") || url.StartsWith("\\"))
            {
                return false;
            }
            Uri target;
            if (!Uri.TryCreate(url, UriKind.RelativeOrAbsolute, out target))
            {
                return false;
            }
            if (!target.IsAbsoluteUri)
            {
                return true;
            }
            // Relative URLs were accepted above. An absolute URL passes only with an http or https
            // scheme and a host equal to the current request host, ignoring case.
            return (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps)
                && string.Equals(target.Host, Request.Url.Host, StringComparison.OrdinalIgnoreCase);
        }
    }
}
