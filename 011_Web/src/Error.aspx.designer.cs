namespace Web
{
    public partial class Error
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.ImageMap ImageMap;
        protected global::System.Web.UI.WebControls.Label lbinfo;
        protected global::System.Web.UI.WebControls.TextBox xman;
    }
}
