namespace Web
{
    public partial class WebResearResultCakeView
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Button ViewPole;
    }
}
