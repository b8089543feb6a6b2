namespace Web.User
{
    public partial class AuditingReviews
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::Web.User.AuditingNav AuditingNav;
        protected global::System.Web.UI.WebControls.GridView GridView1;
        protected global::Web.Module.pageNavi pageNavi;
    }
}
