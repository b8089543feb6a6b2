namespace Web.Editor.ckeditor.plugins.nsyitemlibrary
{
    public partial class nsyitemlibrary
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm myform;
        protected global::System.Web.UI.WebControls.DropDownList d_library;
    }
}
