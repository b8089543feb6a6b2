namespace Web.User
{
    public partial class addWebResearOption
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.TextBox txtName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trIsTexbox;
        protected global::System.Web.UI.WebControls.DropDownList ddlIsTextbox;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trIsPic;
        protected global::System.Web.UI.WebControls.DropDownList ddlIsPic;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow UploadImages;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl pho;
        protected global::System.Web.UI.WebControls.TextBox width;
        protected global::System.Web.UI.WebControls.TextBox height;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden imageName;
        protected global::System.Web.UI.WebControls.Button update;
        protected global::System.Web.UI.WebControls.Label labMsg;
    }
}
