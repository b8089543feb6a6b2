/*
 * Returns, as plain response text, the values of an application-wide dictionary stored under
 * "OnlineAccountIds", joined with commas in the dictionary's enumeration order; the keys are not
 * written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
namespace Web.Customize.torsanex
{
    public class GetOnlineAccountIds : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string str = string.Empty;
            // The as-cast gives null when nothing is stored or the stored object is another type,
            // and the response is then an empty string; an empty dictionary also gives an empty
            // string.
            Dictionary<string, string> list = Application["OnlineAccountIds"] as Dictionary<string, string>;
            if (list != null)
            {
                string[] values = new string[list.Count];
                list.Values.CopyTo(values, 0);
                str = string.Join(",", values);
            }
            Response.Write(str);
        }
    }
}
