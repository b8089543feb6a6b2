/*
 * Sets up application-wide state at start-up and keeps per-session bookkeeping in step as sessions
 * begin and end. Application_Start stores a running session count of zero and the current day,
 * kept in the shared cache provider when clustered and in Application state otherwise. It also
 * stores the config result, the domain-to-layout data set, an empty ticket list and an
 * authorization state that a timer later refreshes. Session_Start and Session_End raise and lower
 * the count under Application.Lock, and Session_End also removes the session from
 * OnlineAccountIds. Application_Error keeps the URL and root message of the latest error in
 * Application["AppError"].
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;
using Web.Alsaren;
using Common;
using DataAccess;
using DataAccess.Model;
using System.Data;

namespace Web.User
{
    /// <summary>
    ///		Summary description for Global.
    /// </summary>
    public class Global : System.Web.HttpApplication
    {
        protected void Application_Start(Object sender, EventArgs e)
        {
            // Seeds the count before any Session_Start runs; the unboxing casts there and in
            // Session_End would throw on a missing value.
            Application["currentTime"] = 0;
            if (Common.Config.IsCluster)
            {
                // Only the first start in the cluster stores the day; later starts keep the value
                // already shared.
                if (MemCachedCacheProvider.Instanse().Get("day") == null)
                {
                    MemCachedCacheProvider.Instanse().Set("day", DateTime.Now.Day);
                }
            }
            else
            {
                Application["day"] = DateTime.Now.Day;
            }
            Application["success"] = Common.Config.init(0);
            Common.Config.buildByAsp = Convert.ToBoolean(Web.Alsaren.calderoFunctionControle.IsStandAlone());
            DataSet layoutSet = DomainToLayout.List(Server.MapPath("config/domainToLayout.xml"));

            Application["DomainToLayout"] = layoutSet;
            // A single list shared by every session, empty again after each application start.
            Application["Ticket"] = new List<string>();

            // Computed once here; OnTimedTask later replaces the stored value with the same call.
            Application["SNstate"] = calderoFunctionControle.authorizationSN();
            Common.Utility.Timer(3600000*10, new System.Timers.ElapsedEventHandler(OnTimedTask));
        }

        protected void OnTimedTask(object sender, System.Timers.ElapsedEventArgs e)
        {
            Application["SNstate"] = calderoFunctionControle.authorizationSN();  //之后每10个小时执行一次
        }
        protected void Session_Start(Object sender, EventArgs e)
        {
            Common.Config.configAspProperty2();

            // The lock is needed because concurrent session starts read and write the same count;
            // without it two starts could both read n and both store n+1.
            Application.Lock();
            Application["currentTime"] = (int)Application["currentTime"] + 1;
            Application.UnLock();
            ModifyData.stat();
            // Every session begins with these defaults (userId 0, empty userName, gradeId 1), so
            // pages that cast these keys always find a value of the expected type.
            Session["pkId"] = (int)0;	//保存区的资源ID
            Session["parentId"] = (int)0;
            Session["edit"] = false;
            Session["networkTest"] = (int)0;		//-1==>同时接受网厅和要闻；0==>不接受；1==>接受网厅；2==>接受要闻
            Session["Auditing"] = (int)0;
            Session["manageAll"] = (int)0;		//是否管理所有信息
            Session["userName"] = "";
            Session["userId"] = (int)0;
            Session["readInfoType"] = (int)0;
            Session["topRight"] = (int)0;
            Session["recommandRight"] = (int)0;
            Session["gradeId"] = (int)1;		//全局，表示的是等级
            Session["fileNames"] = "";
            Session["AdminPassword"] = "";
            PurviewUtility purviewSet = new PurviewUtility(0, string.Empty, 1, 0, 0, 0, 0, 0, 0, 0, 1, string.Empty);
            Session["purviewSet"] = purviewSet;

        }

        protected void Application_BeginRequest(Object sender, EventArgs e)
        {
        }

        protected void Application_AuthenticateRequest(Object sender, EventArgs e)
        {

        }

        protected void Application_Error(Object sender, EventArgs e)
        {
            // GetBaseException walks to the innermost exception, so the stored message names the
            // root cause rather than an outer wrapper.
            Exception myexcep = Server.GetLastError().GetBaseException();
            string appErr = "Application Error:\n异常URL: " + Request.Url.ToString() +
                "\n异常根源:" + myexcep.Message.ToString();

            // Only the latest error is kept; each new one overwrites the previous text.
            Application["AppError"] = appErr;
        }


        protected void Session_End(Object sender, EventArgs e)
        {
            DelRubbishFile.delRubbishFiles();	//删除临时文件

            Application.Lock();
            // The count never drops below zero; at 0 it stays 0.
            if ((int)Application["currentTime"] > 0)
            {
                Application["currentTime"] = (int)Application["currentTime"] - 1;
            }
            else
            {
                Application["currentTime"] = 0;
            }

            //释放当前会话的用户账号资源
            Dictionary<string, string> onlineAccountIds = Application["OnlineAccountIds"] as Dictionary<string, string>;
            // If no account was ever registered, an empty dictionary is created and stored below,
            // so the key exists after any session end.
            if (onlineAccountIds == null)
                onlineAccountIds = new Dictionary<string, string>();

            // Entries are keyed by SessionID; a session without an entry leaves the dictionary
            // unchanged.
            if (onlineAccountIds.ContainsKey(Session.SessionID))
                onlineAccountIds.Remove(Session.SessionID);

            Application["OnlineAccountIds"] = onlineAccountIds;

            Application.UnLock();
        }

        protected void Application_End(Object sender, EventArgs e)
        {

        }

    }
}
