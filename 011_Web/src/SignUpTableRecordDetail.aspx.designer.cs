public partial class User_SignUpTableRecordDetail
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    protected global::System.Web.UI.WebControls.GridView gvSignUp;
}
