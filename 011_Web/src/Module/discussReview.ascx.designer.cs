namespace Web.Module
{
    public partial class discussReview
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl discussReviewDiv;

        protected global::System.Web.UI.WebControls.Label title;

        protected global::System.Web.UI.WebControls.Label content;

        protected global::System.Web.UI.WebControls.DataGrid reviewInfo;

        protected global::System.Web.UI.WebControls.Label noReview;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl turnover;

        protected global::System.Web.UI.WebControls.Label showPage;

        protected global::System.Web.UI.WebControls.Label appearReviewNews;

        protected global::System.Web.UI.WebControls.TextBox reviewName;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;

        protected global::System.Web.UI.WebControls.TextBox reviewContent;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;

        protected global::System.Web.UI.WebControls.Button okReview;

        protected global::System.Web.UI.WebControls.Label discussReviewLable;

        protected global::System.Web.UI.WebControls.TextBox itemParameters;
    }
}
