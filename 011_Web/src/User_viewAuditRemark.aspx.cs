/*
 * Shows the audit remark of the contribution whose id is the first query-string value. Rows[0]
 * assumes the record exists; an unknown id throws.
 */
using System;
using System.Data;
using DataAccess;
using Web.User;

public partial class User_viewAuditRemark : UserPageBase
{
    private int PkId
    {
        get
        {
            return Convert.ToInt32(Request.QueryString[0]);
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!this.Page.IsPostBack)
        {
            init();
        }
    }

    private void init()
    {
        DataSet ds = new GetData().ContributeByPkId(PkId);
        DataRow dr = ds.Tables[0].Rows[0];
        RemarkLabel.Text = dr["auditRemark"].ToString();
    }
}
