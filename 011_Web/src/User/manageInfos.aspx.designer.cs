namespace Web.User
{
    public partial class manageInfos
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl aspapp;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl spli;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl weixin;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl weike;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl adminLogin;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ztree;
    }
}
