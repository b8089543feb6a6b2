namespace Web.Module
{
    public partial class discuss
    {
        protected global::System.Web.UI.WebControls.Repeater newsRepeater;

        protected global::System.Web.UI.WebControls.TextBox itemParameters;
    }
}
