namespace Web.Editor.ckeditor.plugins.nsyitembeautify
{
    public partial class nsyitembeautify
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm myform;
        protected global::System.Web.UI.WebControls.DropDownList d_banner;
        protected global::System.Web.UI.WebControls.DropDownList d_grouping;
    }
}
