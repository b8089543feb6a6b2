/*
 * Fills the MoveTarget dropdown with the menus a record from the current menu can be moved to. On
 * the first request it reads menuID from the query string, looks up that menu's template, asks
 * PurviewSet.MoveTarget for the targets and skips the current menu. Each item carries the big
 * class ID as its value, the menu ID as an attribute and the location as its text.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Web.Module;
using Common;

namespace Web.User
{
    public class MoveSaveForSingle : Web.User.UserPageBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.DropDownList MoveTarget;

        protected void Page_Load(object sender, EventArgs e)
        {
            // For UserId 0 nothing is loaded and the list stays empty.
            if (this.UserId == 0)
                return;
            if (!IsPostBack)
            {
                if (this.TemplateID != 0)
                {
                    PurviewUtility pu = this.PurviewSet;
                    List<PurviewData> ls = pu.MoveTarget(this.TemplateID);
                    System.Web.UI.WebControls.ListItem li = null;
                    foreach (PurviewData pd in ls)
                    {
                        // The current menu is left out, since a record cannot be moved to the menu
                        // it is already in.
                        if (pd.MenuId != this.MenuId)
                        {
                            li = new System.Web.UI.WebControls.ListItem();
                            li.Value = pd.BigClassID.ToString();
                            li.Attributes.Add("MenuID", pd.MenuId.ToString());
                            li.Text = pd.Location;
                            this.MoveTarget.Items.Add(li);
                        }
                    }
                }
            }
        }

        protected int TemplateID
        {
            get
            {
                DataAccess.GetData gd = new DataAccess.GetData();
                DataSet ds = gd.GetTemplateByMenuId(this.MenuId);
                // Each read runs the template query again and takes the first row of the first
                // table, so the menu must have at least one template row.
                DataRow dr = ds.Tables[0].Rows[0];
                return Convert.ToInt32(dr["templateId"]);
            }
        }

        protected int MenuId
        {
            get
            {
                try
                {
                    // A missing menuID converts to 0, and a non-numeric or out-of-range value
                    // throws and is caught, so both yield 0.
                    return Convert.ToInt32(Request.QueryString["menuID"]);
                }
                catch
                {
                    return 0;
                }
            }
        }
        protected int ObjectId
        {
            get
            {
                try
                {
                    // The "oid" parameter is read the same way: missing, non-numeric or
                    // out-of-range values all give 0.
                    return Convert.ToInt32(Request.QueryString["oid"]);
                }
                catch
                {
                    return 0;
                }
            }
        }


    }
}
