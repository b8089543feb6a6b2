/*
 * Adds or edits a text link in the link table and closes the dialog through a client script.
 * Page_Load stores the current URL in next, checks rights and fills the grade list. When the query
 * string has three or four parameters, it also loads the link named by pkId. add_Click requires a
 * name and a URL. saveRow then writes the row through updateRow, logs it, registers a close script
 * chosen by new-versus-edit and the type parameter, and reports the outcome in lbTip.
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
    public class addLetterLink : UserPageBase
    {
        /// <summary>
        /// Set by authorizationUser and used only to enable the add button on first load.
        /// </summary>
        private bool canManage;
        protected TextBox name;
        protected CheckBox isTop;
        protected TextBox url;
        protected DropDownList grade;
        protected Button add;
        protected Label lbTip;

        protected void Page_Load(object sender, EventArgs e)
        {
            next = Request.Url.ToString();
            authorizationUser(menuId, ref canManage);
            if (!IsPostBack)
            {
                dropDownGrade(grade);
                add.Text = "添 加";
                add.Enabled = canManage;
                // Three or four query parameters mean edit mode, while the id itself comes from
                // the named pkId parameter.
                if (Request.QueryString.Count == 4 || Request.QueryString.Count == 3)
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
            // LinkByPkId returns SQL text that FillDataSet runs, and exactly one row is needed to
            // fill the form.
            string sql = gd.LinkByPkId(pkId, GradeId, backGateId);
            DataSet ds = gd.FillDataSet(sql, CommandType.Text, null);
            if (ds.Tables["table"].Rows.Count == 1)
            {
                DataRow dr = ds.Tables["table"].Rows[0];
                name.Text = dr["name"].ToString();
                url.Text = dr["url"].ToString();
                dropDown(grade, dr["grade"].ToString());

                // isTop must parse as an integer, and only 1 checks the box.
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
            saveRow(pkId);
        }

        private void saveRow(int pkId)
        {
            DataAccess.GetData gd = new DataAccess.GetData();
            string sql = gd.LinkByPkId(pkId, GradeId, backGateId);
            DataSet ds = gd.FillDataSet(sql, CommandType.Text, null);
            DataRow dr;
            // A new link gets zero ordering, height, width and priority, plus the page's passed
            // value and ids.
            if (pkId == 0)
            {
                dr = ds.Tables["table"].NewRow();
                ds.Tables[0].Rows.Add(dr);
                dr["pkId"] = 0;
                dr["ordering"] = 0;
                dr["passed"] = passed;
                dr["MenuId"] = menuId;
                dr["bigClassId"] = bigClassId;
                dr["height"] = 0;
                dr["width"] = 0;
                dr["priority"] = 0;
            }
            else
            {
                dr = ds.Tables["table"].Rows[0];
                // An edited link at passed 1 or 2 drops to 0 when no audit entry matches
                // bigClassId. With a match it keeps its current value, whereas addIncludePage
                // forces it to 1.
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
            // Gate and IsPicLink are written as 0 on every save, new or edited.
            dr["gate"] = 0;
            dr["GradeId"] = Convert.ToInt32(grade.SelectedItem.Value);


            dr["updateTime"] = DateTime.Now;
            dr["updateIp"] = Request.UserHostAddress;
            dr["isTop"] = isTop.Checked ? 1 : 0;
            dr["userId"] = UserId;
            dr["IsPicLink"] = 0;
            if (DataAccess.ModifyData.updateRow(dr, "link", "pkid"))
            {

                // New links, and edits with type 8, call delayClose1 with the column and menu ids;
                // other edits call delayClose with no arguments.
                if (pkId == 0)
                {
                    SetOperationLog("文字链接管理：新增文字链接", "操作成功", "新增文字链接：" + name.Text, 1);
                    ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "delayClose1(" + bigClassId.ToString() + "," + menuId.ToString() + ");", true);
                }
                else
                {
                    SetOperationLog("文字链接管理：编辑文字链接", "操作成功", "编辑文字链接：" + name.Text, 1);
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
            }
            else
            {
                // On failure no close script is registered, so the dialog stays open showing the
                // notice.
                lbTip.Text = "注意：操作失败！";
            }
        }

        /// <summary>
        /// A missing pkId gives 0 through Convert.ToInt32 of null, and non-numeric text is caught
        /// and also gives 0, so saveRow treats either case as a new link.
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
        /// Only the value 8 changes the close script after an edit; a missing or bad value gives 0.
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
