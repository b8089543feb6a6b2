/*
 * Shows one contribution for the inherited pkId: on the first load only, it fetches the record,
 * sets the title label and fills the content label through manualPaging according to pageType.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Web
{
    public class ShwContribute : Web.User.UserPageBase
    {
        protected HtmlForm form1;
        protected Label TitleLabel;
        protected Label ContentLabel;

        protected void Page_Load(object sender, EventArgs e)
        {

            if (!this.Page.IsPostBack)
            {
                init();
            }
        }

        private void init()
        {
            DataSet contributes = new DataAccess.GetData().ContributeByPkId(pkId);
            // Takes the first row of the first table; an empty result throws here.
            DataRow contribute = contributes.Tables[0].Rows[0];
            TitleLabel.Text = contribute["intactTitle"].ToString();
            ContentLabel.Text = manualPaging(contribute["pageType"].ToString(), contribute["content"].ToString());
        }
    }
}
