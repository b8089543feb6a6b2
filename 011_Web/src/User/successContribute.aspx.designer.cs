namespace Web.User
{
    public partial class successContribute
    {
        protected global::System.Web.UI.WebControls.Label info;
        protected global::System.Web.UI.WebControls.Button Button1;
    }
}
