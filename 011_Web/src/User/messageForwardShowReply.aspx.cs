/*
 * Admin page that lists message-board entries forwarded to one account for a big class. The user
 * can set each entry's approval, secrecy, grade, top flag and display position, or delete it.
 * Access to the list depends on the authority query value matching an MD5 hash of a fixed prefix
 * plus bigClassId, computed with FormsAuthentication.HashPasswordForStoringInConfigFile. Page_Load
 * binds the grid once, and newsGridDataBind fetches and filters the rows. save_Click applies
 * saveRow or delRow to each grid row, then writes a log entry and redirects to the same URL.
 */
using System;
using System.Configuration;
using System.Data;
using DataAccess;
using System.Web;
using System.Web.Security;
using System.Web.UI.WebControls;
using Common;

namespace Web.User
{
    public class messageForwardShowReply : UserPageBase
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.HyperLink IsReply;
        protected System.Web.UI.WebControls.HyperLink NoReply;
        protected System.Web.UI.WebControls.DataGrid newsGrid;

        /// <summary>
        /// Only when the query has exactly 2, 3 or 5 keys is the first query value, taken by
        /// position, read as the id; any other count gives 0. A non-numeric first value throws
        /// FormatException.
        /// </summary>
        protected int bigClassId
        {
            get
            {
                if (this.Request.QueryString.Count == 2 || this.Request.QueryString.Count == 3 || this.Request.QueryString.Count == 5)
                {
                    return Convert.ToInt32(this.Request.QueryString[0]);
                }
                else
                {
                    return 0;
                }
            }
        }
        private string currentUrl
        {
            get
            {
                return this.PathPrefix + "user/manageMessageBoard.aspx?bigClassId=" + this.bigClassId + "&menuId=" + this.menuId;
            }
        }


        private bool _IsForward = false;
        public bool IsForward
        {
            get
            {
                return _IsForward;
            }
            set { _IsForward = value; }
        }
        /// <summary>
        /// The QueryString indexer returns null for a missing key, so ToString throws and the catch
        /// returns an empty string.
        /// </summary>
        public string Authority
        {
            get
            {
                try
                {
                    return this.Request.QueryString["authority"].ToString();
                }
                catch
                {
                    return "";
                }
            }
        }
        public string AccountName
        {
            get
            {
                try
                {
                    return this.Request.QueryString["accountName"].ToString();
                }
                catch
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// A missing or non-numeric userId ends in the catch and yields 0.
        /// </summary>
        public int AccountID
        {
            get
            {
                try
                {
                    return Convert.ToInt32(this.Request.QueryString["userId"].ToString());
                }
                catch
                {
                    return 0;
                }
            }
        }

        public System.Data.DataView dv;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
                // Binds only on the first request. Later postbacks rely on view state and the
                // handlers below.
                if (this.bigClassId != 0 || this.Authority == FormsAuthentication.HashPasswordForStoringInConfigFile("hasEditRightsOn" + this.bigClassId, "MD5"))
                {
                    this.newsGridDataBind();
                    Session["AccountId"] = AccountID;
                }  
            }
        }

