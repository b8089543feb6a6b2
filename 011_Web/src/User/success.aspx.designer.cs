namespace Web.User
{
    public partial class success
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Label info;
        protected global::System.Web.UI.WebControls.Button con;
        protected global::System.Web.UI.WebControls.Button retu;
    }
}
