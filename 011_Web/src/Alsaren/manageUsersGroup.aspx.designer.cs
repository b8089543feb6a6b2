namespace Web.Alsaren
{
    public partial class manageUsersGroup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.TextBox groupName;
        protected global::System.Web.UI.WebControls.TextBox explain;
        protected global::System.Web.UI.WebControls.HiddenField HiddenField1;
        protected global::System.Web.UI.WebControls.Button add;
        protected global::System.Web.UI.WebControls.Button cancel;
        protected global::System.Web.UI.WebControls.GridView GroupGridView;
    }
}
