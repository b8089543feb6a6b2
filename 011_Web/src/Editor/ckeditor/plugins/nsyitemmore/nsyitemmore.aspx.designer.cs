namespace Web.Editor.ckeditor.plugins.nsyitemmore
{
    public partial class nsyitemmore
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm myform;
        protected global::System.Web.UI.WebControls.DropDownList d_banner;
    }
}
