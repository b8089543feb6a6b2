/*
 * Lets a user create or edit an information query entry. The entry is stored as a news row whose
 * title also serves as its content, and a paired InfoSearch row is created the first time it is
 * saved. Page_Load checks rights, fills the dropdowns and the default click count in init, and in
 * edit mode loads the stored row through editNews. ok_Click validates the list title and click
 * count. Then saveRow builds the row, applies the review-state rules on edit, fills the shared
 * columns through AssignPublicRow and writes through ModifyData.news. Both paths end with
 * CreateIndex.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Web.User
{
    public partial class addInfoSearch : UserPageBase
    {
        /// <summary>
        /// A missing pkId converts to 0 without throwing, and ok_Click passes 0 to saveRow for a
        /// new entry.
        /// </summary>
        public int pkId
        {
            get
            {
                try
                {
                    return Convert.ToInt32(Request.QueryString["pkId"]);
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
                    // Taken by position, so the big class id must be the first query string
                    // parameter; bad or missing input gives 0.
                    return Convert.ToInt32(Request.QueryString[0]);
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
                    // Taken by position as the second query string parameter. Non-numeric input or
                    // too few parameters give -1, and Page_Load then checks only the session.
                    return Convert.ToInt32(Request.QueryString[1]);
                }
                catch
                {
                    return -1;
                }
            }
        }

        public int fileId;
        protected string deslength = "0";
        /// <summary>
        /// Set only by authorizationUser. While false, the submit button is disabled on first load
        /// and ok_Click saves nothing.
        /// </summary>
        private bool canManage;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (menuId != -1) authorizationUser(menuId, ref canManage);
            else
                CheckSession();
            if (!IsPostBack)
            {
                init();

                ok.Text = "添 加";
                ok.Enabled = canManage;
                // Edit mode replaces the defaults from init, including the configured click count,
                // with the stored row's values.
                if (edit)
                {
                    ok.Text = "更 新";
                    editNews();
                }
                if (TopRight != 1) isTop.Enabled = false;
            }
        }

        private void init()
        {
            DataSet theDataSet = new DataSet();
            DataAccess.GetData aGetDataAccess = new DataAccess.GetData();
            theDataSet = aGetDataAccess.Special();
            ddlspecial.DataSource = theDataSet;
            ddlspecial.DataBind();

            aGetDataAccess = new DataAccess.GetData();
            theDataSet = aGetDataAccess.Grade();
            DataView dv = new DataView();
            dv.Table = theDataSet.Tables["table"];
            // Offers only grades up to the user's own GradeId. For example, GradeId 2 keeps pkId 1
            // and 2.
            dv.RowFilter = "pkId<=" + GradeId;
            grade.DataSource = dv;
            grade.DataBind();

            aGetDataAccess = new DataAccess.GetData();
            theDataSet = aGetDataAccess.Department();
            department.DataSource = theDataSet;
            department.SelectedValue = PurviewSet.Department.ToString();
            department.DataBind();

            aGetDataAccess = new DataAccess.GetData();
            theDataSet = aGetDataAccess.LayoutTemplateByType(0);
            itemType.DataSource = theDataSet;
            itemType.DataBind();

            aGetDataAccess = new DataAccess.GetData();
            // A matching menu row can preselect the layout template and override deslength; with
            // no single matching row both keep their defaults.
            theDataSet = aGetDataAccess.MenuByPkId(menuId);
            int newsTemplateId = 0;
            if (theDataSet.Tables[0].Rows.Count == 1)
            {
                newsTemplateId = Convert.ToInt32(theDataSet.Tables[0].Rows[0]["newsTemplateId"].ToString());
                if (theDataSet.Tables[0].Rows[0]["deslength"].ToString() != "")
                    deslength = theDataSet.Tables[0].Rows[0]["deslength"].ToString();
            }
            if (newsTemplateId != 0)
                itemType.SelectedValue = newsTemplateId.ToString();
            // New entries start with the configured default click count; editNews overwrites it
            // with the stored count.
            defaultClick.Text = Common.Config.newsDefaultClick.ToString();
            // The auto-generate marker placed here is matched literally in saveRow, which turns it
            // into the current time.
            if (Common.Config.isAllowNewsUpdtime == 0)
            {
                releasetime.Text = "自动生成";
                releasetime.Enabled = false;
            }
        }

        private void editNews()
        {
            DataAccess.GetData aGetData = new DataAccess.GetData();
            DataSet theDataSet = new DataSet();
            // The lookup also receives the user's GradeId and backGateId. If it does not return
            // exactly one row, the form keeps the init defaults.
            theDataSet = aGetData.NewsByPkId(pkId, GradeId, backGateId);
            if (theDataSet.Tables["table"].Rows.Count == 1)
            {
                DataRow theRow = theDataSet.Tables["table"].Rows[0];
                dropDown(ddlspecial, Convert.ToInt32(theRow["specialId"].ToString()));
                dropDown(grade, Convert.ToInt32(theRow["GradeId"].ToString()));
                gate.SelectedIndex = Convert.ToInt32(theRow["gate"].ToString());
                dropDown(department, Convert.ToInt32(theRow["departmentId"].ToString()));
                // The custom list title is shown in txtZDYUrl, and AssignPublicRow writes the same
                // box back to listTitle.
                txtZDYUrl.Text = theRow["listTitle"].ToString();
                intactTitle.Text = theRow["intactTitle"].ToString();
                if (theRow["isTop"].ToString() == "1")
                    isTop.Checked = true;
                if (theRow["useListTitle"].ToString() == "1")
                    useListTitle.Checked = true;
                dropDown(itemType, Convert.ToInt32(theRow["itemType"].ToString()));
                releasetime.Text = theRow["updateTime"].ToString();
                defaultClick.Text = theRow["click"].ToString();
                // Repeats the earlier special and department selection, ignoring any error from
                // it.
                try
                {
                    dropDown(ddlspecial, Convert.ToInt32(theRow["specialId"].ToString()));
                    dropDown(department, Convert.ToInt32(theRow["departmentId"].ToString()));
                }
                catch { }
            }
        }

        protected void ok_Click(object sender, EventArgs e)
        {
            if (!canManage)
                return;
            string theListTitle = txtZDYUrl.Text.Trim();
            // A checked list-title option with an empty title is rejected before anything is
            // saved, as is an empty click count below.
            if (useListTitle.Checked && theListTitle == "")
            {
                alert("使用列表标题时不能为空!");
                return;
            }
            if (defaultClick.Text.Trim() == "")
            {
                alert("点击率不能为空");
                return;
            }
            if (edit)
                saveRow(pkId);
            else
                saveRow(0);
            Common.DelRubbishFile.RubbishFileNames = "";
            Response.Redirect("success.aspx?bigClassId=" + bigClassId.ToString() + "&menuId=" + menuId.ToString());
        }

        /// <summary>
        /// The pkId parameter hides the query string property, so 0 means insert regardless of edit
        /// mode. On insert it is then reused to carry the new id back from ModifyData.news.
        /// </summary>
        private void saveRow(int pkId)
        {
            DataAccess.GetData aGetData = new DataAccess.GetData();
            DataSet theDataSet = new DataSet();
            DataAccess.ModifyData aMD = new DataAccess.ModifyData();
            theDataSet = aGetData.NewsByPkId(pkId, GradeId, backGateId);
            DataRow theRow;
            if (pkId == 0)
            {
                // The new row is created from the table's schema but not added to it; it is handed
                // straight to ModifyData.news below.
                theRow = theDataSet.Tables["table"].NewRow();
                theRow["pkId"] = 0;
                theRow["isReview"] = 0;
                theRow["click"] = 0;
                // A new entry starts with zero clicks and the page's passed value; the click count
                // is then replaced from the form a few lines further down.
                theRow["passed"] = passed;
                theRow["MenuId"] = menuId;
                theRow["bigClassId"] = bigClassId;
                theRow["usersId"] = UserId;
                try
                {
                    // An empty box, the auto-generate marker or text that fails to parse all give
                    // DateTime.Now for a new entry.
                    if (releasetime.Text.Trim() != "")
                    {
                        if (releasetime.Text.Trim() == "自动生成")
                        {
                            theRow["updateTime"] = DateTime.Now;
                        }
                        else
                        {
                            theRow["updateTime"] = Convert.ToDateTime(releasetime.Text);
                        }
                    }
                    else
                    {
                        theRow["updateTime"] = DateTime.Now;
                    }
                }
                catch
                {
                    theRow["updateTime"] = DateTime.Now;
                }
                theRow["isDuplicated"] = 0;
                theRow["duplicateFrom"] = "";
                theRow["duplicatedPkId"] = 0;
                theRow["AuditUserID"] = 0;
            }
            else
            {
                theRow = theDataSet.Tables["table"].Rows[0];
                try
                {
                    // When editing, only a parsable time replaces the stored one; otherwise the
                    // stored time is kept.
                    if (releasetime.Text.Trim() != "")
                        theRow["updateTime"] = Convert.ToDateTime(releasetime.Text);
                }
                catch { }
                switch (theRow["passed"].ToString())
                {
                    case "1"://通过
                    case "2"://拒绝
                        // A row already passed or rejected keeps that state only if the user's
                        // AuditList contains this big class. Otherwise it drops back to 0. Any
                        // other stored value is left as it is.
                        bool isContain = false;
                        foreach (PurviewData bc in PurviewSet.AuditList)
                        {
                            if (bc.BigClassID == Convert.ToInt32(bigClassId))
                            {
                                isContain = true;
                                break;
                            }
                        }
                        if (!isContain)
                            theRow["passed"] = 0;
                        break;
                    case "3"://待审稿
                        theRow["passed"] = passed;
                        break;
                }
            }
            theRow["isImageNews"] = 0;
            theRow["click"] = defaultClick.Text.Trim();
            theRow["width"] = "100";
            theRow["height"] = "100";
            // AssignPublicRow fills the columns shared by insert and update, after the
            // branch-specific columns above.
            theRow = AssignPublicRow(theRow);

            if (pkId == 0)
            {
                // pkId is passed by ref, and the value it holds afterwards is stored as newsId,
                // linking the InfoSearch row to the inserted news row.
                aMD.news(theRow, ref pkId);
                DataAccess.GetData aGetDataAccess = new DataAccess.GetData();
                DataSet theDataSet1 = aGetDataAccess.GetInfoSearch(bigClassId);
                // The InfoSearch row starts with empty condition, field list, result, table name
                // and memo, and is tied to its menu and big class.
                DataRow theRow1 = theDataSet1.Tables[0].NewRow();
                theRow1["bigClassId"] = bigClassId;
                theRow1["menuId"] = menuId;
                theRow1["condition"] = "";
                theRow1["wherecondition"] = "";
                theRow1["fieldList"] = "";
                theRow1["result"] = "";
                theRow1["tableName"] = "";
                theRow1["memo"] = "";
                theRow1["newsId"] = pkId;
                DataAccess.ModifyData aModifyData = new DataAccess.ModifyData();
                aModifyData.InsertInfoSearch(theRow1);
                next = Request.Url.ToString();
                SetOperationLog("信息查询(列表)管理：新增信息查询(列表)", "操作成功", "新增查询：" + intactTitle.Text, 1);

            }
            else
            {
                aMD.news(theRow);
                SetOperationLog("信息查询(列表)管理：编辑信息查询(列表)", "操作成功", "编辑查询：" + intactTitle.Text, 1);
            }
            // The index is refreshed after both insert and update.
            CreateIndex("");

        }
        protected void cancel_Click(object sender, EventArgs e)
        {
            Response.Redirect(ret);
        }

        /// <summary>
        /// The title is written to both intactTitle and content. Subheading, author, source,
        /// description and image are cleared, and paging uses 10000 characters.
        /// </summary>
        private DataRow AssignPublicRow(DataRow row)
        {
            row["intactTitle"] = intactTitle.Text.Trim();
            row["subheading"] = "";
            row["isRecommand"] = 0;
            row["isTop"] = isTop.Checked ? 1 : 0;
            row["showReviewLink"] = 0;
            row["author"] = "";
            row["AuthorMail"] = "";
            row["CopyFrom"] = "";
            row["copyFromLink"] = "";
            row["about"] = "";
            row["pageType"] = 0;
            row["autoPageCharNum"] = 10000;
            row["readPoint"] = 0;
            row["itemType"] = Convert.ToInt32(itemType.SelectedValue);
            row["content"] = intactTitle.Text.Trim();
            row["descript"] = "";
            // The current user name is appended to the editor list. A new row's editor is DBNull,
            // whose ToString is empty, so editor "" with user "b" becomes ",b", and a stored "a"
            // becomes "a,b".
            row["editor"] = row["editor"].ToString() + "," + UserName;
            row["specialId"] = Convert.ToInt32(ddlspecial.SelectedItem.Value);
            row["GradeId"] = Convert.ToInt32(grade.SelectedItem.Value);
            row["updateIp"] = Request.UserHostAddress;
            row["gate"] = Convert.ToInt32(gate.SelectedItem.Value);
            row["imageName"] = "";
            row["departmentId"] = Convert.ToInt32(department.SelectedItem.Value);
            row["useSubHeading"] = 0;
            // validDays is -1, and albumId is 0 because the entry is not part of an album.
            row["validDays"] = -1;
            row["listTitle"] = txtZDYUrl.Text.Trim();
            row["useListTitle"] = useListTitle.Checked ? 1 : 0;
            row["albumId"] = 0;
            return row;
        }
    }
}
