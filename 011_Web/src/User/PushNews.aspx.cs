/*
 * Lists the news queued for the "weixin" push type. On the first request only, it loads that list
 * through GetData.pushNewsByType and binds the first returned table to repeaterList1.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DataAccess;

namespace Web.User
{
    public partial class PushNews : UserPageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                OnDataLoad();
            }
        }
        private void OnDataLoad()
        {
            GetData gd = new GetData();
            DataSet ds = new DataSet();
            ds = gd.pushNewsByType("weixin");
            // Only the first table of the result is bound.
            DataTable dt = ds.Tables[0];
            repeaterList1.DataSource = dt;
            repeaterList1.DataBind();
        }
    }
}
