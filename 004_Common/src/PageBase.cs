/*
 * Page base class that adds several helpers to the inherited upload cleanup and script helpers. It
 * adds drop-down preselection, a web service call through a proxy built at run time, HTML pager
 * bars written into a Label, the absolute URL of the application root, an edit flag held in
 * session, and passport settings read from an XML file. The pager methods share the userPageFont
 * markup and expect the caller's url to already hold a query string, since every parameter is
 * added with &. readConfig must run before the passport fields are used, as nothing else here sets
 * them.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Data;
using System.Net;
using System.Text;
using Microsoft.CSharp;
using System.Web;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Common
{
    public class PageBase: DustbinFile
    {
        #region  声明PassPort需要使用的变量
        /// <summary>
        /// These five fields are filled only by readConfig, from the one record in PPLConfig.xml
        /// (columns passportsel, passporturl, serverid, serverkey, root). Before that call, or when
        /// the file is missing or holds other than one record, they stay null.
        /// </summary>
        protected string ispassport;          //使用的passport地址
        protected string passportUrl;         //PassPort地址
        protected string serverId;            //ServerID
        protected string serverKey;           //ServerKey
        protected string root;                //根节点
        #endregion

        /// <summary>
        /// 选中下拉列表
        /// </summary>
        protected void dropDown(DropDownList drop, int selected)
        {
            // Clearing the selection first keeps at most one item selected, which a DropDownList
            // requires when it renders. The number is compared as text, so 3 matches an item whose
            // Value is "3"; with no match, no item is flagged.
            drop.SelectedIndex = -1;
            foreach (ListItem item in drop.Items)
            {
                if (item.Value == selected.ToString())
                {
                    item.Selected = true;
                    break;
                }
            }
        }
        protected void dropDown(DropDownList drop, string selected)
        {
            // Works like the overload above, but matches the visible Text exactly, including case.
            drop.SelectedIndex = -1;
            foreach (ListItem item in drop.Items)
            {
                if (item.Text == selected)
                {
                    item.Selected = true;
                    break;
                }
            }
        }

        protected void dropDownValue(DropDownList drop, string selected)
        {
            drop.SelectedIndex = -1;
            foreach (ListItem item in drop.Items)
            {
                // Compares Value with the wanted string after trimming and lowering both, so " ab
                // " matches "AB"; a null selected throws.
                if (item.Value.ToLower().Trim() == selected.ToLower().Trim())
                {
                    item.Selected = true;
                    break;
                }
            }
        }
        /// <summary>
        /// Appends ?WSDL to url, downloads the description, and turns it into C# proxy code in the
        /// given namespace. It compiles that code in memory, creates the proxy class and calls
        /// methodname with args, returning the result. Nothing is cached, so every call downloads
        /// and compiles again.
        /// </summary>
        public static object InvokeWebservice(string url, string @namespace, string classname, string methodname, object[] args)
        {
            #region 从URL读取WSDL
            WebClient wc = new WebClient();
            Stream stream = wc.OpenRead(url + "?WSDL");

            System.Web.Services.Description.ServiceDescription sd = System.Web.Services.Description.ServiceDescription.Read(stream);
            System.Web.Services.Description.ServiceDescriptionImporter sdi = new System.Web.Services.Description.ServiceDescriptionImporter();
            sdi.AddServiceDescription(sd, "", "");
            CodeNamespace cn = new CodeNamespace(@namespace);

            //生成客户端代理类代码
            CodeCompileUnit ccu = new CodeCompileUnit();
            ccu.Namespaces.Add(cn);
            sdi.Import(cn, ccu);


            CSharpCodeProvider icc = new CSharpCodeProvider();
            //设定编译参数
            CompilerParameters cplist = new CompilerParameters();
            cplist.GenerateExecutable = false;
            cplist.GenerateInMemory = true;
            cplist.ReferencedAssemblies.Add("System.dll");
            cplist.ReferencedAssemblies.Add("System.XML.dll");
            cplist.ReferencedAssemblies.Add("System.Web.Services.dll");
            cplist.ReferencedAssemblies.Add("System.Data.dll");
            //编译代理类
            CompilerResults cr = icc.CompileAssemblyFromDom(cplist, ccu);

            // All compiler errors are joined, one per line, into a single Exception so the caller
            // sees every message at once.
            if (true == cr.Errors.HasErrors)
            {
                System.Text.StringBuilder sb = new StringBuilder();
                //如果有错误则将所有错误写在一个异常里。
                foreach (CompilerError ce in cr.Errors)
                {
                    sb.Append(ce.ToString());
                    sb.Append(System.Environment.NewLine);
                }
                throw new Exception(sb.ToString());
            }

            // The type is looked up as namespace.classname, so Proxy and Calc give Proxy.Calc; the
            // lookup ignores case and throws if the class is absent. The proxy needs a
            // parameterless constructor. GetMethod matches methodname exactly, so a wrong name
            // yields null and the Invoke call throws.
            Type t = cr.CompiledAssembly.GetType(@namespace + "." + classname, true, true);
            object obj = Activator.CreateInstance(t);
            return t.GetMethod(methodname).Invoke(obj, args);
            #endregion
        }

        /// <summary>
        /// 管理员页翻
        /// </summary>
        protected void TurnOverPageByManage(int currentPageIndex, int recordCount,int pageSize, string url, Label showPage)
        {
            // Page count is recordCount divided by pageSize rounded up, so 45 records at 20 per
            // page give 3 pages; a pageSize of 0 throws. The numbered links cover at most four
            // pages either side of the current one, clamped to 1..pageCount, so page 2 of 10 shows
            // pages 1 to 6.
            int pageCount;
            if (recordCount % pageSize == 0)
                pageCount = recordCount / pageSize;
            else
                pageCount = recordCount / pageSize + 1;
            int bc = currentPageIndex - 4;
            if (bc < 1)
                bc = 1;
            int ec = currentPageIndex + 4;
            if (ec > pageCount)
                ec = pageCount;
            // The emitted doCheck accepts only a whole number from 1 to pageCount, then navigates
            // with that page and the size chosen in the page_size list. onChangePage returns to
            // page 1 with the new size. Both find elements by the names pager_input, page_size and
            // buttongo written further down, so those names must stay in step.
            string add = "<script type=\"text/javascript\" language=\"Javascript\">function doCheck(el){var r=new RegExp(\"^\\\\s*(\\\\d+)\\\\s*$\");if(r.test(el.value)){if(RegExp.$1<1||RegExp.$1>"
                + pageCount + "){alert(\"页数必须介于1和" + pageCount + "之间!\");document.all['pager_input'].select();return false;}location.href=\""
                + url + "&currentPageIndex=\"+document.all['pager_input'].value+\"" + "&pageSize=\"+document.all['page_size'].options[document.all['page_size'].options.selectedIndex].value;return true;}alert(\"输入的页索引无效！\")"
                + ";document.all['pager_input'].select();return false;}function onChangePage(ps){location.href=\"" + url + "&currentPageIndex=1" + "&pageSize=\"+ps;return true;}</script>";
            showPage.Text = add + "<div class=\"privilio-paging\"><span class=\"privilio-pageNav\">";
            // First and previous links appear on any page but 1. Next and last appear unless this
            // is the last page or there are no records. With 0 records pageCount is 0, the number
            // loop is empty, and only the summary and jump box are drawn.
            if (currentPageIndex != 1)
            {
                showPage.Text += userPageUrl(1, "首页", url,pageSize);
                showPage.Text += userPageUrl(currentPageIndex - 1, "上一页", url,pageSize);
            }
            for (int i = bc; i <= ec; i++)
            {
                if (currentPageIndex != i)
                    showPage.Text += " " + userPageUrl(i, i.ToString(), url, pageSize) + " ";
                else
                    showPage.Text += " " + userPageFont(i) + " ";
            }
            if (currentPageIndex != pageCount && pageCount != 0)
            {
                showPage.Text += userPageUrl(currentPageIndex + 1, "下一页", url, pageSize);
                showPage.Text += userPageUrl(pageCount, "末页", url, pageSize);
            }
            showPage.Text += "</span><span class=\"privilio-pageSummary\">当前第"
+ userPageFont(currentPageIndex) + "页/共"
+ userPageFont(pageCount) + "页"
+" 每页"+userPageSelect(pageSize) 
+ "条/共"
+ userPageFont(recordCount) + "条记录</span><span class=\"privilio-pageJump\">跳转到：";
            showPage.Text += "<input type=\"text\" name=\"pager_input\" class=\"input-txt2\" value=\""
                + currentPageIndex + "\" onkeydown=\"if(event.keyCode==13){document.all['buttongo'].focus();return doCheck(document.all['pager_input']);}\">页<input type=\"button\" class=\"privilio-btn\" value=\"go\" name=\"buttongo\" onclick=\"doCheck(document.all['pager_input'])\"></span>";
            showPage.Text += "</div>";
        }
        private string userPageUrl(int i, string explain, string url,int j)
        {
            // Each link carries both the page index and the page size, so the chosen size is kept
            // while paging.
            return "<a href=" + url + "&currentPageIndex=" + i + "&pageSize=" + j + ">" + explain + "</a>";
        }
        private string userPageSelect(int i)
        {
            // Offers sizes 10, 15, 20, 50 and 100 with the current one marked. Any other size
            // marks 20, and because doCheck reads this list, a jump then asks for pageSize=20.
            if (i == 10)
                return "<select name=\"page_size\" onchange=\"onChangePage(this.options[this.options.selectedIndex].value);\" ><option value=\"10\" selected=\"selected\" >10</option><option value=\"15\">15</option><option value=\"20\">20</option><option value=\"50\">50</option><option value=\"100\">100</option></select>";
            else if (i == 15)
                return "<select name=\"page_size\" onchange=\"onChangePage(this.options[this.options.selectedIndex].value);\" ><option value=\"10\">10</option><option value=\"15\" selected=\"selected\" >15</option><option value=\"20\">20</option><option value=\"50\">50</option><option value=\"100\">100</option></select>";
            else if (i == 20)
                return "<select name=\"page_size\" onchange=\"onChangePage(this.options[this.options.selectedIndex].value);\" ><option value=\"10\">10</option><option value=\"15\">15</option><option value=\"20\" selected=\"selected\" >20</option><option value=\"50\">50</option><option value=\"100\">100</option></select>";
            else if (i == 50)
                return "<select name=\"page_size\" onchange=\"onChangePage(this.options[this.options.selectedIndex].value);\" ><option value=\"10\">10</option><option value=\"15\">15</option><option value=\"20\">20</option><option value=\"50\" selected=\"selected\" >50</option><option value=\"100\">100</option></select>";
            else if (i == 100)
                return "<select name=\"page_size\" onchange=\"onChangePage(this.options[this.options.selectedIndex].value);\" ><option value=\"10\">10</option><option value=\"15\">15</option><option value=\"20\">20</option><option value=\"50\">50</option><option value=\"100\" selected=\"selected\" >100</option></select>";
            else
                return "<select name=\"page_size\" onchange=\"onChangePage(this.options[this.options.selectedIndex].value);\" ><option value=\"10\">10</option><option value=\"15\">15</option><option value=\"20\" selected=\"selected\" >20</option><option value=\"50\">50</option><option value=\"100\">100</option></select>";
        }
        private string userPageFont(int i)
        {
            return "<span class=\"privilio-num\" >" + i.ToString() + "</span>";
        }

        
        /// <summary>
        /// Same as userPageUrl but without pageSize, for use by TurnOverPage.
        /// </summary>
        private string PageUrl(int i, string explain, string url)
        {
            return "<a href=" + url + "&currentPageIndex=" + i + ">" + explain + "</a>";
        }
        /// <summary>
        /// Draws the same pager as TurnOverPageByManage, but its links and jump script pass only
        /// currentPageIndex. The page size appears as plain text and is not carried in any URL it
        /// builds.
        /// </summary>
        protected void TurnOverPage(int currentPageIndex, int recordCount, int pageSize, string url, Label showPage)
        {
            int pageCount;
            if (recordCount % pageSize == 0)
                pageCount = recordCount / pageSize;
            else
                pageCount = recordCount / pageSize + 1;
            int bc = currentPageIndex - 4;
            if (bc < 1)
                bc = 1;
            int ec = currentPageIndex + 4;
            if (ec > pageCount)
                ec = pageCount;
            string add = "<script type=\"text/javascript\" language=\"Javascript\">function doCheck(el){var r=new RegExp(\"^\\\\s*(\\\\d+)\\\\s*$\");if(r.test(el.value)){if(RegExp.$1<1||RegExp.$1>"
                + pageCount + "){alert(\"页数必须介于1和" + pageCount + "之间!\");document.all['pager_input'].select();return false;}location.href=\""
                + url + "&currentPageIndex=\"+document.all['pager_input'].value;return true;}alert(\"输入的页索引无效！\")" +
                ";document.all['pager_input'].select();return false;}</script>";
            showPage.Text = add + "<div class=\"privilio-paging\"><span class=\"privilio-pageNav\">";
            if (currentPageIndex != 1)
            {
                showPage.Text += PageUrl(1, "首页", url);
                showPage.Text += PageUrl(currentPageIndex - 1, "上一页", url);
            }
            for (int i = bc; i <= ec; i++)
            {
                if (currentPageIndex != i)
                    showPage.Text += " " + PageUrl(i, i.ToString(), url) + " ";

                else
                    showPage.Text += " " + userPageFont(i) + " ";
            }
            if (currentPageIndex != pageCount && pageCount != 0)
            {
                showPage.Text += PageUrl(currentPageIndex + 1, "下一页", url);
                showPage.Text += PageUrl(pageCount, "末页", url);
            }
            showPage.Text += "</span><span class=\"privilio-pageSummary\">当前第"
+ userPageFont(currentPageIndex) + "页/共"
+ userPageFont(pageCount) + "页"
+ " 每页"+userPageFont(pageSize) + "条/共"
+ userPageFont(recordCount) + "条记录</span><span class=\"privilio-pageJump\">跳转到：";
            showPage.Text += "<input type=\"text\" name=\"pager_input\" class=\"input-txt2\" value=\""
                + currentPageIndex + "\" onkeydown=\"if(event.keyCode==13){document.all['buttongo'].focus();return doCheck(document.all['pager_input']);}\">页<input type=\"button\" class=\"privilio-btn\" value=\"go\" name=\"buttongo\" onclick=\"doCheck(document.all['pager_input'])\"></span>";
            showPage.Text += "</div>";
        }

        /// <summary>
        /// 枚举：认证站点状态
        /// </summary>
        protected enum StatusOfCheckingStandAlone
        {
            ChildSiteWithValidSN,
            ChildSiteWithUnValidSN,
            MainSiteWithValidSN,
            MainSiteWithUnValidSN
        }
        /// <summary>
        /// 获取路径前缀地址
        /// </summary>
        protected string PathPrefix
        {
            get
            {
                string host;
                string path = this.Context.Request.ApplicationPath;
                int port = this.Context.Request.Url.Port;

                if (path == "/")
                    path = "";
                if (port == 80)
                {
                    host = this.Context.Request.Url.Host + path;
                }
                else
                {
                    host = this.Context.Request.Url.Host + ":" + port + path;
                }
                string prefix = (host + "/").Replace("//", "/");
                if (this.Context.Request.IsSecureConnection)
                    return "https://" + prefix;
                return "http://" + prefix;
            }
        }
        /// <summary>
        /// 是否编辑
        /// </summary>
        protected bool edit
        {
            // Convert.ToBoolean turns a missing session entry into false.
            get { return Convert.ToBoolean(Session["edit"]); }
            set { Session["edit"] = value; }
        }
        /// <summary>
        /// 读取配置
        /// </summary>
        protected void readConfig()
        {
            #region 读取存储用户passport信息的XML文件
            // Leaves the passport fields untouched when LoadPPLConfig returns null; a record
            // missing any of the five columns throws.
            DataSet ds = LoadPPLConfig();
            if (ds != null)
            {
                DataRow dr = ds.Tables[0].Rows[0];
                ispassport = dr["passportsel"].ToString();
                passportUrl = dr["passporturl"].ToString();
                serverId = dr["serverid"].ToString();
                serverKey = dr["serverkey"].ToString();
                root = dr["root"].ToString();
            }
            #endregion
        }
        #region 装载Passport用户信息
        protected DataSet LoadPPLConfig()
        {
            // Returns the data only when the file exists and its first inferred table has exactly
            // one row; zero or several records give null. A file that yields no table throws at
            // Tables[0].
            if (File.Exists(Server.MapPath("~/PassPortLogin/PPLConfig.xml")))
            {
                DataSet ds = new DataSet();
                ds.ReadXml(Server.MapPath("~/PassPortLogin/PPLConfig.xml"));
                if (ds.Tables[0].Rows.Count == 1)
                    return ds;
                else
                    return null;
            }
            else
                return null;
        }
        #endregion
    }

}
