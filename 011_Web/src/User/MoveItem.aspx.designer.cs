namespace Web.User
{
    public partial class MoveItem
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.DropDownList MoveTarget;
    }
}
