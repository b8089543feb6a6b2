/*
 * Gives the site's ASP.NET pages a shared base: session-backed user and permission properties,
 * drop-down binding, HTML pager rendering, client-side script helpers, mail sending, operation
 * logging and article pagination. Every user property reads through the PurviewUtility kept in
 * Session under "purviewSet". Without that object they throw NullReferenceException, except
 * GradeId, which falls back to 1, so pages call CheckSession before reading them. Query-string
 * helpers (currentPageIndex, pageIndex, pkId) feed the pagers and manualPaging. PathPrefix builds
 * the absolute site root used by CheckSession and the URL converters. Data is read through GetData
 * and written through ModifyData.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Net;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Web.Services.Protocols;
using System.Net.Mail;
using System.Web.Services.Discovery;
using System.Web.Services.Description;
using Microsoft.CSharp;
using DataAccess;

/// <summary>
/// PageBase 的摘要说明
/// </summary>
/// 
namespace Web
{
    /// <summary>
    /// Deriving from Page lets every helper use the current request's Request, Response, Session
    /// and Server. The one cached field lives per page instance, while login data persists in
    /// Session across requests.
    /// </summary>
    public class PageBase : System.Web.UI.Page
    {

        #region 检查session是否为空，如果为空，则表示用户没有登陆，则自动跳转到登陆页面内，要求用户重新登陆，UserId得到用户的社区角色

        /// <summary>
        /// 检查session是否为空，如果为空，则表示用户没有登陆，则自动跳转到登陆页面内，要求用户重新登陆
        /// </summary>
        protected void CheckSession()
        {
            // UserName reads through the session's PurviewSet, so that object is checked for
            // presence before UserName is read.
            if (PurviewSet == null || string.IsNullOrEmpty(UserName))
            {
                // A missing login object or an empty account name sends the browser to the error
                // page, built on the absolute root from PathPrefix, with a type marker in the
                // query string.
                Response.Redirect(PathPrefix + "ErrorSys.aspx?type=CMCuvSession");
                Response.End();
            }
        }

        /// <summary>
        /// 获取系统版本号
        /// </summary>
        /// <returns></returns>
        protected string GetCalderoVersion()
        {
            // Ver stays "" unless the selected digit is 0, 1 or 2, so other digits return an empty
            // label.
            string Ver = "";
            string EncryptionCode = "";
            EncryptionCode = calderoFunctionControle.funControlCode();

            // Substring(32, 5) followed by Substring(4, 1) reads character index 36 of the control
            // code, so the code must be at least 37 characters long or Substring throws
            // ArgumentOutOfRangeException.
            string TestCode = EncryptionCode.Substring(32, 5);
            // Convert.ToInt32 throws FormatException if that character is not a digit.
            int m = Convert.ToInt32(TestCode.Substring(4, 1));
            switch (m)
            {
                case 0:
                    Ver = "标准版";
                    break;
                case 1:
                    Ver = "专业版";
                    break;
                case 2:
                    Ver = "豪华版";
                    break;
            }
            return Ver;
        }

        #endregion

        #region 取得用户组datatable

        /// <summary>
        /// Cached grade table for this page instance, filled on the first read of dt_grade, so it
        /// reflects the GradeId of that moment.
        /// </summary>
        private DataTable _dt_grade;

        /// <summary>
        /// 数据表
        /// </summary>
        protected DataTable dt_grade
        {
            get
            {
                if (_dt_grade == null)
                {
                    {
                        GetData getData = new GetData();
                        DataSet dstemp = getData.Grade();
                        DataView dv = new DataView();
                        dv.Table = dstemp.Tables[0];
                        // Keeps only groups whose pkId is not above the user's GradeId: for
                        // GradeId 3 the filter is "pkId<=3" and rows 1, 2 and 3 remain. Because
                        // GradeId falls back to 1, a missing session still leaves a usable filter.
                        dv.RowFilter = "pkId<=" + GradeId;
                        // ToTable copies the filtered rows into a new table, so the cache is
                        // independent of the DataSet returned by Grade().
                        _dt_grade = dv.ToTable();
                    }
                }
                return _dt_grade;
            }
        }

        #endregion

        #region 下拉菜单数据绑定信息

        /// <summary>
        /// 绑定部门下拉菜单信息
        /// </summary>
        /// <param name="DropDownList">控件对象列表</param>
        /// <param name="selected">选中项ID，即PKID</param>
        protected void dropDownDept(System.Web.UI.WebControls.DropDownList ddl, int selected)
        {
            {
                GetData getData = new GetData();
                // The department list is bound with pkId as value and name as text, matching the
                // fields set below.
                ddl.DataSource = getData.Department();
                ddl.DataValueField = "pkId";
                ddl.DataTextField = "name";
                ddl.DataBind();
                // A selection of 0 or less leaves the list's first item selected. A positive value
                // that matches no bound item makes the SelectedValue setter throw
                // ArgumentOutOfRangeException.
                if (selected > 0)
                {
                    ddl.SelectedValue = selected.ToString();
                }
            }
        }

        /// <summary>
        /// 绑定用户组下拉菜单
        /// </summary>
        /// <param name="DropDownList">控件对象列表</param>
        protected void dropDownGrade(System.Web.UI.WebControls.DropDownList ddl)
        {
            // Uses the cached, GradeId-filtered dt_grade, so the list offers only groups up to the
            // user's own grade.
            ddl.DataSource = dt_grade;
            ddl.DataValueField = "pkId";
            ddl.DataTextField = "name";
            ddl.DataBind();
        }

        /// <summary>
        /// 绑定专业下拉菜单
        /// </summary>
        /// <param name="DropDownList">控件对象列表</param>
        protected void dropDownSpecial(System.Web.UI.WebControls.DropDownList ddl)
        {
            {
                GetData getData = new GetData();
                // Same binding pattern as dropDownDept, without a preselected item.
                ddl.DataSource = getData.Special();
                ddl.DataValueField = "pkId";
                ddl.DataTextField = "name";
                ddl.DataBind();
            }
        }

        /// <summary>
        /// 绑定信息下拉菜单
        /// </summary>
        /// <param name="DropDownList">控件对象列表</param>
        protected void dropDownGate(System.Web.UI.WebControls.DropDownList ddl)
        {
            // Enumerating a Hashtable yields DictionaryEntry items, which is why the bound fields
            // name its key and value. Item order follows the hashtable's enumeration, not the
            // order of the Add calls.
            System.Collections.Hashtable hash = new System.Collections.Hashtable();
            hash.Add("0", "无限制");
            hash.Add("1", "仅内网可见");
            hash.Add("2", "仅登录可见");
            hash.Add("3", "内网或登录可见");
            ddl.DataSource = hash;
            ddl.DataValueField = "key";
            ddl.DataTextField = "value";
            ddl.DataBind();
        }

        /// <summary>
        /// 绑定用户下拉菜单
        /// </summary>
        /// <param name="ddluser"></param>
        /// <param name="userId"></param>
        protected void bindGrade(System.Web.UI.WebControls.DropDownList ddlgrade, int gradeId)
        {
            // Binds the same cached, GradeId-filtered table as dropDownGrade, with identical text
            // and value fields.
            ddlgrade.DataSource = dt_grade;
            ddlgrade.DataTextField = "name";
            ddlgrade.DataValueField = "pkId";
            ddlgrade.DataBind();
        }

        /// <summary>
        /// 下拉菜单绑定值
        /// </summary>
        /// <param name="drop">下拉菜单</param>
        /// <param name="value">下拉菜单选中值的ID</param>
        protected void dropDown(System.Web.UI.WebControls.DropDownList drop, int selected)
        {
            // Clearing the selection first matters: a DropDownList renders only one selected item
            // and throws when several are marked. If nothing matches, no item stays selected and
            // the browser shows the first option.
            drop.SelectedIndex = -1;
            foreach (System.Web.UI.WebControls.ListItem item in drop.Items)
            {
                // Compares against the item's Value as text, so 5 matches an item whose value is
                // "5" but not "05". The first match wins.
                if (item.Value == selected.ToString())
                {
                    item.Selected = true;
                    break;
                }
            }
        }

        /// <summary>
        /// 下拉菜单绑定值
        /// </summary>
        /// <param name="drop">下拉菜单</param>
        /// <param name="value">下拉菜单选中值</param>
        protected void dropDown(System.Web.UI.WebControls.DropDownList drop, string selected)
        {
            drop.SelectedIndex = -1;
            foreach (System.Web.UI.WebControls.ListItem item in drop.Items)
            {
                // Matches the visible Text exactly, case and spaces included, and stops at the
                // first match.
                if (item.Text == selected)
                {
                    item.Selected = true;
                    break;
                }
            }
        }

        /// <summary>
        /// List控件赋值（列表中Value值）
        /// </summary>
        /// <param name="drop">列表控件</param>
        /// <param name="selected">Value值</param>
        protected void dropDownValue(System.Web.UI.WebControls.DropDownList drop, string selected)
        {
            drop.SelectedIndex = -1;
            foreach (System.Web.UI.WebControls.ListItem item in drop.Items)
            {
                // Both sides are lower-cased and trimmed, so " ABC" matches "abc". A null selected
                // throws NullReferenceException.
                if (item.Value.ToLower().Trim() == selected.ToLower().Trim())
                {
                    item.Selected = true;
                    break;
                }
            }
        }

        /// <summary>
        /// 页面公共绑定过程
        /// </summary>
        /// <param name="ddl">控件对象名</param>
        /// <param name="data">数据源名</param>
        /// <param name="text">DataTextField</param>
        /// <param name="value">DataValueField</param>
        /// <param name="PAN">typePAN</param>
        protected void BindDdl(System.Web.UI.WebControls.DropDownList ddl, object data, string text, string value, string PAN)
        {
            // Clearing first keeps old items from surviving even if the list appends data-bound
            // items.
            ddl.Items.Clear();
            ddl.DataSource = data;
            ddl.DataTextField = text;
            ddl.DataValueField = value;
            ddl.DataBind();
            // "PLS" and "ALL" add a leading prompt item whose value is empty, so a page can tell
            // that nothing was chosen. Any other code adds no prompt. The prompt is inserted after
            // DataBind, so binding cannot wipe it.
            if (PAN == "PLS")
            {
                ddl.Items.Insert(0, new System.Web.UI.WebControls.ListItem("--请选择--", ""));
            }
            else if (PAN == "ALL")
            {
                ddl.Items.Insert(0, new System.Web.UI.WebControls.ListItem("--全部--", ""));
            }
        }


        #endregion

        #region 页面分页信息处理

        /// <summary>
        /// 页面分页方法(用于管理后台)
        /// </summary>
        /// <param name="currentPageIndex">当前页码</param>
        /// <param name="recordCount">数据记录总数</param>
        /// <param name="pageSize">显示数据页数</param>
        /// <param name="url">请求地址</param>
        /// <param name="showPage">数据显示控件-lable</param>
        protected void TurnOverPageByManage(int currentPageIndex, int recordCount, int pageSize, string url, System.Web.UI.WebControls.Label showPage)
        {
            // pageCount is a ceiling division: 45 records at 10 per page give 45 / 10 = 4, plus 1
            // for the remainder, so 5 pages. 0 records give 0 pages, and a pageSize of 0 throws
            // DivideByZeroException.
            int pageCount;
            if (recordCount % pageSize == 0)
            {
                pageCount = recordCount / pageSize;
            }
            else
            {
                pageCount = recordCount / pageSize + 1;
            }

            // The numbered links cover at most four pages on each side of the current one, clamped
            // to 1..pageCount: page 7 of 9 gives start 3 and end 9 (11 clamped).
            int start = currentPageIndex - 4;
            if (start < 1)
            {
                start = 1;
            }
            int end = currentPageIndex + 4;
            if (end > pageCount)
            {
                end = pageCount;
            }
            // The emitted script accepts only digits with optional surrounding spaces and checks
            // them against 1..pageCount. It then navigates to url with the new page index and the
            // size chosen in the page_size select. onChangePage restarts at page 1 with the new
            // size. Because url is extended with "&", it must already carry a query string.
            string jScript = "<script type=\"text/javascript\" language=\"Javascript\">" +
            "function doCheck(el){" +
            "var r=new RegExp(\"^\\\\s*(\\\\d+)\\\\s*$\");" +
            "if(r.test(el.value)){" +
                "if(RegExp.$1<1||RegExp.$1>" + pageCount + "){alert(\"页数必须介于1和" + pageCount + "之间!\");document.all['pager_input'].select();return false;}" +
                "location.href=\"" + HttpUtility.JavaScriptStringEncode(url) + "&currentPageIndex=\"+document.all['pager_input'].value+\"" +
                    "&pageSize=\"+document.all['page_size'].options[document.all['page_size'].options.selectedIndex].value;" +
                "return true;}" +
            "alert(\"输入的页索引无效！\");document.all['pager_input'].select();return false;}" +
            "function onChangePage(ps){" +
                "location.href=\"" + HttpUtility.JavaScriptStringEncode(url) + "&currentPageIndex=1" + "&pageSize=\"+ps;return true;}</script>";

            showPage.Text = jScript + "<div class=\"nsy-paging\"><span class=\"nsy-pageNav\">";
            // First and previous links appear only when not on page 1.
            if (currentPageIndex != 1)
            {
                showPage.Text = showPage.Text + userPageUrl(1, "首页", url, pageSize);
                showPage.Text = showPage.Text + userPageUrl(currentPageIndex - 1, "上一页", url, pageSize);
            }

            // The current page is shown as styled plain text through userPageFont rather than as a
            // link.
            for (int i = start; i <= end; i++)
            {
                if (currentPageIndex != i)
                {
                    showPage.Text = showPage.Text + " " + userPageUrl(i, i.ToString(), url, pageSize) + " ";
                }
                else
                {
                    showPage.Text = showPage.Text + " " + userPageFont(i) + " ";
                }
            }

            // The pageCount != 0 test hides next and last when there are no records, since page 1
            // never equals a pageCount of 0.
            if (currentPageIndex != pageCount && pageCount != 0)
            {
                showPage.Text = showPage.Text + userPageUrl(currentPageIndex + 1, "下一页", url, pageSize);
                showPage.Text = showPage.Text + userPageUrl(pageCount, "末页", url, pageSize);
            }

            // The summary embeds userPageSelect so the page size can be changed in place. Its
            // change event calls onChangePage from the script above.
            showPage.Text = showPage.Text + "</span><span class=\"nsy-pageSummary\">当前第" + userPageFont(currentPageIndex) + "页/共" + userPageFont(pageCount) + "页 每页" +
                userPageSelect(pageSize) + "条/共" + userPageFont(recordCount) + "条记录</span><span class=\"nsy-pageJump\">跳转到：";

            // Enter in the jump box runs the same doCheck as the go button. The names pager_input,
            // buttongo and page_size must stay as they are, because the script finds the elements
            // through document.all by those names.
            showPage.Text = showPage.Text + "<input type=\"text\" name=\"pager_input\" class=\"input-txt2\" value=\"" + currentPageIndex + "\" onkeydown=\"if(event.keyCode==13){document.all['buttongo'].focus();return doCheck(" +
                "document.all['pager_input']);}\">页<input type=\"button\" class=\"btn btn-xs btn-primary\" value=\"go\" name=\"buttongo\" onclick=\"doCheck(document.all['pager_input'])\"></span>";

            showPage.Text = showPage.Text + "</div>";

        }

        /// <summary>
        /// 分页方法的页面url生成器 
        /// </summary>
        /// <param name="i">页码</param>
        /// <param name="explain">页面</param>
        /// <param name="url">请求url</param>
        /// <param name="j">分页大小</param>
        /// <returns>完整的a标签</returns>
        private string userPageUrl(int i, string explain, string url, int j)
        {
            // The whole href is attribute-encoded, so the "&" separators become "&amp;", which
            // browsers read back as "&".
            return "<a href=\"" + HttpUtility.HtmlAttributeEncode(url + "&currentPageIndex=" + i + "&pageSize=" + j) + "\">" + explain + "</a>";
        }

        /// <summary>
        /// 分页方法页数选择器
        /// </summary>
        /// <param name="i">默认值</param>
        /// <returns>下拉菜单列表框</returns>
        private string userPageSelect(int i)
        {
            // Only 10, 15, 20, 50 and 100 are offered. Any other size renders with 20 marked as
            // selected, while the page links still carry the real size.
            if (i == 10)
            {
                return "<select name=\"page_size\" onchange=\"onChangePage(this.options[this.options.selectedIndex].value);\" ><option value=\"10\" selected=\"selected\" >10</option><option value=\"15\">15</option><option value=\"20\">20</option><option value=\"50\">50</option><option value=\"100\">100</option></select>";
            }
            else if (i == 15)
            {
                return "<select name=\"page_size\" onchange=\"onChangePage(this.options[this.options.selectedIndex].value);\" ><option value=\"10\">10</option><option value=\"15\" selected=\"selected\" >15</option><option value=\"20\">20</option><option value=\"50\">50</option><option value=\"100\">100</option></select>";
            }
            else if (i == 20)
            {
                return "<select name=\"page_size\" onchange=\"onChangePage(this.options[this.options.selectedIndex].value);\" ><option value=\"10\">10</option><option value=\"15\">15</option><option value=\"20\" selected=\"selected\" >20</option><option value=\"50\">50</option><option value=\"100\">100</option></select>";
            }
            else if (i == 50)
            {
                return "<select name=\"page_size\" onchange=\"onChangePage(this.options[this.options.selectedIndex].value);\" ><option value=\"10\">10</option><option value=\"15\">15</option><option value=\"20\">20</option><option value=\"50\" selected=\"selected\" >50</option><option value=\"100\">100</option></select>";
            }
            else if (i == 100)
            {
                return "<select name=\"page_size\" onchange=\"onChangePage(this.options[this.options.selectedIndex].value);\" ><option value=\"10\">10</option><option value=\"15\">15</option><option value=\"20\">20</option><option value=\"50\">50</option><option value=\"100\" selected=\"selected\" >100</option></select>";
            }
            else
            {
                return "<select name=\"page_size\" onchange=\"onChangePage(this.options[this.options.selectedIndex].value);\" ><option value=\"10\">10</option><option value=\"15\">15</option><option value=\"20\" selected=\"selected\" >20</option><option value=\"50\">50</option><option value=\"100\">100</option></select>";
            }

        }

        /// <summary>
        /// 分页方法页数文本(样式处理)
        /// </summary>
        /// <param name="i">文本数值</param>
        /// <returns></returns>
        private string userPageFont(int i)
        {
            // All numbers in the pager share this span so they can be styled through the nsy-num
            // class.
            return "<span class=\"nsy-num\" >" + i.ToString() + "</span>";
        }
        /// <summary>
        /// Like userPageUrl but without pageSize, for TurnOverPage. url must already hold a query
        /// string, since "&amp;" is appended.
        /// </summary>
        private string PageUrl(int i, string explain, string url)
        {
            return "<a href=\"" + HttpUtility.HtmlAttributeEncode(url + "&currentPageIndex=" + i) + "\">" + explain + "</a>";
        }







        //------------------------------------------------------------------------------------
        //======================使用下面的TurnOverPage方法进行分页------------------------------




        /// <summary>
        /// 页面分页方法
        /// </summary>
        /// <param name="currentPageIndex">当前页码</param>
        /// <param name="recordCount">数据记录总数</param>
        /// <param name="pageSize">显示数据页数</param>
        /// <param name="url">请求地址</param>
        /// <param name="showPage">数据显示控件-lable</param>
        protected void TurnOverPage(int currentPageIndex, int recordCount, int pageSize, string url, System.Web.UI.WebControls.Label showPage)
        {
            // Same ceiling division as TurnOverPageByManage: 45 records at 10 per page give 5
            // pages, and a pageSize of 0 throws DivideByZeroException.
            int pageCount;
            if (recordCount % pageSize == 0)
            {
                pageCount = recordCount / pageSize;
            }
            else
            {
                pageCount = recordCount / pageSize + 1;
            }

            // Same window of up to four pages on each side, clamped to 1..pageCount.
            int start = currentPageIndex - 4;
            if (start < 1) start = 1;
            int end = currentPageIndex + 4;
            if (end > pageCount) end = pageCount;

            // Unlike the management pager, this script carries no page size and has no
            // onChangePage, so a jump keeps only the page index in the query.
            string jScript = "<script type=\"text/javascript\" language=\"Javascript\">" +
            "function doCheck(el){" +
            "var r=new RegExp(\"^\\\\s*(\\\\d+)\\\\s*$\");" +
            "if(r.test(el.value)){" +
                "if(RegExp.$1<1||RegExp.$1>" + pageCount + "){alert(\"页数必须介于1和" + pageCount + "之间!\");document.all['pager_input'].select();return false;}" +
                "location.href=\"" + HttpUtility.JavaScriptStringEncode(url) + "&currentPageIndex=\"+document.all['pager_input'].value;" +
                "return true;}" +
            "alert(\"输入的页索引无效！\");document.all['pager_input'].select();return false;}</script>";

            // Links come from PageUrl, so page changes here do not pass pageSize.
            showPage.Text = jScript + "<div class=\"nsy-paging\"><span class=\"nsy-pageNav\">";
            if (currentPageIndex != 1)
            {
                showPage.Text = showPage.Text + PageUrl(1, "首页", url);
                showPage.Text = showPage.Text + PageUrl(currentPageIndex - 1, "上一页", url);
            }

            for (int i = start; i <= end; i++)
            {
                if (currentPageIndex != i)
                {
                    showPage.Text = showPage.Text + " " + PageUrl(i, i.ToString(), url) + " ";
                }
                else
                {
                    showPage.Text = showPage.Text + " " + userPageFont(i) + " ";
                }
            }

            // As in the management pager, next and last are hidden on the final page and when
            // there are no records.
            if (currentPageIndex != pageCount && pageCount != 0)
            {
                showPage.Text = showPage.Text + PageUrl(currentPageIndex + 1, "下一页", url);
                showPage.Text = showPage.Text + PageUrl(pageCount, "末页", url);
            }

            // The page size is shown as plain text rather than a selector, so this variant offers
            // no way to change it.
            showPage.Text = showPage.Text + "</span><span class=\"nsy-pageSummary\">当前第" + userPageFont(currentPageIndex) + "页/共" + userPageFont(pageCount) + "页 每页" +
                userPageFont(pageSize) + "条/共" + userPageFont(recordCount) + "条记录</span><span class=\"nsy-pageJump\">跳转到：";

            showPage.Text = showPage.Text + "<input type=\"text\" name=\"pager_input\" class=\"input-txt2\" value=\"" + currentPageIndex + "\" onkeydown=\"if(event.keyCode==13){document.all['buttongo'].focus();return doCheck(" +
                "document.all['pager_input']);}\">页<input type=\"button\" class=\"btn btn-primary\" value=\"go\" name=\"buttongo\" onclick=\"doCheck(document.all['pager_input'])\"></span>";

            showPage.Text = showPage.Text + "</div>";

        }


        #endregion

        #region 页面功能js

        /// <summary>
        /// 页面消息提示显示信息
        /// </summary>
        /// <param name="message">显示信息字符串</param>
        protected void alert(string message)
        {
            // JavaScriptStringEncode escapes quotes and line breaks so the message stays inside
            // the single-quoted literal. Every call uses the page type and an empty key, and the
            // script manager keeps one script per type and key pair, so only the first alert
            // registered in a request is shown.
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "alert('" + HttpUtility.JavaScriptStringEncode(message) + "');", true);
        }

        protected void close()
        {
            // Writes the script straight into the response output instead of registering it with
            // the page, so it runs wherever that text lands in the returned markup.
            string str = "<script>window.close();</script>";
            Response.Write(str);

        }

        protected void confirm(System.Web.UI.WebControls.Button sender, string info)
        {
            System.Web.UI.AttributeCollection a = sender.Attributes;
            // Appends to any existing onclick, so earlier handlers run first. The confirm result
            // is returned, so declining cancels the button's postback.
            a["onclick"] = a["onclick"] + "javascript:return window.confirm('" + HttpUtility.JavaScriptStringEncode(info) + "');";

        }

        protected void confirm(System.Web.UI.WebControls.LinkButton sender, string info)
        {
            System.Web.UI.AttributeCollection a = sender.Attributes;
            // Same confirmation wiring as the Button overload, for a LinkButton.
            a["onclick"] = a["onclick"] + "javascript:return window.confirm('" + HttpUtility.JavaScriptStringEncode(info) + "');";
        }
        #endregion

        #region 产生Webservice代理
        public static object InvokeWebservice(string url, string @namespace, string classname, string methodname, object[] args)
        {
            // Fetches the service description from url + "?WSDL" and imports it as CodeDOM proxy
            // classes in the given namespace. It then compiles those in memory against the four
            // listed assemblies, creates the named class and calls the named method with args
            // through reflection. Every call downloads and compiles again, and nothing is cached.
            WebClient wc = new WebClient();
            Stream stream = wc.OpenRead(url + "?WSDL");
            ServiceDescription sd = ServiceDescription.Read(stream);
            ServiceDescriptionImporter sdi = new ServiceDescriptionImporter();
            sdi.AddServiceDescription(sd, "", "");
            CodeNamespace cn = new CodeNamespace(@namespace);
            CodeCompileUnit ccu = new CodeCompileUnit();
            ccu.Namespaces.Add(cn);
            sdi.Import(cn, ccu);
            CSharpCodeProvider csc = new CSharpCodeProvider();
            CompilerParameters cp = new CompilerParameters();
            cp.GenerateExecutable = false;
            cp.GenerateInMemory = true;
            cp.ReferencedAssemblies.Add("System.dll");
            cp.ReferencedAssemblies.Add("System.Xml.dll");
            cp.ReferencedAssemblies.Add("System.Web.Services.dll");
            cp.ReferencedAssemblies.Add("System.Data.dll");
            CompilerResults cr = csc.CompileAssemblyFromDom(cp, ccu);
            // All compiler errors are joined, one per line, into a single Exception message.
            if (cr.Errors.HasErrors)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (CompilerError ce in cr.Errors)
                {
                    sb.Append(ce.ToString());
                    sb.Append(System.Environment.NewLine);
                }
                throw new Exception(sb.ToString());
            }
            System.Reflection.Assembly assembly = cr.CompiledAssembly;
            // With throwOnError and ignoreCase both true, a class name differing only in case is
            // still found, while a missing class throws TypeLoadException.
            Type t = assembly.GetType(@namespace + "." + classname, true, true);
            object obj = Activator.CreateInstance(t);
            // GetMethod returns null when no public method has that name and throws
            // AmbiguousMatchException when several overloads share it. args must match the chosen
            // method's parameters for Invoke to succeed.
            System.Reflection.MethodInfo mi = t.GetMethod(methodname);
            return mi.Invoke(obj, args);
        }
        #endregion

        #region 发送邮件

        protected bool sendMail(string mailTo, string mailSubject, string mailBody)
        {
            try
            {

                // The settings come from site parameter rows of the "SMTP" group: pcode is
                // compared in lower case to pick the field, and pvalue holds the value. Unknown
                // codes are ignored, and missing ones stay "".
                string smtpHost = "";
                string smtpUserId = "";
                string smtppwd = "";
                string strMailFrom = "";
                string smtpFrom = "";
                DataSet ds = new DataSet();
                ds = new GetData().GetSiteparaData("SMTP");
                DataTable dt = ds.Tables[0];
                // With no SMTP rows nothing is sent and false is returned. Any exception in the
                // block, such as a bad address or a failed send, is caught and also yields false,
                // so callers learn only success or failure.
                if (dt.Rows.Count > 0)
                {

                    foreach (DataRow row in dt.Rows)
                    {
                        switch (row["pcode"].ToString().ToLower())
                        {
                            case "smtphost":
                                smtpHost = row["pvalue"].ToString();
                                break;
                            case "smtpname":
                                smtpUserId = row["pvalue"].ToString();
                                break;
                            case "smtppwd":
                                smtppwd = row["pvalue"].ToString();
                                break;
                            case "smtpadress":
                                smtpFrom = row["pvalue"].ToString();
                                break;
                            case "smtpfrom":
                                strMailFrom = row["pvalue"].ToString();
                                break;
                        }
                    }
                    SmtpClient client = new SmtpClient();

                    client.DeliveryMethod = SmtpDeliveryMethod.Network; //指定电子邮件发送方式 
                    client.EnableSsl = false; //指定smtp服务器是否要启用SSL加密 
                    client.Host = smtpHost;  //指定SMTP服务器 
                    // The explicit account assigned on the next line is the one used (UseDefaultCredentials, which it
                    // would replace anyway, is not set: Mono does not implement default credentials and throws).
                    client.Credentials = new System.Net.NetworkCredential(smtpUserId, smtppwd); //smtp邮件服务器需要身份认证 
                    MailMessage message = new MailMessage();
                    message.Priority = MailPriority.Normal; //邮件优先级 
                    // The smtpadress row supplies the sender address and the smtpfrom row its
                    // display name, encoded with code page 936 like the subject and body.
                    message.From = new MailAddress(smtpFrom, strMailFrom, System.Text.Encoding.GetEncoding(936)); //发件人 
                    // MailAddressCollection.Add also accepts several addresses separated by
                    // commas.
                    message.To.Add(mailTo);  //收件人 
                    message.Subject = mailSubject; //邮件主题 
                    message.SubjectEncoding = System.Text.Encoding.GetEncoding(936); //邮件主题编码 
                    message.IsBodyHtml = true; //邮件内行是否为html格式 
                    message.BodyEncoding = System.Text.Encoding.GetEncoding(936); //邮件内容编码 
                    message.Body = mailBody; //邮件内容 
                    client.Send(message);
                    return true;
                }
                return false;

            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region 记录日志信息
        /// <summary>
        /// 记录日志信息
        /// </summary>
        /// <param name="operation">操作对象</param>
        /// <param name="oreationResult">操作结果</param>
        /// <param name="remark">备注</param>
        /// <param name="type">分类(管理日志、安全日志、访问日志)</param>
        protected void SetOperationLog(string operation, string oreationResult, string remark, int type)
        {
            // Reading with key 0 supplies a table with the log's column layout. A new row is built
            // from that schema and passed to ModifyData.OperationLog without being added to the
            // table.
            DataSet ds = new GetData().OperationLogByPkId(0);
            DataRow dr = ds.Tables[0].NewRow();
            dr["pkId"] = 0;
            dr["operation"] = operation;
            // UserId and UserName read the session's PurviewSet, so logging throws
            // NullReferenceException when no login data exists. A UserId of 0 is recorded as
            // anonymous.
            dr["operationUserName"] = UserId == 0 ? "匿名" : UserName;
            // UserHostAddress is the address of the direct client connection as seen by the
            // server.
            dr["operationIp"] = Request.UserHostAddress;
            dr["operationTime"] = System.DateTime.Now;
            dr["remark"] = remark;
            dr["operationResult"] = oreationResult;
            dr["type"] = type;
            new ModifyData().OperationLog(dr);

        }
        #endregion

        #region 手工分页

        /// <summary>
        /// 手工分页
        /// </summary>
        /// <param name="pageType">分页类型。“0”不分页，“1”自动分页，“2”手工分页</param>
        /// <param name="content">文章内容</param>
        /// <returns></returns>
        protected string manualPaging(string pageType, string content)
        {
            // Page types other than "0" and "2", including "1", return this empty string.
            string info = string.Empty;

            //初始化手动分页加入的标记
            Regex regcontent = new Regex("<button.*?id=\"ZDSOFTPAGINGTAG\".*?</button>", RegexOptions.IgnoreCase);


            // Splitting on the marker tags yields one segment per page: content with two markers
            // gives three pages.
            if (pageType == "2")//判断为手动分页
            {
                //以窗口分页标记为准，分拆开文章的内容
                string[] ary = regcontent.Split(content);

                //分拆后字符串数组的长度就是文章的总页数
                int pageCount = ary.Length;

                //判断如果文章的总页数大于1，证明文章分了多页
                if (pageCount > 1)
                {
                    //循环生成文章的列表页码
                    int i;
                    // For pageIndex 2 of 3 the output is a link [1], a bold [2] and a link [3],
                    // each link pointing at the current path.
                    for (i = 1; i < pageIndex; i++)
                    {
                        // Links put pkId first and pageIndex second, matching pkId's positional
                        // read of the first value when two parameters are present.
                        info += " [<a href='" + HttpUtility.HtmlAttributeEncode(Request.Path) + "?pkId=" + pkId.ToString() + "&pageIndex=" + i.ToString() + "'>" + i.ToString() + "</a>] ";
                    }

                    //再单独生成当前页码，并屏蔽掉超链接
                    info += " [<b>" + pageIndex.ToString() + "</b>] ";

                    //最后生成剩余的页码
                    for (i = pageIndex + 1; i <= pageCount; i++)
                    {
                        info += " [<a href='" + HttpUtility.HtmlAttributeEncode(Request.Path) + "?pkId=" + pkId.ToString() + "&pageIndex=" + i.ToString() + "'>" + i.ToString() + "</a>] ";
                    }

                    // Closes the paragraph that is opened when the selected segment, ary[pageIndex
                    // - 1], is placed in front of the page list. A pageIndex below 1 or above the
                    // page count throws IndexOutOfRangeException.
                    info += "</p>";
                }
                //在分拆开的字符串数组中依照当前页码显示出文章的内容
                info = ary[pageIndex - 1] + "<p class='nsy-paging'>" + info;

            }
            else if (pageType == "0")//判断为不分页
            {
                //删除文章的内容中插入的表示手动分页的部分
                info = regcontent.Replace(content, string.Empty);
            }
            // For type "0" the marker buttons are stripped and the whole text is returned as one
            // page.
            return info;
        }

        #endregion

        #region 拆分人名

        /// <summary>
        /// 拆分人名获得人员姓名数组
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        protected string[] splitNames(string name)
        {
            //按照“，”拆分来自于关键词中存放的数据的字符串
            Regex regex = new Regex(",");
            // Splits only on the ASCII comma. An empty name yields one empty string, and adjacent
            // commas yield empty entries.
            string[] tagword = regex.Split(name);
            return tagword;
        }
        #endregion

        #region 过滤编辑器代码
        protected string FilterJavaScript(string html)
        {
            // Encodes the whole input first, so every tag, script tags included, becomes inert
            // text.
            string str = Server.HtmlEncode(html);
            Regex regbr = new Regex("&lt;br&gt;", RegexOptions.IgnoreCase);
            // Only the exact "<br>" form is restored, in any letter case: "<BR>" becomes "<br>",
            // while "<br/>" stays encoded.
            str = regbr.Replace(str, "<br>");

            return str;
        }

        #endregion



        #region URL转换成组件文件夹样式

        /// <summary>
        /// URL转换成组件文件夹样式
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        protected string ConvertUrl(string content)
        {
            // Replaces every occurrence of the current absolute site root with "./", so stored
            // content keeps relative links.
            content = content.Replace(PathPrefix, "./");
            return content;
        }

        /// <summary>
        /// 将组件文件夹样式的URL_转回实际的URL路径
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        protected string RConvertUrl(string content)
        {
            // Reverses ConvertUrl by turning every "./" into the current PathPrefix, so content is
            // rendered with the host of the current request.
            content = content.Replace("./", PathPrefix);
            return content;
        }
        #endregion

        #region 网站url地址变量生成器

        /// <summary>
        /// OA网站URL地址生成器
        /// </summary>
        protected string PathPrefix
        {
            get
            {
                string sitePath;
                // A root application path of "/" becomes "" so the joined path does not start its
                // folder part with a doubled slash.
                string ApplicationPath = this.Context.Request.ApplicationPath;
                int port = this.Context.Request.Url.Port;
                if (ApplicationPath == "/")
                {
                    ApplicationPath = "";
                }

                // Port 80 is left out of the path. Over HTTPS any port is left out as well, so
                // 8443 is dropped and the link falls back to the default port.
                if (port == 80)
                {
                    sitePath = this.Context.Request.Url.Host + ApplicationPath; //只是在域名
                }
                else
                {
                    if (this.Context.Request.IsSecureConnection == true)
                    {
                        sitePath = this.Context.Request.Url.Host + ApplicationPath; //使用https模式时，自动转为443端口
                    }
                    else
                    {
                        // For example, host h, application "/app" and plain HTTP on 8080 give
                        // h:8080/app, which the next step turns into "h:8080/app/".
                        sitePath = this.Context.Request.Url.Host + ":" + port.ToString() + ApplicationPath;
                    }
                }
                // The trailing slash is added and "//" collapsed before the scheme is prefixed, so
                // the scheme's own "//" is untouched.
                string s = (sitePath + "/").Replace("//", "/");
                //获取 HTTP 连接是否为安全套接字层 (SSL) 连接
                if (this.Context.Request.IsSecureConnection == true)
                {
                    return "https://" + s;
                }
                else
                {
                    return "http://" + s;
                }
            }
        }

        /// <summary>
        /// 搜索页面专用，通过正则表达式写入currentPageIndex参数_优化用
        /// </summary>
        /// <param name="currentPage"></param>
        /// <returns></returns>

        protected string UrlSetCurrentPageIndex(int currentPage)
        {
            string nUrl;
            // When the parameter is absent it is appended, starting with "?" if the URL has no
            // query and "&" otherwise.
            if (Request.QueryString["currentPageIndex"] == null)
            {
                if (Request.QueryString.Count == 0)
                {
                    nUrl = Request.Url.ToString() + "?currentPageIndex=" + currentPage.ToString();
                }
                else
                {
                    nUrl = Request.Url.ToString() + "&currentPageIndex=" + currentPage.ToString();
                }
            }
            else
            {
                // When present, the text "currentPageIndex=" plus its old value is replaced by the
                // new one throughout the URL: "currentPageIndex=3" with currentPage 5 becomes
                // "currentPageIndex=5".
                string oUrlStr = "currentPageIndex=" + Request.QueryString["currentPageIndex"].ToString();
                string nUrlStr = "currentPageIndex=" + currentPage.ToString();
                nUrl = Request.Url.ToString().Replace(oUrlStr, nUrlStr);
            }
            return nUrl;
        }
        #endregion



        #region 取得页码pageIndex-在页面请求参数参考页面PageIndex.aspx

        /// <summary>
        /// 取得页码pageIndex-在页面请求参数
        /// </summary>
        protected int currentPageIndex
        {
            get
            {
                try
                {
                    // A missing parameter (ToString on null) or a non-numeric value falls back to
                    // 1. Values of 0 or below pass through unchanged.
                    return Convert.ToInt32(Request.QueryString["currentPageIndex"].ToString());
                }
                catch (Exception)
                {
                    return 1;
                }

            }
        }

        protected int pageIndex
        {
            get
            {
                try
                {
                    // Request.Params also searches form fields, cookies and server variables, not
                    // only the query string. Missing or non-numeric values fall back to 1.
                    return Convert.ToInt32(Request.Params["pageIndex"].ToString());
                }
                catch (Exception)
                {
                    return 1;
                }

            }

        }
        /// <summary>
        /// 取得编号
        /// </summary>
        public int pkId
        {
            get
            {
                // The read is positional: with three query parameters the third value is the id,
                // and with one or two it is the first. Any other count gives 0, and a non-numeric
                // value throws FormatException.
                if (Request.QueryString.Count == 3)
                {
                    return Convert.ToInt32(Request.QueryString[2]);
                }
                else if (Request.QueryString.Count == 1 || Request.QueryString.Count == 2)
                {
                    return Convert.ToInt32(Request.QueryString[0]);
                }
                else
                {
                    return 0;
                }
            }
        }

        #endregion

        #region 页面传值
        /// <summary>
        /// 页面请求参数
        /// </summary>
        protected bool edit
        {
            get
            {
                // Convert.ToBoolean turns a missing session value (null) into false.
                return Convert.ToBoolean(Session["edit"]);
            }
            set
            {
                Session["edit"] = value;
            }
        }

        /// <summary>
        /// 权限设置
        /// </summary>
        protected PurviewUtility PurviewSet
        {
            get
            {
                // The "as" cast gives null when the key is absent or holds another type, which is
                // what CheckSession tests for.
                return this.Session["purviewSet"] as PurviewUtility;
            }
            set
            {
                Session["purviewSet"] = value;
            }
        }

        /// <summary>
        /// 用户真实姓名
        /// </summary>
        public string FullName
        {
            get
            {
                // Like the other user properties below, this dereferences PurviewSet directly and
                // throws NullReferenceException when no login object is in Session.
                return PurviewSet.FullName;
            }
        }

        /// <summary>
        /// 用户分组ID
        /// </summary>
        public int UsersGroupId
        {
            get
            {
                return PurviewSet.UsersGroupId;
            }
        }

        /// <summary>
        /// 用户登陆的账号名
        /// </summary>
        public string UserName
        {
            get
            {
                // CheckSession reads this after confirming PurviewSet exists, treating an empty
                // name as not logged in.
                return PurviewSet.UserName;
            }
        }

        /// <summary>
        /// 用户Id
        /// </summary>
        protected int UserId
        {
            get
            {
                // SetOperationLog treats 0 as an anonymous user.
                return PurviewSet.UserId;
            }
        }

        /// <summary>
        /// 网络内外平面的标志，为1时表示不允许访问外网
        /// </summary>
        protected int NetworkTest
        {
            get
            {
                // GateId uses this flag: a value of 1 makes it return -1.
                return PurviewSet.NetWorkTest;

            }
        }

        /// <summary>
        /// 是否为中心用户，为1时则读取阅读日志的权限为0(全部记录)，否则为1（只能查看自己单位的信息)
        /// </summary>
        protected int ReadInfoType
        {
            get
            {
                return PurviewSet.ReadInfoType;
            }
        }


        /// <summary>
        /// 用户组的最高权限
        /// </summary>
        protected int GradeId
        {
            get
            {
                try
                {
                    // Any exception while reading, such as a missing PurviewSet, falls back to 1,
                    // which keeps dt_grade's filter usable.
                    return PurviewSet.GradeId;
                }
                catch (Exception)
                {

                    return 1;
                }
            }
        }

        /// <summary>
        /// 信息可见范围
        /// gateId=0:全部用户可见
        /// gateId=1:仅内网用户可见
        /// gateId=2:仅外网用户可见
        /// </summary>
        protected int GateId
        {
            get
            {
                // NetworkTest 1 yields -1 whatever the address. Otherwise the client address goes
                // to Common.Utility.internalNetwork: a result of 1 maps to 2 and anything else to
                // 1. Reading NetworkTest throws when there is no login data.
                if (NetworkTest == 1) return -1;//不允许查看内外网信息
                else if (Common.Utility.internalNetwork(Request.UserHostAddress) == 1) return 2;
                else return 1;
            }

        }



        /// <summary>
        /// 是否最高管理权限
        /// </summary>
        public int IsAdmin
        {
            get
            {
                // Passes ManageAll through unchanged as an int.
                return PurviewSet.ManageAll;
            }
        }

        /// <summary>
        /// 头像图片
        /// </summary>
        public string Photo
        {
            get
            {
                // Returns the photo value stored with the login data, unchanged.
                return PurviewSet.Photo;
            }
        }

        #endregion
    }


}
