namespace Web.Alsaren
{
  public partial class manageTempMenu
  {
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected System.Web.UI.WebControls.Button btnadd;

    protected System.Web.UI.WebControls.DataGrid gvMenu;
  }
}
