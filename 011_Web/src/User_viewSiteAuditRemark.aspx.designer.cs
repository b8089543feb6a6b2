public partial class User_viewSiteAuditRemark
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    protected global::System.Web.UI.WebControls.Label RemarkLabel;
}
