namespace Web.User
{
    public partial class infoSearchHelp
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.DropDownList DDLIsUserDefineHelp;

        protected global::System.Web.UI.WebControls.TextBox TxtUserDefineHelp;

        protected global::System.Web.UI.WebControls.Button MemoSave;
    }
}
