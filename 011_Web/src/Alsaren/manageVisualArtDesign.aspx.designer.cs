namespace Web.Alsaren
{
    public partial class manageVisualArtDesign
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm manage;

        protected global::System.Web.UI.WebControls.Button btnAdd;

        protected global::System.Web.UI.WebControls.Button btnCss;

        protected global::System.Web.UI.WebControls.GridView GridView1;
    }
}
