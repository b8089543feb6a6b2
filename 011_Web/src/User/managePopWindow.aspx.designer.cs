namespace Web.User
{
    public partial class managePopWindow
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm newsMange;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button ok;
        protected global::System.Web.UI.WebControls.Button btnDel;
        protected global::System.Web.UI.WebControls.HiddenField hfidstr;
        protected global::System.Web.UI.WebControls.HiddenField hftitlestr;
        protected global::System.Web.UI.WebControls.DataGrid popWindowGrid;
        protected global::System.Web.UI.WebControls.Label showPage;
    }
}
