namespace Web.User
{
    public partial class manageMain
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
