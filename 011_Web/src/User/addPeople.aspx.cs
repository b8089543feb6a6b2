/*
 * Add and edit page for a people or introduction record. On first load it checks the user's
 * rights, fills the grade and gate lists and draws a preview image; in edit mode it also copies
 * the stored record into the form through showData. A postback from either button reaches
 * btn_Click, which redirects to ret or calls saveRow. saveRow re-reads the record with
 * PeopleByPkId, fills a new or existing DataRow from the controls and writes it with
 * ModifyData.updateRow on table "people" keyed by "pkid". On success it logs the change and
 * redirects to success.aspx.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Web.User
{
    public class addPeople : UserPageBase
    {
        private bool canManage;
        protected HtmlForm addNews;
        protected HtmlSelect introduceType;
        protected HtmlGenericControl pho;
        protected TextBox width;
        protected TextBox height;
        protected TextBox name;
        protected DropDownList sex;
        protected TextBox department;
        protected TextBox honorType;
        protected TextBox honorGrade;
        protected CheckBox isTop;
        protected DropDownList gate;
        protected DropDownList grade;
        protected Button btn_ok;
        protected Button btn_cancel;
        protected Label lbTip;
        protected HtmlInputHidden infoBody;
        protected HtmlInputHidden imageName;
        protected HtmlInputHidden content1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // authorizationUser sets canManage by reference on every request, postbacks included;
            // btn_ok is then enabled only when canManage is true.
            authorizationUser(menuId, ref canManage);
            if (!IsPostBack)
            {
                init();
                btn_ok.Text = "添 加";
                btn_ok.Enabled = canManage;
                // Edit mode needs the edit flag and exactly three query parameters, the same count
                // pkId uses to read its third value.
                if (edit && Request.QueryString.Count == 3)
                {
                    showData();
                    btn_ok.Text = "更 新";
                }
                // The isTop checkbox can only be changed when TopRight equals 1.
                if (TopRight != 1)
                {
                    isTop.Enabled = false;
                }
            }
        }

        private void init()
        {
            dropDownGrade(grade);
            dropDownGate(gate);
            // On a fresh page the hidden image name and the size boxes hold their markup defaults,
            // so the preview shows those; each value is attribute-encoded before it goes into the
            // img tag.
            pho.InnerHtml = "<img src=\"" + HttpUtility.HtmlAttributeEncode(imageName.Value) + "\" width=\"" + HttpUtility.HtmlAttributeEncode(width.Text) + "\" height=\"" + HttpUtility.HtmlAttributeEncode(height.Text) + "\" />";
        }

        private void showData()
        {
            DataSet dataSet = new DataAccess.GetData().PeopleByPkId(pkId, GradeId, backGateId);
            if (dataSet.Tables[0].Rows.Count == 1)
            {
                DataRow row = dataSet.Tables[0].Rows[0];
                // Stored introduce and pic values go through RConvertUrl for display; saveRow
                // sends them back through ConvertUrl1 and ConvertUrl.
                content1.Value = RConvertUrl(row["introduce"].ToString());
                name.Text = row["name"].ToString();
                // sex is selected from the row only when introduceType is "0"; for any other type
                // the list is left with no selection.
                if (row["introduceType"].ToString() == "0")
                {
                    dropDown(sex, row["sex"].ToString());
                }
                else
                {
                    sex.SelectedIndex = -1;
                }
                department.Text = row["department"].ToString();
                honorType.Text = row["honorType"].ToString();
                honorGrade.Text = row["honorGrade"].ToString();
                // introduceType is stored as the select's index, and saveRow writes SelectedIndex
                // back, so the option order must match the stored numbers.
                introduceType.SelectedIndex = Convert.ToInt32(row["introduceType"]);
                dropDown(grade, Convert.ToInt32(row["gradeId"]));
                gate.SelectedValue = row["gate"].ToString();
                // An empty pic leaves imageName at its current value, which is then used for the
                // preview.
                if (row["pic"].ToString() != "")
                {
                    imageName.Value = RConvertUrl(row["pic"].ToString());
                }
                pho.InnerHtml = "<img src=\"" + HttpUtility.HtmlAttributeEncode(imageName.Value) + "\" width=\"" + HttpUtility.HtmlAttributeEncode(row["width"].ToString()) + "\" height=\"" + HttpUtility.HtmlAttributeEncode(row["height"].ToString()) + "\" />";
                width.Text = row["width"].ToString();
                height.Text = row["height"].ToString();
            }
        }

        /// <summary>
        /// Both buttons share this handler and are told apart by control ID; any other ID does
        /// nothing.
        /// </summary>
        protected void btn_Click(object sender, EventArgs e)
        {
            switch (((Control)sender).ID)
            {
                case "btn_ok":
                    if (edit)
                    {
                        // Editing passes the query-string key, while 0 tells saveRow to add a new
                        // row.
                        saveRow(pkId);
                    }
                    else
                    {
                        saveRow(0);
                    }
                    break;
                case "btn_cancel":
                    Response.Redirect(ret);
                    break;
            }
        }

        private void saveRow(int pkId)
        {
            DataSet dataSet = new DataAccess.GetData().PeopleByPkId(pkId, GradeId, backGateId);
            DataRow row;
            if (pkId == 0)
            {
                // For pkId 0 the loaded table only serves as the target that the new row is added
                // to.
                row = dataSet.Tables[0].NewRow();
                dataSet.Tables[0].Rows.Add(row);
                row["pkId"] = 0;
                row["ordering"] = 0;
                row["passed"] = passed;
                row["MenuId"] = menuId;
                row["bigClassId"] = bigClassId;
                next = Request.Url.ToString();
                // When the image is still the default no-picture path, the first img tag in the
                // rich-text content supplies the picture. For example, content "<p><img
                // src='/up/a.jpg'></p>" gives imgUrl "/up/a.jpg", which then goes through
                // ConvertUrl; with no img tag, the default path is stored with a single leading
                // dot.
                if (imageName.Value == "../Images/uploadfiles/nopic.gif")
                {
                    // The match is case-insensitive and allows whitespace around "=" and an
                    // optional quote; the URL is captured up to whitespace, a quote or an angle
                    // bracket.
                    Regex imgRegex = new Regex("<img\\b[^<>]*?\\bsrc[\\s\\t\\r\\n]*=[\\s\\t\\r\\n]*[\"']?[\\s\\t\\r\\n]*(?<imgUrl>[^\\s\\t\\r\\n\"'<>]*)[^<>]*?/?[\\s\\t\\r\\n]*>", RegexOptions.IgnoreCase);
                    MatchCollection matches = imgRegex.Matches(content1.Value);
                    if (matches.Count > 0)
                    {
                        row["pic"] = ConvertUrl(matches[0].Groups["imgUrl"].Value);
                    }
                    else
                    {
                        row["pic"] = "./Images/uploadfiles/nopic.gif";
                    }
                }
                else
                {
                    row["pic"] = ConvertUrl(imageName.Value);
                }
            }
            else
            {
                row = dataSet.Tables[0].Rows[0];
                // On edit there is no fallback to the content's images: any non-default image is
                // stored, and otherwise the default path is stored.
                if (imageName.Value != "../Images/uploadfiles/nopic.gif")
                {
                    row["pic"] = ConvertUrl(imageName.Value);
                }
                else
                {
                    row["pic"] = "./Images/uploadfiles/nopic.gif";
                }
                string passedValue = row["passed"].ToString();
                // A record whose passed value is 1 or 2 goes back to 0 on edit unless Auditing
                // equals 1.
                if ((passedValue == "1" || passedValue == "2") && Auditing != 1)
                {
                    row["passed"] = 0;
                }
            }
            row["name"] = name.Text.Trim();
            row["sex"] = sex.SelectedItem.Value;
            row["department"] = department.Text.Trim();
            row["honorType"] = honorType.Text.Trim();
            row["honorGrade"] = honorGrade.Text.Trim();
            row["GradeId"] = Convert.ToInt32(grade.SelectedItem.Value);
            row["isTop"] = isTop.Checked ? 1 : 0;
            row["gate"] = Convert.ToInt32(gate.SelectedItem.Value);
            row["updateTime"] = DateTime.Now;
            row["updateIp"] = Request.UserHostAddress;
            row["introduce"] = ConvertUrl1(content1.Value);
            row["userId"] = UserId;
            row["width"] = width.Text.Trim();
            row["height"] = height.Text.Trim();
            row["introduceType"] = introduceType.SelectedIndex;
            // On failure only the tip label changes and the user stays on the page.
            if (DataAccess.ModifyData.updateRow(row, "people", "pkid"))
            {
                lbTip.Text = "操作成功！(...1秒后自动关闭)";
                if (pkId == 0)
                {
                    SetOperationLog("人物或事物介绍管理：新增人物或事物介绍", "操作成功", "新增人物或事物介绍：" + name.Text, 1);
                }
                else
                {
                    SetOperationLog("人物或事物介绍管理：编辑人物或事物介绍", "操作成功", "编辑人物或事物介绍：" + name.Text, 1);
                }
                Common.DelRubbishFile.RubbishFileNames = "";
                Response.Redirect("success.aspx?bigClassId=" + bigClassId.ToString() + "&menuId=" + menuId.ToString());
                return;
            }
            lbTip.Text = "操作失败！";
        }

        /// <summary>
        /// Replaces every occurrence of PathPrefix in the content with "/". For example, if
        /// PathPrefix were "/site/", "&lt;img src='/site/a.jpg'&gt;" would become "&lt;img
        /// src='/a.jpg'&gt;".
        /// </summary>
        protected string ConvertUrl1(string content)
        {
            content = content.Replace(PathPrefix, "/");
            return content;
        }

        /// <summary>
        /// With three query parameters the third value is the key, with one parameter the first
        /// value is, and any other count gives 0. For example, "?a=1&amp;b=2&amp;id=15" gives 15; a
        /// non-numeric value makes Convert.ToInt32 throw.
        /// </summary>
        public int pkId
        {
            get
            {
                if (Request.QueryString.Count == 3)
                {
                    return Convert.ToInt32(Request.QueryString[2]);
                }
                if (Request.QueryString.Count == 1)
                {
                    return Convert.ToInt32(Request.QueryString[0]);
                }
                return 0;
            }
        }
    }
}
