/*
 * Shows a paged grid of operation log entries filtered by a type value (0 or 1), and lets users at
 * level 3 or higher clear the log of the type being shown. Page_Load reads the type only on the
 * first request and passes it to BindGrid. BindGrid sets the button and label text, stores the
 * type on btnClear, fetches one page through GetData.OperationLogByPage and builds page links.
 * btn_Click serves all three buttons: the two switch buttons redirect with a new type, while clear
 * reads the stored type, deletes, logs and rebinds.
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
using DataAccess;

namespace Web.Alsaren
{
    public class ManageOperationLog : AdminPageBase
    {
        /// <summary>
        /// A missing or non-numeric page value makes the conversion throw, and the catch falls back
        /// to page 1.
        /// </summary>
        private int currentPageIndex
        {
            get
            {
                try
                {
                    return Convert.ToInt32(Request.QueryString["currentPageIndex"].ToString());
                }
                catch
                {
                    return 1;
                }
            }
        }
        /// <summary>
        /// Both counts are filled through the ref parameters of OperationLogByPage inside BindGrid.
        /// </summary>
        private int recordCount = 0;
        private int pageCount = 0;
        //本ASP.NET文档类所对应的ASPX文档上若有文本框、按钮、下拉菜单、多选框等服务器端控件,必须在此添加定义
        protected Label lbliname;
        protected HtmlForm frmOperateList;
        protected HtmlGenericControl admin;
        protected HtmlButton btnAdmin;
        protected HtmlGenericControl user;
        protected HtmlButton btnUser;
        protected Button btnClear;
        protected DataGrid logList;
        protected Label lblPage;
        /// <summary>
        /// Rows per page, taken from the query string, with 15 used when the value is missing or
        /// not numeric.
        /// </summary>
        protected int pageSize
        {
            get
            {
                try
                {
                    return Convert.ToInt32(Request.QueryString["pageSize"].ToString());
                }
                catch
                {
                    return 15;
                }
            }
        }
        /// <summary>
        /// This field is not kept across postbacks, so it is 0 in btn_Click until a case sets it.
        /// </summary>
        protected int DisplayType = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            authorizationAdmin();
            // Disabling the button only affects its display, so btn_Click repeats the same level
            // check before deleting.
            if (IsAdmin < 3)//会员等级：0会员，1普通管理员，2软件开发人员，3最高管理员
            {
                btnClear.Enabled = false;
            }
            if (!Page.IsPostBack)
            {
                try
                {
                    // A missing type gives a null string, which converts to 0; a non-numeric value
                    // throws and also ends at 0, so the admin log is the default.
                    DisplayType = Convert.ToInt32(Request.Params["type"]);
                }
                catch
                {
                    DisplayType = 0;
                }
                BindGrid(DisplayType);
            }
        }

        /// <summary>
        /// 绑定数据列表
        /// </summary>
        private void BindGrid(int displayType)
        {

            // A type other than 0 or 1 leaves the button and label text as they are, but the query
            // still filters by that value.
            if (displayType == 0)
            {
                btnClear.Text = "清除管理员操作日志";
                lbliname.Text = "管理员日志";
            }
            else if (displayType == 1)
            {
                btnClear.Text = "清除普通用户操作日志";
                lbliname.Text = "普通用户日志";
            }
            // The type is carried on the button across the postback so that the clear handler
            // knows which log was shown.
            btnClear.CommandArgument = displayType.ToString();
            // For example, type 1 gives the filter text "[type]=1".
            string where = "[type]=" + displayType;
            DataSet ds = new GetData().OperationLogByPage(where, currentPageIndex, pageSize, ref recordCount, ref pageCount);
            logList.DataSource = ds;
            logList.DataBind();
            TurnOverPageByManage(currentPageIndex, recordCount, pageSize, "manageOperationLog.aspx?type=" + displayType, lblPage);//分页页码
        }

        //此文档类里的所有按钮单击事件(必须加注：runat="server")
        protected void btn_Click(object sender, EventArgs e)
        {
            // Dispatch uses the sender's control ID, and any other ID returns without doing
            // anything.
            switch (((System.Web.UI.Control)sender).ID)
            {
                case "btnAdmin":
                    DisplayType = 0;
                    Response.Redirect("manageOperationLog.aspx?type=" + DisplayType);
                    break;
                case "btnUser":
                    DisplayType = 1;
                    Response.Redirect("manageOperationLog.aspx?type=" + DisplayType);
                    break;
                case "btnClear":
                    if (IsAdmin < 3)
                    {
                        return;
                    }
                    // The type is read from the button, not from DisplayType, which is still 0 on
                    // this postback.
                    int displayType = Convert.ToInt32(btnClear.CommandArgument);
                    new DeleteData().OperationLog(displayType);
                    SetOperationLog("操作日志管理：清空数据操作", "操作成功", "清空数据操作：" + (displayType == 0 ? "清空管理员操作日志" : "清空普通用户操作日志"), 0);
                    // Rebinding with the same type shows the now-emptied log at once.
                    BindGrid(displayType);
                    break;
                default:
                    return;
            }
        }

    }
}
