namespace Web.Module
{
    public partial class AddToFavorite
    {
        protected global::System.Web.UI.WebControls.HyperLink homePage;
        protected global::System.Web.UI.WebControls.TextBox itemParameters;
    }
}
