/*
 * Shows one pop-up window record. On the first load, the id is read from the query string,
 * GetData.PopWindowByPkId fetches the record with GradeId and GateId, the content and title go
 * into the page, and DataBind refreshes binding expressions. Postbacks do not reload.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Mail;
using LitJson;
using Common;
using DataAccess;
using System.Net.Mail;

namespace Web.User
{
    public class popwindow : UserPageBase
    {
        #region 私有字段


        public string site;
        protected System.Web.UI.WebControls.Label content;
        #endregion



        #region 页面载入
        protected void Page_Load(object sender, EventArgs e)
        {

            if (!IsPostBack)
            {
                // An id of 0, from a missing or extra query parameter, skips loading and leaves
                // the page empty.
                if (this.pkId != 0)
                {
                    this.init();
                }
            }
        }
        private void init()
        {
            DataSet ds = new DataSet();
            GetData get = new GetData();

            ds = get.PopWindowByPkId(this.pkId, GradeId, GateId);
            // Exactly one row is required; zero or several rows leave content and site unset.
            if (ds.Tables["table"].Rows.Count == 1)
            {
                DataRow row = ds.Tables["table"].Rows[0];

                this.content.Text = row["content"].ToString();
                // site is public so that binding expressions in the markup can read it; the
                // DataBind call afterwards is what puts it into the page.
                this.site = row["title"].ToString();
                this.DataBind();
            }
        }
        #endregion



        #region Web 窗体设计器生成的代码
        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            this.InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {

        }
        #endregion

        #region 私有属性

        /// <summary>
        /// 弹出窗口的Id
        /// </summary>
        public int pkId
        {
            get
            {

                // Only a query string with exactly one parameter counts, whatever its name:
                // "?id=5" yields 5 and "?id=5&x=1" yields 0. A non-numeric value makes
                // Convert.ToInt32 throw.
                if (Request.QueryString.Count == 1)
                {
                    return Convert.ToInt32(Request.QueryString[0]);
                }
                else
                {
                    return 0;
                }
            }
        }
        #endregion

       
    }
}
