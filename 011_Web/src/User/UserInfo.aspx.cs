/*
 * Adds and edits user accounts in three modes, chosen by the "mode" query value on first load and
 * kept in ViewState under "usermode". In "edit" the signed-in user changes their own record, in
 * "add" an administrator registers a new user, and in "dccedit" an administrator changes the user
 * named by the "pkid" query value. Page_Load fills the form through InitAdd or InitUser, which
 * both bind the department, grade and user-group lists from GetData, and hides the controls the
 * mode or caller may not use. ok_Click reads the same ViewState mode to build or reload a DataRow,
 * copies the form into it and saves it through ModifyData. Passwords arrive Base64-encoded in the
 * km hidden field and are decoded, hashed and graded by PasswordStrength, while GetAdminCount(4)
 * is used on both sides to cap level-4 users at five and keep at least one.
 */
using System;
using System.Data;
using DataAccess;
using System.Web.UI.WebControls;
using Common;
using System.Web.UI;

namespace Web.User
{
    /// <summary>
    /// 增加、修改管理员信息
    /// </summary>
    public class UserInfo : UserPageBase
    {
        /// <summary>
        /// ds DataSet对象
        /// </summary>
        protected System.Data.DataSet ds;

        /// <summary>
        /// admin 被编辑用户的管理员级别
        /// </summary>
        public static int admin;

