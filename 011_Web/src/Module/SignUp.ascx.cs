/*
 * Builds a sign-up form at run time from the field definitions stored for one big class, then
 * checks the posted values and writes them as one new row to the table those definitions name.
 * Page_Load reads the module's parameter text with getAparams and then calls init. init binds one
 * repeater item per field and has GenerateControl put a matching input, its validators and a
 * required-field star into each item's Panel1. btnSignUp_Click checks the verification code held
 * in session, walks the same field definitions in the same order, finds each input by repeater
 * index and field name, and fills a new DataRow, saving uploads to disk on the way. Several values
 * pass between these steps through session-backed properties, so init must run before the click
 * handler reads them.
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
using System.IO;

namespace Web.Module
{
    public partial class SignUp : ModuleBase
    {
        public string titlePic;
        /// <summary>
        /// Set by getAparams: 200 when the width parameter is "auto", otherwise its integer value.
        /// </summary>
        public int Width = 0;
        /// <summary>
        /// Primary key of the big class whose sign-up field definitions drive the form. It also
        /// suffixes the validation group name, so each form's validators stay separate.
        /// </summary>
        public int bigClassPkId = 0;
        public int num = 0;
        public string flagPic = "";//标志图片
        public string BgPic = "";//背景图片
        public int CurrentPage = 1;//当前页
        public int Department = 0;//部门
        public int PageSize = 1;//信息内容每页记录数
        public int layoutTemplateId = 0;
        protected string topMoreInfoImageVar = "";//查看更多图片URL
        protected string nsyName = "";
        /// <summary>
        /// Name of the target table, taken from the first field definition row in init.
        /// </summary>
        private string tableName = "";
        /// <summary>
        /// Runs on every request, postbacks included, so the dynamic inputs exist again with the
        /// same IDs before btnSignUp_Click looks them up. Parameters are read first because init
        /// needs bigClassPkId.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            getAparams();
            init();
        }
        private void init()
        {
            DataAccess.GetData getData = new DataAccess.GetData();
            System.Data.DataSet ds = new System.Data.DataSet();
            // Each row describes one input (Name, ShowType, ShowValue, Size, AllowNull, ShowName,
            // Type, ShowComments and the upload mark settings); the first row also carries the
            // target table name.
            ds = getData.SignUpBuildFieldByBigClassId(bigClassPkId);
            // With no definitions there is nothing to fill in, so the empty-form notice is shown
            // and the submit button hidden.
            if (ds.Tables[0].Rows.Count == 0)
            {
                noSignUp.Visible = true;
                btnSignUp.Visible = false;
                return;
            }
            tableName = ds.Tables[0].Rows[0]["TableName"].ToString();
            // The session-backed mark settings are reset before scanning, so a form without upload
            // fields does not keep values from an earlier form in the same session.
            IsAddMark = "";
            AddMarkField = "";
            System.Data.DataView dataView1 = new System.Data.DataView();
            dataView1.Table = ds.Tables["table"];
            foreach (DataRowView drv in dataView1)
            {
                // Only upload fields set the mark settings; if there are several upload fields,
                // the last one in view order wins.
                if (drv.Row["ShowType"].ToString().Trim() == "图片上传" || drv.Row["ShowType"].ToString().Trim() == "附件上传")
                {
                    IsAddMark = drv.Row["IsAddMark"].ToString();
                    AddMarkField = drv.Row["AddMarkField"].ToString();
                }
            }

            // Binding creates one repeater item per field row, in view order; the loop below
            // relies on item k matching row k.
            SignuRep.DataSource = dataView1;
            SignuRep.DataBind();

            int k = 0;
            foreach (System.Data.DataRowView drv in dataView1)
            {
                // Convert.ToInt32 throws on a non-numeric Size or AllowNull value, so those
                // columns must hold integers. AllowNull is 0 for a required field and 1 for an
                // optional one.
                GenerateControl(drv.Row["ShowType"].ToString().Trim(), drv.Row["ShowValue"].ToString(), drv.Row["Name"].ToString(), Convert.ToInt32(drv.Row["Size"].ToString()), Convert.ToInt32(drv.Row["AllowNull"].ToString()), drv.Row["ShowName"].ToString(), drv.Row["Type"].ToString(), SignuRep.Controls[k].FindControl("Panel1"), drv.Row["ShowComments"].ToString());
                k++;
            }
        }
        /// <summary>
        /// Adds the input for one field to the given container, using the field name as control ID
        /// so the click handler can find it again with FindControl. type is the ShowType label that
        /// picks the input kind; type1 is the column data type.
        /// </summary>
        private void GenerateControl(string type, string showValue, string name, int size, int allowNull, string showName, string type1, Control row, string showComments)
        {
            // ShowValue serves as the default text for text boxes and as a pipe-separated option
            // list for drop-downs and checkbox groups; for example "A|B|C" gives three options.
            string[] values = showValue.Split(new char[] { '|' });
            // Set when the field is required, so a star label is appended after the input.
            bool flag = false;
            switch (type)
            {
                case "单行文本框":
                    TextBox t = new TextBox();
                    t.ID = name;
                    t.EnableViewState = true;
                    t.Text = showValue;
                    row.Controls.Add(t);
                    // Required fields get a RequiredFieldValidator in this form's validation
                    // group. Display None means the validator shows no inline text; the notNull
                    // and msgName attributes are rendered on the input element.
                    if (allowNull == 0)
                    {
                        flag = true;
                        RequiredFieldValidator requireValidator = new RequiredFieldValidator();
                        requireValidator.ID = "require" + name;
                        requireValidator.ErrorMessage = "“" + showName + "”不能为空！";
                        requireValidator.Display = ValidatorDisplay.None;
                        requireValidator.ControlToValidate = name;
                        requireValidator.ValidationGroup = "SignUp_" + bigClassPkId;
                        row.Controls.Add(requireValidator);
                        t.Attributes.Add("notNull", "true");
                        t.Attributes.Add("msgName", showName);
                    }
                    // Integer columns accept only whole numbers from -999999999 to 999999999 on
                    // validation; "12" passes, while "1.5" or "abc" fails.
                    if (type1.ToLower() == "int")
                    {
                        RangeValidator rangeValidator = new RangeValidator();
                        rangeValidator.ID = "range" + name;
                        rangeValidator.ErrorMessage = "“" + showName + "”只能为数字！";
                        rangeValidator.Display = ValidatorDisplay.None;
                        rangeValidator.ControlToValidate = name;
                        rangeValidator.Type = ValidationDataType.Integer;
                        rangeValidator.MinimumValue = "-999999999";
                        rangeValidator.MaximumValue = "999999999";
                        rangeValidator.ValidationGroup = "SignUp_" + bigClassPkId;
                        row.Controls.Add(rangeValidator);
                    }
                    // For date columns whose default is the literal "系统当前时间", the box is prefilled
                    // with today's date in yyyy/MM/dd form instead of that literal.
                    if (type1.ToLower() == "datetime" && showValue == "系统当前时间")
                    {
                        t.Text = DateTime.Now.ToString("yyyy/MM/dd");
                    }
                    break;
                // Uses the same validators and defaults as the single-line case, but renders as an
                // 80-pixel-high multi-line box.
                case "多行文本框":
                    TextBox te = new TextBox();
                    te.ID = name;
                    te.Text = showValue;
                    te.TextMode = TextBoxMode.MultiLine;
                    te.Rows = 0;//只写一行，否则高度变成6行了
                    te.Height = Unit.Pixel(80);
                    row.Controls.Add(te);
                    if (allowNull == 0)
                    {
                        flag = true;
                        RequiredFieldValidator requireValidator = new RequiredFieldValidator();
                        requireValidator.ID = "require" + name;
                        requireValidator.ErrorMessage = "“" + showName + "”不能为空！";
                        requireValidator.Display = ValidatorDisplay.None;
                        requireValidator.ControlToValidate = name;
                        requireValidator.ValidationGroup = "SignUp_" + bigClassPkId;
                        row.Controls.Add(requireValidator);
                        te.Attributes.Add("notNull", "true");
                        te.Attributes.Add("msgName", showName);
                    }
                    if (type1.ToLower() == "int")
                    {
                        RangeValidator rangeValidator = new RangeValidator();
                        rangeValidator.ID = "range" + name;
                        rangeValidator.ErrorMessage = "“" + showName + "”只能为数字！";
                        rangeValidator.Display = ValidatorDisplay.None;
                        rangeValidator.ControlToValidate = name;
                        rangeValidator.Type = ValidationDataType.Integer;
                        rangeValidator.MinimumValue = "-999999999";
                        rangeValidator.MaximumValue = "999999999";
                        rangeValidator.ValidationGroup = "SignUp_" + bigClassPkId;
                        row.Controls.Add(rangeValidator);
                    }
                    if (type1.ToLower() == "datetime" && showValue == "系统当前时间")
                    {
                        te.Text = DateTime.Now.ToString("yyyy/MM/dd");
                    }
                    break;
                // Each pipe-separated value becomes an option whose text and value are the same;
                // an empty ShowValue still yields one empty option.
                case "下拉框":
                    DropDownList d = new DropDownList();
                    d.ID = name;
                    for (int j = 0; j < values.Length; j++)
                    {
                        d.Items.Add(new ListItem(values[j], values[j]));
                    }
                    d.SelectedIndex = -1;
                    row.Controls.Add(d);
                    break;
                // A panel with the field name as ID holds one checkbox per option, with IDs made
                // of the name plus the index (name0, name1, ...). The click handler reads them
                // back by iterating the panel.
                case "多选框":
                    Panel p = new Panel();
                    p.ID = name;
                    for (int j = 0; j < values.Length; j++)
                    {
                        CheckBox check = new CheckBox();
                        check.ID = name + j.ToString();
                        check.Text = values[j].ToString();
                        p.Controls.Add(check);
                    }
                    row.Controls.Add(p);
                    break;
                // Both upload kinds use the same file input and the same required check.
                case "图片上传":
                case "附件上传":
                    FileUpload fu = new FileUpload();
                    fu.ID = name;
                    row.Controls.Add(fu);
                    if (allowNull == 0)
                    {
                        flag = true;
                        RequiredFieldValidator requireValidator = new RequiredFieldValidator();
                        requireValidator.ID = "require" + name;
                        requireValidator.ErrorMessage = "“" + showName + "”不能为空！";
                        requireValidator.Display = ValidatorDisplay.None;
                        requireValidator.ControlToValidate = name;
                        requireValidator.ValidationGroup = "SignUp_" + bigClassPkId;
                        row.Controls.Add(requireValidator);
                        fu.Attributes.Add("notNull", "true");
                        fu.Attributes.Add("msgName", showName);
                    }
                    break;
            }
            if (flag)
            {
                Label lab = new Label();
                lab.Text = "*";
                lab.CssClass = "nsy-star-tip";
                row.Controls.Add(lab);
            }
        }

        /// <summary>
        /// Parses the module's parameter text into a hashtable with getAparamsBase. Keys read with
        /// ToString must be present, since a missing key gives null and the call throws;
        /// Convert.ToInt32 on a missing key gives 0.
        /// </summary>
        private void getAparams()
        {
            Hashtable ht = getAparamsBase(itemParameters.Text.Trim());
            // For example width=auto gives 200 and width=350 gives 350.
            if (ht["width"].ToString() == "auto")
            {
                Width = 200;
            }
            else
            {
                Width = Convert.ToInt32(ht["width"]);
            }
            bigClassPkId = Convert.ToInt32(ht["bigClassId"]);
            num = Convert.ToInt32(ht["recorderNum"]);
            layoutTemplateId = Convert.ToInt32(ht["layoutTemplateId"]);
            topMoreInfoImageVar = ht["topMoreInfoImageVar"].ToString();
            CurrentPage = Convert.ToInt32(ht["currentPage"].ToString());
            PageSize = Convert.ToInt32(ht["pageSize"].ToString());
            nsyName = ht["name"].ToString();
        }

        /// <summary>
        /// Handles submit in this order: verification code first, then per-field checks and row
        /// building, then the optional text mark on an uploaded image, then the save.
        /// </summary>
        protected void btnSignUp_Click(object sender, EventArgs e)
        {
            // An empty code is rejected before the session is touched, so the stored code stays
            // for the next try.
            if (VerifyCode.Text.Trim().ToString() == "")
            {
                submiterror.Text = "请输入验证码！";
                return;
            }
            if (Session["u_verifycode"] != null)
            {
                // The comparison ignores case, so "aB3d" matches a stored "AB3D".
                if (string.Compare(Session["u_verifycode"].ToString(), VerifyCode.Text.Trim().ToString(), true) != 0)
                {
                    submiterror.Text = "验证码错误。";
                    return;
                }
            }
            else
            {
                // No stored code means it expired or was never issued; the box is cleared so the
                // user must enter a fresh one.
                submiterror.Text = "验证码已过期。";
                VerifyCode.Text = "";
                return;
            }
            // The code is removed once matched, so every later submit needs a new one, even if
            // this submit fails the field checks below.
            Session.Remove("u_verifycode");
            string table = "";
            // Parameters and field definitions are read again here instead of being reused from
            // init. The upload session values are reset so that only files from this submit count.
            getAparams();
            ImageFileName = "";
            UploadFieldName = "";
            DataAccess.GetData getData = new DataAccess.GetData();
            System.Data.DataSet ds = new System.Data.DataSet();
            ds = getData.SignUpBuildFieldByBigClassId(bigClassPkId);
            // Needs at least one field row; init hides the submit button when there are none.
            table = ds.Tables[0].Rows[0]["TableName"].ToString();
            DataAccess.ModifyData modifyData = new DataAccess.ModifyData();
            // Queried with PkId 0 only to obtain the table's schema, so NewRow gives a row with
            // the right columns and types.
            DataSet dss = new DataAccess.GetData().SignUpTableByPkId(0, table);
            DataRow row1 = dss.Tables[0].NewRow();
            // i indexes repeater items and must advance once per field row so it stays aligned
            // with the items bound in init.
            int i = 0;

            foreach (DataRow row in ds.Tables[0].Rows)
            {
                string filedName = row["Name"].ToString(), type = row["Type"].ToString(), showType = row["ShowType"].ToString(), showName = row["ShowName"].ToString();
                int allowNull = Convert.ToInt32(row["AllowNull"].ToString()), IsOnly = Convert.ToInt32(row["IsOnly"].ToString());

                switch (showType)
                {
                    case "单行文本框":
                    case "多行文本框":
                        TextBox t = (TextBox)SignuRep.Controls[i].FindControl(filedName);
                        // An AllowNull other than 1 marks a required field; text of only
                        // whitespace counts as empty.
                        if (allowNull != 1)
                        {
                            if (t.Text.Trim() == string.Empty)
                            {
                                alert(showName + "不能为空！");
                                return;
                            }
                        }
                        // Unique varchar fields are looked up in the target table first; any
                        // existing row with the same trimmed value stops the submit.
                        if (type.ToLower() == "varchar" && IsOnly == 1)
                        {
                            if (IsExistFiledValue(table, filedName, t.Text.Trim()))
                            {
                                alert(showName + "输入已经存在！");
                                return;
                            }
                            else
                            {
                                // Assigning to a typed DataRow column throws when the text cannot
                                // be converted, e.g. "abc" into an int column, and this is
                                // reported as a wrong data type.
                                try
                                {
                                    row1[filedName] = t.Text.Trim();
                                    // Captures the text of the field named by AddMarkField,
                                    // compared case-insensitively, for use as the image mark text.
                                    if (filedName.ToLower() == AddMarkField.ToLower())
                                    {
                                        FontMarkText = t.Text.Trim();
                                    }
                                }
                                catch
                                {
                                    alert(showName + "所填数据类型不正确！");
                                    return;
                                }
                            }
                        }
                        else
                        {
                            try
                            {
                                // An empty optional field is left unassigned, so the column keeps
                                // its default instead of getting an empty string that a numeric or
                                // date column would reject.
                                if (allowNull == 1 && t.Text.Trim() == "")
                                {
                                }
                                else
                                {
                                    row1[filedName] = t.Text.Trim();
                                }
                                if (filedName.ToLower() == AddMarkField.ToLower())
                                {
                                    FontMarkText = t.Text.Trim();
                                }
                            }
                            catch
                            {
                                alert(showName + "所填数据类型不正确！");
                                return;
                            }
                        }
                        break;
                    case "下拉框":
                        // The selected value is required unless AllowNull is 1.
                        DropDownList d = (DropDownList)SignuRep.Controls[i].FindControl(filedName);
                        if (allowNull != 1)
                        {
                            if (d.SelectedValue.Trim() == string.Empty)
                            {
                                alert(showName + "不能为空！");
                                return;
                            }
                        }
                        try
                        {
                            row1[filedName] = d.SelectedValue.Trim();
                        }
                        catch
                        {
                            alert(showName + "所填数据类型不正确！");
                            return;
                        }
                        break;
                    case "多选框":
                        Panel p = (Panel)SignuRep.Controls[i].FindControl(filedName);
                        try
                        {
                            // Every option is stored with its state; options A, B and C with only
                            // B ticked give "A[否]B[是]C[否]".
                            string checkStr = "";
                            if (p.Controls.Count > 0)
                            {
                                // foreach casts each child to CheckBox, which holds because
                                // GenerateControl put only checkboxes in this panel.
                                foreach (CheckBox c in p.Controls)
                                {
                                    if (c.Checked == true)
                                    {
                                        checkStr = checkStr + c.Text + "[是]";
                                    }
                                    else
                                    {
                                        checkStr = checkStr + c.Text + "[否]";
                                    }
                                }
                                row1[filedName] = checkStr;
                            }
                            else
                            {
                                row1[filedName] = "";
                            }
                        }
                        catch
                        {
                            alert(showName + "所填数据类型不正确！");
                            return;
                        }
                        break;
                    case "图片上传":
                    case "附件上传":
                        FileUpload f = (FileUpload)SignuRep.Controls[i].FindControl(filedName);
                        // A required upload must have a file; an optional one without a file
                        // leaves the column untouched and moves on to the next field.
                        if (allowNull != 1)
                        {
                            if (!f.HasFile)
                            {
                                alert(showName + "不能为空！");
                                return;
                            }
                        }
                        if (!f.HasFile)
                        {
                            break;
                        }
                        try
                        {
                            row1[filedName] = f.FileName.ToString();//图片控件中的值，为文件名（不包括路径）

                            // These session values record the last file handled, so with several
                            // upload fields only the last one can receive the text mark.
                            ImageFileName = f.FileName.ToString();
                            UploadFieldName = filedName;
                            //检查扩展名.
                            string sTmpFileName = f.PostedFile.FileName.ToLower();

                            //限制大小
                            if (f.PostedFile.ContentLength == 0)
                            {
                                alert(showName + "上传文件大小不能为0字节！！");
                                return;
                            }
                            // Path.GetExtension keeps the leading dot, e.g. ".jpg"; IsExt strips
                            // it before matching against the pipe-separated lists in
                            // Common.Config.
                            string sFileType = Path.GetExtension(f.PostedFile.FileName).Trim().ToLower();//得到文件类型
                            //限定上传图片文件的类型.
                            if (!IsExt(sFileType, Common.Config.picType) && !IsExt(sFileType, Common.Config.otherType))
                            {
                                alert(showName + "提示：\\r\\n请选择一个有效的文件，\\r\\n支持的格式有（" + Common.Config.picType.ToString() + "|" + Common.Config.otherType.ToString() + "）！");
                                return;
                            }
                            //限制上传图片文件大小.
                            if (IsExt(sFileType, Common.Config.picType))
                            {
                                // Size is compared in whole kilobytes by integer division, so
                                // 150000 bytes count as 146 KB, and a limit of 0 turns the check
                                // off. Extensions in the image list use picSize; all others use
                                // otherSize.
                                if (f.PostedFile.ContentLength / 1024 > Common.Config.picSize && Common.Config.picSize != 0)
                                {
                                    alert(showName + "上传文件大小限定在" + Common.Config.picSize.ToString() + "K以内。");
                                    return;
                                }
                            }
                            else
                            {
                                if (f.PostedFile.ContentLength / 1024 > Common.Config.otherSize && Common.Config.otherSize != 0)
                                {
                                    alert(showName + "上传文件大小限定在" + Common.Config.otherSize.ToString() + "K以内。");
                                    return;
                                }
                            }
                            //上传目录.
                            string sPath = "SignUpUploadFiles\\" + table;
                            // Files for each table go under ~/images/SignUpUploadFiles/<table>. A
                            // missing folder is created only when EnableUploadPathNameList allows
                            // that path; otherwise the submit stops.
                            string sFilePath = Server.MapPath("~/images/" + sPath);
                            if (!System.IO.Directory.Exists(sFilePath))
                            {
                                if (!DataAccess.Model.EnableUploadPathNameList.IsEnable(sPath))
                                {
                                    alert(showName + "上传路径非法!");
                                    return;
                                }
                                System.IO.Directory.CreateDirectory(sFilePath);
                            }
                            //检查文件扩展名是否合法
                            if (!IsValidFileName(sTmpFileName))
                            {
                                alert(showName + "提示：\\r\\n该文件名称包括特殊字符，不支持上传！");
                                return;
                            }

                            // The stored name is the lowercased base name, an underscore and the
                            // four fractional-second digits of the current time. For example
                            // "Photo.JPG" saved at 10:15:30.4567 becomes "photo_4567.jpg".
                            string fileNameTime = Path.GetFileNameWithoutExtension(sTmpFileName) + "_" + DateTime.Now.ToString("ffff") + Path.GetExtension(sTmpFileName);
                            sTmpFileName = fileNameTime;
                            f.PostedFile.SaveAs(sFilePath + "\\" + sTmpFileName);
                            // Replaces the name stored earlier with the saved name, so the row
                            // points at the file actually written to disk.
                            row1[filedName] = sTmpFileName;//修改
                            ImageFileName = sTmpFileName;
                        }
                        catch
                        {
                            // Any exception in this block ends the submit with an upload error
                            // message. This includes a failed save and a file name with no
                            // extension, which makes IsExt throw.
                            alert(showName + "文件上传失败！");
                            return;
                        }
                        break;
                }
                i++;
            }
            // The row handed to SignUpTable always has PkId 0.
            row1["PkId"] = 0;
            //清空上传文件
            Session["fileNames"] = "";
            try
            {
                string sNewFileName = "";
                // The mark step runs only when the upload field's IsAddMark was "1" and a file was
                // saved in this submit. AddFontMark receives the table, the captured mark text and
                // the saved file name, and a non-empty name it returns replaces the upload
                // column's value.
                if (IsAddMark == "1" && ImageFileName != "")
                {
                    User.AddFontMark f = new User.AddFontMark(table, FontMarkText, ImageFileName);
                    sNewFileName = f.AddMark();
                }
                if (sNewFileName != "")
                {
                    row1[UploadFieldName] = sNewFileName;//上传图片控件中的值，为文件名（不包括路径），这里将新的文件名赋值给表中原图片字段
                }

                // On success the code box is cleared, the page's submitok() script is queued and
                // init rebuilds the form. Any exception from marking or saving queues
                // submitError() instead.
                modifyData.SignUpTable(row1, table);
                VerifyCode.Text = "";//置报名成功后验证码空。
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "submitok();", true);

                init();
            }
            catch
            {
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "submitError();", true);
            }
        }

        #region 文件上传的方法
        /// <summary>
        /// 检查文件名是否合法.
        /// </summary>
        /// <returns>boolean.</returns>
        public bool IsValidFileName(string fileName)
        {
            // Rejects a name that contains a dot followed by any listed extension anywhere in it,
            // not only at the end. "shell.aspx.jpg" and "notes.css" (which contains ".cs") both
            // give false, while "photo.jpg" gives true.
            fileName = fileName.ToLower();
            string sContentName = "asp|asa|cdx|cer|htr|php|aspx|ascx|asmx|asax|cs|idc|svc";

            bool flag = true;
            string[] info_array = sContentName.Split('|');
            for (int i = 0; i < info_array.Length; i++)
            {
                if (fileName.IndexOf("." + info_array[i]) >= 0)
                {
                    flag = false;
                    break;
                }
            }
            return flag;
        }

        /// <summary>
        /// 判断上传文件的类型.
        /// </summary>
        /// <returns>boolean.</returns>
        private bool IsExt(string ext, string value)
        {
            bool flag = false;
            // Drops the leading dot, so ".PNG" becomes "PNG", and then matches case-insensitively.
            // An empty ext makes Substring throw.
            ext = ext.Substring(1, ext.Length - 1);
            string[] allowType = value.Split('|');
            for (int j = 0; j < allowType.Length; j++)
            {
                if (ext.ToLower() == allowType[j].ToLower())
                {
                    flag = true;
                    break;
                }
            }
            return flag;
        }
        /// <summary>
        /// 判断是否存在输入的值
        /// </summary>
        /// <param name="tableName">表名称</param>
        /// <param name="fieldName">字段名</param>
        /// <param name="fieldValue">值</param>
        /// <returns></returns>
        private bool IsExistFiledValue(string tableName, string fieldName, string fieldValue)
        {
            // Returns true when the query finds any row, that is, when the value is already used
            // in that column.
            bool flag = false;
            DataSet ds = new DataAccess.GetData().SignUpTableByStringField(tableName, fieldName, fieldValue);
            if (ds.Tables[0].Rows.Count == 0)
            {
                flag = false;
            }
            else
            {
                flag = true;
            }
            return flag;
        }
        #endregion
        #region session定义
        /// <summary>
        /// Session-backed values let init hand the upload mark settings to btnSignUp_Click on a
        /// later request; a missing key reads as an empty string. The keys are fixed, so all
        /// instances of this control in one session share them.
        /// </summary>
        private string IsAddMark
        {
            set
            {
                Session["IsAddMark"] = value;
            }
            get
            {
                if (Session["IsAddMark"] != null)
                {
                    return Session["IsAddMark"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// Name of the field whose text becomes the mark text; the click handler compares it
        /// without regard to case.
        /// </summary>
        private string AddMarkField
        {
            set
            {
                Session["AddMarkField"] = value;
            }
            get
            {
                if (Session["AddMarkField"] != null)
                {
                    return Session["AddMarkField"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// Name of the last file saved during the current submit, reset when the submit starts.
        /// </summary>
        private string ImageFileName
        {
            set
            {
                Session["ImageFileName"] = value;
            }
            get
            {
                if (Session["ImageFileName"] != null)
                {
                    return Session["ImageFileName"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// Text from the field named by AddMarkField. It is not reset at the start of a submit, so
        /// a value from an earlier submit stays until it is overwritten.
        /// </summary>
        private string FontMarkText
        {
            set
            {
                Session["FontMarkText"] = value;
            }
            get
            {
                if (Session["FontMarkText"] != null)
                {
                    return Session["FontMarkText"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// Column that receives the marked file name; it is set together with ImageFileName.
        /// </summary>
        private string UploadFieldName
        {
            set
            {
                Session["UploadFieldName"] = value;
            }
            get
            {
                if (Session["UploadFieldName"] != null)
                {
                    return Session["UploadFieldName"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        #endregion
    }
}