        private void newsGridDataBind()
        {
            // IsReply points to messageForwardShow.aspx with the same query string, and NoReply
            // points back to the current URL.
            this.IsReply.NavigateUrl = "messageForwardShow.aspx?" + this.Request.QueryString.ToString();
            this.NoReply.NavigateUrl = this.Request.Url.ToString();
            try
            {
                // A missing or non-boolean IsForward setting is ignored, leaving the value false.
                IsForward = bool.Parse(ConfigurationSettings.AppSettings["IsForward"].ToString());
            }
            catch
            { }


            System.Data.DataSet myDataSet = new DataSet();
            System.Data.DataSet IsBackGuestBooK = new DataSet();
            DataAccess.GetData ga = new DataAccess.GetData();

            // Only a matching authority replaces the empty DataSet with fetched rows. The fetch
            // uses GradeId and backGateId from the base page and the account name from the query.
            if (this.Authority == FormsAuthentication.HashPasswordForStoringInConfigFile("hasEditRightsOn" + this.bigClassId, "MD5"))
            {
                myDataSet = ga.MessageBoardByBigClassIdAndForwardUser(this.GradeId, this.backGateId, this.bigClassId, 1, 10000000, AccountName,1);
            }
         
            DataView myDataView = myDataSet.Tables["table"].DefaultView;
            // Edits made through the DataView go into the underlying rows before binding, so the
            // grid shows filtered text. reContent is replaced by a yes/no marker that shows
            // whether any reply text exists.
            foreach (DataRowView myDataRowView in myDataView)
            {
                myDataRowView["title"] = FilterJavaScript(myDataRowView["title"].ToString());
                myDataRowView["author"] = FilterJavaScript(myDataRowView["author"].ToString());
                myDataRowView["tel"] = FilterJavaScript(myDataRowView["tel"].ToString());
                myDataRowView["homePage"] = FilterJavaScript(myDataRowView["homePage"].ToString());
                myDataRowView["content"] = FilterJavaScript(myDataRowView["content"].ToString());
                myDataRowView["reContent"] = FilterJavaScript(myDataRowView["reContent"].ToString());
                if (myDataRowView["reContent"].ToString() == "")
                {
                    myDataRowView["reContent"] = "否";
                }
                else
                {
                    myDataRowView["reContent"] = "是";
                }
                myDataRowView["userName"] = FilterJavaScript(myDataRowView["userName"].ToString());
            }
            this.newsGrid.DataSource = myDataView;
            this.newsGrid.DataBind();
            //截取标题start
            foreach (System.Web.UI.WebControls.DataGridItem item in this.newsGrid.Items)
            {
                ((HyperLink)item.FindControl("intactTitle")).ToolTip = ((HyperLink)item.FindControl("intactTitle")).Text;
                // Titles longer than 20 characters are cut to their first 19 characters plus
                // "...", while the full text stays in the tooltip. For example, a 25-character
                // title shows 19 characters and the ellipsis.
                if (((HyperLink)item.FindControl("intactTitle")).Text.Length > 20)
                {
                    ((HyperLink)item.FindControl("intactTitle")).Text = ((HyperLink)item.FindControl("intactTitle")).Text.Substring(0, 19) + "...";
                }
            }
            //截取标题end
        }