        protected System.Web.UI.HtmlControls.HtmlForm user;
        protected System.Web.UI.WebControls.Label labtitle;
        protected System.Web.UI.WebControls.TextBox name;
        protected System.Web.UI.WebControls.Label nameExit;
        protected System.Web.UI.HtmlControls.HtmlGenericControl pho;
        /// <summary>
        /// Holds the photo path: InitAdd and InitUser set it, and ok_Click saves whatever it holds
        /// on postback.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField photo;
        protected System.Web.UI.WebControls.TextBox fullName;
        protected System.Web.UI.WebControls.CheckBox allow;
        protected System.Web.UI.WebControls.Label lbpwd;
        protected System.Web.UI.WebControls.TextBox password;
        /// <summary>
        /// Carries the new password as Base64 text; ok_Click decodes this value, and the password
        /// TextBox is only checked for being non-empty in add mode.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField km;
        protected System.Web.UI.WebControls.TextBox password1;
        protected System.Web.UI.HtmlControls.HtmlTableRow add1;
        protected System.Web.UI.WebControls.TextBox question;
        protected System.Web.UI.WebControls.TextBox answer;
        protected System.Web.UI.WebControls.DropDownList sex;
        protected System.Web.UI.HtmlControls.HtmlGenericControl tips;
        protected System.Web.UI.WebControls.TextBox born;
        /// <summary>
        /// The three label/list pairs for manageAll, recommandRight and readInfoType are shown only
        /// to callers whose IsAdmin is 4, and ok_Click reads them only for such callers.
        /// </summary>
        protected System.Web.UI.WebControls.Label LabEditOthersAdmin;
        protected System.Web.UI.WebControls.DropDownList DropEditOthersAdmin;
        protected System.Web.UI.WebControls.TextBox company;
        protected System.Web.UI.WebControls.Label LabBackupAssign;
        protected System.Web.UI.WebControls.DropDownList DropBackupAssign;
        protected System.Web.UI.WebControls.DropDownList department;
        protected System.Web.UI.WebControls.Label LabLoginType;
        protected System.Web.UI.WebControls.DropDownList DropLoginType;
        protected System.Web.UI.WebControls.TextBox tel;
        protected System.Web.UI.WebControls.Label labNetworkTest;
        protected System.Web.UI.WebControls.DropDownList networkTest;
        protected System.Web.UI.WebControls.TextBox qq;
        protected System.Web.UI.WebControls.Label labGradeId;
        protected System.Web.UI.WebControls.DropDownList gradeId;
        protected System.Web.UI.WebControls.TextBox email;
        protected System.Web.UI.WebControls.Label labUsersGroup;
        protected System.Web.UI.WebControls.DropDownList usersGroup;
        protected System.Web.UI.WebControls.TextBox intro;
        protected System.Web.UI.WebControls.HiddenField readInfoType;
        protected System.Web.UI.WebControls.HiddenField manageAll;
        /// <summary>
        /// Auditing and topRight round-trip the stored values so the dccedit save writes them back
        /// unchanged.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField Auditing;
        protected System.Web.UI.WebControls.HiddenField recommandRight;
        protected System.Web.UI.WebControls.HiddenField topRight;
        protected System.Web.UI.WebControls.Button ok;
        protected System.Web.UI.WebControls.Label labMassage;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Runs before any mode handling, on first load and on postbacks alike.
            CheckSession();
            if (!this.IsPostBack)
            {
                // Only the presence of some query value is tested; the "mode" value itself must be
                // present, since ToString is called on it directly.
                if (Request.QueryString.Count > 0)
                {

                    this.ViewState["usermode"] = Request.QueryString["mode"].ToString();
                }
                else
                {
                    Server.Transfer("ErrorSys.aspx?type=err");
                    Response.End();
                }
                // The mode is kept in ViewState so ok_Click, on postback, acts in the same mode
                // without reading the query string again.
                switch (this.ViewState["usermode"].ToString())
                {
                    case "edit":
                        // With UserId 0 the form is left unfilled and no controls are hidden.
                        if (UserId == 0)
                        {
                            return;
                        }
                        labtitle.Text = "编辑用户信息";

                        //通过接口登录的处理方式
                        ok.Enabled = !Common.Config.SSOControl;

                        // The signed-in user's own row is loaded, and the account name is made
                        // read-only because the save never writes userName.
                        this.InitUser(this.GetRow(UserId));
                        this.name.ReadOnly = true;
                        // These controls are hidden because the edit branch of ok_Click never
                        // writes networkTest, gradeId, usersGroupId or the three admin columns.
                        this.labNetworkTest.Visible = false;
                        this.networkTest.Visible = false;
                        labGradeId.Visible = false;
                        gradeId.Visible = false;
                        labUsersGroup.Visible = false;
                        usersGroup.Visible = false;
                        this.add1.Visible = false;
                        LabEditOthersAdmin.Visible = false;
                        DropEditOthersAdmin.Visible = false;
                        LabBackupAssign.Visible = false;
                        DropBackupAssign.Visible = false;
                        LabLoginType.Visible = false;
                        DropLoginType.Visible = false;
                        break;
                    case "add":

                        // Any IsAdmin above 0 may register users; anyone else gets a message and
                        // the response ends.
                        if (IsAdmin > 0)
                        {
                            labtitle.Text = "添加用户信息";
                            ok.Text = "注 册";

                            // The button is enabled only when calderoFunctionControle.IsEditUser()
                            // returns true, and the tooltip explains a disabled button.
                            ok.Enabled = calderoFunctionControle.IsEditUser();
                            if (!calderoFunctionControle.IsEditUser())
                            {
                                ok.ToolTip = "当前受基础服务平台控制或序列号限制不可注册用户信息";
                            }
                            this.name.ReadOnly = false;
                            // The change-password checkbox is hidden because a new account always
                            // gets a password, so both password boxes are enabled directly.
                            this.allow.Visible = false;
                            this.lbpwd.Visible = true;
                            this.password.Enabled = true;
                            this.password1.Enabled = true;
                            this.labNetworkTest.Visible = true;
                            this.networkTest.Visible = true;
                            this.labGradeId.Visible = true;
                            this.gradeId.Visible = true;
                            this.labUsersGroup.Visible = true;
                            this.usersGroup.Visible = true;

                            this.InitAdd();
                            this.add1.Visible = true;
                            // Callers below level 4 can't set another user's admin level, backup
                            // right or login type, so those pairs stay hidden.
                            if (IsAdmin != 4)
                            {
                                LabEditOthersAdmin.Visible = false;
                                DropEditOthersAdmin.Visible = false;
                                LabBackupAssign.Visible = false;
                                DropBackupAssign.Visible = false;
                                LabLoginType.Visible = false;
                                DropLoginType.Visible = false;
                            }
                        }
                        else
                        {
                            Response.Write("系统检测到您正在涉嫌越权操作。");
                            Response.End();
                        }
                        break;
                    case "dccedit":
                        // Same IsAdmin rule as "add"; the target user comes from the query string
                        // rather than the session.
                        if (IsAdmin > 0)
                        {
                            labtitle.Text = "修改用户信息";
                            //帐号不能被修改
                            this.name.ReadOnly = true;
                            this.labNetworkTest.Visible = true;
                            this.networkTest.Visible = true;
                            this.labGradeId.Visible = true;
                            this.gradeId.Visible = true;
                            this.labUsersGroup.Visible = true;
                            this.usersGroup.Visible = true;
                            // Convert.ToInt32 throws on a missing or non-numeric pkid, so the link
                            // must always carry a numeric id.
                            int pkid = System.Convert.ToInt32(Request.QueryString["pkid"].ToString());
                            this.InitUser(this.GetRow(pkid));
                            //禁止手工修改用户密码
                            allow.Enabled = calderoFunctionControle.IsEditUser();
                            this.add1.Visible = false; //合并单位和部门
                            //操作系统管理员不允许下面操作
                            if (IsAdmin != 4)
                            {
                                LabEditOthersAdmin.Visible = false;
                                DropEditOthersAdmin.Visible = false;
                                LabBackupAssign.Visible = false;
                                DropBackupAssign.Visible = false;
                                LabLoginType.Visible = false;
                                DropLoginType.Visible = false;
                            }
                        }
                        else
                        {
                            Response.Write("系统检测到您正在涉嫌越权操作。");
                            Response.End();
                        }
                        break;
                    default:
                        Server.Transfer("ErrorSys.aspx?type=err");
                        Response.End();
                        break;
                }
            }
        }

