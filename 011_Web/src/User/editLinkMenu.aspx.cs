/*
 * Edits the title and address of one menu link. Page_Load checks the user's right for menuId and
 * enables the save button only when that right is granted; the first load fills both boxes when
 * the query string has exactly two entries. Saving reloads the row by pkId and GradeId, writes
 * back the trimmed texts through ModifyData.Menu, and redirects to success.aspx.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using DataAccess;
using Web.User;

namespace Web.User
{
    public class editLinkMenu : UserPageBase
    {
        private bool canManage = false;
        protected TextBox title;
        protected TextBox link;
        protected Button Button1;

		protected void Page_Load(object sender, EventArgs e)
        {
            // canManage starts false and is passed by ref, so the button stays disabled unless
            // authorizationUser sets it.
            authorizationUser(menuId,ref canManage);
            ret = Request.Url.ToString();

			if (!IsPostBack)
			{
				Button1.Enabled = canManage;
				init();
			}

        }
        private void init()
        {
            if (Request.QueryString.Count == 2)
            {
                DataSet ds = new DataSet();
                GetData sql = new GetData();
                ds = sql.MenuByPkIdAndGradeId(pkId, GradeId);
                title.Text = ds.Tables["table"].Rows[0]["name"].ToString();
                link.Text = ds.Tables["table"].Rows[0]["address"].ToString();

            }
        }

		/// <summary>
		/// Both ids are read by position, pkId at index 0 and menuId at index 1, with no fallback,
		/// so a missing or non-numeric entry throws.
		/// </summary>
		protected int pkId
		{
			get
			{
                return Convert.ToInt32(Request.QueryString[0]);
			}
		}
		protected int menuId
		{
			get
			{
                return Convert.ToInt32(Request.QueryString[1]);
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
        ///		设计器支持所需的方法 - 不要使用代码编辑器修改
        ///		此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {

        }
        #endregion

        //保存链接的标题和地址
        protected void Button1_Click(object sender, EventArgs e)
        {
            DataSet ds = new DataSet();
            GetData sql = new GetData();
            ModifyData save = new ModifyData();
            ds = sql.MenuByPkIdAndGradeId(pkId, GradeId);
            DataRow dr = ds.Tables["table"].Rows[0];
            dr["name"] = title.Text.Trim();
            dr["address"] = link.Text.Trim();
            save.Menu(dr);

            next = Request.Url.ToString();
            Response.Redirect("success.aspx");
        }

    }
}
