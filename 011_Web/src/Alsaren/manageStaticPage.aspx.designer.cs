namespace Web.Alsaren
{
  public partial class manageStaticPage
  {
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected System.Web.UI.WebControls.Button btnSave;

    protected System.Web.UI.WebControls.Button btnCreate;

    protected System.Web.UI.WebControls.GridView GridView1;

    protected System.Web.UI.WebControls.HiddenField hfid;

    protected System.Web.UI.WebControls.Panel pnlEdit;

    protected System.Web.UI.WebControls.Label lbname;

    protected System.Web.UI.WebControls.DropDownList ddlBigclass;

    protected System.Web.UI.WebControls.TextBox txturl;

    protected System.Web.UI.WebControls.Button btnEdit;
  }
}
