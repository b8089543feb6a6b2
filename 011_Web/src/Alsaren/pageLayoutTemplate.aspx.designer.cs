namespace Web.Alsaren
{
    public partial class pageLayoutTemplate
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnSaveBack;

        protected global::System.Web.UI.WebControls.Button btnBack;

        protected global::System.Web.UI.WebControls.TextBox name;

        protected global::System.Web.UI.WebControls.DropDownList isArtDesign;

        protected global::System.Web.UI.WebControls.Panel pnlBgpic;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl bgpic1;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HiddenPkId;

        protected global::System.Web.UI.WebControls.TextBox itemWidth;

        protected global::System.Web.UI.WebControls.HiddenField bgpic;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden content1;
    }
}
