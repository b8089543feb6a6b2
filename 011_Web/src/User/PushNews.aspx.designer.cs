namespace Web.User
{
    public partial class PushNews
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm formtext;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl see;
        protected global::System.Web.UI.WebControls.Repeater repeaterList1;
    }
}
