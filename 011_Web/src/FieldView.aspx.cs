/*
 * Edits one field definition of a sign-up form. On first load a nonzero PkId loads the stored row
 * and fills the controls; on save, add_Click checks the display type against the column type and
 * size, and saveRow rejects a name used by another field of the same table before writing the row
 * back and logging. tableName is kept only for the current request and is set by
 * CheckSignUpRelation, which initControl and CheckExistField each call before reading it. The date
 * checkbox and type handlers keep txtShowValue in step with the system-time marker text.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Data.SqlClient;
using DataAccess;

public class User_FieldView : Web.User.UserPageBase
{
    protected string tableName;
    protected HtmlForm form1;
    protected ScriptManager scriptManager1;
    protected TextBox txtName;
    protected RequiredFieldValidator RequiredFieldValidator1;
    protected DropDownList ddlType;
    protected TextBox txtSize;
    protected RequiredFieldValidator RequiredFieldValidator3;
    protected RangeValidator RangeValidator1;
    protected TextBox txtShowName;
    protected RequiredFieldValidator RequiredFieldValidator2;
    protected DropDownList ddlShowType;
    protected UpdatePanel upd1;
    protected TextBox txtShowValue;
    protected CheckBox ckbSystemDate;
    protected DropDownList ddlAllowNull;
    protected DropDownList ddlIsOnly;
    protected TextBox txtShowComments;
    protected Label lbIsAddMark;
    protected DropDownList ddlIsAddMark;
    protected Label lbMarkField;
    protected DropDownList ddlMarkField;
    protected Button add;
    protected Label labMsg;

    protected void Page_Load(object sender, EventArgs e)
    {
        CheckSession();
        if (!IsPostBack)
        {
            if (PkId != 0)//修改
            {
                // Clears the texts and locks the name first, so init fills the controls from blank
                // values.
                revert();
                init();
            }
        }
    }

    //还原所有选项
    private void revert()
    {
        txtName.ReadOnly = true;
        txtName.Text = "";
        txtSize.Text = "";
        txtShowName.Text = "";
        txtShowComments.Text = "";
        txtShowValue.Enabled = true;
        txtShowValue.Text = "";
        ckbSystemDate.Checked = false;
        ckbSystemDate.Visible = false;
    }

    private void init()
    {
        DataSet ds = new DataSet();
        GetData sql = new GetData();
        ds = sql.SignUpBuildFieldByPkId(pkId);
        DataRow dr = ds.Tables["table"].Rows[0];
        // Image-upload fields show the watermark controls and get their option added to
        // ddlShowType, so the SelectedValue set below can find it; other types hide the watermark
        // controls.
        if (dr["ShowType"].ToString() == "图片上传")
        {
            initControl();
            ddlShowType.Items.Add(new ListItem("图片上传", "图片上传"));

            //加盖用户名水印
            try
            {
                // Setting SelectedValue to a value that is not in the list throws, so an unmatched
                // stored value leaves nothing selected instead of failing the page.
                ddlIsAddMark.SelectedValue = dr["IsAddMark"].ToString();
            }
            catch
            {
                ddlIsAddMark.SelectedIndex = -1;
            }

            try
            {
                ddlMarkField.SelectedValue = dr["AddMarkField"].ToString();
            }
            catch
            {
                ddlMarkField.SelectedIndex = -1;
            }

        }
        else
        {
            noinitControl();
        }

        txtName.Text = dr["Name"].ToString();
        ddlType.SelectedValue = dr["Type"].ToString();
        txtSize.Text = dr["Size"].ToString();
        ddlAllowNull.SelectedValue = dr["AllowNull"].ToString();


        txtShowName.Text = dr["ShowName"].ToString();

        // An unmatched stored ShowType is ignored and the dropdown keeps its current selection.
        try
        {
            ddlShowType.SelectedValue = dr["ShowType"].ToString();
        }
        catch
        {

        }

        txtShowValue.Text = dr["ShowValue"].ToString();
        // A datetime column shows the checkbox, and a stored value equal to the marker text checks
        // it and locks the textbox, as ckbSystemDate_CheckedChanged does.
        if (ddlType.SelectedValue == "datetime")
        {
            ckbSystemDate.Visible = true;
            if (txtShowValue.Text == "系统当前时间")
            {
                ckbSystemDate.Checked = true;
                txtShowValue.Enabled = false;
            }
        }


        txtShowComments.Text = dr["ShowComments"].ToString();
        ddlIsOnly.SelectedValue = dr["IsOnly"].ToString();

        // The name box is disabled in both branches; system fields also lock the type and the
        // display type.
        if (dr["IsSystem"].ToString() == "1")
        {
            txtName.Enabled = false;
            ddlType.Enabled = false;
            ddlShowType.Enabled = false;
        }
        else
        {
            txtName.Enabled = false;
            ddlType.Enabled = true;
            txtSize.Enabled = true;
            ddlShowType.Enabled = true;
        }
    }

    protected void ckbSystemDate_CheckedChanged(object sender, EventArgs e)
    {
        if (ckbSystemDate.Checked)
        {
            txtShowValue.Enabled = false;
            txtShowValue.Text = "系统当前时间";
        }
        else
        {
            txtShowValue.Enabled = true;
            txtShowValue.Text = "";
        }
    }

    /// <summary>
    /// Leaving datetime also clears the checkbox and the value, so the marker text can't stay on a
    /// non-date column.
    /// </summary>
    protected void ddlType_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlType.SelectedValue == "datetime")
        {
            ckbSystemDate.Visible = true;
        }
        else
        {
            ckbSystemDate.Checked = false;
            ckbSystemDate.Visible = false;
            txtShowValue.Text = "";
            txtShowValue.Enabled = true;
        }
    }

    private void noinitControl()
    {
        lbIsAddMark.Visible = false;
        lbMarkField.Visible = false;
        ddlIsAddMark.Visible = false;
        ddlMarkField.Visible = false;
    }

    private void initControl()
    {
        // Runs first because the binding below needs tableName.
        CheckSignUpRelation();//初始化

        lbIsAddMark.Visible = true;
        lbMarkField.Visible = true;
        ddlIsAddMark.Visible = true;
        ddlMarkField.Visible = true;

        GetData open = new GetData();
        DataSet ds = open.SignUpBuildFieldByTableName(tableName);
        DataView dv = ds.Tables[0].DefaultView;
        // Only single- and multi-line text fields can be the watermark source; ShowName is shown
        // and Name is stored.
        dv.RowFilter = "ShowType = '单行文本框' or ShowType = '多行文本框'";

        ddlMarkField.DataSource = dv;
        ddlMarkField.DataTextField = "ShowName";
        ddlMarkField.DataValueField = "Name";
        ddlMarkField.DataBind();
    }

    /// <summary>
    /// 获取指定字符串按UTF-8编码的字节长度
    /// </summary>
    /// <param name="str">要获取长度的字符串</param>
    /// <returns></returns>
    private int GetStringLength(string str)
    {

        // Counts bytes, not characters: "ab" gives 2 and each Chinese character gives 3.
        System.Text.Encoding gb2312 = System.Text.Encoding.GetEncoding("utf-8");

        int length = gb2312.GetByteCount(str);
        return length;
    }
    //检测报名数据表是否存在
    private void CheckSignUpRelation()
    {
        GetData get = new GetData();
        DataSet ds = new DataSet();
        ds = get.SignUpRelationByBigClassId(bigClassId);

        //如果报名字段表不存在则创建
        if (ds.Tables[0].Rows.Count == 0)
        {
            // With no row for bigClassId, a row is built and saved; for example, bigClassId 12
            // gives TableName SignUp_12, which is used at once.
            DataRow dr = ds.Tables[0].NewRow();
            dr["PkId"] = 0;
            dr["BigClassId"] = bigClassId;
            dr["TableName"] = "SignUp_" + bigClassId.ToString();

            ModifyData sql = new ModifyData();
            sql.SignUpRelation(dr);

            tableName = dr["TableName"].ToString();
        }
        else
        {
            tableName = ds.Tables[0].Rows[0]["TableName"].ToString();
        }
        ds.Dispose();
    }

    protected void add_Click(object sender, EventArgs e)
    {
        // The first failing check sets labMsg and returns before anything is saved; multi-select
        // needs a varchar column with a size of at least 2.
        if (ddlShowType.SelectedValue == "多选框")
        {
            if (ddlType.SelectedValue.ToLower() != "varchar")
            {
                labMsg.Text = "当显示类型为“多选框”时，字段类型必须为“文本型”";
                return;
            }
            if (Convert.ToInt32(txtSize.Text.Trim()) < 2)
            {
                labMsg.Text = "当显示类型为“多选框”时，字段大小必须大于2";
                return;
            }
        }
        else if (ddlShowType.SelectedValue == "下拉框")
        {

            if (ddlType.SelectedValue.ToLower() != "varchar")
            {
                labMsg.Text = "当显示类型为“下拉框”时，字段类型必须为“文本型”";
                return;
            }

            // The options are split on '|', and the longest in UTF-8 bytes must fit txtSize; for
            // example, "ab|中文" gives 2 and 6, so size 5 is rejected with a message asking for 6.
            string[] values = txtShowValue.Text.Split('|');

            int length = 0;
            foreach (string value in values)
            {
                if (GetStringLength(value) > length)
                {
                    length = GetStringLength(value);
                }
            }
            if (length > Convert.ToInt32(txtSize.Text.Trim()))
            {
                labMsg.Text = "字段长度必须大于等于" + length;
                return;
            }
        }
        if (!saveRow(PkId))
        {
            return;
        }
        labMsg.Text = "保存成功(...1秒后自动关闭)！";
        // After the postback renders, the client function delayClose gets menuId and bigClassId.
        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "delayClose(" + menuId + "," + bigClassId + ");", true);
    }
    //添加/修改 操作
    private bool saveRow(int pkId)
    {
        if (CheckExistField(pkId))
        {
            labMsg.Text = "名称为“" + txtName.Text.Trim() + "”的字段名已经存在，请重新命名！";
            return false;
        }

        // Reloads the stored row and overwrites only the columns below, so other columns keep
        // their stored values; the watermark columns are written even while their dropdowns are
        // hidden.
        DataSet ds = new DataSet();
        GetData sql = new GetData();
        ds = sql.SignUpBuildFieldByPkId(pkId);
        DataRow dr = ds.Tables["table"].Rows[0];
        dr["Name"] = txtName.Text.Trim();
        dr["Type"] = ddlType.SelectedValue;
        dr["Size"] = txtSize.Text.Trim();

        dr["ShowName"] = txtShowName.Text.Trim();
        dr["ShowType"] = ddlShowType.SelectedValue;
        dr["ShowValue"] = txtShowValue.Text.Trim();
        dr["ShowComments"] = txtShowComments.Text.Trim();

        dr["AllowNull"] = ddlAllowNull.SelectedValue;
        dr["IsOnly"] = ddlIsOnly.SelectedValue;


        dr["IsAddMark"] = ddlIsAddMark.SelectedValue;
        dr["AddMarkField"] = ddlMarkField.SelectedValue;

        ModifyData save = new ModifyData();
        save.SignUpBuildField(dr);

        //操作日志
        SetOperationLog("自定义表单管理：编辑字段", "操作成功", "编辑字段：" + txtName.Text, 1);
        return true;
    }

    //检测是否已经存在字段名
    private bool CheckExistField(int pkId)
    {
        bool exist = false;
        //添加
        if (pkId == 0)
        {
            exist = true;
        }
        else//编辑状态检测，列排除自己
        {
            CheckSignUpRelation();

            DataSet ds = new DataSet();
            GetData sql = new GetData();
            ds = sql.SignUpBuildFieldByTableName(tableName);
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                // Trimmed names must match exactly, and the row with this pkId is skipped; for
                // example, editing PkId 5 to "Age" while PkId 8 is "Age" reports a duplicate.
                if (dr["Name"].ToString().Trim() == txtName.Text.Trim() && dr["PkId"].ToString().Trim() != pkId.ToString())
                {
                    exist = true;
                    break;
                }
            }
        }

        return exist;
    }

    /// <summary>
    /// The ids are read by query-string position, not by key: menuId is index 0, bigClassId index 1
    /// and PkId index 2; a missing or non-numeric entry gives 0.
    /// </summary>
    protected int PkId
    {
        get
        {
            try
            {
                return Convert.ToInt32(Request.QueryString[2]);
            }
            catch
            {
                return 0;
            }
        }
    }

    protected int bigClassId
    {
        get
        {
            try
            {
            return Convert.ToInt32(Request.QueryString[1]);
            }
            catch
            {
                return 0;
            }
        }
    }

    protected int menuId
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
}
