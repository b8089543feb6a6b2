/*
 * Lets a user review and edit one stored contribution and, when its state is set to published,
 * copy it into the news table and any extra target columns. Page_Load checks rights on every
 * request; on the first request init fills the lists and showData loads the record. The "ok"
 * button checks the input, then saveRow updates the contribution record. saveRow calls
 * PublishContribute only when the state moves into "1", and that in turn calls
 * InsertDuplicatedInfo for each copy target. ViewState["lm"], filled by init, is reused by
 * contributeClass_SelectedIndexChanged to find the template of a newly picked column.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using DataAccess;
namespace Web.User
{
    /// <summary>
    /// addContribute 的摘要说明。
    /// </summary>
    public class auditContribute : UserPageBase
    {
        /// <summary>
        /// Assigned only inside showData, which runs only on the first request, so on postbacks it
        /// keeps its default value.
        /// </summary>
        public PurviewData pd;

        #region 与页面无关的静态属性
        /// <summary>
        /// 得到类型ID
        /// </summary>
        public int pkId
        {
            get
            {
                // Takes the first query-string value by position, whatever its key is, and parses
                // it as the contribution's primary key.
                return Convert.ToInt32(Request.QueryString[0]);
            }
        }
        #endregion

        #region 可能变化的取值属性,所以不能用静态值保存的属性
        /// <summary>
        /// 此信息大类ID，从投稿记录中获得。
        /// </summary>
        protected int bigClassId
        {
            get
            {
                // Each read of this property loads the contribution again, so it always shows what
                // is stored now, after a save too.
                GetData gData = new GetData();
                DataSet ds = gData.ContributeByPkId(pkId);
                int bId = Convert.ToInt32(ds.Tables[0].Rows[0]["bigClassId"]);
                return bId;
            }
        }

        /// <summary>
        /// 菜单Id，从投稿记录中获得。菜单ID由于同时存在于投稿表和系统菜单表，
        /// 所以修改完菜单属性后不刷新页面菜单属性不会变化。
        /// </summary>
        protected int menuId
        {
            get
            {
                // Loaded fresh on every access, like bigClassId. Page_Load, init and showData each
                // read it, so one request runs several identical lookups.
                GetData gData = new GetData();
                DataSet ds = gData.ContributeByPkId(pkId);
                int mId = Convert.ToInt32(ds.Tables[0].Rows[0]["menuId"]);
                return mId;
            }
        }
        #endregion

        /// <summary>
        /// 管理权限 true或false
        /// </summary>
        private bool canManage;

        protected System.Web.UI.WebControls.TextBox intactTitle;
        protected System.Web.UI.WebControls.TextBox author;
        protected System.Web.UI.HtmlControls.HtmlTableRow trPic;
        protected System.Web.UI.HtmlControls.HtmlImage pho;
        protected System.Web.UI.WebControls.TextBox authorMail;
        protected System.Web.UI.WebControls.TextBox copyFrom;
        protected System.Web.UI.WebControls.TextBox copyFromLink;
        protected System.Web.UI.WebControls.DropDownList pageType;
        protected System.Web.UI.WebControls.TextBox autoPageCharNum;

        protected System.Web.UI.HtmlControls.HtmlGenericControl trdescript;
        protected System.Web.UI.WebControls.TextBox tbDescript;
        protected System.Web.UI.WebControls.Label lbdeslen;
        protected System.Web.UI.WebControls.TextBox about;
        protected System.Web.UI.WebControls.DropDownList special1;

        protected System.Web.UI.WebControls.Panel ReadPointPanel;
        protected System.Web.UI.WebControls.TextBox readPoint;

        protected System.Web.UI.HtmlControls.HtmlTextArea eWebEditor1;
        protected System.Web.UI.WebControls.Label ContentLabel;
        protected System.Web.UI.WebControls.RadioButtonList StateRadioButtonList;
        

        protected System.Web.UI.HtmlControls.HtmlInputHidden content1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden imageName;
        protected System.Web.UI.WebControls.Button ok;
        protected System.Web.UI.WebControls.Button cancel;

        protected System.Web.UI.WebControls.CheckBox useListTitle;
        protected System.Web.UI.WebControls.DropDownList contributeClass;
        protected System.Web.UI.WebControls.TextBox txtZDYUrl;
        protected System.Web.UI.WebControls.DropDownList itemType;
        protected System.Web.UI.WebControls.DropDownList SetTop;
        protected System.Web.UI.WebControls.DropDownList Setrecommand;
        protected System.Web.UI.WebControls.DropDownList department;
        protected System.Web.UI.WebControls.DropDownList gate;
        protected System.Web.UI.WebControls.DropDownList grade;
        protected System.Web.UI.WebControls.DropDownList ddlContributePostil;
        protected System.Web.UI.WebControls.TextBox RemarkTextBox;

        protected System.Web.UI.WebControls.TextBox txtDuplicateBigClass;

        protected System.Web.UI.HtmlControls.HtmlInputHidden hiddenName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hiddenValue;
        protected System.Web.UI.WebControls.TextBox subheading;
        protected System.Web.UI.WebControls.CheckBox useSubHeading;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            //根据用户权限添加数据
            authorizationUser(menuId, ref canManage);
 
            if (!IsPostBack)
            {
                // init must run before showData, because showData selects a value in
                // contributeClass, which init binds.
                init();
                ok.Text = "保 存";
                // Users without manage rights can view the record but cannot press save.
                ok.Enabled = canManage;
                showData();
            }

        }

        #region 置初值
        /// <summary>
        /// 栏目绑定专题与栏目
        /// </summary>
        private void init()
        {
            //绑定发布栏目下拉列表
            GetData gdMC = new GetData();
            // The returned table lists the columns this contribution may be published to. Each row
            // carries bigClassId and templateId.
            DataSet dsMC = gdMC.MenuByContributeId(menuId, 1000000);

            //ViewState中保存"投稿-发布类型"数据
            this.ViewState["lm"] = dsMC.Tables[0];

            if (dsMC.Tables[0].Rows.Count == 0)
            {
                alert("该投稿栏目没有指定具体投稿的栏目，暂时不能投稿！");
                // Ends the response at once, so no list is bound and showData never runs.
                Response.End();
            }
            else
            {
                contributeClass.DataSource = dsMC;
                contributeClass.DataBind();
                //绑定专题下拉列表
                GetData gData = new GetData();
                DataSet ds = gData.Special();
                special1.DataSource = ds;
                special1.DataBind();
                //绑定级别下拉列表
                dropDownGrade(grade);
                //绑定发布范围下拉列表
                dropDownGate(gate);
                dropDownDept(department, 0);

                gData = new GetData();
                ds = gData.LayoutTemplateByType(0);
                // Binds item types from layout templates of type 0, with "name" as the text and
                // "pkId" as the value.
                BindDdl(itemType, ds, "name", "pkId", "");

                
                //绑定投稿批注下拉列表
                gData = new GetData();
                ds = gData.GetAllContributePostil();
                ddlContributePostil.DataSource = ds;
                ddlContributePostil.DataBind();
                // Inserted after DataBind so the "not selected" entry with an empty value sits
                // first, above the bound annotations.
                ddlContributePostil.Items.Insert(0, new ListItem("未选择", ""));
            }
        }
        #endregion

        /// <summary>
        /// 取得指定记录的详细信息并显示相应的信息。
        /// </summary>
        private void showData()
        {
            GetData gData = new GetData();
            DataSet ds = gData.ContributeByPkId(pkId);

            // The template of the stored record decides whether the picture row is shown. For
            // example, templateId 24 shows it, and 1 hides it.
            int templateId = Convert.ToInt32(ds.Tables[0].Rows[0]["templateId"].ToString());
            switch (templateId)
            {
                case 12:
                case 24:
                case 25:
                case 26:
                case 27:
                case 43:
                case 77:                //样式77添加图片
                case 80:                //样式80添加图片
                case 81:                //样式81添加图片
                    trPic.Visible = true;
                    break;
                default:
                    trPic.Visible = false;
                    break;
            }

            // Only fills the form when exactly one record matched the key.
            if (ds.Tables["table"].Rows.Count == 1)
            {
                DataRow row = ds.Tables["table"].Rows[0];

                intactTitle.Text = row["intactTitle"].ToString();

                author.Text = row["author"].ToString();
                authorMail.Text = row["AuthorMail"].ToString();
                copyFrom.Text = row["CopyFrom"].ToString();
                copyFromLink.Text = row["copyFromLink"].ToString();
                about.Text = row["about"].ToString();
                dropDown(pageType, Convert.ToInt32(row["pageType"].ToString()));
                autoPageCharNum.Text = row["autoPageCharNum"].ToString();
                // content1 holds the editable HTML. ContentLabel gets a read-only, paged
                // rendering, shown when the user cannot edit.
                content1.Value = RConvertUrl(row["content"].ToString());
                ContentLabel.Text = RConvertUrl(manualPaging((row["pageType"].ToString()),row["content"].ToString()));
                RemarkTextBox.Text = row["auditRemark"].ToString();
                imageName.Value = RConvertUrl(row["imageName"].ToString());
                pho.Src = imageName.Value;

                tbDescript.Text = row["descript"].ToString();

                int state = Convert.ToInt32(row["state"]);
                // Rights depend on both the menu and the record's current state. The result
                // decides which inputs are enabled and which states, recommend values and top
                // values are offered.
                pd = PurviewSet.GetPurView(menuId, state);
                InitInputBox(pd);
                InitControl initControl = new InitControl(menuId);
                initControl.InitAuditRadioButtonListInContributeClass(StateRadioButtonList, state, pd);
                initControl.InitStateDropDownList(Setrecommand, state, 2, pd);
                initControl.InitStateDropDownList(SetTop, state, 3, pd);


                // Any exception while parsing or selecting the stored contributeId is swallowed,
                // so the page still renders with the list's default selection.
                try
                {

                    dropDown(contributeClass, Convert.ToInt32(row["contributeId"].ToString()));

                }
                catch { }
            }
        }

        /// <summary>
        /// 控件的单击事件处理函数。
        /// </summary>
        protected void Btn_Click(object sender, EventArgs e)
        {
            // Both buttons share this handler, so the control ID chooses the action.
            switch (((Control)sender).ID)
            {
                case "ok":
                    // Rejects the related-info text if it contains any of * ? " ' . ( ) or a
                    // comma. For example, "a,b" fails, while "a b" passes.
                    if (System.Text.RegularExpressions.Regex.IsMatch(about.Text.Trim(), @"[\*\?""'\.\(\)\,]+"))
                    {
                        alert("相关信息不能包括\"\\'\\*\\?\\,\\.\\(\\)等特殊字符");
                        break;
                    }
                    int pagenumber;
                    // A value that does not parse throws, and the catch reports it. A number below
                    // 1000, such as 800, is rejected here. Every break leaves the switch without
                    // saving.
                    try
                    {
                        pagenumber=Convert.ToInt32(autoPageCharNum.Text.Trim());
                        if (pagenumber < 1000)
                        {
                            alert("必须大于1000!");
                            break;
                        }
                    }
                    catch
                    {
                        alert("必须输入数字类型!");
                        break;
                    }
                    //当投稿状态为退投稿或者是直接修改为锁定退稿状态时，必须填写原因批注！
                    if ((StateRadioButtonList.SelectedValue == "4" || StateRadioButtonList.SelectedValue == "3"))
                    {
                        if (RemarkTextBox.Text.Trim().Equals(string.Empty))
                        {
                            alert("退稿或锁定退稿时，请添加原因批注！");
                            break;
                        }
                    }

                    //审核权限
                    if (StateRadioButtonList.SelectedValue == "1")
                    {
                        //使用，标题栏不为空
                        if (useListTitle.Checked && txtZDYUrl.Text.Trim() == "")
                        {
                            alert("使用链接标题时不能为空!");
                            break;
                        }
                        if (useSubHeading.Checked && subheading.Text.Trim() == "")
                        {
                            alert("使用副标题选中时，副标题不能为空！");
                            break;
                        }
                        int readPointValue;
                        if (!int.TryParse(readPoint.Text.Trim(), out readPointValue))
                        {
                            alert("必须输入数字类型!");
                            break;
                        }
                    }

                    // Redirects only after saveRow returns. An exception inside it leaves the user
                    // on this page.
                    saveRow(pkId);
                    Common.DelRubbishFile.RubbishFileNames = "";
                    // bigClassId and menuId are read again here, after the save, so they reflect
                    // the updated record.
                    Response.Redirect("successContribute.aspx?bigClassId=" + bigClassId.ToString()+"&menuId="+menuId.ToString());
                    break;
                case "cancel":
                    Response.Redirect(ret);
                    break;
            }
        }

        /// <summary>
        /// 修改一条记录。
        /// </summary>
        private void saveRow(int pkId)
        {
            GetData gd = new GetData();
            DataSet ds = gd.ContributeByPkId(pkId);
            DataRow row = ds.Tables["table"].Rows[0];
            // The old state is captured before it is overwritten, so publishing happens only on a
            // change into state "1". Re-saving a record that is already published creates no
            // second news row.
            bool wasPublished = row["state"].ToString() == "1";

            row["state"] = StateRadioButtonList.SelectedValue;
            row["intactTitle"] = intactTitle.Text.Trim();
            row["author"] = author.Text.Trim();
            row["AuthorMail"] = authorMail.Text.Trim();
            row["CopyFrom"] = copyFrom.Text.Trim();
            row["copyFromLink"] = copyFromLink.Text.Trim();
            row["about"] = about.Text.Trim();
            row["pageType"] = Convert.ToInt32(pageType.SelectedValue);
            row["autoPageCharNum"] = Convert.ToInt32(autoPageCharNum.Text.Trim());
            row["content"] = ConvertUrl(content1.Value);
            row["updateTime"] = DateTime.Now;
            // updateTime and updateIp are refreshed on every save, whatever the state change.
            row["updateIp"] = Request.UserHostAddress;
            row["contributeId"] = contributeClass.SelectedValue;
            row["auditRemark"] = RemarkTextBox.Text.Trim();
            row["descript"] = tbDescript.Text.ToString();

            // The placeholder image is compared in lower case and stored as a fixed "./Images"
            // path instead of passing through ConvertUrl. For example,
            // "../Images/uploadfiles/nopic.gif" matches.
            if (imageName.Value.ToLower() == "../images/uploadfiles/nopic.gif")
            {
                row["imageName"] = "./Images/uploadfiles/nopic.gif";
            }
            else
            {
                row["imageName"] = ConvertUrl(imageName.Value);
            }

            // Writes the changed row back to the "contribute" table, matched on the pkid column.
            DataAccess.ModifyData.updateRow(row, "contribute", "pkid");

            if (StateRadioButtonList.SelectedValue == "1" && !wasPublished)
            {
                // Runs after the update, so PublishContribute reloads the record with the values
                // saved just now.
                PublishContribute(pkId);
            }
            //添加日志
            SetOperationLog("投稿管理：审核投稿", "操作成功", "审核投稿：" + intactTitle.Text + " [状态：" + StateRadioButtonList.SelectedItem.Text + "]", 1);
        }

        /// <summary>
        /// Builds a news row from the saved contribution and the current form values, and stores
        /// it. It then makes any copies, links the news id back to the contribution and calls
        /// CreateIndex for the target column.
        /// </summary>
        private void PublishContribute(int pkId)
        {
            GetData gd = new GetData();
            DataSet dsValue = gd.ContributeByPkId(pkId);

            // Used here only to get a news table whose NewRow has all the news columns. The new
            // row is filled by hand below.
            DataSet ds = new GetData().NewsByPkId(pkId, GradeId, GateId);
            // conRow has the values saved by saveRow just before, such as contributeId, which
            // becomes the news column.
            DataRow conRow = dsValue.Tables[0].Rows[0];
            DataRow newRow = ds.Tables[0].NewRow();

            #region 对要插入的行赋值
            //专辑Id
            newRow["albumId"] = 0;
            //id
            newRow["pkId"] = 0;
            //是否加入评论
            newRow["isReview"] = 0;
            //点击量
            newRow["click"] = 0;
            //经过审核
            newRow["passed"] = 1;


            //所属菜单
            newRow["MenuId"] = menuId;
            //所属栏目
            newRow["bigClassId"] = conRow["contributeId"];
            //userId
            newRow["usersId"] = conRow["userId"];
            //列表页标题（以后的程序将会使用这个标题）
            newRow["listTitle"] = txtZDYUrl.Text.Trim();
            //已审核信息的完整标题
            newRow["intactTitle"] = conRow["intactTitle"];
            //副标题
            newRow["subheading"] = subheading.Text.Trim();
            //对应于“推荐”栏
            newRow["isRecommand"] = Setrecommand.SelectedValue;
            //对应于“固顶”栏
            newRow["isTop"] = SetTop.SelectedValue;
            //是否使用列表页的连接标题
            newRow["useListTitle"] = useListTitle.Checked ? 1 : 0;
            //在列表页显示评论
            newRow["showReviewLink"] = 0;

            //自动提取的信息
            newRow["author"] = author.Text.Trim();
            // These author and source fields repeat what saveRow wrote to the contribution, taken
            // again from the same form controls.
            newRow["AuthorMail"] = authorMail.Text.Trim();
            newRow["CopyFrom"] = copyFrom.Text.Trim();
            newRow["copyFromLink"] = copyFromLink.Text.Trim();
            newRow["about"] = about.Text.Trim();
            newRow["pageType"] = Convert.ToInt32(pageType.SelectedValue);
            newRow["autoPageCharNum"] = Convert.ToInt32(autoPageCharNum.Text.Trim());
            // Safe to convert here only because Btn_Click checks readPoint with TryParse before
            // publishing.
            newRow["readPoint"] = Convert.ToInt32(readPoint.Text.Trim());
            newRow["itemType"] = Convert.ToInt32(itemType.SelectedValue);

            //非自动提取的信息
            newRow["content"] = ConvertUrl(content1.Value);

            //"logionName"这个特别的值作为编辑。
            newRow["editor"] = "," + UserName;

            //不确定的
            newRow["specialId"] = Convert.ToInt32(special1.SelectedItem.Value);
            newRow["GradeId"] = Convert.ToInt32(grade.SelectedItem.Value);
            newRow["updateTime"] = DateTime.Now;
            newRow["updateIp"] = Request.UserHostAddress;
            newRow["gate"] = Convert.ToInt32(gate.SelectedItem.Value);



            // The template sets isImageNews: 0 for text templates, 1 for picture templates and 2
            // for template 43. Templates not listed leave the column unset.
            switch (Convert.ToInt32(conRow["templateId"].ToString()))
            {
                case 1:
                case 23:
                case 76:
                case 36:
                    newRow["isImageNews"] = 0;
                    // Text templates force the image to the placeholder, so the check below always
                    // stores the fixed placeholder path for them.
                    imageName.Value = "../images/uploadfiles/nopic.gif";
                    break;
                case 12:
                case 24:
                case 25:
                case 26:
                case 27:
                case 77:
                case 81:
                case 80:
                    newRow["isImageNews"] = 1;
                    break;
                case 43:
                    newRow["isImageNews"] = 2;
                    break;
            }

            if (imageName.Value.ToLower() == "../images/uploadfiles/nopic.gif")
            {
                newRow["imageName"] = "./Images/uploadfiles/nopic.gif";
            }
            else
            {
                newRow["imageName"] = ConvertUrl(imageName.Value);
            }
            newRow["descript"] = tbDescript.Text.ToString();
            newRow["departmentId"] = Convert.ToInt32(department.SelectedItem.Value);
            newRow["useSubHeading"] = useSubHeading.Checked ? 1 : 0;
            // -1 is also passed as validDays to every copy made below.
            newRow["validDays"] = -1;

            //在审核时存入审核者的Id。
            newRow["AuditUserID"] = UserId;

            //在审核时存入信息的优先级。
            newRow["priority"] = 0;
            #endregion
            int newsId = 0;
            ModifyData m = new ModifyData();

            // newsId is passed by reference to receive the id of the stored news row. It becomes
            // duplicatedPkId for the copies and the contribute record's newsId.
            m.news(newRow, ref newsId);
            //如果复制，要插入复制的数据
            string[] toArray = this.hiddenValue.Value.ToString().Trim().Split('|');
            for (int i = 0; i < toArray.Length; i++)
            {
                InsertDuplicatedInfo(toArray[i], newsId, newRow["editor"].ToString(), -1);
            }
            //修改投稿表中的newsId与发布后的编号相同
            conRow["newsId"] = newsId;
            // The contribution is updated a second time so it records which news row it became.
            ModifyData.updateRow(conRow, "contribute", "pkid");

            // Called once for the main column. Each copy calls it again for its own column.
            CreateIndex(newRow["bigClassId"].ToString());


        }

        /// <summary>
        /// 因从旧数据源中读的title中含有'<P>&nbsp;</p>'之类的字符串，应此特殊处理。
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        private string checkListTitle(string title)
        {
            // Regex.Replace is case-sensitive here, so only the upper-case tags are removed. "<p>"
            // in lower case stays in the title.
            title = Regex.Replace(title, "<P>&nbsp;</P>", "");
            title = Regex.Replace(title, "<P>", "");
            title = Regex.Replace(title, "</P>", "");
            title = Regex.Replace(title, "<BR>", "");
            return title;
        }

        /// <summary>
        /// Disables the metadata inputs and the column list when the rights forbid editing. It also
        /// swaps the editor for the read-only ContentLabel, so only one of the two is ever visible.
        /// </summary>
        private void InitInputBox(PurviewData purviewData)
        {
            contributeClass.Enabled = purviewData.CanEdit;
            eWebEditor1.Visible = purviewData.CanEdit;
            ContentLabel.Visible = !purviewData.CanEdit;
            intactTitle.Enabled = purviewData.CanEdit;
            author.Enabled = purviewData.CanEdit;
            copyFrom.Enabled = purviewData.CanEdit;
            authorMail.Enabled = purviewData.CanEdit;
            copyFromLink.Enabled = purviewData.CanEdit;
            about.Enabled = purviewData.CanEdit;
            pageType.Enabled = purviewData.CanEdit;
            autoPageCharNum.Enabled = purviewData.CanEdit;
            readPoint.Enabled = purviewData.CanEdit;

        }

        #region 复制信息
        /// <summary>
        /// Makes one copy of the published news item in another column. The copy goes to the board
        /// table when that column's template is "5", and to the news table otherwise.
        /// </summary>
        private void InsertDuplicatedInfo(string bigClassId, int duplicatedPkId, string editor, int validDays)
        {
            // Blank IDs, such as those from an empty hidden field or a trailing '|', produce no
            // copy.
            if (bigClassId.Trim() != string.Empty)
            {
                //得到当前记录数
                GetData gd = new GetData();
                DataSet ds = new DataSet();
                ModifyData m = new ModifyData();
                //根据大类ID查询出模版类型


                GetData gdBoard = new GetData();

                // The column must exist, because Rows[0] is read without a check. Its templateId
                // decides both the target table and the picture flag.
                DataSet modelSource = gdBoard.BigClassByPkId(Convert.ToInt32(bigClassId));
                if (modelSource.Tables[0].Rows[0]["templateId"].ToString() != "5")
                {
                    ds = gd.NewsByPkId(0, GradeId, backGateId);

                    DataRow newRow = ds.Tables[0].NewRow();
                    // The row is attached to the table before it is filled, unlike the main news
                    // row in PublishContribute.
                    ds.Tables[0].Rows.Add(newRow);
                    //专辑Id
                    newRow["albumId"] = 0;
                    //id
                    newRow["pkId"] = 0;
                    //是否加入评论
                    newRow["isReview"] = 0;
                    //点击量
                    newRow["click"] = 0;
                    //经过审核
                    newRow["passed"] = passed;

                    //所属菜单
                    newRow["MenuId"] = menuId;
                    //所属栏目
                    newRow["bigClassId"] = bigClassId;
                    //userId
                    newRow["usersId"] = UserId;
                    //列表页标题（以后的程序将会使用这个标题）
                    newRow["listTitle"] = txtZDYUrl.Text.Trim();
                    //已审核信息的完整标题
                    newRow["intactTitle"] = intactTitle.Text.Trim();
                    //副标题
                    newRow["subheading"] = subheading.Text.Trim();
                    //对应于“推荐”栏
                    newRow["isRecommand"] = 0;
                    //对应于“固顶”栏
                    newRow["isTop"] = 0;
                    //是否使用列表页的连接标题
                    newRow["useListTitle"] = useListTitle.Checked ? 1 : 0;
                    //在列表页显示评论
                    newRow["showReviewLink"] = 0;

                    //自动提取的信息
                    newRow["author"] = author.Text.Trim();
                    // Like PublishContribute, the copy reads author, source and paging values from
                    // the form, not from the stored contribution.
                    newRow["AuthorMail"] = authorMail.Text.Trim();
                    newRow["CopyFrom"] = copyFrom.Text.Trim();
                    newRow["copyFromLink"] = copyFromLink.Text.Trim();
                    newRow["about"] = about.Text.Trim();
                    newRow["pageType"] = Convert.ToInt32(pageType.SelectedValue);
                    newRow["autoPageCharNum"] = Convert.ToInt32(autoPageCharNum.Text.Trim());
                    newRow["readPoint"] = Convert.ToInt32(readPoint.Text.Trim());
                    // itemType, readPoint and paging values repeat the main news row, so copies
                    // render with the same layout.
                    newRow["itemType"] = Convert.ToInt32(itemType.SelectedValue);

                    //非自动提取的信息
                    newRow["content"] = ConvertUrl(content1.Value);

                    // Later overwritten with tbDescript, so the copy keeps the description from
                    // the form.
                    newRow["descript"] = "";

                    //"logionName"这个特别的值作为编辑。
                    newRow["editor"] = editor + "," + UserName;

                    //不确定的
                    newRow["specialId"] = Convert.ToInt32(special1.SelectedItem.Value);
                    newRow["GradeId"] = Convert.ToInt32(grade.SelectedItem.Value);
                    newRow["updateTime"] = DateTime.Now;
                    newRow["updateIp"] = Request.UserHostAddress;
                    newRow["gate"] = Convert.ToInt32(gate.SelectedItem.Value);


                    //是否为图片新闻
                    switch (Convert.ToInt32(modelSource.Tables[0].Rows[0]["templateId"].ToString()))
                    {
                        case 1:
                        case 23:
                        case 76:
                        case 36:
                            newRow["isImageNews"] = 0;
                            break;
                        case 12:
                        case 24:
                        case 25:
                        case 26:
                        case 27:
                        case 77:
                        case 81:
                        case 80:
                            newRow["isImageNews"] = 1;
                            break;
                        case 43:
                            newRow["isImageNews"] = 2;
                            break;
                    }
                    // Text templates do not reset imageName to the placeholder here as
                    // PublishContribute does. But PublishContribute runs first and has already
                    // changed imageName.Value for text sources.
                    if (imageName.Value.ToLower() == "../images/uploadfiles/nopic.gif")
                    {
                        newRow["imageName"] = "./Images/uploadfiles/nopic.gif";
                    }
                    else
                    {
                        newRow["imageName"] = ConvertUrl(imageName.Value);
                    }
                    newRow["descript"] = tbDescript.Text.ToString();
                    newRow["departmentId"] = Convert.ToInt32(department.SelectedItem.Value);

                    //如果用户选择了使用副标题显示标题
                    //则将useSubHeading设为1，反之亦然。
                    newRow["useSubHeading"] = useSubHeading.Checked ? 1 : 0;

                    newRow["click"] = 0;

                    //保存新闻的复制信息
                    newRow["isDuplicated"] = 1;
                    newRow["duplicateFrom"] = "news";
                    newRow["duplicatedPkId"] = duplicatedPkId;
                    newRow["validDays"] = validDays;

                    //投稿时的复制表示审核团，审核者为0
                    newRow["AuditUserID"] = 0;

                    // Unlike the main row, no id is read back here, because nothing refers to the
                    // copy afterwards.
                    m.news(newRow);
                    //生成索引
                    CreateIndex(newRow["bigClassId"].ToString());
                }
                else
                {
                    // Board entries take only the title, the content and the range fields. Author,
                    // picture and paging values are dropped.
                    ds = gd.BoardByPkId(0, GradeId, backGateId);
                    DataRow newRow = ds.Tables[0].NewRow();
                    ds.Tables[0].Rows.Add(newRow);

                    newRow["pkId"] = 0;
                    newRow["passed"] = passed;
                    newRow["ordering"] = 0;
                    newRow["bigClassId"] = bigClassId;
                    newRow["name"] = intactTitle.Text.Trim();
                    newRow["GradeId"] = Convert.ToInt32(grade.SelectedItem.Value);
                    newRow["IsTop"] = 0;
                    newRow["gate"] = Convert.ToInt32(gate.SelectedItem.Value); ;
                    newRow["updateTime"] = DateTime.Now;
                    newRow["updateIp"] = Request.UserHostAddress;
                    newRow["boardContent"] = ConvertUrl(content1.Value);
                    newRow["userId"] = UserId;
                    // Board copies always get a showDay of 7.
                    newRow["showDay"] = 7;


                    //存入信息是否为复制的。
                    newRow["isDuplicated"] = 1;
                    newRow["duplicateFrom"] = "news";
                    newRow["duplicatedPkId"] = duplicatedPkId;

                    // Saved through updateRow with pkId 0, matched on the pkid column of the
                    // "board" table.
                    DataAccess.ModifyData.updateRow(newRow, "board", "pkid");
                }
            }
        }

        #endregion

        /// <summary>
        /// Needs AutoPostBack on the list. It uses the table that init stored in ViewState, so it
        /// works only after a first load that bound the list.
        /// </summary>
        protected void contributeClass_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A new column clears the description and resets the picture, so nothing from the old
            // column carries over.
            tbDescript.Text = string.Empty;
            DataTable dt = (DataTable)this.ViewState["lm"];
            DataView dv = dt.DefaultView;
            // With column 15 selected, the filter is "bigClassId=15", and the first matching row
            // gives the template. A value missing from the stored table makes Rows[0] throw.
            dv.RowFilter = "bigClassId=" + contributeClass.SelectedValue;
            int templateId = Convert.ToInt32(dv.ToTable().Rows[0]["templateId"].ToString());
            switch (templateId)
            {
                case 12:
                case 24:
                case 25:
                case 26:
                case 27:
                case 43:
                case 77:                //样式77添加图片
                case 80:                //样式80添加图片
                case 81:                //样式81添加图片
                    trPic.Visible = true;
                    pho.Src = "../images/uploadfiles/nopic.gif";
                    // The capital "Images" still matches saveRow's lower-case comparison, so the
                    // fixed placeholder path is stored.
                    imageName.Value = "../Images/uploadfiles/nopic.gif";
                    break;
                default:
                    trPic.Visible = false;
                    pho.Src = "../images/uploadfiles/nopic.gif";
                    // Non-picture columns clear imageName. saveRow then stores the result of
                    // ConvertUrl on an empty string, unless PublishContribute resets it first.
                    imageName.Value = "";
                    break;
            }
        }
    }
}
