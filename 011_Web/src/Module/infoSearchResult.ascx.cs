/*
 * Shows a visitor's search results in a paged, sortable grid. The query's pieces come from request
 * cookies, partly decrypted with the des helper, and are joined into one select statement run with
 * parameters @p0, @p1, .... GetInfoSearchParams must run before SelectResult, since it fills the
 * condition, parameter and format fields that the query and row styling read. Only the sort column
 * and direction are kept across postbacks, so each page change or sort re-reads the cookies and
 * reruns the query.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using DataAccess;

namespace Web.Module
{
    public class infoSearchResult : ModuleBase
    {
        string condition;
        string result;
        string menuname;
        int layoutTemplateId;
        /// <summary>
        /// One row per comma-separated format entry with seven slots: 1 width in px, 2 white-space,
        /// 3 color, 4 background color, 5 font size, 6 link kind. It is null when the cookie could
        /// not be read or parsed, which turns row styling off.
        /// </summary>
        string[,] resultformat;
        SqlParameter[] conditionParams;

        protected GridView SearchResult;
        protected Label SearchResultLable;

        protected void Page_Load(object sender, EventArgs e)
        {
            // On postbacks the paging and sorting handlers do the rebinding.
            if (!Page.IsPostBack)
            {
                ResultDataBind();
            }
        }

        //绑定搜索结果
        private void ResultDataBind()
        {
            // Only this cookie is tested; GetInfoSearchParams reads the other cookies without a
            // check.
            if (Request.Cookies["condition"] == null)
            {
                // opened without a visitor's query (no cookies): nothing is found
                SearchResultLable.Visible = true;
                SearchResult.Visible = false;
                return;
            }
            GetInfoSearchParams();
            //设置每页纪录数量
            SearchResult.PageSize = Common.Config.pageSize;
            //得到搜索结果
            DataTable SearchResultTable = SelectResult(condition);

            //无结果时显示无结果，否则隐藏无结果
            if (SearchResultTable == null || SearchResultTable.Rows.Count == 0)
            {
                SearchResultLable.Visible = true;
                SearchResult.Visible = false;
                if (SearchResultTable != null)
                {
                    SearchResultTable.Dispose();
                }
                return;
            }

            /*获取排序参数*/
            string sortExpression;
            string sortDirection;
            // On a first visit the ViewState entries are null, so ToString throws and the catch
            // supplies defaults; an empty expression applies no sort.
            try
            {
                //参数存于ViewState中
                sortExpression = ViewState["sortExpression"].ToString();
                sortDirection = ViewState["sortDirection"].ToString();
            }
            catch
            {
                //第一次访问
                sortDirection = "Ascending";
                sortExpression = "";
            }
            if (sortExpression != "")
            {
                // The grid binds through the table's DefaultView, so expression Name with
                // direction desc sorts by Name desc.
                SearchResultTable.DefaultView.Sort = sortExpression + " " + sortDirection;
            }

            //查询结果集赋给数据控件
            SearchResult.DataSource = SearchResultTable;
            SearchResult.DataBind();

        }
        //查询搜索结果
        private DataTable SelectResult(string sqlStr)
        {
            DataSet ds;
            try
            {
                ds = operateSql.ExecuteDataSet(operateSql.SQLCON, CommandType.Text, sqlStr, conditionParams, "table0");
            }
            catch
            {
                // ResultDataBind shows a failed query the same way as an empty result.
                ds = null;
            }
            return ds == null ? null : ds.Tables[0];

        }
        //取得查询条件
        protected void GetInfoSearchParams()
        {
            SystemFramework.des des = new SystemFramework.des();
            // Cookie values are trimmed, URL-decoded, then decrypted; only the condition also
            // passes through CheckCondition.
            condition = CheckCondition(des.Decrypto(HttpUtility.UrlDecode(Request.Cookies.Get("condition").Value.Trim())));
            // the visitor's values, each URI-encoded: the condition's parameters @p0, @p1, ...
            string[] values = HttpUtility.UrlDecode(Request.Cookies.Get("conditionvalues").Value).Split(',');
            // An empty cookie still yields @p0 with an empty value, and a comma inside a value
            // survives the split only if it still reads %2C after the first decode.
            conditionParams = new SqlParameter[values.Length];
            for (int i = 0; i < values.Length; i++)
                conditionParams[i] = new SqlParameter("@p" + i, HttpUtility.UrlDecode(values[i]));
            result = des.Decrypto(HttpUtility.UrlDecode(Request.Cookies.Get("result").Value.Trim()));

            // With no condition, top 0 returns the columns but no rows, so the no-result label
            // shows. Otherwise condition name = @p0 and result Name from T give select Name from T
            // where name = @p0.
            if (string.IsNullOrEmpty(condition))
            {
                condition = "select top 0 " + result;
            }
            else
            {
                condition = "select " + result + " where " + condition;
            }
            menuname = HttpUtility.UrlDecode(Request.Cookies.Get("menuname").Value.Trim());
            // A value that is not a number leaves layoutTemplateId at 0.
            int.TryParse(HttpUtility.UrlDecode(Request.Cookies.Get("layouttemplateid").Value.Trim()), out layoutTemplateId);

            try
            {
                // Entries split on commas, fields on semicolons. More than seven fields, a missing
                // cookie or a failed decrypt all land in the catch, and shorter entries leave
                // their last slots null. For example x;120;normal;red;;12px;1 gives a 120px nowrap
                // red 12px cell shown as a link.
                string get = des.Decrypto(HttpUtility.UrlDecode(Request.Cookies.Get("resultformat").Value.Trim()));
                string[] allget = get.Split(',');
                resultformat = new string[allget.Length, 7];

                for (int i = 0; i < allget.Length; i++)
                {
                    string[] onegetd = allget[i].Split(';');
                    for (int x = 0; x < onegetd.Length; x++)
                    {
                        resultformat[i, x] = onegetd[x];
                    }
                }
            }
            catch
            {
                resultformat = null;
            }
        }

        private string CheckCondition(string condition)
        {
            // Lowercasing first means AND or Like are caught too, and the condition returns
            // lowercase. The words and, like and or, even inside other words such as order, reach
            // the filter only as placeholders and are restored after it.
            condition = condition.ToLower();
            condition = condition.Replace("and", "a_nd");
            condition = condition.Replace("like", "l_ike");
            condition = condition.Replace("or", "o_r");
            condition = Common.DataSecurity.FilterSqlKeyword(condition);
            condition = condition.Replace("a_nd", "and");
            condition = condition.Replace("l_ike", "like");
            condition = condition.Replace("o_r", "or");

            return condition;
        }

        //GridView 翻页
        protected void SearchResult_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            SearchResult.PageIndex = e.NewPageIndex;
            ResultDataBind();
        }
        //GridView 排序
        protected void SearchResult_Sorting(object sender, GridViewSortEventArgs e)
        {
            // The direction flips on every sort event, whatever column is clicked, so after a
            // first asc sort, clicking a different column sorts desc.
            if (ViewState["sortDirection"] == null)                               //对正排序与逆序
            {
                ViewState["sortDirection"] = "asc";
            }
            else if (ViewState["sortDirection"].ToString() == "asc")
            {
                ViewState["sortDirection"] = "desc";
            }
            else
            {
                ViewState["sortDirection"] = "asc";
            }
            ViewState["sortExpression"] = e.SortExpression;                    //排序列名
            ResultDataBind();
        }
        //GridView 格式化
        protected void SearchResult_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow && resultformat != null)
            {
                // Format entry t styles cell t, matched by position.
                for (int t = 0; t < e.Row.Cells.Count; t++)
                {
                    // A width fixes the cell and forces nowrap; the white-space slot is used only
                    // without one.
                    if (resultformat[t, 1] != "")
                    {
                        e.Row.Cells[t].Style.Add("width", resultformat[t, 1] + "px");
                        e.Row.Cells[t].Style.Add("white-space", "nowrap");
                    }
                    else
                    {
                        e.Row.Cells[t].Style.Add("white-space", resultformat[t, 2]);
                    }

                    e.Row.Cells[t].Style.Add("color", resultformat[t, 3]);
                    e.Row.Cells[t].Style.Add("background-color", resultformat[t, 4]);
                    e.Row.Cells[t].Style.Add("font-size", resultformat[t, 5]);
                    // Kind 1 uses the cell text as the href and 2 makes a mailto link; other
                    // values leave the text alone.
                    if (resultformat[t, 6] == "1")
                    {
                        e.Row.Cells[t].Text = "<a href=\"" + e.Row.Cells[t].Text + "\">" + e.Row.Cells[t].Text + "</a>";
                    }
                    else if (resultformat[t, 6] == "2")
                    {
                        e.Row.Cells[t].Text = "<a href=\"mailto:" + e.Row.Cells[t].Text + "\">" + e.Row.Cells[t].Text + "</a>";
                    }
                }
            }
        }
    }
}
