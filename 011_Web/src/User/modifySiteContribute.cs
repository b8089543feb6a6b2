/*
 * Edits one stored sub-site contribution. On the first request it fills the contribution class
 * list and loads the record chosen by pkId into the form. On save, ok_Click checks the about text
 * and the auto-page character count, and saveRow reloads the row and copies the form values into
 * it. The row is then stored through ModifyData, an operation log entry is written, and the page
 * redirects to success.aspx.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DataAccess;
using SystemFramework;
using Common;
using System.Text.RegularExpressions;

namespace Web.User
{
    public class modifySiteContribute : UserPageBase
    {
        public int fileId;
        private bool canManage;

        protected DropDownList contributeClass;
        protected TextBox intactTitle;
        protected RequiredFieldValidator RequiredFieldValidator1;
        protected TextBox about;
        protected RegularExpressionValidator RegularExpressionValidator1;
        protected TextBox author;
        protected TextBox authorMail;
        protected TextBox copyFrom;
        protected TextBox copyFromLink;
        protected DropDownList pageType;
        protected TextBox autoPageCharNum;
        protected Panel ReadPointPanel;
        protected TextBox readPoint;
        protected Button ok;
        protected Button cancel;
        protected HtmlInputHidden content1;
        protected HtmlInputHidden listTitle;

        protected void Page_Load(object sender, EventArgs e)
        {
            authorizationUser(menuId, ref canManage);
            // Loading only on the first request leaves posted edits in place for ok_Click instead
            // of replacing them with stored values.
            if (!IsPostBack)
            {
                init();
                ok.Text = "保 存";
                // The save button works only when authorizationUser granted canManage for menuId.
                ok.Enabled = canManage;

                if (pkId != 0)
                {
                    edit = true;
                    editNews();
                }
                else
                {
                    alert("传入参数有误！");
                }
            }
        }

        private void init()
        {
            GetData g = new GetData();
            DataSet ds = new DataSet();
            ds = g.GetSiteContributeClass();

            // With no classes the list stays unbound, but Page_Load still goes on to load the
            // record.
            if (ds.Tables[0].Rows.Count == 0)
            {
                alert("子站投稿没有指定具体投稿的栏目，暂时不能投稿！");
                return;
            }
            contributeClass.DataSource = ds;
            contributeClass.DataBind();
        }

        private void editNews()
        {
            GetData g = new GetData();
            DataSet ds = new DataSet();
            ds = g.SiteContributeByPkId(pkId);

            // The form is filled only when exactly one row matches; otherwise the fields stay
            // empty.
            if (ds.Tables["table"].Rows.Count == 1)
            {
                DataRow dr = ds.Tables["table"].Rows[0];

                intactTitle.Text = dr["intactTitle"].ToString();
                author.Text = dr["author"].ToString();
                authorMail.Text = dr["AuthorMail"].ToString();
                copyFrom.Text = dr["CopyFrom"].ToString();
                copyFromLink.Text = dr["copyFromLink"].ToString();
                about.Text = dr["about"].ToString();
                dropDown(pageType, Convert.ToInt32(dr["pageType"].ToString()));
                autoPageCharNum.Text = dr["autoPageCharNum"].ToString();

                // Content goes to the hidden field through RConvertUrl, and saveRow applies
                // ConvertUrl on the way back.
                content1.Value = RConvertUrl(dr["content"].ToString());

                // If the stored class is not in the list, or is not numeric, the error is
                // swallowed and the list keeps its default selection.
                try
                {
                    dropDown(contributeClass, Convert.ToInt32(dr["bigClassId"].ToString()));
                }
                catch
                {

                }
            }
        }


        override protected void OnInit(EventArgs e)
        {
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ID = "addContribute";
        }

        protected void ok_Click(object sender, EventArgs e)
        {
            //限制about中不能包括特殊文字
            if (Regex.IsMatch(about.Text.Trim(), @"[\*\?""'\.\(\)\,]+"))
            {
                Response.Write("<script>alert('相关信息不能包括\"\\'\\*\\?\\,\\.\\(\\)等特殊字符')</script>");
                return;
            }

            try
            {
                // The character count must parse as an integer of at least 1000: "999" and "abc"
                // are both refused before anything is saved.
                int n = Convert.ToInt32(autoPageCharNum.Text.Trim());

                if (n < 1000)
                {
                    alert("必须大于1000!");
                    return;
                }
            }
            catch
            {
                alert("必须输入数字类型!");
                return;
            }

            // The redirect runs whether or not a save happened, so pkId 0 still ends on
            // success.aspx.
            if (pkId != 0)
            {
                saveRow();
            }

            DelRubbishFile.RubbishFileNames = "";

            Response.Redirect("success.aspx?menuId=" + menuId);
        }



        private void saveRow()
        {
            GetData g = new GetData();
            DataSet ds = new DataSet();
            ModifyData m = new ModifyData();

            ds = g.SiteContributeByPkId(pkId);

            // The stored row is reloaded and changed in place; if no row matches, Rows[0] throws.
            DataRow dr = ds.Tables["table"].Rows[0];

            dr["intactTitle"] = intactTitle.Text.Trim();
            dr["author"] = author.Text.Trim();
            dr["AuthorMail"] = authorMail.Text.Trim();
            dr["CopyFrom"] = copyFrom.Text.Trim();
            dr["copyFromLink"] = copyFromLink.Text.Trim();
            dr["about"] = about.Text.Trim();
            dr["pageType"] = Convert.ToInt32(pageType.SelectedValue);
            // A blank class selection keeps the stored bigClassId.
            if (contributeClass.SelectedValue != "")
            {
                dr["bigClassId"] = Convert.ToInt32(contributeClass.SelectedValue);
            }
            dr["autoPageCharNum"] = Convert.ToInt32(autoPageCharNum.Text.Trim());
            dr["content"] = ConvertUrl(content1.Value);
            // Every save stamps the time and the client address.
            dr["updateTime"] = DateTime.Now;
            dr["updateIp"] = Request.UserHostAddress;

            m.siteContribute(dr);

            SetOperationLog("子站投稿管理：编辑子站投稿", "操作成功", "编辑子站投稿："+intactTitle.Text, 1);
        }

        protected void cancel_Click(object sender, EventArgs e)
        {
            Response.Redirect(ret);
        }
    }
}
