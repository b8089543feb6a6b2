namespace Web.User
{
    public partial class ShwContribute
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label TitleLabel;
        protected global::System.Web.UI.WebControls.Label ContentLabel;
    }
}
