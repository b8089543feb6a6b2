/*
 * Handles a passport logout call. Page_Load removes the request's ticket from the application-wide
 * Ticket list, drops the current session from OnlineAccountIds and lowers currentOnline by one
 * without going below zero. It then abandons the session and writes "success". All
 * application-state changes happen between Application.Lock and UnLock so that concurrent requests
 * do not interleave them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DataAccess;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Web.PassPortLogin
{
    public class Loginout : Web.User.UserPageBase
    {
        protected HtmlForm form1;

        private string Ticket
        {
            get
            {
                try
                {
                    // A missing ticket parameter makes ToString throw, which is caught and yields
                    // an empty string.
                    return Request["ticket"].ToString();
                }
                catch
                {
                    return string.Empty;
                }
            }
        }


        protected void Page_Load(object sender, EventArgs e)
        {
            Application.Lock();
            IList<string> ticketList = Application["Ticket"] as IList<string>;
            if (ticketList.Contains(Ticket))
            {
                ticketList.Remove(Ticket);
            }
            Application["Ticket"] = ticketList;
            Dictionary<string, string> onlineAccountIds = Application["OnlineAccountIds"] as Dictionary<string, string>;
            // A missing dictionary is replaced by an empty one, so the removal and write-back
            // still work.
            if (onlineAccountIds == null) {
                onlineAccountIds = new Dictionary<string, string>();
            }
            if (onlineAccountIds.ContainsKey(Session.SessionID)) {
                onlineAccountIds.Remove(Session.SessionID);
            }
            Application["OnlineAccountIds"] = onlineAccountIds;
            // Decrements with a floor of zero, e.g. 3 becomes 2 and 0 stays 0; the cast requires
            // currentOnline to hold an int.
            if ((int)Application["currentOnline"] <= 0)
            {
                Application["currentOnline"] = 0;
            }
            else
            {
                Application["currentOnline"] = (int)Application["currentOnline"] - 1; 
            }
            // The session is abandoned only after its SessionID has been removed from
            // OnlineAccountIds, and still inside the lock.
            Session.Abandon();
            Application.UnLock();
            Response.Write("success");
        }
    }
}
