namespace Web.Editor.ckeditor.plugins.nsyitemmenu
{
    public partial class nsyitemmenu
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm myform;
        protected global::System.Web.UI.WebControls.DropDownList menuset;
    }
}
