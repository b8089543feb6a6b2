namespace Web
{
    public partial class index
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm privilio;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.PlaceHolder left;
    }
}
