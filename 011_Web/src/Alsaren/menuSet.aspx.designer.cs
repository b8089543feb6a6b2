namespace Web.Alsaren
{
    public partial class menuSet
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.TextBox menuName;

        protected global::System.Web.UI.WebControls.Button add;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden content1;
    }
}
