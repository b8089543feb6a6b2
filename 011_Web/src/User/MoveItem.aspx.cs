/*
 * Fills the MoveTarget drop-down with the destinations PurviewSet offers for a template and leaves
 * out the menu given in the query string. The list is built only for a signed-in user on the
 * first, non-postback request.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Web.User
{
    public partial class MoveItem : UserPageBase
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            if (UserId == 0) 
                return;
            if (!IsPostBack)
            {
                int t = -1000;
                int menuId = 0;
                // If menuID is missing or not a number, TryParse sets menuId to 0, so only entries
                // whose MenuId is 0 are skipped.
                int.TryParse(Request.QueryString.Get("menuID"), out menuId);
                if (int.TryParse(Request.QueryString.Get("templateID"),out t))
                {
                    List<PurviewData> dataList = this.PurviewSet.MoveTarget(t);
                    ListItem li = null;
                    foreach (PurviewData d in dataList)
                    {
                        if (d.MenuId != menuId)
                        {
                            li = new ListItem();
                            li.Value = d.BigClassID.ToString();
                            li.Attributes.Add("MenuID", d.MenuId.ToString());
                            li.Text=d.Location;
                            this.MoveTarget.Items.Add(li);
                        }
                    }
                }
            }
        }
    }
}
