/*
 * Admin page that shows, read-only, the rows GetData.menuApply returns for the ID and type taken
 * from the query string.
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
    public partial class menuApply : AdminPageBase
    {
       protected void Page_Load(object sender, EventArgs e)
        {
            authorizationAdmin();
            if (!IsPostBack)
            {
                // Both query parameters are required; if either is missing, ToString on null
                // throws.
                this.ViewState["Id"] = Request.QueryString["ID"].ToString();
                string type = Request.QueryString["type"].ToString();
                int intValue;
                // A non-numeric ID leaves the grid unbound.
                if (int.TryParse(this.ViewState["Id"].ToString(), out intValue))
                {
                    DataSet ds = new GetData().menuApply(type, intValue);
                    DataTable dt = ds.Tables[0];
                    GridView1.DataSource = dt;
                    // For types "0" and "1" the second column is renamed, and lbTs appears once
                    // there are 10 or more rows.
                    if (type == "0" || type == "1")
                    {
                        GridView1.Columns[1].HeaderText = "栏目名";
                        if (dt.Rows.Count >= 10)
                        {
                            lbTs.Visible = true;
                        }
                    }
                    GridView1.DataBind();
                }
            }
        }
    }
}
