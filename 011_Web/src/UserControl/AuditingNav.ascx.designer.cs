namespace Web.User
{
    public partial class AuditingNav
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl addred;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl none;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl newsHyper;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl reviewHyper;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl messageHyper;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl hyLink;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl hyLinkGang;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl hyPeople;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl hyBoard;
    }
}
