/*
 * Backs the page that adds or edits one survey's settings: title, item type, anonymity,
 * verification, display flags, how long it stays valid, and how often it can be answered.
 * Page_Load checks rights and binds the item types, and when the query string carries a nonzero
 * pkId it switches to edit mode and fills the controls through showData. The dropdown postback
 * handlers show or hide the dependent rows and validators. ok_Click hands off to saveRow, which
 * turns the control values back into stored numbers. The validity and restriction-length codes are
 * translated one way in showData and the reverse way in saveRow, so the two must be changed
 * together.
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
    public partial class addWebResear : UserPageBase
    {
        private bool canManage;

        protected void Page_Load(object sender, EventArgs e)
        {
            // authorizationUser fills canManage, which only sets the button's starting Enabled
            // state; in edit mode showData may override it.
            authorizationUser(menuId, ref canManage);
            // Binding and filling happen only on the first request, so that postbacks keep what
            // the user has typed.
            if (!IsPostBack)
            {                
                init();
                ok.Text = "添 加";
                ok.Enabled = canManage;
                // pkId is 0 both when the query key is absent and when it is unparsable, so either
                // case opens the page in add mode.
                if (pkId != 0) {
                    ok.Text = "更 新";
                    showData();
                }
            }
        }

        private void init()
        {
            // Fills the ItemType dropdown from the layout templates of type 0, with "name" as the
            // text and "pkId" as the value. It must run before showData, which selects a value
            // from this list.
            DataSet ds = new GetData().LayoutTemplateByType(0);
            BindDdl(ItemType, ds, "name", "pkId", "");
            
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        private void showData()
        {
            DataSet ds = new GetData().WebResearSpecialNameByBigClassId(pkId);
            // When no row matches pkId, the controls keep their defaults, but the button still
            // reads as an update and saving will go through saveRow(pkId).
            if (ds.Tables["table"].Rows.Count != 0) {
                // This replaces the canManage value from Page_Load, so in edit mode only CanEdit
                // decides.
                ok.Enabled = MenuPurviewData.CanEdit;//通过判断对该数据是否有编辑权来确定是否操作按钮可用
                ItemType.SelectedValue = ds.Tables["table"].Rows[0]["ItemType"].ToString();
                title.Text = ds.Tables["table"].Rows[0]["questionnaireSpecialName"].ToString();
                IsAnonymity.SelectedValue = ds.Tables["table"].Rows[0]["IsAnonymity"].ToString();
                restrictMode.SelectedValue = ds.Tables["table"].Rows[0]["restrictMode"].ToString();  //限制方式
                if (restrictMode.SelectedValue == "0") {
                    objectlabel.Visible = false;
                    restrictObject.Visible = false;
                    Time.Visible = false;
                    restrictDays.Visible = false;
                    day2.Visible = false;
                    RequiredFieldValidator3.Enabled = false;
                    restrictDaysva.Enabled = false;
                }
                else {
                    // The stored length is shown in days when it divides evenly by 24 and raw
                    // otherwise. For example, 48 gives unit "1" with 2 in the box, 30 gives unit
                    // "2" with 30, and a negative value is clamped to 0, which shows as 0 with
                    // unit "1".
                    int minutes = Convert.ToInt32(ds.Tables["table"].Rows[0]["restrictTime"].ToString());  //限制时长
                    if (minutes < 0) { minutes = 0; }
                    if (minutes % 24 == 0) {
                        day2.SelectedValue = "1";
                        restrictDays.Text = Convert.ToString(minutes / 24);
                    }
                    else {
                        day2.SelectedValue = "2";
                        restrictDays.Text = Convert.ToString(minutes);
                    }
                    objectlabel.Visible = true;
                    restrictObject.Visible = true;
                    // Mode "2" is the only mode with a length, so its box, unit list and both
                    // validators are enabled. Other nonzero modes show only the restricted-object
                    // choice.
                    if (restrictMode.SelectedValue == "2") {
                        Time.Visible = true;
                        restrictDays.Visible = true;
                        day2.Visible = true;
                        RequiredFieldValidator3.Enabled = true;
                        restrictDaysva.Enabled = true;
                    }
                    else {
                        Time.Visible = false;
                        restrictDays.Visible = false;
                        day2.Visible = false;
                        RequiredFieldValidator3.Enabled = false;
                        restrictDaysva.Enabled = false;
                    }
                    // A stored restricted object of "0" has no entry of its own here, so it is
                    // shown as option "2".
                    if (ds.Tables["table"].Rows[0]["restrictObject"].ToString() != "0") //限制对象
                    {
                        restrictObject.SelectedValue = ds.Tables["table"].Rows[0]["restrictObject"].ToString();
                    }
                    else {
                        restrictObject.SelectedValue = "2";
                    }
                }


                IsVerify.SelectedValue = ds.Tables["table"].Rows[0]["IsVerify"].ToString();
                IsShow.SelectedValue = ds.Tables["table"].Rows[0]["IsShow"].ToString();
                IsShowNumber.SelectedValue = ds.Tables["table"].Rows[0]["IsShowNumber"].ToString();
                // Stored validity -1 maps to option "1" and 0 maps to option "2", with no day
                // count shown for either. Any other value is a day count shown in Days under
                // option "3". saveRow reverses this mapping.
                switch (ds.Tables["table"].Rows[0]["validDays"].ToString()) {
                    case "-1":
                        Days.Visible = false;
                        RequiredFieldValidator2.Visible = false;
                        day.Visible = false;
                        validDays.SelectedValue = "1";
                        break;
                    case "0":
                        Days.Visible = false;
                        RequiredFieldValidator2.Visible = false;
                        day.Visible = false;
                        validDays.SelectedValue = "2";
                        break;
                    default: Days.Visible = true;
                        RequiredFieldValidator2.Visible = true;
                        day.Visible = true;
                        Days.Text = ds.Tables["table"].Rows[0]["validDays"].ToString();
                        validDays.SelectedValue = "3";
                        break;
                }
            }
        }



        protected void ok_Click(object sender, EventArgs e)
        {
            // Only an exactly empty title is rejected here; a title of only spaces passes and is
            // saved trimmed.
            if (title.Text == "") {
                labMsg.Text = "调查主题不能为空！";
                return;
            }
            if (pkId != 0) {
                // Any exception from saveRow, including a number-format error from the day boxes,
                // is logged as a failure. The method then returns before the close script is
                // registered, so the dialog stays open.
                try {
                    this.saveRow(pkId);
                    SetOperationLog("问卷调查管理：修改问卷", "操作成功", "修改问卷：" + title.Text.ToLower().Trim(), 1);
                }
                catch (Exception err) {
                    SetOperationLog("问卷调查管理：修改问卷", "操作失败", err.Message, 1);
                    return;
                }
            }
            else {
                try {
                    this.saveRow(0);
                    SetOperationLog("问卷调查管理：添加问卷", "操作成功", "添加问卷：" + title.Text.ToLower().Trim(), 1);
                }
                catch (Exception err) {
                    SetOperationLog("问卷调查管理：添加问卷", "操作失败", err.Message, 1);
                    return;
                }
            }
            // The client script calling divClose is only registered after a save that did not
            // throw. It receives bigClassId, menuId and the list page number from the query
            // string.
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "divClose(" + bigClassId + "," + menuId + "," + manageWebResearCurrentPage + ");", true);
        }

        /// <summary>
        /// The parameter pkId hides the page property of the same name; ok_Click passes 0 for a new
        /// survey.
        /// </summary>
        private void saveRow(int pkId)
        {
            // If validDays matches none of the three options, validity is saved as 0.
            int valiDays = 0;
            switch (validDays.SelectedValue) {
                case "1":
                    valiDays = -1;
                    break;
                case "2":
                    valiDays = 0;
                    break;
                case "3":
                    valiDays = Convert.ToInt32(Days.Text.Trim());
                    break;
            }
            ModifyData md = new ModifyData();
            // A hidden restriction mode is saved as 2, and a hidden length box as -1. Otherwise
            // unit "2" saves the number as typed and any other unit multiplies it by 24, so 3 with
            // unit "1" is saved as 72. The title is saved lower-cased and trimmed, and IsShow and
            // IsShowNumber become 1 only for "1".
            md.WebResearList(pkId, System.DateTime.Now, valiDays, Convert.ToInt32(IsAnonymity.SelectedValue) ,Convert.ToInt32(restrictObject.SelectedValue),   //限制方式 限制对象
                !restrictMode.Visible ? Convert.ToInt32("2") : Convert.ToInt32(restrictMode.SelectedValue),
                !restrictDays.Visible ? Convert.ToInt32("-1") : (day2.SelectedValue == "2") ? Convert.ToInt32(restrictDays.Text.Trim()) : Convert.ToInt32(restrictDays.Text.Trim()) * 24, //限制时长
                Convert.ToInt32(IsVerify.SelectedValue) , title.Text.ToLower().Trim(), bigClassId,
                (IsShow.SelectedValue == "1"?1:0),
                (IsShowNumber.SelectedValue == "1"?1:0)
                , Convert.ToInt32(ItemType.SelectedValue));
        }
        protected void validDays_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Options "1" and "2" carry no day count, so the box, its required validator and its
            // label are hidden; only option "3" shows them.
            if (validDays.SelectedValue == "1") {
                Days.Visible = false;
                RequiredFieldValidator2.Visible = false;
                day.Visible = false;
            }
            else if (validDays.SelectedValue == "2") {
                Days.Visible = false;
                RequiredFieldValidator2.Visible = false;
                day.Visible = false;
            }
            else if (validDays.SelectedValue == "3") {
                Days.Visible = true;
                RequiredFieldValidator2.Visible = true;
                day.Visible = true;
            }

        }

        protected void day2_SelectedIndexChanged(object sender, EventArgs e) {
            // Converts the number in the length box when the unit is switched, so that the value
            // stays the same. An empty box is left alone.
            if (restrictDays.Text == "") {
                return;
            }
            int hours = 0;
            // Switching to unit "1" divides by 24, so 48 becomes 2. A value that does not divide
            // evenly, such as 30, puts the selection back to "2" and leaves the text unchanged.
            // Unparsable text counts as 0.
            if (day2.SelectedValue == "1") {
                try {
                    hours = Convert.ToInt32(restrictDays.Text.Trim());
                }
                catch (Exception) {
                    hours = 0;
                }
                if (hours % 24 == 0) {
                    restrictDays.Text = Convert.ToString(hours / 24);                    
                }
                else {
                    day2.SelectedValue = "2";
                    return;
                }
            }
            // Switching to unit "2" multiplies by 24, so 2 becomes 48. This branch is not reached
            // after a successful "1" conversion, because the selection is then still "1".
            if (day2.SelectedValue == "2") {
                try {
                    hours = Convert.ToInt32(restrictDays.Text.Trim()); 
                }
                catch (Exception) {
                    hours = 0;
                }
                restrictDays.Text = Convert.ToString(hours * 24);
                
            }
           
        }

        protected void restrictMode_SelectedIndexChanged(object sender, EventArgs e) {
            // Mode "0" has no restriction, so all dependent controls are hidden and both length
            // validators are turned off. This has to match the restrictMode branch in showData.
            if (restrictMode.SelectedValue == "0") { 
                objectlabel.Visible = false;
                restrictObject.Visible = false;
                Time.Visible = false;
                restrictDays.Visible = false;
                day2.Visible = false;
                RequiredFieldValidator3.Enabled =false;
                restrictDaysva.Enabled = false;
                return;
            }
            if (restrictMode.SelectedValue == "1") { //仅限一次
                objectlabel.Visible = true;
                restrictObject.Visible = true;
                Time.Visible = false;
                restrictDays.Visible = false;
                day2.Visible = false;
                RequiredFieldValidator3.Enabled =false;
                restrictDaysva.Enabled = false;
                return;
            }
            // Only mode "2" needs a length, so only here are the box, unit and validators turned
            // on. Any value other than "0", "1" or "2" leaves the current visibility as it is.
            if (restrictMode.SelectedValue == "2") { //时长限制方式
                objectlabel.Visible = true;
                restrictObject.Visible = true;
                Time.Visible = true;
                restrictDays.Visible = true;
                day2.Visible = true;
                RequiredFieldValidator3.Enabled = true;
                restrictDaysva.Enabled = true;
                return;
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
                     // A missing key converts to 0 without throwing, and only text that does not
                     // parse falls back to 1.
                     return System.Convert.ToInt32(Request.QueryString["currentpage"]);
                }
                catch
                {
                    return 1;
                }
            }
        }




        /// <summary>
        /// 添加/编辑标识
        /// </summary>
        public int pkId
        {
            get
            {
                try
                {
                    // Both a missing key and text that does not parse give 0, which the page
                    // treats as add mode.
                    return Convert.ToInt32(Request.QueryString["pkId"]);
                }
                catch
                {
                    return 0;
                }
            }
        }
    }
}
