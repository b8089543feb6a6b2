namespace Web.Alsaren
{
  public partial class manageTempPage
  {
    protected System.Web.UI.HtmlControls.HtmlForm manage;

    protected System.Web.UI.WebControls.TextBox txtKey;

    protected System.Web.UI.WebControls.Button btnSearch;

    protected System.Web.UI.WebControls.Button btnAdd;

    protected System.Web.UI.WebControls.GridView GridView1;
  }
}
