namespace Web.User
{
    public partial class addPicNews
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm addNews;
        protected global::System.Web.UI.WebControls.TextBox intactTitle;
        protected global::System.Web.UI.WebControls.CheckBox useListTitle;
        protected global::System.Web.UI.WebControls.TextBox listTitleUrl;
        protected global::System.Web.UI.WebControls.TextBox subheading;
        protected global::System.Web.UI.WebControls.CheckBox useSubHeading;
        protected global::System.Web.UI.WebControls.CheckBox isTop;
        protected global::System.Web.UI.WebControls.CheckBox isRecommand;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl pho;
        protected global::System.Web.UI.WebControls.Label lbpic;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl trdescript;
        protected global::System.Web.UI.WebControls.TextBox tbDescript;
        protected global::System.Web.UI.WebControls.Label lbdeslen;
        protected global::System.Web.UI.WebControls.TextBox releasetime;
        protected global::System.Web.UI.WebControls.TextBox author;
        protected global::System.Web.UI.WebControls.TextBox copyFrom;
        protected global::System.Web.UI.WebControls.Label cslabel;
        protected global::System.Web.UI.WebControls.TextBox txtDuplicateBigClass;
        protected global::System.Web.UI.WebControls.CheckBox issynchronization;
        protected global::System.Web.UI.WebControls.DropDownList special1;
        protected global::System.Web.UI.WebControls.DropDownList department;
        protected global::System.Web.UI.WebControls.DropDownList gate;
        protected global::System.Web.UI.WebControls.DropDownList grade;
        protected global::System.Web.UI.WebControls.DropDownList itemType;
        protected global::System.Web.UI.WebControls.TextBox defaultClick;
        protected global::System.Web.UI.WebControls.TextBox authorMail;
        protected global::System.Web.UI.WebControls.TextBox copyFromLink;
        protected global::System.Web.UI.WebControls.DropDownList ValidDaysOption;
        protected global::System.Web.UI.WebControls.TextBox ValidDays;
        protected global::System.Web.UI.WebControls.TextBox about;
        protected global::System.Web.UI.WebControls.DropDownList pageType;
        protected global::System.Web.UI.WebControls.TextBox autoPageCharNum;
        protected global::System.Web.UI.WebControls.Panel ReadPointPanel;
        protected global::System.Web.UI.WebControls.TextBox readPoint;
        protected global::System.Web.UI.WebControls.Button ok;
        protected global::System.Web.UI.WebControls.Button cancel;
        protected global::System.Web.UI.WebControls.Button btnDraft;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden content1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden imageName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden listTitle;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hiddenName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hiddenValue;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hiddenOldValue;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hiddenIsDup;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hiddenOldNewsId;
    }
}
