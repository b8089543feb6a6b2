/*
 * Lets a user create or edit a contribution record. On first load it checks rights, fills the
 * target-column list from menu data and, in edit mode, loads the stored record into the form.
 * Saving validates the form and writes one row into the contribute table through updateRow, with a
 * state picked from the user's role and the clicked button. It then logs the result and redirects
 * to success.aspx. The column table is kept in ViewState["lm"], so a change of column can look up
 * its templateId and show or hide the picture row without another query.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text.RegularExpressions;
using System.Data.SqlClient;


namespace Web.User
{
    public class addContribute : UserPageBase
    {
        /// <summary>
        /// Set by authorizationUser in Page_Load and used only to enable the save button on first
        /// load.
        /// </summary>
        private bool canManage;
        protected DropDownList contributeClass;
        protected TextBox intactTitle;
        protected HtmlTableRow trPic;
        protected HtmlImage pho;
        protected HtmlGenericControl trdescript;
        protected TextBox tbDescript;
        protected Label lbdeslen;
        protected TextBox about;
        protected TextBox author;
        protected TextBox authorMail;
        protected TextBox copyFrom;
        protected TextBox copyFromLink;
        protected DropDownList pageType;
        protected TextBox autoPageCharNum;
        protected Panel ReadPointPanel;
        protected TextBox readPoint;
        protected Button ok;
        protected Button ok1;
        protected Button cancel;
        protected HtmlInputHidden content1;
        protected HtmlInputHidden imageName;


        protected void Page_Load(object sender, EventArgs e)
        {

            // Runs before the first-load setup so that canManage already holds the rights result
            // when ok.Enabled is assigned below.
            authorizationUser(menuId, ref canManage);

            if (!IsPostBack)
            {
                // init has to run before showData, because showData selects the saved column in
                // the contributeClass list that init binds.
                init();
                ok.Text = "保 存";
                ok.Enabled = canManage;

                // In edit mode the stored record fills the form; otherwise the form stays blank
                // for a new contribution.
                if (edit)
                {
                    showData();
                }
            }
        }

        private void init()
        {
            DataAccess.GetData gd = new DataAccess.GetData();
            // The resulting table is also kept in ViewState so that
            // contributeClass_SelectedIndexChanged can filter it on later postbacks without
            // querying again.
            DataSet dsClassType = gd.MenuByContributeId(menuId, 1000000);
            ViewState["lm"] = dsClassType.Tables[0];

            // With no rows the user is alerted, and both the list binding and the role check below
            // are skipped.
            if (dsClassType.Tables[0].Rows.Count == 0)
            {
                alert("该投稿栏目没有指定具体投稿的栏目，暂时不能投稿！");
                return;
            }

            // Names are the visible text and bigClassId is the value; ok_Click treats index 0 as
            // no column chosen.
            BindDdl(contributeClass, dsClassType, "name", "bigClassId", "PLS");
            // Users whose menu role is 1 do not get the second save button.
            if (MenuPurviewData.Role == 1)
                ok1.Visible = false;
        }

        private void showData()
        {
            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet ds = gd.ContributeByPkId(pkId);
            // templateId is read from the first row before the row count is checked below, so this
            // step needs the record to exist.
            ViewState["templateId"] = ds.Tables[0].Rows[0]["templateId"].ToString();
            // These template ids carry a picture, so the picture row is shown for them. The same
            // id list appears in contributeClass_SelectedIndexChanged, and the two must be kept in
            // step.
            switch (Convert.ToInt32(ViewState["templateId"].ToString()))
            {
                case 12:
                case 24:
                case 25:
                case 26:
                case 27:
                case 43:
                case 77:
                case 80:
                case 81:
                    trPic.Visible = true;
                    break;
                default:
                    trPic.Visible = false;
                    break;
            }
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
                // saveRow applies ConvertUrl to content and imageName on the way in, and
                // RConvertUrl is applied here on the way out, so the two conversions work as a
                // pair.
                this.content1.Value = RConvertUrl(dr["content"].ToString());
                // A stored contributeId that cannot be parsed or selected leaves the column list
                // on its current item instead of failing the page.
                try
                {
                    dropDown(contributeClass, Convert.ToInt32(dr["contributeId"].ToString()));
                }
                catch { }
                // Only a non-empty image name replaces the hidden field and the preview; otherwise
                // both keep their defaults.
                if (dr["imageName"].ToString() != "")
                {
                    this.imageName.Value = RConvertUrl(dr["imageName"].ToString());
                    pho.Src = this.imageName.Value;
                }
                tbDescript.Text = dr["descript"].ToString();
            }
        }

        protected void ok_Click(object sender, EventArgs e)
        {
            // Index 0 is taken to mean that no column was chosen.
            if (contributeClass.SelectedIndex == 0)
            {
                alert("请选择投稿栏目!");
                return;
            }
            // The related-info field is rejected if it holds any of * ? " ' . ( ) or a comma. For
            // example, "a,b" is refused and "a b" passes.
            if (Regex.IsMatch(about.Text.Trim(), @"[\*\?""'\.\(\)\,]+"))
            {
                Response.Write("<script>alert('相关信息不能包括\"\\'\\*\\?\\,\\.\\(\\)等特殊字符')</script>");
                return;
            }
            else
            {
                try
                {
                    // The auto-paging character count must parse as an int and be at least 1000.
                    // "999" raises the range alert, "1000" passes, and "abc" or an empty box falls
                    // into the catch.
                    int k = Convert.ToInt32(autoPageCharNum.Text.Trim());
                    if (k < 1000)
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

                if (intactTitle.Text.Trim() == "")
                {
                    alert("文章标题不能为空!");
                    return;
                }
                if (content1.Value.Trim() == "")
                {
                    alert("文章内容不能为空!");
                    return;
                }

                // Editing rewrites the row with this pkId, while a new contribution passes 0 so
                // that saveRow adds a row. The clicked button's CommandName decides the state for
                // role 2.
                if (edit == true)
                {
                    saveRow(pkId, ((Button)sender).CommandName);
                }
                else
                {
                    saveRow(0, ((Button)sender).CommandName);
                }
                //删除垃圾文件
                Common.DelRubbishFile.RubbishFileNames = "";
                
                // Runs after saveRow whatever the update's outcome, because saveRow returns
                // nothing.
                Response.Redirect("success.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId);
            }
        }

        /// <summary>
        /// Loads the record, or an empty result when pkId is 0, fills it from the form and writes
        /// it back with updateRow keyed on pkid. The operation log is written only when updateRow
        /// reports success.
        /// </summary>
        private void saveRow(int pkId, string command)
        {

            PurviewData mpd = PurviewSet.GetPurView(menuId);
            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet ds = gd.ContributeByPkId(pkId);
            DataRow dr;
            // A new row gets pkId 0 plus the menu, column and owner ids once; an existing row
            // keeps the values it already has.
            if (pkId == 0)
            {
                dr = ds.Tables["table"].NewRow();
                ds.Tables[0].Rows.Add(dr);
                dr["pkId"] = 0;
                dr["MenuId"] = menuId;
                dr["bigClassId"] = bigClassId;
                dr["userId"] = UserId;
                next = Request.Url.ToString();
            }
            else
            {
                dr = ds.Tables["table"].Rows[0];
            }
            // Role 2 stores state 5 when CommandName is "add" and 2 for any other command, and
            // every other role stores 0. For example, a role-2 user pressing a button whose
            // CommandName is not "add" saves state 2.
            if (mpd.Role == 2)
            {
                if (command.Equals("add"))
                {
                    dr["state"] = 5;
                }
                else
                {
                    dr["state"] = 2;
                }
            }
            else
            {
                dr["state"] = 0;
            }
            dr["intactTitle"] = intactTitle.Text.Trim();
            dr["author"] = author.Text.Trim();
            dr["AuthorMail"] = authorMail.Text.Trim();
            dr["CopyFrom"] = copyFrom.Text.Trim();
            dr["copyFromLink"] = copyFromLink.Text.Trim();
            dr["about"] = about.Text.Trim();
            dr["pageType"] = Convert.ToInt32(pageType.SelectedValue);
            dr["autoPageCharNum"] = Convert.ToInt32(autoPageCharNum.Text.Trim());
            dr["content"] = ConvertUrl(content1.Value);
            dr["updateTime"] = DateTime.Now;
            dr["updateIp"] = Request.UserHostAddress;
            dr["contributeId"] = contributeClass.SelectedValue;
            dr["descript"] = tbDescript.Text.Trim();
            // The placeholder picture set by contributeClass_SelectedIndexChanged is stored with a
            // single leading dot rather than passed through ConvertUrl. Any other value, including
            // empty, goes through ConvertUrl.
            if (imageName.Value == "../Images/uploadfiles/nopic.gif")
            {
                dr["imageName"] = "./Images/uploadfiles/nopic.gif";
            }
            else
            {
                dr["imageName"] = ConvertUrl(imageName.Value);
            }
            if (DataAccess.ModifyData.updateRow(dr, "contribute", "pkid"))
            {
                if (pkId == 0)
                {
                    SetOperationLog("投稿管理：新增投稿", "操作成功", "新增投稿：" + intactTitle.Text, 1);
                }
                else
                {
                    SetOperationLog("投稿管理：编辑投稿", "操作成功", "编辑投稿：" + intactTitle.Text, 1);
                }


            }
        }

        protected void cancel_Click(object sender, EventArgs e)
        {
            Response.Redirect(ret);
        }

        /// <summary>
        /// Clears the description, then looks up the chosen column's templateId in the ViewState
        /// table that init stored. Picture templates show the picture row with the placeholder
        /// selected. Other templates hide the row and empty imageName.
        /// </summary>
        protected void contributeClass_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.tbDescript.Text = "";

            DataTable dt = (DataTable)ViewState["lm"];
            DataView dv = dt.DefaultView;
            // The filter is built from the list value, so value 7 gives "bigClassId=7"; the first
            // matching row supplies the templateId.
            dv.RowFilter = "bigClassId=" + contributeClass.SelectedValue;
            int templateId = Convert.ToInt32(dv.ToTable().Rows[0]["templateId"].ToString());
            switch (templateId)
            {
                case 12:
                case 24:
                case 25:
                case 26:
                case 27:
                case 43:
                case 77:
                case 80:
                case 81:
                    trPic.Visible = true;
                    this.pho.Src = "../images/uploadfiles/nopic.gif";
                    this.imageName.Value = "../Images/uploadfiles/nopic.gif";
                    break;
                default:
                    trPic.Visible = false;
                    this.pho.Src = "../images/uploadfiles/nopic.gif";
                    this.imageName.Value = "";
                    break;
            }
        }
    }
}
