namespace Web.User
{
    public partial class addInfoSearch
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm addNews;
        protected global::System.Web.UI.WebControls.TextBox intactTitle;
        protected global::System.Web.UI.WebControls.CheckBox isTop;
        protected global::System.Web.UI.WebControls.TextBox txtZDYUrl;
        protected global::System.Web.UI.WebControls.CheckBox useListTitle;
        protected global::System.Web.UI.WebControls.TextBox releasetime;
        protected global::System.Web.UI.WebControls.TextBox defaultClick;
        protected global::System.Web.UI.WebControls.DropDownList itemType;
        protected global::System.Web.UI.WebControls.DropDownList ddlspecial;
        protected global::System.Web.UI.WebControls.DropDownList department;
        protected global::System.Web.UI.WebControls.DropDownList gate;
        protected global::System.Web.UI.WebControls.DropDownList grade;
        protected global::System.Web.UI.WebControls.Button ok;
        protected global::System.Web.UI.WebControls.Button cancel;
    }
}
