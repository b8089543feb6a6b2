/*
 * Logs the user out: when SSO is enabled with type "1", it calls an external logout service and
 * swallows any error from it, so the session is still abandoned. It then registers a script that
 * sends the browser to PathPrefix.
 */
using System;

namespace Web.User
{
    public partial class quit :UserPageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (Common.Config.SSOControl)
                {
                     string ssoType = Common.Config.SSOType;
                     switch (ssoType)
                     {
                         case "1": //泛普接口
                             PPService pPService = new PPService();
                             pPService.FpfLogout();
                             break;
                     }
                         
                }
            }
            catch 
            {
            }
            //移除用户登录有效性验证
            Session.Abandon();
            ClientScript.RegisterStartupScript(GetType(), "load", "location='" + this.PathPrefix + "'", true);
        }
    }
}
