/*
 * On every request this checks the user's rights for menuId and clears leftover files. On first
 * load it stores bigClassId in session and fills the navigation label from menuId, or redirects to
 * manageInfos.aspx when bigClassId is zero.
 */
using System;
using System.Data;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
namespace Web.User
{
    public class manageSearch : UserPageBase
    {
        protected int canEdit
        {
            get
            {
                // Convert.ToInt32 turns the menu's CanEdit value into an integer.
                return Convert.ToInt32(this.MenuPurviewData.CanEdit);
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            ret = Request.Url.ToString();
            authorizationUser(menuId, ref canManage);
            Common.DelRubbishFile.delRubbishFiles();
            if (!IsPostBack)
            {
                // This is written before the zero check, so a zero bigClassId also reaches the
                // session.
                Session["bigClassId"] = this.bigClassId;
                if (this.bigClassId != 0)
                {
                    lbpageNav.Text=GetPageNav(menuId);
                }
                else
                {
                    Response.Redirect("manageInfos.aspx");
                }
            }
        }
        protected string[] pageURL;
        public DataView dv;
        private bool canManage;
        protected HtmlForm newsMange;
        protected Label lbpageNav;
    }
}
