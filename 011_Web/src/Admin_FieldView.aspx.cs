/*
 * Shows one sign-up form field definition, read-only. On the first request, when the id from the
 * query string is nonzero, init loads the field's row through GetData and copies each column into
 * a label. It turns the stored type name and three 1/0 flags into display text, and postbacks skip
 * the load.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Web.Alsaren;
using DataAccess;

public class Admin_FieldView : AdminPageBase
{
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    protected System.Web.UI.WebControls.Label lbName;
    protected System.Web.UI.WebControls.Label lbType;
    protected System.Web.UI.WebControls.Label lbSize;
    protected System.Web.UI.WebControls.Label lbAllowNull;
    protected System.Web.UI.WebControls.Label lbShowName;
    protected System.Web.UI.WebControls.Label lbShowType;
    protected System.Web.UI.WebControls.Label lbShowValue;
    protected System.Web.UI.WebControls.Label lbShowComments;
    protected System.Web.UI.WebControls.Label lbIsSystem;
    protected System.Web.UI.WebControls.Label lbIsOnly;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // PkId yields 0 for a missing or non-numeric id, so zero skips loading.
            if (PkId != 0) 
            {
                init();
            }
        }
    }

    private void init() 
    {
        DataSet ds = new GetData().SignUpFieldByPkId(PkId);
        DataRow dr = ds.Tables[0].Rows[0];
        lbName.Text = dr["Name"].ToString();
        lbType.Text = ConvertToType(dr["Type"].ToString());
        lbSize.Text = dr["Size"].ToString();
        lbShowName.Text = dr["ShowName"].ToString();
        lbShowType.Text = dr["ShowType"].ToString();
        lbShowValue.Text = dr["ShowValue"].ToString();
        lbShowComments.Text = dr["ShowComments"].ToString();
        // Each flag shows 是 only for the exact text "1"; 0, DBNull (which gives an empty string)
        // or anything else shows 否.
        lbIsSystem.Text = dr["IsSystem"].ToString() == "1" ? "是" : "否";
        lbAllowNull.Text = dr["AllowNull"].ToString() == "1" ? "是" : "否";
        lbIsOnly.Text = dr["IsOnly"].ToString() == "1" ? "是" : "否";
    }

    private string ConvertToType(string type) 
    {
        string result = "";
        // The match is case-sensitive, so "VARCHAR" or any type not listed returns an empty
        // string.
        switch (type)
        {
            case "varchar":
                result = "文本型";
                break;
            case "int":
                result = "数字型";
                break;
            case "datetime":
                result = "日期型";
                break;
        }
        return result;
    }

    private Int32 PkId 
    {
        get 
        {
            try {
                // Takes the first query-string value whatever its key, e.g. ?id=12 gives 12; no
                // parameters, or text such as "abc", throws, and the catch turns that into 0.
                return Convert.ToInt32(Request.QueryString[0]);
            }
            catch {
                return 0;
            }
        }
    }
}
