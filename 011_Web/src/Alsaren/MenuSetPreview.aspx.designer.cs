namespace Web.Alsaren
{
    public partial class MenuSetPreview
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.CheckBox CheckBox1;

        protected global::System.Web.UI.WebControls.CheckBox ckbStatic;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl menudiv;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden menulist1;
    }
}