        /// <summary>
        /// Attaches the ItemCommand handler during Init so it is in place on every request,
        /// including postbacks.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            this.InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.newsGrid.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.newsGrid_ItemCommand);
        }

        /// <summary>
        /// For non-pager items the first cell holds the row's pkId, and a "reply" command redirects
        /// to the reply page. For pager items the clicked LinkButton's text is a 1-based page
        /// number, so clicking "3" sets CurrentPageIndex to 2 before the grid is bound again.
        /// </summary>
        private void newsGrid_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            int pkId = 0;
            if (e.Item.ItemType != System.Web.UI.WebControls.ListItemType.Pager)
            {
                pkId = Convert.ToInt32(e.Item.Cells[0].Text);
                string commandName = e.CommandName;
                string str;
                if (commandName != null && commandName =="reply")
                {
                    // Keeps the current query string in Session so the reply page can return here.
                    Session["backUrl"] = Request.QueryString.ToString();
                    str = this.PathPrefix + "Customize/torsanex/replymessage.aspx?bigClassId=" + this.bigClassId + "&menuId=" + this.menuId + "&pkId=" + pkId + "&authority=" + this.Authority;
                    if (this.Authority == FormsAuthentication.HashPasswordForStoringInConfigFile("hasEditRightsOn" + this.bigClassId, "MD5"))
                    {
                        str = str + "&authority=" + FormsAuthentication.HashPasswordForStoringInConfigFile("hasEditRightsOn" + this.bigClassId, "MD5");
                    }
                    Session["edit"] = true;
                }
                else
                {
                    str = "";
                }
                this.Response.Redirect(str);
                return;
            }
            this.newsGrid.CurrentPageIndex = (Convert.ToInt32(((System.Web.UI.WebControls.LinkButton)e.CommandSource).Text.ToString()) - 1);
            this.newsGridDataBind();
        }

        private void newsGrid_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
        }

        /// <summary>
        /// Deletes rows whose "del" box is checked and gathers their titles, separated by
        /// &lt;br&gt;, for the log. Every unchecked row has its five dropdown values saved, whether
        /// or not they changed. The final redirect to the same URL reloads the page as a fresh
        /// request, so the grid is rebound from the database.
        /// </summary>
        protected void save_Click(object sender, System.EventArgs e)
        {
            int j, pass, gate, grade, isSecrecy;
            string str="";
			int isTop;
            bool isChacked;
            string title;
            foreach (System.Web.UI.WebControls.DataGridItem di in this.newsGrid.Items)
            {
                isChacked = ((CheckBox)di.FindControl("del")).Checked;
                j = Convert.ToInt32(di.Cells[0].Text);
                // This is the displayed text, so a title cut to 19 characters plus "..." is what
                // reaches the log.
                title = ((HyperLink)di.FindControl("intactTitle")).Text;
                if (!isChacked)
                {
                    pass = Convert.ToInt32(((DropDownList)di.FindControl("pass")).SelectedItem.Value);
                    //是否保密
                    isSecrecy = Convert.ToInt32(((DropDownList)di.FindControl("isSecrecy")).SelectedItem.Value);
                    //级别
                    grade = Convert.ToInt32(((DropDownList)di.FindControl("gradeDrop")).SelectedItem.Value);
					//是否置顶
					isTop = Convert.ToInt32(((DropDownList)di.FindControl("isTop")).SelectedItem.Value);
					//显示位置
					gate=Convert.ToInt32(((DropDownList)di.FindControl("gate")).SelectedItem.Value);
					saveRow(j,isSecrecy,pass,grade,isTop,gate);
				}
                else
                {
                    delRow(j);
					str+="<br>"+title;
				}
            }
            SetOperationLog("留言本管理：保存删除","操作成功","保存删除："+str,1);
			string url=this.Request.Url.ToString();
			Response.Redirect (url);
        }

        /// <summary>
        /// Loads the row by pkId with GradeId and backGateId, overwrites five columns and passes
        /// the row to ModifyData.MessageBoard. Rows[0] throws when no row comes back.
        /// </summary>
        private void saveRow(int pkId, int isSecrecy, int pass, int grade,int isTop,int gate)
        {
            DataAccess.GetData ga = new DataAccess.GetData();
            DataSet myDataSet = new DataSet();
            myDataSet = ga.MessageBoardByPkId(pkId, GradeId,backGateId);
            System.Data.DataRow myDataRow;
            myDataRow = myDataSet.Tables["table"].Rows[0];
            myDataRow["isSecrecy"] = isSecrecy;
            myDataRow["checked"] = pass;
            myDataRow["gradeId"] = grade;
            myDataRow["isTop"] = isTop;
            myDataRow["gate"] = gate;
            DataAccess.ModifyData m = new DataAccess.ModifyData();
            m.MessageBoard(myDataRow);
        }

        /// <summary>
        /// Reads the content before DeleteData removes the record, then passes that saved content
        /// to DelRubbishFile.delRubbishFiles.
        /// </summary>
        private void delRow(int pkId)
        {
            DataAccess.GetData ga = new DataAccess.GetData();
            DataSet myDataSet = new DataSet();
            myDataSet = ga.MessageBoardByPkId(pkId, GradeId,GateId);
            System.Data.DataRow myDataRow;
            myDataRow = myDataSet.Tables["table"].Rows[0];
            string content = myDataRow["content"].ToString();
            DataAccess.DeleteData d = new DataAccess.DeleteData();
            d.MessageBoard(pkId);
            DelRubbishFile.delRubbishFiles(content);
        }
    }
}
