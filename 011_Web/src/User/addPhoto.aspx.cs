/*
 * Lets a user add a photo to an album or edit an existing one, storing it as an image news row.
 * Page_Load checks access from the menu id (or the session alone) and, on first load, prepares the
 * form and, when editing, fills it from the row found by pkid. ok_Click hands pkid or 0 to
 * saveRow, which loads or creates the row and fills the new-row or audit fields. AssignPublicRow
 * then sets the shared title, text and image columns before ModifyData writes the row and the
 * action is logged. The query-string properties feed every step, and canManage, set in Page_Load,
 * gates the save.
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
    public partial class addPhoto : UserPageBase
    {
        /// <summary>
        /// 相册id
        /// </summary>
        public int albumid
        {
            get
            {
                // Convert.ToInt32 returns 0 for a missing key, and non-numeric text such as "abc"
                // throws and is caught, so any bad value becomes 0.
                try
                {
                    return Convert.ToInt32(Request.QueryString["albumid"]);
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// 相片id
        /// </summary>
        public int pkid
        {
            get
            {
                try
                {
                    return Convert.ToInt32(Request.QueryString["pkid"]);
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Reads the first query-string value by position, whatever its key, so the order of
        /// parameters decides the result; an empty query string throws and gives 0.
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
        /// Reads the second query-string value by position; if it is missing or not a number the
        /// result is -1, which Page_Load treats as having no menu.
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
                    return -1;
                }
            }
        }

        public int fileId;
        protected string deslength = "0";
        /// <summary>
        /// Private, so only authorizationUser can set it; on the CheckSession path it stays false,
        /// which disables the button and makes ok_Click return.
        /// </summary>
        private bool canManage;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, so canManage is set again before ok_Click
            // runs.
            if (menuId != -1) authorizationUser(menuId, ref canManage);
            else
                CheckSession();
            if (!IsPostBack)
            {
                Session.Remove("next");
                init();
                
                ok.Text = "添 加";
                // The add button is usable only when the user has management rights.
                ok.Enabled = canManage;
                if (edit)
                {
                    ok.Text = "更 新";
                    editNews();
                }
                // Pinning a photo to the top is allowed only when TopRight is 1.
                if (TopRight != 1) isTop.Enabled = false;
            }
        }

        private void init()
        {
            // When the config value is 0 the time box holds fixed text and is read-only; saveRow
            // recognises that exact text and stamps the current time.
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
            theDataSet = aGetData.NewsByPkId(pkid, GradeId, backGateId);
            // The form is filled only when exactly one row matches; otherwise the fields stay
            // blank.
            if (theDataSet.Tables["table"].Rows.Count == 1)
            {
                DataRow theRow = theDataSet.Tables["table"].Rows[0];
                photoName.Text = theRow["intactTitle"].ToString();
                tbDescript.Text = theRow["descript"].ToString();
                
                // With no stored image, the preview and the hidden field both get the placeholder,
                // so a save without a new upload writes the placeholder path back.
                if (theRow["imageName"].ToString() == "")
                {
                    pho.Src = "../images/uploadfiles/nopic.jpg";
                    imageName.Value = "../images/uploadfiles/nopic.jpg";
                }
                else
                {
                    pho.Src = RConvertUrl(theRow["imageName"].ToString());
                    imageName.Value = RConvertUrl(theRow["imageName"].ToString());
                }
                if (theRow["isTop"].ToString() == "1")
                    isTop.Checked = true;
            }
        }

        protected void ok_Click(object sender, EventArgs e)
        {
            // Server-side guard, because disabling the button alone does not stop a posted click.
            if (!canManage)
                return;
            if (edit) saveRow(pkid);
            else saveRow(0);
            Common.DelRubbishFile.RubbishFileNames = "";
            // bigClassId goes first and menuId second, matching the positional reads in the
            // properties.
            Response.Redirect("success.aspx?bigClassId=" + bigClassId.ToString()+"&menuId="+menuId.ToString());
        }

        private void saveRow(int pkId)
        {
            DataAccess.ModifyData aMD = new DataAccess.ModifyData();
            DataAccess.GetData aGetData = new DataAccess.GetData();
            DataSet theDataSet = aGetData.NewsByPkId(pkId, GradeId, backGateId);
            // When no row matches, as expected for pkId 0, a blank row is added using the returned
            // table's columns, so Rows[0] below always exists.
            if (theDataSet.Tables[0].Rows.Count == 0)
            {
                DataRow row = theDataSet.Tables[0].NewRow();
                theDataSet.Tables[0].Rows.Add(row);
            }

            DataTable theDataTable = theDataSet.Tables[0];
            DataRow theRow = theDataTable.Rows[0];
            if (pkId == 0)
            {
                DataSet theDataSet1 = new DataSet();
                DataAccess.GetData theGetData = new DataAccess.GetData();
                // The album row supplies itemType, specialId, gradeId, gate and departmentId; the
                // reads of Rows[0] below need the album to exist.
                theDataSet1 = theGetData.AlbumByPkId(albumid);
                theRow["pkId"] = 0;
                theRow["isReview"] = 0;
                theRow["click"] = 0;
                theRow["passed"] = passed;
                theRow["MenuId"] = menuId;
                theRow["bigClassId"] = bigClassId;
                theRow["usersId"] = UserId;
                try
                {
                    // Blank or the fixed auto text gives the current time, parseable text gives
                    // that time, and unparseable text throws and falls to the catch, which also
                    // uses the current time.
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
                // The current user is recorded as auditor only when the row is created already
                // passed.
                if (passed == 1)
                    theRow["AuditUserID"] = UserId;
                else theRow["AuditUserID"] = 0;
                theRow["isStatic"] = "0";
                theRow["staticUrl"] = "";
                
                theRow["staticTime"] = DateTime.Now;
                theRow["itemType"] = Convert.ToInt32(theDataSet1.Tables[0].Rows[0]["itemType"].ToString());
                theRow["specialId"] = Convert.ToInt32(theDataSet1.Tables[0].Rows[0]["specialId"].ToString());
                theRow["GradeId"] = Convert.ToInt32(theDataSet1.Tables[0].Rows[0]["gradeId"].ToString());
                theRow["gate"] = Convert.ToInt32(theDataSet1.Tables[0].Rows[0]["gate"].ToString());
                theRow["departmentId"] = Convert.ToInt32(theDataSet1.Tables[0].Rows[0]["departmentId"].ToString());
            }
            else
            {
                theRow["pkid"] = pkId;
                // On edit, the time changes only when the box holds parseable text; blank or
                // invalid input keeps the stored time.
                try
                {
                    if (releasetime.Text.Trim() != "")
                        theRow["updateTime"] = Convert.ToDateTime(releasetime.Text);
                }
                catch { }
                // Stored status 1 or 2 is kept only if bigClassId is in the user's audit list,
                // recording the auditor when passed is 1, and is otherwise reset to 0; status 3
                // takes the current passed value; any other value is left unchanged.
                switch (theRow["passed"].ToString())
                {
                    case "1"://通过
                    case "2"://拒绝
                        bool isContain = false;
                        foreach (PurviewData bc in PurviewSet.AuditList)
                        {
                            if (bc.BigClassID == Convert.ToInt32(bigClassId))
                            {
                                isContain = true;
                                break;
                            }
                        }
                        if (isContain)
                        {
                            if (passed == 1)
                                theRow["AuditUserID"] = UserId;
                        }
                        else
                            theRow["passed"] = 0;
                        break;
                    case "3"://待审稿
                        theRow["passed"] = passed;
                        break;
                }
                theRow["isStatic"] = "0";
            }
            theRow["isImageNews"] = 1;
            if (pkId == 0) theRow["click"] = 0;
            theRow["width"] = "100";
            theRow["height"] = "100";
            // validDays of -1 is written straight into the row.
            theRow = AssignPublicRow(theRow, -1);
            if (pkId == 0)
            {
                // New rows use the overload that takes pkId by ref; updates use the one-argument
                // overload; both then log the photo name.
                aMD.news(theRow, ref pkId);
                SetOperationLog("相册管理：新增相片", "操作成功", "相片名：" + photoName.Text, 1);
            }
            else
            {
                aMD.news(theRow);
                SetOperationLog("相册管理：修改相片", "操作成功", "相片名：" + photoName.Text, 1);
            }
        }

        private DataRow AssignPublicRow(DataRow row, int validDays)
        {
            row["intactTitle"] = photoName.Text.Trim();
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
            // Content is built from the title and description, since a photo has no body text of
            // its own.
            row["content"] = "标题："+photoName.Text.Trim()+"  内容："+tbDescript.Text.Trim();
            row["descript"] = tbDescript.Text.Trim();
            // Adds the current user each save, so editor "a" becomes "a,b"; a new row's empty
            // value gives a leading comma.
            row["editor"] = row["editor"].ToString() + "," + UserName;
            
            row["updateIp"] = Request.UserHostAddress;
            // Only this exact string has its leading "../" replaced by PathPrefix; every value
            // then goes through ConvertUrl before being stored.
            if (imageName.Value == "../Images/uploadfiles/nopic.gif")
                imageName.Value = imageName.Value.Replace("../", PathPrefix);
            row["imageName"] = ConvertUrl(imageName.Value);
            row["useSubHeading"] = 0;
            row["validDays"] = validDays;
            row["listTitle"] = "";
            row["useListTitle"] = 0;
            row["Priority"] = 0;
            row["albumid"] = albumid;
            return row;
        }

        protected void cancel_Click(object sender, EventArgs e)
        {
            // Cancel leaves without saving and goes to the address in ret.
            Response.Redirect(ret);
        }
    }
}
