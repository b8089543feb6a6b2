/*
 * Renders the vote results for the survey questions of one class as HTML tables. Init loads the
 * questions using the bigClassPkId request value, binds them to QuestionList and fills each item's
 * show label. ShowResult appends one row per option, with its vote count and a percentage bar. The
 * id is kept in a field so the ViewCake button can pass it on when redirecting to the cake view.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Web
{
    public partial class WebResearResultPole : System.Web.UI.Page
    {
        /// <summary>
        /// Set by Init on every load, including postbacks, so a click handler that runs later in
        /// the page cycle can read it.
        /// </summary>
        protected int bigClassId;
        protected void Page_Load(object sender, EventArgs e)
        {
            Init();
        }
        protected void Init()
        {
            // The counter i walks the rows in step with the DataList items, which relies on the
            // binding producing one item per row, in row order.
            int i = 0;
            // A missing bigClassPkId makes ToString throw, and a non-numeric one makes
            // Convert.ToInt32 throw.
            bigClassId = Convert.ToInt32(Request["bigClassPkId"].ToString());
            DataAccess.GetData get = new DataAccess.GetData();
            DataSet ds = get.WebResearQuestionByBigClassId(bigClassId);
            this.QuestionList.DataSource = ds;
            this.QuestionList.DataBind();
            foreach (DataListItem item in QuestionList.Items)
            {
                // Questions whose optionsType is 3 get no results table, but the counter still
                // advances so it stays aligned with the items.
                if (ds.Tables["table"].Rows[i]["optionsType"].ToString() == "3")
                {
                    //content
                    i++;
                }
                else
                {
                    Label contents = (Label)item.FindControl("show");
                    //optins
                    contents.Text = "<table class=\"nsy-questionList\" cellpadding=\"0\" cellspacing=\"0\" >" +
                        "<tr><td><h2 class=\"nsy-questionName\"><b>问题</b>：" +
                        ds.Tables["table"].Rows[i]["questionName"].ToString() +
                        "</h2></td></tr><tr><td><p class=\"nsy-result\">投票结果：</p>" +
                        "</td></tr><tr><td><table class=\"nsy-data\" width=\"700\" " +
                        "cellpadding=\"0\" cellspacing=\"0\" ><thead><tr>" +
                        "<th width=\"10\"></th><th>选项</th><th align=\"center\">票数</th>" +
                        "<th width=\"200\">比例</th></tr></thead><tbody>";
                    // The header is written first, ShowResult appends the option rows, and the
                    // closing tags come after, so these three steps must stay in this order.
                    ShowResult(contents, Convert.ToInt32(ds.Tables["table"].Rows[i]["pkId"].ToString()));
                    i++;
                    contents.Text += "</tbody></table></td></tr></table>";
                }

            }
        }
        protected void ShowResult(Label show, int pkId)
        {
            DataAccess.GetData get = new DataAccess.GetData();
            DataSet optionscount = get.WebResearOptionsByBigClassId(pkId);
            Double[] result = new Double[optionscount.Tables["table"].Rows.Count];
            Double[] counter = new Double[optionscount.Tables["table"].Rows.Count];
            int i = 0;
            int total = 0;
            // Works in two passes: the first sums the counts into total, and the second turns each
            // count into a percentage of that total.
            foreach (DataRow dr in optionscount.Tables["table"].Rows)
            {
                counter[i] = Convert.ToDouble(dr["counter"].ToString());
                // Counts are cast to int when summed, so any fractional part of a counter value is
                // left out of the total.
                total = total + (int)counter[i];
                i++;
            }
            // With no votes, total becomes 1, which avoids dividing by zero and shows every option
            // at 0%.
            if (total == 0)
            {
                total = total + 1;
            }
            i = 0;
            foreach (DataRow dr in optionscount.Tables["table"].Rows)
            {
                // For example, counts 3 and 1 give a total of 4, so 75 and 25. The bar width uses
                // the full double while the label truncates it, so 2 of 3 votes gives a width of
                // about 66.67% and a label of 66%.
                result[i] = (counter[i] / total) * 100;
                show.Text = show.Text + "<tr><td class=\"nsy-num\">" + (i + 1) + "</td><td>" +
                    "<span class=\"nsy-optionsName\">" + dr["optionsName"].ToString() +
                    "</span></td><td class=\"nsy-note\" align=\"center\">" + Convert.ToInt32(counter[i]) +
                    "</td><td><div class=\"nsy-progress\"><div class=\"nsy-progress-bar\"" +
                    "style=\"width:" + result[i] + "%\"></div></div>" +
                    "<span class=\"nsy-progress-num\">" + (int)result[i] + "%</span></td></td></tr>";
                i++;
            }
        }

        protected void ViewCake_Click(object sender, EventArgs e)
        {
            // The id is placed both in session and in the query string of the redirect.
            Session["WebResearBigClassPkId"] = bigClassId;
            Response.Redirect("../Wpet/WebResearResultCakeView.aspx?bigClassPkId=" + bigClassId);
        }
    }
}
