/*
 * Shows one stored sign-up record as a two-column grid: each row of the field list names a column,
 * and the second cell gets that column's value from the record, HTML-encoded and with e-mail
 * addresses made into mailto links. The key, table and class id are read from the query string by
 * position, so parameter order matters.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using DataAccess;
using Web.User;
using System.Text.RegularExpressions;

public partial class User_SignUpTableRecordDetail : UserPageBase
{
    #region 属性
    /// <summary>
    /// Read from the first query-string value by position; a missing or non-numeric value gives 0,
    /// which stops Page_Load from loading.
    /// </summary>
    private int PkId
    {
        get
        {
            try
            {
                return Convert.ToInt32(Request.QueryString[0]);
            }
            catch
            {
                return 0;
            }
        }
    }
    private string TableName
    {
        get
        {
            try
            {
                return Request.QueryString[1];
            }
            catch
            {
                return string.Empty;
            }
        }
    }
    private int bigClassId
    {
        get
        {
            try
            {
                return Convert.ToInt32(Request.QueryString[2].ToString());
            }
            catch
            {
                return 0;
            }
        }
    }
    #endregion
    #region 事件
    protected void Page_Load(object sender, EventArgs e)
    {
        CheckSession();
        if (!IsPostBack)
        {
            // The grid is filled only on first load and only when both the key and the table name
            // are present.
            if (PkId != 0 && TableName != string.Empty)
            {
                init();
            }
        }
    }
    #endregion
    #region 方法
    private void init()
    {
        DataSet dsGv = new GetData().SignUpBuildFieldByTableName(TableName);
        DataSet ds = new GetData().SignUpTableByPkId(PkId, TableName);
        // Only the first returned row is used; every grid row takes its value from this one
        // record.
        DataRow drValue = ds.Tables[0].Rows[0];

        gvSignUp.DataSource = dsGv;
        gvSignUp.DataBind();
        foreach (GridViewRow dv in gvSignUp.Rows)
        {

            // The first data key of each grid row is the column name used to look up the value in
            // drValue.
            string name = System.Convert.ToString(gvSignUp.DataKeys[dv.RowIndex].Values[0].ToString());//得到name

            string nameField = System.Convert.ToString(gvSignUp.DataKeys[dv.RowIndex].Values[1]);

            // Encoding happens before links are added, so stored markup shows as text while the
            // anchors added next stay live HTML.
            string Value = Server.HtmlEncode(drValue[name].ToString());

            EmailShowClick(ref Value);

            dv.Cells[1].Text = Value;
        }

    }
    private void EmailShowClick(ref string Value)
    {
        //匹配Email地址的正则表达式 
        string re = "\\w+([-+.]\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*";

        //编译正则表达式 
        Regex r = new Regex(re);

        //开始匹配 
        for (Match m = r.Match(Value); m.Success; m = m.NextMatch())
        {
            Value = Value.Replace(m.Value, "<a class=\"RecordDetailEmail\" href='mailto:" + m.Value + "'>" + m.Value + "</a>");
        }

    }
    #endregion
}
