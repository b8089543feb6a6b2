namespace Web.User
{
    public partial class pushRecord
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.TextBox txtTitle;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txdStart;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txdEnd;
        protected global::System.Web.UI.WebControls.Button btnQuery;
        protected global::System.Web.UI.WebControls.GridView GridView1;
    }
}
