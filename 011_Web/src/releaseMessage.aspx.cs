/*
 * Lets a visitor post a message to the message board. The page runs the site's serial check only
 * on first load. The button handler reads the column and menu from the query string, fills a new
 * row with the form fields and fixed start values, passes it to ModifyData to be stored, and then
 * shows a notice.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using DataAccess;

namespace Web
{
    /// <summary>
    /// 发表留言：releaseMessage.aspx?bigClassId=&amp;menuId= ，留言本、常见问题模块的 showReleasea(栏目编号, 菜单编号) 打开此页。
    /// 留言存为待审（checked=0），由编辑在“待审留言”中审核、在 MessageBoardDetail 中回复。
    /// </summary>
    public partial class releaseMessage : ArtDesign
    {
        protected TextBox title;
        protected TextBox author;
        protected DropDownList sex;
        protected TextBox tel;
        protected TextBox email;
        protected TextBox homePage;
        protected TextBox content;
        protected CheckBox isSecrecy;
        protected TextBox username;
        protected TextBox password;
        protected Button btnRelease;
        protected Label lbTip;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                int result = CheckSNCommonUser();
                if (result > 60)
                {
                    Response.Redirect("Error.aspx?type=expSN");
                }
                else if (result == -1)
                {
                    Response.Redirect("Error.aspx?type=err");
                }
            }
        }

        protected void btnRelease_Click(object sender, EventArgs e)
        {
            int bigClassId, menuId;
            // A missing or non-numeric value leaves 0, so the message is stored with column or
            // menu 0.
            int.TryParse(Request.QueryString["bigClassId"], out bigClassId);
            int.TryParse(Request.QueryString["menuId"], out menuId);
            // The table is used only for its columns: NewRow gives a row with the message-board
            // schema, and that row is never added to the table itself.
            DataTable table = new GetData().MessageBoardByPkId(0, GradeId, -1).Tables["table"];
            DataRow row = table.NewRow();
            row["pkId"] = 0;
            row["title"] = title.Text;
            row["checked"] = 0;
            row["author"] = author.Text;
            row["tel"] = tel.Text;
            row["isSecrecy"] = isSecrecy.Checked ? 1 : 0;
            row["email"] = email.Text;
            row["sex"] = sex.SelectedValue;
            row["homePage"] = homePage.Text;
            row["Content"] = content.Text;
            row["reContent"] = "";
            row["userId"] = 0;
            row["updateTime"] = DateTime.Now;
            row["updateIp"] = Request.UserHostAddress;
            row["click"] = 0;
            row["isTop"] = 0;
            row["MenuId"] = menuId;
            row["gradeId"] = GradeId;
            row["bigClassId"] = bigClassId;
            row["gate"] = 0;
            row["username"] = username.Text;
            row["password"] = password.Text;
            row["redept"] = "";
            row["reAudit"] = 0;
            new ModifyData().MessageBoard(row);
            // The notice is shown without the code clearing the form's fields.
            lbTip.Text = "留言已提交，审核通过后显示。";
        }
    }
}
