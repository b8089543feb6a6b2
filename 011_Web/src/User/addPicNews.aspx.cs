/*
 * Backs the page that adds and edits picture news items. On the first request, Page_Load runs the
 * permission check and init fills the lookup lists and defaults. When the query string marks edit
 * mode, editNews then overwrites those defaults with the stored row and leaves copy-tracking state
 * in hidden fields. On postback, ok_Click or btnDraft_Click validate the form and call saveRow or
 * saveRowDraft. These build a DataRow, finish it through AssignPublicRow and write it with
 * ModifyData.news. saveRow also creates, refreshes or deletes copies of the item in other big
 * classes, by comparing the '|'-separated id list in hiddenValue with the list kept in
 * hiddenOldValue.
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
using System.Collections.Generic;
using Newtonsoft.Json;
using ICSharpCode.SharpZipLib.Zip;

namespace Web.User
{
    public partial class addPicNews : UserPageBase
    {
        public int fileId;
        /// <summary>
        /// Description length limit, read from the menu row in init. It stays "0" when that row is
        /// missing or its deslength column is empty, and "0" keeps the length hint and the input
        /// handlers switched off.
        /// </summary>
        protected string deslength = "0";
        /// <summary>
        /// Filled through ref by authorizationUser on every request. It starts false, so the submit
        /// button stays disabled unless the check sets it to true.
        /// </summary>
        private bool canManage = false;
        /// <summary>
        /// Lower-cased value of the "code" query-string parameter, read in init. It decides whether
        /// the description row is shown.
        /// </summary>
        private string code;

        /// <summary>
        /// The permission check runs on every request, but the controls are filled only when the
        /// page is not a postback. On a postback the controls already hold the posted values, and
        /// refilling them would replace what the user entered.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // 用户权限验证
            authorizationUser(this.menuId, ref canManage);
            if (!Page.IsPostBack)
            {
                init();
                ok.Text = "添 加";
                ok.Enabled = canManage;
                // Edit mode starts in two ways. The first is when edit is already set and the
                // query string has exactly four parameters. The second is when the query string
                // has exactly one parameter, in which case edit is switched on here. In both cases
                // editNews runs after init, so stored values replace defaults that init set, such
                // as the release time and the selected template.
                if (edit && Request.QueryString.Count == 4)
                {
                    ok.Text = "更 新";
                    editNews();
                }

                if (Request.QueryString.Count == 1)
                {
                    edit = true;
                    ok.Text = "更 新";
                    editNews();
                }

                // The top and recommend check boxes are disabled unless the matching right equals
                // 1. Values loaded by editNews still appear, but the user cannot change them.
                if (this.TopRight != 1)
                {
                    this.isTop.Enabled = false;
                }
                if (this.RecommandRight != 1)
                {
                    this.isRecommand.Enabled = false;
                }
            }

           
        }
        // ------------------------------------------------------
        #region function init()
        private void init() 
        {
            // Fills each lookup list from its own query, reusing the ds variable. It then applies
            // the current menu's picture size, description limit and default template, and sets
            // the release time to now.
            DataSet ds = new DataSet();
            /* 加载专题列表 */
            ds = new DataAccess.GetData().Special() ;
            special1.DataSource = ds;
            special1.DataBind();
            //加载权限列表
            grade.DataSource = dt_grade;
            grade.DataBind();
            //加载部门列表
            ds = new DataAccess.GetData().Department() ;
            department.DataSource = ds;
            department.SelectedValue = PurviewSet.Department.ToString();
            department.DataBind();
            // 模板列表
            ds = new DataAccess.GetData().LayoutTemplateByType(0) ;
            itemType.DataSource = ds;
            itemType.DataBind();
            // 显示配置的点击率
            defaultClick.Text=(Common.Config.newsDefaultClick).ToString();

            // The menu's settings apply only when the lookup returns exactly one row. For zero
            // rows, or more than one, lbpic, deslength and the template selection keep their
            // defaults.
            ds = new DataAccess.GetData().MenuByPkId(this.menuId) ;
            if (ds.Tables[0].Rows.Count == 1)
            {
                int templageId = System.Convert.ToInt32(ds.Tables[0].Rows[0]["newsTemplateId"].ToString()) ;
                // Shows the configured picture size as width, then " * ", then height. For
                // example, width 200 and height 150 display as "200 * 150".
                this.lbpic.Text = ds.Tables[0].Rows[0]["width"].ToString() + " * " + ds.Tables[0].Rows[0]["height"].ToString() ;
                if(ds.Tables[0].Rows[0]["deslength"].ToString() != "")
                {
                    deslength = ds.Tables[0].Rows[0]["deslength"].ToString() ;
                }
                // A stored template id of 0 leaves itemType on the item that data binding
                // selected, instead of forcing one.
                if(templageId != 0)
                {
                    this.itemType.SelectedValue=templageId.ToString();
                }
            }
            // 根据列表的图片的预览
            pho.InnerHtml = "<img src=\"" + HttpUtility.HtmlAttributeEncode(this.imageName.Value)
                                + "\" />" ;

            /* 图文列表是否显示简介 简介字节数*/
            code=Request.QueryString["code"].ToString().ToLower() ;
            // Only these four lower-cased codes reveal the description row. The length hint and
            // the input handlers are added only when deslength is neither empty nor "0". With
            // deslength 50 the hint reads "简介请控制在 50 字以内！".
            if (code == "picnews1" || code == "picnews2" || code == "gamepiclist" || code == "scrollflashnews2")
            {
                this.trdescript.Visible = true ;
                if (deslength != "" && deslength != "0")
                {
                    lbdeslen.Text = "简介请控制在 "+ deslength+ " 字以内！" ;
                    // The same client handler is attached to both onPropertyChange and oninput, so
                    // every edit of the description box triggers it.
                    this.tbDescript.Attributes.Add("onPropertyChange", "ta(this)");
                    this.tbDescript.Attributes.Add("oninput", "ta(this)");
                }
            }
            /* 显示详细发布时间 */
            releasetime.Text = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // 配置文件限制是否能修改发布时间。
            if (Common.Config.isAllowNewsUpdtime == 0)
            {
                // When the configuration value is 0 the box is disabled, so the user cannot change
                // the prefilled release time. That time is the current time here, or the stored
                // time once editNews has run.
                releasetime.Enabled = false; 
            }

        }

        #endregion
        #region function editNews()
        /// <summary>
        /// Loads the news row for this.pkId, passing GradeId and backGateId, and copies its columns
        /// into the form. Numeric columns go through Convert.ToInt32 on their string form, so an
        /// empty value in one of those columns throws.
        /// </summary>
        private void editNews() 
        {
            DataAccess.GetData getData = new DataAccess.GetData() ;
            DataSet ds = new DataSet();
            //取记录
            ds = getData.NewsByPkId(this.pkId,GradeId,backGateId) ;
            // Anything other than exactly one row leaves the form as init set it.
            if (ds.Tables["table"].Rows.Count == 1)
            {
                DataRow row = ds.Tables["table"].Rows[0];

                dropDown(this.special1, Convert.ToInt32(row["specialId"].ToString()));
                dropDown(this.grade, Convert.ToInt32(row["GradeId"].ToString()));
                // gate is selected by position, not by value, so the stored number must equal the
                // item's index in the list.
                this.gate.SelectedIndex = Convert.ToInt32(row["gate"].ToString());
                dropDown(this.department, Convert.ToInt32(row["departmentId"].ToString()));
                this.intactTitle.Text = row["intactTitle"].ToString();
                this.listTitleUrl.Text = row["listTitle"].ToString();
                // 增加样式
                if (row["useListTitle"].ToString() == "1")
                {
                    this.useListTitle.Checked=true;
                    // The list title box is made visible with an inline style only when the stored
                    // flag is "1". Otherwise it keeps the style from the markup.
                    this.listTitleUrl.Attributes.Add("Style", "display:inline-block");
                }
                    

                this.subheading.Text = row["subheading"].ToString();
                if (row["useSubHeading"].ToString() == "1")
                    this.useSubHeading.Checked= true;
                if(row["isRecommand"].ToString().Trim() == "1")
                    this.isRecommand.Checked=true;
                if (row["isTop"].ToString() == "1")
                    this.isTop.Checked=true;
                this.author.Text=row["author"].ToString();
                this.authorMail.Text=row["AuthorMail"].ToString();
                this.copyFrom.Text=row["CopyFrom"].ToString();
                this.copyFromLink.Text=row["copyFromLink"].ToString();
                this.about.Text = row["about"].ToString();
                this.tbDescript.Text = row["descript"].ToString() ;
                dropDown(this.pageType, Convert.ToInt32(row["pageType"].ToString()));
                this.autoPageCharNum.Text = row["autoPageCharNum"].ToString();
                this.readPoint.Text = row["readPoint"].ToString();
                dropDown(this.itemType, Convert.ToInt32(row["itemType"].ToString()));
                // Content and picture path are passed through RConvertUrl for display. The save
                // path applies ConvertUrl to the same fields before storing them.
                this.content1.Value = RConvertUrl(row["content"].ToString());
                // 根据列表的图片的预览
                if (row["imageName"].ToString() != "")
                {
                    // An empty stored image name leaves imageName unchanged. The save path later
                    // compares that value with the "../Images/uploadfiles/nopic.gif" placeholder
                    // path.
                    this.imageName.Value = RConvertUrl(row["imageName"].ToString());
                }
                this.copyFrom.Text = row["CopyFrom"].ToString();

                // validDays selects the ValidDaysOption index: a negative value gives 0, zero
                // gives 2, and a positive value gives 1. If the column is empty or not numeric,
                // TryParse sets vDays to 0 and overwrites the -1 start value, so such rows land on
                // index 2.
                int vDays = -1;
                int.TryParse(row["validDays"].ToString(), out vDays);
                if (vDays < 0)
                {
                    this.ValidDaysOption.SelectedIndex = 0;
                }
                else if ( vDays == 0)
                {
                    this.ValidDaysOption.SelectedIndex = 2;                    
                }
                else
                {
                    this.ValidDaysOption.SelectedIndex = 1;
                    // Output from Response.Write comes before the rendered page, so the script
                    // waits 1000 ms before looking up the ValidDays element and making it visible.
                    Response.Write("<script>" + "setTimeout(function(){document.getElementById('ValidDays').style.display='';}, 1000);" + "</script>");
                }
                this.ValidDays.Text = vDays.ToString();
                // The parsed number is also written as a validDays attribute on the box. A stored
                // 30 gives validDays="30".
                this.ValidDays.Attributes.Add("validDays", vDays.ToString());

                this.defaultClick.Text = row["click"].ToString();
                // The stored time is reformatted with the same yyyy-MM-dd HH:mm:ss pattern that
                // init uses for the current time.
                releasetime.Text = System.DateTime.Parse(row["updateTime"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");

                //// 根据列表的图片的预览
                pho.InnerHtml = "<img src=\"" + HttpUtility.HtmlAttributeEncode(this.imageName.Value)
                                + "\" />";
                

                // special1 and department are selected a second time, and any exception from this
                // step is ignored.
                try
                {
                        dropDown(this.special1, System.Convert.ToInt32(row["specialId"].ToString()));
                        dropDown(this.department, System.Convert.ToInt32(row["departmentId"].ToString()));
                }
                catch
                {
                }
                // hiddenIsDup carries the copy flag into the postback. There, saveRow uses it to
                // choose between syncing the source item and reconciling this item's own copies.
                hiddenIsDup.Value = row["isDuplicated"].ToString();
                string IsDup = row["isDuplicated"].ToString();
                // For an original item ("0"), the sync box is hidden and the current copy targets
                // are loaded into the hidden fields. For any other value, the target box is
                // disabled with a message and the source item's id is kept in hiddenOldNewsId.
                if (IsDup == "0")
                {
                    //得到 是否受控制的标志 ， 如果是1，则表示不能再控制别人了 
                    issynchronization.Visible = false;
                    GetDuplicatedInfo(this.pkId);

                }
                else
                {
                    txtDuplicateBigClass.Text = "当前已经是抄送信息，抄送功能不可用。";
                    txtDuplicateBigClass.Attributes.Add("Style", "display:inline-block");
                    txtDuplicateBigClass.Enabled = false;
                    cslabel.Visible = false;

                    issynchronization.Visible = true;
                    hiddenOldNewsId.Value = row["duplicatedPkId"].ToString();

                }

                // A stored passed value of 3 keeps the draft button and relabels the submit
                // button. Any other value hides the draft button, so this page offers no way to
                // save a non-draft item back as a draft.
                if (row["passed"].ToString().Trim() == "3")     // 草稿状态
                {
                    this.btnDraft.Visible = true;
                    this.ok.Text = "提 交";
                }
                else
                {
                    this.btnDraft.Visible = false;
                }

            }

        }
        #endregion
        #region function GetDuplicatedInfo()
        /// <summary>
        /// 得到分发信息
        /// </summary>
        private void GetDuplicatedInfo(int pkId)
        {
            // Element 0 of the returned array is the display text and element 1 is the
            // '|'-separated id list. The id list is stored twice: on save, hiddenValue is read as
            // the new list and hiddenOldValue as the list that was loaded here.
            DataAccess.GetData getData = new DataAccess.GetData();

            string[] duplicatedInfo = getData.GetDuplicatedBigClassInfoForNews(pkId);
            hiddenName.Value = duplicatedInfo[0];
            hiddenValue.Value = duplicatedInfo[1];
            hiddenOldValue.Value = duplicatedInfo[1];
            this.txtDuplicateBigClass.Text = duplicatedInfo[0];
            // The target box is made visible only when there is at least one character of target
            // text.
            if (duplicatedInfo[0].Length > 0)
            {
                this.txtDuplicateBigClass.Attributes.Add("Style", "display:inline-block");
            }
        }
        #endregion

        #region function ok_Click()
        /// <summary>
        /// Validates the fields in order and stops at the first check that returns. It then saves
        /// as an update with pkId from the query string when edit is set, or as an insert with pkId
        /// 0. Finally it clears the rubbish-file list and redirects to success.aspx.
        /// </summary>
        protected void ok_Click(object sender, EventArgs e)
        {
            // The about text may not contain any of * ? " ' . ( ) ,. For example, "a,b" is
            // rejected because of the comma.
            if (System.Text.RegularExpressions.Regex.IsMatch(about.Text.Trim(), "[\\*\\?\"'\\.\\(\\)\\,]+"))
            {
                Response.Write("<script>alert('相关信息不能包括\"\\'\\*\\?\\,\\.\\(\\)等特殊字符')</script>");
                return;
            }

            try
            {
                // readPoint must convert to an int. A FormatException or OverflowException lands
                // in the catch, which alerts and returns without saving.
                int readpt = Convert.ToInt32(readPoint.Text.Trim());
                if (readpt < 0)
                    alert("必须大于等于零!");
            }
            catch
            {
                alert("必须输入数字类型!");
                return;
            }

            try
            {
                int charNum = Convert.ToInt32(autoPageCharNum.Text.Trim());
                if (charNum < 1000)
                    alert("必须大于1000!");
            }
            catch
            {
                alert("必须输入数字类型!");
                return;
            }
            // 标题标题验证	
            String titleText = this.listTitleUrl.Text.Trim();

            // 使用列表标题时，列表标题不能为空
            if (this.useListTitle.Checked && titleText == "")
            {
                alert("使用列表标题时不能为空!");
                return;
            }
            
            // 使用副标题时 副标题为空，则不能保存。
            if (this.useSubHeading.Checked && (this.subheading.Text.Trim() == ""))
            {
                alert("使用副标题选中时，副标题不能为空！");
                return;
            }

            // ValidDays must parse as an int. The parsed value can be negative, zero or positive,
            // and it reaches the validDays column through AssignPublicRow.
            int validDays = -1;
            if (!int.TryParse(this.ValidDays.Text.Trim(), out validDays))
            {
                alert("必须输入数字类型!");
                return;
            }

            // defaultClick is checked only for being empty. Its text is stored as-is into the
            // click column.
            if (this.defaultClick.Text.Trim() == "")
            {
                alert("点击率不能为空");
                return;
            }

            // The same pkId value later decides, inside saveRow, between the insert and update
            // branches.
            if (this.edit)
            {
                saveRow(this.pkId, validDays);
            }
            else
            {
                saveRow(0, validDays);
            }
            Common.DelRubbishFile.RubbishFileNames = "";

            Response.Redirect("success.aspx?bigClassId=" + this.bigClassId
                                + "&menuId=" + this.menuId.ToString());
        }
        #endregion
        #region function saveRow()
        /// <summary>
        /// Builds the row to write. For pkId 0 this is a new row from the table that NewsByPkId
        /// returns; otherwise it is the first row loaded for pkId. The order is: insert-only or
        /// update-only columns, then the template-based isImageNews, then AssignPublicRow. Because
        /// AssignPublicRow runs last, its values replace earlier ones, such as click being 0 on
        /// insert.
        /// </summary>
        private void saveRow(int pkId,int validDays) 
        {
            DataAccess.GetData getData = new DataAccess.GetData() ;
            DataSet ds = new DataSet();
            DataAccess.ModifyData md = new DataAccess.ModifyData() ;
            ds = getData.NewsByPkId(pkId,GradeId,backGateId) ;
            //编辑
            DataRow row ;
            // pkId 0 is the insert branch. That includes an edit request whose pkId query value
            // was missing or unreadable, because the pkId property returns 0 in that case.
            if (pkId == 0)
            {
                row = ds.Tables["table"].NewRow() ;
                row["pkId"] =0;
                row["isReview"] =0;
                row["click"] =0;
                row["passed"] = this.passed;                    // 1正常、0不通过、2待审核、3草稿箱
                row["MenuId"] = this.menuId;
                row["bigClassId"] = this.bigClassId;
                row["usersId"] = this.UserId;
                // 发布日期功能实现
                try
                {
                    // 输入为空、或是自动生成
                    if (releasetime.Text.Trim() != "")
                    {
                        // Empty text or the literal 自动生成 stores the current time. Any other text
                        // is parsed with Convert.ToDateTime, and the catch below turns a parse
                        // failure into the current time as well.
                        if (releasetime.Text.Trim() == "自动生成")
                        {
                            row["updateTime"] = System.DateTime.Now;
                        }
                        else
                        {
                            row["updateTime"] = System.Convert.ToDateTime(releasetime.Text);
                        }
                            
                    }
                    else
                    {
                        row["updateTime"] = System.DateTime.Now;
                    }
                }
                catch
                {
                    row["updateTime"] = System.DateTime.Now;
                }
                // 图片为空时，默认是内容第一张图片
                if (imageName.Value == "../Images/uploadfiles/nopic.gif")
                {
                    // 匹配<img>中的src数值  
                    string pattern = @"<img\b[^<>]*?\bsrc[\s\t\r\n]*=[\s\t\r\n]*[""']?[\s\t\r\n]*(?<imgUrl>[^\s\t\r\n""'<>]*)[^<>]*?/?[\s\t\r\n]*>";
                    // While the picture is still the placeholder path, the list picture is taken
                    // from the first img tag in the content. The pattern captures its src value,
                    // quoted or not, in the imgUrl group. For content <p><img src="a.jpg"></p>,
                    // ConvertUrl("a.jpg") is stored.
                    System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex(pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    System.Text.RegularExpressions.MatchCollection mc = re.Matches(content1.Value);
                    if (mc.Count > 0)
                    {
                        row["imageName"] = ConvertUrl(mc[0].Groups["imgUrl"].Value);
                    }
                    else
                    {
                        // With no img tag in the content, the placeholder is stored with a "./"
                        // prefix instead of the "../" prefix used in the form.
                        row["imageName"] = "./Images/uploadfiles/nopic.gif";
                    }
                }
                else
                {
                    row["imageName"] = ConvertUrl(imageName.Value);
                }


                // 分发新闻
                row["isDuplicated"] = 0;            //表示被抄送的和转载
                row["duplicateFrom"] = "";          //正常信息的duplicateFrom为空
                row["duplicatedPkId"] = 0;          //duplicatedPkId为0。目的是为了在更新的时候定位

                // A new item saved with page status 1 records the current user as the auditor. Any
                // other status stores 0.
                if (passed==1)
                {
                     row["AuditUserID"]=this.UserId;
                }
                else
                {
                    row["AuditUserID"]=0;
                }
                // A new item starts as not static, with an empty static URL and a null static
                // time.
                row["isStatic"] = "0";
                row["staticUrl"] = "";
                row["staticTime"] = DBNull.Value;
            }
            else
            {
                int i = ds.Tables["table"].Rows.Count;
                // The update branch reads Rows[0] directly, so the lookup for pkId must return at
                // least one row.
                row = ds.Tables["table"].Rows[0];
                /*发布时间*/
                try
                {
                    // On update, a non-empty release time is parsed without the 自动生成 case. A parse
                    // failure is ignored, so the stored time stays as it was.
                    if (releasetime.Text.Trim() != "")
                    {
                        row["updateTime"] = System.Convert.ToDateTime(releasetime.Text);
                    }
                }
                catch
                {
                }
                /*图片名称*/
                if (imageName.Value != "../Images/uploadfiles/nopic.gif")
                {
                    // An update keeping the placeholder picture does not search the content for an
                    // image. It stores the "./" placeholder path instead.
                    row["imageName"] = ConvertUrl(imageName.Value);
                }
                else
                {
                    row["imageName"] = "./Images/uploadfiles/nopic.gif";
                }

                // Items stored as approved (1) or pending (2) keep that state only if the user's
                // AuditList has an entry for this big class. In that case, a save with page status
                // 1 also records the user as auditor. Without such an entry the item is reset to
                // 0. A draft (3) takes the page's status, so submitting a draft moves it out of
                // the draft state.
                if (row["passed"].ToString() == "1" || row["passed"].ToString() == "2")
                {
                    bool has = false;
                    foreach (PurviewData pdata in PurviewSet.AuditList)
                    {
                        if (pdata.BigClassID == Convert.ToInt32(this.bigClassId))
                        {
                            has = true;
                            break;
                        }
                    }
                    if (has)
                    {
                        if (passed == 1)
                        {
                            row["AuditUserID"] = this.UserId;
                        }
                    }
                    else
                    {
                        row["passed"] = 0;
                    }
                }
                else if (row["passed"].ToString() == "3")       // 草稿箱
                {
                    row["passed"] = this.passed;
                }
                // Every update resets the static flag to "0".
                row["isStatic"] = "0";
            }

            #region 根据模板的不同设置isImageNews;
            // The big class's templateId decides isImageNews. Ids 1, 23, 36 and 76 give 0; ids 12,
            // 24, 25, 26, 27, 77, 80 and 81 give 1; id 43 gives 2. Ids 78 and 79, and any id not
            // listed, leave the column untouched, which on a new row means its column default. The
            // same mapping appears in three other methods and must be kept identical in all four
            // places.
            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet ds1 = gd.BigClassByPkId(Convert.ToInt32(this.bigClassId));

            // Rows[0] of the big class lookup is read directly, so bigClassId must name an
            // existing big class.
            switch (Convert.ToInt32(ds1.Tables[0].Rows[0]["templateId"].ToString()))
            {
                case 1:
                    row["isImageNews"] = 0;
                    break;
                case 23:
                    row["isImageNews"] = 0;
                    break;
                case 36:
                    row["isImageNews"] = 0;
                    break;
                case 76:
                    row["isImageNews"] = 0;
                    break;
                case 12:
                    row["isImageNews"] = 1;
                    break;
                case 24:
                    row["isImageNews"] = 1;
                    break;
                case 25:
                    row["isImageNews"] = 1;
                    break;
                case 26:
                    row["isImageNews"] = 1;
                    break;
                case 27:
                    row["isImageNews"] = 1;
                    break;
                case 77:
                    row["isImageNews"] = 1;
                    break;
                case 80:
                    row["isImageNews"] = 1;
                    break;
                case 81:
                    row["isImageNews"] = 1;
                    break;
                case 43:
                    row["isImageNews"] = 2;
                    break;
                case 78:
                    //video index
                    break;
                case 79:
                    //comment index 
                    break;
            }
            #endregion

            // AssignPublicRow runs last. Its values for click, width, height, GradeId and the
            // other shared columns replace anything set above, and it appends the user to editor.
            row = AssignPublicRow(row, validDays);

            if (pkId == 0)
            {

                // The insert overload takes pkId by ref. The value it holds after the call is what
                // the loop below passes to every copy as duplicatedPkId, which ties each copy back
                // to this item.
                md.news(row, ref pkId);

                /* 分发功能主要增加代码 */
                string[] cc = hiddenValue.Value.ToString().Trim().Split(new Char[] { '|' });
                // Each '|'-separated piece of hiddenValue becomes one copy; InsertDuplicatedInfo
                // skips blank pieces. For "7|9", one copy is made in big class 7 and one in big
                // class 9.
                for (int j = 0; j < cc.Length; j++)
                {
                    this.InsertDuplicatedInfo(cc[j], pkId, row["updateTime"].ToString(), row["editor"].ToString(), validDays);
                }

                next = Request.Url.ToString();
                SetOperationLog("图文信息管理：新增图文信息", "操作成功", "新增图文信息：" + this.intactTitle.Text, 1);
            }
            else
            {
                // The update writes this row first, then handles copies according to the
                // hiddenIsDup value that editNews stored.
                md.news(row);
                SetOperationLog("图文信息管理：编辑图文信息", "操作成功", "编辑图文信息：" + this.intactTitle.Text, 1);

                //是否是分发信息
                string isdup = this.hiddenIsDup.Value.ToString();
                // For a copy ("1") with the sync box checked, the source item and its other copies
                // are rewritten from this form. The new and old lists passed are the same element
                // read from the source, so every listed copy is refreshed and none is added or
                // deleted. A copy without the sync box checked updates only itself.
                if (isdup == "1")
                {
                    if (this.issynchronization.Checked)
                    {
                        //如果是分发信息 则和原始值一样
                        int destpkId = Convert.ToInt32(hiddenOldNewsId.Value);

                        DataAccess.GetData destgetData = new DataAccess.GetData();
                        string[] destduplicatedInfo = destgetData.GetDuplicatedBigClassInfoForNews(destpkId);
                        string dh = destduplicatedInfo[1];
                        string doh = destduplicatedInfo[1];
                        
                        //修改源分发信息
                        this.UpdateDuplicatedInfoByIs(destpkId, row["updateTime"].ToString(), row["editor"].ToString(), validDays, dh, doh);
                    }
                }
                else
                {
                    // For any other flag value, this item's copies are reconciled against the
                    // target list that may have been edited on the page.
                    UpdateDuplicatedInfo(pkId, row["updateTime"].ToString(), row["editor"].ToString(), validDays);
                }
            }

            // Runs after the item and all its copies are written, for both insert and update,
            // using the row's bigClassId.
            CreateIndex(row["bigClassId"].ToString());
        }
        #endregion
        #region function UpdateDuplicatedInfo()
        private void UpdateDuplicatedInfo(int duplicatedPkId, string updatetime, string editor, int validDays)
        {
            // hiddenValue is the new target list and hiddenOldValue is the list loaded by
            // GetDuplicatedInfo. Both are split on '|', and the comparison below is by string
            // value.
            string[] ids = hiddenValue.Value.ToString().Trim().Split(new Char[] { '|' });
            string[] oldids = hiddenOldValue.Value.ToString().Trim().Split(new Char[] { '|' });
            ArrayList alistIds = new ArrayList();

            // Blank pieces are dropped before comparing. This includes the single empty piece that
            // Split returns for an empty string.
            foreach (string s in ids)
            {
                if (s.Trim() != string.Empty)
                {
                    alistIds.Add(s);
                }
            }
            System.Collections.ArrayList alistoldids = new System.Collections.ArrayList();
            foreach (string s in oldids)
            {
                if (s.Trim() != string.Empty)
                {
                    alistoldids.Add(s);
                }
            }


            // Ids present in both lists get their copies refreshed, and each is removed from
            // alistoldids. Ids only in the new list are inserted. Whatever is left in alistoldids
            // afterwards is deleted. Example: old "3|5" and new "5|8" refreshes 5, inserts 8 and
            // deletes 3.
            for (int i = 0; i < alistIds.Count; i++)
            {
                //判断所有的值是否有在原来的值里面；如果有 就修改；否则 新增
                if (alistoldids.IndexOf(alistIds[i]) != -1)
                {
                    //修改栏目信息
                    DataAccess.GetData getData = new DataAccess.GetData();
                    // A copy can be a board row or a news row, because InsertDuplicatedInfo writes
                    // board rows for one template. Both lookups run, and each row is updated only
                    // if it is found.
                    DataSet dsBoard = getData.BoardByBigClassIdAndDuplicatedPkId(Convert.ToInt32(alistIds[i]), duplicatedPkId, "news");
                    if (dsBoard.Tables[0].Rows.Count != 0)
                    {
                        DataRow rowBoard = dsBoard.Tables[0].Rows[0];
                        // A board copy gets only grade, gate, IP and time refreshed. Its name and
                        // content are not changed here.
                        rowBoard["gradeId"] = System.Convert.ToInt32(grade.SelectedItem.Value);
                        rowBoard["gate"] = System.Convert.ToInt32(gate.SelectedItem.Value);
                        rowBoard["updateIp"] = Request.UserHostAddress;
                        rowBoard["updateTime"] = System.DateTime.Now;
                        DataAccess.ModifyData ModifyBoard = new DataAccess.ModifyData();
                        ModifyBoard.board(rowBoard);
                    }


                    DataAccess.GetData getData1 = new DataAccess.GetData();
                    //根据分栏目Id得到内容信息
                    DataAccess.GetData getDatag = new DataAccess.GetData();

                    DataSet dsBigClass = getDatag.BigClassByPkId(Convert.ToInt32(alistIds[i]));
                    DataSet dsNews = getData1.NewsByBigClassIdAndDuplicatedPkId(Convert.ToInt32(alistIds[i]), duplicatedPkId, "news");
                    if (dsNews.Tables[0].Rows.Count != 0)
                    {
                        DataRow rowInfo = dsNews.Tables[0].Rows[0];
                        // The news copy takes all shared form fields, then the update time passed
                        // in (or now if that fails to parse) and the converted picture path. Its
                        // isImageNews follows the copy's own big class template, not the source's.
                        rowInfo = AssignPublicRow(rowInfo, validDays);

                        try
                        {
                            rowInfo["updateTime"] = System.Convert.ToDateTime(updatetime);
                        }
                        catch
                        {
                            rowInfo["updateTime"] = System.DateTime.Now;
                        }

                        // 图片
                        rowInfo["imageName"] = ConvertUrl(imageName.Value);

                        #region 根据模板的不同设置isImageNews;

                        switch (Convert.ToInt32(dsBigClass.Tables[0].Rows[0]["templateId"].ToString()))
                        {
                            case 1:
                                rowInfo["isImageNews"] = 0;
                                break;
                            case 23:
                                rowInfo["isImageNews"] = 0;
                                break;
                            case 36:
                                rowInfo["isImageNews"] = 0;
                                break;
                            case 76:
                                rowInfo["isImageNews"] = 0;
                                break;
                            case 12:
                                rowInfo["isImageNews"] = 1;
                                break;
                            case 24:
                                rowInfo["isImageNews"] = 1;
                                break;
                            case 25:
                                rowInfo["isImageNews"] = 1;
                                break;
                            case 26:
                                rowInfo["isImageNews"] = 1;
                                break;
                            case 27:
                                rowInfo["isImageNews"] = 1;
                                break;
                            case 77:
                                rowInfo["isImageNews"] = 1;
                                break;
                            case 80:
                                rowInfo["isImageNews"] = 1;
                                break;
                            case 81:
                                rowInfo["isImageNews"] = 1;
                                break;
                            case 43:
                                rowInfo["isImageNews"] = 2;
                                break;
                            case 78:
                                break;
                            case 79:
                                break;
                        }
                        #endregion

                        DataAccess.ModifyData ModifyInfo = new DataAccess.ModifyData();
                        ModifyInfo.news(rowInfo);
                    }

                    //移除当前已经插入的值
                    alistoldids.Remove(alistIds[i]);
                }
                else//如果已有的栏目内容中没有该栏目，则添加
                {
                    InsertDuplicatedInfo(alistIds[i].ToString(), duplicatedPkId, updatetime, editor, validDays);
                }
            }


            // The ids still in the old list were dropped from the targets. The copy of
            // duplicatedPkId in each of those big classes is deleted.
            for (int j = 0; j < alistoldids.Count; j++)
            {
                if (alistoldids[j].ToString() != string.Empty)
                {
                    DataAccess.DeleteData ModifyInfo = new DataAccess.DeleteData();
                    ModifyInfo.DeleteDuplicatedNewsOrBoardByNewsPkIdAndBigClassId(duplicatedPkId, Convert.ToInt32(alistoldids[j].ToString()));
                }
            }
        }
        #endregion

        #region function InsertDuplicatedInfo()
        //添加分发信息
        //params bigClassId ,duplicatedPkId
        private void InsertDuplicatedInfo(string bigClassId, int duplicatedPkId, string updatetime, string editor, int validDays)
        {
            // Creates one copy of item duplicatedPkId in the given big class. A blank id does
            // nothing. The target big class's templateId chooses the table: "5" writes a board
            // row, and any other value writes a news row.
            if (bigClassId.Trim() != string.Empty)
            {
                DataAccess.GetData getData = new DataAccess.GetData();
                DataSet ds = new DataSet();
                DataAccess.ModifyData md = new DataAccess.ModifyData();

                DataAccess.GetData getDatag = new DataAccess.GetData();
                // Convert.ToInt32 throws for a non-numeric id, and Rows[0] is read directly, so
                // the id must name an existing big class.
                DataSet dsBigClass = getDatag.BigClassByPkId(Convert.ToInt32(bigClassId));

                if (dsBigClass.Tables[0].Rows[0]["templateId"].ToString() != "5")   //判断是否为留言
                {
                    //得到新闻表
                    int pkId = 0;
                    // The lookup with id 0 is used only to get a table to create the new row from.
                    ds = getData.NewsByPkId(0, GradeId, backGateId);
                    DataRow row = ds.Tables[0].NewRow();

                    row["pkId"] = pkId;
                    row["isReview"] = 0;
                    row["click"] = 0;
                    // A news copy starts at passed 0. When the page status is 1, it takes
                    // DefaultPassed from the first AuditList entry for the target big class, and
                    // stays 0 when there is no entry.
                    row["passed"] = 0;
                    if (passed == 1)
                    {
                        foreach (PurviewData pdata in PurviewSet.AuditList)
                        {
                            if (pdata.BigClassID == Convert.ToInt32(bigClassId))
                            {
                                row["passed"] = pdata.DefaultPassed;
                                break;
                            }
                        }
                    }
                    row["MenuId"] = this.menuId;
                    row["bigClassId"] = bigClassId;
                    row["usersId"] = this.UserId;
                    // 写入发布时间
                    try
                    {
                        // The update time arrives as a string produced by DataRow.ToString, so it
                        // is parsed back. If parsing fails, the current time is used.
                        row["updateTime"] = System.Convert.ToDateTime(updatetime);
                    }
                    catch
                    {
                        row["updateTime"] = System.DateTime.Now;
                    }

                    // 图片
                    row["imageName"] = ConvertUrl(imageName.Value);
                    try
                    {
                        row["width"] = "100";
                        row["height"] = "100";
                    }
                    catch
                    {
                        row["width"] = "100";
                        row["height"] = "100";
                    }

                    row["click"] = defaultClick.Text.Trim();
                    #region 根据模板的不同设置isImageNews;

                    switch (Convert.ToInt32(dsBigClass.Tables[0].Rows[0]["templateId"].ToString()))
                    {
                        case 1:
                            row["isImageNews"] = 0;
                            break;
                        case 23:
                            row["isImageNews"] = 0;
                            break;
                        case 36:
                            row["isImageNews"] = 0;
                            break;
                        case 76:
                            row["isImageNews"] = 0;
                            break;
                        case 12:
                            row["isImageNews"] = 1;
                            break;
                        case 24:
                            row["isImageNews"] = 1;
                            break;
                        case 25:
                            row["isImageNews"] = 1;
                            break;
                        case 26:
                            row["isImageNews"] = 1;
                            break;
                        case 27:
                            row["isImageNews"] = 1;
                            break;
                        case 77:
                            row["isImageNews"] = 1;
                            break;
                        case 80:
                            row["isImageNews"] = 1;
                            break;
                        case 81:
                            row["isImageNews"] = 1;
                            break;
                        case 43:
                            row["isImageNews"] = 2;
                            break;
                        case 78:
                            break;
                        case 79:
                            break;
                    }
                    #endregion
                    //分发信息等于分发为1 ，不为正常为0
                    row["isDuplicated"] = 1;
                    // These three columns mark the row as a copy of a news item. They are the
                    // values that the BigClassId-and-DuplicatedPkId lookups later search by, using
                    // "news" as the source type.
                    row["duplicateFrom"] = "news";
                    row["duplicatedPkId"] = duplicatedPkId; 
                    row["AuditUserID"] = 0;

                    // AssignPublicRow runs after the copy-specific columns; it does not touch
                    // isDuplicated, duplicateFrom, duplicatedPkId or passed, so those stay as set.
                    row = AssignPublicRow(row, validDays);
                    // pkId is a local starting at 0. The id written back for the new copy is not
                    // used further.
                    md.news(row, ref pkId);
                }
                else
                {
                    //得到留言板信息
                    ds = getData.BoardByPkId(0, GradeId, backGateId);
                    // A board copy takes only the title, grade, top flag, gate and converted
                    // content from the form. ordering is fixed at 0, showDay at 7, and updateTime
                    // at the current time rather than the source's time.
                    DataRow rowBoard = ds.Tables[0].NewRow();
                    rowBoard["pkId"] = 0;
                    // With page status 1, the board copy takes DefaultPassed from the matching
                    // AuditList entry, or 0 if there is none. Any other status is copied as-is,
                    // whereas the news branch stores 0 in that case.
                    if (passed == 1)
                    {
                        bool has = false;
                        foreach (PurviewData pdata in PurviewSet.AuditList)
                        {
                            if (pdata.BigClassID == Convert.ToInt32(bigClassId))
                            {
                                rowBoard["passed"] = pdata.DefaultPassed;
                                has = true;
                                break;
                            }
                        }
                        if (!has)
                            rowBoard["passed"] = 0;
                    }
                    else
                    {
                        rowBoard["passed"] = passed;
                    }

                    rowBoard["ordering"] = 0;
                    rowBoard["bigClassId"] = bigClassId;
                    rowBoard["name"] = intactTitle.Text.Trim();
                    rowBoard["GradeId"] = System.Convert.ToInt32(grade.SelectedItem.Value);
                    rowBoard["IsTop"] = isTop.Checked == true ? 1 : 0;
                    rowBoard["gate"] = System.Convert.ToInt32(gate.SelectedItem.Value);
                    rowBoard["updateTime"] = System.DateTime.Now;
                    rowBoard["updateIp"] = Request.UserHostAddress;
                    rowBoard["boardContent"] = ConvertUrl(content1.Value);      //内容以fckeditor编辑器为准，将文件路径进行转化
                    rowBoard["userId"] = this.UserId;
                    rowBoard["showDay"] = 7;

                    //分发信息等于分发为1 ，不为正常为0
                    rowBoard["isDuplicated"] = 1;
                    rowBoard["duplicateFrom"] = "news";
                    rowBoard["duplicatedPkId"] = duplicatedPkId;
                    md.board(rowBoard);

                }


            }
        }
        #endregion


        #region function UpdateDuplicatedInfoByIs()
        //当编辑原信息后需同步到分发信息
        //将分发信息的图片和时间更改为和原信息一致
        private void UpdateDuplicatedInfoByIs(int duplicatedPkId, string updatetime, string editor, int validDays, string hv, string hov)
        {
            // Used when a copy is saved with the sync box checked. It writes the form into the
            // source item duplicatedPkId, then reconciles the source's copies the same way
            // UpdateDuplicatedInfo does. The difference is that the new and old id lists arrive as
            // hv and hov instead of being read from hidden fields.
            DataAccess.GetData getData = new DataAccess.GetData();
            DataSet dsNewsByDuplicatedPkId = getData.NewsByPkId(duplicatedPkId, GradeId, backGateId);
            // If the source row is not found, the source is left alone, but its copies below are
            // still processed.
            if (dsNewsByDuplicatedPkId.Tables[0].Rows.Count != 0)
            {
                DataRow rowInfoByDuplicatedPkId = dsNewsByDuplicatedPkId.Tables[0].Rows[0];

                try
                {
                    rowInfoByDuplicatedPkId["updateTime"] = System.Convert.ToDateTime(updatetime);
                }
                catch
                {
                    rowInfoByDuplicatedPkId["updateTime"] = System.DateTime.Now;
                }

                // 图片
                rowInfoByDuplicatedPkId["imageName"] = ConvertUrl(imageName.Value);
                // The source row keeps its own isImageNews. Only the copies below are re-evaluated
                // against their own templates.
                rowInfoByDuplicatedPkId = AssignPublicRow(rowInfoByDuplicatedPkId, validDays);
                DataAccess.ModifyData ModifyInfoByDuplicatedPkId = new DataAccess.ModifyData();
                ModifyInfoByDuplicatedPkId.news(rowInfoByDuplicatedPkId);
            }

            // As in UpdateDuplicatedInfo, blank pieces are dropped and ids are compared as
            // strings. Matched ids are removed from the old list inside the loop, so only
            // unmatched ones reach the delete loop.
            string[] ids1 = hv.Trim().Split(new Char[] { '|' });
            string[] oldids1 = hov.Trim().Split(new Char[] { '|' });
            ArrayList alistIds = new ArrayList();

            foreach (string s in ids1)
            {
                if (s.Trim() != string.Empty)
                {
                    alistIds.Add(s);
                }
            }
            System.Collections.ArrayList alistoldids = new System.Collections.ArrayList();
            foreach (string s in oldids1)
            {
                if (s.Trim() != string.Empty)
                {
                    alistoldids.Add(s);
                }
            }
            for (int i = 0; i < alistIds.Count; i++)
            {
                //判断所有的值是否有在原来的值里面；如果有 就修改；否则 新增
                if (alistoldids.IndexOf(alistIds[i]) != -1)
                {
                    //修改栏目信息
                    DataAccess.GetData getData1 = new DataAccess.GetData();
                    // Board copies get only grade, gate, IP and time refreshed, matching the board
                    // handling in UpdateDuplicatedInfo.
                    DataSet dsBoard = getData1.BoardByBigClassIdAndDuplicatedPkId(Convert.ToInt32(alistIds[i]), duplicatedPkId, "news");
                    if (dsBoard.Tables[0].Rows.Count != 0)
                    {
                        DataRow rowBoard = dsBoard.Tables[0].Rows[0];
                        rowBoard["gradeId"] = System.Convert.ToInt32(grade.SelectedItem.Value);
                        rowBoard["gate"] = System.Convert.ToInt32(gate.SelectedItem.Value);
                        rowBoard["updateIp"] = Request.UserHostAddress;
                        rowBoard["updateTime"] = System.DateTime.Now;
                        DataAccess.ModifyData ModifyBoard = new DataAccess.ModifyData();
                        ModifyBoard.board(rowBoard);
                    }

                    //修改新闻信息
                    DataAccess.GetData getData2 = new DataAccess.GetData();
                    //根据分栏目Id得到内容信息
                    DataAccess.GetData getDatag = new DataAccess.GetData();

                    DataSet dsBigClass = getDatag.BigClassByPkId(Convert.ToInt32(alistIds[i]));
                    DataSet dsNews = getData2.NewsByBigClassIdAndDuplicatedPkId(Convert.ToInt32(alistIds[i]), duplicatedPkId, "news");
                    if (dsNews.Tables[0].Rows.Count != 0)
                    {
                        DataRow rowInfo = dsNews.Tables[0].Rows[0];

                        // Here time, picture and isImageNews are set before AssignPublicRow.
                        // AssignPublicRow writes none of those three columns, so the resulting row
                        // matches the order used in UpdateDuplicatedInfo.
                        try
                        {
                            rowInfo["updateTime"] = System.Convert.ToDateTime(updatetime);
                        }
                        catch
                        {
                            rowInfo["updateTime"] = System.DateTime.Now;
                        }

                        // 图片
                        rowInfo["imageName"] = ConvertUrl(imageName.Value);

                        #region 根据模板的不同设置isImageNews;

                        switch (Convert.ToInt32(dsBigClass.Tables[0].Rows[0]["templateId"].ToString()))
                        {
                            case 1:
                                rowInfo["isImageNews"] = 0;
                                break;
                            case 23:
                                rowInfo["isImageNews"] = 0;
                                break;
                            case 36:
                                rowInfo["isImageNews"] = 0;
                                break;
                            case 76:
                                rowInfo["isImageNews"] = 0;
                                break;
                            case 12:
                                rowInfo["isImageNews"] = 1;
                                break;
                            case 24:
                                rowInfo["isImageNews"] = 1;
                                break;
                            case 25:
                                rowInfo["isImageNews"] = 1;
                                break;
                            case 26:
                                rowInfo["isImageNews"] = 1;
                                break;
                            case 27:
                                rowInfo["isImageNews"] = 1;
                                break;
                            case 77:
                                rowInfo["isImageNews"] = 1;
                                break;
                            case 80:
                                rowInfo["isImageNews"] = 1;
                                break;
                            case 81:
                                rowInfo["isImageNews"] = 1;
                                break;
                            case 43:
                                rowInfo["isImageNews"] = 2;
                                break;
                            case 78:
                                break;
                            case 79:
                                break;
                        }
                        #endregion

                        rowInfo = AssignPublicRow(rowInfo, validDays);
                        DataAccess.ModifyData ModifyInfo = new DataAccess.ModifyData();
                        ModifyInfo.news(rowInfo);
                    }

                    //移除当前已经插入的值
                    alistoldids.Remove(alistIds[i]);
                }
                else//如果已有的栏目内容中没有该栏目，则添加
                {
                    InsertDuplicatedInfo(alistIds[i].ToString(), duplicatedPkId, updatetime, editor, validDays);
                }
            }
            // Each id left in the old list loses its copy of the source item in that big class.
            for (int j = 0; j < alistoldids.Count; j++)
            {
                if (alistoldids[j].ToString() != string.Empty)
                {
                    DataAccess.DeleteData ModifyInfo = new DataAccess.DeleteData();
                    ModifyInfo.DeleteDuplicatedNewsOrBoardByNewsPkIdAndBigClassId(duplicatedPkId, Convert.ToInt32(alistoldids[j].ToString()));
                }
            }
        }
        #endregion

        #region function cancel_Click()
        /// <summary>
        /// Leaves the page for ret without validating or saving anything.
        /// </summary>
        protected void cancel_Click(object sender, EventArgs e)
        {
            Response.Redirect(this.ret);
        }
        #endregion

        #region properity
        /// <summary>
        /// 取URL pkId
        /// </summary>
        public int pkId
        {
            get
            {
                try
                {
                    // Read from the query string on every access. A missing key gives 0, because
                    // Convert.ToInt32 of a null string returns 0. A non-numeric or out-of-range
                    // value is caught and also gives 0, which the save methods treat as an insert.
                    return Convert.ToInt32(Request.QueryString["pkId"]);
                }
                catch
                {
                    return 0;
                }
            }
        }

        #endregion

        #region 行列信息
        /// <summary>
        /// 保存公共行列信息
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private DataRow AssignPublicRow(DataRow row,int validDays)
        {
            // Copies the form fields that the item and all its copies share onto row, and returns
            // the same row. Some columns are fixed instead of taken from the form: showReviewLink
            // 0, width and height "100", albumId 0. The callers have already converted
            // autoPageCharNum and readPoint once before reaching here.
            row["intactTitle"] = this.intactTitle.Text.Trim();
            row["subheading"] = this.subheading.Text.Trim();
            row["isRecommand"] = this.isRecommand.Checked == true ? 1 : 0;
            row["isTop"] = this.isTop.Checked == true ? 1 : 0;
            row["showReviewLink"] = 0;
            row["author"] = this.author.Text.Trim();
            row["AuthorMail"] = this.authorMail.Text.Trim();
            row["CopyFrom"] = this.copyFrom.Text.Trim();
            row["copyFromLink"] = this.copyFromLink.Text.Trim();
            row["about"] = this.about.Text.Trim();
            row["pageType"] =System.Convert.ToInt32(this.pageType.SelectedValue);
            row["autoPageCharNum"] = Convert.ToInt32(this.autoPageCharNum.Text.Trim()); ;
            row["readPoint"] = System.Convert.ToInt32(this.readPoint.Text.Trim());
            row["itemType"] = Convert.ToInt32(itemType.SelectedValue);
            row["content"] = ConvertUrl(content1.Value);
            row["descript"] = tbDescript.Text.Trim();
            // editor grows by one entry on each save. An empty editor with user "admin" becomes
            // ",admin", and a second save makes it ",admin,admin".
            row["editor"] = row["editor"].ToString() + "," + UserName;
            row["specialId"] = System.Convert.ToInt32(this.special1.SelectedItem.Value);
            row["GradeId"] = System.Convert.ToInt32(this.grade.SelectedItem.Value);
            row["updateIp"] = Request.UserHostAddress;
            row["gate"] =System.Convert.ToInt32( this.gate.SelectedItem.Value);
            row["validDays"] = validDays;
            row["useSubHeading"] = this.useSubHeading.Checked == true ? 1 : 0;
            row["departmentId"] = System.Convert.ToInt32(this.department.SelectedItem.Value);
            row["listTitle"] = this.listTitleUrl.Text.Trim();
            row["useListTitle"] = this.useListTitle.Checked == true ? 1 : 0;
            // click is stored as the trimmed text of defaultClick. On insert this replaces the 0
            // set earlier.
            row["click"] = defaultClick.Text.Trim();
            row["width"] = "100";
            row["height"] = "100";
            row["albumId"] = 0;
            return row;
        }
        #endregion

        #region protected void btnDraft_Click(object sender, EventArgs e)
        /// <summary>
        /// 保存至草稿箱
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnDraft_Click(object sender, EventArgs e)
        {
            // Runs the same checks in the same order as ok_Click, then saves through saveRowDraft.
            // That path never creates, updates or deletes copies.
            if (System.Text.RegularExpressions.Regex.IsMatch(about.Text.Trim(), "[\\*\\?\"'\\.\\(\\)\\,]+"))
            {
                Response.Write("<script>alert('相关信息不能包括\"\\'\\*\\?\\,\\.\\(\\)等特殊字符')</script>");
                return;
            }

            try
            {
                int readpt = Convert.ToInt32(readPoint.Text.Trim());
                if (readpt < 0)
                    alert("必须大于等于零!");
            }
            catch
            {
                alert("必须输入数字类型!");
                return;
            }

            try
            {
                int charNum = Convert.ToInt32(autoPageCharNum.Text.Trim());
                if (charNum < 1000)
                    alert("必须大于1000!");
            }
            catch
            {
                alert("必须输入数字类型!");
                return;
            }

            // 标题标题验证	
            String titleText = this.listTitleUrl.Text.Trim();

            // 使用列表标题时，列表标题不能为空
            if (this.useListTitle.Checked && titleText == "")
            {
                alert("使用列表标题时不能为空!");
                return;
            }

            // 使用副标题时 副标题为空，则不能保存。
            if (this.useSubHeading.Checked && (this.subheading.Text.Trim() == ""))
            {
                alert("使用副标题选中时，副标题不能为空！");
                return;
            }

            int validDays = -1;
            if (!int.TryParse(this.ValidDays.Text.Trim(), out validDays))
            {
                alert("必须输入数字类型!");
                return;
            }

            if (this.defaultClick.Text.Trim() == "")
            {
                alert("点击率不能为空");
                return;
            }

            // As in ok_Click, edit decides the update path, and pkId from the query string falls
            // back to 0, which means insert.
            if (this.edit)
            {
                saveRowDraft(this.pkId, validDays);
            }
            else
            {
                saveRowDraft(0, validDays);
            }

            // Cleared after the draft save, the same as after a normal save.
            Common.DelRubbishFile.RubbishFileNames = "";

            Response.Redirect("success.aspx?bigClassId=" + this.bigClassId
                                + "&menuId=" + this.menuId.ToString());
        }
        #endregion

        #region private void saveRowDraft(int pkId, int validDays)
        /// <summary>
        /// 添加至草稿箱
        /// </summary>
        /// <param name="pkId"></param>
        /// <param name="validDays"></param>
        private void saveRowDraft(int pkId, int validDays)
        {
            // Follows saveRow's structure with these differences: a new row is stored with passed
            // 3, an existing row keeps its passed value, isImageNews is always 1 whatever the
            // template, isStatic is not reset, and no copies or index are touched.
            DataAccess.GetData getData = new DataAccess.GetData();
            DataSet ds = new DataSet();
            DataAccess.ModifyData md = new DataAccess.ModifyData();
            ds = getData.NewsByPkId(pkId, GradeId, backGateId);
            DataRow row;
            // The insert branch mirrors saveRow: release time falls back to now, and the
            // placeholder picture is replaced by the first content image when there is one.
            if (pkId == 0)
            {
                row = ds.Tables["table"].NewRow();
                row["pkId"] = 0;
                row["isReview"] = 0;
                row["click"] = 0;
                row["passed"] = 3;        // 草稿信息
                row["MenuId"] = this.menuId;
                row["bigClassId"] = this.bigClassId;
                row["usersId"] = this.UserId;
                // 发布日期功能实现
                try
                {
                    // 输入为空、或是自动生成
                    if (releasetime.Text.Trim() != "")
                    {
                        if (releasetime.Text.Trim() == "自动生成")
                        {
                            row["updateTime"] = System.DateTime.Now;
                        }
                        else
                        {
                            row["updateTime"] = System.Convert.ToDateTime(releasetime.Text);
                        }
                            
                    }
                    else
                    {
                        row["updateTime"] = System.DateTime.Now;
                    }
                }
                catch
                {
                    row["updateTime"] = System.DateTime.Now;
                }
                // 图片为空时，默认是内容第一张图片
                if (imageName.Value == "../Images/uploadfiles/nopic.gif")
                {
                    // 匹配<img>中的src数值  
                    string pattern = @"<img\b[^<>]*?\bsrc[\s\t\r\n]*=[\s\t\r\n]*[""']?[\s\t\r\n]*(?<imgUrl>[^\s\t\r\n""'<>]*)[^<>]*?/?[\s\t\r\n]*>";
                    System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex(pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    System.Text.RegularExpressions.MatchCollection mc = re.Matches(content1.Value);
                    if (mc.Count > 0)
                    {
                        row["imageName"] = ConvertUrl(mc[0].Groups["imgUrl"].Value);
                    }
                    else
                    {
                        row["imageName"] = "./Images/uploadfiles/nopic.gif";
                    }
                }
                else
                {
                    row["imageName"] = ConvertUrl(imageName.Value);
                }

                // 分发新闻
                row["isDuplicated"] = 0;            //表示被抄送的和转载
                row["duplicateFrom"] = "";          //正常信息的duplicateFrom为空
                row["duplicatedPkId"] = 0;          //duplicatedPkId为0。目的是为了在更新的时候定位
                row["AuditUserID"] = 0;
            }
            else
            {
                // An existing row keeps its passed, AuditUserID and static columns. Only the time,
                // the picture and the shared fields change.
                row = ds.Tables["table"].Rows[0];
                /*发布时间*/
                try
                {
                    // A release time that fails to parse is ignored, so the stored time stays as
                    // it was.
                    if (releasetime.Text.Trim() != "")
                    {
                        row["updateTime"] = System.Convert.ToDateTime(releasetime.Text);
                    }
                }
                catch
                {
                }
                /*图片名称*/
                if (imageName.Value != "../Images/uploadfiles/nopic.gif")
                {
                    row["imageName"] = ConvertUrl(imageName.Value);
                }
                else
                {
                    row["imageName"] = "./Images/uploadfiles/nopic.gif";
                }
            }
            // Drafts get isImageNews 1 without consulting the big class template that saveRow
            // uses.
            row["isImageNews"]=1;
            // 必填字段、存储草稿
            row["click"] = defaultClick.Text.Trim();
            row["width"] = "100";
            row["height"] = "100";

            // AssignPublicRow sets click, width and height again to the same values given just
            // above, and appends the user to editor.
            row = AssignPublicRow(row, validDays);

            if (pkId == 0)
            {
                // The insert overload fills pkId by ref. Unlike saveRow, the new id is not passed
                // on, because drafts have no copies.
                md.news(row, ref pkId);
                SetOperationLog("图文信息管理：新增草稿", "操作成功", "新增草稿：" + this.intactTitle.Text, 1);
                next = Request.Url.ToString();
            }
            else
            {
                md.news(row);
                SetOperationLog("图文信息管理：修改草稿", "操作成功", "修改草稿：" + this.intactTitle.Text, 1);
            }
        }
        #endregion
    }
}
