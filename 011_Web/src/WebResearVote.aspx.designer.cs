namespace Web
{
    public partial class WebResearVote
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label VoteInfo;

        protected global::System.Web.UI.WebControls.Panel verify;

        protected global::System.Web.UI.WebControls.TextBox code;

        protected global::System.Web.UI.WebControls.Button Button1;

        protected global::System.Web.UI.WebControls.TextBox Data;

        protected global::System.Web.UI.WebControls.Button Save1;
    }
}
