/*
 * Fills a drop-down, on a signed-in user's first request, with move targets from the permission
 * set for the query string's templateID, leaving out entries under the current menuID.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;

namespace Web.User
{
    public class MoveSave : Web.UserPageBase
    {
        protected HtmlForm form1;
        protected DropDownList MoveTarget;

        protected void Page_Load(object sender, EventArgs e)
        {
            // A zero user id stops here and leaves the list empty.
            if (UserId == 0) { return; }
            if (!IsPostBack)
            {
                // 目标模板ID、目标栏目ID
                int templateID = -1000; int menuID = 0;
                // A missing or non-numeric menuID leaves it 0, so targets whose MenuId is 0 are
                // skipped below.
                int.TryParse(Request.QueryString.Get("menuID"), out menuID);
                // If templateID does not parse, nothing is added.
                if (int.TryParse(Request.QueryString.Get("templateID"), out templateID))
                {
                    PurviewSystem.PurviewUtility p = PurviewSet;
                    List<PurviewSystem.PurviewData> list = p.MoveTarget(templateID);
                    ListItem item = null;
                    foreach (PurviewSystem.PurviewData data in list)
                    {
                        if (data.MenuId != menuID)
                        {
                            item = new ListItem();
                            // The item's value is the BigClassID, and its MenuId rides along as an
                            // attribute.
                            item.Value = data.BigClassID.ToString();
                            item.Attributes.Add("MenuID", data.MenuId.ToString());
                            item.Text = data.Location;
                            MoveTarget.Items.Add(item);
                        }
                    }
                }
            }
        }
    }
}
