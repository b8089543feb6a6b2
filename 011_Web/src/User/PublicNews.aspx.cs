/*
 * Lets a user add a new public news item or edit an existing one. On first load it reads the
 * add/edit mode and the record id from the request and keeps them in ViewState, because the fields
 * are recreated on every postback. In edit mode it fills the form from the stored row. ok_Click
 * then either builds a new row or reloads the existing one, fills its columns by position from the
 * form, and saves it through ModifyData.NewsASPAPP. It then redirects to manageASPAPP.aspx, and
 * any exception is shown through alert.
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

namespace Web.User
{
    public partial class PublicNews : UserPageBase
    {
        /// <summary>
        /// Both fields start at 0 on every request. On a postback Page_Load restores them from
        /// ViewState, and ok_Click runs after Page_Load, so ok_Click sees the restored values.
        /// </summary>
        int pkID = 0;
        int flag = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            CheckSession();
            if (!IsPostBack)
            {
                try
                {
                    // Convert.ToInt32 turns a missing (null) parameter into 0, which means add
                    // mode. A non-numeric value throws, and the catch resets both fields to 0.
                    flag = Convert.ToInt32(Request.Params["flag"]);   //0 新增   1 修改
                    pkID = Convert.ToInt32(Request.Params["id"]);
                }
                catch
                {
                    flag = 0;
                    pkID = 0;
                }
                // Saved here so that the postback branch below can recover them when the form is
                // submitted.
                ViewState["flag"] = flag;
                ViewState["pkID"] = pkID;
                if (flag == 1) //修改情况，数据初始化
                {
                    InitData(pkID);
                }
            }
            else
            {
                flag = Convert.ToInt32(ViewState["flag"]);
                pkID = Convert.ToInt32(ViewState["pkID"]);
            }
        }
        private void InitData(int pkID)
        {
            GetData gd = new GetData();
            DataSet ds = gd.GetPublicNewsByPkId(pkID);
            // Expects the query to return at least one row for pkID; Rows[0] throws if there is
            // none.
            DataRow dr = ds.Tables[0].Rows[0];
            this.intactTitle.Text = dr["intactTitle"].ToString();
            // isTop is stored as an int: 0 unchecks the box and any other value checks it.
            this.isTop.Checked = Convert.ToBoolean((int)dr["isTop"]);
            this.content1.Value = dr["content"].ToString();
            this.author.Text = dr["Author"].ToString();
            this.authorMail.Text = dr["AuthorMail"].ToString();
            this.copyFrom.Text = dr["CopyFrom"].ToString();
            this.copyFromLink.Text = dr["copyFromLink"].ToString();
            this.about.Text = dr["about"].ToString();
            this.ok.Text = "修 改";
        }
        protected void ok_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.Page.IsPostBack)
                {
                    GetData gd = new GetData();
                    DataSet ds = new DataSet();
                    DataRow dr = null;
                    if (flag == 0) //新增
                    {
                        // This table is used for its column layout: NewRow gives an empty row with
                        // the same columns, which are then set by index.
                        ds = gd.GetPublicNewsByPkId(0);
                        dr = ds.Tables[0].NewRow();
                        // Columns are set by position, so indexes 0 to 14 must keep matching the
                        // table's column order.
                        dr[0] = 0;
                        dr[1] = this.intactTitle.Text.Trim();
                        dr[2] = "";
                        dr[3] = "0";
                        dr[4] = Convert.ToInt32(this.isTop.Checked);
                        // Rewrites every quote-prefixed "/aspapp" in the body. With PathPrefix
                        // "/site", src="/aspapp/a.jpg" becomes src="/site/a.jpg".
                        dr[5] = this.content1.Value.Replace("\"/aspapp", "\"" + this.PathPrefix); //处理正文中图片相对路径问题
                        dr[6] = "admin";
                        dr[7] = DateTime.Now;
                        dr[8] = Request.UserHostAddress;
                        dr[9] = 1;
                        dr[10] = author.Text.Trim();
                        dr[11] = authorMail.Text.Trim();
                        dr[12] = copyFrom.Text.Trim();
                        string tmp = copyFromLink.Text.Trim();
                        if (tmp.Length >= 7)
                        {
                            if (!tmp.StartsWith("http://") && !tmp.StartsWith("https://"))
                            {
                                tmp = "http://" + tmp;
                            }
                        }
                        dr[13] = tmp;
                        dr[14] = about.Text.Trim();
                        ModifyData md = new ModifyData();
                        md.NewsASPAPP(dr);
                    }
                    else //修改
                    {
                        // The edit path reloads the stored row, so columns 0 and 9 keep their
                        // saved values; every other column is overwritten as in the add path.
                        ds = gd.GetPublicNewsByPkId(pkID);
                        dr = ds.Tables[0].Rows[0];
                        dr[1] = this.intactTitle.Text.Trim();
                        dr[2] = "";
                        dr[3] = "0";
                        dr[4] = Convert.ToInt32(this.isTop.Checked);
                        dr[5] = this.content1.Value.Replace("\"/aspapp", "\"" + this.PathPrefix); //处理正文中图片相对路径问题
                        dr[6] = "admin";
                        dr[7] = DateTime.Now;
                        dr[8] = Request.UserHostAddress;
                        dr[10] = author.Text.Trim();
                        dr[11] = authorMail.Text.Trim();
                        dr[12] = copyFrom.Text.Trim();
                        string tmp = copyFromLink.Text.Trim();
                        if (tmp.Length >= 7)
                        {
                            if (!tmp.StartsWith("http://") && !tmp.StartsWith("https://"))
                            {
                                tmp = "http://" + tmp;
                            }
                        }
                        dr[13] = tmp;
                        dr[14] = about.Text.Trim();
                        ModifyData md = new ModifyData();
                        md.NewsASPAPP(dr);
                    }
                    // Reached only after the save call returns; if it throws, the catch shows the
                    // message and the user stays on the form.
                    this.Page.Response.Redirect("manageASPAPP.aspx");
                }
            }
            catch (Exception ex)
            {
                alert(ex.Message);
            }
        }
        protected void cancel_Click(object sender, EventArgs e)
        {
            Response.Redirect(ret);
        }
    }
}
