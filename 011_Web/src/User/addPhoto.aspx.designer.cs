namespace Web.User
{
    public partial class addPhoto
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm addNews;
        protected global::System.Web.UI.WebControls.TextBox photoName;
        protected global::System.Web.UI.WebControls.CheckBox isTop;
        protected global::System.Web.UI.HtmlControls.HtmlImage pho;
        protected global::System.Web.UI.WebControls.TextBox tbDescript;
        protected global::System.Web.UI.WebControls.TextBox releasetime;
        protected global::System.Web.UI.WebControls.Button ok;
        protected global::System.Web.UI.WebControls.Button cancel;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden imageName;
    }
}
