namespace Web.Module
{
    public partial class shareNews
    {
        protected global::System.Web.UI.WebControls.Repeater shareNewsRepeater;
        protected global::System.Web.UI.WebControls.Label labMessage;
        protected global::System.Web.UI.WebControls.TextBox itemParameters;
    }
}
