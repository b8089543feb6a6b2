namespace Web.User
{
    public partial class pushmark
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label labtitle;
        protected global::System.Web.UI.WebControls.CheckBox chkWeixin;
        protected global::System.Web.UI.WebControls.CheckBox chkWeike;
        protected global::System.Web.UI.WebControls.Button edit;
    }
}
