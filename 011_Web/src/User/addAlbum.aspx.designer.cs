namespace Web.User
{
    public partial class addAlbum
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm addNews;
        protected global::System.Web.UI.WebControls.TextBox albumName;
        protected global::System.Web.UI.WebControls.CheckBox isTop;
        protected global::System.Web.UI.HtmlControls.HtmlImage pho;
        protected global::System.Web.UI.WebControls.TextBox releasetime;
        protected global::System.Web.UI.WebControls.DropDownList itemType;
        protected global::System.Web.UI.WebControls.DropDownList ddlspecial;
        protected global::System.Web.UI.WebControls.DropDownList department;
        protected global::System.Web.UI.WebControls.DropDownList gate;
        protected global::System.Web.UI.WebControls.DropDownList grade;
        protected global::System.Web.UI.WebControls.Button ok;
        protected global::System.Web.UI.WebControls.Button cancel;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden imageName;
    }
}
