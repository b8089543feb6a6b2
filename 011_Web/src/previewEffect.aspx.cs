/*
 * Renders a preview of a page layout, taken either from a stored layout template chosen by the
 * single query-string value or from template markup posted in the form. init gathers the template
 * and its item names, and layout walks them in step. For each item, layout writes that item's
 * literal template segment and then either a button's code or the module chosen by LoadModule.
 * Each module is a user control, fixed sample text, or a beautified news item. Everything is
 * appended to the left placeholder in call order, so the preview reproduces the template's
 * sequence.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text.RegularExpressions;
using DataAccess;
namespace Web
{
    #region previewEffect页面
    public class previewEffect : ArtDesign
    {
        #region 变量

        /// <summary>
        /// Background attribute written by the page markup: empty, a full background="..."
        /// attribute built from the stored template, or the raw posted sWidths value.
        /// </summary>
        protected string bgpic;
        /// <summary>
        /// Read from the template row, forced to 0 for posted templates, and overwritten by
        /// beautifyItem with each beautified item's first parameter.
        /// </summary>
        protected int isArtDesign;//为“1”时为创意栏目
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label explain;
        protected System.Web.UI.WebControls.PlaceHolder left;
        #endregion

        #region 页面载入
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // A postback is answered with a redirect to the same URL, so the preview is only ever
            // built from a fresh GET.
            if (!IsPostBack)
            {
                init();
            }
            else
            {
                Response.Redirect(Request.Url.ToString());
            }
        }
        #endregion

        #region Web 窗体设计器生成的代码
        protected override void OnInit(EventArgs e)
        {

            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
        }
        #endregion

        #region 自定义程序

        /// <summary>
        /// 初始化页面 
        /// </summary>
        private void init()
        {
            // Exactly one query-string value means a stored template id; any other count,
            // including zero, means the template arrives in the posted form.
            int getValueCount = Request.QueryString.Count;
            string template;//模板代码
            string itemNames;//栏目名称
            if (getValueCount == 1)
            {
                DataRow templateRow = this.GetLayoutTemplate(layoutTemplateId);
                template = templateRow["template"].ToString();
                // The template is rewritten before its item names and segments are split out, so
                // the output contains the converted markup.
                template = webBase.ConvertString.contentToFullUrl(template, PathPrefix);
                FilterTabButton(ref template);
                itemNames = templateRow["itemName"].ToString();

                isArtDesign = Convert.ToInt32(templateRow["isArtDesign"].ToString());
                // An empty bgpic column yields no attribute; otherwise the value becomes a quoted
                // background attribute, e.g. img.gif becomes background="img.gif".
                if (templateRow["bgpic"].ToString() == "")
                {
                    bgpic = "";
                }
                else
                {
                    bgpic = "background=\"" + templateRow["bgpic"].ToString() + "\"";
                }
            }
            else
            {
                // If sContent or sWidths is absent, calling ToString on the missing value throws,
                // the catch returns, and nothing is added to the page.
                try
                {
                    template = Request.Form["sContent"].ToString();
                    FilterTabButton(ref template);
                    bgpic = Request.Form["sWidths"].ToString();
                }
                catch
                {
                    return;
                }
                // Posted markup carries no separate name column, so names are recovered from the
                // button tags inside it.
                itemNames = getItemNames(template);
                isArtDesign = 0;
            }
            string[] layOutItemNames = splitNames(itemNames);//栏目名称数组
            string[] layOutItems = splitItem(template);//栏目代码数组
            // The name array and the segment array are index-aligned, and layout also reads one
            // segment past the last name.
            layout(layOutItemNames, layOutItems, this.getItems(template));
        }

        /// <summary>
        /// 从排版页面获取栏目名称
        /// </summary>
        /// <param name="template">排版代码</param>
        /// <returns>栏目名称</returns>
        private string getItemNames(string template)
        {
            // Non-greedy match of each BUTTON tag carrying this id; the pattern has no capture
            // groups, so the inner loop sees only the whole match once.
            Regex r = new Regex("<BUTTON.*?id=QXNSY2005.*?>", RegexOptions.IgnoreCase);
            Match m = r.Match(template);
            string buttomCode = "";
            string itemNames = "";
            while (m.Success)
            {
                foreach (Group g in m.Groups)
                { //循环对象，取出每一组的值


                    // Strips everything up to name=, leaving the name value followed by the tag's
                    // closing '>'.
                    buttomCode = Regex.Replace(g.Value, "<BUTTON.*?id=QXNSY2005.*?name=", "", RegexOptions.IgnoreCase);

                    itemNames += buttomCode;
                }

                m = m.NextMatch();
            }
            // The trailing '>' is removed and the remaining ones become commas. Two buttons named
            // 001 and 300?a=1 give "001>300?a=1>", then "001>300?a=1", then "001,300?a=1". With no
            // matching buttons the result is empty.
            if (itemNames.Trim().Length > 1)
            {
                itemNames = itemNames.Substring(0, itemNames.Length - 1);
            }
            itemNames = itemNames.Replace(">", ",");
            return itemNames;
        }

        /// <summary>
        /// 栏目布局
        /// </summary>
        /// <param name="itemNames">栏目名称</param>
        /// <param name="layoutItems">栏目代码</param>
        /// <param name="buttom">按钮代码</param>
        private void layout(string[] itemNames, string[] layoutItems, string[] buttom)
        {
            // Pointing parent at left makes showItem's controls and show's literals share one
            // control list, preserving output order.
            parent = left;
            int channelCount = 0;           //记录频道个数
            string html;
            for (int i = 0; i < itemNames.Length; i++)
            {
                // The literal segment is written before its item, so each module appears where its
                // button stood in the template.
                html = layoutItems[i];
                show(html);
                // A name is a code optionally followed by '?' and its parameters; anything after a
                // second '?' is dropped.
                string[] nameParams = itemNames[i].Split('?');
                string name = nameParams[0];
                if (nameParams.Length == 1)
                {
                    LoadModule(name, "");
                }
                else
                {
                    // Codes 300, 105 and 201 carrying parameters are rendered as their button code
                    // instead of a module, and only 300 adds to the channel count. Code 105
                    // without parameters still goes to LoadModule.
                    switch (name)
                    {
                        case "300":
                            channelCount++;
                            show(buttom[i]);
                            break;
                        case "105":
                        case "201":
                            show(buttom[i]);
                            break;
                        default:
                            LoadModule(name, nameParams[1]);
                            break;
                    }
                }
            }
            // Writes the closing segment after the last item; if there is none, the out-of-range
            // exception is swallowed.
            try
            {
                show(layoutItems[itemNames.Length]);
            }
            catch { }
            // The label is written only when at least one 300 item appeared, e.g. two give
            // 共有2个频道栏目区.
            if (channelCount != 0)
            {
                this.explain.Text = "共有" + channelCount.ToString() + "个频道栏目区";
            }
        }

        /// <summary>
        /// 加载栏目
        /// </summary>
        /// <param name="itemName">栏目名称</param>
        /// <param name="aParams">栏目属性如标题长度等</param>
        private void LoadModule(string itemName, string aParams)
        {
            string item = "";
            // Codes 000, 005 and 006 all load the remind control; unlisted codes add nothing,
            // leaving only the segment already written.
            switch (itemName)
            {
                case "000":
                    item = "remind";
                    showItem(item, aParams);
                    break;
                case "001":
                    item = "banner";
                    showItem(item, aParams);
                    break;
                case "002":
                    item = "menuLayout";
                    showItem(item, aParams);
                    break;
                case "003"://全文检索
                    item = "library";
                    showItem(item, aParams);
                    break;
                case "004":
                    item = "AddToFavorite";  
                    showItem(item, aParams);
                    break;
                case "005":
                    item = "remind";						//登录提示
                    showItem(item, aParams);
                    break;
                case "006":
                    item = "remind";						//收藏提示
                    showItem(item, aParams);
                    break;
                case "007":
                    item = "SetHomePage";						//设为首页
                    showItem(item, aParams);
                    break;
                case "100":
                    item = "itemNav";
                    // The preview has no real menu, so the navigation control is told menu 0.
                    aParams += "@menuId=" + 0;
                    showItem(item, aParams);
                    break;
                case "101":
                    showTitle("副标题", aParams);
                    break;
                case "102":
                    showTitle("详细标题", aParams);
                    break;
                case "111":
                    showLockStepNews(aParams);    //上下文新闻
                    break;
                case "103":
                    // The preview has no article, so the author, time, visit-count and source
                    // items show fixed sample values. The author is wrapped in a mailto link
                    // because the mail string is non-empty.
                    string author = "ExampleSoft";
                    string mail = "support@portal.example";
                    if (author == "")
                        return;
                    if (mail != "")
                        author = "<a href=\"mailto:" + mail + "\">" + author + "</a>";
                    author = "作者：" + author;
                    showFont(author, aParams);
                    break;
                case "104":
                    showFont("发表时间：" + DateTime.Now.ToString(), aParams);
                    break;
                case "110":
                    showFont("访问次数：10000", aParams);
                    break;
                case "105":
                    string source = "示例综合门户系统";
                    string from = "http://www.portal.example";
                    if (source == "")
                        return;
                    if (from != "")
                        source = "<a href=\"" + from + "\">" + source + "</a>";
                    source = "来源：" + source;
                    showFont(source, aParams);
                    break;
                case "106":
                    item = "itemReview";
                    // Review and related-news controls receive news id 0 appended to their
                    // parameters in the same @name=value form.
                    aParams += "@newsId=0";
                    showItem(item, aParams);
                    break;
                case "107":
                    item = "correlation";
                    aParams += "@newsId=0" + "@about=" + "示例综合门户系统";
                    showItem(item, aParams);
                    break;
                case "108":					//热点新闻
                case "200":				 //banner样式
                    // Both codes take the same path; beautifyItem reads five numeric parameters
                    // from aParams.
                    this.beautifyItem(aParams);
                    break;
                case "112":
                    item = "set_font";
                    showItem(item, aParams);
                    break;
                case "113":
                    item = "set_print";
                    showItem(item, aParams);
                    break;
                case "114":
                    item = "set_close";
                    showItem(item, aParams);
                    break;
                case "115":
                    item = "set_scroll";
                    showItem(item, aParams);
                    break;
                case "116":
                    item = "set_zoom";
                    showItem(item, aParams);
                    break;
            }
        }

        /// <summary>
        /// 显示上下文新闻
        /// </summary>
        private void showLockStepNews(string itemParameters)
        {
            // Parameters use the form name=value@name=value; every part must contain '=', and only
            // the first value is used, as the layout type.
            string[] parameters = itemParameters.Trim().Split('@');
            int count = parameters.Length;
            string[] name = new string[count];
            string[] value = new string[count];
            for (int i = 0; i < parameters.Length; i++)
            {
                string[] nameAndValue = parameters[i].Split('=');
                name[i] = nameAndValue[0];
                value[i] = nameAndValue[1];
            }
            string type = value[0];
            string text = string.Empty;
            // Both the previous and next links point back to the current preview URL,
            // attribute-encoded before being placed in href.
            string url = HttpUtility.HtmlAttributeEncode(Request.Url.ToString());
            // Types 0 and unknown give an inline link pair with a separator, 1 stacks the links,
            // and 2 adds labels and a placeholder headline.
            switch (type)
            {
                case "0":
                    text = "<div class=\"nsy-newsUpDown\" ><span class=\"nsy-newsUp\"><a href=\"" + url + "\" target=\"_self\" title=\"上一条新闻标题\">上一条</a></span><span class=\"nsy-Split\"> | </span><span class=\"nsy-newsDown\"><a href=\"" + url + "\" target=\"_self\" title=\"下一条新闻标题\">下一条</a></span></div>";
                    break;
                case "1":
                    text = "<div class=\"nsy-newsUpDown\" ><span class=\"nsy-newsUp\" style=\"display: block;\"><a href=\"" + url + "\" target=\"_self\" title=\"上一条新闻标题\">上一条</a></span><span class=\"nsy-newsDown\"><a href=\"" + url + "\" target=\"_self\" title=\"下一条新闻标题\">下一条</a></span></div>";
                    break;
                case "2":
                    text = "<div class=\"nsy-newsUpDown\" ><span class=\"nsy-newsUp\" style=\"display: block;\"><span>上一条：</span><a href=\"" + url + "\"target=\"_self\" title=\"上一条新闻标题\" >新闻标题</a></span><span class=\"nsy-newsDown\"><span>下一条：</span><a href=\"" + url + "\"target=\"_self\" title=\"下一条新闻标题\" >新闻标题</a></span></div>";
                    break;
                default:
                    text = "<div class=\"nsy-newsUpDown\" ><span class=\"nsy-newsUp\"><a href=\"" + url + "\" target=\"_self\" title=\"上一条新闻标题\">上一条</a></span><span class=\"nsy-Split\"> | </span><span class=\"nsy-newsDown\"><a href=\"" + url + "\" target=\"_self\" title=\"下一条新闻标题\">下一条</a></span></div>";
                    break;
            }
            show(text);
        }

        /// <summary>
        /// 显示栏目属性
        /// </summary>
        private void showFont(string str, string itemParameters)
        {
            // The parameter string is not used; the text is only trimmed and wrapped in a span.
            show("<span>" + str.Trim() + "</span>");
        }

        /// <summary>
        /// 以栏目相同的属性显示显示文本
        /// </summary>
        /// <param name="title">要显示的字符</param>
        /// <param name="itemParameters">属性</param>
        private void showTitle(string title, string itemParameters)
        {
            string[] parameters = itemParameters.Trim().Split('@');
            int count = parameters.Length;
            string[] name = new string[count];
            string[] value = new string[count];
            for (int i = 0; i < parameters.Length; i++)
            {
                string[] nameAndValue = parameters[i].Split('=');
                name[i] = nameAndValue[0];
                value[i] = nameAndValue[1];
            }
            // The first value is taken as the pixel width: "width=120" gives style="width:120px".
            string width = value[0];
            show("<span style=\"width:" + width + "px\">" + title.Trim() + "</span>");
        }

        /// <summary>
        /// 栏目元素初始化（绑定默认数据方法）
        /// </summary>
        /// <param name="item">元素名称</param>
        /// <param name="aparams">元素的属性</param>
        private void showItem(string item, string aParams)
        {
            string uniqueId;
            string path = "./Module/" + item + ".ascx";
            // The user control file name is the item name under ./Module, e.g. banner becomes
            // ./Module/banner.ascx.
            Control item1 = this.Page.LoadControl(path);	//加载包含该栏目的用户控件
            parent.Controls.Add(item1);						//把栏目加载到底层居中板上

            // ClientID is read after the control joins the tree, so it reflects the control's
            // place in the page.
            uniqueId = item1.ClientID.ToString();			//获取ID
            // Appends "@id=" and the client id to the parameters. The control must contain a
            // TextBox with ID itemParameters, otherwise the cast or the Text assignment fails.
            aParams = aParams + "@id=" + uniqueId;			//取得当前控件ID
            TextBox rOne = (TextBox)item1.FindControl("itemParameters");
            rOne.Text = aParams;

        }

        /// <summary>
        /// 通过模板Id获取排版代码
        /// </summary>
        /// <param name="layoutTemplateId">模板Id</param>
        /// <returns>模板代码</returns>
        private DataRow GetLayoutTemplate(int layoutTemplateId)
        {
            DataSet ds = new DataSet();
            GetData get = new GetData();

            ds = get.LayoutTemplateByPkId(layoutTemplateId);

            // Uses the first row of the table named "table"; an id with no row makes this line
            // throw.
            DataRow row = ds.Tables["table"].Rows[0];
            return row;

        }

        /// <summary>
        /// 输出字符串
        /// </summary>
        /// <param name="code">要输出的字符串</param>
        protected void show(string code)
        {
            // The string is added as a LiteralControl, so it is rendered exactly as given, without
            // encoding.
            this.left.Controls.Add(new LiteralControl(code));
        }
        #endregion

        #region 私有属性
        /// <summary>
        /// 从QueryString读取模板Id
        /// </summary>
        private int layoutTemplateId
        {
            get
            {
                try
                {
                    // Reads the first query-string value by position, not by name; a missing or
                    // non-numeric value gives 0.
                    return Convert.ToInt32(Request.QueryString[0].ToString());
                }
                catch
                {
                    return 0;
                }
            }
        }
        #endregion
        /// <summary>
        /// 美化新闻，每日一图 10.18.09
        /// </summary>
        /// <param name="itemParameters"></param>
        private void beautifyItem(string itemParameters)
        {
            // The five values are read by position and their names are ignored, so the order is
            // isArtDesign, width, searchType, bigClassId, recorderNum. Fewer entries or a
            // non-integer value throws.
            string[] parameters = itemParameters.Trim().Split('@');
            int count = parameters.Length;
            string[] name = new string[count];
            int[] value = new int[count];
            for (int i = 0; i < parameters.Length; i++)
            {
                string[] nameAndValue = parameters[i].Split('=');
                name[i] = nameAndValue[0];
                value[i] = Convert.ToInt32(nameAndValue[1]);
            }
            isArtDesign = value[0];
            int width = value[1];
            int searchType = value[2];//位图预览和当今技术栏目预览
            int bigClassId = value[3];
            int recorderNum = value[4];
            // Also sets name from the class row, before either rendering branch runs.
            item = GetTemplateCodeByBigClassId(bigClassId);
            // Example: "a=1@w=300@t=0@c=5@n=8" gives item from class 5 and itemParams
            // "width=300@bigClassId=5@recorderNum=8@layoutTemplateId=" followed by the page's
            // template id.
            itemParameters = "width=" + width + "@bigClassId=" + bigClassId + "@recorderNum="
                             + recorderNum + "@layoutTemplateId=" + layoutTemplateId;
            itemParams = itemParameters;
            // A value of 1 renders through outTable; any other value goes through loadMoudle.
            if (isArtDesign == 1)//创意栏目
            {
                string itemName = this.name;
                this.name = itemName;
                outTable();
            }
            else
            {
                loadMoudle();
            }
        }

        /// <summary>
        /// 根据分类Id获取模板代码
        /// </summary>
        /// <param name="id">分类Id</param>
        /// <returns>模板代码</returns>
        protected string GetTemplateCodeByBigClassId(int id)
        {
            DataSet ds = new DataSet();
            GetData get = new GetData();

            ds = get.BigClassByPkId(id);

            // Takes the first row of the class; the code column is trimmed before returning.
            DataRow row = ds.Tables["table"].Rows[0];
            name = row["name"].ToString();
            string code = row["code"].ToString().Trim();

            return code;

        }
    }
    #endregion

}
