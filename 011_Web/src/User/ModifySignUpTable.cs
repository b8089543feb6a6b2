/*
 * Builds an editable form for one stored record of a sign-up table whose fields are defined as
 * data, and writes the edits back. The field definitions for the current big class give the table
 * name and one grid row per field. init binds those definitions to the grid, loads each row's own
 * definition, and has GenerateControl put an input control, prefilled from the stored record, into
 * that row's second cell. On submit, ok_Click calls saveRow. saveRow reloads the same definitions
 * and record, reads each control back by grid row index and field name, and saves the row through
 * ModifyData. Controls are rebuilt on every request, postbacks included, and rows must come out in
 * the same order each time, or saveRow's lookups miss.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DataAccess;
using SystemFramework;
using Common;

namespace Web.User
{
    public class ModifySignUpTable : UserPageBase
    {
        public int fileId;
        /// <summary>
        /// Filled by authorizationUser from menuId when the page loads.
        /// </summary>
        private bool canManage;

        protected HtmlForm addNews;
        protected GridView gvSignUp;
        protected Button ok;
        protected Label labMsg;

        /// <summary>
        /// Set by init and read by GenerateControl to build upload URLs; saveRow uses its own local
        /// copy instead.
        /// </summary>
        private string tableName = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            authorizationUser(menuId, ref canManage);

            // init has no IsPostBack guard, so the generated controls exist again on a postback
            // and ok_Click can find them by ID with the submitted values.
            if (pkId != 0)
            {
                init();
            }
            else
            {
                alert("传入的参数有误！");
            }
        }

        private void init()
        {
            GetData g = new GetData();
            DataSet ds = new DataSet();
            // One row per field of the table; the first row's TableName names the backing table,
            // so a big class with no field rows throws on Rows[0].
            ds = g.SignUpBuildFieldByBigClassId(bigClassId);

            tableName = ds.Tables[0].Rows[0]["TableName"].ToString();

            // drv holds the record's current stored values, which GenerateControl receives one
            // column at a time, looked up by each definition's Name.
            DataSet dsforvalue = new GetData().SignUpTableByPkId(pkId, tableName);
            DataRow drv = dsforvalue.Tables[0].Rows[0];//存放表单原始数据

            gvSignUp.DataSource = ds;
            // PkId as the data key lets each grid row give back the key of the field definition it
            // was bound from.
            gvSignUp.DataKeyNames = new string[] { "PkId" };

            gvSignUp.DataBind();

            foreach (GridViewRow gvRow in gvSignUp.Rows)
            {
                int allowNull = 0;
                string showName = "";
                string type = "";

                int pk = Convert.ToInt32(gvSignUp.DataKeys[gvRow.RowIndex].Value.ToString());

                // Each row's definition is queried again by its key, so a form with n fields makes
                // n extra queries.
                DataSet dsType = new GetData().SignUpBuildFieldByPkId(pk);

                DataRow dr = dsType.Tables[0].Rows[0];

                allowNull = Convert.ToInt32(dr["AllowNull"].ToString());
                showName = dr["ShowName"].ToString();
                type = dr["Type"].ToString();

                // Size and IsOnly are parsed from text here, so a non-numeric value in either
                // column throws a FormatException and stops the page.
                GenerateControl(dr["ShowType"].ToString(),
                                dr["ShowValue"].ToString(),
                                dr["Name"].ToString(),
                                Convert.ToInt32(dr["Size"].ToString()),
                                drv[dr["Name"].ToString()].ToString(),
                                Convert.ToInt32(dr["IsOnly"].ToString()),
                                allowNull,
                                showName,
                                type,
                                gvRow);
            }

            // Errors from every validator in group SignUp appear together in one message box
            // instead of inline, since ShowSummary is off.
            ValidationSummary validSumm = new ValidationSummary();
            validSumm.ID = "valid";
            validSumm.ShowMessageBox = true;
            validSumm.ShowSummary = false;
            validSumm.ValidationGroup = "SignUp";
            gvSignUp.Controls.Add(validSumm);

        }

        /// <summary>
        /// type is the ShowType that picks the control kind and type1 is the column's data type;
        /// the input control's ID is the field name, which saveRow passes to FindControl.
        /// </summary>
        private void GenerateControl(string type, string showValue, string name, int size, string value, int isOnly, int allowNull, string showName, string type1, GridViewRow row)
        {
            // Options come as one string split on '|', e.g. "A|B|C" gives three entries, used by
            // the drop-down and checkbox cases.
            string[] str = showValue.Split('|');

            switch (type)
            {
                case "单行文本框":
                    TextBox tb = new TextBox();
                    tb.ID = name;
                    tb.EnableViewState = true;

                    // Width is one column per 8 units of Size: Size 400 gives 50, Size 80 gives 10
                    // and is raised to 20, and any Size of 3360 or more is capped at 420.
                    int tbLength = (int)(size / 8.0);

                    if (tbLength < 20) tbLength = 20;
                    else if (tbLength > Convert.ToInt32(350 * 1.2)) tbLength = Convert.ToInt32(350 * 1.2);

                    tb.Columns = tbLength;

                    tb.Text = value;

                    // IsOnly 1 shows the value but blocks editing.
                    if (isOnly == 1)
                        tb.ReadOnly = true;

                    row.Cells[1].Controls.Add(tb);

                    // AllowNull 0 adds a required-field check; the "require" prefix keeps its ID
                    // apart from the text box ID, and the SignUp group ties it to the summary.
                    if (allowNull == 0)
                    {
                        RequiredFieldValidator rfv = new RequiredFieldValidator();
                        rfv.ID = "require" + name;
                        rfv.ErrorMessage = "“" + showName + "”不能为空！";
                        rfv.Text = "*";
                        rfv.ControlToValidate = name;
                        rfv.ValidationGroup = "SignUp";
                        row.Cells[1].Controls.Add(rfv);
                    }

                    // A column whose type is "int", in any letter case, also gets an integer check
                    // between -999999999 and 999999999.
                    if (type1.ToLower() == "int")
                    {
                        RangeValidator rv = new RangeValidator();
                        rv.ID = "range" + name;
                        rv.ErrorMessage = "“" + showName + "”只能为数字！";
                        rv.Text = "*";
                        rv.ControlToValidate = name;
                        rv.Type = ValidationDataType.Integer;
                        rv.MinimumValue = "-999999999";
                        rv.MaximumValue = "999999999";
                        rv.ValidationGroup = "SignUp";

                        row.Cells[1].Controls.Add(rv);
                    }

                    break;

                case "多行文本框":
                    TextBox mtb = new TextBox();
                    mtb.ID = name;

                    // The multi-line box divides the width by a further 3, e.g. Size 1200 gives
                    // 1200/8/3 = 50 columns, with the same 20 to 420 limits.
                    int mtbLength = (int)(size / 8.0 / 3.0);

                    if (mtbLength < 20) mtbLength = 20;
                    else if (mtbLength > Convert.ToInt32(350 * 1.2)) mtbLength = Convert.ToInt32(350 * 1.2);

                    mtb.Columns = mtbLength;
                    mtb.Text = value;
                    mtb.TextMode = TextBoxMode.MultiLine;
                    mtb.Rows = 5;

                    row.Cells[1].Controls.Add(mtb);

                    if (allowNull == 0)
                    {
                        RequiredFieldValidator rfv = new RequiredFieldValidator();
                        rfv.ID = "require" + name;
                        rfv.ErrorMessage = "“" + showName + "”不能为空！";
                        rfv.Text = "*";
                        rfv.ControlToValidate = name;
                        rfv.ValidationGroup = "SignUp";
                        row.Cells[1].Controls.Add(rfv);
                    }

                    if (type1.ToLower() == "int")
                    {
                        RangeValidator rv = new RangeValidator();
                        rv.ID = "range" + name;
                        rv.ErrorMessage = "“" + showName + "”只能为数字！";
                        rv.Text = "*";
                        rv.ControlToValidate = name;
                        rv.Type = ValidationDataType.Integer;
                        rv.MinimumValue = "-999999999";
                        rv.MaximumValue = "999999999";
                        rv.ValidationGroup = "SignUp";

                        row.Cells[1].Controls.Add(rv);
                    }

                    break;

                case "下拉框":
                    DropDownList ddl = new DropDownList();
                    ddl.ID = name;

                    // Each option becomes an item whose text and value are the same string.
                    for (int i = 0; i < str.Length; i++)
                    {
                        ddl.Items.Add(new ListItem(str[i], str[i]));
                    }
                    // Setting SelectedValue to a value missing from the items throws; the catch
                    // reports the field in labMsg, still adds the list, and returns.
                    try
                    {
                        ddl.SelectedValue = value;
                    }
                    catch
                    {
                        labMsg.Text = "字段“"+name+"”下拉框中的数据项与对应的数据库数据不符，请检验！";
                        row.Cells[1].Controls.Add(ddl);
                        return;
                    }

                    row.Cells[1].Controls.Add(ddl);

                    break;

                case "多选框":
                    Hashtable hs = new Hashtable();

                    // The stored value is a run of text[marker] pieces as saveRow writes them:
                    // "A[是]B[否]" splits on ']' into "A[是", "B[否" and a trailing empty piece, which
                    // the Length - 1 bound skips.
                    string[] str1 = value.Split(']');

                    for (int i = 0; i < str1.Length - 1; i++)
                    {
                        string[] str2 = str1[i].Split('[');

                        // The part after '[' is the marker, keyed by position, so hs becomes {0:
                        // 是, 1: 否}; a piece with no '[' throws here.
                        hs.Add(i, str2[1]);
                    }

                    Panel pnl = new Panel();
                    // The panel takes the field name as its ID so saveRow can find it; each
                    // checkbox ID adds its position.
                    pnl.ID = name;

                    for (int i = 0; i < str.Length; i++)
                    {
                        CheckBox cb = new CheckBox();
                        cb.ID = name + i.ToString();
                        cb.Text = str[i].ToString();
                        // A box is checked only when the stored marker at the same position is 是;
                        // positions with no stored marker give null and stay unchecked.
                        cb.Checked = hs[i] != null && hs[i].ToString() == "是" ? true : false;

                        pnl.Controls.Add(cb);
                    }

                    row.Cells[1].Controls.Add(pnl);

                    break;

                case "图片上传":
                case "附件上传":

                    // Upload fields are shown, not edited: no input control is made, and saveRow
                    // has no case for them, so the stored file name is kept.
                    string strExt = System.IO.Path.GetExtension(value);

                    // The file's extension is checked against Config.picType; a match is shown as
                    // an image, anything else as a link.
                    if (IsExt(strExt, Common.Config.picType))
                    {

                        Image img = new Image();
                        img.ID = "img" + name;

                        // Uploaded files sit in a folder named after the backing table, under
                        // Images/SignUpUploadFiles.
                        img.ImageUrl = "../Images/SignUpUploadFiles/" + tableName + "/" + value;
                        img.Height = 130;
                        img.Width = 108;

                        row.Cells[1].Controls.Add(img);
                    }
                    else
                    {
                        HyperLink hl = new HyperLink();
                        hl.ID = "hl" + name;
                        hl.Text = value;
                        hl.NavigateUrl = "../Images/SignUpUploadFiles/" + tableName + "/" + value;
                        hl.Target = "_blank";

                        row.Cells[1].Controls.Add(hl);
                    }

                    break;

                // Show types not listed leave the row's input cell empty.
                default:

                    break;
            }
        }

        protected void ok_Click(object sender, EventArgs e)
        {
            // With pkId 0 no save is tried and success stays true, so the close script still
            // registers.
            bool success = true;

            if (pkId != 0)
            {
                saveRow(pkId,ref success);
            }

            // The pending rubbish file names are cleared whether or not the save worked.
            DelRubbishFile.RubbishFileNames = "";

            if (success)
            {
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "divClose(" + menuId.ToString() + "," + bigClassId.ToString() + ");", true);
            }
        }

        /// <summary>
        /// saveRow keeps no state from init; it queries the definitions and record again and
        /// changes drv in place before saving.
        /// </summary>
        private void saveRow(int pkId,ref bool success)
        {
            string tableName = "";

            GetData g = new GetData();
            DataSet ds = new DataSet();
            ds = g.SignUpBuildFieldByBigClassId(bigClassId);

            tableName = ds.Tables[0].Rows[0]["TableName"].ToString();

            DataSet dsforvalue = new GetData().SignUpTableByPkId(pkId, tableName);
            DataRow drv = dsforvalue.Tables[0].Rows[0];//存放表单原始数据

            
            // dsCount is the grid row index; it matches each definition only because init bound
            // the grid from the same query in the same order.
            int dsCount = 0;

            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                string name = dr["Name"].ToString(); //数据库字段名

                string showType = dr["ShowType"].ToString();

                string showName = dr["ShowName"].ToString();

                int allowNull = Convert.ToInt32(dr["AllowNull"].ToString());

                switch (showType)
                {
                    // FindControl looks in this grid row for the ID GenerateControl gave, which is
                    // the field name.
                    case "单行文本框":TextBox tb = (TextBox)gvSignUp.Rows[dsCount].FindControl(name);
                        // When AllowNull is not 1, blank or all-space input stops the save with a
                        // message, and no field is written.
                        if (allowNull != 1 && tb.Text.Trim() == string.Empty)
                        {
                            labMsg.Text = showName + "不能为空！";
                            success = false;
                            return;
                        }else
                        try
                        {
                            // Storing into the DataRow converts to the column's type, so text such
                            // as "abc" in an integer column throws and becomes the type-error
                            // message.
                            drv[name] = tb.Text.Trim();
                        }
                        catch
                        {
                            labMsg.Text = showName + "所填数据类型不正确！";
                            success = false;
                            return;
                        }
                        break;

                    case "多行文本框": TextBox mtb = (TextBox)gvSignUp.Rows[dsCount].FindControl(name);
                        if (allowNull != 1 && mtb.Text.Trim() == string.Empty)
                        {
                            labMsg.Text =showName + "不能为空！";
                            success = false;
                            return;
                        }else
                        try
                        {
                            drv[name] = mtb.Text.Trim();
                        }
                        catch
                        {
                            labMsg.Text = showName + "所填数据类型不正确！";
                            success = false;
                            return;
                        }
                        break;

                    case "下拉框": DropDownList ddl = (DropDownList)gvSignUp.Rows[dsCount].FindControl(name);
                        if (allowNull != 1 && ddl.SelectedValue.Trim() == string.Empty)
                        {
                            labMsg.Text = showName + "不能为空！";
                            success = false;
                            return;
                        }else
                        try
                        {
                            drv[name] = ddl.SelectedValue.Trim();
                        }
                        catch
                        {
                            labMsg.Text = showName + "所填数据类型不正确！";
                            success = false;
                            return;
                        }
                        break;

                    // Checkbox state is written back in the text[marker] form that GenerateControl
                    // parses.
                    case "多选框": Panel pnl = (Panel)gvSignUp.Rows[dsCount].FindControl(name);
                        try
                        {
                            string strpnl = "";

                            if (pnl.Controls.Count > 0)
                            {
                                // Rebuilds the string in panel order: A checked and B unchecked
                                // give "A[是]B[否]". An empty panel stores an empty string.
                                foreach (CheckBox cb in pnl.Controls)
                                {
                                    if (cb.Checked)
                                    {
                                        strpnl = strpnl + cb.Text + "[是]";
                                    }
                                    else
                                    {
                                        strpnl = strpnl + cb.Text + "[否]";
                                    }
                                }
                                drv[name] = strpnl;
                            }
                            else
                            {
                                drv[name] = "";
                            }
                        }
                        catch
                        {
                            labMsg.Text = showName+"所填数据类型不正确！";
                            success = false;
                            return;
                        }
                        break;

                    // Upload and unknown show types keep the values loaded from the database.
                    default:
                        break;
                }

                dsCount++;
            }

            try
            {
                ModifyData m = new ModifyData();
                // Any exception from the write turns into a failure message, and success is set to
                // false.
                m.SignUpTable(drv, tableName);

                labMsg.Text = "修改成功(...1秒后自动关闭)！";
                // delayClose closes the dialog after the success message has been shown.
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "delayClose(" + menuId.ToString() + "," + bigClassId.ToString() + ");", true);
            }
            catch
            {
                labMsg.Text = "修改失败，请联系管理员！";
                success = false;
            }
        }

        /// <summary>
        /// Three query values put the record key third, one value makes it the only value, and any
        /// other count gives 0, which both handlers treat as invalid. A non-numeric value throws.
        /// </summary>
        public int pkId
        {
            get
            {
                if (Request.QueryString.Count == 3)
                {
                    return Convert.ToInt32(Request.QueryString[2]);
                }
                else if (Request.QueryString.Count == 1)
                {
                    return Convert.ToInt32(Request.QueryString[0]);
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// The first query value; if it is missing or not numeric the result is 0. With a single
        /// query value this equals pkId.
        /// </summary>
        protected int bigClassId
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

        /// <summary>
        /// The second query value; if it is missing or not numeric the result is 0.
        /// </summary>
        protected int menuId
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

        /// <summary>
        /// Drops the leading dot and compares case-insensitively with each '|'-separated entry, so
        /// ".JPG" matches "jpg|gif". An empty extension makes Substring throw, so the result is
        /// false.
        /// </summary>
        private bool IsExt(string ext, string value)
        {
            bool isExt = false;

            try
            {
                ext = ext.Substring(1, ext.Length - 1);
            }
            catch
            {
                return false;
            }
            string[] strExt = value.Split('|');
            foreach (string str in strExt)
            {
                if (ext.ToLower() == str.ToLower())
                {
                    isExt = true;
                    break;
                }
            }
            return isExt;
        }
    }
}
