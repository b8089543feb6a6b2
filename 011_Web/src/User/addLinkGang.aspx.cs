/*
 * Adds or edits one text-link item that belongs to a link group, stored in the linkgang table.
 * Page_Load stores the current URL, checks rights, fills the grade list and loads the item when
 * the query string has five parameters. add_Click checks the name and URL before calling SaveRow.
 * SaveRow writes the row, logs it and registers a close script chosen by isAudit. pkId, groupId
 * and isAudit are read by name from the query string and fall back to 0.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

namespace Web.User
{
    /// <summary>
    /// 文字链接添加
    /// </summary>
    public class addLinkGang : UserPageBase
    {
        protected HtmlForm addLetterLink;
        protected TextBox name;
        protected CheckBox isTop;
        protected TextBox url;
        protected DropDownList grade;
        protected Button add;
        protected Label lbTip;

        protected void Page_Load(object sender, EventArgs e)
        {
            next = Request.Url.ToString();
            // Passed by reference to authorizationUser, and the value it holds afterwards enables
            // the add button.
            bool canManage = true;
            authorizationUser(menuId, ref canManage);
            if (!IsPostBack)
            {
                dropDownGrade(grade);
                add.Enabled = canManage;
                add.Text = "添 加";
                // Only exactly five query parameters mean edit mode.
                if (Request.QueryString.Count == 5)
                {
                    getData();
                    add.Text = "更 新";
                }
                //普通管理员更改顶图顶字属性
                if (TopRight != 1)
                {
                    isTop.Enabled = false;
                }
            }
        }

        private void getData()
        {
            DataAccess.GetData gd = new DataAccess.GetData();
            string sql = gd.LinkGangByPkId(pkId, GradeId, backGateId);
            DataSet ds = gd.FillDataSet(sql, CommandType.Text, null);
            // Exactly one row is needed to fill the form; otherwise it stays blank.
            if (ds.Tables[0].Rows.Count == 1)
            {
                DataRow dr = ds.Tables[0].Rows[0];
                name.Text = dr["name"].ToString();
                url.Text = dr["url"].ToString();
                dropDown(grade, dr["grade"].ToString());

                if (Convert.ToInt32(dr["isTop"].ToString()) == 1)
                {
                    isTop.Checked = true;
                }
                else
                {
                    isTop.Checked = false;
                }
            }
        }

        protected void add_Click(object sender, EventArgs e)
        {
            if (name.Text.Trim() == "")
            {
                alert("链接名称不能为空!");
                return;
            }
            if (url.Text.Trim() == "")
            {
                alert("链接地址不能为空!");
                return;
            }
            SaveRow(pkId);
        }

        private void SaveRow(int pkId)
        {
            DataAccess.GetData gd = new DataAccess.GetData();
            string sql = gd.LinkGangByPkId(pkId, GradeId, backGateId);
            DataSet ds = gd.FillDataSet(sql, CommandType.Text, null);
            DataRow dr;
            // A new item takes groupId from the query string rather than bigClassId, with zero
            // ordering, height, width and priority.
            if (pkId == 0)
            {
                dr = ds.Tables[0].NewRow();
                ds.Tables[0].Rows.Add(dr);
                dr["pkId"] = 0;
                dr["ordering"] = 0;
                dr["passed"] = passed;
                dr["MenuId"] = menuId;
                dr["groupId"] = groupId;
                dr["height"] = 0;
                dr["width"] = 0;
                dr["priority"] = 0;
            }
            else
            {
                dr = ds.Tables[0].Rows[0];
                // As in addLetterLink, an item at passed 1 or 2 is reset to 0 when no audit entry
                // matches bigClassId, even though the item itself is tied to groupId.
                if (dr["passed"].ToString() == "1" || dr["passed"].ToString() == "2")
                {
                    bool a = false;
                    foreach (PurviewData pd in PurviewSet.AuditList)
                    {
                        if (pd.BigClassID == Convert.ToInt32(bigClassId))
                        {
                            a = true;
                            break;
                        }
                    }

                    if (a == false)
                    {
                        dr["passed"] = 0;
                    }
                }
            }
            dr["name"] = name.Text.Trim();
            dr["url"] = url.Text.Trim();
            // Gate and IsPicLink are written as 0 on every save.
            dr["gate"] = 0;
            dr["gradeId"] = Convert.ToInt32(grade.SelectedItem.Value);


            dr["updateTime"] = DateTime.Now;
            dr["updateIp"] = Request.UserHostAddress;
            dr["isTop"] = isTop.Checked ? 1 : 0;
            dr["userId"] = UserId;
            dr["IsPicLink"] = 0;
            if (DataAccess.ModifyData.updateRow(dr, "linkgang", "pkid"))
            {
                // lbTip is set before logging, so both the new and the edit path show the success
                // text.
                lbTip.Text = "操作成功！(...1秒后自动关闭)";

                if (pkId == 0)
                {
                    SetOperationLog("文字链接组管理：新增文字链接项", "操作成功", "新增文字链接项：" + name.Text,1);
                }
                else
                {
                    SetOperationLog("文字链接组管理：编辑文字链接项", "操作成功", "编辑文字链接项：" + name.Text,1);
                }

                // isAudit 0 calls delayClose with the column, menu and group ids, for example
                // delayClose(3,12,5); any other value calls delayClosed with no arguments.
                if (isAudit == 0)
                {
                    ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "delayClose(" + bigClassId.ToString() + "," + menuId.ToString() + "," + groupId.ToString() + ");", true);

                }
                else
                {
                    ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "delayClosed();", true);
                }

            }
            else
            {
                // On failure no close script is registered, so the dialog stays open.
                lbTip.Text = "操作失败！";
            }
        }

        /// <summary>
        /// A missing or non-numeric pkId yields 0, which makes SaveRow insert a new item.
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
        /// A missing or non-numeric groupId yields 0, and that 0 is written into new rows and
        /// passed to delayClose.
        /// </summary>
        public int groupId
        {
            get
            {
                try
                {
                    return Convert.ToInt32(Request.QueryString["groupId"]);
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// A missing or non-numeric isAudit yields 0, which selects the delayClose branch.
        /// </summary>
        public int isAudit
        {
            get
            {
                try
                {
                    return Convert.ToInt32(Request.QueryString["isAudit"]);
                }
                catch
                {
                    return 0;
                }
            }
        }
    }
}
