namespace Web.Alsaren
{
  public partial class manageTempLib
  {
    protected System.Web.UI.WebControls.HyperLink HyperLink1;

    protected System.Web.UI.HtmlControls.HtmlForm manage;

    protected System.Web.UI.WebControls.Button Button1;

    protected System.Web.UI.WebControls.DataGrid pageGrid;
  }
}
