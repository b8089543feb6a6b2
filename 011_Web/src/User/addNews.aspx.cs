/*
 * Backs a form that creates a news item or edits an existing one, and keeps copies of that item in
 * other columns in step with it. On first load, Page_Load checks rights and calls init to fill the
 * lists. When editing, it then calls showData to load the stored row into the controls. On
 * postback, btn_Click checks the input with checkData and then calls insertNews or updateNews.
 * Both build their row through AssignPublicRow and then add, update or delete copies in each
 * column id listed in hiddenValue, comparing it with hiddenOldValue. The hidden fields set by
 * showData carry the copy state to the postback. LoadHtml is a separate static web method that
 * returns the body of a remote page for the editor.
 */
using System;
using System.Collections;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Services;
using System.Net;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Data.SqlClient;
namespace Web.User
{
    public partial class addNews : UserPageBase
    {
        public int fileId = 0;
       
        /// <summary>
        /// Holds the description length limit read from the menu row. Both "0" and an empty value
        /// mean no limit, and then init shows no length hint.
        /// </summary>
        protected string deslength = "0";
        /// <summary>
        /// Set through the ref argument of authorizationUser on every request; on the first load it
        /// decides whether btnOk is enabled.
        /// </summary>
        private bool canManage;
        #region QueryString
        /// <summary>
        /// 得到新闻的PkId
        /// </summary>
        public int pkId
        {
            // Read again from the query string on each access.
            get {
                try
                {
                    // A missing key gives 0, because Convert.ToInt32 of a null string returns 0. A
                    // non-numeric or overflowing value throws, and the catch turns it into 0, so
                    // "?pkId=abc" also gives 0.
                    return  Convert.ToInt32(Request.QueryString["pkId"]);
                }
                catch
                {
                    return 0;
                }
            }
        }
        private string code
        {
            get {
                try
                {
                    // A missing key makes ToString throw on null; the catch turns that into an
                    // empty string.
                    return Request.QueryString["code"].ToString(); 
                }
                catch
                {
                    return ""; 
                }
            }
        }
        #endregion

        #region 页面加载 
        /// <summary>
        /// 页面初始
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs before the IsPostBack test, so the rights check is repeated on every request,
            // postbacks included.
            authorizationUser(menuId, ref canManage);
            // Controls fill only on the first request; on postbacks they keep the user's values
            // from view state, and refilling them would overwrite those edits.
            if (!IsPostBack)
            {
              

                init();
                btnOk.Text = "添 加";
                btnOk.Enabled = canManage;
                if (edit)
                {
                    btnOk.Text = "更 新";
                    // showData has to run after init, because it selects items in the lists that
                    // init binds.
                    showData();
                  
                }


                // Any right value other than 1 leaves the box visible but locked, so the stored
                // value shown by showData cannot be changed.
                if (TopRight != 1)
                {
                    isTop.Enabled = false;
                }

                if (RecommandRight != 1)
                {
                    isRecommand.Enabled = false;
                }
            }

        }

        #endregion

        #region 私有函数
        /// <summary>
        /// 页面初始化
        /// </summary>
        private void init()
        {
            dropDownSpecial(ddlspecial);
            dropDownDept(department,PurviewSet.Department);
            dropDownGate(gate);
            dropDownGrade(grade);
            DataSet ds = new DataSet();
            // The template list is bound first, so the menu's default template can be selected in
            // it below.
            ds = new DataAccess.GetData().LayoutTemplateByType(0);
            BindDdl(itemType, ds, "name", "pkId", "");
            ds = new DataAccess.GetData().MenuByPkId(menuId);
            int itemTypeId = 0;
            // The menu's defaults apply only when exactly one menu row comes back; otherwise
            // itemTypeId stays 0 and the list keeps its first item.
            if (ds.Tables[0].Rows.Count == 1)
            {
                // An empty newsTemplateId would make Convert.ToInt32 throw here.
                itemTypeId = Convert.ToInt32(ds.Tables[0].Rows[0]["newsTemplateId"].ToString());
                if (ds.Tables[0].Rows[0]["deslength"].ToString() != "")
                { deslength = ds.Tables[0].Rows[0]["deslength"].ToString(); }
            }
            if (itemTypeId != 0)
            {
                itemType.SelectedValue = itemTypeId.ToString();
            }
            defaultClick.Text = Common.Config.newsDefaultClick.ToString();
            // Placeholder image for a new item; showData replaces it when a stored item has its
            // own image.
            imageName.Value = PathPrefix + "Images/uploadfiles/nopic.gif";
            // Starts the release time at now, in the same format showData uses, so checkData can
            // parse it back.
            releasetime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // With the setting at 0 the release time is locked to the moment the page was first
            // shown.
            if (Common.Config.isAllowNewsUpdtime == 0)
            {
                releasetime.Enabled = false;
            }
            // The description row appears only for code "news1". The typing hint and the ta(this)
            // input handlers are added only when a non-zero limit came from the menu row.
            if(this.code == "news1")
            {
                this.trdescript.Visible = true;
                if (deslength != "" && deslength != "0")
                {
                    this.lbdeslen.Text = "输入文字请在 " + deslength + " 字以内！";
                    tbDescript.Attributes.Add("onPropertyChange", "ta(this)");
                    tbDescript.Attributes.Add("oninput", "ta(this)");
                }
            }

            if (!edit)
            {
                // The contribute row shows only for a new item, when buildByAsp is set, when
                // IsAllowCtb is 1, and when the main-site service reports that contributions are
                // allowed. Every other case hides it.
                if (Common.Config.buildByAsp)
                {
                    if (Common.Config.IsAllowCtb == 1)
                    {
                        bool IsAllowCtb = false;
                        try
                        {
                            // If the service call throws, the alert is queued and IsAllowCtb stays
                            // false, so the row is hidden.
                            IsAllowCtb = WebServiceUtil.IsAllowSiteContribute();
                        }
                        catch
                        {
                            alert("连接主站投稿服务失败！请检查您配置的主站地址！");
                        }
                        if (IsAllowCtb)
                        {
                            this.ContributeDiv.Visible = true;
                            // Binds the main site's classes by name and bigClassId; insertNews
                            // reads the chosen value as the contribution's class.
                            DataSet dsContributeClass = WebServiceUtil.GetSiteContributeClass();
                            this.ddlContributeClass.DataSource = dsContributeClass;
                            this.ddlContributeClass.DataTextField = "name";
                            this.ddlContributeClass.DataValueField = "bigClassId";
                            this.ddlContributeClass.DataBind();
                        }
                        else
                        {
                            this.ContributeDiv.Visible = false;
                        }
                    }
                    else
                    {
                        this.ContributeDiv.Visible = false;
                    }
                }
                else
                {
                    this.ContributeDiv.Visible = false;
                }
            }
            else
            {
                this.ContributeDiv.Visible = false;
            }

        }
        
