public partial class User_viewAuditRemark
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    protected global::System.Web.UI.WebControls.Label RemarkLabel;
}
