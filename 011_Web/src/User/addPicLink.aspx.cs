/*
 * Add and edit page for a picture link stored in table "link". Page_Load stores the current URL,
 * checks rights, fills the grade list and, when the query string has more than two parameters,
 * loads the existing link into the form. add_Click checks the picture, name, URL, width and height
 * in order, stopping at the first failure, and then calls saveRow. saveRow builds SQL with
 * LinkByPkId, fills a DataSet and adds or updates one row, which it writes with
 * ModifyData.updateRow keyed by "pkid". On success it registers a closing script rather than
 * redirecting.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Web.User
{
    public class addPicLink : UserPageBase
    {
        private bool canManage;
        protected HtmlForm addNews;
        protected TextBox name;
        protected HtmlGenericControl pho;
        protected TextBox height;
        protected TextBox width;
        protected TextBox url;
        protected DropDownList grade;
        protected CheckBox isTop;
        protected Button @add;
        protected Label lbTip;
        protected HtmlInputHidden pic;

        protected void Page_Load(object sender, EventArgs e)
        {
            // next is set on every request, postbacks included.
            next = Request.Url.ToString();
            authorizationUser(menuId, ref canManage);
            if (!IsPostBack)
            {
                dropDownGrade(grade);
                @add.Text = "添 加";
                @add.Enabled = canManage;
                // More than two parameters switches the page to edit mode, but the key itself is
                // read by name through pkId.
                if (Request.QueryString.Count > 2)
                {
                    getData();
                    @add.Text = "更 新";
                }
                if (TopRight != 1)
                {
                    isTop.Enabled = false;
                }
            }
        }

        private void getData()
        {
            DataAccess.GetData getData = new DataAccess.GetData();
            string sql = getData.LinkByPkId(pkId, GradeId, backGateId);
            DataSet dataSet = getData.FillDataSet(sql, CommandType.Text, (SqlParameter[])null);
            // Any row count other than one leaves the form at its defaults.
            if (dataSet.Tables["table"].Rows.Count != 1)
            {
                return;
            }
            DataRow row = dataSet.Tables["table"].Rows[0];
            name.Text = row["name"].ToString();
            url.Text = row["url"].ToString();
            width.Text = row["width"].ToString();
            height.Text = row["height"].ToString();
            // Links that IsOuterLink accepts are previewed as stored, and others go through
            // RConvertUrl first; the hidden pic field always receives the RConvertUrl form.
            if (IsOuterLink(row["pic"].ToString()))
            {
                pho.InnerHtml = "<img src=\"" + HttpUtility.HtmlAttributeEncode(row["pic"].ToString()) + "\" width=\"" + HttpUtility.HtmlAttributeEncode(row["width"].ToString()) + "\" height=\"" + HttpUtility.HtmlAttributeEncode(row["height"].ToString()) + "\" />";
            }
            else
            {
                pho.InnerHtml = "<img src=\"" + HttpUtility.HtmlAttributeEncode(RConvertUrl(row["pic"].ToString())) + "\" width=\"" + HttpUtility.HtmlAttributeEncode(row["width"].ToString()) + "\" height=\"" + HttpUtility.HtmlAttributeEncode(row["height"].ToString()) + "\" />";
            }
            pic.Value = RConvertUrl(row["pic"].ToString());
            dropDown(grade, row["grade"].ToString());
            // Only a stored isTop of 1 checks the box; a non-numeric value makes the conversion
            // throw.
            isTop.Checked = Convert.ToInt32(row["isTop"].ToString()) == 1;
        }

        protected void add_Click(object sender, EventArgs e)
        {
            // The missing-picture message is written straight into the response as a script block,
            // and the other checks use the alert helper.
            if (pic.Value == "")
            {
                string script = "<script>alert(\"对不起，链接图片没有上传！\")</script>";
                Response.Write(script);
                return;
            }
            if (name.Text.Trim() == "")
            {
                alert("链接名称不能为空");
                return;
            }
            if (url.Text.Trim() == "")
            {
                alert("链接地址不能为空");
                return;
            }
            // Empty or non-numeric width or height is rejected here before saveRow converts it.
            if (width.Text.Trim() == "")
            {
                alert("图片宽度不能为空");
                return;
            }
            int widthValue;
            // Leading and trailing spaces are trimmed first, so " 120 " passes, while "12px" or
            // "1.5" fails; saveRow later converts the same trimmed text again.
            if (!int.TryParse(width.Text.Trim(), out widthValue))
            {
                alert("图片宽度必须为数字");
                return;
            }
            if (height.Text.Trim() == "")
            {
                alert("图片高度不能为空");
                return;
            }
            int heightValue;
            if (!int.TryParse(height.Text.Trim(), out heightValue))
            {
                alert("图片高度必须为数字");
                return;
            }
            saveRow(pkId);
            // RubbishFileNames is reset to empty after every call to saveRow.
            Common.DelRubbishFile.RubbishFileNames = "";
        }

        private void saveRow(int pkId)
        {
            DataAccess.GetData getData = new DataAccess.GetData();
            string sql = getData.LinkByPkId(pkId, GradeId, backGateId);
            DataSet dataSet = getData.FillDataSet(sql, CommandType.Text, (SqlParameter[])null);
            DataRow row;
            if (pkId == 0)
            {
                row = dataSet.Tables["table"].NewRow();
                dataSet.Tables[0].Rows.Add(row);
                row["pkId"] = 0;
                row["ordering"] = 0;
                row["passed"] = passed;
                row["MenuId"] = menuId;
                row["bigClassId"] = bigClassId;
                // A new link starts with priority and ordering 0, and passed, menuId and
                // bigClassId are taken from the page.
                row["priority"] = 0;
            }
            else
            {
                // Editing a key that returns no row leaves the data unchanged and shows the
                // failure tip.
                if (dataSet.Tables["table"].Rows.Count == 0)
                {
                    lbTip.Text = "注意：操作失败！";
                    return;
                }
                row = dataSet.Tables["table"].Rows[0];
                // A passed value of 1 or 2 is kept only when AuditList has an entry whose
                // BigClassID equals bigClassId. For example, with bigClassId 5 and entries 3 and 5
                // the value is kept; with no match it becomes 0.
                if (row["passed"].ToString() == "1" || row["passed"].ToString() == "2")
                {
                    bool canAudit = false;
                    foreach (PurviewData purview in PurviewSet.AuditList)
                    {
                        if (purview.BigClassID == Convert.ToInt32(bigClassId))
                        {
                            canAudit = true;
                            break;
                        }
                    }
                    if (!canAudit)
                    {
                        row["passed"] = 0;
                    }
                }
            }
            row["name"] = name.Text.Trim();
            row["url"] = url.Text.Trim();
            row["width"] = Convert.ToInt32(width.Text.Trim());
            row["height"] = Convert.ToInt32(height.Text.Trim());
            row["pic"] = ConvertUrl(pic.Value.Trim());
            // Every row saved from this page gets gate 0 and IsPicLink 1.
            row["gate"] = 0;
            row["GradeId"] = Convert.ToInt32(grade.SelectedItem.Value);
            row["updateTime"] = DateTime.Now;
            row["updateIp"] = Request.UserHostAddress;
            row["isTop"] = isTop.Checked ? 1 : 0;
            row["userId"] = UserId;
            row["IsPicLink"] = 1;
            if (DataAccess.ModifyData.updateRow(row, "link", "pkid"))
            {
                if (pkId == 0)
                {
                    SetOperationLog("图片链接管理：新增图片链接", "操作成功", "新增图片链接：" + name.Text, 1);
                    ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "delayClose1(" + bigClassId.ToString() + "," + menuId.ToString() + ");", true);
                }
                else
                {
                    SetOperationLog("图片链接管理：编辑图片链接", "操作成功", "编辑图片链接：" + name.Text, 1);
                    // New links and edits with type 8 call delayClose1 with bigClassId and menuId,
                    // and other edits call delayClose.
                    if (type == 8)
                    {
                        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "delayClose1(" + bigClassId.ToString() + "," + menuId.ToString() + ");", true);
                    }
                    else
                    {
                        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "delayClose();", true);
                    }
                }
                lbTip.Text = "操作成功(...1秒后自动关闭)！";
                return;
            }
            lbTip.Text = "注意：操作失败！";
        }

        /// <summary>
        /// A missing pkId gives 0, since Convert.ToInt32 returns 0 for null, and a non-numeric
        /// value is caught and also gives 0. For example, "?pkId=abc" makes saveRow add a new row.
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

        /// <summary>
        /// Parsed the same way as pkId; only the value 8 changes behaviour, in saveRow.
        /// </summary>
        public int type
        {
            get
            {
                try
                {
                    return Convert.ToInt32(Request.QueryString["type"]);
                }
                catch
                {
                    return 0;
                }
            }
        }
    }
}
