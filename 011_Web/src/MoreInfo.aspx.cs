/*
 * Builds a paged "more" page from a layout template stored in the database. Page_Load applies
 * output caching or redirects based on CheckSNCommonUser, then init runs on every request. init
 * resolves the layout template id and column id, either from the menu row named by menuId or from
 * the query string. It then loads the template row and hands the split markup chunks and item
 * names to layout, which interleaves literal markup with user controls in the left placeholder.
 * LoadModule turns each item code into a control; code 201 also counts records for the pager and
 * sets the title and meta tags. Inherited state such as item, parent, pageSize and name is written
 * and read back in a fixed order across these methods.
 */
using DataAccess;

using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SystemFramework;

namespace Web
{
    public partial class moreInfo : ArtDesign
    {                

        /// <summary>
        /// Placeholder that receives all generated markup and controls; layout points the inherited
        /// parent at it before any module is loaded.
        /// </summary>
        protected System.Web.UI.WebControls.PlaceHolder left;
        /// <summary>
        /// Rewritten from the "isArtDesign" parameter on every beautifyItem call, so after layout
        /// it holds the value of the last decorated module.
        /// </summary>
        protected int isArtDesign;//1：艺术设计页面，0：系统设计页面
        /// <summary>
        /// Either empty or a complete style attribute, including the style= name, built in init
        /// from the template row's bgpic column.
        /// </summary>
        protected string bgpic;
        /// <summary>
        /// Template code from GetTemplateCodeByBigClassId, captured before addAparams may rename
        /// item; LoadModule compares the two to decide whether a pager is needed.
        /// </summary>
        protected string basicItem;

        /// <summary>
        /// Comes from the menu row or the query string; it is also written into module parameters
        /// and into pager links by currentUrl.
        /// </summary>
        protected int moreLayoutTemplateId;
        /// <summary>
        /// Column id used by codes 201 and 202 and by currentUrl; beautifyItem declares a local of
        /// the same name that hides this field.
        /// </summary>
        protected int bigclassId;
        /// <summary>
        /// Page title text with any leading image tag removed by SetTitle.
        /// </summary>
        protected string site = "";

        /// <summary>
        /// The serial check and cache setup run only on the first request, but init runs on
        /// postbacks too, so the dynamically created controls are rebuilt each time.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // A result of 0 enables public caching, above 60 redirects to the expSN error, and
                // -1 redirects to the err error; any other value falls through with no caching and
                // no redirect.
                int result = CheckSNCommonUser();
                if (result == 0)
                {
                    // Caches the response publicly for Common.Config.outputCacheTime seconds.
                    // Varying on every query parameter keeps each menu, page, search and date
                    // combination as a separate cache entry.
                    Response.Cache.SetExpires(System.DateTime.Now.AddSeconds(Common.Config.outputCacheTime));
                    Response.Cache.SetCacheability(System.Web.HttpCacheability.Public);
                    // Stops client cache-control headers from invalidating the server copy before
                    // it expires.
                    Response.Cache.SetValidUntilExpires(true);
                    Response.Cache.VaryByParams["*"] = true;
                }
                else if (result > 60)
                {
                    Response.Redirect("Error.aspx?type=expSN");
                }
                else if (result == -1)
                {
                    Response.Redirect("Error.aspx?type=err");
                }

                InitStopContextMenu();
            }

