namespace Web.Alsaren
{
    public partial class newVisualArtDesign
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm system;
        protected global::System.Web.UI.WebControls.Button btnPreview;
        protected global::System.Web.UI.WebControls.TextBox txtColor;
        protected global::System.Web.UI.WebControls.TextBox txtStyle;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl moduleTitle;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtPicPath;
        protected global::System.Web.UI.WebControls.TextBox artDesignName;
        protected global::System.Web.UI.WebControls.Button btnAdd;
        protected global::System.Web.UI.WebControls.HiddenField bgImageVar;
        protected global::System.Web.UI.WebControls.HiddenField centerTopFontvar;
    }
}
