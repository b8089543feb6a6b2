namespace Web.User
{
    public partial class manageStaticPage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Button btnUpdate;
        protected global::System.Web.UI.WebControls.HiddenField hfidstr;
        protected global::System.Web.UI.WebControls.HiddenField hftitlestr;
        protected global::System.Web.UI.WebControls.GridView GridView1;
    }
}
