namespace Web.User
{
    public partial class myNews
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::Web.User.AuditingNav AuditingNav;
        protected global::System.Web.UI.WebControls.DropDownList DDLpass;
        protected global::System.Web.UI.WebControls.TextBox txtbegin;
        protected global::System.Web.UI.WebControls.TextBox txtend;
        protected global::System.Web.UI.WebControls.DropDownList SearchTypeSelectBox;
        protected global::System.Web.UI.WebControls.TextBox SearchStrTextBox;
        protected global::System.Web.UI.WebControls.Button btnSerach;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.HiddenField MoveTargetBigClassID;
        protected global::System.Web.UI.WebControls.HiddenField MoveTargetMenuID;
        protected global::System.Web.UI.WebControls.HiddenField MoveObjectId;
        protected global::System.Web.UI.WebControls.Button btnMoveSave;
        protected global::System.Web.UI.WebControls.HiddenField hfidstr;
        protected global::System.Web.UI.WebControls.HiddenField hftitlestr;
        protected global::System.Web.UI.WebControls.GridView GridView1;
        protected global::Web.Module.pageNavi pageNavi;
    }
}
