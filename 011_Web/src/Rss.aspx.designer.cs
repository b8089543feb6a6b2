namespace Web
{
    public partial class Rss
    {
        protected global::System.Web.UI.WebControls.Repeater RSSRepeater;
    }
}
