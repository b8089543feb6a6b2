/*
 * Edit-and-audit form for one site contribution, whose key is the first query-string value. On
 * first load it fills the lists and copies the stored row into the controls. OK validates the
 * input and writes the form back through saveRow. The first time the state becomes "1", the
 * contribution is published as a news row, copied into any extra columns listed in hiddenValue,
 * and that column's index is rebuilt. With the download box checked, image links in the content
 * are rewritten to local paths and the images are fetched into the server's images folder.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;


namespace Web.User
{
    public class auditSiteContribute : UserPageBase
    {
        public int pkId
        {
            // Reads the first query-string value by position. A missing or non-numeric value
            // throws when pkId is read.
            get { return Convert.ToInt32(this.Request.QueryString[0]); }
        }
        public int fileId;
        public PurviewData pd;
        protected System.Web.UI.WebControls.DropDownList contributeClass;
        protected System.Web.UI.WebControls.TextBox intactTitle;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected System.Web.UI.WebControls.TextBox about;
        protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
        protected System.Web.UI.WebControls.TextBox author;
        protected System.Web.UI.WebControls.TextBox authorMail;
        protected System.Web.UI.WebControls.TextBox copyFrom;
        protected System.Web.UI.WebControls.TextBox copyFromLink;
        protected System.Web.UI.WebControls.DropDownList pageType;
        protected System.Web.UI.WebControls.TextBox autoPageCharNum;
        protected System.Web.UI.WebControls.Panel ReadPointPanel;
        protected System.Web.UI.WebControls.TextBox readPoint;
        protected System.Web.UI.WebControls.Label ContentLabel;
        protected System.Web.UI.WebControls.RadioButtonList StateRadioButtonList;
        protected System.Web.UI.WebControls.CheckBox CBdownfile;
        protected System.Web.UI.WebControls.TextBox txtDuplicateBigClass;
        protected System.Web.UI.WebControls.TextBox subheading;
        protected System.Web.UI.WebControls.CheckBox useSubHeading;
        protected System.Web.UI.WebControls.CheckBox useListTitle;
        protected System.Web.UI.WebControls.TextBox txtZDYUrl;
        protected System.Web.UI.WebControls.DropDownList itemType;
        protected System.Web.UI.WebControls.DropDownList special1;
        protected System.Web.UI.WebControls.DropDownList department;
        protected System.Web.UI.WebControls.DropDownList gate;
        protected System.Web.UI.WebControls.DropDownList grade;
        protected System.Web.UI.WebControls.TextBox RemarkTextBox;
        protected System.Web.UI.WebControls.Button ok;
        protected System.Web.UI.WebControls.Button cancel;
        protected System.Web.UI.HtmlControls.HtmlInputHidden content1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hiddenName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hiddenValue;
        protected void Page_Load(object sender, EventArgs e)
        {
            bool hasEnable = true;
            // Runs on every request, postbacks included, before the first-load work.
            authorizationUser(-1, ref hasEnable);
            if (!IsPostBack)
            {
                init();
                ok.Text = "保 存";
                editNews();
            }
        }

        private void init()
        {
            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet ds = new DataSet();

            //投稿栏目
            ds = gd.GetSiteContributeClass();
            // With no site contribution classes the method alerts and returns early. The special,
            // grade, department and template lists then stay unbound, although editNews still
            // runs.
            if (ds.Tables[0].Rows.Count == 0)
            {
                alert("子站投稿没有指定具体投稿的栏目，暂时不能投稿！");
                return;
            }
            contributeClass.DataSource = ds;
            contributeClass.DataBind();

            //专题
            DataAccess.GetData gd1 = new DataAccess.GetData();
            DataSet ds1 = new DataSet();
            ds1 = gd1.Special();
            special1.DataSource = ds1;
            special1.DataBind();

            //级别
            DataAccess.GetData gd2 = new DataAccess.GetData();
            DataSet ds2 = new DataSet();
            ds2 = gd2.Grade();
            DataView dv = new DataView();
            dv.Table = ds2.Tables["table"];
            // Only grades whose pkId is at most the user's GradeId are offered; with GradeId 3,
            // grades with pkId 1 to 3 are listed.
            dv.RowFilter = "pkId<=" + GradeId;
            grade.DataSource = dv;
            grade.DataBind();

            //部门
            DataAccess.GetData gd3 = new DataAccess.GetData();
            DataSet ds3 = new DataSet();
            ds3 = gd3.Department();
            department.DataSource = ds3;
            department.DataBind();


            //栏目模板
            itemType.DataSource = itemTypeDv();
            itemType.DataBind();

        }
        private DataView itemTypeDv()
        {
            DataSet ds = new DataSet();
            DataAccess.GetData gd = new DataAccess.GetData();
            ds = gd.LayoutTemplate();
            DataView dv = new DataView();
            dv.Table = ds.Tables["table"];
            // Keeps only layout templates of type 0.
            dv.RowFilter = "layoutTemplateType=" + 0;
            return dv;
        }

        private void editNews()
        {
            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet ds = new DataSet();
            ds = gd.SiteContributeByPkId(pkId);
            // Controls are filled only when exactly one row comes back; otherwise the form stays
            // empty.
            if (ds.Tables["table"].Rows.Count == 1)
            {
                DataRow dr = ds.Tables["table"].Rows[0];
                intactTitle.Text = dr["intactTitle"].ToString();
                author.Text = dr["author"].ToString();
                authorMail.Text = dr["AuthorMail"].ToString();
                copyFrom.Text = dr["CopyFrom"].ToString();
                copyFromLink.Text = dr["copyFromLink"].ToString();
                about.Text = dr["about"].ToString();
                dropDown(pageType, Convert.ToInt32(dr["pageType"].ToString()));
                autoPageCharNum.Text = dr["autoPageCharNum"].ToString();

                // The hidden field holds the editable content after RConvertUrl. The label shows a
                // preview that is first split by manualPaging according to pageType.
                content1.Value = RConvertUrl(dr["content"].ToString());
                ContentLabel.Text = RConvertUrl(manualPaging(dr["pageType"].ToString(), dr["content"].ToString()));
                RemarkTextBox.Text = dr["auditRemark"].ToString();
                int state = Convert.ToInt32(dr["state"]);
                StateRadioButtonList.SelectedValue = state.ToString();

                // A failed selection, such as a class not in the list, is ignored so the rest of
                // the form still shows.
                try
                {
                    dropDown(contributeClass, Convert.ToInt32(dr["bigClassId"].ToString()));
                }
                catch
                {
                }
            }
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            InitializeComponent();
            // InitializeComponent runs before base.OnInit, so the page ID is set to
            // "addContribute" before the base initialisation.
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            ID = "addContribute";
        }
        #endregion

        protected void ok_Click(object sender, EventArgs e)
        {
            // The "about" text may not contain * ? " ' . ( or ). For example, "a,b" is rejected
            // here and nothing is saved.
            if (System.Text.RegularExpressions.Regex.IsMatch(about.Text.Trim(), "[\\*\\?\"'\\.\\(\\)\\,]+"))
            {
                Response.Write("<script>alert('相关信息不能包括\"\\'\\*\\?\\,\\.\\(\\)等特殊字符')</script>");
                return;
            }
            try
            {
                // The page-split length must parse as an integer of at least 1000: "800" is
                // rejected and "abc" or an empty box lands in the catch. Because of this check,
                // the Convert.ToInt32 calls on this box in saveRow and PublishContribute get a
                // valid number.
                int a = Convert.ToInt32(autoPageCharNum.Text.Trim());
                if (a < 1000)
                {
                    alert("必须大于1000!");

                    return;
                }
            }
            catch
            {
                alert("必须输入数字类型!");

                return;
            }

            if (useListTitle.Checked && txtZDYUrl.Text.Trim() == "")
            {
                alert("使用列表标题时不能为空!");
                return;
            }

            if (useSubHeading.Checked && subheading.Text.Trim() == "")
            {
                alert("使用副标题选中时，副标题不能为空！");
                return;
            }

            // State "2" needs a remark; other states may be saved without one.
            if (StateRadioButtonList.SelectedValue == "2" && RemarkTextBox.Text.Trim().Equals(string.Empty))
            {
                alert("审核未通过，请添加原因批注！");
                return;
            }
            saveRow(pkId);
            // The shared rubbish file name list is reset after a successful save, before the
            // redirect.
            Common.DelRubbishFile.RubbishFileNames = "";
            Response.Redirect("successContribute.aspx");
        }

        private void saveRow(int pkId)
        {
            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet ds = new DataSet();
            DataAccess.ModifyData md = new DataAccess.ModifyData();
            ds = gd.SiteContributeByPkId(pkId);
            DataRow dr = ds.Tables["table"].Rows[0];
            // Whether the row was already published is captured before its state is overwritten. A
            // contribution already in state "1" is therefore not published a second time when
            // saved again.
            bool wasPublished = dr["state"].ToString() == "1";
            dr["state"] = StateRadioButtonList.SelectedValue;
            dr["intactTitle"] = intactTitle.Text.Trim();
            dr["author"] = author.Text.Trim();
            dr["AuthorMail"] = authorMail.Text.Trim();
            dr["CopyFrom"] = copyFrom.Text.Trim();
            dr["copyFromLink"] = copyFromLink.Text.Trim();
            dr["about"] = about.Text.Trim();
            dr["pageType"] = Convert.ToInt32(pageType.SelectedValue);
            dr["autoPageCharNum"] = Convert.ToInt32(autoPageCharNum.Text.Trim());
            dr["content"] = ConvertUrl(content1.Value);
            dr["updateTime"] = System.DateTime.Now;
            dr["updateIp"] = Request.UserHostAddress;
            dr["bigClassId"] = contributeClass.SelectedValue;
            dr["auditRemark"] = RemarkTextBox.Text.Trim();
            md.siteContribute(dr);
            if (StateRadioButtonList.SelectedValue == "1" && !wasPublished)
            {
                PublishContribute(pkId);
            }
            // The log records the new state by the radio button's text, not its value.
            SetOperationLog("站点投稿管理：审核站点投稿", "操作成功", "审核站点投稿：" + intactTitle.Text + "[状态：" + StateRadioButtonList.SelectedItem.Text + "]", 1);
        }
        /// <summary>
        /// Returns the pkId of the first menu of the column whose modeId is 4, or -1 when the
        /// column has none. The cast needs the pkId column to hold an int.
        /// </summary>
        private int GetDefaultMenuId(int bigClassId)
        {
            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet ds = gd.MenuByBigClassId(bigClassId);
            DataView dv = ds.Tables[0].DefaultView;
            dv.RowFilter = "modeId=4";
            if (dv.Count > 0)
            {
                return (int)dv[0]["pkId"];
            }
            return -1;
        }
        /// <summary>
        /// Runs after saveRow has stored the form, so the reloaded contribution already holds the
        /// saved values. As in auditMore, the news query is used only for its schema via NewRow.
        /// Most values come from the form controls, recommend and top are fixed at 0, and validDays
        /// is -1.
        /// </summary>
        private void PublishContribute(int pkId)
        {
            int newPkId = 0;
            DataSet con = new DataAccess.GetData().SiteContributeByPkId(pkId);
            DataSet news = new DataAccess.GetData().NewsByPkId(pkId, GradeId, GateId);
            DataRow ccdr = con.Tables[0].Rows[0];
            DataRow nwdr = news.Tables[0].NewRow();
            nwdr["albumId"] = 0;
            nwdr["pkId"] = 0;
            nwdr["isReview"] = 0;
            nwdr["click"] = 0;
            nwdr["passed"] = 1;
            nwdr["MenuId"] = GetDefaultMenuId((int)ccdr["bigClassId"]);
            nwdr["bigClassId"] = ccdr["bigClassId"];
            nwdr["usersId"] = UserId;
            nwdr["listTitle"] = txtZDYUrl.Text.Trim();
            nwdr["intactTitle"] = ccdr["intactTitle"];
            nwdr["subheading"] = subheading.Text.Trim();
            nwdr["isRecommand"] = 0;
            nwdr["isTop"] = 0;
            nwdr["useListTitle"] = useListTitle.Checked ? 1 : 0;
            nwdr["showReviewLink"] = 0;
            nwdr["author"] = author.Text.Trim();
            nwdr["AuthorMail"] = authorMail.Text.Trim();
            nwdr["CopyFrom"] = copyFrom.Text.Trim();
            nwdr["copyFromLink"] = copyFromLink.Text.Trim();
            nwdr["about"] = about.Text.Trim();
            nwdr["pageType"] = Convert.ToInt32(pageType.SelectedValue);
            nwdr["autoPageCharNum"] = Convert.ToInt32(autoPageCharNum.Text.Trim());
            nwdr["readPoint"] = Convert.ToInt32(readPoint.Text.Trim());
            nwdr["itemType"] = Convert.ToInt32(itemType.SelectedValue);
            //大全库
            if (CBdownfile.Checked)
            {
                try
                {
                    nwdr["content"] = ConvertUrl(Screening(ccdr["content"].ToString(), ccdr["copyFromLink"].ToString()));
                }
                catch
                {
                    nwdr["content"] = ConvertUrl(content1.Value);
                }
            }
            else
            {
                nwdr["content"] = ConvertUrl(content1.Value);
            }
            nwdr["descript"] = "";
            nwdr["editor"] = "," + UserName;
            nwdr["specialId"] = Convert.ToInt32(special1.SelectedItem.Value);
            nwdr["GradeId"] = Convert.ToInt32(grade.SelectedItem.Value);
            nwdr["isImageNews"] = 0;
            nwdr["updateTime"] = System.DateTime.Now;
            nwdr["updateIp"] = Request.UserHostAddress;
            nwdr["gate"] = Convert.ToInt32(gate.SelectedItem.Value);
            nwdr["isImageNews"] = 0;
            nwdr["imageName"] = "";
            nwdr["departmentId"] = Convert.ToInt32(department.SelectedItem.Value);
            nwdr["useSubHeading"] = useSubHeading.Checked ? 1 : 0;
            nwdr["validDays"] = -1;
            nwdr["AuditUserID"] = UserId;
            new DataAccess.ModifyData().news(nwdr, ref newPkId);

            // Split always returns at least one element, and blank entries are skipped inside
            // InsertDuplicatedInfo. For example, "12|15|" gives "12", "15" and "", so two copies
            // are made.
            string[] values = hiddenValue.Value.ToString().Trim().Split('|');
            if (values.Length > 0)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    // Each copy gets the processed content of the main news row, so images are not
                    // downloaded again.
                    InsertDuplicatedInfo(values[i], newPkId, nwdr["editor"].ToString(), -1, nwdr["content"].ToString());
                }
            }
            ccdr["newsId"] = newPkId;
            // The contribution is saved with the new news key, then the index is rebuilt for the
            // contribution's column.
            new DataAccess.ModifyData().siteContribute(ccdr);
            CreateIndex(nwdr["bigClassId"].ToString());
        }
        /// <summary>
        /// Makes a copy of the published item in another column. The target column's templateId
        /// decides the kind: "5" gives a board row, anything else a news row. Every copy is marked
        /// isDuplicated 1 with duplicateFrom "news" and duplicatedPkId set to the main news key, so
        /// it can be traced back to the main news row. passed and menuId come from the page rather
        /// than from the target column.
        /// </summary>
        private void InsertDuplicatedInfo(string bigClassId, int duplicatedPkId, string editor, int validDays, string nContent)
        {
            if (bigClassId.Trim() != string.Empty)
            {
                DataAccess.GetData gd = new DataAccess.GetData();
                DataSet nds = new DataSet();
                DataAccess.ModifyData md = new DataAccess.ModifyData();

                DataAccess.GetData bgd = new DataAccess.GetData();
                // The column is looked up by its id, and Rows[0] is read directly, so an id with
                // no matching column throws.
                DataSet bds = bgd.BigClassByPkId(Convert.ToInt32(bigClassId));
                //根据栏目模板类型来决定
                string templateId = bds.Tables[0].Rows[0]["templateId"].ToString();
                //如果不是留言板的话
                if (templateId != "5")  //留言板栏目模板
                {
                    nds = gd.NewsByPkId(0, GradeId, backGateId); // 新闻类型
                    DataRow ndr = nds.Tables[0].NewRow();

                    ndr["albumId"] = 0;
                    ndr["pkId"] = 0;
                    ndr["isReview"] = 0;
                    ndr["click"] = 0;
                    ndr["passed"] = passed;
                    ndr["MenuId"] = menuId;
                    ndr["bigClassId"] = bigClassId;
                    ndr["usersId"] = UserId;
                    ndr["listTitle"] = txtZDYUrl.Text.Trim();
                    ndr["intactTitle"] = intactTitle.Text.Trim();
                    ndr["subheading"] = subheading.Text.Trim();
                    ndr["isRecommand"] = 0;
                    ndr["isTop"] = 0;
                    ndr["useListTitle"] = useListTitle.Checked ? 1 : 0;
                    ndr["showReviewLink"] = 0;
                    ndr["author"] = author.Text.Trim();
                    ndr["AuthorMail"] = authorMail.Text.Trim();
                    ndr["CopyFrom"] = copyFrom.Text.Trim();
                    ndr["copyFromLink"] = copyFromLink.Text.Trim();
                    ndr["about"] = about.Text.Trim();
                    ndr["pageType"] = Convert.ToInt32(pageType.SelectedValue);
                    ndr["autoPageCharNum"] = Convert.ToInt32(autoPageCharNum.Text.Trim());
                    ndr["readPoint"] = Convert.ToInt32(readPoint.Text.Trim());
                    ndr["itemType"] = Convert.ToInt32(itemType.SelectedValue);
                    //大全库
                    if (CBdownfile.Checked)
                    {
                        try
                        {
                            ndr["content"] = nContent;
                        }
                        catch
                        {
                            ndr["content"] = ConvertUrl(content1.Value);
                        }
                    }
                    else
                    {
                        ndr["content"] = ConvertUrl(content1.Value);
                    }
                    ndr["descript"] = "";
                    // The incoming editor list already starts with ",UserName", so the copy ends
                    // up with that name twice, for example ",u1,u1".
                    ndr["editor"] = editor + "," + UserName;
                    ndr["specialId"] = Convert.ToInt32(special1.SelectedItem.Value);
                    ndr["GradeId"] = Convert.ToInt32(grade.SelectedItem.Value);
                    ndr["isImageNews"] = 0;
                    ndr["updateTime"] = System.DateTime.Now;
                    ndr["updateIp"] = Request.UserHostAddress;
                    ndr["gate"] = Convert.ToInt32(gate.SelectedItem.Value);
                    ndr["isImageNews"] = 0;
                    ndr["imageName"] = "";
                    ndr["departmentId"] = Convert.ToInt32(department.SelectedItem.Value);
                    ndr["useSubHeading"] = useSubHeading.Checked ? 1 : 0;
                    ndr["click"] = 0;
                    ndr["isDuplicated"] = 1;
                    ndr["duplicateFrom"] = "news";
                    ndr["duplicatedPkId"] = duplicatedPkId;
                    ndr["validDays"] = validDays;
                    // Copies carry AuditUserID 0, while the main news row carries the current
                    // UserId.
                    ndr["AuditUserID"] = 0;
                    md.news(ndr);
                }
                //留言板
                else
                {
                    nds = gd.BoardByPkId(0, GradeId, backGateId);
                    DataRow ndr = nds.Tables[0].NewRow();
                    ndr["pkId"] = 0;
                    // Board copies use the title as name and are shown for 7 days.
                    ndr["passed"] = passed;
                    ndr["ordering"] = 0;
                    ndr["bigClassId"] = bigClassId;
                    ndr["name"] = intactTitle.Text.Trim();
                    ndr["GradeId"] = Convert.ToInt32(grade.SelectedItem.Value);
                    ndr["IsTop"] = 0;
                    ndr["gate"] = Convert.ToInt32(gate.SelectedItem.Value);
                    ndr["updateTime"] = System.DateTime.Now;
                    ndr["updateIp"] = Request.UserHostAddress;
                    if (CBdownfile.Checked)
                    {
                        try
                        {
                            ndr["boardContent"] = nContent;
                        }
                        catch
                        {
                            ndr["boardContent"] = ConvertUrl(content1.Value);
                        }
                    }
                    else
                    {
                        ndr["boardContent"] = ConvertUrl(content1.Value);
                    }
                    ndr["userId"] = UserId;
                    ndr["showDay"] = 7;
                    ndr["isDuplicated"] = 1;
                    ndr["duplicateFrom"] = "news";
                    ndr["duplicatedPkId"] = duplicatedPkId;
                    md.board(ndr);
                }

            }
        }


        private string checkListTitle(string title)
        {
            // The full empty paragraph is removed before its single tags, otherwise "&nbsp;" would
            // be left behind. The patterns are case-sensitive and upper-case, so "<p>" stays. For
            // example, "<P>Title</P><BR>" becomes "Title".
            title = System.Text.RegularExpressions.Regex.Replace(title, "<P>&nbsp;</P>", "");
            title = System.Text.RegularExpressions.Regex.Replace(title, "<P>", "");
            title = System.Text.RegularExpressions.Regex.Replace(title, "</P>", "");
            title = System.Text.RegularExpressions.Regex.Replace(title, "<BR>", "");
            return title;
        }
        protected void cancel_Click(object sender, EventArgs e)
        {
            Response.Redirect(ret);
        }
        // 【图片本地化采集功能】
        public string Screening(string content, string copyfromlink)
        {
            // Four relative image prefixes are first rewritten to copyfromlink followed by
            // "images/". The scan then walks the text. At each src pointing under that images
            // path, it takes the URL up to the closing quote, the folder between the link and the
            // last "/", and the file name, and passes them to DownloadFile. The text is then cut
            // at the closing quote and the scan restarts. For example, with copyfromlink L and
            // src="images/a/b.jpg", the folder is "images/a" and the file is "b.jpg". The returned
            // content replaces every L with PathPrefix.
            string First = "src=\"" + copyfromlink;
            string Last = "\"";
            string copyfromlink1 = copyfromlink;
            string div = "/";
            string con = content.Replace("src=\"./images/", "src=\"" + copyfromlink + "images/");
            con = con.Replace("src=\"/images/", "src=\"" + copyfromlink + "images/");
            con = con.Replace("src=\"images/", "src=\"" + copyfromlink + "images/");
            con = con.Replace("src=\"../images/", "src=\"" + copyfromlink + "images/");
            string intro = con;
            string images = "src=\"" + copyfromlink + "images";
            for (int i = 0; i < intro.Length - images.Length; i++)
            {
                if (intro.Substring(i, images.Length) == images)
                {
                    int a1 = intro.IndexOf(First, 0, intro.Length) + First.Length; //出现图片开始的位置
                    int a2 = intro.IndexOf(Last, a1);  //出现图片结束的位置
                    string strchange = copyfromlink + intro.Substring(a1, (a2 - a1)); //获取图片的绝对路径
                    int j1 = strchange.IndexOf(copyfromlink1, 0, strchange.Length) + copyfromlink1.Length;
                    int j2 = strchange.LastIndexOf(div);//获取图片的文件夹
                    string menu = strchange.Substring(j1, (j2 - j1));
                    string fileName = System.IO.Path.GetFileName(strchange).ToLower();

                    //下载图片到服务器
                    DownloadFile(strchange, fileName, menu);
                    intro = intro.Substring(a2, (intro.Length) - a2);
                    i = 0;

                }
            }
            string nintro = con.Replace(copyfromlink, PathPrefix);
            return nintro;
        }
        /// <summary>
        /// Paths are resolved one folder above this page. A target folder outside the images folder
        /// is refused: "images/a" passes, while "css" or "images2" do not, because both sides get a
        /// trailing separator. The file name must be a bare name with an image extension. The
        /// folder is created if needed, then the file is downloaded synchronously. Download errors
        /// are thrown to the caller, so in PublishContribute they lead to the fallback content.
        /// </summary>
        public void DownloadFile(string URL, string filename, string menu)
        {

            string imagesRoot = System.IO.Path.GetFullPath(Server.MapPath("../images"));
            string localPath = System.IO.Path.GetFullPath(Server.MapPath("../" + menu));
            if (!(localPath + System.IO.Path.DirectorySeparatorChar).StartsWith(imagesRoot + System.IO.Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            string ext = System.IO.Path.GetExtension(filename).ToLower();
            if (filename != System.IO.Path.GetFileName(filename) || Array.IndexOf(new string[] { ".jpg", ".jpeg", ".gif", ".png", ".bmp" }, ext) < 0)
            {
                return;
            }
            if (!System.IO.Directory.Exists(localPath))
            {
                System.IO.Directory.CreateDirectory(localPath);
            }
            System.Net.WebClient Client = new System.Net.WebClient();
            string l = localPath + "\\\\" + filename;
            Client.DownloadFile(URL, l);
        }

    }
}
