namespace Web.User {
    
    public partial class AuditingPeople {
        
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        
        protected AuditingNav AuditingNav;
        
        protected global::System.Web.UI.WebControls.Button btnSave;
        
        protected global::System.Web.UI.WebControls.Button btnPass;
        
        protected global::System.Web.UI.WebControls.Button btnNopass;
        
        protected global::System.Web.UI.WebControls.Label lbTip;
        
        protected global::System.Web.UI.WebControls.HiddenField hfidstr;
        
        protected global::System.Web.UI.WebControls.HiddenField hftitlestr;
        
        protected global::System.Web.UI.WebControls.GridView GridView1;
        
        protected global::Web.Module.pageNavi pageNavi;
    }
}
