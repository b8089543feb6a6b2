/*
 * Shows a fixed message that a contribution passed review. Its button returns to the inherited ret
 * address, or to zmkm.aspx when ret is null.
 */
using System;

namespace Web.User
{
    public partial class successContribute : UserPageBase
    {
        #region 事件***
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                info.Text = "恭喜您，投稿审核成功！";
            }
        }
        /// <summary>
        /// Runs the empty InitializeComponent before base.OnInit so the base class initialisation
        /// happens last.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            InitializeComponent();
            base.OnInit(e);
        }
        private void InitializeComponent()
        {
        }
        protected void Button1_Click(object sender, EventArgs e)
        {
            if (ret != null)
                Response.Redirect(ret, true);
            else
                Response.Redirect("zmkm.aspx", true);
        }

        #endregion
    }
}
