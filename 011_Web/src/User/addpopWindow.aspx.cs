/*
 * Runs a user-side page that adds or edits a pop-up window record, using an id and an optional
 * record id read by position from the query string. Page_Load checks the user's rights, fills the
 * grade list and, in edit mode, fills the form from the stored row. Clicking ok gets the stored
 * row or a new one through PopWindowByPkId, copies the form values into it, may reset its audit
 * state, and passes it to ModifyData.popWindow. The user is then redirected to a success page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Web.User
{
    /// <summary>
    /// addNews 的摘要说明。
    /// </summary>
    public class addpopWindow : UserPageBase
    {
        public int fileId;

        /// <summary>
        /// 得到类型ID
        /// </summary>
        public int pkId
        {
            get
            {
                // A record id is read only when the query string has exactly two entries, and it
                // is the second one by position. With any other count this returns 0, which
                // saveRow treats as a new record.
                if (Request.QueryString.Count == 2)
                {

                    return Convert.ToInt32(Request.QueryString[1]);
                }
                return 0;
            }
        }

        /// <summary>
        /// 大类ID
        /// </summary>
        protected int bigClassId
        {
            get
            {
                // This reads the first query string value by position, whatever its key is called.
                return Convert.ToInt32(Request.QueryString[0]);
            }
        }

        /// <summary>
        /// 菜单ID
        /// </summary>
        protected int menuId
        {
            get
            {
                // This reads the same first query string value as bigClassId, so both properties
                // always hold the same number.
                return Convert.ToInt32(Request.QueryString[0]);
            }
        }

        /// <summary>
        /// 管理权限 true或false
        /// </summary>
        private bool canManage;

        protected System.Web.UI.HtmlControls.HtmlForm addNews;
        protected System.Web.UI.WebControls.TextBox title;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected System.Web.UI.WebControls.TextBox order;
        protected System.Web.UI.WebControls.CheckBox isTop;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected System.Web.UI.WebControls.RangeValidator RangeValidator1;
        protected System.Web.UI.WebControls.TextBox popDay;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;
        protected System.Web.UI.WebControls.RangeValidator RangeValidator2;
        protected System.Web.UI.WebControls.TextBox width;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator4;
        protected System.Web.UI.WebControls.RangeValidator RangeValidator3;
        protected System.Web.UI.WebControls.TextBox height;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator5;
        protected System.Web.UI.WebControls.RangeValidator RangeValidator4;
        protected System.Web.UI.WebControls.DropDownList grade;
        protected System.Web.UI.WebControls.DropDownList gate;
        protected System.Web.UI.WebControls.Button ok;
        protected System.Web.UI.WebControls.Button cancel;
        protected System.Web.UI.HtmlControls.HtmlInputHidden content1;

        /// <summary>
        /// authorizationUser must run first because it fills canManage by ref, and canManage then
        /// sets whether ok is enabled.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            
            //根据用户权限添加数据
            base.authorizationUser(menuId, ref canManage);
            
            // Setup runs only on the first request, so the user's input on a postback is not
            // overwritten by the stored values.
            if (!IsPostBack)
            {
                init();
                
                ok.Text = "添 加";
                ok.Enabled = canManage;

                if (edit)
                {
                    // Stored values are loaded only when the edit flag is set and a record id is
                    // present in the query string.
                    if(Request.QueryString.Count == 2)
                    {
                        editPopWindow();
                        ok.Text = "更 新";
                    }
                }

                //如果无设置置顶权限则置灰
                if (!PurviewSet.GetPurView("弹出窗口").CanSetTop)
                {
                    // The check box is still filled by editPopWindow, so a user without this right
                    // can see the top flag but cannot change it.
                    isTop.Enabled = false;
                }
            }
        }

        private void init()
        {
            DataAccess.GetData gData = new DataAccess.GetData();
            DataSet ds = new DataSet();
            
            //绑定级别下拉列表

            gData = new DataAccess.GetData();
            ds = gData.Grade();
            DataView dv = new DataView();
            dv.Table = ds.Tables["table"] ;
            // Only grades whose pkId is no higher than the user's GradeId are offered. For
            // example, GradeId 3 keeps the rows with pkId 1, 2 and 3.
            dv.RowFilter = "pkId<=" + GradeId;
            grade.DataSource = dv;
            // The page-level DataBind binds every data-bound control on the page, and the grade
            // list is among them.
            DataBind();
        }

        /// <summary>
        /// 编辑状态，动态绑定具体信息。
        /// </summary>
        private void editPopWindow()
        {
            DataAccess.GetData da = new DataAccess.GetData();
            DataSet ds = new DataSet();
            
            ds = da.PopWindowByPkId(pkId, GradeId, backGateId);
            // The form is filled only when exactly one row matches. With zero rows it keeps its
            // blank defaults.
            if (ds.Tables["table"].Rows.Count == 1)
            {
                DataRow row = ds.Tables["table"].Rows[0];

                title.Text = row["title"].ToString();
                order.Text = row["ordering"].ToString();
                height.Text = row["height"].ToString();
                width.Text = row["width"].ToString();
                popDay.Text = row["popDay"].ToString();
                if (row["isTop"].ToString().Trim() == "1")
                {
                    isTop.Checked = true;
                }
                else
                {
                    isTop.Checked = false;
                }
                dropDown(grade, row["grade"].ToString().Trim());
                // The selection is cleared first. The stored gate value is then used as a list
                // position, not as an item value.
                gate.SelectedIndex = -1;
                gate.SelectedIndex = Convert.ToInt32(row["gate"].ToString());
                // RConvertUrl is the reverse of the ConvertUrl call that saveRow applies before
                // storing the content.
                content1.Value = RConvertUrl(row["content"].ToString());
            }
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {

            this.ID = "addNews";

        }
        #endregion

        protected void ok_Click(object sender, System.EventArgs e)
        {
            if (edit)
            {
                // Passing 0 tells saveRow to create a new row instead of loading one.
                saveRow(pkId);
            }
            else
            {
                saveRow(0);
            }
        }

        private void saveRow(int pkId)
        {
            DataAccess.GetData da = new DataAccess.GetData();
            DataSet ds = new DataSet();
            DataAccess.ModifyData m = new DataAccess.ModifyData();

            // For a new record this query is run with id 0 only so that its table supplies the
            // columns for NewRow.
            ds = da.PopWindowByPkId(pkId, GradeId, backGateId);
            DataRow row;
            if (pkId == 0)
            {
                row = ds.Tables["table"].NewRow();
                row["pkId"] = 0;
                row["passed"] = passed;
                // next is set to the current URL only for new records.
                next = Request.Url.ToString();

                //添加日志
                SetOperationLog("弹出窗口管理：新增弹出窗口", "操作成功", "新增弹出窗口：" + title.Text, 1);
            }
            else
            {
                // This expects the query to have returned at least one row for an existing id.
                row = ds.Tables["table"].Rows[0];
                //当信息为已审核或已退稿时，更新时删除审核信息
                if (row["passed"].ToString() == "1" || row["passed"].ToString() == "2")
                {
                    //此处为是否走审核流程，标志为，如果没有审核权限，将变为未审核状态
                    bool flag = false;
                    foreach (PurviewData p in PurviewSet.AuditList)
                    {
                        if (p.BigClassID == Convert.ToInt32(bigClassId))
                        {
                            flag = true;
                            break;
                        }
                    }
                    //该用户没有可审核的菜单，成为待审状态
                    if (!flag)
                        row["passed"] = 0;
                }
                //添加日志
                SetOperationLog("弹出窗口管理：编辑弹出窗口", "操作成功", "编辑弹出窗口：" + title.Text, 1);
            }


            row["title"] = title.Text.Trim();
            row["GradeId"] = Convert.ToInt32(grade.SelectedItem.Value);
            row["isTop"] = isTop.Checked ? 1 : 0;
            row["gate"] = Convert.ToInt32(gate.SelectedItem.Value);
            row["updateTime"] = DateTime.Now;
            row["updateIp"] = Request.UserHostAddress;
            row["content"] = ConvertUrl(content1.Value);
            
            row["userId"] = UserId;
            // These Convert.ToInt32 calls throw on empty or non-numeric text, so they depend on
            // the page's validators having run.
            row["popDay"] = Convert.ToInt32(popDay.Text);
            row["ordering"] = Convert.ToInt32(order.Text);
            row["width"] = Convert.ToInt32(width.Text);
            row["height"] = Convert.ToInt32(height.Text);
          
            // popWindow stores the filled row in both cases, whether it is new or edited.
            m.popWindow(row);


           

            Common.DelRubbishFile.RubbishFileNames = "";
            // Both query values come from the same first query string entry.
            Response.Redirect("success.aspx?bigClassId=" + bigClassId.ToString() + "&menuId=" + menuId.ToString());
        }

        protected void cancel_Click(object sender, System.EventArgs e)
        {
            Response.Redirect(ret);
        }
    }
}
