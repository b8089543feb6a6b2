/*
 * Base class for the content-management pages. Menu rows are walked from a child up to its root to
 * build a breadcrumb trail, and query-string values, session values and per-menu permission data
 * are exposed as properties. Titles and paths are measured by a simple pixel rule and shortened to
 * fit a width. Article, list and channel pages are saved as static HTML by fetching each rendered
 * page over HTTP from PathPrefix, rewriting its links for the folder it is saved to, and writing
 * the row's new staticUrl and staticTime back through ModifyData.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using Common;
using DataAccess;
/// <summary>
/// 文章内容页的父类
/// </summary>
namespace Web.User
{
    /// <summary>
    /// Inherits from PageBase, which supplies UserId, PathPrefix, alert, CheckSession and
    /// SetOperationLog used below. Holds per-request state: the breadcrumb buffer and the cached
    /// InitControl and permission objects live only as long as one page instance.
    /// </summary>
    public class UserPageBase : PageBase
    {
        /// <summary>
        /// Breadcrumb names filled by menuNavBuild, with the current menu at index 0 and the root
        /// menu at index i. Both navigation methods replace it with a ten-slot array before each
        /// build, so a chain deeper than ten menus runs past its end.
        /// </summary>
        protected string[] pageNav;
        /// <summary>
        /// Index of the last slot written in pageNav. After a build it equals the number of
        /// ancestors above the starting menu, so i + 1 names are present.
        /// </summary>
        protected int i;
        #region 初始化静态变量
        /// <summary>
        /// Backing field for IC, created on first read and then reused for the rest of the request.
        /// </summary>
        private InitControl _ic;
        #endregion

        #region 构造函数
        public UserPageBase()
        {
        }
        
        

        #endregion

        #region 页面顶端按菜单级别导航
        /// <summary>
        /// 得到当前菜单的pkid得到当前的级别并显示导航
        /// </summary>
        /// <param name="pkId"></param>
        private void menuNavBuild(int pkId)
        {
            
            // Recursive step for the breadcrumb. It reads one menu row, stores its name at
            // pageNav[i], and then recurses on the parent id until it reaches a parent id of 0.
            // Callers must reset pageNav and i first. A pkId with no matching row fails at Rows[0]
            // and throws.
            DataSet ds = new DataSet();
            int iGray;
            GetData getdata = new GetData();
            ds = getdata.MenuByPkIdAndGradeId(pkId, 1000000);
            // Columns are read by position: column 1 is the parent menu id (held in iGray) and
            // column 2 is the display name.
            iGray = Convert.ToInt32(ds.Tables["table"].Rows[0][1].ToString());
            pageNav[i] = ds.Tables["table"].Rows[0][2].ToString();
            // A parent id of 0 marks the root. Recursion stops here, so i stays on the root's
            // slot.
            if (iGray == 0)
            {
                return;
            }
            i += 1;
            menuNavBuild(iGray);
        }

        /// <summary>
        /// 设置导航显示
        /// </summary>
        /// <param name="menu_pkid"></param>
        /// <param name="place1"></param>
        protected void SetPlaceHead(int menu_pkid, PlaceHolder place1)
        {
            // Builds the same root-to-current trail as GetPageNav and adds it to place1 as a
            // single Label, not returning it as a string.
            Label lb = new Label();
            pageNav = new string[10];
            i = 0;
            this.menuNavBuild(menu_pkid);
            StringBuilder sbr = new StringBuilder();
            // Reads pageNav backwards so that the root comes first. For example, with current C,
            // parent B and root A, pageNav is [C, B, A] and i is 2, and the output is "A
            // &nbsp;&gt;&nbsp; B &nbsp;&gt;&nbsp; C".
            for (int j = 0; j < i + 1; j++)
            {
                sbr.Append(pageNav[i - j]);
                // The separator is added after every name except the last one, where j equals i.
                if( j >= 0 & j < i )
                {
                    sbr.Append(" &nbsp;&gt;&nbsp; ");
                }
            }
            lb.Text = sbr.ToString();
            place1.Controls.Add(lb);
        }
        /// <summary>
        /// 获得导航
        /// </summary>
        /// <param name="menu_pkid"></param>
        /// <returns></returns>
        protected string GetPageNav(int menu_pkid)
        {
            // Rebuilds the breadcrumb state from scratch, because pageNav and i are shared fields
            // that are overwritten by every build.
            pageNav = new string[10];
            i = 0;
            this.menuNavBuild(menu_pkid);
            StringBuilder sbr = new StringBuilder();
            // Same reversal as SetPlaceHead. A root menu on its own (i = 0) yields just its name
            // with no separator.
            for (int j = 0; j < i + 1; j++)
            {
                sbr.Append(pageNav[i - j]);
                if( j >= 0 & j < i )
                {
                    sbr.Append(" &nbsp;&gt;&nbsp; ");
                }
            }
            return sbr.ToString();
        }
        #endregion

        #region 权限控制
        /// <summary>
        /// 检验序列号是否可用
        /// </summary>
        protected void CheckSNUser()
        {
            // The serial state is read from application state and must already be set there,
            // because ToString on a missing entry throws. Only the first literal passes without
            // any action.
            string snState = Application["SNstate"].ToString();
            if (snState != "Bingle")
            {
                if (snState == "expSN")
                {
                    // The expiry state gives a grace period measured from the serial's expiry
                    // time.
                    DateTime expTime = calderoFunctionControle.GetSerialTime();
                    TimeSpan ts = DateTime.Now - expTime;
                    // TimeSpan.Days truncates, so 30 days and 23 hours still counts as 30 and only
                    // shows the warning. If the expiry time is still in the future, Days is
                    // negative, both branches are skipped and the page continues.
                    int tsDay = ts.Days;
                    if (tsDay >= 0 && tsDay <= 30)
                    {
                        // During days 0 to 30 the page keeps working and only shows the warning.
                        alert("序列号已于【" + expTime.ToShortDateString() + "】过期，内容管理后台将在该日期30天后停用！请尽快联系厂商");
                        return;
                    }
                    else if (tsDay > 30)
                    {
                        // Past 30 days the request is sent to the error page, with the state
                        // appended to the type parameter.
                        Response.Redirect("~/ErrorSys.aspx?type=CMC" + snState);
                    }
                }
                else {
                    // Any state other than the two handled literals is sent straight to the error
                    // page.
                    Response.Redirect("~/ErrorSys.aspx?type=CMC" + snState);
                }
            }
        }
        

        /// <summary>
        /// 授权操作
        /// </summary>
        /// <param name="menuId"></param>
        /// <param name="canManage">是否允许维护该栏目</param>
        protected void authorizationUser(int menuId, ref bool canManage)
        {
            // The session check runs before any database lookup, so UserId is available for the
            // assignment query below.
            this.CheckSession();
            try
            {
                // Starts as true. It becomes false only when the menu's template is missing from
                // the filtered template view further down.
                canManage = true;
                
                DataSet ds = new DataSet();

                GetData gd = new GetData();
                // Looks up whether this user is assigned to this menu. An empty result means the
                // user has no assignment for it.
                ds = gd.ModuleAssignByUsersIdAndMenuId(UserId, menuId);

                if (ds.Tables["table"].Rows.Count == 0)//栏目对用户授权时该菜单是否存在
                {
                    alert("严重警告，系统发现您正试图越权使用！");
                    // Response.Redirect ends the response by aborting the thread. That abort is
                    // also caught by the bare catch below, which then issues a second redirect to
                    // the same page.
                    Response.Redirect("zmkm.aspx");
                    Response.End();
                }

                GetData getDataModule = new GetData();
                DataSet dsModuleInfo = getDataModule.GetTemplateByMenuId(menuId);
                string menuName = "";
                // A menu with no template row skips the edition check and leaves canManage true.
                if (dsModuleInfo.Tables[0].Rows.Count != 0)
                {
                    int moduleId = (int)dsModuleInfo.Tables[0].Rows[0]["templateId"];
                    string moduleName = dsModuleInfo.Tables[0].Rows[0]["templateName"].ToString();
                    menuName = dsModuleInfo.Tables[0].Rows[0]["menuName"].ToString();
                    GetData getTemplate = new GetData();
                    DataSet dsTemplate = new DataSet();
                    dsTemplate = getTemplate.Template();
                    DataView dv1 = new DataView();
                    dv1.Table = dsTemplate.Tables["table"];
                    // The full template list is passed through
                    // calderoFunctionControle.itemControle. The filter that follows then checks
                    // the menu's template against whatever view that call returns.
                    dv1 = calderoFunctionControle.itemControle(dv1);
                    dv1.RowFilter = "pkId=" + moduleId.ToString();
                    // No match means the template is outside the allowed set. The user is told,
                    // and canManage is returned as false rather than being redirected.
                    if (dv1.Count == 0)
                    {
                        canManage = false;
                        alert("对不起，您所使用的是网站生成系统" + this.GetCalderoVersion() + "。\\r\\n菜单“" + menuName + "”对应的栏目不属于该版本，无法进行数据维护！");
                    }
                }
                
            }
            catch
            {
                // Any failure in the lookups, including a missing Rows[0] or a bad cast of
                // templateId, redirects without ending the response, so the rest of the page still
                // runs.
                Response.Redirect("zmkm.aspx",false);
            }
        }
        /// <summary>
        /// 初始化管理权
        /// </summary>
        /// <param name="btn1">添加</param>
        /// <param name="btn2">删除</param>
        /// <param name="btn3">保存</param>
        /// <param name="btn4">排序</param>
        protected void InitButtonCanManage(Button btn1, Button btn2, Button btn3, Button btn4, Button btn5, bool canManage)
        {
            // When managing is allowed, nothing is touched. Otherwise every button passed in is
            // disabled, and null arguments let a page skip buttons it does not have.
            if (canManage)
            {
                return;
            }
            if (btn1 != null)
                btn1.Enabled = false;
            if (btn2 != null)
                btn2.Enabled = false;
            if (btn3 != null)
                btn3.Enabled = false;
            if (btn4 != null)
                btn4.Enabled = false;
            if (btn5 != null)
                btn5.Enabled = false;
        }
        #endregion

        #region 标题截取
        /// <summary>
        /// 获得字符的像素宽度
        /// </summary>
        /// <param name="subString"></param>
        /// <returns></returns>
        protected int GetPixelOfString(string subString)
        {
            // Width is estimated per character: characters matched by the class count as 12 and
            // everything else counts as 6. The class also contains a plain ASCII space, so spaces
            // count as 12. For example, "ab" plus one CJK ideograph is 6 + 6 + 12 = 24.
            int i = 0;
            Regex regexOfCN = new Regex("[一-龥（）［］｛｝《》〈〉＜＞！？，。；、．“”＂＂‘’＇·…：—￥～＠＃＄％︿＆＊／ＡＢＣＤＥＦＧＨＩＧＫＬＩＭＮＯＰＱＲＳＴＵＶＷＸＹＺａｂｃｄｅｆｇｈｉｊｋｌｍｎｏｐｑｒｓｔｕｖｗｘｙｚ\u3000 ]+", RegexOptions.Compiled);
            char[] stringCharArray = subString.ToCharArray();
            for (int j = 0; j < stringCharArray.Length; j++)
            {
                if (regexOfCN.IsMatch(stringCharArray[j].ToString()))
                {//根据字符属性确定宽度
                    i += 12;
                }
                else
                {
                    i += 6;
                }
            }
            return i;
        }

        /// <summary>
        /// 获取指定宽度下的长文件名简略形式
        /// </summary>
        /// <param name="path"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        protected string GetShortPath(string path, int width)
        {
            // The path must contain a backslash, or LastIndexOf returns -1 and Substring throws.
            // fileName keeps its leading backslash.
            string fileName = path.Substring(path.LastIndexOf("\\"));
            string wstrPath = path.Remove(path.LastIndexOf("\\"));
            bool isHaveOperation = false;
            // Drops trailing folders until the folder part fits the width, stopping early once
            // only one backslash remains. For example, with C:\a\bb\cc\file.txt and a width of 40:
            // "C:\a\bb\cc" is 60, then "C:\a\bb" is 42, then "C:\a" has one backslash and the loop
            // breaks, giving C:\a\..\file.txt.
            while (GetPixelOfString(wstrPath) > width)
            {
                isHaveOperation = true;
                wstrPath = wstrPath.Remove(wstrPath.LastIndexOf("\\"));
                if (wstrPath.LastIndexOf("\\") == wstrPath.IndexOf("\\"))
                {
                    break;
                }
            }
            // If the folder part already fits, the original path is returned unchanged with no
            // ellipsis.
            if (!isHaveOperation)
            {
                return path;
            }
            return wstrPath + @"\.." + fileName;
        }
        /// <summary>
        /// 取不超过指定宽度的字符串
        /// </summary>
        /// <param name="stringToSub">要截取的字符串</param>
        /// <param name="width">指定的宽度</param>
        /// <returns></returns>
        protected string GetSubString(string stringToSub, int width)
        {
            Regex regexOfCN = new Regex("[一-龥（）［］｛｝《》〈〉＜＞！？，。；、．“”＂＂‘’＇·…：—￥～＠＃＄％︿＆＊／ＡＢＣＤＥＦＧＨＩＧＫＬＩＭＮＯＰＱＲＳＴＵＶＷＸＹＺａｂｃｄｅｆｇｈｉｊｋｌｍｎｏｐｑｒｓｔｕｖｗｘｙｚ\u3000 ]+", RegexOptions.Compiled);
            char[] stringCharArray = stringToSub.ToCharArray();
            StringBuilder realString = new StringBuilder();
            StringBuilder wstringBuilder = new StringBuilder();
            // Two results are built in one pass. realString holds everything up to width, and
            // wstringBuilder holds everything up to width - 18, leaving room for the three 6-pixel
            // dots of "...".
            int i = 0;
            for (int j = 0; j < stringCharArray.Length; j++)
            {
                if (regexOfCN.IsMatch(stringCharArray[j].ToString()))
                {//根据字符属性确定宽度
                    i += 12;
                }
                else
                {
                    i += 6;
                }
                if (i <= width - 18)
                {
                    wstringBuilder.Append(stringCharArray[j]);
                }
                // The character that pushes the total past width is not added to realString. A
                // shorter realString then signals that truncation happened.
                if (i > width)
                {
                    break;
                }
                realString.Append(stringCharArray[j]);
            }
            // For example, "abcdefgh" at width 30 gives cumulative widths 6, 12, 18, 24, 30 and
            // 36. realString is "abcde", which differs from the input, so "ab..." is returned.
            // "abc" fits in full and is returned as is.
            if (realString.ToString() != stringToSub)
            {
                wstringBuilder.Append("...");
                return wstringBuilder.ToString();
            }
            else
            {
                return realString.ToString();
            }

        }
        /// <summary>
        /// 获得图片大小
        /// </summary>
        /// <param name="picWebUrl"></param>
        /// <returns></returns>
        protected Size GetPictureSize(string picWebUrl)
        {
            // Returns 0 by 0 whenever the file is missing, cannot be read as an image, or the path
            // cannot be mapped.
            System.Drawing.Size size = new Size(0, 0);
            try
            {
                // PathPrefix is removed from the URL to get a site-relative path that
                // Server.MapPath can turn into a file on disk. The image is disposed straight
                // after its size is read.
                using (System.Drawing.Image wfile = System.Drawing.Image.FromFile(Server.MapPath(picWebUrl.Replace(this.PathPrefix, string.Empty))))
                {
                    size = new Size(wfile.Width, wfile.Height);
                }
            }
            catch
            {
                return size;
            }
            return size;
        }
        #endregion

        /// <summary>
        /// Created on first access using the menuId from the query string, then cached for the
        /// request.
        /// </summary>
        protected InitControl IC
        {
            get
            {
                if (_ic == null)
                {
                    _ic = new InitControl(this.menuId);
                }
                return _ic;
            }
        }

        protected bool IsOuterLink(string link)
        {
            if (link.StartsWith("http://", true, null))
            {
                return true;
            }
            return false;
        }


        #region 静态页
        /// <summary>
        /// 删除文章静态页
        /// </summary>
        /// <param name="pkid"></param>
        protected void DeleteNewsStatic(int pkid)
        {
            // Runs only when Config.IsStatic is 2. In any other mode nothing is deleted.
            if (Config.IsStatic == 2)
            {
                try
                {
                    GetData getdata = new GetData();
                    DataSet ds = getdata.GetNewsByPkIdAndIsStatic(pkid.ToString());

                    // A missing article fails here, and the error is logged by the catch rather
                    // than thrown to the caller.
                    DataRow dr = ds.Tables[0].Rows[0];

                    // Static files live under ../news relative to the current page's folder. An
                    // empty staticUrl means no file was ever written.
                    if (dr["staticUrl"].ToString() != "")
                    {
                        if (System.IO.File.Exists(Server.MapPath("../news/" + dr["staticUrl"].ToString())))
                        {
                            System.IO.File.Delete(Server.MapPath("../news/" + dr["staticUrl"].ToString()));
                        }
                    }
                    ds.Dispose();
                }
                catch
                {
                    this.SetOperationLog("静态页删除：文章静态页文件删除", "删除失败", "文章ID："+pkid.ToString(), 1);
                }
            }
        }
        /// <summary>
        /// 删除抄送新闻静态页
        /// </summary>
        /// <param name="duplicatedPkId">原文章ID</param>
        /// <param name="bigclassid">栏目ID</param>
        protected void DeleteDuplicatedNewsStatic(int duplicatedPkId,int bigclassid)
        {
            // Removes the static files of all copies of one article within the given column. As in
            // DeleteNewsStatic, this runs only when IsStatic is 2.
            if (Config.IsStatic == 2)
            {
                try
                {
                    //获得抄送文章信息列表
                    GetData getdata = new GetData();
                    DataSet ds = getdata.GetNewsByBigClassIdAndDuplicated(duplicatedPkId, bigclassid);
                    //创建抄送文章列表视图
                    DataView dvDuplicatedNews = new DataView();
                    dvDuplicatedNews.Table = ds.Tables["table"];
                    //遍历抄送文章静态路径
                    foreach (DataRowView drvDuplicatedNews in dvDuplicatedNews)
                    {
                        //非空删除
                        if (drvDuplicatedNews.Row["staticUrl"].ToString() != "")
                        {
                            if (System.IO.File.Exists(Server.MapPath("../news/" + drvDuplicatedNews.Row["staticUrl"].ToString())))
                            {
                                System.IO.File.Delete(Server.MapPath("../news/" + drvDuplicatedNews.Row["staticUrl"].ToString()));
                            }
                        }
                    }
                    ds.Dispose();
                    dvDuplicatedNews.Dispose();
                }
                catch
                {
                    // A failure on any copy stops the loop and is logged once, so the files of
                    // later copies stay on disk.
                    this.SetOperationLog("静态页生成：抄送文章静态页文件删除", "删除失败", "原文章ID：" + duplicatedPkId + "栏目ID：" + bigclassid, 1);
                }
            }
        }
        /// <summary>
        /// 创建静态页
        /// </summary>
        protected void Create()
        { 
            
        }
        /// <summary>
        /// 生成文章静态页
        /// </summary>
        /// <param name="pkid"></param>
        protected bool CreateNewsStatic(int pkid)
        {
            // Needs both static mode 2 and auto-update. Otherwise it returns false without
            // touching any files. It returns true both when a page is written and when an
            // ineligible article's old file is deleted.
            if (Config.IsStatic == 2 && Config.IsAutoUpdate == 1)
            {
                try
                {
                    GetData getdata = new GetData();
                    DataSet ds = getdata.GetNewsByPkIdAndIsStatic(pkid.ToString());

                    DataRow dr = ds.Tables[0].Rows[0];

                    // Only rows with these four flag values are published as static pages. Any
                    // other combination falls to the else branch, which removes an existing static
                    // file.
                    if (dr["gradeId"].ToString() == "1" && dr["gate"].ToString() == "0" && dr["useListTitle"].ToString() == "0" && dr["passed"].ToString() == "1")
                    {

                        // The static copy is the live rendered page, fetched over HTTP from this
                        // site's own prefix. Generation therefore fails, and is logged, if the
                        // site cannot reach itself.
                        Uri url = new Uri(this.PathPrefix + "newsInfo.aspx?pkid=" + pkid);
                        System.Net.WebRequest request = System.Net.WebRequest.Create(url);
                        System.Net.WebResponse response = request.GetResponse();
                        
                        System.IO.StreamReader sr = new System.IO.StreamReader(response.GetResponseStream());
                        string htmlData = sr.ReadToEnd();
                        sr.Close();
                        response.Close();
                        htmlData = htmlData.Replace(@"<!--@pragma@-->", @"<meta http-equiv=""pragma"" content=""no-cache"" />");
                        htmlData = htmlData.Replace(@"<!--@Cache-Control@-->", @"<meta http-equiv=""Cache-Control"" content=""no-cache"" />");
                        // The expires meta tag gets the current UTC time in RFC 1123 format.
                        htmlData = htmlData.Replace(@"<!--@expires@-->", @"<meta http-equiv=""expires"" content=""" + DateTime.Now.ToUniversalTime().ToString("r") + @""" />");

                        // Removing PathPrefix turns absolute links to this site into relative
                        // ones, so the link rewriting below also covers them.
                        htmlData = htmlData.Replace(this.PathPrefix, "");

                        htmlData = htmlData.Replace(@"href=""", @"href=""../../");
                        htmlData = htmlData.Replace(@"src=""", @"src=""../../");
                        htmlData = htmlData.Replace(@"../../http", @"http");
                        htmlData = htmlData.Replace(@"src=""../.././", @"src=""../../");
                        htmlData = htmlData.Replace(@"href=""../.././", @"href=""../../");
                        htmlData = htmlData.Replace(@"src=""../..//", @"src=""../../");
                        htmlData = htmlData.Replace(@"href=""../..//", @"href=""../../");

                        DateTime articleUpdateTime = Convert.ToDateTime(dr["updatetime"].ToString());
                        // The folder is the four-digit year plus two-digit month of the article's
                        // update time. Article 42 is therefore saved as <yyyyMM>/news_42.html.
                        string docFolder = articleUpdateTime.ToString("yyyyMM");
                        if (dr["staticUrl"].ToString() == "")
                        {
                            dr["staticUrl"] = docFolder + "/news_" + dr["pkId"].ToString() + ".html";
                            if (!System.IO.Directory.Exists(Server.MapPath("../news/" + docFolder)))
                            {
                                System.IO.Directory.CreateDirectory(Server.MapPath("../news/" + docFolder));
                            }
                        }
                        else
                        {
                            // When the old file exists, it is deleted and the URL is rebuilt, so a
                            // changed update time moves the page into its new month folder. When
                            // the old file is gone, the stored staticUrl is kept as it is.
                            if (System.IO.File.Exists(Server.MapPath("../news/" + dr["staticUrl"].ToString())))
                            {
                                System.IO.File.Delete(Server.MapPath("../news/" + dr["staticUrl"].ToString()));
                                dr["staticUrl"] = docFolder + "/news_" + dr["pkId"].ToString() + ".html";
                                if (!System.IO.Directory.Exists(Server.MapPath("../news/" + docFolder)))
                                {
                                    System.IO.Directory.CreateDirectory(Server.MapPath("../news/" + docFolder));
                                }
                            }
                        }

                        string path = "../news/" + dr["staticUrl"].ToString();

                        System.IO.StreamWriter sw = System.IO.File.CreateText(Server.MapPath(path));
                        sw.WriteLine(htmlData);
                        sw.Close();

                        // The row is marked as static with a timestamp and handed to
                        // ModifyData.newsStatic. This happens only after the file has been
                        // written.
                        dr["isStatic"] = "1";
                        dr["staticTime"] = DateTime.Now.ToString();

                        ModifyData md = new ModifyData();
                        md.newsStatic(dr);
                    }
                    else
                    {
                        if (dr["staticUrl"].ToString() != "")
                        {
                            if (System.IO.File.Exists(Server.MapPath("../news/" + dr["staticUrl"].ToString())))
                            {
                                System.IO.File.Delete(Server.MapPath("../news/" + dr["staticUrl"].ToString()));
                            }
                        }
                    }

                    return true;
                }
                catch
                {
                    this.SetOperationLog("静态页生成：单条文章静态页", "生成失败", "文章ID："+pkid, 1);
                    return false;
                } 
            }
            else {
                return false;
            }
        }
        /// <summary>
        /// 生成文章相关静态页
        /// </summary>
        /// <param name="pkid"></param>
        protected bool CreateNewsStaticRelate(int pkid)
        {
            // Gated on static mode 1 with auto-update. It regenerates the list pages and channel
            // pages tied to the article's column.
            if (Config.IsStatic == 1 && Config.IsAutoUpdate == 1)
            {
                try
                {
                    GetData getdata = new GetData();
                    DataSet ds = getdata.GetNewsByPkIdAndIsStatic(pkid.ToString());

                    DataRow dr = ds.Tables[0].Rows[0];
                    //生成本身
                    if (Config.IsStatic == 2)
                    {
                        // The article's own page is built with the same steps, flags and link
                        // rewriting as CreateNewsStatic.
                        if (dr["gradeId"].ToString() == "1" && dr["gate"].ToString() == "0" && dr["useListTitle"].ToString() == "0" && dr["passed"].ToString() == "1")
                        {

                            Uri url = new Uri(this.PathPrefix + "newsInfo.aspx?pkid=" + pkid);
                            System.Net.WebRequest request = System.Net.WebRequest.Create(url);
                            System.Net.WebResponse response = request.GetResponse();
                            
                            System.IO.StreamReader sr = new System.IO.StreamReader(response.GetResponseStream());
                            string htmlData = sr.ReadToEnd();
                            sr.Close();
                            response.Close();
                            htmlData = htmlData.Replace(@"<!--@pragma@-->", @"<meta http-equiv=""pragma"" content=""no-cache"" />");
                            htmlData = htmlData.Replace(@"<!--@Cache-Control@-->", @"<meta http-equiv=""Cache-Control"" content=""no-cache"" />");
                            htmlData = htmlData.Replace(@"<!--@expires@-->", @"<meta http-equiv=""expires"" content=""" + DateTime.Now.ToUniversalTime().ToString("r") + @""" />");

                            htmlData = htmlData.Replace(this.PathPrefix, "");

                            htmlData = htmlData.Replace(@"href=""", @"href=""../../");
                            htmlData = htmlData.Replace(@"src=""", @"src=""../../");
                            htmlData = htmlData.Replace(@"../../http", @"http");
                            htmlData = htmlData.Replace(@"src=""../.././", @"src=""../../");
                            htmlData = htmlData.Replace(@"href=""../.././", @"href=""../../");
                            htmlData = htmlData.Replace(@"src=""../..//", @"src=""../../");
                            htmlData = htmlData.Replace(@"href=""../..//", @"href=""../../");

                            DateTime articleUpdateTime = Convert.ToDateTime(dr["updatetime"].ToString());
                            string docFolder = articleUpdateTime.ToString("yyyyMM");
                            if (dr["staticUrl"].ToString() == "")
                            {
                                dr["staticUrl"] = docFolder + "/news_" + dr["pkId"].ToString() + ".html";
                                if (!System.IO.Directory.Exists(Server.MapPath("../news/" + docFolder)))
                                {
                                    System.IO.Directory.CreateDirectory(Server.MapPath("../news/" + docFolder));
                                }
                            }
                            else
                            {
                                if (System.IO.File.Exists(Server.MapPath("../news/" + dr["staticUrl"].ToString())))
                                {
                                    System.IO.File.Delete(Server.MapPath("../news/" + dr["staticUrl"].ToString()));
                                    dr["staticUrl"] = docFolder + "/news_" + dr["pkId"].ToString() + ".html";
                                    if (!System.IO.Directory.Exists(Server.MapPath("../news/" + docFolder)))
                                    {
                                        System.IO.Directory.CreateDirectory(Server.MapPath("../news/" + docFolder));
                                    }
                                }
                            }

                            string path = "../news/" + dr["staticUrl"].ToString();

                            System.IO.StreamWriter sw = System.IO.File.CreateText(Server.MapPath(path));
                            sw.WriteLine(htmlData);
                            sw.Close();

                            dr["isStatic"] = "1";
                            dr["staticTime"] = DateTime.Now.ToString();

                            ModifyData md = new ModifyData();
                            md.newsStatic(dr);
                        }
                        else
                        {
                            if (dr["staticUrl"].ToString() != "")
                            {
                                if (System.IO.File.Exists(Server.MapPath("../news/" + dr["staticUrl"].ToString())))
                                {
                                    System.IO.File.Delete(Server.MapPath("../news/" + dr["staticUrl"].ToString()));
                                }
                            }
                        }
                    }
                    //生成相关
                    if (!this.CreateMore(dr["bigclassid"].ToString()))
                    {
                        this.SetOperationLog("静态页生成：栏目相关更多页", "生成失败", "栏目ID："+dr["bigclassid"].ToString(), 1);
                    }
                    //生成频道页
                    if (!this.CreateIndex(dr["bigclassid"].ToString()))
                    {
                        this.SetOperationLog("静态页生成：栏目相关频道页", "生成失败", "栏目ID："+dr["bigclassid"].ToString(), 1);
                    }
                    return true;
                }
                catch
                {
                    this.SetOperationLog("静态页生成：单条文章静态页", "生成失败", "文章ID："+pkid, 1);
                    return false;
                }
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// 生成更多页
        /// </summary>
        /// <param name="bigclassid"></param>
        /// <returns></returns>
        protected bool CreateMore(string bigclassid)
        {
            try
            {
                GetData getdata = new GetData();
                // Each returned menu row is fetched live and saved as a list page. Any exception
                // stops at that row and returns false, leaving the pages already written on disk.
                DataSet ds2 = getdata.GetMenuByBigclassIdAndIsStaticMore(bigclassid);
                foreach (DataRow dr in ds2.Tables["table"].Rows)
                {
                    Uri urlAddress = new Uri(this.PathPrefix + dr["address"].ToString());
                    System.Net.WebRequest request = System.Net.WebRequest.Create(urlAddress);
                    System.Net.WebResponse response = request.GetResponse();
                    
                    System.IO.StreamReader sr = new System.IO.StreamReader(response.GetResponseStream());
                    string htmlData = sr.ReadToEnd();
                    htmlData = htmlData.Replace(@"<!--@pragma@-->", @"<meta http-equiv=""pragma"" content=""no-cache"" />");
                    htmlData = htmlData.Replace(@"<!--@Cache-Control@-->", @"<meta http-equiv=""Cache-Control"" content=""no-cache"" />");
                    htmlData = htmlData.Replace(@"<!--@expires@-->", @"<meta http-equiv=""expires"" content=""" + DateTime.Now.ToUniversalTime().ToString("r") + @""" />");

                    htmlData = htmlData.Replace(this.PathPrefix, "");

                    // List pages are saved in ../list, one level below the folder above the
                    // current page, so links get a single ../ prefix. Absolute http links and the
                    // "./" and "//" forms are then repaired, as in the article pages.
                    htmlData = htmlData.Replace(@"href=""", @"href=""../");
                    htmlData = htmlData.Replace(@"src=""", @"src=""../");
                    htmlData = htmlData.Replace(@"../http", @"http");
                    htmlData = htmlData.Replace(@"src="".././", @"src=""../");
                    htmlData = htmlData.Replace(@"src=""..//", @"src=""../");
                    htmlData = htmlData.Replace(@"href="".././", @"href=""../");
                    htmlData = htmlData.Replace(@"href=""..//", @"href=""../");
                    sr.Close();
                    response.Close();

                    if (dr["staticUrl"].ToString() == "")
                    {
                        // A menu without a staticUrl gets list_<pkId>.html. That name is saved
                        // back into the row along with staticTime by ModifyData.Menu.
                        dr["staticUrl"] = "list_" + dr["pkId"].ToString() + ".html";
                    }
                    string path = "../list/" + dr["staticUrl"].ToString();
                    if (!System.IO.Directory.Exists(Server.MapPath("../list")))
                    {
                        System.IO.Directory.CreateDirectory(Server.MapPath("../list"));
                    }
                    System.IO.StreamWriter sw = System.IO.File.CreateText(Server.MapPath(path));
                    sw.WriteLine(htmlData);
                    sw.Close();

                    dr["staticTime"] = DateTime.Now.ToString();
                    ModifyData md = new ModifyData();
                    md.Menu(dr);
                }
                return true;
            }
            catch
            {
                return false;
            }

        }
        /// <summary>
        /// 生成频道页
        /// </summary>
        /// <param name="bigclassid"></param>
        /// <returns></returns>
        protected bool CreateIndex(string bigclassid)
        {
            try
            {
                GetData getdata = new GetData();
                // All menus returned for mode "1" are regenerated, whichever column triggered the
                // call.
                DataSet ds2 = getdata.GetMenuByIsStaticAndMode("1");
                foreach (DataRow dr in ds2.Tables["table"].Rows)
                {
                    Uri url = new Uri(this.PathPrefix + dr["address"].ToString());
                    System.Net.WebRequest request = System.Net.WebRequest.Create(url);
                    System.Net.WebResponse response = request.GetResponse();
                    
                    System.IO.StreamReader sr = new System.IO.StreamReader(response.GetResponseStream());
                    string htmlData = sr.ReadToEnd();
                    htmlData = htmlData.Replace(@"<!--@pragma@-->", @"<meta http-equiv=""pragma"" content=""no-cache"" />");
                    htmlData = htmlData.Replace(@"<!--@Cache-Control@-->", @"<meta http-equiv=""Cache-Control"" content=""no-cache"" />");
                    htmlData = htmlData.Replace(@"<!--@expires@-->", @"<meta http-equiv=""expires"" content=""" + DateTime.Now.ToUniversalTime().ToString("r") + @""" />");

                    // Channel pages are written directly into ../, the level their links already
                    // point from, so only the site prefix is removed and no ../ rewriting is done.
                    htmlData = htmlData.Replace(this.PathPrefix, "");

                    sr.Close();
                    response.Close();
                    if (dr["staticUrl"].ToString() == "")
                    {
                        // A menu without a staticUrl gets index_<pkId>.html. The name and
                        // timestamp are then stored through ModifyData.Menu.
                        dr["staticUrl"] = "index_" + dr["pkId"].ToString() + ".html";
                    }
                    string path = "../" + dr["staticUrl"].ToString();

                    System.IO.StreamWriter sw = System.IO.File.CreateText(Server.MapPath(path));
                    sw.WriteLine(htmlData);
                    sw.Close();

                    dr["staticTime"] = DateTime.Now.ToString();
                    ModifyData md = new ModifyData();
                    md.Menu(dr);
                }
                return true;
            }
            catch
            {
                return false;
            }

        }
        #endregion
        #region session
        /// <summary>
        /// 记住
        /// </summary>
        protected string next
        {

            get
            {
                // Values are kept in the session under "next" and "ret", and read back as null
                // when unset, so they carry across requests in the same session.
                if (Session["next"] != null)
                {
                    return Convert.ToString(Session["next"]);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                Session["next"] = value;
            }
        }
        /// <summary>
        /// 返回
        /// </summary>
        protected string ret
        {
            get
            {
                if (Session["ret"] != null)
                {
                    return Convert.ToString(Session["ret"]);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                Session["ret"] = value;
            }
        }

        #endregion

        #region URL参数
        /// <summary>
        /// 返回
        /// </summary>
        protected int backGateId
        {
            // Always -1. It is not read from the request.
            get
            { return -1; }

        }
        /// <summary>
        /// 一页显示多少条
        /// </summary>
        protected int pageSize
        {

            get
            {
                try
                {
                    // A missing pageSize parameter makes ToString throw on null, and a non-numeric
                    // one fails Convert. Both fall back to 15.
                    return Convert.ToInt32(Request.QueryString["pageSize"].ToString());
                }
                catch
                {
                    return 15;
                }
            }
        }
        /// <summary>
        /// 栏目id
        /// </summary>
        protected int bigClassId
        {
            get
            {
                try
                {
                    // The value is read by position, not by name: the first query-string value is
                    // the column id. For "?a=5&b=7" this gives 5 whatever the key is called.
                    // Missing or non-numeric values give 0.
                    return Convert.ToInt32(Request.QueryString[0]);
                }
                catch
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// 菜单id
        /// </summary>
        protected int menuId
        {
            get
            {
                try
                {
                    // This is the second query-string value by position. For "?a=5&b=7" it gives
                    // 7. Pages must keep that order, and missing or non-numeric values give -1.
                    return Convert.ToInt32(Request.QueryString[1]);
                }
                catch
                {
                    return -1;
                }
            }
        }
        #endregion

        #region 权限验证
        /// <summary>
        /// Backing field for MenuPurviewData. It is loaded once per request for the query-string
        /// menuId.
        /// </summary>
        private PurviewData _MenuPurviewData;
        
        /// <summary>
        /// 获取菜单权限
        /// </summary>
        protected PurviewData MenuPurviewData
        {
            get
            {
                // Cached after the first call, so later changes to the query string within the
                // same request are not seen.
                if (this._MenuPurviewData == null)
                {
                    this._MenuPurviewData = PurviewSet.GetPurView(this.menuId);
                }
                return this._MenuPurviewData;
            }
        }

        /// <summary>
        /// 通过菜单ID获取菜单权限
        /// </summary>
        /// <param name="menuId"></param>
        /// <returns></returns>
        protected PurviewData GetMenuPurviewData(int menuId)
        {
            // Not cached. Each call goes to PurviewSet again for the menu passed in.
            return PurviewSet.GetPurView(menuId);
        }

        /// <summary>
        /// 通过菜单名称获取菜单权限
        /// </summary>
        /// <param name="menuName"></param>
        /// <returns></returns>
        protected PurviewData GetMenuPurviewData(string menuName)
        {
            return PurviewSet.GetPurView(menuName);
        }

        

        /// <summary>
        /// 获取审核权限
        /// </summary>
        protected int Auditing
        {
            get
            {
                try
                {
                    // Flag-style rights are returned as 1 or 0. Any exception, including a null
                    // permission object, yields 0 and so denies the right.
                    if (this.MenuPurviewData.CanAudit)
                    {
                        return 1;
                    }
                    return 0;
                }
                catch
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// 所有内容
        /// </summary>
        protected int ManageAll
        {
            get
            {
                try
                {
                    // Passed through as stored. A failed lookup falls back to 0.
                    return this.MenuPurviewData.ManageAll;
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// 获取置顶权限
        /// </summary>
        protected int TopRight
        {
            get
            {
                try
                {
                    if (this.MenuPurviewData.CanSetTop)
                    {
                        return 1;
                    }
                    return 0;
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// 获取推荐权限
        /// </summary>
        protected int RecommandRight
        {
            get
            {
                try
                {
                    if (this.MenuPurviewData.CanSetRecommand)
                    {
                        return 1;
                    }
                    return 0;
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// 获取发稿是否默认收稿权限
        /// </summary>
        protected int passed
        {
            get
            {
                // A site-wide defaultPassed of 0 overrides the menu setting, so new items are
                // never passed by default. Otherwise the menu's DefaultPassed is used, with 0 on
                // failure.
                if (Config.defaultPassed == 0)
                {
                    return 0;
                }
                try
                {
                    return this.MenuPurviewData.DefaultPassed;
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// 获取留言是否默认审核权限
        /// </summary>
        protected int auditMessage
        {
            get
            {
                try
                {
                    // Returns the menu's DefaultReplyPassed value, falling back to 0 when the
                    // permission data cannot be read.
                    return this.MenuPurviewData.DefaultReplyPassed;
                }
                catch
                {
                    return 0;
                }
            }
        }

        #endregion
    }
}