        /// <summary>
        /// 获取一行数据
        /// </summary>
        /// <param name="userid">用户的pkId</param>
        /// <returns>一行信息</returns>
        private DataRow GetRow(int userid)
        {
            // The record is looked up by primary key; the result is expected in a table named
            // "table".
            DataSet ds = new DataSet();
            GetData gd = new GetData();
            ds = gd.UsersByPkId(userid);
            // Rows[0] assumes the id exists; an unknown id makes this throw instead of returning
            // null.
            DataRow dr = ds.Tables["table"].Rows[0];
            return dr;
        }

        /// <summary>
        /// 初始化页面
        /// </summary>
        private void InitAdd()
        {
            // Binds the same department, grade and user-group lists as InitUser, but selects
            // nothing from a stored record.
            DataAccess.GetData dataaccess = new DataAccess.GetData();
            ds = dataaccess.Department();
            department.DataSource = ds;
            department.DataBind();

            //级别
            GetData gd = new GetData();
            ds = gd.Grade();
            gradeId.DataSource = ds;
            gradeId.DataBind();

            //用户组
            GetData gdUsersGroup;
            gdUsersGroup = new GetData();
            ds = gdUsersGroup.usersGroup();
            usersGroup.DataSource = ds;
            usersGroup.DataBind();

            // The "未选择" entry with value 1 is put first, so a new user saved without a choice gets
            // usersGroupId 1.
            ListItem listItemnew = new ListItem("未选择", "1");
            usersGroup.Items.Insert(0, listItemnew);

            // A new user starts with the default picture, both in the preview and in the hidden
            // value that ok_Click saves.
            pho.InnerHtml = "<img src=\"/images/userphoto/noUserPhoto.jpg\" width=\"80\" height=\"80\" />";
            this.photo.Value = "/images/userphoto/noUserPhoto.jpg";
        }

