/*
 * Confirmation page shown after a post or an edit, using the inherited members edit, passed, next
 * and ret. On first load it picks a message: from the message query value when present, otherwise
 * from passed. An edit always takes priority, and every branch that sets a message clears edit.
 * The two buttons redirect to next or ret, falling back to zmkm.aspx.
 */
using System;
using DataAccess;

namespace Web.User
{
    public partial class success : UserPageBase
    {
        #region 属性
        /// <summary>
        /// Returns the message parameter as an int, or -1 when it is absent or non-numeric; -1
        /// means the request did not come from the message board.
        /// </summary>
        private int IsComeFromMessageBoard
        {
            get
            {
                try
                {
                    return Convert.ToInt32(Request.Params["message"].ToString());
                }
                catch
                {
                    return -1;
                }
            }
        }
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Without a follow-up address, the continue button is hidden.
                if (this.next == null)
                    con.Visible = false;
                if (this.IsComeFromMessageBoard != -1)
                {
                    // For the message board, an edit disables the continue button; the other
                    // branch hides it instead.
                    if (edit == true)
                    {
                        info.Text = "恭喜您，信息修改成功！";
                        con.Enabled = false;
                        edit = false;
                    }
                    else if (this.IsComeFromMessageBoard == 0)//需通过审核后才能发布到网站
                    {
                        info.Text = "恭喜您，信息发布成功，等待审核通过后将发布到网上！";
                        edit = false;
                    }
                    else if (this.IsComeFromMessageBoard == 1 && edit == false)
                    {
                        info.Text = "恭喜您，信息发布成功！";
                        edit = false;
                    }
                }
                else
                {
                    if (edit == true)
                    {
                        info.Text = "恭喜您，信息修改成功！";
                        con.Visible = false;
                        edit = false;
                    }
                    else if (passed == 0)//需通过审核后才能发布到网站
                    {
                        info.Text = "恭喜您，信息发布成功，等待审核通过后将发布到网上！";
                        edit = false;
                    }
                    else if (passed == 1 && edit == false)
                    {
                        info.Text = "恭喜您，信息发布成功！";
                        edit = false;
                    }
                }
            }
        }
        protected void con_Click(object sender, EventArgs e)
        {
            // Passing true ends the response immediately after the redirect.
            if (next != null)
                Response.Redirect(next, true);
            else
                Response.Redirect("zmkm.aspx", true);
        }
        protected void ret_Click(object sender, EventArgs e)
        {
            if (ret != null)
                Response.Redirect(ret, true);
            else
                Response.Redirect("zmkm.aspx", true);
        }
    }
}
