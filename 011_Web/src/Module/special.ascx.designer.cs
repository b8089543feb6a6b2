namespace Web.Module
{
    public partial class special
    {
        protected global::System.Web.UI.WebControls.Repeater specialRepeater;
        protected global::System.Web.UI.WebControls.TextBox itemParameters;
    }
}
