namespace Web.User
{
    public partial class manageResear
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm newsMange;
        protected global::System.Web.UI.WebControls.Label lbpageNav;
        protected global::System.Web.UI.WebControls.Button add;
        protected global::System.Web.UI.WebControls.TextBox title;
        protected global::System.Web.UI.WebControls.Label lbMsg;
        protected global::System.Web.UI.WebControls.TextBox name;
        protected global::System.Web.UI.WebControls.Button ok;
        protected global::System.Web.UI.WebControls.GridView GridView1;
    }
}
