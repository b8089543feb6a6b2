/*
 * Lets a user create or update a photo album record. When an album is edited, the photos already
 * in it are given the same classification. Page_Load checks the user's rights. On first load it
 * fills the dropdowns in init and, in edit mode, loads the stored album through editNews. On
 * postback ok_Click calls saveRow, which writes one row to the album table; when editing, it first
 * calls updateNews to copy the chosen template, special, department, gate and grade onto the
 * album's photo rows in the news table.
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
    public partial class addAlbum : UserPageBase
    {
        /// <summary>
        /// Id of the album being edited. A missing pkId parameter converts to 0 without throwing,
        /// and 0 is what saveRow treats as a new album.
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
                    // Read by position, not by name, so the first query string parameter must be
                    // the big class id; a non-numeric or absent value gives 0.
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
                    // The second query string parameter by position. A non-numeric value or a
                    // query string with fewer than two parameters falls to -1, which Page_Load
                    // treats as "no menu".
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
        /// Stays false unless authorizationUser sets it. It disables the submit button on first
        /// load and makes ok_Click return without saving on any postback.
        /// </summary>
        private bool canManage;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Without a menu id there is nothing to authorize against, so only the session is
            // checked and canManage keeps its false default.
            if (menuId != -1) authorizationUser(menuId, ref canManage);
            else
                CheckSession();
            if (!IsPostBack)
            {
                Session.Remove("next");
                init();

                ok.Text = "添 加";
                ok.Enabled = canManage;
                // In edit mode the button caption switches to update, and the stored album
                // overwrites the defaults that init has just placed in the controls.
                if (edit)
                {
                    ok.Text = "更 新";
                    editNews();
                }

                // The top flag can be changed only by users whose TopRight is 1; others still see
                // a value loaded by editNews, but the checkbox is disabled.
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
            // Only grades whose pkId does not exceed the user's own GradeId are offered. For
            // example, GradeId 3 leaves rows 1, 2 and 3.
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
            // The menu row supplies the default layout template and, when its deslength is
            // non-empty, the description length exposed to the page through the deslength field.
            theDataSet = aGetDataAccess.MenuByPkId(menuId);
            int newsTemplateId = 0;
            if (theDataSet.Tables[0].Rows.Count == 1)
            {
                newsTemplateId = Convert.ToInt32(theDataSet.Tables[0].Rows[0]["newsTemplateId"].ToString());
                if (theDataSet.Tables[0].Rows[0]["deslength"].ToString() != "")
                    deslength = theDataSet.Tables[0].Rows[0]["deslength"].ToString();
            }
            // A template id of 0 means no menu row matched or none was set, so the dropdown keeps
            // its first bound item.
            if (newsTemplateId != 0)
                itemType.SelectedValue = newsTemplateId.ToString();

            // When custom release times are not allowed, the box shows the auto-generate marker
            // text and is disabled; saveRow recognizes that exact text and stamps DateTime.Now
            // instead.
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
            theDataSet = aGetData.AlbumByPkId(pkId);
            if (theDataSet.Tables["table"].Rows.Count == 1)
            {
                DataRow theRow = theDataSet.Tables["table"].Rows[0];
                dropDown(ddlspecial, Convert.ToInt32(theRow["specialId"].ToString()));
                dropDown(grade, Convert.ToInt32(theRow["GradeId"].ToString()));
                gate.SelectedIndex = Convert.ToInt32(theRow["gate"].ToString());
                dropDown(department, Convert.ToInt32(theRow["departmentId"].ToString()));
                albumName.Text = theRow["albumname"].ToString();
                // An album without an image shows the placeholder picture, and the placeholder
                // path is also put in the hidden field that saveRow later stores.
                if (theRow["imageName"].ToString() == "")
                {
                    pho.Src = "../images/uploadfiles/nopic.jpg";
                   imageName.Value = "../images/uploadfiles/nopic.jpg";
                }

                else
                {
                    // The stored image path goes through RConvertUrl for display, while saveRow
                    // applies ConvertUrl to the hidden field before writing it back.
                    pho.Src = RConvertUrl(theRow["imageName"].ToString());
                   imageName.Value = RConvertUrl(theRow["imageName"].ToString());
                }
                    
                if (theRow["isTop"].ToString() == "1")
                    isTop.Checked = true;
                dropDown(itemType, Convert.ToInt32(theRow["itemType"].ToString()));

                releasetime.Text = theRow["updateTime"].ToString();
                // These two selections were already applied above; this second pass swallows any
                // conversion or lookup error.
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
            if (edit)
                saveRow(pkId);
            else
                saveRow(0);
            Common.DelRubbishFile.RubbishFileNames = "";
            // bigClassId comes first and menuId second in the redirect, which matches the
            // positional order the getters above rely on.
            Response.Redirect("success.aspx?bigClassId=" + bigClassId.ToString() + "&menuId=" + menuId.ToString());
        }

        /// <summary>
        /// The pkId parameter hides the query string property, so 0 always takes the insert branch
        /// even when the page is in edit mode.
        /// </summary>
        private void saveRow(int pkId)
        {
            DataAccess.GetData aGetData = new DataAccess.GetData();
            DataSet theDataSet = aGetData.AlbumByPkId(pkId);
            // An id with no stored row, including 0, yields an empty table, so a fresh row is
            // appended to give Rows[0] something to hold.
            if (theDataSet.Tables[0].Rows.Count == 0)
            {
                DataRow row = theDataSet.Tables[0].NewRow();
                theDataSet.Tables[0].Rows.Add(row);
            }
            DataTable theDataTable = theDataSet.Tables[0];
            DataRow theRow = theDataTable.Rows[0];
            if (pkId == 0)
            {
                theRow["pkId"] = 0;
                try
                {
                    // For a new album, an empty box, the auto-generate marker or any text that
                    // fails to parse (for example "abc") all end as DateTime.Now.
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
            }
            else
            {
                // When editing, updateTime changes only if the text parses; an empty or unparsable
                // box keeps the stored time.
                try
                {
                    if (releasetime.Text.Trim() != "")
                        theRow["updateTime"] = Convert.ToDateTime(releasetime.Text);
                }
                catch { }
                // Runs before the album row is written, so the photos take the newly selected
                // classification even though the album itself is saved only after this call.
                updateNews();
            }

            theRow["albumname"] = albumName.Text.ToString().Trim();
            theRow["isTop"] = isTop.Checked ? 1 : 0;
            theRow["bigClassId"] = bigClassId;
            theRow["menuId"] = menuId;
            theRow["itemType"] = itemType.SelectedValue;
            theRow["specialId"] = ddlspecial.SelectedValue;
            theRow["departmentId"] = department.SelectedValue;
            theRow["gate"] = gate.SelectedValue;
            theRow["gradeId"] = grade.SelectedValue;
            if (imageName.Value == "../Images/uploadfiles/nopic.gif")
                imageName.Value = imageName.Value.Replace("../", PathPrefix);
            // ConvertUrl reverses the RConvertUrl applied when the path was shown, so the stored
            // form matches what editNews reads back.
            theRow["imageName"] = ConvertUrl(imageName.Value);
            theRow["Priority"] = 0;
            // One write path serves both insert and update; the row is matched on the pkid key of
            // the album table.
            DataAccess.ModifyData.updateRow(theRow, "album", "pkid");
            SetOperationLog("相册管理：编辑相册", "操作成功", "相册名：" + albumName.Text, 1);
        }

        private void updateNews()
        {
            DataAccess.GetData aGetData = new DataAccess.GetData();
            // Uses the query string pkId, which in the edit path equals the id passed to saveRow,
            // to fetch every photo row of this album.
            DataSet theDataSet = aGetData.GetPhoto(pkId);
            DataTable theDataTable = theDataSet.Tables[0];
            for (int i = 0; i < theDataTable.Rows.Count; i++)
            {
                DataRow theRow = theDataTable.Rows[i];
                theRow["itemType"] = itemType.SelectedValue;
                theRow["specialId"] = ddlspecial.SelectedValue;
                theRow["departmentId"] = department.SelectedValue;
                theRow["gate"] = gate.SelectedValue;
                theRow["gradeId"] = grade.SelectedValue;
            }
            // GetChanges returns only the rows modified in the loop above; the count check skips
            // the write when the album has no photos.
            if (theDataTable.Rows.Count > 0)
                DataAccess.ModifyData.updateDtb(theDataTable.GetChanges(), "news", "pkid");
        }

        protected void cancel_Click(object sender, EventArgs e)
        {
            Response.Redirect(ret);
        }
    }
}
