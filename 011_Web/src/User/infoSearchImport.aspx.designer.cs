namespace Web.User
{
    public partial class infoSearchImport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.FileUpload ExcelFile;

        protected global::System.Web.UI.WebControls.Button ImportSaveButton;

        protected global::System.Web.UI.WebControls.Label lbmessage;
    }
}
