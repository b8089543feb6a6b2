namespace Web.User
{
    public partial class addNews
    {
        protected System.Web.UI.WebControls.TextBox intactTitle;
        protected System.Web.UI.WebControls.CheckBox useListTitle;
        protected System.Web.UI.WebControls.TextBox listTitleUrl;
        protected System.Web.UI.WebControls.TextBox subheading;
        protected System.Web.UI.WebControls.CheckBox useSubHeading;
        protected System.Web.UI.WebControls.CheckBox isTop;
        protected System.Web.UI.WebControls.CheckBox isRecommand;
        protected System.Web.UI.HtmlControls.HtmlTableRow trdescript;
        protected System.Web.UI.WebControls.TextBox tbDescript;
        protected System.Web.UI.WebControls.Label lbdeslen;
        protected System.Web.UI.WebControls.TextBox releasetime;
        protected System.Web.UI.WebControls.TextBox author;
        protected System.Web.UI.WebControls.TextBox copyFrom;
        protected System.Web.UI.WebControls.Label cslabel;
        protected System.Web.UI.WebControls.TextBox txtDuplicateBigClass;
        protected System.Web.UI.WebControls.CheckBox isSynchro;
        protected System.Web.UI.HtmlControls.HtmlImage pho;
        protected System.Web.UI.WebControls.DropDownList ddlspecial;
        protected System.Web.UI.WebControls.DropDownList department;
        protected System.Web.UI.WebControls.DropDownList gate;
        protected System.Web.UI.WebControls.DropDownList grade;
        protected System.Web.UI.WebControls.DropDownList itemType;
        protected System.Web.UI.WebControls.TextBox defaultClick;
        protected System.Web.UI.WebControls.TextBox authorMail;
        protected System.Web.UI.WebControls.TextBox copyFromLink;
        protected System.Web.UI.WebControls.DropDownList ValidDaysOption;
        protected System.Web.UI.WebControls.TextBox ValidDays;
        protected System.Web.UI.WebControls.CheckBox showReviewLink;
        protected System.Web.UI.WebControls.TextBox about;
        protected System.Web.UI.WebControls.DropDownList pageType;
        protected System.Web.UI.WebControls.TextBox autoPageCharNum;
        protected System.Web.UI.WebControls.Panel ReadPointPanel;
        protected System.Web.UI.WebControls.TextBox readPoint;
        protected System.Web.UI.HtmlControls.HtmlTableRow ContributeDiv;
        protected System.Web.UI.WebControls.CheckBox chkIsContribute;
        protected System.Web.UI.WebControls.DropDownList ddlContributeClass;
        protected System.Web.UI.WebControls.Button btnOk;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected System.Web.UI.WebControls.Button btnDraft;
        protected System.Web.UI.HtmlControls.HtmlInputHidden content1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden imageName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hiddenName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hiddenValue;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hiddenOldValue;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hiddenIsDup;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hiddenOldNewsId;
    }
}
