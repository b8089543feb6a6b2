/*
 * Connects this web application to an external single sign-on passport: it builds signed redirects
 * for login and logout, checks a ticket through the AccountService proxy, and copies passport
 * account data into the local users table. The constructor reads configuration and writes to
 * HttpContext.Application, so it must run inside an HTTP request. Each call to the passport is
 * signed with a lowercase MD5 hex hash of the app key, app id and the request values. Logout
 * removes the session's ticket from an application-wide list under lock, then clears the session.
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
using PassPort;
using DataAccess;
using System.Collections.Generic;

public class PPService
{
    //外部web服务地址
    private string webServiceUrl;

    //本站点url
    private string webServerUrl;

    //外部web服务代理
    private AccountService ppwsproxy;

    //客户端集群主机编号
    private int appId;

    //客户端密码
    private string appPwd;

    //客户端类型
    private int type;

	public PPService()
	{
        // Convert.ToInt32 throws if the configured id or type is not numeric.
        appId = Convert.ToInt32(Common.Config.SSOServerId);
        HttpContext.Current.Application["ApplicationID"] = appId;
        appPwd = Common.Config.SSOServerKey;
        type = Convert.ToInt32(Common.Config.SSOType);
        webServerUrl = Common.Config.SSOServiceUrl;

        // Only one trailing slash or backslash is removed, so joining "/login" or
        // "/service/accountV1" does not give a double slash.
        if (webServerUrl.EndsWith("/") || webServerUrl.EndsWith("\\"))
            webServerUrl = webServerUrl.Substring(0, webServerUrl.Length - 1);

        webServiceUrl = webServerUrl + "/service/accountV1";
        ppwsproxy = new AccountService(webServiceUrl);
    }

    /// <summary>
    /// Values of Type (Config.SSOType): Unit = users log in to this system directly, Site = through the passport.
    /// </summary>
    public enum ServerType { Unit = 0, Site = 1 }

    /// <summary>
    /// Holds one of the ServerType values, 0 or 1.
    /// </summary>
    public int Type {
        get {
            return type;
        }
    }

    public string WebServerUrl
    {
        get {
            return webServerUrl;
        }
      
    }

    public int AppId {
        get {
            return appId;
        }
    }

    public void CheckFpfLogin()
    {
        // Set to 1 when the application sits at the site root and 0 when it runs in a virtual
        // directory.
        int root = 1;
        string url = HttpContext.Current.Request.Url.ToString();
        if (HttpContext.Current.Request.ApplicationPath == "/")
            root = 1;
        else
            root = 0;

        // The hash is taken over the unencoded URL, while the query string carries the encoded
        // one.
        string authstr = appPwd + appId + url + root;

        url = HttpContext.Current.Server.UrlEncode(url);

        // HashPasswordForStoringInConfigFile returns uppercase hex, and ToLower converts it to
        // lowercase.
        authstr = FormsAuthentication.HashPasswordForStoringInConfigFile(authstr, "MD5").ToLower();
      
        HttpContext.Current.Response.Redirect(webServerUrl + "/login?server=" + appId + "&url=" + url + "&root=" + root + "&auth=" + authstr);
    }

    public void FpfLogout()
    {
        // Session["Ticket"] must already be set, or ToString throws.
        string ticket = HttpContext.Current.Session["Ticket"].ToString();
        // Lock serialises access to the shared ticket list across concurrent requests until
        // UnLock.
        HttpContext.Current.Application.Lock();
        IList<string> ticketList = HttpContext.Current.Application["Ticket"] as IList<string>;
        if (ticketList.Contains(ticket))
        {
            ticketList.Remove(ticket);
        }
        HttpContext.Current.Application["Ticket"] = ticketList;
        HttpContext.Current.Application.UnLock();
        string url = "";
        string authstr = "";

        url = "http://" + HttpContext.Current.Request.ServerVariables["SERVER_NAME"] + HttpContext.Current.Request.ApplicationPath.TrimEnd('/') + "/index.aspx";
        authstr = appPwd + appId + ticket + url;

        authstr = FormsAuthentication.HashPasswordForStoringInConfigFile(authstr, "MD5").ToLower();

        // The session is cleared before Redirect, because Redirect ends the response.
        HttpContext.Current.Session.Clear();
        HttpContext.Current.Session.Abandon();

        HttpContext.Current.Response.Redirect(webServerUrl + "/logout?server=" + appId + "&ticket=" + ticket + "&url=" + url + "&auth=" + authstr);
    }

    public Account GetUserByTicket(string ticket)
    {

        // Signed the same way as login, but over the ticket only.
        string authstr = appPwd + appId + ticket;

        authstr = FormsAuthentication.HashPasswordForStoringInConfigFile(authstr, "MD5").ToLower();

        Account user = ppwsproxy.checkTicket(appId, ticket, authstr);

        return user;
    }

    public DataRow AddUser(Account user) {

        GetData gd = new GetData();
        DataSet ds = new DataSet();
        // The row takes its columns from the "table" table returned by UsersByPkId(0). It is never
        // added to that table.
        ds = gd.UsersByPkId(0);

        DataRow row = ds.Tables["table"].NewRow();

        // This 0 is a placeholder that gets replaced by the key that md.users returns.
        row["pkId"] = 0;
        row["userName"] = user.username;
        row["fullName"] = user.realName;
        row["password"] = user.password;
        row["question"] = "galvador";
        row["answer"] = "galvador";
        row["sex"] = user.sex == 1 ? "男" : "女";
        row["QQ"] = user.qq;
        row["email"] = user.email;
        row["intro"] = "";
        row["loginIp"] = null;
        row["loginNum"] = 0;
        row["loginTime"] = DBNull.Value;
        row["logIp"] = null;
        row["logTime"] = DateTime.Now;
        row["tel"] = "";
        row["photo"] = "/images/userphoto/nouserphoto.jpg";
        row["departmentId"] = 1;
        row["company"] = "";
        row["appear"] = 0;
        row["networkTest"] = 0;
        row["Auditing"] = 1;
        row["manageAll"] = 0;
        row["born"] = Convert.ToDateTime("8/8/2008");
        row["isCalderoUser"] = 0;
        row["isDel"] = 0;
        row["gradeId"] = 2;
        row["TopRight"] = 0;
        row["RecommandRight"] = 0;
        row["ReadInfoType"] = 0;
        row["usersGroupId"] = 1;
        row["pwdlevel"] = 0;
        row["examine"] = 1;

        ModifyData md = new ModifyData();
        row["pkId"] = md.users(row);

        return row;
    }

    /// <summary>
    /// Only the name, password, sex, QQ and email fields are updated from the passport. They are
    /// saved through the same md.users call, and its result is not used here.
    /// </summary>
    public DataRow ModifyUser(Account user ,DataRow row) {
        row["fullName"] = user.realName;
        row["password"] = user.password;
        row["sex"] = user.sex == 1 ? "男" : "女";
        row["QQ"] = user.qq;
        row["email"] = user.email;

        ModifyData md = new ModifyData();
        md.users(row);

        return row;
    }
    
}