            init();
        }       

        /// <summary>
        /// Handles only request validation failures, such as markup in a query value. It clears the
        /// error and sends the user to the xss error page; any other exception is left to normal
        /// error handling.
        /// </summary>
        protected void Page_Error(object sender, EventArgs e)
        {
            Exception ex = Server.GetLastError();
            if (ex is HttpRequestValidationException)
            {
                Server.ClearError();
                Response.Redirect("Error.aspx?type=xss");
            }
        }

        private void init()
        {
            #region 初始化参数
            // bigClassMenuId stays non-zero only in the menu branch. LoadModule code 202 and
            // currentUrl use it to choose between the menu form and the layout/column form.
            bigClassMenuId = 0;//默认值为0，栏目id没有从栏目导航中取得
            if (menuId != 0)//判断是连接是否从栏目导航中取得参数
            {
                bigClassMenuId = menuId;
                // In this branch the menu row supplies both the layout template id and the column
                // id, so layoutTemplateId and bigClassPkId in the query are ignored.
                DataSet ds = new GetData().MenuById(bigClassMenuId);
                if (ds.Tables["table"].Rows.Count > 0)
                {
                    moreLayoutTemplateId = Convert.ToInt32(ds.Tables["table"].Rows[0]["layoutTemplateId"].ToString());
                    bigclassId = Convert.ToInt32(ds.Tables["table"].Rows[0]["bigClassId"].ToString());
                }
                else
                {
                    // A menuId with no matching menu row ends the request with a 404 redirect, so
                    // the ids are never used unset.
                    Response.Redirect("Error.aspx?type=404");
                }
            }
            else
            {
                // If the named key is absent, the value is taken by position. For example,
                // "?a=12&b=34" yields 12 as the layout id here and 34 as the column id below.
                try
                {
                    if (Request.QueryString["layoutTemplateId"] != null)
                        moreLayoutTemplateId = Convert.ToInt32(Request.QueryString["layoutTemplateId"].ToString());
                    else
                        moreLayoutTemplateId = Convert.ToInt32(Request.QueryString[0].ToString());
                }
                catch
                {
                    // A missing or non-numeric value is caught here and redirected to the 404
                    // page; the -1 is set before the redirect ends the request.
                    moreLayoutTemplateId = -1;
                    Response.Redirect("Error.aspx?type=404");
                }

                try
                {
                    if (Request.QueryString["bigClassPkId"] != null)
                        bigclassId = Convert.ToInt32(Request.QueryString["bigClassPkId"].ToString());
                    else
                        bigclassId = Convert.ToInt32(Request.QueryString[1].ToString());
                }
                catch
                {
                    bigclassId = -1;
                    Response.Redirect("Error.aspx?type=404");
                }
            }


            // The empty DataSet is replaced by the query result on the next statement.
            DataSet ds1 = new DataSet();
            GetData gd = new GetData();
            //加载更多页的布局模板参数
            ds1 = gd.LayoutTemplateByPkId(moreLayoutTemplateId);
            // Guards against a null result, no tables or no rows before Rows[0] is read.
            if (ds1 == null || ds1.Tables.Count == 0 || ds1.Tables[0].Rows.Count == 0)
            {
                Response.Redirect("Error.aspx?type=404");
                return;
            }
            // Reads through the table name "table", the name the GetData results are accessed by
            // throughout this page.
            DataRow dr = ds1.Tables["table"].Rows[0];
            // Only templates whose layoutTemplateType is "1" are accepted as more-page layouts;
            // any other type is treated as not found.
            if (dr["layoutTemplateType"].ToString() != "1")
            {
                Response.Redirect("Error.aspx?type=404");
                return;
            }
            string templateCode = dr["template"].ToString();
            // layout needs layoutItems to hold one more entry than itemNames, because a markup
            // chunk surrounds every module on both sides.
            string[] itemNames = splitNames(dr["itemName"].ToString());
            string[] layoutItems = splitItem(templateCode);
            if (dr["bgpic"].ToString() == "")
            {
                bgpic = "";
            }
            else
            {
                // A bgpic value of img/bg.jpg becomes the text style="background:url(img/bg.jpg)".
                bgpic = "style=\"background:url(" + dr["bgpic"].ToString() + ")\"";
            }
            layout(itemNames, layoutItems);
            #endregion
        }

        /// <summary>
        /// Alternates markup and modules. With two item names and three chunks the output order is
        /// chunk0, module0, chunk1, module1, chunk2.
        /// </summary>
        private void layout(String[] itemNames, String[] layoutItems)
        {
            // Set before the loop so both showItem and the paging code in LoadModule add their
            // controls into left.
            parent = left;
            for (int i = 0; i < itemNames.Length; i++)
            {
                String code = layoutItems[i];
                moreShow(code);
                // Each item name has the form "code?params"; it must contain a '?', and any text
                // after a second '?' is dropped.
                String[] modules = itemNames[i].Split('?');
                String itemName = modules[0];
                LoadModule(itemName, modules[1]);
            }
            // Writes the trailing chunk after the last module.
            moreShow(layoutItems[itemNames.Length]);
        }

        /// <summary>
        /// Maps a three-digit item code to a control. Codes 001 to 007 load a fixed .ascx, 108 and
        /// 200 render a decorated column without paging, 202 renders column navigation, and 201
        /// renders the paged listing with title and meta tags. Unknown codes add nothing.
        /// </summary>
        private void LoadModule(String itemName, String aParams)
        {
            switch (itemName)
            {
                case "001"://横幅
                    item = "banner";
                    showItem(item, aParams);
                    break;
                case "002"://应用类导航
                    item = "menuLayout";
                    showItem(item, aParams);
                    break;
                case "003"://我的图书馆
                    item = "library";
                    showItem(item, aParams);
                    break;
                case "004"://加入收藏
                    item = "AddToFavorite";
                    showItem(item, aParams);
                    break;
                case "007"://设为首页
                    item = "SetHomePage";
                    showItem(item, aParams);
                    break;

                case "108"://投票
                case "200"://修饰栏目
                    // Decorated columns are shown as a single unpaged page, so the page index is
                    // fixed at 1 and pageSize is cleared before beautifyItem runs with isMore
                    // false.
                    currentPage = 1;
                    pageSize = 0;
                    beautifyItem(aParams, false);
                    break;
                case "202"://栏目导航
                    item = "itemNav";
                    // Without a menu from the query, the first menu row for the column with
                    // navigate flag 1 is used, then one with flag 0, and otherwise menuId=0.
                    // Module parameters are '@'-separated key=value pairs.
                    if (bigClassMenuId == 0)
                    {
                        GetData gd = new GetData();
                        DataSet ds = gd.GetMenuByBigClassidAndNavigate(bigclassId, 1);
                        if (ds.Tables[0].Rows.Count == 0)
                        {
                            GetData gd1 = new GetData();
                            DataSet ds1 = gd1.GetMenuByBigClassidAndNavigate(bigclassId, 0);
                            if (ds1 == null || ds1.Tables.Count == 0 || ds1.Tables[0].Rows.Count == 0)
                            {
                                aParams = aParams + "@menuId=0";
                            }
                            else
                            {
                                aParams = aParams + "@menuId=" + ds1.Tables[0].Rows[0]["pkid"].ToString();
                            }
                        }
                        else
                        {
                            aParams = aParams + "@menuId=" + ds.Tables[0].Rows[0]["pkid"].ToString();
                        }
                    }
                    else
                    {
                        aParams = aParams + "@menuId=" + bigClassMenuId.ToString();
                    }
                    showItem(item, aParams);
                    break;
                case "201"://非修饰栏目
                    // beautifyItem reads the column id back from this bigClassId entry.
                    aParams = aParams + "@bigClassId=" + bigclassId;
                    DataSet ds3 = new DataSet();
                    GetData gd3 = new GetData();
                    ds3 = gd3.BigClassByPkId(bigclassId);
                    if (ds3 == null || ds3.Tables.Count == 0 || ds3.Tables[0].Rows.Count == 0)
                    {
                        Response.Redirect("Error.aspx?type=404");
                        return;
                    }
                    // A morePageSize of 0 on the column row means the site-wide
                    // Common.Config.pageSize is used.
                    pageSize = Convert.ToInt32(ds3.Tables[0].Rows[0]["morePageSize"].ToString());
                    if (pageSize == 0)
                    {
                        pageSize = Common.Config.pageSize;
                    }
                    currentPage = currentPageIndex;

                    // beautifyItem returns false on bad parameters, after an alert; in that case
                    // no pager, title or meta tags are produced.
                    if (beautifyItem(aParams + "@recordNum=" + pageSize, true))
                    {
                        // A pager is built only when item kept its basic code or was rewritten to
                        // a search, calendar or special result. For example, contributeStat
                        // becomes contributorArticles and gets no pager here.
                        if (basicItem == item || item == "newsSearchResult" || item == "newsSearchResultCalendar" || item == "specialNews")
                        {
                            Label label = new Label();
                            int count = 0;
                            // With template=sharenews in the query, the count comes from a remote
                            // web service; on failure an alert is shown and the count stays 0.
                            if (template.ToLower() == "sharenews")
                            {
                                try
                                {
                                    count =
                                        (int)
                                        InvokeWebservice(Common.Config.shareNewsUrlAddress, "WebApp", "shareNews",
                                                         "GetRecordCount", new object[] { });
                                }
                                catch (Exception ex)
                                {
                                    alert(ex.Message +
                                          "\\r\\n提示：请检查在使用教育局信息共享过程中,获取远程信息的网址“" + Common.Config.shareNewsUrl +
                                          "”是否正确，网页模板是否正确，\\r\\n如果设置不正确请管理员在网站基本属性中进行设置！");
                                }
                            }
                            else
                            {
                                // Message boards, askanswer and webresear, matched
                                // case-insensitively, are counted with the fixed "messageBoard"
                                // code in the else branch.
                                if (basicItem.ToLower() != "messageboard" && basicItem.ToLower() != "askanswer" && basicItem.ToLower() != "webresear")
                                {
                                    try
                                    {
                                        DateTime beginTime = new DateTime();
                                        DateTime endTime = new DateTime();
                                        // Sets the calendar search window. day gives [t, t+1).
                                        // week runs Sunday to Sunday: a Wednesday (DayOfWeek 3) on
                                        // day 10 gives day 7 to day 14. month runs from day 1 to
                                        // day 1 of the next month.
                                        switch (SearchTimeType)
                                        {
                                            case "day":
                                                beginTime = SearchTime;
                                                endTime = SearchTime.AddDays(1);
                                                break;
                                            case "week":
                                                beginTime = SearchTime.AddDays(-Convert.ToInt16(SearchTime.DayOfWeek));
                                                endTime = SearchTime.AddDays(7 - Convert.ToInt16(SearchTime.DayOfWeek));
                                                break;
                                            case "month":
                                                beginTime = SearchTime.AddDays(1 - SearchTime.Day);
                                                endTime = (SearchTime.AddDays(1 - SearchTime.Day)).AddMonths(1);
                                                break;
                                            default:
                                                // For an unrecognised time type the window is empty;
                                                // only the calendar count uses these values.
                                                beginTime = System.DateTime.Now;
                                                endTime = System.DateTime.Now;
                                                break;
                                        }


                                        // Switches on item, which addAparams may already have
                                        // rewritten, so search and calendar results reach their
                                        // own counters.
                                        switch (item)
                                        {
                                            case "latestContribute":
                                                GetData gd2 = new GetData();
                                                // Only the total written through ref count is used;
                                                // the page index and size of 1 just keep the fetched
                                                // rows to a minimum.
                                                gd2.GetContributesByPassed(1, 1, GradeId, -1, ref count);

                                                break;
                                            case "newsSearchResult":
                                                if (SearchStr != "")
                                                {
                                                    new GetData().NewsSearchCount(GradeId, -1, SearchStr, SearchType,
                                                                                  NewsType, bigclassId, ref count, "");
                                                }
                                                else
                                                {
                                                    // An empty search string means no results and no
                                                    // pager pages.
                                                    count = 0;
                                                }
                                                break;
                                            case "newsSearchResultCalendar":
                                                new GetData().NewsCalendarSearchCount(GradeId, -1, beginTime, endTime,
                                                                                      NewsType, bigclassId, ref count);
                                                break;
                                            case "todayInHistory":
                                                count = ModifyData.todayInHistoryBigClassIdCount(bigclassId, GradeId, -1,
                                                                                                 happenDate, 1);
                                                break;
                                            case "CymeVo":
                                                int pageCount = 0;
                                                DataAccess.Model.CymeVo.Gets(1, 1, "", "", "", out count, out pageCount);
                                                break;
                                            case "specialNews":
                                                // Counts within the special id from the query; a
                                                // non-numeric id throws and is caught below, leaving
                                                // count at 0.
                                                count = ModifyData.newsBigClassIdCount(Convert.ToInt32(special), GradeId, -1,
                                                                                       GetTemplateCodeByBigClassId(bigclassId, true),
                                                                                       1);
                                                break;
                                            default:
                                                count = ModifyData.newsBigClassIdCount(bigclassId, GradeId, -1,
                                                                                       GetTemplateCodeByBigClassId(bigclassId, true),
                                                                                       1);
                                                break;
                                        }
                                    }
                                    catch
                                    {
                                        // Any counting failure yields 0, so the pager renders as
                                        // empty rather than breaking the page.
                                        count = 0;
                                    }
                                }
                                else
                                {
                                    count = ModifyData.newsBigClassIdCount(bigclassId, GradeId, -1, "messageBoard", 1);
                                }

                            }
                            // The photo list pages by 8 regardless of pageSize; currentUrl
                            // supplies the link base that carries the search or date state.
                            TurnOverPage(currentPageIndex, count, ((item == "gamePicList") ? 8 : pageSize), currentUrl,
                                         label);
                            // The pager is shown unless a message board is being searched.
                            if ((basicItem.ToLower() != "messageboard" || SearchStr == ""))
                            {
                                parent.Controls.Add(label);
                            }
                            // Cleared so later modules do not inherit this listing's page size.
                            pageSize = 0;
                        }
                        // name was set as a side effect of GetTemplateCodeByBigClassId inside
                        // beautifyItem.
                        site = SetTitle(name);

                        Page.Title = site + "－" + ApplicationConfiguration.CompanyName;
                        HtmlMeta hm = new HtmlMeta();
                        hm.Name = "description";
                        hm.Content = site + "," + Common.Config.keyword;
                        // The description and keywords meta tags are inserted at positions 2 and
                        // 3, so the page header must already contain at least two controls, or
                        // AddAt throws.
                        Header.Controls.AddAt(2, hm);

                        HtmlMeta hk = new HtmlMeta();
                        hk.Name = "keywords";
                        hk.Content = site + "," + Common.Config.keyword;
                        Header.Controls.AddAt(3, hk);
                    }
                    break;
            }
        }

        /// <summary>
        /// Parses a module's parameter string, sets the inherited display flags, and resolves the
        /// template code into item and basicItem. It then rebuilds the parameters and loads either
        /// an art design or a system module. The two branches read the same keys and differ only in
        /// their error text. Returns false only on parsing errors.
        /// </summary>
        private bool beautifyItem(string itemParameters, bool isMore)
        {
            // width is read outside the try blocks, so it must be present: a missing key gives
            // null from the Hashtable and ToString throws.
            Hashtable htAparams = getAparamsBase(itemParameters);
            // A missing key converts to 0 here, because Convert.ToInt32 of null returns 0.
            isArtDesign = Convert.ToInt32(htAparams["isArtDesign"]);
            string width = htAparams["width"].ToString();
            int artDesignTemplateId = Convert.ToInt32(htAparams["artDesignTemplateId"]);
            int bigclassId = 0;//栏目id
            int recorderNum = 0;//记录数
            if (!isMore)
            {
                try
                {

                    // Twelve or more entries means the full flag set was stored. A missing "ef" or
                    // "ti" still throws on ToString, and the inner catches turn that into "0" and
                    // 0.
                    if (htAparams.Count >= 12)
                    {
                        //保证无用的功能在GetAparamsBase中取到默认值保存在htAparams中
                        bigclassId = Convert.ToInt32(htAparams["bigClassId"]);
                        recorderNum = Convert.ToInt32(htAparams["recordNum"]);
                        enableNews = htAparams["en"].ToString();
                        enableHot = htAparams["eh"].ToString();
                        enableTop = htAparams["et"].ToString();
                        enableMore = htAparams["em"].ToString();
                        enableClick = htAparams["ec"].ToString();
                        enableReleaseTime = htAparams["ert"].ToString();
                        enableDepartment = htAparams["ed"].ToString();
                        try
                        {
                            enableflag = htAparams["ef"].ToString();
                        }
                        catch
                        {
                            enableflag = "0";
                        }
                        try
                        {
                            interceptNums = System.Convert.ToInt32(htAparams["ti"].ToString());
                        }
                        catch
                        {
                            interceptNums = 0;
                        }
                    }
                    else
                    {
                        // With a short parameter set, all display flags are off and no title
                        // truncation applies.
                        bigclassId = Convert.ToInt32(htAparams["bigClassId"]);
                        recorderNum = Convert.ToInt32(htAparams["recordNum"]);
                        enableflag = "0";
                        enableNews = "0";
                        enableHot = "0";
                        enableTop = "0";
                        enableMore = "0";
                        enableClick = "0";
                        enableReleaseTime = "0";
                        enableDepartment = "0";
                        interceptNums = 0;

                    }
                    // userIntercept is 1 exactly when a non-zero interceptNums was supplied.
                    if (interceptNums == 0)
                    {
                        userIntercept = 0;
                    }
                    else
                    {
                        userIntercept = 1;
                    }


                }
                catch
                {
                    alert("获取修饰栏目显示功能参数出错，请在模板中重新添加");
                    return false;
                }
            }
            else
            {
                // The more-page branch reads the same keys as the branch above and applies the
                // same defaults when fewer than twelve are present.
                try
                {
                    if (htAparams.Count >= 12)
                    {
                        enableNews = htAparams["en"].ToString();
                        enableHot = htAparams["eh"].ToString();
                        enableTop = htAparams["et"].ToString();
                        enableMore = htAparams["em"].ToString();
                        enableClick = htAparams["ec"].ToString();
                        enableReleaseTime = htAparams["ert"].ToString();
                        enableDepartment = htAparams["ed"].ToString();
                        try
                        {
                            enableflag = htAparams["ef"].ToString();
                        }
                        catch
                        {
                            enableflag = "0";
                        }
                        try
                        {
                            interceptNums = System.Convert.ToInt32(htAparams["ti"].ToString());
                        }
                        catch
                        {
                            interceptNums = 0;
                        }
                        bigclassId = Convert.ToInt32(htAparams["bigClassId"]);//修饰栏目id
                        recorderNum = Convert.ToInt32(htAparams["recordNum"]);//记录数
                    }
                    else
                    {
                        enableflag = "0";
                        enableNews = "0";
                        enableHot = "0";
                        enableTop = "0";
                        enableMore = "0";
                        enableClick = "0";
                        enableReleaseTime = "0";
                        enableDepartment = "0";
                        interceptNums = 0;
                        bigclassId = Convert.ToInt32(htAparams["bigClassId"]);//修饰栏目id
                        recorderNum = Convert.ToInt32(htAparams["recordNum"]);//记录数
                    }
                    if (interceptNums == 0)
                    {
                        userIntercept = 0;
                    }
                    else
                    {
                        userIntercept = 1;
                    }
                }
                catch
                {
                    alert("获取更多页栏目显示功能参数出错，请在模板中重新添加");
                    return false;
                }

            }
            //模板编号
            item = GetTemplateCodeByBigClassId(bigclassId, isMore);
            // Captured before addAparams may rename item, so LoadModule can detect the rewrite.
            basicItem = item;
            #region 相册模块，每页显示8条记录
            // The photo list always shows 8 records per page, overriding both the stored record
            // number and pageSize.
            if (item == "gamePicList")
            {
                recorderNum = 8;
                pageSize = 8;

            }
            #endregion
            // The rebuilt parameters use the key recorderNum, while the incoming string used
            // recordNum.
            itemParameters = "width=" + width + "@bigClassId=" + bigclassId + "@recorderNum=" + recorderNum;
            menuname = name;
            //更多页布局模板编号
            if (item.Trim().ToLower() == "infosearch")
            {
                // infosearch columns are given a fixed layout template id instead of this page's
                // own.
                itemParameters = itemParameters + "@layoutTemplateId=" + 136;

            }
            else
            {
                itemParameters = itemParameters + "@layoutTemplateId=" + moreLayoutTemplateId;
            }
            if (item.Trim().ToLower() == "todayinhistory" || item.Trim().ToLower() == "todayinhistorypic" || item.Trim().ToLower() == "searchtodayinhistory")
            {
                // The happenDate entry passes the today-in-history day (MMdd by default) to the
                // module.
                itemParameters = itemParameters + "@happenDate=" + happenDate;
            }
            if (isMore)
            {
                // Only more pages switch to search, calendar, special or contributor templates.
                itemParameters = addAparams(itemParameters);
            }
            // Stored in the inherited itemParams before SetDesignImage and the module loaders run.
            itemParams = itemParameters;
            SetDesignImage(bigclassId, isMore);

            if (isArtDesign == 1)//艺术设计页面
            {
                //获取系统设计页模板
                loadSystemDesign(artDesignTemplateId);
                // The custom name zdyName, if set, takes precedence over the column name as the
                // div heading.
                if (zdyName == "")
                {
                    OutDiv(name);
                }
                else
                {
                    OutDiv(zdyName);
                }
            }
            else//系统设计页
            {
                loadMoudle();
            }
            return true;
        }

        /// <summary>
        /// Looks up the column row and sets the inherited name as a side effect. A missing column
        /// throws on Rows[0]. For more pages, the code is mapped to its list template: scroll and
        /// discuss news become news, scroll picture and flash news become picnews, and so on.
        /// Matching ignores case, but unmapped codes come back as stored, only trimmed.
        /// </summary>
        protected string GetTemplateCodeByBigClassId(int id, bool isMore)
        {
            //根据栏目编号和模板组编号获取模板编号
            DataSet ds = new DataSet();
            GetData gd = new GetData();
            ds = gd.BigClassByPkId(id);
            DataRow dr = ds.Tables["table"].Rows[0];
            name = dr["name"].ToString();
            string templateCode = dr["code"].ToString().Trim();
            if (isMore)
            {
                if (templateCode.ToLower() == "scrollupnews" || templateCode.ToLower() == "discuss" || templateCode.ToLower() == "news1")
                {
                    templateCode = "news";
                }
                if (templateCode.ToLower() == "scrollpicnews" || templateCode.ToLower() == "scrollflashnews" || templateCode.ToLower() == "scrollflashnews1")
                {
                    templateCode = "picnews";
                }
                if (templateCode.ToLower() == "searchtodayinhistory")
                {
                    templateCode = "todayInHistory";
                }
                if (templateCode.ToLower() == "album")
                {
                    // Normalises any casing of album, such as Album, to lower case.
                    templateCode = "album";
                }
                if (templateCode.ToLower() == "scrollflashnews2")
                {
                    templateCode = "picnews1";
                }
            }
            return templateCode;
        }


        /// <summary>
        /// Switches on item and is case-sensitive. It adds query-derived search, date or special
        /// parameters and rewrites item to the result template that LoadModule and currentUrl
        /// expect. special switches only when a special id is present. contributeTop opens
        /// contributor articles when unitId is given, and the overall list otherwise.
        /// </summary>
        private string addAparams(string aparams)
        {
            //判断是否切换模板
            switch (item)
            {
                case "SearchHorizontal":
                case "search":
                    aparams = aparams + "@searchType=" + SearchType + "@newsType=" + NewsType + "@content=" + SearchStr;
                    item = "newsSearchResult";
                    break;
                case "newsCalendar":
                    // SearchTime is appended with default DateTime formatting, which follows the
                    // server culture.
                    aparams = aparams + "@searchType=" + SearchType + "@newsType=" + NewsType + "@searchTime=" + SearchTime + "@searchTimeType=" + SearchTimeType;
                    item = "newsSearchResultCalendar";
                    break;
                case "special":
                    if (special != "")
                    {
                        aparams = aparams + "@specialId=" + special;
                        item = "specialNews";
                    }
                    break;
                case "contributeStat":
                    item = "contributorArticles";
                    break;
                case "contributeTop":
                    if (unitId != -1)
                        item = "contributorArticles";
                    else
                        item = "contributeMore";
                    break;

            }
            return aparams;
        }

        private void showItem(string item, string aParams)
        {
            string string_ascx = "./Module/" + item + ".ascx";
            Control myControl = Page.LoadControl(string_ascx);
            parent.Controls.Add(myControl);

            string uniqueId = myControl.ClientID.ToString();
            aParams = aParams + "@id=" + uniqueId;
            TextBox textBox = (TextBox)myControl.FindControl("itemParameters");
            textBox.Text = aParams;
        }

        protected void moreShow(string code)
        {
            // Always writes into left directly, not into parent.
            left.Controls.Add(new LiteralControl(code));
        }

        private string SetTitle(string name)
        {
            // Strips a leading image tag from the column name. For example, "<img src=a.gif>News"
            // becomes "News"; names not starting with <img are returned unchanged.
            if (name.IndexOf(">") != -1 && name.ToLower().StartsWith("<img"))
                name = name.Substring(name.IndexOf(">") + 1);
            return name;
        }



        /// <summary>
        /// A missing or non-numeric menuId yields 0, which init treats as no menu navigation.
        /// </summary>
        protected int menuId
        {
            get
            {
                try
                {
                    return Convert.ToInt32(Request.QueryString["menuId"].ToString());
                }
                catch
                {
                    return 0;
                }
            }
        }


        /// <summary>
        /// -1 means no unit was given, which addAparams uses to choose between the contributor
        /// views.
        /// </summary>
        protected int unitId
        {
            get
            {
                try
                {
                    return Convert.ToInt32(Request.QueryString["unitId"].ToString().Trim());
                }
                catch
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Builds the pager's base link from the state this page actually used. With no menu,
        /// layout id 5 and column id 9, it is PathPrefix +
        /// "moreinfo.aspx?layoutTemplateId=5&amp;bigClassPkId=9". Search, calendar, history and
        /// special pages then add the query keys that the getters below read back.
        /// </summary>
        private string currentUrl
        {
            get
            {
                string url = "";
                if (bigClassMenuId != 0)
                    url = PathPrefix + "moreinfo.aspx?menuId=" + bigClassMenuId;
                else
                    url = PathPrefix + "moreinfo.aspx?layoutTemplateId=" + moreLayoutTemplateId + "&bigClassPkId=" + bigclassId;

                if (item == "newsSearchResult")
                {
                    return url + "&searchtype=" + SearchType + "&newstype=" + NewsType + "&search=" + SearchStr;
                }
                else if (item == "newsSearchResultCalendar")
                {
                    // yyyy-MM-dd formatting keeps the date readable by the SearchTime getter on
                    // the next page.
                    return url + "&searchtype=" + SearchType + "&newstype=" + NewsType + "&searchtime=" + SearchTime.ToString("yyyy-MM-dd") + "&searchtimetype=" + SearchTimeType;
                }
                else if (item.Trim().ToLower() == "todayinhistory" || item.Trim().ToLower() == "todayinhistorypic" || item.Trim().ToLower() == "searchtodayinhistory")
                {
                    return url + "&happenDate=" + happenDate;
                }
                else if (item == "specialNews")
                {
                    return url + "&special=" + special;
                }
                return url;
            }
        }

        /// <summary>
        /// Returns the search query value, decoded with Server.UrlDecode, HTML-encoded and passed
        /// through both DataSecurity filters. A missing key throws on ToString and yields an empty
        /// string, which means no search.
        /// </summary>
        protected string SearchStr
        {
            get
            {
                try
                {
                    const string spKey = "search";
                    string strSearchStr = Server.UrlDecode(Request.QueryString[spKey].ToString());

                    strSearchStr = HttpUtility.HtmlEncode(strSearchStr);
                    strSearchStr = Common.DataSecurity.FilterBadChar(strSearchStr);
                    strSearchStr = Common.DataSecurity.FilterSqlKeyword(strSearchStr);

                    return strSearchStr;
                }
                catch
                {
                    return "";
                }
            }
        }

        protected string special
        {
            get
            {
                try
                {
                    const string spKey = "special";
                    // Like SearchStr but without the extra URL decode; a missing key gives an
                    // empty string, and addAparams then leaves the special template unchanged.
                    string strSpecial = HttpUtility.HtmlEncode(Request.QueryString[spKey].ToString());

                    strSpecial = Common.DataSecurity.FilterBadChar(strSpecial);
                    strSpecial = Common.DataSecurity.FilterSqlKeyword(strSpecial);

                    return strSpecial;
                }
                catch
                {
                    return "";
                }
            }
        }

        protected string template
        {
            get
            {
                try
                {
                    const string spKey = "template";
                    // Compared against "sharenews" in LoadModule to choose the remote record
                    // count; an empty string selects the local count.
                    string strTemplate = HttpUtility.HtmlEncode(Request.QueryString[spKey].ToString());

                    strTemplate = Common.DataSecurity.FilterBadChar(strTemplate);
                    strTemplate = Common.DataSecurity.FilterSqlKeyword(strTemplate);

                    return strTemplate;
                }
                catch
                {
                    return "";
                }
            }
        }

        private int SearchType
        {
            get
            {
                const string spKey = "searchtype";
                try
                {
                    // Defaults to 1 when the key is missing or not a number.
                    return Convert.ToInt32(Request.QueryString[spKey].ToString());
                }
                catch
                {
                    return 1;
                }
            }
        }

        private int NewsType
        {
            get
            {
                const string spKey = "newstype";
                try
                {
                    // Defaults to 0 when the key is missing or not a number.
                    return Convert.ToInt32(Request.QueryString[spKey].ToString());
                }
                catch
                {
                    return 0;
                }
            }
        }


        protected string happenDate
        {
            get
            {
                // A missing key defaults to the current month and day as four digits in MMdd form;
                // a supplied value is encoded and filtered like the other strings.
                if (Request.QueryString["happenDate"] != null)
                {
                    string strHappenDate = HttpUtility.HtmlEncode(Request.QueryString["happenDate"]);

                    strHappenDate = Common.DataSecurity.FilterBadChar(strHappenDate);
                    strHappenDate = Common.DataSecurity.FilterSqlKeyword(strHappenDate);

                    return strHappenDate;
                }
                else
                {
                    return System.DateTime.Now.ToString("MMdd");
                }
            }
        }

        private DateTime SearchTime
        {
            get
            {
                const string spKey = "searchtime";
                try
                {
                    // Parsed with Convert.ToDateTime under the current culture; a missing or
                    // unparsable value falls back to the current time.
                    return Convert.ToDateTime(Request.QueryString[spKey].ToString());
                }
                catch
                {
                    return DateTime.Now;
                }
            }
        }

        private string SearchTimeType
        {
            get
            {
                try
                {
                    const string spKey = "searchtimetype";
                    // Defaults to "day" when missing; a value other than day, week or month gives
                    // the empty window in LoadModule.
                    string strSearchTimeType = HttpUtility.HtmlEncode(Request.QueryString[spKey].ToString());

                    strSearchTimeType = Common.DataSecurity.FilterBadChar(strSearchTimeType);
                    strSearchTimeType = Common.DataSecurity.FilterSqlKeyword(strSearchTimeType);

                    return strSearchTimeType;
                }
                catch
                {
                    return "day";
                }
            }
        }
    }
}
