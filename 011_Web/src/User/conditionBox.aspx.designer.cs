namespace Web.User
{
    public partial class conditionBox
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Table ConditionTable;

        protected global::System.Web.UI.WebControls.TableHeaderRow TableHeaderRow1;

        protected global::System.Web.UI.WebControls.TableCell TableCell1;

        protected global::System.Web.UI.WebControls.TableCell TableCell2;

        protected global::System.Web.UI.WebControls.TableCell TableCell3;

        protected global::System.Web.UI.WebControls.TableCell TableCell4;

        protected global::System.Web.UI.WebControls.TableCell TableCell5;

        protected global::System.Web.UI.WebControls.Button ConditionSave;

        protected global::System.Web.UI.WebControls.Label lbmessage;

        protected global::System.Web.UI.WebControls.HiddenField ConditionValueList;

        protected global::System.Web.UI.WebControls.HiddenField WhereConditionValueList;

        protected global::System.Web.UI.HtmlControls.HtmlTableCell AddFields;

        protected global::System.Web.UI.HtmlControls.HtmlTableCell AddRelations;

        protected global::System.Web.UI.HtmlControls.HtmlTableCell AddLogicals;
    }
}
