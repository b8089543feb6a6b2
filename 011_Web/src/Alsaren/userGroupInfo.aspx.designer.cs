namespace Web.Alsaren
{
    public partial class userGroupInfo
    {
        protected global::System.Web.UI.WebControls.Label groupName;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.GridView GridView1;
    }
}
