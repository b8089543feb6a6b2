/*
 * Backs the page that adds or edits one answer option of a survey question. An option is plain
 * text, text with an input box, or an image stored as an img tag. Page_Load checks rights and, for
 * a nonzero pkId, fills the controls through showData. For an image option, showData reads the
 * height, width and source back out of the stored tag with getHeight, getWidth and getImagePath.
 * The two dropdown handlers keep the picture and upload rows consistent with the current choices.
 * update_Click calls saveRow, which builds or updates a DataRow and passes it to ModifyData.
 * Context such as the question, survey and list page number is carried in the query string and
 * handed back to the client script divClose after a save.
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
using System.Data.SqlClient;

namespace Web.User
{
    public partial class addWebResearOption : UserPageBase
    {
        private bool canManage;

        protected void Page_Load(object sender, EventArgs e)
        {
            // authorizationUser fills canManage, which becomes the button's starting Enabled
            // state.
            authorizationUser(menuId, ref canManage);
            if (!IsPostBack)
            {                
                init();
                update.Text = "添 加";
                update.Enabled = canManage;
                if (pkId != 0) {
                    update.Text = "更 新";
                    showData();
                }
            }
        }
        private void init()
        {
            // For type 1, the text-box and picture choices are hidden, and saveRow then always
            // stores the option as text with an input box.
            if (type == 1)
            {
                trIsTexbox.Visible = false;
                ddlIsTextbox.Visible = false;
                trIsPic.Visible = false;
                ddlIsPic.Visible = false;
            }
        }
        /// <summary>
        /// 修改 ，加载数据
        /// </summary>
        private void showData()
        {
            // Loads the option row by pkId. If no row comes back, the controls keep their
            // defaults.
            DataSet ds = new GetData().WebResearOptionsByOptionsId(pkId);
            if (ds.Tables["table"].Rows.Count != 0)
            {
                txtName.Text =ds.Tables["table"].Rows[0]["txtName"].ToString();
                switch (ds.Tables["table"].Rows[0]["IsTextBox"].ToString()) //是否带输入框
                {
                    case"1":
                        ddlIsTextbox.SelectedValue = "1";
                        ddlIsPic.Visible = false;
                        trIsPic.Visible = false;
                        UploadImages.Visible = false;
                        // For type 1, the text-box selector is hidden as well, matching init and
                        // the forced "1" in saveRow.
                        if(type==1)
                        {
                            ddlIsTextbox.Visible = false;
                            trIsTexbox.Visible = false;
                            ddlIsTextbox.SelectedValue = "1";
                            ddlIsPic.Visible = false;
                            trIsPic.Visible = false;
                        }
                        break;
                    case"0":
                        ddlIsTextbox.SelectedValue = "0";
                        ddlIsPic.Visible = true;
                        trIsPic.Visible = true;
                        // A stored isPic value other than "1" or "0" leaves the picture controls
                        // as they are.
                        switch (ds.Tables["table"].Rows[0]["isPic"].ToString())
                        {
                            case "1":
                                ddlIsPic.SelectedValue = "1";
                                UploadImages.Visible = true;
                                // The stored optionsName is the img tag built in saveRow. Its
                                // quoted values are parsed back into the size boxes and the hidden
                                // path, and the raw tag is placed into pho as its preview.
                                height.Text = Convert.ToString(getHeight(ds.Tables["table"].Rows[0]["optionsName"].ToString().Trim()));
                                width.Text = Convert.ToString(getWidth(ds.Tables["table"].Rows[0]["optionsName"].ToString().Trim()));
                                pho.InnerHtml = ds.Tables["table"].Rows[0]["optionsName"].ToString();
                                imageName.Value = Convert.ToString(getImagePath(ds.Tables["table"].Rows[0]["optionsName"].ToString().Trim()));
                                break;
                            case "0":
                                ddlIsPic.SelectedValue = "0";
                                UploadImages.Visible = false;
                                break;
                        }
                        break;
                }
             }
        }




        protected void update_Click(object sender, EventArgs e)
        {
            // Only an exactly empty name is rejected; a name of only spaces is saved trimmed.
            if (txtName.Text == "")
            {
                labMsg.Text = "选项名称不能为空！";
                return;
            }
            if (pkId == 0)
            {
                // A failure anywhere in saveRow, including an edit id with no matching row, is
                // logged and ends the handler before the close script runs.
                try
                {
                    this.saveRow(0);
                    SetOperationLog("问卷调查管理：添加选项", "操作成功", "添加选项:" + txtName.Text.Trim(), 1);
                }
                catch (Exception err)
                {
                    SetOperationLog("问卷调查管理：添加选项", "操作失败", err.Message, 1);
                    return;
                }
            }
            else
            {
                try {
                    this.saveRow(pkId);
                    SetOperationLog("问卷调查管理：修改选项", "操作成功", "修改选项:" + txtName.Text.Trim(), 1);
                }
                catch (Exception err) {
                    SetOperationLog("问卷调查管理：修改选项", "操作失败", err.Message, 1);
                    return;
                }
            }
            // Cleared only after a successful save, because both failure branches return before
            // this line.
            Common.DelRubbishFile.RubbishFileNames = "";
            // Hands questionId, menuId, researId, bigClassPkId, type and the page number from the
            // query string to divClose on the client.
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "divClose(" + questionId + "," + menuId + "," + researId + "," + bigClassPkId + "," + type
                + "," +  manageWebResearCurrentPage + ");", true);

        }



        private void saveRow(int pkId) {
            ModifyData md = new ModifyData();
            // For pkId 0, the returned table is used only for its columns, so that NewRow has the
            // layout the insert expects.
            DataSet ds = new GetData().WebResearOptionsByOptionsId(pkId);
            DataRow optionsPage;
            if (pkId == 0) {
                optionsPage = ds.Tables["table"].NewRow();
                // A new option starts with pkId 0, the question from the query string and a
                // counter of 0.
                optionsPage["pkId"] = 0;
                optionsPage["questionId"] = questionId;
                optionsPage["counter"] = 0;
            }
            else {
                // In edit mode the first matching row is changed in place. Rows[0] throws when
                // nothing matches, and update_Click logs that as a failure.
                optionsPage = ds.Tables["table"].Rows[0];
            }            
            if (type == 1)
            {
                // Forcing "1" here means a type 1 option is always stored with an input box,
                // whatever the hidden dropdown held.
                ddlIsTextbox.SelectedValue = "1";
            }
            switch (ddlIsTextbox.SelectedValue)
            {
                case "1":
                    optionsPage["IsTextBox"] = 1;
                    optionsPage["isPic"] = 0;
                    optionsPage["optionsName"] = txtName.Text.Trim();
                    optionsPage["txtName"] = txtName.Text.Trim();
                    break;
                case "0":
                    optionsPage["IsTextBox"] = 0;
                    switch (ddlIsPic.SelectedValue)
                    {
                        case "1":
                            optionsPage["isPic"] = 1;
                            // Each value is HTML-attribute-encoded and written in the order
                            // height, width, src. getHeight, getWidth and getImagePath depend on
                            // exactly this order. For example, height="60" width="80" src="a.jpg"
                            // splits on quotes into parts 1, 3 and 5 holding 60, 80 and a.jpg.
                            optionsPage["optionsName"] = "<img height=\"" + HttpUtility.HtmlAttributeEncode(height.Text) + "\" width=\"" + HttpUtility.HtmlAttributeEncode(width.Text) + "\" src=\"" + HttpUtility.HtmlAttributeEncode(imageName.Value) + "\" />";
                            optionsPage["txtName"] = txtName.Text.Trim();
                            break;
                        case "0":
                            optionsPage["isPic"] = 0;
                            // If the name box is hidden, the visible label is stored as an empty
                            // string, while txtName still keeps the trimmed text.
                            optionsPage["optionsName"] = txtName.Visible ? txtName.Text.Trim() : "";
                            optionsPage["txtName"] = txtName.Text.Trim();
                            break;
                    }
                    break;
            }
            // New rows are inserted through WebResearOptions. Existing rows are written back
            // through updateRow against the "options" table, keyed by "pkid".
            if (pkId == 0) {
                md.WebResearOptions(optionsPage); 
            }
            else {
                ModifyData.updateRow(optionsPage, "options", "pkid");
            }

        }
        protected void ddlIsTextbox_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch(ddlIsTextbox.SelectedValue.ToString().Trim())
            {
                case "1":
                    ddlIsPic.Visible = false;
                    trIsPic.Visible = false;
                    // Switching to the input-box kind clears the name only when the picture option
                    // was selected.
                    if(ddlIsPic.SelectedValue.ToString().Trim()=="1")
                    {
                        txtName.Text = "";
                    }
                    UploadImages.Visible = false;
                    break;
                case"0":
                    ddlIsPic.Visible = true;
                    trIsPic.Visible = true;
                    // The upload row is shown only when the picture choice is "1". An unset or
                    // unknown value hides it.
                    switch(ddlIsPic.SelectedValue.ToString().Trim())
                    {
                        case"1":
                            UploadImages.Visible = true;
                            break;
                        case"0":
                            UploadImages.Visible = false;
                            break;
                        default:
                            UploadImages.Visible = false;
                            break;
                    }
                    break;

            }
        }
        protected void ddlIsPic_SelectedIndexChanged(object sender,EventArgs e)
        {
            switch(ddlIsPic.SelectedValue.ToString().Trim())
            {
                case "1":
                    UploadImages.Visible = true;
                    break;
                // Turning the picture option off clears the name box and hides the upload row.
                case"0":
                    txtName.Text = "";
                    UploadImages.Visible = false;
                    break;
            }
        }
        /// <summary>
        /// 获取图片的高
        /// </summary>
        protected int getHeight(string image)
        {
            // Splits the stored tag on double quotes, so part 1 is the height value. A missing
            // part or a non-numeric value falls back to 60.
            string[] str = image.Split('"');
            try
            {
                int h = Convert.ToInt32(str[1].ToString().Trim());
                return h;
            }
            catch
            {
                return 60;
            }
        }
        /// <summary>
        /// 获取图片的宽
        /// </summary>
        protected int getWidth(string image)
        {
            // Part 3 of the quote split is the width. As for the height, any failure gives 60.
            string[] str = image.Split('"');
            try
            {
                int w = Convert.ToInt32(str[3].ToString().Trim());
                return w;
            }
            catch
            {
                return 60;
            }
        }
        /// <summary>
        /// 获取路径
        /// </summary>
        protected string getImagePath(string image)
        {
            // Part 5 is the encoded src; HtmlDecode reverses the attribute encoding from saveRow.
            // There is no fallback here, so a tag with fewer than six quote-separated parts
            // throws.
            string[] str = image.Split('"');
            return HttpUtility.HtmlDecode(str[5].ToString());
        }


        //添加 或者编辑的标识
        protected int pkId
        {
            get
            {
                try
                {
                    // Both a missing key and unparsable text give 0, which means add mode.
                    return Convert.ToInt32(Request.QueryString["pkId"]);
                }
                catch
                {
                    return 0;
                }
            }
        }

        protected int questionId
        {
            get
            {
                try
                {
                    // A new option is attached to this question id, and 0 is used when the key is
                    // missing or invalid.
                    return Convert.ToInt32(Request.QueryString["questionId"]);
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// 获取返回的索引值
        /// </summary>
        protected int manageWebResearCurrentPage
        {
            get
            {
                try
                {
                    // A missing key converts to 0, and only text that does not parse gives 1.
                    return System.Convert.ToInt32(Request.QueryString["currentpage"]);
                }
                catch
                {
                    return 1;
                }
            }
        }


        protected int menuId
        {
            get
            {
                try
                {
                    return Convert.ToInt32(Request.QueryString["menuId"]);
                }
                catch
                {
                    return 0;
                }
            }
        }

        protected int researId
        {
            get
            {
                try
                {
                    return Convert.ToInt32(Request.QueryString["researId"]);
                }
                catch
                {
                    return 0;
                }
            }
        }

        protected int bigClassPkId
        {
            get
            {
                try
                {
                    return Convert.ToInt32(Request.QueryString["bigClassPkId"]);
                }
                catch
                {
                    return 0;
                }
            }
        }

        protected int type
        {
            get
            {
                try
                {
                    // Type 1 hides the text-box and picture choices and forces the input-box kind
                    // on save. Missing or invalid values give 0.
                    return Convert.ToInt32(Request.QueryString["type"]);
                }
                catch
                {
                    return 0;
                }
            }
        }
    }
}
