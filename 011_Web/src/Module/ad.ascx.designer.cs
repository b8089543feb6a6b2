namespace Web.Module
{
    public partial class ad
    {
        protected global::System.Web.UI.WebControls.TextBox itemParameters;
    }
}
