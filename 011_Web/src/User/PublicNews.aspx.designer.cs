namespace Web.User
{
    public partial class PublicNews
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm frmPublicNews;
        protected global::System.Web.UI.WebControls.TextBox intactTitle;
        protected global::System.Web.UI.WebControls.CheckBox isTop;
        protected global::System.Web.UI.WebControls.TextBox author;
        protected global::System.Web.UI.WebControls.TextBox copyFrom;
        protected global::System.Web.UI.WebControls.TextBox authorMail;
        protected global::System.Web.UI.WebControls.TextBox copyFromLink;
        protected global::System.Web.UI.WebControls.TextBox about;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden content1;
        protected global::System.Web.UI.WebControls.Button ok;
        protected global::System.Web.UI.WebControls.Button cancel;
    }
}
