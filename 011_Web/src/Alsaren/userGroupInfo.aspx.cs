/*
 * Shows one user group's name and a grid of its users, for the group whose pkId is the first
 * query-string value.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DataAccess;
namespace Web.Alsaren
{ 
    public partial class userGroupInfo : AdminPageBase
    {
        protected DataSet ds;

        protected void Page_Load(object sender, EventArgs e)
        {
            authorizationAdmin();
            if(!IsPostBack)    
            {
                init();
            }
        }
        private void init()
        {
            // Takes the first query-string value whatever its key; if it is missing or not
            // numeric, the conversion throws.
            int id = Convert.ToInt32(Request.QueryString[0]);
            GetData getData = new GetData();
            ds = getData.UsersGroupByPkId(id);
            // Rows[0] requires a group with this pkId to exist.
            DataRow dr = ds.Tables["table"].Rows[0];
            groupName.Text = dr["groupName"].ToString();
            DataTable dt = new GetData().UsersByUsersGroupPkId(id).Tables[0];
            GridView1.DataSource = dt;
            GridView1.DataBind();
        }
    }
}
