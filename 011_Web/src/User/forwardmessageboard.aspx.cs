/*
 * Lets a manager forward a message-board entry to chosen users. On first load, init fills the form
 * from the current user's record and the messageBoard site parameters, and stops anonymous
 * visitors when the site forbids anonymous posting. When the query string carries three or more
 * values, the page checks management rights and loads the existing message for display. On Save,
 * the rights check runs again, and SaveForward parses the hidden selection field, records one
 * forward row per recipient, and alerts the recipient list. For certain board classes it also
 * sends a message with a time-based MD5 token. Query-string positions 0 and 1 carry the class and
 * menu ids that the rights check and redirects depend on.
 */
using System;
using System.Text;
using System.Data;
using System.Security.Cryptography;
using System.Web.Security;
using Web.Module;

namespace Web.User
{
    public class forwardmessageboard : UserPageBase
    {
        /// <summary>
        /// Milliseconds since 1970, set in SaveForward just before the token is built from it.
        /// </summary>
        private long m_TimeMillis = 0;
        protected System.Web.UI.HtmlControls.HtmlForm myform;
        /// <summary>
        /// Filled on the client; SaveForward expects entries of the form id@name, each ended by
        /// '|', e.g. "12@Ann|15@Bob|".
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden selectedTxt;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.TextBox AuthorTextBox;
        protected System.Web.UI.WebControls.TextBox name;
        protected System.Web.UI.WebControls.RadioButtonList Sex;
        protected System.Web.UI.WebControls.TextBox TelTextBox;
        protected System.Web.UI.WebControls.TextBox EmailTextBox;
        protected System.Web.UI.WebControls.TextBox HomePageTextBox;
        protected System.Web.UI.WebControls.DropDownList grade;
        protected System.Web.UI.WebControls.DropDownList gate;
        protected System.Web.UI.WebControls.CheckBox isTop;
        protected System.Web.UI.WebControls.Label IpLabel;
        protected System.Web.UI.WebControls.TextBox TitleTextBox;
        protected System.Web.UI.WebControls.TextBox ContentTextBox;
        protected System.Web.UI.WebControls.Button Save;
        protected System.Web.UI.WebControls.CheckBox IsSecrecy;
        protected System.Web.UI.WebControls.Panel RePanel;
        protected System.Web.UI.WebControls.TextBox ReContentTextBox;

