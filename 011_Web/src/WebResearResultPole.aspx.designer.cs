namespace Web
{
    public partial class WebResearResultPole
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Button ViewCake;
        protected global::System.Web.UI.WebControls.DataList QuestionList;
    }
}
