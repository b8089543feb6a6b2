namespace Web.Alsaren
{
  public partial class manageStaticNewsPage
  {
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected System.Web.UI.WebControls.Button btnCreateNews;

    protected System.Web.UI.WebControls.HiddenField hfidstr;

    protected System.Web.UI.WebControls.HiddenField hftitlestr;

    protected System.Web.UI.WebControls.GridView GridView1;
  }
}
