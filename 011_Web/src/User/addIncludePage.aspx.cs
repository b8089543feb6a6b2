/*
 * Adds or edits a frame-include entry in the includePage table: page URL, height, border and
 * scroll flags, grade, gate and top flag. Page_Load checks rights, fills the grade and gate lists,
 * and loads an existing row when the query string shows edit mode. btn_Click then sends the add
 * button to saveRow and the cancel button to ret. pkId reads the record id by its position in the
 * query string, so the number of query parameters decides both edit mode and which id is used.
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
    /// 框架包含地址添加
    /// </summary>
    public class addIncludePage : UserPageBase
    {
        /// <summary>
        /// Set by authorizationUser and used only to enable the add button on first load.
        /// </summary>
        private bool canManage;
        protected HtmlForm addFileDown;
        protected TextBox pageUrl;
        protected CheckBox isTop;
        protected TextBox height;
        protected CheckBox iframeborder;
        protected CheckBox iframescroll;
        protected DropDownList grade;
        protected DropDownList gate;

        protected Button add;
        protected Button cancel;

        protected void Page_Load(object sender, EventArgs e)
        {
            authorizationUser(menuId, ref canManage);
            if (!IsPostBack)
            {
                init();
                add.Enabled = canManage;

                add.Text = "添 加";
                // There are two edit entry points. Three query parameters work together with the
                // base edit flag, while a single parameter forces edit on by itself. Both load the
                // row and relabel the button, and pkId reads the matching parameter position in
                // each case.
                if (edit == true && Request.QueryString.Count == 3)
                {
                    showData();
                    add.Text = "更 新";
                }
                if (Request.QueryString.Count == 1)
                {
                    edit = true;
                    showData();
                    add.Text = "更 新";
                }
                //普通管理员更改顶图顶字属性
                if (TopRight != 1)
                {
                    // Only a TopRight of 1 may change the top flag; for anyone else the box is
                    // shown but disabled.
                    isTop.Enabled = false;
                }
            }
        }

        private void init()
        {
            // Both lists must be filled before showData selects stored values in them.
            dropDownGrade(grade);       
            dropDownGate(gate);
        }

        private void showData()
        {
            DataAccess.GetData gd = new DataAccess.GetData();
            // The lookup is filtered by the current GradeId and GateId as well as pkId; anything
            // other than exactly one row leaves the form empty.
            DataSet ds = gd.IncludePageByPkId(pkId, GradeId, GateId);

            if (ds.Tables["table"].Rows.Count == 1)
            {
                DataRow dr = ds.Tables["table"].Rows[0];
                pageUrl.Text = dr["pageUrl"].ToString();
                height.Text = dr["height"].ToString();

                // A stored 0 leaves a flag unchecked and any other value checks it, while saveRow
                // writes 0 or 1 back.
                if (dr["iframeborder"].ToString() == "0")
                {
                    iframeborder.Checked = false;
                }
                else
                {
                    iframeborder.Checked = true;
                }

                if (dr["iframescroll"].ToString() == "0")
                {
                    iframescroll.Checked = false;
                }
                else
                {
                    iframescroll.Checked = true;
                }

                dropDown(grade, dr["grade"].ToString());
                gate.SelectedIndex = -1;
                // The stored gate number is used as a list position, so gate 2 selects the third
                // item. saveRow, however, stores the selected item's value, so the item order must
                // match the values.
                gate.SelectedIndex = Convert.ToInt32(dr["gate"].ToString());

                if (dr["isTop"].ToString() == "0")
                {
                    isTop.Checked = false;
                }
                else
                {
                    isTop.Checked = true;
                }

                if (dr["gate"].ToString() == "0")
                {
                    gate.Items.FindByText("无限制");
                }
                else if (dr["gate"].ToString() == "1")
                {
                    gate.Items.FindByText("内网");
                }
                else
                {
                    gate.Items.FindByText("外网");
                }

            }
        }

        protected void btn_Click(object sender, EventArgs e)
        {
            // Both buttons share this handler and are told apart by control ID.
            switch (((Control)sender).ID)
            {
                case "add":
                    saveRow(pkId, pageUrl.Text.Trim());
                    break;
                case "cancel":
                    Response.Redirect(ret);
                    break;
            }
        }

        /// <summary>
        /// A new row (pkId 0) starts empty with passed and the ids set. An existing row may have
        /// passed reset and has the file named in url1 removed. The form is then copied in and
        /// saved, success is logged, and the page redirects to success.aspx.
        /// </summary>
        private void saveRow(int pkId, string fileName)
        {
            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet ds = gd.IncludePageByPkId(pkId, GradeId, GateId);
            DataRow dr;
            if (pkId == 0)
            {
                dr = ds.Tables["table"].NewRow();
                ds.Tables[0].Rows.Add(dr);
                dr["pkId"] = 0;
                dr["passed"] = passed;
                dr["MenuId"] = menuId;
                dr["bigClassId"] = bigClassId;
                next = Request.Url.ToString();
            }
            else
            {
                dr = ds.Tables["table"].Rows[0];
                // A row already at passed 1 or 2 becomes 1 when any audit entry matches this
                // bigClassId, and 0 otherwise; other passed values are left alone. For example,
                // passed 2 with no matching entry becomes 0.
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

                    if (a == true)
                    {
                        dr["passed"] = 1;
                    }
                    else
                    {
                        dr["passed"] = 0;
                    }
                }
                //删除
                string imgpath = Server.MapPath("..\\images\\uploadfiles");
                {
                    try
                    {
                        // url1 is resolved against the upload folder, and the file is deleted only
                        // if the full path still starts with that folder, so a value that climbs
                        // out with ".." gets the failure alert. Any exception also gets the
                        // failure alert without stopping the save.
                        string basePath = System.IO.Path.GetFullPath(imgpath + "\\");
                        string filePath = System.IO.Path.GetFullPath(System.IO.Path.Combine(basePath, dr["url1"].ToString().Trim()));
                        if (filePath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                        {
                            System.IO.File.Delete(filePath);
                            string script = "<script>alert(\"删除文件成功！\")</script>";
                            Response.Write(script);
                        }
                        else
                        {
                            string script = "<script>alert(\"删除文件失败！\")</script>";
                            Response.Write(script);
                        }
                    }
                    catch
                    {
                        string script = "<script>alert(\"删除文件失败！\")</script>";
                        Response.Write(script);
                    }
                }
            }
            dr["pageUrl"] = pageUrl.Text.Trim();
            dr["height"] = height.Text.Trim();

            dr["iframeborder"] = iframeborder.Checked == false ? 0 : 1;
            dr["iframescroll"] = iframescroll.Checked == false ? 0 : 1;

            // Both list values must parse as integers. Gate is saved from the item value here,
            // while showData selects it by position.
            dr["gate"] = Convert.ToInt32(gate.SelectedItem.Value);
            dr["gradeId"] = Convert.ToInt32(grade.SelectedItem.Value);


            dr["menuId"] = menuId;
            dr["updateTime"] = DateTime.Now;
            dr["updateIp"] = Request.UserHostAddress;
            dr["isTop"] = isTop.Checked == false ? 0 : 1;
            dr["userId"] = UserId;

            if (DataAccess.ModifyData.updateRow(dr, "includePage", "pkid"))
            {
                if (pkId == 0)
                {
                    SetOperationLog("框架模板管理：新增框架", "操作成功", "新增框架：" + pageUrl.Text, 1);
                }
                else
                {
                    SetOperationLog("框架模板管理：编辑框架", "操作成功", "编辑框架：" + pageUrl.Text, 1);
                }
            }
            // The redirect happens whether or not updateRow succeeded.
            Response.Redirect("success.aspx?bigClassId=" + bigClassId.ToString() + "&menuId=" + menuId.ToString());
        }

        /// <summary>
        /// With three query parameters the third is the id, with one parameter that one is used,
        /// and otherwise the id is 0. For example, ?a=1&amp;b=2&amp;c=15 gives 15, and a
        /// non-numeric value throws rather than giving 0.
        /// </summary>
        public int pkId
        {
            get
            {
                if (Request.QueryString.Count == 3)
                {
                    return Convert.ToInt32(Request.QueryString[2]);
                }
                else if (Request.QueryString.Count == 1)
                {
                    return Convert.ToInt32(Request.QueryString[0]);
                }
                else
                {
                    return 0;
                }
            }
        }
    }
}
