namespace Web.Alsaren
{
    public partial class SNcheck
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.TextBox txtSN5;
        protected global::System.Web.UI.WebControls.TextBox txtSN6;
        protected global::System.Web.UI.WebControls.TextBox txtSN7;
        protected global::System.Web.UI.WebControls.Button btnSN;
        protected global::System.Web.UI.WebControls.TextBox txtSN5code;
        protected global::System.Web.UI.WebControls.TextBox txtSN6code;
        protected global::System.Web.UI.WebControls.TextBox txtSN7code;
        protected global::System.Web.UI.WebControls.TextBox txtP;
        protected global::System.Web.UI.WebControls.TextBox txtSub;
        protected global::System.Web.UI.WebControls.TextBox unitName;
        protected global::System.Web.UI.WebControls.TextBox seiral_5;
        protected global::System.Web.UI.WebControls.TextBox verNo;
        protected global::System.Web.UI.WebControls.Button btnEnc;
        protected global::System.Web.UI.WebControls.TextBox txtEnc;
        protected global::System.Web.UI.WebControls.Button btnDec;
        protected global::System.Web.UI.WebControls.TextBox txtDec;
        protected global::System.Web.UI.WebControls.TextBox txt1;
        protected global::System.Web.UI.WebControls.Button btnEnc1;
        protected global::System.Web.UI.WebControls.Button btnDec1;
        protected global::System.Web.UI.WebControls.TextBox txt2;
        protected global::System.Web.UI.WebControls.TextBox txtSN11;
        protected global::System.Web.UI.WebControls.Button btnDate;
        protected global::System.Web.UI.WebControls.TextBox txtjg;
    }
}
