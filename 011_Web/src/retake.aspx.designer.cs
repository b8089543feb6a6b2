namespace Web
{
    public partial class retake
    {
        protected global::System.Web.UI.WebControls.Label webname;
        protected global::System.Web.UI.WebControls.Panel userPanel;
        protected global::System.Web.UI.WebControls.TextBox name;
        protected global::System.Web.UI.WebControls.Label errorName;
        protected global::System.Web.UI.WebControls.Panel questionPanel;
        protected global::System.Web.UI.WebControls.Label userLabel;
        protected global::System.Web.UI.WebControls.Label question;
        protected global::System.Web.UI.WebControls.TextBox answer;
        protected global::System.Web.UI.WebControls.Label error;
        protected global::System.Web.UI.WebControls.Panel resultPanel;
        protected global::System.Web.UI.WebControls.Label result;
        protected global::System.Web.UI.WebControls.Button back;
        protected global::System.Web.UI.WebControls.Button next;
        protected global::System.Web.UI.WebControls.Label key;
        protected global::System.Web.UI.WebControls.Label email;
    }
}