        /// <summary>
        /// 初始化页面
        /// </summary>
        /// <param name="row">一行记录</param>
        private void InitUser(DataRow row)
        {
            DataAccess.GetData dataaccess = new DataAccess.GetData();
            ds = dataaccess.Department();
            department.DataSource = ds;
            department.DataBind();


            // Each list is bound before dropDown is called with the row's stored value for that
            // list.
            dropDown(department, System.Convert.ToInt32(row["departmentId"].ToString()));

            //级别
            GetData gd = new GetData();
            ds = gd.Grade();
            gradeId.DataSource = ds;
            gradeId.DataBind();
            dropDown(gradeId, System.Convert.ToInt32(row["gradeId"]));

            this.name.Text = row["userName"].ToString();
            this.fullName.Text = row["fullName"].ToString();
            this.question.Text = row["question"].ToString();
            this.answer.Text = row["answer"].ToString();
            dropDown(this.sex, row["sex"].ToString());

            string strTime = "";
            try
            {
                // The date is shown without zero padding, so 1990-03-05 becomes "1990-3-5"; an
                // empty value (DBNull gives "") fails to parse and the raw text is shown instead.
                DateTime dt1 = System.Convert.ToDateTime(row["born"].ToString());

                strTime = dt1.Year.ToString() + "-" + dt1.Month.ToString() + "-" + dt1.Day.ToString();

            }
            catch
            {
                strTime = row["born"].ToString();
            }

            this.born.Text = strTime;
            this.company.Text = row["company"].ToString();


            this.tel.Text = row["tel"].ToString();
            this.qq.Text = row["qq"].ToString();
            this.email.Text = row["email"].ToString();
            this.photo.Value = row["photo"].ToString();
            this.intro.Text = row["intro"].ToString();
            // An empty stored path shows the default picture; any other path is attribute-encoded
            // before being put into the img tag.
            if (row["photo"].ToString().Trim() == "")
                pho.InnerHtml = "<img src=\"/images/userphoto/noUserPhoto.jpg\" width=\"80\" height=\"80\" />";
            else
                pho.InnerHtml = "<img src=\"" + System.Web.HttpUtility.HtmlAttributeEncode(row["photo"].ToString()) + "\" width=\"80\" height=\"80\" />";
            // networkTest is stored as a list position: the stored number becomes SelectedIndex
            // here, and the dccedit save writes SelectedIndex back.
            networkTest.SelectedIndex = System.Convert.ToInt32(row["networkTest"].ToString());
            Auditing.Value = row["Auditing"].ToString();
            topRight.Value = row["topRight"].ToString();

            //用户组
            GetData gdUsersGroup;
            gdUsersGroup = new GetData();
            ds = gdUsersGroup.usersGroup();
            usersGroup.DataSource = ds;
            usersGroup.DataBind();

            // The placeholder must be inserted after DataBind, since binding replaces the items.
            ListItem listItemnew = new ListItem("未选择", "1");
            usersGroup.Items.Insert(0, listItemnew);
            // A non-numeric usersGroupId, such as DBNull turned into "", falls back to 1, the
            // placeholder's value.
            try
            {
                dropDown(usersGroup, System.Convert.ToInt32(row["usersGroupId"].ToString()));
            }
            catch
            {
                dropDown(usersGroup, 1);
            }

            dropDown(DropEditOthersAdmin, System.Convert.ToInt32(row["manageAll"]));
            admin = System.Convert.ToInt32(row["manageAll"]);
            // The level before editing is kept in ViewState so ok_Click can tell whether a save
            // would create a new level-4 user.
            this.ViewState["editAdmin"] = System.Convert.ToInt32(row["manageAll"]);
            dropDown(DropBackupAssign, System.Convert.ToInt32(row["recommandRight"]));
            dropDown(DropLoginType, System.Convert.ToInt32(row["readInfoType"]));

            GetData gdad = new GetData();
            //获取当前户超级管理员的个数
            int adminsum = gdad.GetAdminCount(4);
            // When this user is the only level-4 user (count 1 or less), the level list is
            // disabled and the tip shown, so the last one can't be demoted; a disabled list
            // doesn't post, so it keeps the value selected here.
            if (System.Convert.ToInt32(row["manageAll"]) == 4 && adminsum <= 1)
            {
                DropEditOthersAdmin.Enabled = false;
                tips.Visible = true;
            }
        }

