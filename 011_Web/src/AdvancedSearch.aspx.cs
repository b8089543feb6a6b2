/*
 * Runs an advanced news search page. On first load it fills the category drop-down for a column id
 * taken from the query string. On search it cleans the typed text and dates and points an inline
 * frame at the result page, with those values as query parameters. The category list comes from a
 * pipe-separated option row when the data layer returns one, and otherwise from the general column
 * table filtered to news-style codes. Only first load builds the list, and the end-date box is
 * preset to today.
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

namespace Web
{
    public class AdvancedSearch : User.UserPageBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.DropDownList type;
        protected System.Web.UI.WebControls.DropDownList newsType;
        protected System.Web.UI.WebControls.TextBox content;
        protected System.Web.UI.WebControls.TextBox txtBegintime;
        protected System.Web.UI.WebControls.TextBox txtEndtime;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.HtmlControls.HtmlGenericControl frame1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                init();
            }
        }
        private void init()
        {
            int bigClassId = 0;
            try
            {
                // A missing bigClassId makes ToString throw on null, and a non-numeric one makes
                // Convert throw. In either case the catch falls back to 154 for the option lookup.
                bigClassId = Convert.ToInt32(Request.QueryString["bigClassId"].ToString());
            }
            catch
            {
                bigClassId = 154;
            }

            this.txtEndtime.Text = DateTime.Now.ToString("yyyy-MM-dd");

            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet bcds = new DataSet();
            bcds = gd.searchOptions(bigClassId);
            
            if (bcds.Tables[0].Rows.Count > 0)
            {
                // Both columns are split on '|' and read in parallel, so value[i] is the value for
                // options[i]. OptionsValue needs at least as many segments as the loop reaches in
                // OptionsName.
                string[] options = bcds.Tables[0].Rows[0]["OptionsName"].ToString().Split('|');
                string[] value = bcds.Tables[0].Rows[0]["OptionsValue"].ToString().Split('|');

                newsType.Items.Clear();
                ListItem li = new ListItem();
                li.Text = "全部类别";
                li.Value = "0";
                li.Selected = true;
                newsType.Items.Insert(0, li);
                // The loop starts at 1 and stops before the last segment, so the first and last
                // pieces are skipped. For example, '|Sports|Tech|' splits into '', 'Sports',
                // 'Tech', '' and yields Sports and Tech at positions 1 and 2, after the value-0
                // item at 0.
                for (int i = 1; i < options.Length - 1; i++)
                {
                    ListItem li2 = new ListItem();
                    li2.Text = options[i];
                    li2.Value = value[i];
                    newsType.Items.Insert(i, li2);
                }
            }
            else
            {
                DataAccess.GetData gd2 = new DataAccess.GetData();
                DataSet bcds2 = new DataSet();
                bcds2 = gd2.BigClass();

                DataView dv = new DataView();
                dv.Table = bcds2.Tables["table"];
                dv.RowFilter = "code='news' or code='medianews' or code='picnews' or code='picnews1' or code='picnews2' or code='scrollpicnews' or code = 'scrollflashnews' or code='gameTitleList' or code='gamePicList' or code='gameList' or code='todayInHistory'";
                newsType.DataSource = dv;
                newsType.DataBind();

                // The value-0 entry is inserted after DataBind because binding replaces the item
                // list and would otherwise remove it.
                ListItem li = new ListItem();
                li.Text = "全部类别";
                li.Value = "0";
                li.Selected = true;
                newsType.Items.Insert(0, li);
            }
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            int bigClassId = 0;
            try
            {
                // Here a missing or bad id falls back to 0, not the 154 used when building the
                // list, so the result URL then carries bigclassId=0.
                bigClassId = Convert.ToInt32(Request.QueryString["bigClassId"].ToString());
            }
            catch
            {
                bigClassId = 0;
            }

            string ForbidWord = "";
            // Each input is HTML-encoded first and then passed through both filters. Because of
            // this order, the filters see encoded text; for example, '<' has already become
            // '&lt;'.
            string content = System.Web.HttpUtility.HtmlEncode(this.content.Text.Trim());
            content = Common.DataSecurity.FilterBadChar(content);
            content = Common.DataSecurity.FilterSqlKeyword(content);
            string sdate = System.Web.HttpUtility.HtmlEncode(this.txtBegintime.Text.Trim());
            sdate = Common.DataSecurity.FilterBadChar(sdate);
            sdate = Common.DataSecurity.FilterSqlKeyword(sdate);
            string edate = System.Web.HttpUtility.HtmlEncode(this.txtEndtime.Text.Trim());
            edate = Common.DataSecurity.FilterBadChar(edate);
            edate = Common.DataSecurity.FilterSqlKeyword(edate);
            
            // The empty check runs after filtering, so input that the filters reduce to nothing is
            // also refused.
            if (content == "")
            {
                alert("检测到搜索内容为空，请重新输入搜索内容！");
                return;
            }
            // ProcessSqlStr returns false on a forbidden term and fills ForbidWord through the ref
            // parameter, which the message then shows.
            if (!Common.DataSecurity.ProcessSqlStr(content, ref ForbidWord))
            {
                alert("检测到搜索内容中包含非法字符“" + ForbidWord + "”，请重新输入搜索内容！");
                return;
            }
            // No redirect happens: the search runs inside frame1, whose src is replaced with the
            // result page and every filter value, so the form stays on screen.
            frame1.Attributes["src"] = "searchResult.aspx?bigclassId="+bigClassId.ToString()+"&searchType="
                            + type.SelectedValue.ToString() + "&newsType=" + newsType.SelectedValue.Trim() + "&content=" + content + "&sdate=" + sdate + "&edate=" + edate;
             
        }
    }
}
