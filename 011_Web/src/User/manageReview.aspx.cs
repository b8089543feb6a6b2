/*
 * Lets a user with audit rights manage the comments on one news item. The item's id comes from the
 * first query parameter and is kept in view state across postbacks. Page_Load checks that some
 * menu of the item's class grants CanAudit, then loads the comments through pageNavi, closing the
 * window if there are none. Grid commands load a comment into the edit box, delete it, or save its
 * pass value, and save_Click writes the edited text back with an edit marker. Each change is
 * recorded in the operation log.
 */
namespace Web.User
{
    using System;
    using System.Data;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class manageReview : UserPageBase
    {
        protected GridView GridView1;
        protected Button save;
        protected TextBox content;
        protected Module.pageNavi pageNavi;

        private void bindData(int currentPage)
        {
            // 0x7fffffff is int.MaxValue, passed as the second argument. The returned string
            // becomes pageNavi's query.
            string query = new DataAccess.GetData().ReviewByNewsId(this.newsId, 0x7fffffff);
            this.pageNavi.query = query;
            this.pageNavi.currentPage = currentPage;
            this.pageNavi.bind();
            DataTable dtRecords = this.pageNavi.dtRecords;
            // With no comments, scripts show an alert and close the window, and Response.End stops
            // the rest of the page.
            if (dtRecords.Rows.Count == 0)
            {
                string script = "<script>alert('本条信息目前没有评论！');</script>";
                base.Response.Write(script);
                script = "<script>window.close();</script>";
                base.Response.Write(script);
                base.Response.End();
            }
        }

        private bool CheckNews(int newsid, int userid)
        {
            DataAccess.GetData data = new DataAccess.GetData();
            DataAccess.GetData data2 = new DataAccess.GetData();
            // False is returned if the news item is not found. Otherwise each menu of the item's
            // bigClassId is checked, and the first one whose purview data exists and has CanAudit
            // grants access.
            DataTable table = data.NewsByPkId(this.newsId, 0x7fffffff, base.backGateId).Tables[0];
            if (table.Rows.Count == 0)
            {
                return false;
            }
            DataTable table2 = data2.MenuByBigClassId(Convert.ToInt32(table.Rows[0]["bigClassId"])).Tables[0];
            for (int i = 0; i < table2.Rows.Count; i++)
            {
                int menuId = Convert.ToInt32(table2.Rows[i]["pkId"]);
                PurviewData data3 = base.GetMenuPurviewData(menuId);
                if ((data3 != null) && data3.CanAudit)
                {
                    return true;
                }
            }
            return false;
        }

        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            int pkId;
            string str;
            string[] strArray;
            switch (e.CommandName)
            {
                case "editt":
                    // CommandArgument is split on '&': the part before it is the comment's pkId
                    // and the part after is its text, so 12&Nice gives id 12 and the text Nice.
                    // Any later '&' cuts the text at that point.
                    strArray = e.CommandArgument.ToString().Split(new char[] { '&' });
                    pkId = Convert.ToInt32(strArray[0]);
                    // The id is kept in view state so save_Click knows which comment to update on
                    // the next postback.
                    this.ViewState["pkId"] = pkId;
                    str = strArray[1];
                    this.content.Text = base.Server.HtmlDecode(str);
                    this.save.Enabled = true;
                    return;

                case "del":
                    str = e.CommandArgument.ToString();
                    strArray = str.Split(new char[] { '&' });
                    pkId = Convert.ToInt32(strArray[0]);
                    string str2 = strArray[1];
                    // The log entry is written only when delRow reports success; the list is
                    // rebound either way.
                    if (DataAccess.DeleteData.delRow(pkId, "review", "pkid"))
                    {
                        base.SetOperationLog("评论管理：删除评论", "操作成功", "删除评论：" + str2 + "---对应新闻ID：" + this.newsId, 1);
                    }
                    this.bindData(this.pageNavi.currentPage);
                    return;

                case "saveCheck":
                {
                    int num2 = Convert.ToInt32(e.CommandArgument.ToString());
                    // The dropdown is found through the button's row: the button's parent is the
                    // cell, and the cell's parent is the GridViewRow.
                    GridViewRow namingContainer = (GridViewRow) ((Control) e.CommandSource).Parent.Parent;
                    int pass = Convert.ToInt32(((DropDownList) namingContainer.FindControl("pass")).SelectedItem.Value);
                    this.saveRow(num2, pass);
                    return;
                }
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            Common.DelRubbishFile.delRubbishFiles();
            if (!base.IsPostBack)
            {
                // newsId is set only on first load and is read back from view state on postbacks.
                this.newsId = Convert.ToInt32(base.Request.QueryString[0]);
                if (!this.CheckNews(this.newsId, base.UserId))
                {
                    base.alert("对不起,您无权查看此信息的评论!");
                    base.Response.Write("<script>window.close();</script>");
                    base.Response.End();
                }
                else
                {
                    this.bindData(base.currentPageIndex);
                }
            }
        }

        protected void save_Click(object sender, EventArgs e)
        {
            // This relies on the pkId stored by the editt command. Without it, ViewState["pkId"]
            // is null and ToString throws.
            DataSet set = new DataAccess.GetData().ReviewByPkId(Convert.ToInt32(this.ViewState["pkId"].ToString()), 0x7fffffff);
            DataRow row = set.Tables["table"].Rows[0];
            string str = this.content.Text.Trim();
            // The marker is added on every save, and the IP address and update time are
            // overwritten.
            row["content"] = str + "[此评论已被编辑过！]";
            row["updateTime"] = DateTime.Now;
            row["ipAddress"] = base.Request.UserHostAddress.ToString();
            DataAccess.ModifyData.updateRow(row, "review", "pkId");
            // The save button stays disabled until another comment is chosen for editing.
            this.save.Enabled = false;
            this.content.Text = null;
            base.SetOperationLog("评论管理：编辑评论内容", "操作成功", "编辑评论内容：" + row["content"].ToString() + "---对应新闻ID：" + this.newsId, 1);
            this.bindData(this.pageNavi.currentPage);
        }

        private void saveRow(int pkId, int pass)
        {
            DataAccess.GetData data = new DataAccess.GetData();
            DataSet set = data.ReviewByPkId(pkId, 0x7fffffff);
            DataRow row = set.Tables["table"].Rows[0];
            // The pass value chosen in the row's dropdown is written back to the stored row.
            row["passed"] = pass;
            DataAccess.ModifyData.updateRow(row, "review", "pkId");
            base.SetOperationLog("评论管理：保存审核", "操作成功", "保存审核：" + row["content"].ToString() + "---对应新闻ID：" + this.newsId, 1);
        }

        private int newsId
        {
            get
            {
                // Convert.ToInt32 of a missing view-state entry gives 0.
                return Convert.ToInt32(this.ViewState["newsId"]);
            }
            set
            {
                this.ViewState["newsId"] = value;
            }
        }
    }
}
