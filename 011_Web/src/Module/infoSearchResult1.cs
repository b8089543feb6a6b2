/*
 * Builds a visitor search form from a search configuration row loaded by newsId, then runs the
 * search and shows the results in a GridView. On every load, init turns the row into labelled
 * input boxes. It also fills hidden text boxes with encrypted field, where-condition and format
 * strings and registers a client script object naming those boxes. On submit, once the session
 * verification code matches, ResultDataBind reads the same kinds of strings back from request
 * cookies named condition, conditionvalues, result and resultformat. It decrypts them, builds the
 * SELECT with @p0, @p1 … parameters and binds the table. Paging and sorting re-run that query.
 * RowDataBound then styles each cell from the parsed format array.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using DataAccess;
using Common;

namespace Web.Module
{
    /// <summary>
    /// A module control whose markup wires Page_Load, the submit button and the GridView paging,
    /// sorting and row events to the handlers below.
    /// </summary>
    public class infoSearchResult1:ModuleBase
    {
        #region Fields
        protected string infoSearchCss;

        /// <summary>
        /// Filled from the module parameters in getAparams.
        /// </summary>
        protected int bigClassPkId;
        protected string condition;
        protected int newsId;
        /// <summary>
        /// One row per result column, seven slots each: field, width, white-space, color,
        /// background color, font size and link flag. It is set in ResultDataBind and read by
        /// SearchResult1_RowDataBound during the DataBind of the same request.
        /// </summary>
        protected string[,] resultformat;
        /// <summary>
        /// Set in ResultDataBind before SelectResult runs, which passes it to the query, so the two
        /// must be called in that order.
        /// </summary>
        SqlParameter[] conditionParams;

        /// <summary>
        /// Html控件InfoSearchHelp：查询项帮助部分容器.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl InfoSearchHelp;

        /// <summary>
        /// 控件labHelp：查询项帮助部分.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label labHelp;

        /// <summary>
        /// Html控件InfoSearchContainer：查询部分容器.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl InfoSearchContainer;

        /// <summary>
        /// Html控件InfoSearchButton：查询部分按钮容器.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl InfoSearchButton;

        /// <summary>
        /// 控件VerifyCode.
        /// </summary>
        protected global::System.Web.UI.WebControls.TextBox VerifyCode;

        /// <summary>
        /// 控件SubmitInfoSearch1.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button SubmitInfoSearch1;

        /// <summary>
        /// 控件searcherror.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label searcherror;

        /// <summary>
        /// 控件itemParameters.
        /// </summary>
        protected global::System.Web.UI.WebControls.TextBox itemParameters;

        /// <summary>
        /// 控件WhereCondition1.
        /// </summary>
        protected TextBox WhereCondition1;

        /// <summary>
        /// 控件Result1.
        /// </summary>
        protected TextBox Result1;

        /// <summary>
        /// 控件ResultFormat1.
        /// </summary>
        protected TextBox ResultFormat1;

        /// <summary>
        /// 控件ConditionList1.
        /// </summary>
        protected TextBox ConditionList1;

        /// <summary>
        /// 控件SearchResult1.
        /// </summary>
        protected GridView SearchResult1;

        /// <summary>
        /// 控件SearchResultLable.
        /// </summary>
        protected Label SearchResultLable;
        #endregion


        /// <summary>
        /// Runs on every request, postbacks included, so the dynamic text boxes are re-created each
        /// time before the click handler runs.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            getAparams();
            init();
        }

        private void getAparams()
        {
            // Both keys are read with Convert.ToInt32, so a missing key gives 0.
            Hashtable aparams = base.getAparamsBase(itemParameters.Text.Trim());
            bigClassPkId = Convert.ToInt32(aparams["bigClassId"]);
            newsId = Convert.ToInt32(aparams["newsId"]);
        }

        //初始化
        protected void init()
        {
            // Each early return below puts a message label in the container and hides the button,
            // so no search can be submitted.
            GetData gk=new GetData();
            DataSet ds = gk.GetInfoSearchByNewsId(newsId);
            if (ds.Tables[0].Rows.Count < 1)
            {
                Label errorinfo = new Label();
                errorinfo.Text = "暂时没有数据可供查询";
                InfoSearchContainer.Controls.Add(errorinfo);
                InfoSearchButton.Visible = false;
                return;
            }

            // Entries are separated by ';' and each is "label,operator", e.g. "Name,LIKE;Age,=".
            condition = ds.Tables[0].Rows[0]["condition"].ToString();
            if (condition.Trim() == "")
            {
                Label errorinfo = new Label();
                errorinfo.Text = "暂时不提供查询（管理员还未设置查询条件）";
                InfoSearchContainer.Controls.Add(errorinfo);
                InfoSearchButton.Visible = false;
                return;
            }
            if (ds.Tables[0].Rows[0]["Result"].ToString() == "")
            {
                Label errorinfo = new Label();
                errorinfo.Text = "暂时不提供查询（管理员还未设置查询结果显示字段）";
                InfoSearchContainer.Controls.Add(errorinfo);
                InfoSearchButton.Visible = false;
                return;
            }
            string resultstring = "";
            // The Result column lists the output fields separated by commas; an entry with a ';'
            // carries its own format parts, while an entry without one is a bare field name.
            string[] tempsarray = ds.Tables[0].Rows[0]["Result"].ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            //旧式语法格式
            if (tempsarray[0].IndexOf(';') < 0)
            {
                // Only the first entry is tested, so a mixed list is treated by the form of its
                // first field.
                Result1.Text = new SystemFramework.des().Encrypto(ds.Tables[0].Rows[0]["result"].ToString() + " from " + ds.Tables[0].Rows[0]["tablename"].ToString());
                for (int i = 0; i < tempsarray.Length; i++)
                {
                    // Gives each bare field default format parts, e.g. "Name,Age" becomes
                    // "Name;;wrap;#000;#fff;12;0,Age;;wrap;#000;#fff;12;0": no width, wrap, black
                    // on white, size 12, no link.
                    resultstring += tempsarray[i] + ";;wrap;#000;#fff;12;0";
                    if (i != tempsarray.Length - 1)
                        resultstring += ",";
                }
                ResultFormat1.Text = new SystemFramework.des().Encrypto(resultstring);
            }
            else
            {
                // Keeps only the field name before the first ';' of each entry, so the SELECT list
                // holds names while ResultFormat1 keeps the full entries.
                string resultstring2 = "";
                for (int i = 0; i < tempsarray.Length; i++)
                {
                    resultstring2 += tempsarray[i].Split(new char[] { ';' })[0];
                    if (i != tempsarray.Length - 1)
                        resultstring2 += ",";
                }
                SystemFramework.des mydes = new SystemFramework.des();
                Result1.Text = mydes.Encrypto(resultstring2 + " from " + ds.Tables[0].Rows[0]["tablename"].ToString());
                ResultFormat1.Text = mydes.Encrypto(ds.Tables[0].Rows[0]["Result"].ToString());
            }
            // Memo holds a flag and help text joined by "{$$}"; a flag of "0" hides the help and
            // any other flag shows the text after the separator.
            string memoStr = ds.Tables[0].Rows[0]["Memo"].ToString();
            string[] pros;
            if (memoStr == string.Empty)
            {
                InfoSearchHelp.Visible = false;
                labHelp.Text = "";
            }
            else
            {
                try
                {
                    // If the separator is missing and the flag is not "0", reading pros[1] throws
                    // and the empty catch swallows it, leaving the help visible with its label
                    // unchanged.
                    pros = memoStr.Split(new string[] { "{$$}" }, StringSplitOptions.None);
                    if (pros[0] == "0")
                    {
                        InfoSearchHelp.Visible = false;
                    }
                    else
                    {
                        InfoSearchHelp.Visible = true;
                        this.labHelp.Text = pros[1];
                    }
                }
                catch { }
            }
            //WhereCondition1
            WhereCondition1.Text = ds.Tables[0].Rows[0]["WhereCondition"].ToString();


            //动态生成查询项

            string clientIdPrex = ConditionList1.ClientID.Substring(0, 6);
            string getContents = "";
            // Entry i gets a label and a text box and binds placeholder {i} in the where
            // condition.
            string[] condition1 = condition.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < condition1.Length; i++)
            {
                Label lab = new Label();
                lab.Attributes.Add("class", "infoSearch-condition infoSearch-condition" + (i + 1));

                string[] temps = condition1[i].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                Label labchild = new Label();
                labchild.Text = temps[0];

                labchild.Attributes.Add("class", "infoSearch-label infoSearch-label" + (i + 1));

                TextBox text = new TextBox();
                text.Attributes.Add("class", "infoSearch-input infoSearch-input" + (i + 1));
                // The box ID is the label text, so two conditions with the same label would
                // produce duplicate control IDs.
                text.ID = temps[0];

                lab.Controls.Add(labchild);

                labchild = new Label();
                labchild.Text = "：";
                lab.Controls.Add(labchild);

                lab.Controls.Add(text);
                InfoSearchContainer.Controls.Add(lab);

                // Gathers the client IDs of the inputs as a comma list; the trailing comma is cut
                // off after the loop.
                getContents = getContents + text.ClientID + ",";
                // the i-th value is the parameter @pi (LIKE: a part of the column)
                WhereCondition1.Text = WhereCondition1.Text.Replace("{" + i + "}", temps[1] == "LIKE" ? "'%'+@p" + i + "+'%'" : "@p" + i);
            }
            // Encrypted only after every placeholder is replaced. For example, "name like {0} and
            // age={1}" with "Name,LIKE;Age,=" becomes "name like '%'+@p0+'%' and age=@p1".
            WhereCondition1.Text = new SystemFramework.des().Encrypto(WhereCondition1.Text);
            //ConditionList1
            ConditionList1.Text = condition;

            //添加客户端脚本                        

            if (getContents.Length > 1)
                getContents = getContents.Substring(0, getContents.Length - 1);
            // The object variable is prefixed with the first six characters of ConditionList1's
            // client ID, and the same prefix keys the startup script, so two instances with
            // different prefixes do not overwrite each other.
            string Script = "<script>var " + clientIdPrex + "_ControlList = {condition:'" +
                ConditionList1.ClientID + "',wherecondition:'" +
                WhereCondition1.ClientID + "',result:'" +
                Result1.ClientID + "',conditionid:'" +
                getContents + "',resultformat:'" +
                ResultFormat1.ClientID + "'};</script>";
            Page.ClientScript.RegisterStartupScript(this.GetType(), clientIdPrex + "_ControlList", Script);
            // The onclick returns whatever InfoSearch1_Click returns for this object, so a false
            // result stops the postback in the browser.
            SubmitInfoSearch1.Attributes.Add("onclick", "return InfoSearch1_Click(" + clientIdPrex + "_ControlList)");
        }

        //查询
        protected void SubmitInfoSearch1_Click(object sender, System.EventArgs e)
        {
            // Reading a null session code means no code was issued or it has expired.
            if (Session["u_verifycode"] != null)
            {
                // The comparison ignores case, so "AbCd" matches "abcd".
                if (string.Compare(Session["u_verifycode"].ToString(), VerifyCode.Text.Trim().ToString(), true) != 0)
                {
                    this.searcherror.Text = "验证码错误。";
                }
                else
                {
                    // Removing the code after a match makes it single-use, so a repeat submit
                    // falls into the expired branch.
                    Session.Remove("u_verifycode");
                    this.ResultDataBind();
                    this.SearchResult1.Visible = true;
                }
            }
            else
            {
                // Clearing the box makes the visitor type a new code.
                this.searcherror.Text = "验证码已过期。";
                VerifyCode.Text = "";
            }
        }

        //绑定数据到結果
        private void ResultDataBind()
        {
            // 解密相关数据
            SystemFramework.des mydes = new SystemFramework.des();
            //where条件
            string sql1 = CheckCondition(mydes.Decrypto(HttpUtility.UrlDecode(Request.Cookies.Get("condition").Value.Trim())));
            // the visitor's values, each URI-encoded: the condition's parameters @p0, @p1, ...
            string[] values = HttpUtility.UrlDecode(Request.Cookies.Get("conditionvalues").Value).Split(',');
            // Builds one parameter per value in order, @p0, @p1 and so on, matching the names init
            // wrote into the where condition. The whole cookie is decoded before the split, so a
            // comma survives inside a value only if it was encoded twice.
            conditionParams = new SqlParameter[values.Length];
            for (int i = 0; i < values.Length; i++)
                conditionParams[i] = new SqlParameter("@p" + i, HttpUtility.UrlDecode(values[i]));

            //要查询的字段集
            string sql2 = mydes.Decrypto(HttpUtility.UrlDecode(Request.Cookies.Get("result").Value.Trim()));

            if (string.IsNullOrEmpty(sql1))
            {
                // With no where condition, "top 0" returns the columns but no rows, which then
                // shows the no-results label.
                sql1 = "select top 0 " + sql2;
            }
            else
            {
                // sql2 already ends with " from table", e.g. "Name,Age from T" gives "select
                // Name,Age from T where …".
                sql1 = "select " + sql2 + " where " + sql1;
            }

            //设置结果集式样数组
            try
            {

                // Uses the same comma and ';' layout that init wrote into ResultFormat1.
                string[] temp1 = mydes.Decrypto(HttpUtility.UrlDecode(Request.Cookies.Get("resultformat").Value.Trim())).Split(new char[] { ',' });
                // An entry with more than seven parts writes past the second dimension and throws,
                // and the catch then drops all styling. Entries with fewer parts leave the
                // remaining slots null.
                resultformat = new string[temp1.Length, 7];
                for (int i = 0; i < temp1.Length; i++)
                {
                    string[] temp2 = temp1[i].Split(new char[] { ';' });
                    for (int z = 0; z < temp2.Length; z++)
                    {
                        resultformat[i, z] = temp2[z];
                    }
                }
            }
            catch
            {
                resultformat = null;
            }

            // The page index set by SearchResult1_PageIndexChanging is kept; only the page size
            // comes from Config.
            this.SearchResult1.PageSize = Config.pageSize;
            //处理并查询数据
            DataTable dtResult = SelectResult(sql1);
            //检索结果
            if (dtResult == null || dtResult.Rows.Count == 0)
            {
                // A failed query comes back from SelectResult as null and is shown the same way as
                // an empty result.
                this.SearchResultLable.Visible = true;
                this.SearchResult1.Visible = false;
                if (dtResult != null)
                    dtResult.Dispose();
                return;
            }
            this.SearchResultLable.Visible = false;
            //表格使用排序
            string sortExpression, sortDirection;
            try
            {
                // Either key missing makes ToString throw on null, and the catch then turns
                // sorting off.
                sortExpression = this.ViewState["sortExpression"].ToString();
                sortDirection = this.ViewState["sortDirection"].ToString();
            }
            catch
            {
                sortDirection = "Ascending";
                sortExpression = "";
            }
            if (sortExpression != "")
                dtResult.DefaultView.Sort = sortExpression + " " + sortDirection;
            this.SearchResult1.DataSource = dtResult;
            this.SearchResult1.DataBind();
        }

        //查询
        private DataTable SelectResult(string sqlStr)
        {
            DataSet tempDataSet;
            try
            {
                // Any exception from the query is caught and becomes a null result.
                tempDataSet = operateSql.ExecuteDataSet(operateSql.SQLCON, CommandType.Text, sqlStr, conditionParams, "table0");
            }
            catch
            {
                tempDataSet = null;
            }

            if (tempDataSet == null)
                return null;
            return tempDataSet.Tables[0];
        }

        //检查条件
        private string CheckCondition(string condition)
        {
            //转为小写
            condition = condition.ToLower();

            // Lowercases the whole condition, string literals included, and masks these three
            // words before the keyword filter. They are matched as substrings, so words like
            // "order" are changed too.
            condition = condition.Replace("and", "a_nd");
            condition = condition.Replace("like", "l_ike");
            condition = condition.Replace("or", "o_r");

            //检查有没有攻击系统表的关键字

            condition = Common.DataSecurity.FilterSqlKeyword(condition);

            //还原条件
            condition = condition.Replace("a_nd", "and");
            // Undoes the masks in the same order, so the three words come back unless the filter
            // changed the masked forms.
            condition = condition.Replace("l_ike", "like");
            condition = condition.Replace("o_r", "or");

            return condition;
        }


        //翻页
        protected void SearchResult1_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // Nothing from the last query is kept, so the search is run again from the cookies for
            // the new page.
            this.SearchResult1.PageIndex = e.NewPageIndex;
            this.ResultDataBind();
        }

        //排序
        protected void SearchResult1_Sorting(object sender, GridViewSortEventArgs e)
        {
            // A single direction is stored for all columns, so sorting a different column still
            // flips it. The first click gives "asc", which DataView.Sort accepts just as it does
            // "desc".
            if (this.ViewState["sortDirection"] == null)
            {
                this.ViewState["sortDirection"] = "asc";
            }
            else
            {
                if (this.ViewState["sortDirection"].ToString() == "asc")
                {
                    this.ViewState["sortDirection"] = "desc";
                }
                else
                {
                    this.ViewState["sortDirection"] = "asc";
                }
            }
            // Stores the grid's sort expression, which ResultDataBind appends to DefaultView.Sort
            // together with the direction.
            this.ViewState["sortExpression"] = e.SortExpression;
            this.ResultDataBind();
        }

        //rowdatabound
        protected void SearchResult1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Cell i is styled from format row i, so the format entries have to line up with the
            // selected columns in order.
            if (e.Row.RowType == DataControlRowType.DataRow && resultformat != null)
            {
                for (int i = 0; i < e.Row.Cells.Count; i++)
                {
                    //处理式样

                    //宽度
                    if (resultformat[i, 1] != "")
                    {
                        // A set width is given in pixels and forces no wrapping. Without one, the
                        // stored white-space value is used, "wrap" by default.
                        e.Row.Cells[i].Style.Add("width", resultformat[i, 1] + "px");
                        e.Row.Cells[i].Style.Add("white-space", "nowrap");

                    }
                    else
                    {
                        // Color, background and font size follow as given; the link flag "1" wraps
                        // the cell text as a hyperlink and "2" as a mailto link.
                        e.Row.Cells[i].Style.Add("white-space", resultformat[i, 2]);
                    }

                    //字体颜色
                    e.Row.Cells[i].Style.Add("color", resultformat[i, 3]);
                    //背景色
                    e.Row.Cells[i].Style.Add("background-color", resultformat[i, 4]);
                    //字号

                    e.Row.Cells[i].Style.Add("font-size", resultformat[i, 5]);

                    //链接
                    if (resultformat[i, 6] == "1")
                        e.Row.Cells[i].Text = "<a href=\"" + e.Row.Cells[i].Text + "\">" + e.Row.Cells[i].Text + "</a>";
                    else if (resultformat[i, 6] == "2")
                        e.Row.Cells[i].Text = "<a href=\"mailto:" + e.Row.Cells[i].Text + "\">" + e.Row.Cells[i].Text + "</a>";
                }
            }
        }
    }
}