        /// <summary>
        /// 确定
        /// </summary>
        protected void ok_Click(object sender, System.EventArgs e)
        {
            DataRow dr;
            GetData gdadsum = new GetData();
            //获取当前户超级管理员的个数
            int adminsum = gdadsum.GetAdminCount(4);
            switch (this.ViewState["usermode"].ToString())
            {
                case "add":
                    if (IsAdmin > 0)
                    {
                        // An empty name or password box ends the click silently, with no message.
                        if (this.name.Text.ToLower().Trim() == "")
                        {
                            return;
                        }
                        if (this.password.Text.ToLower().Trim() == "")
                        {
                            return;
                        }
                        // A name already in use shows nameExit and stops; the name is compared
                        // lowercased and trimmed, the same form that is saved.
                        if (!CheckName(this.name.Text.ToLower().Trim()))
                        {
                            nameExit.Visible = true;
                            return;
                        }
                        // The saved password comes from km, not from the password box; invalid
                        // Base64 makes base64Decode throw.
                        string password = km.Value.Trim();
                        password = base64Decode(password);
                        // Looking up pkId 0 gives a result whose first table has the users
                        // columns, from which a blank row is made.
                        DataSet ds = new GetData().UsersByPkId(0);
                        DataRow row = ds.Tables[0].NewRow();
                        row["pkId"] = 0;
                        row["userName"] = this.name.Text.ToLower().Trim();
                        row["fullName"] = this.fullName.Text.Trim();
                        // HashPasswordForStoringInConfigFile with "MD5" returns the hash as a hex
                        // string, which is what is stored.
                        row["password"] = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(password, "MD5");
                        row["question"] = this.question.Text.Trim();
                        row["answer"] = this.answer.Text.Trim();
                        row["sex"] = this.sex.SelectedItem.Value.Trim();

                        row["QQ"] = this.qq.Text.Trim();

                        row["email"] = this.email.Text.Trim();
                        row["intro"] = this.intro.Text.Trim();
                        row["loginIp"] = null;
                        row["loginNum"] = 0;
                        row["loginTime"] = DBNull.Value;
                        // logIp and logTime record the registering client's address and the server
                        // time of registration.
                        row["logIp"] = Request.UserHostAddress;
                        row["logTime"] = DateTime.Now;
                        row["tel"] = this.tel.Text.Trim();
                        row["photo"] = photo.Value.Trim();
                        row["departmentId"] = System.Convert.ToInt32(department.SelectedItem.Value);
                        row["company"] = this.company.Text.Trim();
                        row["appear"] = 0;
                        row["networkTest"] = 0;

                        //是否需要审核
                        row["Auditing"] = 1;
                        // examine comes from configuration; the login page refuses accounts whose
                        // examine is 0.
                        row["examine"] = Common.Config.examine;
                        // Only a level-4 caller chooses the three admin columns; any other
                        // caller's new user gets 0 in all of them.
                        if (IsAdmin == 4)
                        {

                            row["manageAll"] = this.DropEditOthersAdmin.SelectedValue;
                            row["recommandRight"] = this.DropBackupAssign.SelectedValue;
                            row["readInfoType"] = this.DropLoginType.SelectedValue;
                        }
                        else
                        {
                            row["manageAll"] = 0;
                            row["recommandRight"] = 0;
                            row["readInfoType"] = 0;
                        }
                        //基础管理平台用户标记
                        row["isCalderoUser"] = 1;
                        row["usersGroupId"] = System.Convert.ToInt32(usersGroup.SelectedItem.Value);
                        try
                        {
                            // An empty date stores DBNull, and text that doesn't parse stores the
                            // current time.
                            if (this.born.Text.Trim() != "") row["born"] = System.Convert.ToDateTime(this.born.Text.Trim());
                            else row["born"] = DBNull.Value;

                        }
                        catch
                        {
                            row["born"] = System.DateTime.Now;
                        }


                        row["isDel"] = 0;

                        // pwdlevel is graded from the decoded password, not from the text in the
                        // password box.
                        row["pwdlevel"] = PasswordStrength(password);
                        // With five level-4 users already and level 4 chosen, nothing is saved and
                        // the message is shown; with four, the save goes ahead and the count
                        // becomes five.
                        if (adminsum >= 5 && System.Convert.ToInt32(DropEditOthersAdmin.SelectedValue) == 4)
                        {
                            labMassage.Text = "超级管理员过多，请重新分配超级管理员！（超级管理员个数最多为5个）";
                            labMassage.Visible = true;
                        }
                        else
                        {
                            ModifyData md = new ModifyData();
                            md.users(row);
                            SetOperationLog("普通用户添加", "操作成功", "添加普通用户：" + name.Text, 1);
                            labMassage.Text = "注册成功(...1秒后自动关闭)！";
                            labMassage.Visible = true;
                            // After a successful save, the startup script calls delayClose on the
                            // page.
                            ScriptManager.RegisterStartupScript(this.Page, Page.GetType(), "", "delayClose();", true);
                        }
                    }
                    else
                    {
                        labMassage.Text = "没有权限，注册失败!";
                        labMassage.Visible = true;
                    }
                    break;
                case "dccedit":

                    if (IsAdmin > 0)
                    {
                        string editPassword = km.Value.Trim();
                        // The password is decoded even when it isn't being changed; an empty field
                        // decodes to an empty string.
                        editPassword = base64Decode(editPassword);
                        int userId = System.Convert.ToInt32(Request.QueryString["pkid"].ToString());


                        // The row is reloaded from the database, so every column not assigned
                        // below keeps its stored value when updateRow saves it.
                        dr = this.GetRow(userId);
                        dr["fullName"] = this.fullName.Text.Trim();
                        // The hash and strength are replaced only when the change-password box is
                        // ticked.
                        if (this.allow.Checked)
                        {
                            dr["password"] = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(editPassword, "MD5");
                            dr["pwdlevel"] = PasswordStrength(editPassword);
                        }
                        dr["question"] = this.question.Text.Trim();
                        dr["answer"] = this.answer.Text.Trim();
                        dr["sex"] = this.sex.SelectedItem.Value.Trim();

                        dr["QQ"] = this.qq.Text.Trim();

                        dr["email"] = this.email.Text.Trim();
                        dr["intro"] = this.intro.Text.Trim();
                        dr["tel"] = this.tel.Text.Trim();
                        // An empty photo is replaced by the default path, unlike the "edit"
                        // branch, which stores it as given.
                        if (photo.Value.Trim() == "")
                            dr["photo"] = "/images/userphoto/noUserPhoto.jpg";
                        else
                            dr["photo"] = photo.Value.Trim();
                        dr["departmentId"] = department.SelectedItem.Value;
                        dr["company"] = this.company.Text.Trim();
                        try
                        {
                            if (this.born.Text.Trim() != "")
                            {
                                dr["born"] = System.Convert.ToDateTime(this.born.Text.Trim());
                            }
                            else
                            {
                                dr["born"] = DBNull.Value;
                            }
                        }
                        catch
                        {
                            dr["born"] = System.DateTime.Now;
                        }
                        // Written as a list position, matching how InitUser selects it.
                        dr["networkTest"] = this.networkTest.SelectedIndex;

                        dr["Auditing"] = Auditing.Value;
                        // A caller below level 4 leaves the three admin columns as loaded.
                        if (IsAdmin == 4)
                        {

                            dr["manageAll"] = this.DropEditOthersAdmin.SelectedValue;
                            dr["recommandRight"] = this.DropBackupAssign.SelectedValue;
                            dr["readInfoType"] = this.DropLoginType.SelectedValue;
                        }

                        dr["topRight"] = topRight.Value;

                        dr["usersGroupId"] = usersGroup.SelectedItem.Value;

                        dr["gradeId"] = gradeId.SelectedValue;

                        //对数据进行验证
                        if (adminsum > 5 && System.Convert.ToInt32(DropEditOthersAdmin.SelectedValue) == 4
                            || (adminsum == 5 && System.Convert.ToInt32(DropEditOthersAdmin.SelectedValue) == 4 && System.Convert.ToInt32(this.ViewState["editAdmin"]) != 4))
                        {
                            labMassage.Text = "超级管理员过多，请重新分配超级管理员！（超级管理员个数最多为5个）";
                            labMassage.Visible = true;
                        }
                        else
                        {
                            // The row is written back to "Users", matched on its pkid column.
                            ModifyData.updateRow(dr, "Users", "pkid");

                            //写入日志
                            SetOperationLog("用户管理：修改普通用户", "操作成功", "修改普通用户：" + dr["userName"].ToString(), 1);
                            // Cleared only after a successful save.
                            DelRubbishFile.RubbishFileNames = "";
                            labMassage.Text = "修改成功(...1秒后自动关闭)！";
                            labMassage.Visible = true;
                            ScriptManager.RegisterStartupScript(this.Page, Page.GetType(), "", "delayClose();", true);
                        }
                    }
                    else
                    {
                        labMassage.Text = "没有权限，修改失败!";
                        labMassage.Visible = true;
                    }
                   
                    break;
                case "edit":
                    // Uses the session's own UserId, so this mode can only change the caller's own
                    // record.
                    dr = this.GetRow(UserId);

                    dr["fullName"] = this.fullName.Text.Trim();
                    if (this.allow.Checked)
                    {
                        // Decoded only when the box is ticked, unlike dccedit, which always
                        // decodes.
                        string ownPassword = km.Value.Trim();
                        ownPassword = base64Decode(ownPassword);
                        dr["password"] = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(ownPassword, "MD5");
                        dr["pwdlevel"] = PasswordStrength(ownPassword);

                    }
                    dr["question"] = this.question.Text.Trim();
                    dr["answer"] = this.answer.Text.Trim();
                    dr["sex"] = this.sex.SelectedItem.Value.Trim();

                    dr["QQ"] = this.qq.Text.Trim();

                    dr["email"] = this.email.Text.Trim();
                    dr["intro"] = this.intro.Text.Trim();
                    // Each save of one's own record clears loginTime.
                    dr["loginTime"] = DBNull.Value;
                    dr["tel"] = this.tel.Text.Trim();
                    dr["photo"] = this.photo.Value.Trim();
                    dr["departmentId"] = department.SelectedItem.Value;
                    dr["company"] = this.company.Text.Trim();
                    try
                    {
                        if (this.born.Text.Trim() == "")
                        {
                            dr["born"] = DBNull.Value;
                        }
                        else
                        {
                            dr["born"] = System.Convert.ToDateTime(this.born.Text.Trim());
                        }
                    }
                    catch
                    {
                        dr["born"] = System.DateTime.Now;
                    }
                    ModifyData.updateRow(dr, "Users", "pkid");

                    //写入日志
                    SetOperationLog("用户管理：修改用户信息", "操作成功", "修改用户帐号：" + dr["userName"].ToString(), 1);
                    DelRubbishFile.RubbishFileNames = "";
                    // No close script is registered here, so the page stays open after the
                    // message.
                    labMassage.Text = "修改成功！";
                    labMassage.Visible = true;


                    break;
                default:
                    Server.Transfer("ErrorSys.aspx?type=err");
                    Response.End();
                    break;
            }
        }

