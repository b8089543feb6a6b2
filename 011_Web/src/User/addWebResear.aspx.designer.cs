namespace Web.User
{
    public partial class addWebResear
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.TextBox title;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected global::System.Web.UI.WebControls.DropDownList ItemType;
        protected global::System.Web.UI.WebControls.DropDownList IsShow;
        protected global::System.Web.UI.WebControls.DropDownList IsShowNumber;
        protected global::System.Web.UI.WebControls.DropDownList IsAnonymity;
        protected global::System.Web.UI.WebControls.DropDownList IsVerify;
        protected global::System.Web.UI.WebControls.DropDownList validDays;
        protected global::System.Web.UI.WebControls.TextBox Days;
        protected global::System.Web.UI.WebControls.Label day;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected global::System.Web.UI.WebControls.RangeValidator Daysva;
        protected global::System.Web.UI.WebControls.DropDownList restrictMode;
        protected global::System.Web.UI.WebControls.Label objectlabel;
        protected global::System.Web.UI.WebControls.DropDownList restrictObject;
        protected global::System.Web.UI.WebControls.Label Time;
        protected global::System.Web.UI.WebControls.TextBox restrictDays;
        protected global::System.Web.UI.WebControls.DropDownList day2;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;
        protected global::System.Web.UI.WebControls.RangeValidator restrictDaysva;
        protected global::System.Web.UI.WebControls.Button ok;
        protected global::System.Web.UI.WebControls.Label labMsg;
    }
}