        /// <summary>
        /// 显示数据
        /// </summary>
        private void showData()
        {
            DataSet ds = new DataSet();
            // When no row is found the method returns at once, and the controls keep the defaults
            // that init set.
            ds = new DataAccess.GetData().NewsByPkId(pkId, GradeId, backGateId);
            if (ds.Tables["table"].Rows.Count == 0)
            {
                return;
            }
            DataRow row = ds.Tables[0].Rows[0];
            // The stored ids are turned into ints and selected in the lists that init filled.
            dropDown(ddlspecial, Convert.ToInt32(row["specialId"].ToString()));
            dropDown(grade, Convert.ToInt32(row["GradeId"].ToString()));
            dropDown(department, Convert.ToInt32(row["departmentId"].ToString()));
            dropDown(gate, Convert.ToInt32(row["gate"].ToString()));
            listTitleUrl.Text = row["listTitle"].ToString();
            subheading.Text = row["subheading"].ToString();
            intactTitle.Text = row["intactTitle"].ToString();
            if (row["isRecommand"].ToString() == "1")
            {
                isRecommand.Checked = true;
            }
            if (row["isTop"].ToString() == "1")
            {
                isTop.Checked = true;
            }
            if (row["useListTitle"].ToString() == "1")
            {
                useListTitle.Checked = true;
                listTitleUrl.Attributes.Add("Style", "display:inline-block");
            }
            if (row["showReviewLink"].ToString() == "1")
            {
                showReviewLink.Checked = true;
            }
            author.Text = row["author"].ToString();
            authorMail.Text=row["AuthorMail"].ToString();
            copyFrom.Text = row["CopyFrom"].ToString();
            copyFromLink.Text = row["copyFromLink"].ToString();
            about.Text = row["about"].ToString();
            dropDown(pageType, Convert.ToInt32(row["pageType"].ToString()));
            autoPageCharNum.Text = row["autoPageCharNum"].ToString();
            readPoint.Text = row["readPoint"].ToString();
            dropDown(itemType, Convert.ToInt32(row["itemType"].ToString()));
            // Stored content goes through RConvertUrl for display; AssignPublicRow applies
            // ConvertUrl to the same field on save, so the two calls work as a pair.
            content1.Value = RConvertUrl(row["content"].ToString());
            // int.TryParse sets vd to 0 when it fails, so the -1 start value is lost. A null or
            // non-numeric validDays therefore behaves like 0.
            int vd = -1;
            int.TryParse(row["validDays"].ToString(), out vd);
            // Maps the stored value to the option list. For example, -1 gives index 0, 0 gives
            // index 2, and 30 gives index 1, and the text box shows the number itself.
            if (vd < 0)
            {
                ValidDaysOption.SelectedIndex = 0;
            }
            else if (vd == 0)
            {
                ValidDaysOption.SelectedIndex = 2;
            }
            else
            {
                ValidDaysOption.SelectedIndex = 1;
            }
            ValidDays.Text = vd.ToString();
            // Throws if the stored updateTime is not a parsable date; the result is re-formatted
            // to the same pattern used in init.
            releasetime.Text = DateTime.Parse(row["updateTime"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
            if (row["useSubHeading"].ToString() == "1")
            {
                useSubHeading.Checked = true;
            }
            defaultClick.Text = row["click"].ToString();
            tbDescript.Text = row["descript"].ToString();
           
            imageName.Value = RConvertUrl(row["imageName"].ToString());
            
            // When the stored image is blank, the preview and the hidden field both fall back to
            // the placeholder, so a later save stores the placeholder path.
            if (row["imageName"].ToString().Trim() == "")
            {
                pho.Src = PathPrefix + "/images/uploadfiles/nopic.gif";
                imageName.Value = PathPrefix + "/images/uploadfiles/nopic.gif";
            }
            else
            {
                pho.Src = RConvertUrl(row["imageName"].ToString());
            }

            //抄送信息
            hiddenIsDup.Value = row["isDuplicated"].ToString();
            // "0" means this row is an original. Its copy targets are loaded into the hidden
            // fields, and the sync box is hidden because it only applies to copies.
            string isDup = row["isDuplicated"].ToString();
            if (isDup == "0")
            {
                isSynchro.Visible = false;
                GetDuplicatedInfo(pkId);
            }
            else
            {
                // Any other value means this row is itself a copy. The column picker is disabled,
                // and hiddenOldNewsId keeps the source item's id, which updateNews uses when
                // isSynchro is checked.
                txtDuplicateBigClass.Text = "当前已经是抄送信息，抄送功能不可用。";
                txtDuplicateBigClass.Attributes.Add("Style", "display:inline-block");
                txtDuplicateBigClass.Enabled = false;
                cslabel.Visible = false;
                isSynchro.Visible = true;
                hiddenOldNewsId.Value = row["duplicatedPkId"].ToString();
            }
            // A passed value of 3 marks a draft; insertNews sets it for type "B". Only drafts get
            // the draft button in edit mode.
            if (row["passed"].ToString().Trim() == "3")
            {
                btnDraft.Visible = true;
                btnOk.Text = "提 交";
            }
            else
            {
                btnDraft.Visible = false;
            }
        }
        
        private void GetDuplicatedInfo(int pkId)
        {
            DataAccess.GetData gd = new DataAccess.GetData();
            // The result's first entry holds the copy columns' names for display. The second holds
            // their ids joined by '|', which the update methods split.
            string[] hiddenInfo = gd.GetDuplicatedBigClassInfoForNews(pkId);

            hiddenName.Value = hiddenInfo[0];
            hiddenValue.Value = hiddenInfo[1];
            // hiddenOldValue gets the same ids as hiddenValue. After the client edits hiddenValue,
            // UpdateDuplicatedInfo compares the two to find columns that were added, kept or
            // dropped.
            hiddenOldValue.Value = hiddenInfo[1];

            txtDuplicateBigClass.Text = hiddenInfo[0];
            // The textbox is revealed only when at least one copy column exists.
            if (hiddenInfo[0].Length > 0)
            {
                txtDuplicateBigClass.Attributes.Add("Style", "display:inline-block");
            }
        }
        #endregion

        #region 按钮的点击事件
        /// <summary>
        /// 按钮的点击事件
        /// </summary>
        protected void btn_Click(object sender, EventArgs e)
        {
            
            // ValidDays is parsed before the switch for the save buttons, and the cancel button
            // skips the check. A failed parse alerts and stops; the parsed value then flows into
            // AssignPublicRow as validDays.
            int validDays = -1;
            if (!int.TryParse(ValidDays.Text.Trim(), out validDays) && ((Control)sender).ID != "btnCancel")
            {
                alert("新闻有效期取值时不是数字类型!");
                return;
            }
            switch (((Control)sender).ID)
            {
                case "btnOk":
                    {
                        // checkData guards the Convert calls in AssignPublicRow; without it, bad
                        // numbers or dates would throw during the save.
                        if (!checkData())
                        {
                            return;
                        }
                        if (edit)
                        {
                            // Type "A" is a normal save. updateNews returns nothing, so the
                            // redirect follows whenever no exception was thrown.
                            updateNews(pkId, "A", validDays);
                            // Clears the shared member that LoadHtml assigns image paths to, once
                            // the save has gone through.
                            Common.DelRubbishFile.RubbishFileNames = "";
                            Response.Redirect("success.aspx?bigClassId=" + bigClassId.ToString() + "&menuId=" + menuId.ToString());
                        }
                        else
                        {
                            // insertNews returns 0 when the data layer gave back no new id, and
                            // then the page stays with an alert.
                            if (insertNews("A", validDays) > 0)
                            {
                                Common.DelRubbishFile.RubbishFileNames = "";
                                Response.Redirect("success.aspx?bigClassId=" + bigClassId.ToString() + "&menuId=" + menuId.ToString());
                            }
                            else
                            {
                                alert("保存失败！请重新保存试试");
                            }
                        }
                    }
                    break;
                // Same flow as btnOk but with type "B": insertNews stores the item with passed 3
                // and skips copies and contribution.
                case "btnDraft":
                    {
                        if (!checkData())
                        {
                            return;
                        }
                        if (edit)
                        {
                            updateNews(pkId, "B", validDays);
                            Common.DelRubbishFile.RubbishFileNames = "";
                            Response.Redirect("success.aspx?bigClassId=" + bigClassId.ToString() + "&menuId=" + menuId.ToString());
                        }
                        else
                        {
                            if (insertNews("B", validDays) > 0)
                            {
                                Common.DelRubbishFile.RubbishFileNames = "";
                                Response.Redirect("success.aspx?bigClassId=" + bigClassId.ToString() + "&menuId=" + menuId.ToString());
                            }
                            else
                            {
                                alert("保存失败！请重新保存试试");
                            }
                        }
                    }
                    break;
                case "btnCancel":
                    {
                        // ret comes from the base page; no checks or saves happen on cancel.
                        Response.Redirect(ret);
                    }
                    break;
            }
        }
        #endregion

        /// <summary>
        /// 抄送*******************
        /// </summary>
        /// <param name="duplicatedPkId"></param>
        /// <param name="updatetime"></param>
        /// <param name="editor"></param>
        /// <param name="validDays"></param>
        private void InsertDupInfo(string bigClassId, int duplicatedPkId, string updatetime, string editor, int validDays)
        {
            // insertNews passes every piece of the split hidden value, including empty ones, so
            // blanks are skipped here. For example, "12|15|" yields "12", "15" and "", and the
            // last one returns.
            if (bigClassId.Trim() == string.Empty)
            {
                return;
            }
            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet ds = new DataSet();
            DataAccess.ModifyData md = new DataAccess.ModifyData();

            // Assumes the column exists, since Rows[0] is read without a count check. Template id
            // "5" makes a board row instead of a news row.
            DataSet dsBigClass = new DataAccess.GetData().BigClassByPkId(Convert.ToInt32(bigClassId));

            if (dsBigClass.Tables[0].Rows[0]["templateId"].ToString() == "5")//留言板
            {
                // The lookup with id 0 is used only for its table's columns; the new row comes
                // from NewRow and is handed to md.board directly.
                ds = gd.BoardByPkId(0, GradeId, backGateId);
                DataRow row = ds.Tables[0].NewRow();
                
                row["pkId"] = 0;
                // When the saver's passed value is 1, the target column's default passed value is
                // taken from PurviewSet.AuditList, or 0 when the column has no entry. Any other
                // passed value is copied unchanged.
                if (this.passed == 1)
                {
                    //检查默认机设置
                    bool bHave = false;
                    foreach (PurviewData p in PurviewSet.AuditList)
                    {
                        if (p.BigClassID == Convert.ToInt32(bigClassId))
                        {
                            row["passed"] = p.DefaultPassed;
                            bHave = true;
                            break;
                        }
                    }
                    if (!bHave)
                    {
                       row["passed"] = 0;
                    }
                }
                else
                {
                    row["passed"] = passed;
                }
                row["ordering"] = 0;
                row["bigClassId"] = bigClassId;
                row["name"] = intactTitle.Text.Trim();
                row["GradeId"] = Convert.ToInt32(grade.SelectedItem.Value);
                row["IsTop"] = isTop.Checked ? 1 : 0;
                row["gate"] = Convert.ToInt32(gate.SelectedItem.Value);
                row["updateTime"] = DateTime.Now;
                row["updateIp"] = Request.UserHostAddress;
                row["boardContent"] = ConvertUrl(content1.Value);
                row["userId"] = UserId;
                // Board copies get a fixed showDay of 7 and the current time, not the release time
                // field.
                row["showDay"] = 7;
                // These three columns link a copy to its source. The lookups by column id, source
                // id and "news" in the update methods rely on them to find the copy.
                row["isDuplicated"] = 1;
                row["duplicateFrom"] = "news";
                row["duplicatedPkId"] = duplicatedPkId;
                md.board(row);
            }
            else//其他模型
            {
                int newPkId = 0;
                // As with the board branch, the id-0 lookup only supplies the table's columns for
                // NewRow.
                ds = gd.NewsByPkId(0, GradeId, backGateId);
                {
                    DataRow row = ds.Tables[0].NewRow();
                    row["pkId"] = newPkId;
                    row["isReview"] = 0;
                    row["click"] = 0;
                    row["passed"] = 0;
                    // News copies start at passed 0. Only a saver whose passed is 1, copying into
                    // a column listed in AuditList, gets that column's default.
                    if (this.passed == 1)
                    {
                        foreach (PurviewData p in PurviewSet.AuditList)
                        {
                            if (p.BigClassID == Convert.ToInt32(bigClassId))
                            {
                                row["passed"] = p.DefaultPassed;
                                break;
                            }
                        }
                    }
                    row["MenuId"] = menuId;
                    row["bigClassId"] = bigClassId;
                    row["usersId"] = UserId;
                    try
                    {
                        // An unparsable date falls back to now. AssignPublicRow below overwrites
                        // updateTime with the release time field anyway.
                        row["updateTime"] = Convert.ToDateTime(updatetime);
                    }
                    catch
                    {
                        row["updateTime"] = DateTime.Now;
                    }
                    // The listed template ids set isImageNews to 0, 1 or 2. An id not listed
                    // leaves the column as NewRow created it.
                    switch (Convert.ToInt32(dsBigClass.Tables[0].Rows[0]["templateId"].ToString()))
                    {
                        //文章，问卷，下载，未知，招聘
                        case 1:
                        case 23:
                        case 36:
                        case 76:
                            {
                                row["isImageNews"] = 0;
                                break;
                            }

                        //图片
                        case 12:
                        case 24:
                        case 25:
                        case 26:
                        case 27:
                        case 77:
                        case 80:
                        case 81:
                            {
                                row["isImageNews"] = 1;
                                break;
                            }
                        //视频      
                        case 43:
                            {
                                row["isImageNews"] = 2;
                                break;
                            }
                    }
                    row["isDuplicated"] = 1;
                    row["duplicateFrom"] = "news";
                    row["duplicatedPkId"] = duplicatedPkId;
                    row["AuditUserID"] = 0;

                    // Fills all shared content fields from the form, so the copy carries the same
                    // title, body and settings as the source.
                    row = AssignPublicRow(row, validDays);

                    // The ref overload is the insert path used by insertNews; newPkId receives the
                    // copy's id, which is not used afterwards.
                    md.news(row, ref newPkId);

                }
            }
        }

        /// <summary>
        /// 负责更新抄送信息
        /// </summary>
        /// <param name="duplicatedPkId"></param>
        /// <param name="updatetime"></param>
        /// <param name="editor"></param>
        /// <param name="validDays"></param>
        private void UpdateDuplicatedInfo(int duplicatedPkId, string updatetime, string editor, int validDays)
        {
            // Both hidden values are split on '|' and empty pieces dropped. hvArr holds the
            // columns chosen now, and hovArr the ones that had copies when the page was loaded.
            string[] hv = hiddenValue.Value.ToString().Trim().Split('|');
            string[] hov = hiddenOldValue.Value.ToString().Trim().Split('|');//老的抄送栏目id
            ArrayList hvArr = new ArrayList();  //当前抄送栏目的集合
            foreach (string s in hv)
            {
                if (s.Trim() != string.Empty)
                {
                    hvArr.Add(s);
                }
            }
            ArrayList hovArr = new ArrayList(); //老的栏目抄送集合
            foreach (string s in hov)
            {
                if (s.Trim() != string.Empty)
                {
                    hovArr.Add(s);
                }
            }
            /*     
                     当前老的处理情况：
                     
                       当前栏目	    老的栏目 	     处理程序 
                         1001,1003			1001,1002
                     栏目删除1002	更新1001的信息	删除1002的信息
                     栏目删除1005	增加1003的信息	更新1001,1003的信息
                    
                    
                     当抄送栏目更改的时候，当前已经抄送的新闻信息，被修改的情况
                     1、更新原来新闻信息
                     2、更新现在有的抄送栏目中
                     3、删除原来抄送栏目中的信息
                     4、增加原来没有的抄送栏目的信息
                    
             */
            for (int i = 0; i < hvArr.Count; i++)
            {
                //当抄送新闻时候有的栏目原来就有
                if (hovArr.IndexOf(hvArr[i]) != -1)
                {
                    //这个主要是为了更新抄送栏目待审核新闻的显示时间
                    DataAccess.GetData gd1 = new DataAccess.GetData();
                    // For a column kept in both sets, a board copy, if one exists, gets the
                    // current grade, gate, address and time. A news copy is looked up separately
                    // below, since the copy's kind depends on the column's template.
                    DataSet dst = gd1.BoardByBigClassIdAndDuplicatedPkId(Convert.ToInt32(hvArr[i]), duplicatedPkId, "news");
                    if (dst.Tables[0].Rows.Count != 0)
                    {
                        DataRow newRow = dst.Tables[0].Rows[0];
                        newRow["gradeId"] = Convert.ToInt32(grade.SelectedItem.Value);
                        newRow["gate"] = Convert.ToInt32(gate.SelectedItem.Value);
                        newRow["updateIp"] = Request.UserHostAddress;
                        newRow["updateTime"] = DateTime.Now;
                        DataAccess.ModifyData md = new DataAccess.ModifyData();
                        md.board(newRow);

                    }

                    DataAccess.GetData gd = new DataAccess.GetData();
                    DataAccess.GetData gdClass = new DataAccess.GetData();
                    DataSet dsBigClass = gdClass.BigClassByPkId(Convert.ToInt32(hvArr[i])); //得到当前栏目的信息
                    DataSet ds = gd.NewsByBigClassIdAndDuplicatedPkId(Convert.ToInt32(hvArr[i]), duplicatedPkId, "news");
                    // With no news copy found for a kept column, nothing is written, but the
                    // column is still removed from hovArr below, so it is not deleted either.
                    if (ds.Tables[0].Rows.Count != 0)
                    {
                        DataRow newRow = ds.Tables[0].Rows[0];

                        // Same template mapping as in InsertDupInfo, except that image and video
                        // columns also take the current image path.
                        switch (Convert.ToInt32(dsBigClass.Tables[0].Rows[0]["templateId"].ToString()))//当前栏目的模版ID
                        {
                            //文章，问卷，下载，未知
                            case 1:
                            case 23:
                            case 36:
                            case 76:
                                {
                                    newRow["isImageNews"] = 0;
                                    break;
                                }
                            //图片
                            case 12:
                            case 24:
                            case 25:
                            case 26:
                            case 27:
                            case 77:
                            case 80:
                            case 81:
                                {
                                    newRow["isImageNews"] = 1;
                                    newRow["imageName"] = ConvertUrl(imageName.Value);
                                    break;
                                }
                            //视频
                            case 43:
                                {
                                    newRow["isImageNews"] = 2;
                                    newRow["imageName"] = ConvertUrl(imageName.Value);
                                    break;
                                }
                        }
                        // Refreshes all shared fields from the form. The overload without ref
                        // updates the existing row.
                        newRow = AssignPublicRow(newRow, validDays);
                        DataAccess.ModifyData md = new DataAccess.ModifyData();
                        md.news(newRow);


                    }
                    // Removing each matched id leaves hovArr holding only the dropped columns. For
                    // example, old "1001|1002" and new "1001|1003" update 1001, insert 1003 and
                    // leave 1002 to be deleted.
                    hovArr.Remove(hvArr[i]);//删除已更新的抄送栏目
                }
                else
                {
                    //新增抄送信息
                    InsertDupInfo(hvArr[i].ToString(), duplicatedPkId, updatetime, editor, validDays);
                }
            }
            //删除原来设置过的抄送新闻ID
 
            for (int i = 0; i < hovArr.Count; i++)
            {
                if (hovArr[i].ToString() != string.Empty)
                {
                    DataAccess.DeleteData dd = new DataAccess.DeleteData();
                    // Removes whichever copy, news or board, exists for this source item in the
                    // dropped column.
                    dd.DeleteDuplicatedNewsOrBoardByNewsPkIdAndBigClassId(duplicatedPkId, Convert.ToInt32(hovArr[i].ToString()));
                }
            }
        }
        /// <summary>
        /// 同步更新被抄送的原新闻及其抄送信息
        /// </summary>
        /// <param name="duplicatedPkId"></param>
        /// <param name="updatetime"></param>
        /// <param name="editor"></param>
        /// <param name="validDays"></param>
        /// <param name="hv"></param>
        /// <param name="hov"></param>
        private void UpdateDuplicatedInfoByIs(int duplicatedPkId, string updatetime, string editor, int validDays, string hv, string hov)
        {
            //被当前新闻抄送的新闻，该新闻的时间应该跟着当前新闻的变化而变化。
            DataAccess.GetData gddup = new DataAccess.GetData();
            // duplicatedPkId is the source item's id here. The source row is rewritten with the
            // form's fields first, so editing a copy with sync on also changes its source.
            DataSet dsdup = gddup.NewsByPkId(duplicatedPkId, GradeId, backGateId);
            if (dsdup.Tables[0].Rows.Count != 0)
            {
                DataRow newRowdup = dsdup.Tables[0].Rows[0];
                try
                {
                    // As in InsertDupInfo, AssignPublicRow replaces this value with the release
                    // time field.
                    newRowdup["updateTime"] = Convert.ToDateTime(updatetime);
                }
                catch
                {
                    newRowdup["updateTime"] = DateTime.Now;
                }
                newRowdup = AssignPublicRow(newRowdup, validDays);
                DataAccess.ModifyData mdd = new DataAccess.ModifyData();
                mdd.news(newRowdup);
            }

            // updateNews passes the same id list as hv and hov. Every id then matches, so each
            // existing copy is updated and none are inserted or deleted.
            string[] hvArray = hv.Trim().Split('|');
            string[] hovArray = hov.Trim().Split('|');
            ArrayList hvArr = new ArrayList();  //当前抄送栏目的集合
            foreach (string s in hvArray)
            {
                if (s.Trim() != string.Empty)
                {
                    hvArr.Add(s);
                }
            }
            ArrayList hovArr = new ArrayList(); //老的栏目抄送集合
            foreach (string s in hovArray)
            {
                if (s.Trim() != string.Empty)
                {
                    hovArr.Add(s);
                }
            }

            for (int i = 0; i < hvArr.Count; i++)
            {
                //当抄送新闻时候有的栏目原来就有
                if (hovArr.IndexOf(hvArr[i]) != -1)
                {
                    //这个主要是为了更新抄送栏目待审核新闻的显示时间
                    DataAccess.GetData gd1 = new DataAccess.GetData();
                    DataSet dst = gd1.BoardByBigClassIdAndDuplicatedPkId(Convert.ToInt32(hvArr[i]), duplicatedPkId, "news");
                    if (dst.Tables[0].Rows.Count != 0)
                    {
                        DataRow newRow = dst.Tables[0].Rows[0];
                        newRow["gradeId"] = Convert.ToInt32(grade.SelectedItem.Value);
                        newRow["gate"] = Convert.ToInt32(gate.SelectedItem.Value);
                        newRow["updateIp"] = Request.UserHostAddress;
                        newRow["updateTime"] = DateTime.Now;

                        DataAccess.ModifyData md = new DataAccess.ModifyData();
                        md.board(newRow);

                    }

                    DataAccess.GetData gd = new DataAccess.GetData();
                    DataAccess.GetData gdClass = new DataAccess.GetData();
                    DataSet dsBigClass = gdClass.BigClassByPkId(Convert.ToInt32(hvArr[i])); //得到当前栏目的信息
                    // Same per-column update as UpdateDuplicatedInfo, with updateTime also set
                    // from the passed string before AssignPublicRow replaces it.
                    DataSet ds = gd.NewsByBigClassIdAndDuplicatedPkId(Convert.ToInt32(hvArr[i]), duplicatedPkId, "news");
                    if (ds.Tables[0].Rows.Count != 0)
                    {
                        DataRow newRow = ds.Tables[0].Rows[0];
                        try
                        {
                            newRow["updateTime"] = Convert.ToDateTime(updatetime);
                        }
                        catch
                        {
                            newRow["updateTime"] = DateTime.Now;
                        }

                        switch (Convert.ToInt32(dsBigClass.Tables[0].Rows[0]["templateId"].ToString()))//当前栏目的模版ID
                        {
                            //文章，问卷，下载，未知
                            case 1:
                            case 23:
                            case 36:
                            case 76:
                                {
                                    newRow["isImageNews"] = 0;
                                    break;
                                }
                            //图片
                            case 12:
                            case 24:
                            case 25:
                            case 26:
                            case 27:
                            case 77:
                            case 80:
                            case 81:
                                {
                                    newRow["isImageNews"] = 1;
                                    newRow["imageName"] = ConvertUrl(imageName.Value);
                                    break;
                                }
                            //视频
                            case 43:
                                {
                                    newRow["isImageNews"] = 2;
                                    newRow["imageName"] = ConvertUrl(imageName.Value);
                                    break;
                                }
                        }
                        newRow = AssignPublicRow(newRow, validDays);
                        DataAccess.ModifyData md = new DataAccess.ModifyData();
                        md.news(newRow);
                    }
                    hovArr.Remove(hvArr[i]);//删除已更新的抄送栏目
                }
                else
                {
                    //新增抄送信息
                    InsertDupInfo(hvArr[i].ToString(), duplicatedPkId, updatetime, editor, validDays);
                }
            }
            //删除原来设置过的抄送新闻ID

            for (int i = 0; i < hovArr.Count; i++)
            {
                if (hovArr[i].ToString() != string.Empty)
                {
                    DataAccess.DeleteData dd = new DataAccess.DeleteData();
                    dd.DeleteDuplicatedNewsOrBoardByNewsPkIdAndBigClassId(duplicatedPkId, Convert.ToInt32(hovArr[i].ToString()));
                }
            }
        }

        /// <summary>
        /// //插入新闻//
        /// </summary>
        private int insertNews(string type, int validDays)
        {
             // This local shadows the pkId property. From here on it holds the id of the newly
             // inserted row, not the query string value.
             int pkId = 0;

            DataSet ds = new DataSet();
            // The id-0 lookup is used only to get the table's columns for NewRow.
            ds = new DataAccess.GetData().NewsByPkId(0, GradeId, backGateId);
           
            DataRow row = ds.Tables["table"].NewRow();
           //新闻ID
            row["pkId"] = 0;
            //有无评论
            row["isReview"] = 0;
            // passed and the AuditUserID choice are set here and restated for type "A" below,
            // after AssignPublicRow has run.
            row["passed"] = passed;
            //栏目ID
            row["MenuId"] = menuId;
            row["bigClassId"] = bigClassId;
            //用户ID
            row["usersId"] = UserId;
            //抄送开始
            row["isDuplicated"] = 0;
            row["duplicateFrom"] = "";
            row["duplicatedPkId"] = 0;
            //抄送结束
            //审核人，默认审核人或者
            if (passed == 1)
            {
                row["AuditUserID"] = UserId;
            }
            else
            {
                row["AuditUserID"] = 0;
            }
            row["isStatic"] = "0";
            row["staticUrl"] = "";
            row["staticTime"] = DBNull.Value;
            row["isImageNews"] = 0;
            row = AssignPublicRow(row, validDays);

            // Type "B" forces passed to 3, the draft state that showData checks. Any type other
            // than "A" or "B" keeps the values set above.
            switch (type)
            {

                //暂存
                case "B":
                    row["passed"] = 3;
                    break;
                case "A":
                    row["passed"] = passed;
                    if (passed == 1)
                    {
                        row["AuditUserID"] = UserId;
                    }
                    else
                    {
                        row["AuditUserID"] = 0;
                    }
                    break;
            }


            DataAccess.ModifyData md = new DataAccess.ModifyData();
            // The ref overload inserts and writes back the new id; a result of 0 is treated as
            // failure and stops before any copy is made.
            md.news(row, ref pkId);

            if (pkId == 0)
            {
                return 0;
            }

            // Drafts return here, so they get no copies, contribution, log entry or index rebuild.
            if (type == "B")
            {
                return pkId;
            }
            // Each id in the hidden value gets a copy, and InsertDupInfo skips empty pieces. The
            // row's updateTime is passed as text and parsed back there.
            string[] hv = hiddenValue.Value.ToString().Trim().Split('|');
            for (int i = 0; i < hv.Length; i++)
            {
                InsertDupInfo(hv[i], pkId, row["updateTime"].ToString(), row["editor"].ToString(), validDays);
            }

            //抄送结束
            if (chkIsContribute.Checked)//发布同时投稿到主站
            {
                // Sends a contribution built from the saved row and the page's fields. If the
                // service reports failure, only an alert is queued and the method still returns
                // the new id, so the caller still redirects.
                if (!WebServiceUtil.SaveContribute(new SiteContribute() { 
                   PkId=0,
                   IntactTitle=row["intactTitle"].ToString(),
                   Author=row["author"].ToString(),
                   AuthorMail=row["AuthorMail"].ToString(),
                   CopyFrom=SystemFramework.ApplicationConfiguration.CompanyName,
                   CopyFromLink= PathPrefix,
                   About=row["about"].ToString(),
                   PageType=(int)row["pageType"],
                   AutoPageCharNum=(int)row["autoPageCharNum"],
                   Content=content1.Value,
                   UpdateTime=DateTime.Now,
                   State=0,
                   BigClassId=Convert.ToInt32(ddlContributeClass.SelectedValue),
                   UpdateIp=Request.UserHostAddress,
                   AuditRemark=String.Empty,
                   UserName=UserName,
                   NewsId=0,
                   OriginalNewsId=pkId
                }))
                {
                    alert("新闻已添加成功，但投稿到主站失败！请检查相关配置");
                }
            }

            // next is a base-page member, set to the current address.
            next = Request.Url.ToString();
            if (type == "A")
            {
                SetOperationLog("新闻管理：新增新闻", "操作成功", "新增新闻：" + intactTitle.Text, 1);

            }
            else
            {
                SetOperationLog("新闻管理：新增草稿", "操作成功", "新增草稿：" + intactTitle.Text, 1);
            }

            // Rebuilds the index for the saved row's column, which AssignPublicRow did not change.
            CreateIndex(row["bigClassId"].ToString());

            return pkId;
        }
       

        /// <summary>
        /// 修改新闻/草稿
        /// </summary>
        private void updateNews(int pkId, string type, int validDays)
        {
            DataAccess.ModifyData md = new DataAccess.ModifyData();
            DataSet ds = new DataSet();
            // Needs the row to exist; Rows[0] on an empty table throws.
            ds = new DataAccess.GetData().NewsByPkId(pkId, GradeId, backGateId);
            DataRow row = ds.Tables["table"].Rows[0];
            switch (type)
            {
                case "A":
                    {
                        // For type "A", a stored status of 1 or 2 is kept when Auditing is 1, with
                        // the saver recorded as auditor when passed is 1. Otherwise it drops to 0.
                        // A draft (3) takes the saver's passed value. Type "B" leaves passed as
                        // stored.
                        switch (row["passed"].ToString())
                        {
                            case "1":
                            case "2":
                                {
                                    if (Auditing == 1)
                                    {
                                        if (passed == 1)
                                        {
                                            row["AuditUserID"] = UserId;
                                        }
                                    }
                                    else
                                    {
                                        row["passed"] = 0;
                                    }
                                }
                                break;
                            case "3":
                                {
                                    row["passed"] = passed;
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                    }
            }
            // Shared fields are applied after the status change; the overload without ref updates
            // the existing row.
            row = AssignPublicRow(row, validDays);
            md.news(row);
            SetOperationLog("新闻管理：编辑新闻", "操作成功", "编辑新闻：" + intactTitle.Text, 1);

            #region 抄送信息
            // Only a normal save touches copies; saving a draft leaves them as they are.
            if (type == "A")
            {
                string isdup = hiddenIsDup.Value.ToString();//当前修改新闻的父ID
                // hiddenIsDup is "1" when showData loaded a copy. Then only a checked isSynchro
                // box triggers work, and it is aimed at the source item and all of its copies.
                if (isdup == "1")
                {

                    if (isSynchro.Checked)
                    {
                        // The source id that showData placed in hiddenOldNewsId; a non-numeric
                        // value would throw here.
                        int pkid = Convert.ToInt32(hiddenOldNewsId.Value);//子ID 

                        DataAccess.GetData gdd = new DataAccess.GetData();
                        string[] hiddenInfo = gdd.GetDuplicatedBigClassInfoForNews(pkid);
                        string hv = hiddenInfo[1];
                        string hov = hiddenInfo[1];
                        UpdateDuplicatedInfoByIs(pkid, row["updateTime"].ToString(), row["editor"].ToString(), validDays, hv, hov);
                    }
                }
                else
                {
                    // For an original, the copy columns are compared with what showData loaded.
                    UpdateDuplicatedInfo(pkId, row["updateTime"].ToString(), row["editor"].ToString(), validDays);
                }
            }
            #endregion
            if (type == "A")
            {
                SetOperationLog("新闻管理：编辑新闻", "操作成功", "编辑新闻：" + intactTitle.Text, 1);
            }
            else
            {
                SetOperationLog("新闻管理：修改草稿", "操作成功", "修改草稿：" + intactTitle.Text, 1);
            }
            CreateIndex(row["bigClassId"].ToString());
        }
        #region 检查数据的正确性
        /// <summary>
        /// 检查数据的正确性
        /// </summary>
        private bool checkData()
        {

            // Rejects "about" text that contains any of * ? " ' . ( ) or comma, writing a script
            // straight into the response instead of using alert.
            if (Regex.IsMatch(about.Text.Trim(), @"[\*\?""'\.\(\)\,]+"))
            {
                Response.Write("<script>alert('相关信息不能包括\"\\'\\*\\?\\,\\.\\(\\)等特殊字符')</script>");
                return false;
            }
            try
            {
                // An empty, non-numeric or overflowing value throws, and the catch fails
                // validation; AssignPublicRow converts the same text again.
                int i = Convert.ToInt32(readPoint.Text.Trim());
                if (i < 0)
                {
                    alert("必须大于等于零!");
                }
            }
            catch
            {
                alert("必须输入数字类型!");
                return false;
            }
            try
            {
                // The same conversion check as for readPoint, for the auto page character count.
                int i = Convert.ToInt32(autoPageCharNum.Text.Trim());
                if (i < 1000)
                {
                    alert("必须大于1000!");
                }
            }
            catch
            {
                alert("必须输入数字类型!");
                return false;
            }
            string title = listTitleUrl.Text.Trim();
            // The list title is required only while the box is ticked.
            if (useListTitle.Checked && title == "")
            {
                alert("使用列表标题时不能为空!");
                return false;
            }
            if (useSubHeading.Checked && subheading.Text.Trim() == "")
            {
                alert("使用副标题选中时，副标题不能为空！");
                return false;
            }
            DateTime dt = new DateTime();
            // Must parse, because AssignPublicRow reads the release time with Convert.ToDateTime.
            if (!DateTime.TryParse(releasetime.Text.Trim(), out dt))
            {
                alert("发布时间格式有误!");
                return false;
            }
            int vd = -1;
            // Repeats the parse from btn_Click, so the method also stands alone as a check.
            if (!int.TryParse(ValidDays.Text.Trim(), out vd))
            {
                alert("新闻有效期取值时不是数字类型!");
                return false;
            }

            // Only emptiness is checked; the text is stored as is in the click column.
            if (defaultClick.Text.Trim() == "")
            {
                alert("点击率不能为空");
                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Copies the form's shared fields into the given row and returns that same row. Insert,
        /// update and every copy write use it, so all of them carry the same content. The editor
        /// column gets ",UserName" appended each time, so a new row with no editor becomes ",name",
        /// and each save adds another name. The Convert calls throw on input that checkData did not
        /// accept.
        /// </summary>
        private DataRow AssignPublicRow(DataRow row, int validDays)
        {
            //新闻标题
            row["intactTitle"] = intactTitle.Text.Trim();
            row["listTitle"] = listTitleUrl.Text.Trim();
            row["useListTitle"] = useListTitle.Checked ? 1 : 0;
            row["useSubHeading"] = useSubHeading.Checked ? 1 : 0;
            row["subheading"] = subheading.Text.Trim();
            row["isRecommand"] = isRecommand.Checked ? 1 : 0;
            row["isTop"] = isTop.Checked ? 1 : 0;
            row["showReviewLink"] = showReviewLink.Checked ? 1 : 0;
            row["author"] = author.Text.Trim();
            row["AuthorMail"] = authorMail.Text.Trim();
            row["CopyFrom"] = copyFrom.Text.Trim();
            row["copyFromLink"] = copyFromLink.Text.Trim();
            row["about"] = about.Text.Trim();
            row["pageType"] = Convert.ToInt32(pageType.SelectedValue);
            row["autoPageCharNum"] = Convert.ToInt32(autoPageCharNum.Text.Trim());
            row["readPoint"] = Convert.ToInt32(readPoint.Text.Trim());
            row["itemType"] = Convert.ToInt32(itemType.SelectedValue);
            row["descript"] = tbDescript.Text.Trim();
            // Content and image paths pass through ConvertUrl before storage, the inverse of the
            // RConvertUrl calls in showData.
            row["content"] = ConvertUrl(content1.Value);
            
            row["imageName"] = ConvertUrl(imageName.Value);
            //编辑者
            row["editor"] = row["editor"].ToString() + "," + UserName;

            //主题分类
            row["specialId"] = Convert.ToInt32(ddlspecial.SelectedItem.Value);
            //发布平台
            row["GradeId"] = Convert.ToInt32(grade.SelectedItem.Value);
            // Records the client address on every write, copies included.
            row["updateIp"] = Request.UserHostAddress;
            //录入单位
            row["gate"] = Convert.ToInt32(gate.SelectedItem.Value);
            //发布部门
            row["departmentId"] = Convert.ToInt32(department.SelectedItem.Value);
            //更新时间
            row["updateTime"] = Convert.ToDateTime(releasetime.Text.Trim());
            // validDays is the value parsed in btn_Click; showData maps a negative value, zero and
            // a positive value to its three options.
            row["validDays"] = validDays;
            row["click"] = defaultClick.Text.Trim();
            // Width, height and album are fixed on every write, so stored values in those columns
            // are replaced.
            row["width"] = "100";
            row["height"] = "100";
            row["albumId"] = 0;
            return row;
        }       




        /// <summary>
        /// 加载远程页面内容
        /// </summary>  
        [WebMethod]
        public static string LoadHtml(string url, string fileName)
        {

            // As a static web method it has no page instance, so a new PageBase supplies the user
            // name and Server. An empty name returns a message instead of content.
            PageBase page = new PageBase();
            if (string.IsNullOrEmpty(page.UserName))
            {
                return "检测到您未登录或已超时";
            }
            // Fetches the address as given and decodes the body as UTF-8 whatever charset the page
            // declares. Errors from the request are not caught here.
            WebRequest wReqYY = WebRequest.Create(url);

            // 设置请求的URL
            WebResponse wResp = wReqYY.GetResponse();
            using (StreamReader sr = new StreamReader(wResp.GetResponseStream(), Encoding.UTF8))
            {
                string strOutYY = sr.ReadToEnd();
                sr.Close();
                wResp.Close();
                // Keeps only the inner body. If no tag with attributes matches, Groups[1] is empty
                // and the method returns an empty string.
                strOutYY = Regex.Match(strOutYY, @"<body.+?>([\s\S]+)</body>").Groups[1].ToString();

                // Matches only img tags whose first attribute is a double-quoted src.
                Regex regex = new Regex("<img src=\"(?<src>[^\"]*)\"+?[^>]*>");
                MatchCollection matches = regex.Matches(strOutYY);
                foreach (Match match in matches)
                {
                    // Each image path is resolved against the folder of fileName and mapped to a
                    // server path. The result is assigned to the shared member once per image, and
                    // what it keeps across assignments depends on that member's setter.
                    string path = fileName.Substring(0, fileName.LastIndexOf("/") + 1);
                    Common.DelRubbishFile.RubbishFileNames = page.Server.MapPath(path + match.Groups["src"].ToString());                }
                // Deletes the server file named by fileName after its images have been recorded.
                File.Delete(page.Server.MapPath(fileName));
                // Every "<img src=\"" gets the folder of url in front. For example, url
                // "site/docs/page.htm" gives "site/docs/", so src "p.jpg" becomes
                // "site/docs/p.jpg", and a src that is already absolute is prefixed too.
                string path1 = url.Substring(0, url.LastIndexOf("/") + 1);
                return strOutYY.Replace("<img src=\"", "<img src=\"" + path1);
            }
        }

    }
}
