namespace Web.Module
{
    public partial class SignUp
    {
        protected global::System.Web.UI.WebControls.Label noSignUp;
        protected global::System.Web.UI.WebControls.Repeater SignuRep;
        protected global::System.Web.UI.WebControls.TextBox VerifyCode;
        protected global::System.Web.UI.WebControls.Label submiterror;
        protected global::System.Web.UI.WebControls.Button btnSignUp;
        protected global::System.Web.UI.WebControls.TextBox itemParameters;
    }
}
