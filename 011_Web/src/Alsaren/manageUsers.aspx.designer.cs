namespace Web.Alsaren
{
    public partial class manageUsers
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm userManage;

        protected global::System.Web.UI.WebControls.DropDownList ddlUserType;

        protected global::System.Web.UI.WebControls.TextBox userName;

        protected global::System.Web.UI.WebControls.Button search;

        protected global::System.Web.UI.WebControls.Button save;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton FancyBox_reg;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton FancyBox_imp;

        protected global::System.Web.UI.WebControls.Button btnPwdLv;

        protected global::System.Web.UI.WebControls.GridView userGrid;

        protected global::System.Web.UI.WebControls.Label showPage;
    }
}
