namespace Web.User
{
    public partial class manageLetterLink
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm newsMange;
        protected global::System.Web.UI.WebControls.Label lbpageNav;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnAdd;
        protected global::System.Web.UI.WebControls.Button btnDel;
        protected global::System.Web.UI.WebControls.Label lbTip;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.HiddenField hfidstr;
        protected global::System.Web.UI.WebControls.HiddenField hftitlestr;
        protected global::System.Web.UI.WebControls.GridView GridView1;
        protected global::Web.Module.pageNavi pageNavi;
    }
}