        /// <summary>
        /// 是否修改了密码
        /// </summary>
        protected void allow_CheckedChanged(object sender, System.EventArgs e)
        {
            // Keeps both password boxes in step with the change-password checkbox.
            if (allow.Checked)
            {
                this.password.Enabled = true;
                this.password1.Enabled = true;
            }
            else
            {
                this.password.Enabled = false;
                this.password1.Enabled = false;
            }
        }

        /// <summary>
        /// 验证用户名存在性
        /// </summary>
        /// <param name="username">用户名</param>
        /// <returns>不存在为true,存在为false</returns>
        private bool CheckName(string username)
        {
            GetData gd = new GetData();
            DataSet ds = new DataSet();
            ds = gd.UsersByName(username);
            // Any matching row means the name is taken, so the result is true only for zero rows.
            if (ds.Tables["table"].Rows.Count != 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 声明密码强度类型
        /// </summary>
        private enum Strength { Invalid, Weak, Normal, Strong };

        /// <summary>
        /// 验证用户密码强度
        /// </summary>
        /// <param name="password">密码</param>
        /// <returns>
        /// 强度：
        /// Invalid为非法的密码;
        /// Weak为弱等级;
        /// Normal为一般等级;
        /// Strong为强等级
        /// </returns>
        private Strength PasswordStrength(string password)
        {
            // An empty password is graded Invalid before any counting.
            if (password == "")
            {
                return Strength.Invalid;
            }
            //判断出密码中的数字、字母及其它字符的数目
            int digiCount = 0;
            int charCount = 0;
            int otherCount = 0;
            // Only ASCII digits and ASCII letters are counted as such; spaces, punctuation and any
            // non-ASCII character all count as other.
            foreach (char var in password)
            {
                if (var >= '0' && var <= '9')
                {
                    digiCount++;
                }
                else if (var >= 'a' && var <= 'z')
                {
                    charCount++;
                }
                else if (var >= 'A' && var <= 'Z')
                {
                    charCount++;
                }
                else
                {
                    otherCount++;
                }
            }
            // A password made of only one kind of character is Weak at any length, e.g.
            // "12345678901".
            if (charCount == 0 && otherCount == 0)
            {
                return Strength.Weak;
            }
            if (digiCount == 0 && charCount == 0)
            {
                return Strength.Weak;
            }
            if (digiCount == 0 && otherCount == 0)
            {
                return Strength.Weak;
            }
            // Two or more kinds but six characters or fewer is still Weak, e.g. "abc123".
            if (password.Length <= 6)
            {
                return Strength.Weak;
            }
            // Passing the checks above with one kind missing gives Normal, e.g. "abc1234".
            if (charCount == 0)
            {
                return Strength.Normal;
            }
            if (otherCount == 0)
            {
                return Strength.Normal;
            }
            if (digiCount == 0)
            {
                return Strength.Normal;
            }
            // All three kinds at up to ten characters is Normal, e.g. "abc123!x"; eleven or more
            // gives Strong, e.g. "Abcdef12345!".
            if (password.Length <= 10)
            {
                return Strength.Normal;
            }
            return Strength.Strong;
        }

        /// <summary>
        /// base64类型解码
        /// </summary>
        /// <param name="data">加密数据</param>
        /// <returns>解码后的数据</returns>
        public static string base64Decode(string data)
        {
            try
            {
                // The Base64 text is turned into bytes, and a UTF-8 decoder is asked for the exact
                // char count so the array is allocated at that size before decoding.
                var encoder = new System.Text.UTF8Encoding();
                var utf8Decode = encoder.GetDecoder();
                var todecode_byte = Convert.FromBase64String(data);
                var charCount = utf8Decode.GetCharCount(todecode_byte, 0, todecode_byte.Length);
                var decoded_char = new char[charCount];
                utf8Decode.GetChars(todecode_byte, 0, todecode_byte.Length, decoded_char, 0);
                string result = new String(decoded_char);
                return result;
            }
            catch (Exception e)
            {
                // Any failure, such as text that isn't valid Base64, is rethrown as a plain
                // Exception whose message appends the original one.
                throw new Exception("Error in base64Decode" + e.Message);
            }
        }
    }
}
