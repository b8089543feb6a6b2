/*
 * Runs a two-step password recovery page. The first click of next looks up the typed user name and
 * shows that account's security question; the second checks the answer and mails a newly generated
 * password. Whether back is enabled marks which step a click belongs to, and userLabel carries the
 * found name between postbacks. Each step looks the account up again through UsersByName rather
 * than holding a row across requests.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
namespace Web
{
    public partial class retake : Web.User.UserPageBase
    {
        /// <summary>
        /// Shows the configured site name, falling back to a fixed name if reading or converting it
        /// throws.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                this.webname.Text = Common.Config.siteName.ToString();
            }
            catch
            {
                this.webname.Text = "DALVOVIK";
            }
        }

        protected void next_Click(object sender, EventArgs e)
        {
            String name = this.name.Text.Trim();
            name = Common.DataSecurity.FilterSqlKeyword(name);
            // A disabled back button means the name step is still current; getName enables it once
            // a user is found.
            if (!back.Enabled)
            {
                getName(name);
            } 
            else
            {
                DataRow account = getUser(this.userLabel.Text.Trim());
                // The trimmed answer must match the stored one exactly, case included. A missing
                // account or a mismatch only shows error, leaving the question step open for
                // another try.
                if (account != null && this.answer.Text.Trim() == account["answer"].ToString().Trim())
                {
                    this.questionPanel.Visible = false;
                    System.Boolean result = false;
                    string emailAdd = account["email"].ToString().Trim();
                    string title = "取回" + Common.Config.siteName + "的密码！";
                    // getPassword stores the new password before sendMail runs, so the account's
                    // password changes even when the mail reports failure.
                    string content = "尊敬的“" + this.userLabel.Text.Trim() + 
                        "”：您在" + Common.Config.siteName + 
                        "的密码为：[" + getPassword(this.userLabel.Text.Trim()) +
                        "]请您牢记！若您未申请找回密码，请及时修改密码提示答案，本邮件为系统邮件请勿回复！谢谢！";
                    result = sendMail(emailAdd, title, content);
                    if (result)
                    {
                        this.result.Text = "邮件发送成功！请及时查收！";
                    }
                    else
                    {
                        this.result.Text = "邮件发送失败，请联系网站管理员。";
                    }
                    this.resultPanel.Visible = true;
                    back.Visible = false;
                    next.Visible = false;
                }
                else
                {
                    error.Visible = true;
                }
            }
        }

        private void getName(string userName)
        {
            
            DataAccess.GetData get = new DataAccess.GetData();
            DataSet ds = new DataSet();
            ds = get.UsersByName(userName);
            // When no row matches, errorName is shown and back stays disabled, so the next click
            // repeats this step.
            if (ds.Tables["table"].Rows.Count == 0)
            {
                this.errorName.Visible = true;
                return;
            }
            this.userLabel.Text = userName;
            DataRow dr = ds.Tables["table"].Rows[0];
            this.question.Text = dr["question"].ToString();
            this.email.Text = dr["email"].ToString();
            this.userPanel.Visible = false;
            this.questionPanel.Visible = true;
            back.Enabled = true;
        }

        private DataRow getUser(string userName)
        {
            DataSet ds = new DataAccess.GetData().UsersByName(userName);
            if (ds.Tables["table"].Rows.Count == 0)
            {
                return null;
            }
            return ds.Tables["table"].Rows[0];
        }

        private string getPassword(string userName)
        {
            DataAccess.GetData get = new DataAccess.GetData();
            DataSet ds = new DataSet();
            ds = get.UsersByName(userName);
            // Rows[0] relies on the caller having already found the user, as next_Click does
            // through getUser.
            DataRow dr = ds.Tables["table"].Rows[0];
            // the account is given a new password, kept as its hash as the sign-up keeps one, and the mail gives it
            string password = Guid.NewGuid().ToString("N").Substring(0, 8);
            dr["password"] = FormsAuthentication.HashPasswordForStoringInConfigFile(password, "MD5");
            DataAccess.ModifyData.updateRow(dr, "users", "pkId");
            return password;
        }

        /// <summary>
        /// Returns to the name step; disabling back makes the next click look up a name again.
        /// </summary>
        protected void back_Click(object sender, EventArgs e)
        {
            this.userPanel.Visible = true;
            this.questionPanel.Visible = false;
            back.Enabled = false;
        }
    }
}
