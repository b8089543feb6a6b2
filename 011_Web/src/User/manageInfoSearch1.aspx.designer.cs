namespace Web.User
{
    public partial class manageInfoSearch1
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lbpageNav;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnAdd;
        protected global::System.Web.UI.WebControls.Button btnDel;
        protected global::System.Web.UI.WebControls.Label lbTip;
        protected global::System.Web.UI.WebControls.DropDownList ddlSearchType;
        protected global::System.Web.UI.WebControls.TextBox tbSearch;
        protected global::System.Web.UI.WebControls.Button btnSerach;
        protected global::System.Web.UI.WebControls.HiddenField hfidstr;
        protected global::System.Web.UI.WebControls.HiddenField hftitlestr;
        protected global::System.Web.UI.WebControls.GridView GridView1;
        protected global::Web.Module.pageNavi pageNavi;
    }
}
