namespace Web.User
{
    public partial class VoteReview
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm newsMange;
        protected global::System.Web.UI.WebControls.Label lbpageNav;
        protected global::System.Web.UI.WebControls.Button btnreturn;
        protected global::System.Web.UI.WebControls.Button btnDel;
        protected global::System.Web.UI.WebControls.HiddenField hfidstr;
        protected global::System.Web.UI.WebControls.HiddenField hftitlestr;
        protected global::System.Web.UI.WebControls.GridView GridView1;
        protected global::Web.Module.pageNavi pageNavi;
    }
}