        #region 用户操作
        /// <summary>
        /// Set by EditMessageBoard from the loaded row; it only lives for the current request.
        /// </summary>
        String updateTime = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                init();
                // Three or more query values mean an existing message is being opened; rights are
                // checked before any message data is bound.
                if (Request.QueryString.Count >= 3)
                {
                    if (!IsManage)
                    {
                        this.alert("警告，你没有权限!");
                        Response.Write("<script>history.back()</script>");
                        // Response.End stops the request here, so EditMessageBoard never runs for
                        // a user without rights.
                        Response.End();
                    }

                    IsSecrecy.Enabled = false;
                    EditMessageBoard();
                    RePanel.Visible = true;

                }
                // TopRight comes from the base page; any value other than 1 leaves the pin-to-top
                // box visible but locked.
                if (TopRight != 1)
                {
                    isTop.Enabled = false;
                }
            }

        }
        /// <summary>
        /// Holds the MD5 hex of a fixed prefix plus TimeMillis, with TimeMillis then appended in
        /// plain digits.
        /// </summary>
        private string m_md5TimeTick = "";
        public String md5TimeTick
        {
            get
            {
                return m_md5TimeTick;
            }
            set
            {
                this.m_md5TimeTick = value;
            }
        }

        /// <summary>
        /// Binds the grade list, reads the messageBoard site parameters to decide anonymous access
        /// and the secrecy box, then prefills author and contact fields from the user's row.
        /// </summary>
        private void init()
        {
            DataSet userData = new DataSet();

            userData = new DataAccess.GetData().UsersByPkId(this.UserId);

            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet gradeDS = new DataSet();

            DataAccess.GetData g = new DataAccess.GetData();

            gradeDS = g.Grade();  // 显示所有段位

            DataView dv = new DataView();
            dv.Table = gradeDS.Tables["table"];
            // Keeps only grades up to the current user's grade, e.g. GradeId 3 shows pkId 1 to 3.
            dv.RowFilter = "pkId<=" + this.GradeId;
            this.grade.DataSource = dv;
            this.grade.DataBind();
            // Binds the whole page after grade is filled, so data-binding expressions in the
            // markup see the filtered list.
            this.DataBind();

            //开放匿名访问权限
            DataSet ds = new DataAccess.GetData().GetSiteparaData("messageBoard");
            // Both stay empty when a parameter row is missing, so the "0" and "1" tests below
            // fail: anonymous posting stays allowed and the secrecy box is disabled.
            string IsAnonymityAppear = "", IsSecrecy = "";
            foreach (DataRow dr in ds.Tables["table"].Rows)
            {
                switch (dr["pcode"].ToString().ToLower())
                {
                    case "allowanonymityappear":
                        IsAnonymityAppear = dr["pvalue"].ToString();
                        break;
                    case "isallowsecrecy":
                        IsSecrecy = dr["pvalue"].ToString();
                        break;
                    default:
                        break;
                }
            }
            // UserId 0 is treated as anonymous; only then do the site parameters change the form.
            if (this.UserId == 0)
            {
                if (IsAnonymityAppear == "0")
                {
                    this.alert("抱歉，匿名用户不能发布留言，请先登录!");
                    Response.Write("<script>history.back();</script>");
                    Response.End();
                }

                if (IsSecrecy == "1")
                {
                    this.IsSecrecy.Enabled = true;
                }
                else
                {
                    this.IsSecrecy.Enabled = false;
                }
            }

            // Prefill needs exactly one matching row; zero or several rows leave the fields
            // unchanged.
            if (userData.Tables["table"].Rows.Count == 1)
            {
                DataRow dr = userData.Tables["table"].Rows[0];
                AuthorTextBox.Text = dr["fullName"].ToString();
                name.Text = dr["username"].ToString();
                Sex.SelectedValue = dr["sex"].ToString();
                TelTextBox.Text = dr["tel"].ToString();
                this.EmailTextBox.Text = dr["email"].ToString();
            }

            //去掉zdsoft权限
            DataSet ds1 = new DataSet();
            // Rows whose userName equals one fixed name are marked deleted in this in-memory
            // DataSet.
            ds1 = new DataAccess.GetData().Users();
            foreach (DataRow drr in ds1.Tables[0].Rows)
            {
                if (drr["userName"].ToString() == "galvador")
                {
                    drr.Delete();
                }
            }
        }

        public long TimeMillis
        {
            get
            {
                return m_TimeMillis;
            }
            set { this.m_TimeMillis = value; }
        }
        #endregion

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            InitializeComponent();
            // InitializeComponent runs before base.OnInit, in the usual Web Forms designer order.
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

        #region   保存
        /// <summary>
        /// Page_Load checks rights only when the request is not a postback, so the button handler
        /// must check again itself.
        /// </summary>
        protected void Save_Click(object sender, EventArgs e)
        {
            if (!IsManage)
            {
                this.alert("警告，你没有权限!");
                return;
            }
            SaveForward();
            Common.DelRubbishFile.RubbishFileNames = "";

        }

        /// <summary>
        ///浏览器客户端提交到服务端保存转移代码，分增加、修改操作
        /// </summary>
        private void SaveForward()
        {
            string author = AuthorTextBox.Text;
            string user = UserName;
            string title = TitleTextBox.Text;
            string content = ContentTextBox.Text;

            DataSet ds = new DataAccess.GetData().BigClassByPkId(BigClassId);

            try
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    string bigClassName = ds.Tables[0].Rows[0]["name"].ToString();
                }
            }
            catch { }

            string email = "";

            // "\\r" in this source is the two characters backslash and r, not a line break; each
            // recipient name adds another such pair.
            string selectstr = "留言成功转发给:\\r";
            StringBuilder sb = new StringBuilder();
            string[] userArr = selectedTxt.Value.Split('|');
            // The loop stops one short because the trailing '|' leaves an empty last element:
            // "12@Ann|15@Bob|" splits into three parts, and only the first two are used. Each part
            // gives the user id at [0] and the name at [1].
            for (int i = 0; i < userArr.Length - 1; i++)
            {
                string[] useritemArr = userArr[i].Split('@');

                selectstr += useritemArr[1] + "\\r";
                // Collects the recipient names joined by '@'.
                email += useritemArr[1] + "@";
                new DataAccess.ModifyData().InsertMessageForward(pkId, useritemArr[0], 0);
            }

            // Splitting "heading\rAnn\rBob\r" on backslash gives ["heading", "rAnn", "rBob", "r"].
            // Dropping the first and last element leaves one piece per recipient, and Substring(1)
            // strips the leading 'r', so two recipients give realstr ["Ann", "Bob"]. A name
            // containing a backslash would shift these pieces.
            string[] arrtemp = selectstr.Split('\\');
            int realstrlength = arrtemp.Length - 2;
            string[] realstr = new string[realstrlength];
            for (int i = 1; i <= realstrlength; i++)
            {
                arrtemp[i] = arrtemp[i].Substring(1);
                realstr[i - 1] = arrtemp[i];
            }

            // Elapsed time from 1970-01-01 to local now, converted to whole milliseconds.
            TimeSpan ts = DateTime.Now - Convert.ToDateTime("1970 - 1 - 1");
            TimeMillis = Convert.ToInt64(ts.TotalMilliseconds);

            // For a count of 1500 the token is MD5(prefix + "1500") in hex followed by "1500".
            md5TimeTick = FormsAuthentication.HashPasswordForStoringInConfigFile("YOUR_MESSAGE_SERVICE_KEY" + TimeMillis, "MD5") + TimeMillis;

            // Only these class ids also send through MessageService; for any other class, the
            // forward rows are the only output.
            if (BigClassId == 266525 || BigClassId == 266494 || BigClassId == 266495 || BigClassId == 266496 || BigClassId == 266497 || BigClassId == 266498 || BigClassId == 266499 || BigClassId == 266500 || BigClassId == 266596)
            {
                MessageService ms = new MessageService();
                ms.sendMessage(UserName, realstr, TitleTextBox.Text, ContentTextBox.Text, 8, 3, md5TimeTick);
            }

            // More than one element means at least one '|' was present. An empty field splits into
            // one empty element, so the user is asked to choose someone.
            if (userArr.Length > 1)
            {
                this.alert(selectstr);
                // Redirects to the auditing list when either id is zero, and otherwise to the
                // manage list for this class and menu.
                if (this.BigClassId == 0 || this.menuId == 0)
                {
                    Response.Write("<script>window.location.href=\"AuditingMessageBoard.aspx\"</script>");
                }
                else
                {
                    Response.Write("<script>window.location.href=\"managemessageBoard.aspx?type=" + this.BigClassId + "&menuId=" + this.MenuId + "\"</script>");
                }
            }
            else
                this.alert("请选择一个用户");
        }
        #endregion

        #region 编辑及编辑时页面数据绑定
        /// <summary>
        /// Loads the message by PkId, filtered by GradeId and backGateId. The form is filled only
        /// when exactly one row returns; otherwise it keeps the values set by init.
        /// </summary>
        private void EditMessageBoard()
        {
            #region   数据初始化

            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet ds = new DataSet();
            ds = gd.MessageBoardByPkId(PkId, GradeId, backGateId);
            if (ds.Tables["table"].Rows.Count == 1)
            {
                DataRow dr = ds.Tables["table"].Rows[0];

                dropDown(grade, dr["gradeId"].ToString());
                // The stored gate value is used as a list position, so it must be a valid index in
                // gate, or the assignment throws.
                gate.SelectedIndex = Convert.ToInt32(dr["gate"]);
                AuthorTextBox.Text = dr["author"].ToString();

                Sex.SelectedValue = dr["sex"].ToString();
                TelTextBox.Text = dr["tel"].ToString();
                EmailTextBox.Text = dr["email"].ToString();
                HomePageTextBox.Text = dr["homePage"].ToString();
                TitleTextBox.Text = dr["title"].ToString();
                ContentTextBox.Text = dr["Content"].ToString();
                ReContentTextBox.Text = dr["reContent"].ToString();
                updateTime = dr["updateTime"].ToString();

                // Flags are stored as "1"; any other value leaves the box as it was.
                if (dr["isTop"].ToString() == "1")
                {
                    isTop.Checked = true;
                }
                if (dr["isSecrecy"].ToString() == "1")
                {
                    IsSecrecy.Checked = true;
                }

                IpLabel.Text = "留言者IP：" + dr["updateIp"].ToString();

            }
            #endregion   数据初始化 完成


        }
        #endregion   编辑及编辑时页面数据绑定 完成

        #region 属性


        /// <summary>
        /// Reads the first query value by position, not by name; it throws when the query is empty
        /// or the value is not numeric.
        /// </summary>
        private int BigClassId
        {
            get
            {
                return Convert.ToInt32(Request.QueryString[0]);
            }
        }

        /// <summary>
        /// Reads the second query value by position, falling back to 0 when it is missing or not
        /// numeric.
        /// </summary>
        private int MenuId
        {
            get
            {
                try
                {
                    return Convert.ToInt32(Request.QueryString[1]);
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// A missing pkId gives 0; a value that is present but not numeric still throws.
        /// </summary>
        private int PkId
        {
            get
            {
                if (Request.QueryString["pkId"] != null)
                {
                    return Convert.ToInt32(Request.QueryString["pkId"]);
                }
                return 0;
            }
        }

        public int IsAskAnswer
        {
            get
            {
                if (Request.QueryString["IsAskAnswer"] != null)
                {
                    return Convert.ToInt32(Request.QueryString["IsAskAnswer"]);
                }
                return 0;
            }
        }

        private int GradePkId
        {
            get
            {
                return 1;
            }

        }

        /// <summary>
        /// Looks up the menu by MenuId and returns its gate column, or 0 when no row exists or the
        /// value does not parse.
        /// </summary>
        private int Gate
        {
            get
            {
                DataSet ds = new DataAccess.GetData().MenuById(MenuId);

                try
                {
                    return Convert.ToInt32(ds.Tables["table"].Rows[0]["gate"].ToString());
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Returns 0 when the applicable auditing parameter is "1" and 1 otherwise. Anonymous users
        /// (UserId 0) use the anonymous parameter, and signed-in users use the registered one.
        /// </summary>
        private int Checked
        {
            get
            {
                DataSet ds = new DataAccess.GetData().GetSiteparaData("messageBoard");
                string IsAnonymityAuditing = "", IsRegisterAuditing = "";

                foreach (DataRow dr in ds.Tables["table"].Rows)
                {
                    switch (dr["pcode"].ToString().ToLower())
                    {
                        case "isanonymityauditing":
                            IsAnonymityAuditing = dr["pvalue"].ToString();
                            break;
                        case "isregisterauditing":
                            IsRegisterAuditing = dr["pvalue"].ToString();
                            break;
                        default:
                            break;
                    }
                }
                if (this.UserId == 0)
                {
                    if (IsAnonymityAuditing == "1")
                    {
                        return 0;
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    if (IsRegisterAuditing == "1")
                    {
                        return 0;
                    }
                    else
                    {
                        return 1;
                    }
                }
            }
        }


        /// <summary>
        /// Returns the user row only when the name matches exactly one user and the stored email
        /// equals the given one by ordinal comparison; otherwise it returns null.
        /// </summary>
        private DataRow IsUser(string name, string email)
        {
            DataSet ds = new DataAccess.GetData().UsersByName(name);
            if (ds.Tables["table"].Rows.Count == 1)
            {
                string tempemail = ds.Tables["table"].Rows[0]["email"].ToString();
                if (tempemail == email)
                {
                    return ds.Tables["table"].Rows[0];
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// True when at least one module assignment exists for this user and MenuId. Every read
        /// queries the data layer again, so Page_Load and Save_Click each do a fresh check.
        /// </summary>
        private bool IsManage
        {
            get
            {
                DataSet ds = new DataAccess.GetData().ModuleAssignByUsersIdAndMenuId(this.UserId, this.MenuId);
                if (ds.Tables["table"].Rows.Count == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        #endregion   属性 完成
    }
}
