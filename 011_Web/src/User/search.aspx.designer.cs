namespace Web.User
{
    public partial class search
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected AuditingNav AuditingNav;

        protected global::System.Web.UI.WebControls.DropDownList ddlBigclasstype;

        protected global::System.Web.UI.WebControls.DropDownList SearchTypeSelectBox;

        protected global::System.Web.UI.WebControls.TextBox SearchStrTextBox;

        protected global::System.Web.UI.WebControls.Button btnSerach;

        protected global::System.Web.UI.WebControls.HiddenField hfidstr;

        protected global::System.Web.UI.WebControls.HiddenField hftitlestr;

        protected global::System.Web.UI.WebControls.GridView GridView1;

        protected global::Web.Module.pageNavi pageNavi;
    }
}
