/*
 * Holds application-wide and per-session state for the web site. Startup resets the online counter
 * and records the current day, either in the shared MemCached cache (cluster mode) or in
 * Application. It also loads configuration and the domain-to-layout dataset, stores SNstate and
 * starts a timer that refreshes SNstate. Each new session raises the counter under
 * Application.Lock and seeds its own defaults. Session end lowers the counter and removes the
 * session from the OnlineAccountIds dictionary under the same lock, while unhandled errors leave
 * their latest summary in Application["AppError"].
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Web;
using System.Web.SessionState;
using Web;
using Common;
using System.Collections.Concurrent;
using System.Transactions;
using System.Web.Util;   
using System.Xml.Linq;

namespace Web
{
	public class Global : System.Web.HttpApplication
	{
		protected void Application_Start(Object sender, EventArgs e)
        {
            //设定Web服务器配置复位初始值
            Application["currentOnline"] = 0;

            // In cluster mode the day is written only when the cache has no "day" entry, so a
            // value already in the shared cache is kept rather than replaced by this node's date.
            if (Common.Config.IsCluster)
            {
                //记录当日第几天，用于每日一统计
                if (MemCachedCacheProvider.Instanse().Get("day") == null)
                {
                    MemCachedCacheProvider.Instanse().Set("day", DateTime.Now.Day);
                }
            }
            else
            {
                //记录当日第几天，用于每日一统计
                Application["day"] = DateTime.Now.Day;
            }

            //初始化系统配置信息
            Application["success"] = Common.Config.init(0);
            // The result of IsStandAlone goes through Convert.ToBoolean, so it must be convertible
            // to bool or startup throws.
            Common.Config.buildByAsp = System.Convert.ToBoolean(calderoFunctionControle.IsStandAlone());
            //载入版面设计XML文件
            System.Data.DataSet myDataSet = DataAccess.Model.DomainToLayout.List(Server.MapPath("Wpcfg/domainToLayout.xml"));
            Application["DomainToLayout"] = myDataSet;

            //票据记录
            Application["Ticket"] = new System.Collections.Generic.List<string>();
            // SNstate is computed once here and then replaced on each timer tick by OnTimedTask.
            Application["SNstate"] = calderoFunctionControle.authorizationSN();
            Common.Utility.Timer(36000000, OnTimedTask);//十小时执行一次

            //初始化站点属性
            Common.Config.configSiteBasicProperty();
            //配置统一认证
            Common.Config.configSSO();
		}

        /// <summary>
        /// Runs on the timer's thread, not during a request, and overwrites the SNstate value set
        /// at startup.
        /// </summary>
        protected void OnTimedTask(Object sender, ElapsedEventArgs e)
        {
            Application["SNstate"] = calderoFunctionControle.authorizationSN();
        }
        

		protected void Session_Start(Object sender, EventArgs e)
		{
            Common.Config.configAspProperty2();  
            //统计在线人数
            Application.Lock();
            // The read-increment-write is done between Lock and UnLock so that two sessions
            // starting at once do not lose a count.
            Application["currentOnline"] = (int)Application["currentOnline"] + 1;
            Application.UnLock();

            DataAccess.ModifyData.stat();

            Session["edit"] = false;
            Session["fileNames"] = "";

            // Every new session starts with this fixed default PurviewUtility under "purviewSet";
            // its arguments follow PurviewUtility's own constructor order.
            PurviewUtility pU = new PurviewUtility(0, string.Empty, 1, 0, 0, 0, 0, 0, 0, 0, 1, string.Empty, 1, "/images/userphoto/nouserphoto.jpg");
            Session["purviewSet"] = pU;
            
		}

		protected void Application_BeginRequest(Object sender, EventArgs e)
		{


		}

		protected void Application_AuthenticateRequest(Object sender, EventArgs e)
		{

		}

		protected void Application_Error(Object sender, EventArgs e)
		{

            // GetBaseException walks down to the innermost exception, so the stored message names
            // the root cause rather than a wrapping exception.
            Exception ex = Server.GetLastError().GetBaseException();
            string strTemp = "Application Error:\n异常URL: " + Request.Url.ToString() + "\n异常根源:" + ex.Message.ToString();
            // Only the most recent error is kept; each new error overwrites the previous text.
            Application["AppError"] = strTemp;
		}

		protected void Session_End(Object sender, EventArgs e)

		{
            //删除垃圾文件
            DelRubbishFile.delRubbishFiles();

            Application.Lock();
			// The counter is clamped at zero, so an end event arriving while it reads 0 leaves it
			// at 0 instead of going to -1.
			if ((int)Application["currentOnline"] <= 0)
				Application["currentOnline"] = 0;
			else
				Application["currentOnline"] = (int)Application["currentOnline"] - 1;

            //人员在线情况
            Dictionary<string, string> onlineAccount = Application["OnlineAccountIds"] as Dictionary<string, string>;
            // When no dictionary has been stored yet, an empty one is created and written back, so
            // later readers always find a dictionary.
            if (onlineAccount == null)
            {
                onlineAccount = new Dictionary<string, string>();
            }
            if (onlineAccount.ContainsKey(Session.SessionID))
            {
                onlineAccount.Remove(Session.SessionID);
            }
            Application["OnlineAccountIds"] = onlineAccount;
			Application.UnLock();
		}
		protected void Application_End(Object sender, EventArgs e)
		{
			//在应用程序关闭时运行的代码
		}
	}
}
