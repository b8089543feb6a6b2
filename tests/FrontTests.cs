/*
 * Drives the site's public pages through a shared in-process host. Each test writes its own rows
 * straight into the database with SiteDb, then checks the HTML, redirects, JSON, counters and
 * files the pages produce. MakeColumn builds the chain a page needs: admin user, template,
 * bigClass column, three layout templates, and a top-level channel menu with a child menu. Article
 * then adds news rows and their content under that column. Gated pages go through Licensed, which
 * swaps the Application state for one call only. External web services are run as separate mono
 * processes by StandIn, and tests tag names with a random suffix because the database is shared.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;
using System.Text;
using Xunit;

namespace Tests
{
    // The front pages as a visitor reaches them: index.aspx with its modules, moreInfo.aspx, newsInfo.aspx, search,
    // the calendar service, RSS and downloads. index/moreInfo/newsInfo are behind the licence gate: each test that
    // needs them sets Application["SNstate"] to "Bingle" in its own call and puts it back in finally.
    [Collection("Site")]
    public class FrontTests
    {
        /// <summary>
        /// Host shared by every test in the "Site" collection, so cookies, Application state and
        /// database rows carry over between tests.
        /// </summary>
        readonly SiteHost site;

        /// <summary>
        /// xUnit injects the collection fixture, and only its host is kept.
        /// </summary>
        public FrontTests(Site s) { site = s.Host; }

        /// <summary>A column (bigClass) of the given module code, shown in slot 1 of a channel page's layout, and the
        /// more-page/article layout templates; returns the channel menu, the column's menu and the column.</summary>
        class Column
        {
            /// <summary>
            /// Database keys of the rows MakeColumn creates. Channel is the index.aspx pkId, Menu
            /// is the moreInfo.aspx menuId, and BigClass keys articles, search options and
            /// downloads.
            /// </summary>
            public int Channel, Menu, BigClass, MoreTemplate, NewsTemplate;
        }

        /// <summary>
        /// indexItems is the channel layout's item list, one comma-separated entry per slot. Its
        /// default places a single module of the column's code on the channel page.
        /// </summary>
        static Column MakeColumn(string name, string code, string indexItems = "300?itemid=1@width=500")
        {
            var c = new Column();
            // Every inserted row needs an admin, so each column gets its own user (gradeId 1)
            // whose id is reused as adminId below.
            int admin = SiteDb.Insert("users", "userName, fullName, password, gradeId", name + "-admin", name, "x", 1);
            int type = SiteDb.Insert("templateType", "type", "文章");
            int template = SiteDb.Insert("template", "name, code, typeId", name, code, type);
            // morePageSize 2 sets how many articles a more-page shows. For example, three articles
            // split into page 1 with the two newest and page 2 with the oldest, as
            // MorePagePagesThroughAColumn expects.
            c.BigClass = SiteDb.Insert("bigClass", "name, templateId, adminId, updateTime, cssName, morePageSize",
                name, template, admin, DateTime.Now, "", 2);
            // The layout HTML gets one button per comma-separated entry in indexItems. The default
            // entry gives one button, and "000?…,300?…" gives two, so the template and itemName
            // stay the same length.
            int index = SiteDb.Insert("layoutTemplate", "name, template, itemNum, itemName, isArtDesign, layoutTemplateType, adminId, bgpic",
                name + "-index", "<div id=\"main\">" + string.Concat(Array.ConvertAll(indexItems.Split(','),
                    item => "<button id=\"QXNSY2005\" class=\"DRATAVEL2005\">slot</button>")) + "</div>", 1, indexItems, 0, 0, admin, "");
            // Layout with layoutTemplateType 1 holding one list slot; the child menu's more-page
            // uses it.
            c.MoreTemplate = SiteDb.Insert("layoutTemplate", "name, template, itemNum, itemName, isArtDesign, layoutTemplateType, adminId, bgpic",
                name + "-more", "<div id=\"more\"><button class=\"DRATAVEL2005\">list</button></div>", 1,
                "201?isArtDesign=0@width=500@artDesignTemplateId=0", 0, 1, admin, "");
            // Article layout with three slots and itemNum 3, matching the three entries of
            // itemName, one each for title, click count and text.
            c.NewsTemplate = SiteDb.Insert("layoutTemplate", "name, template, itemNum, itemName, isArtDesign, layoutTemplateType, adminId, bgpic",
                name + "-news", "<h1><button class=\"DRATAVEL2005\">title</button></h1><p><button class=\"DRATAVEL2005\">clicks</button></p>"
                + "<div><button class=\"DRATAVEL2005\">text</button></div>", 3, "102?width=500,110?width=100,201?width=500", 0, 0, admin, "");
            // Top-level channel (parentId 0) whose layoutTemplateId points at the index layout, so
            // index.aspx?pkId=Channel renders this column's modules.
            c.Channel = SiteDb.Insert("menu", "parentId, name, ordering, bigClassId, modeId, gradeId, gate, layoutTemplateId, itemId",
                0, name + "-channel", 0, 0, 2, 1, 0, index, "0");
            // Child menu under the channel tying the column to its more-page and article layouts;
            // moreInfo.aspx and newsInfo.aspx find those layouts through this row.
            c.Menu = SiteDb.Insert("menu", "parentId, name, ordering, bigClassId, modeId, gradeId, gate, recorderNum, itemId, layoutTemplateId, "
                + "newsTemplateId, artDesignTemplateId, userIntercept, interceptNums, columnNum, displayRoot",
                c.Channel, name, 0, c.BigClass, 1, 1, 0, 10, "1", c.MoreTemplate, c.NewsTemplate, 0, 0, 0, 1, 0);
            return c;
        }

        /// <summary>
        /// Adds one article to the column and returns its pkId. passed is 1 for a listed article
        /// and 0 for one the front pages must hide, and time sets updateTime, which drives ordering
        /// and date searches.
        /// </summary>
        static int Article(Column c, string title, string text, DateTime time, int passed)
        {
            // itemType takes the column's article layout id, click starts at 0 so visit counting
            // can be checked, and useSubHeading 0 keeps the subheading out of lists until a test
            // turns it on.
            int id = SiteDb.Insert("news", "specialId, gradeId, gate, departmentId, listTitle, intactTitle, subheading, isRecommand, isTop, "
                + "useListTitle, Author, AuthorMail, CopyFrom, copyFromLink, about, pageType, itemType, click, updateTime, passed, "
                + "MenuId, bigClassId, useSubHeading, isStatic",
                0, 1, 0, 0, "", title, "", 0, 0, 0, "editor", "", "", "", "", 0, c.NewsTemplate, 0, time, passed, c.Menu, c.BigClass, 0, 0);
            // The body is stored in newsContent keyed by the new news id, not in the news row.
            SiteDb.Scalar("INSERT INTO newsContent (newsid, content) VALUES (@p0, @p1)", id, text);
            return id;
        }

        /// <summary>
        /// Runs one request with Application["SNstate"] set to "Bingle" and returns its result.
        /// </summary>
        T Licensed<T>(Func<T> call)
        {
            // Error.aspx is requested before the state is read and swapped.
            site.Get("Error.aspx", "", false);
            string state = site.GetApplication("SNstate");
            site.SetApplication("SNstate", "Bingle");
            // finally restores the earlier value even when the call throws, so a failed test does
            // not leave the gate open for later tests.
            try { return call(); }
            finally { site.SetApplication("SNstate", state); }
        }

        [Fact]
        public void FrontPageShowsAColumnsPassedArticlesNewestFirstThroughItsModule()
        {
            // The six-character Guid prefix keeps column names unique in the shared database.
            Column c = MakeColumn("front-index-" + Guid.NewGuid().ToString("N").Substring(0, 6), "news");
            Article(c, "older-article-fi", "a", DateTime.Now.AddDays(-2), 1);
            Article(c, "newer-article-fi", "b", DateTime.Now.AddDays(-1), 1);
            // The unpassed article is the newest, so it would be listed first if passed were not
            // filtered.
            Article(c, "unpassed-article-fi", "c", DateTime.Now, 0);

            Response r = Licensed(() => site.Get("index.aspx", "pkId=" + c.Channel, false));

            Assert.True(200 == r.Status, r.Body);
            Assert.Contains("<div id=\"main\">", r.Body);
            // IndexOf returns -1 for a missing title. Requiring newer > 0 and older > newer checks
            // both presence and the newest-first order.
            int newer = r.Body.IndexOf("newer-article-fi"), older = r.Body.IndexOf("older-article-fi");
            Assert.True(newer > 0 && older > newer, r.Body);
            Assert.DoesNotContain("unpassed-article-fi", r.Body);
            Assert.Contains("newsInfo.aspx?pkId=", r.Body);
        }

        [Fact]
        public void MorePagePagesThroughAColumn()
        {
            Column c = MakeColumn("front-more-" + Guid.NewGuid().ToString("N").Substring(0, 6), "news");
            Article(c, "first-article-mp", "a", DateTime.Now.AddDays(-3), 1);
            Article(c, "second-article-mp", "b", DateTime.Now.AddDays(-2), 1);
            Article(c, "third-article-mp", "c", DateTime.Now.AddDays(-1), 1);

            Response page1 = Licensed(() => site.Get("moreInfo.aspx", "menuId=" + c.Menu, false));
            // currentPageIndex is 1-based. With the page size of 2 set in MakeColumn, page 2 holds
            // only the third-newest article.
            Response page2 = Licensed(() => site.Get("moreInfo.aspx", "menuId=" + c.Menu + "&currentPageIndex=2", false));

            Assert.True(200 == page1.Status, page1.Body);
            Assert.Contains("third-article-mp", page1.Body);
            Assert.Contains("second-article-mp", page1.Body);
            Assert.DoesNotContain("first-article-mp", page1.Body);
            // The pager's total counts all three articles, not just the two shown on page 1.
            Assert.Contains("共<span class=\"nsy-num\" >3</span>条记录", page1.Body);
            Assert.Contains("first-article-mp", page2.Body);
            Assert.DoesNotContain("third-article-mp", page2.Body);
        }

        [Fact]
        public void ArticlePageShowsTitleAndTextAndCountsTheVisit()
        {
            Column c = MakeColumn("front-news-" + Guid.NewGuid().ToString("N").Substring(0, 6), "news");
            int id = Article(c, "article-page-title", "<p>article page text</p>", DateTime.Now, 1);

            Response r = Licensed(() => site.Get("newsInfo.aspx", "pkId=" + id, false));

            Assert.True(200 == r.Status, r.Body);
            Assert.Contains("article-page-title", r.Body);
            Assert.Contains("<p>article page text</p>", r.Body);
            Assert.Contains("访问次数：1", r.Body);
            // One view raises news.click from 0 to 1, and the page shows the value after the
            // increment.
            Assert.Equal(1, Convert.ToInt32(SiteDb.Scalar("SELECT click FROM news WHERE pkId = @p0", id)));
        }

        [Fact]
        public void UnknownOrUnpassedArticlesAndGatedChannelsAreRefused()
        {
            Column c = MakeColumn("front-refuse-" + Guid.NewGuid().ToString("N").Substring(0, 6), "news");
            int unpassed = Article(c, "unpassed-title", "x", DateTime.Now, 0);

            // A nonexistent pkId and an unpassed article get the same 302 to the 404 error page,
            // so a visitor cannot tell them apart.
            foreach (string query in new[] { "pkId=999999", "pkId=" + unpassed })
            {
                Response r = Licensed(() => site.Get("newsInfo.aspx", query, false));
                Assert.Equal(302, r.Status);
                Assert.EndsWith("/Error.aspx?type=404", r.Location);
            }
            // Refused views do not touch the click counter.
            Assert.Equal(0, Convert.ToInt32(SiteDb.Scalar("SELECT click FROM news WHERE pkId = @p0", unpassed)));

            // a channel for signed-in readers (gate 2) sends a visitor to the sign-in page, and back afterwards
            SiteDb.Scalar("UPDATE menu SET gate = 2 WHERE pkId = @p0", c.Channel);
            // A new browser, so this request is not made in the session of earlier requests.
            site.NewBrowser();
            Response gated = Licensed(() => site.Get("index.aspx", "pkId=" + c.Channel, false));
            Assert.Equal(302, gated.Status);
            Assert.Contains("/user/zmkm.aspx?url=", gated.Location);
            // The return URL is URL-encoded with lowercase escapes (%3f, %3d) and ends with this
            // channel's id.
            Assert.Contains("index.aspx%3fpkId%3d" + c.Channel, gated.Location);
        }

        [Fact]
        public void KeywordSearchFindsOneArticleAndMissesAnother()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 6);
            Column news = MakeColumn("front-searched-" + tag, "news");
            Column search = MakeColumn("front-search-" + tag, "search");
            Article(news, "kw" + tag + " found article", "a", DateTime.Now.AddDays(-1), 1);
            // The missed article is newer and shares the tag, but its title lacks "kw"+tag, so
            // only the keyword separates the two.
            Article(news, "other missed article " + tag, "b", DateTime.Now, 1);

            // the search module on the search column's channel page posts the keyword and sends the browser to the
            // column's more-page, which shows the result
            Response page = Licensed(() => site.Get("index.aspx", "pkId=" + search.Channel, false));
            Dictionary<string, string> fields = page.Hidden();
            // ASP.NET prefixes a user control's field names with its naming container. The prefix
            // is read from the field ending in "$content" so the other posted fields can be built
            // under the same prefix.
            string module = Regex.Match(page.Body, "name=\"([^\"]*)\\$content\"").Groups[1].Value;
            fields[module + "$type"] = "1";
            fields[module + "$newsType"] = news.BigClass.ToString();
            fields[module + "$content"] = "kw" + tag;
            fields[module + "$Button1"] = "搜索";
            Response posted = Licensed(() => site.Post("index.aspx", "pkId=" + search.Channel, fields));
            Assert.Equal(302, posted.Status);
            // Everything after '?' in the redirect is reused as the more-page query.
            string query = posted.Location.Substring(posted.Location.IndexOf('?') + 1);
            // The redirect carries the search column's more layout and bigClass, but newstype is
            // the searched news column and search is the keyword.
            Assert.Equal("layoutTemplateId=" + search.MoreTemplate + "&bigClassPkId=" + search.BigClass + "&searchtype=1&newstype="
                + news.BigClass + "&search=kw" + tag, query);
            Response r = Licensed(() => site.Get("moreInfo.aspx", query, false));

            Assert.True(200 == r.Status, r.Body);
            Assert.Contains("kw" + tag + " found article", r.Body);
            Assert.DoesNotContain("other missed article " + tag, r.Body);
            Assert.Contains("共<span class=\"nsy-num\" >1</span>条记录", r.Body);
        }

        [Fact]
        public void CalendarServiceCountsArticlesPerDay()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 6);
            Column news = MakeColumn("front-calendar-news-" + tag, "news");
            Column calendar = MakeColumn("front-calendar-" + tag, "newsCalendar");
            // Links the calendar column to the news column whose articles it counts, with the id
            // wrapped in '|' in both fields.
            SiteDb.Scalar("INSERT INTO SearchOptions (bigClassId, OptionsName, OptionsValue) VALUES (@p0, @p1, @p2)",
                calendar.BigClass, "|" + news.BigClass + "|", "|" + news.BigClass + "|");
            Article(news, "march 5 a", "a", new DateTime(2001, 3, 5, 9, 0, 0), 1);
            Article(news, "march 5 b", "b", new DateTime(2001, 3, 5, 17, 0, 0), 1);
            Article(news, "march 7", "c", new DateTime(2001, 3, 7, 12, 0, 0), 1);
            Article(news, "march 7 unpassed", "d", new DateTime(2001, 3, 7, 13, 0, 0), 0);
            Article(news, "april 1", "e", new DateTime(2001, 4, 1, 8, 0, 0), 1);

            // as the calendar module's script calls it (ScriptService, JSON)
            string json = site.Post("Service/CanlendarService.asmx/GetNewsCountByDay", "",
                "{\"NewCanlendarBigClassId\":\"" + calendar.BigClass + "\",\"month\":\"3\",\"year\":\"2001\"}", "application/json; charset=utf-8").Body;

            // The result is day|count pairs, each followed by '@'. March 5 has two passed articles
            // and March 7 one, because its unpassed article is not counted; the April article
            // falls outside month 3.
            Assert.Equal("{\"d\":\"5|2@7|1@\"}", json);

            // a day of the calendar lists that day's articles on the calendar column's more-page
            Response day = Licensed(() => site.Get("moreInfo.aspx", "layoutTemplateId=" + calendar.MoreTemplate + "&bigClassPkId="
                + calendar.BigClass + "&searchtype=4&newstype=0&searchtime=2001-03-05&searchtimetype=day", false));
            Assert.Contains("march 5 a", day.Body);
            Assert.Contains("march 5 b", day.Body);
            Assert.DoesNotContain("march 7", day.Body);
        }

        [Fact]
        public void CalendarModulesDayWeekAndMonthLinksListThoseArticles()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 6);
            Column news = MakeColumn("front-calday-news-" + tag, "news");
            Column calendar = MakeColumn("front-calday-" + tag, "newsCalendar");
            SiteDb.Scalar("INSERT INTO SearchOptions (bigClassId, OptionsName, OptionsValue) VALUES (@p0, @p1, @p2)",
                calendar.BigClass, "|" + news.BigClass + "|", "|" + news.BigClass + "|");
            Article(news, "calday-wed-" + tag, "a", new DateTime(2002, 5, 8, 9, 0, 0), 1);
            Article(news, "calday-sat-" + tag, "b", new DateTime(2002, 5, 11, 9, 0, 0), 1);
            Article(news, "calday-next-week-" + tag, "c", new DateTime(2002, 5, 13, 9, 0, 0), 1);
            Article(news, "calday-june-" + tag, "d", new DateTime(2002, 6, 1, 9, 0, 0), 1);

            // the module's script sends a day's link to its link, the day and the chosen kind (日/周/月)
            Response index = Licensed(() => site.Get("index.aspx", "pkId=" + calendar.Channel, false));
            // The menuId link is read from the module's script, not built by the test, so the
            // check covers what the page emits.
            string link = Regex.Match(index.Body, "link = \"moreInfo\\.aspx\\?([^\"]*)\"").Groups[1].Value;
            Assert.Equal("menuId=" + calendar.Menu + "&searchtype=4&newstype=0", link);
            // The same day, 2002-05-08, is requested under each kind so only searchtimetype
            // changes.
            Func<string, string> day = kind => Licensed(() => site.Get("moreInfo.aspx", link + "&searchtime=2002-05-08&searchtimetype=" + kind, false)).Body;

            // From Wed 8 May 2002, day covers only the 8th, week reaches Sat the 11th but not Mon
            // the 13th, and month reaches the 13th but not 1 June.
            string d = day("day"), w = day("week"), m = day("month");
            Assert.Contains("calday-wed-" + tag, d);
            Assert.DoesNotContain("calday-sat-" + tag, d);
            Assert.Contains("calday-sat-" + tag, w);
            Assert.DoesNotContain("calday-next-week-" + tag, w);
            Assert.Contains("calday-next-week-" + tag, m);
            Assert.DoesNotContain("calday-june-" + tag, m);
        }

        [Fact]
        public void AdvancedSearchShowsTheResultPageWhichFindsByTitleWithinTheDates()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 6);
            Column news = MakeColumn("front-adv-news-" + tag, "news");
            Column search = MakeColumn("front-adv-" + tag, "search");
            // Unlike the calendar tests, OptionsName holds a label and OptionsValue holds the news
            // column searched.
            SiteDb.Scalar("INSERT INTO SearchOptions (bigClassId, OptionsName, OptionsValue) VALUES (@p0, @p1, @p2)",
                search.BigClass, "|adv-" + tag + "|", "|" + news.BigClass + "|");
            // The three articles differ in one way each: the matching title inside the dates, the
            // matching title before them, and a non-matching title inside them.
            Article(news, "adv" + tag + " in range", "a", new DateTime(2003, 2, 10, 9, 0, 0), 1);
            Article(news, "adv" + tag + " too early", "b", new DateTime(2003, 1, 10, 9, 0, 0), 1);
            Article(news, "other title " + tag, "c", new DateTime(2003, 2, 11, 9, 0, 0), 1);

            Dictionary<string, string> fields = site.Get("AdvancedSearch.aspx", "bigClassId=" + search.BigClass, false).Hidden();
            fields["type"] = "1";
            fields["newsType"] = news.BigClass.ToString();
            fields["content"] = "adv" + tag;
            fields["txtBegintime"] = "2003-02-01";
            fields["txtEndtime"] = "2003-02-28";
            fields["btnSearch"] = "搜索";
            Response posted = site.Post("AdvancedSearch.aspx", "bigClassId=" + search.BigClass, fields);
            // The iframe src is HTML-encoded, so &amp; must become & before it is compared and
            // reused as a query.
            string frame = System.Net.WebUtility.HtmlDecode(Regex.Match(posted.Body, "<iframe[^>]*src=\"([^\"]*)\"").Groups[1].Value);
            Assert.Equal("searchResult.aspx?bigclassId=" + search.BigClass + "&searchType=1&newsType=" + news.BigClass
                + "&content=adv" + tag + "&sdate=2003-02-01&edate=2003-02-28", frame);

            // searchResult.aspx is requested directly with the iframe's query, outside Licensed.
            Response r = site.Get("searchResult.aspx", frame.Substring(frame.IndexOf('?') + 1), false);

            Assert.True(200 == r.Status, r.Body);
            Assert.Contains("adv" + tag + " in range", r.Body);
            Assert.DoesNotContain("too early", r.Body);
            Assert.DoesNotContain("other title " + tag, r.Body);
            Assert.Contains("共<span class=\"nsy-num\" >1</span>条记录", r.Body);

            // an article that shows its subheading is listed under it
            SiteDb.Scalar("UPDATE news SET useSubHeading = 1, subheading = @p0 WHERE intactTitle = @p1", "副题" + tag, "adv" + tag + " in range");
            // Repeats the same result query after the row change, so any difference comes from
            // useSubHeading and subheading alone.
            Assert.Contains("副题" + tag, site.Get("searchResult.aspx", frame.Substring(frame.IndexOf('?') + 1), false).Body);

            // one bound only: the list and the pager's count both take it
            Response since = site.Get("searchResult.aspx", "bigclassId=" + search.BigClass + "&searchType=1&newsType=" + news.BigClass
                + "&content=adv" + tag + "&sdate=2003-01-01&edate=", false);
            Response until = site.Get("searchResult.aspx", "bigclassId=" + search.BigClass + "&searchType=1&newsType=" + news.BigClass
                + "&content=adv" + tag + "&sdate=&edate=2003-01-31", false);
            // From 2003-01-01 with no end date, both "adv" titles match (Jan 10 and Feb 10), so
            // the count is 2.
            Assert.Contains("共<span class=\"nsy-num\" >2</span>条记录", since.Body);
            // Up to 2003-01-31 with no start date, only the January article remains, and the
            // pager's count agrees at 1.
            Assert.Contains("too early", until.Body);
            Assert.DoesNotContain("in range", until.Body);
            Assert.Contains("共<span class=\"nsy-num\" >1</span>条记录", until.Body);
        }

        [Fact]
        public void SearchResultPageSaysWhenNothingIsFoundAndAdvancedSearchRefusesAnEmptyKeyword()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 6);
            // bigclassId 0 and a keyword that matches nothing lead to the page's not-found message
            // quoting the keyword.
            Response none = site.Get("searchResult.aspx", "bigclassId=0&searchType=0&newsType=0&content=nothing" + tag + "&sdate=&edate=", false);
            Assert.Contains("对不起，没有找到与“nothing" + tag + "”相关的信息！", none.Body);

            Dictionary<string, string> fields = site.Get("AdvancedSearch.aspx", "", false).Hidden();
            fields["type"] = "1";
            fields["newsType"] = "0";
            // A single space is treated as empty: the page shows the warning and emits no
            // searchResult.aspx iframe.
            fields["content"] = " ";
            fields["btnSearch"] = "搜索";
            Response posted = site.Post("AdvancedSearch.aspx", "", fields);
            Assert.Contains("检测到搜索内容为空，请重新输入搜索内容！", posted.Body);
            Assert.DoesNotContain("searchResult.aspx", posted.Body);
        }

        [Fact]
        public void RssListsAColumn()
        {
            Column c = MakeColumn("front-rss-" + Guid.NewGuid().ToString("N").Substring(0, 6), "news");
            int id = Article(c, "rss-listed-article", "a", DateTime.Now, 1);
            Article(c, "rss-unpassed-article", "b", DateTime.Now, 0);

            // Rss.aspx takes the bigClass id as id and is called outside Licensed.
            Response r = site.Get("Rss.aspx", "id=" + c.BigClass, false);

            Assert.True(200 == r.Status, r.Body);
            Assert.Contains("<rss version=\"2.0\">", r.Body);
            // The passed article appears as an item titled by intactTitle and linked to
            // newsInfo.aspx with its pkId.
            Assert.Contains("<title>rss-listed-article</title>", r.Body);
            Assert.Contains("newsInfo.aspx?pkId=" + id + "</link>", r.Body);
            Assert.DoesNotContain("rss-unpassed-article", r.Body);
        }

        [Fact]
        public void DownloadColumnListsItsFilesAndADownloadIsServed()
        {
            Column c = MakeColumn("front-download-" + Guid.NewGuid().ToString("N").Substring(0, 6), "download");
            // The file row belongs to the column through DownloadSpecialId, and click starts at 0.
            int file = SiteDb.Insert("DownloadFile", "DownloadSpecialId, FileSize, FileName, FilePath, createtime, updatetime, click",
                c.BigClass, 10, "front-download-file.doc", "Images/uploadfiles/front-download-file.doc", DateTime.Now, DateTime.Now, 0);

            Response index = Licensed(() => site.Get("index.aspx", "pkId=" + c.Channel, false));
            // _DownloadFile.aspx answers with a script that redirects to FilePath, not with the
            // file bytes.
            Response served = site.Get("_DownloadFile.aspx", "pkId=" + file, false);

            Assert.Contains("_DownloadFile.aspx?pkId=" + file + "\"", index.Body);
            Assert.Contains("front-download-file.doc", index.Body);
            Assert.Contains("window.location.href='Images/uploadfiles/front-download-file.doc'", served.Body);
            // Serving the download raises its click count from 0 to 1.
            Assert.Equal(1, Convert.ToInt32(SiteDb.Scalar("SELECT click FROM DownloadFile WHERE pkId = @p0", file)));
        }

        [Fact]
        public void StatisticsModulesShowTheCountsGlobalKeeps()
        {
            // Two slots: entry 000 and a second entry, whose module code is the column's
            // "VisitorsSessions".
            Column c = MakeColumn("front-stat-" + Guid.NewGuid().ToString("N").Substring(0, 6), "VisitorsSessions",
                "000?width=100,300?itemid=1@width=500");

            Response r = Licensed(() => site.Get("index.aspx", "pkId=" + c.Channel, false));

            Assert.True(200 == r.Status, r.Body);
            // OnlineStatistics (code 000): the sessions Global counts as they start and end
            Assert.Matches("当前在线：<span id=\"[^\"]*\">[1-9][0-9]*</span>", r.Body);
            // VisitorsSessions: the visits UpDateStat has counted per day, in all
            int visits = Convert.ToInt32(SiteDb.Scalar("SELECT SUM(dayCount) FROM Stat"));
            // The visit total is read from the Stat table after the page request, so it already
            // includes any visit that request counted.
            Assert.Contains("访问人次：<span id=\"", r.Body);
            Assert.Matches("访问人次：<span id=\"[^\"]*\">" + visits + "</span>", r.Body);
        }

        [Fact]
        public void ArticleStatisticsModuleCountsPassedArticles()
        {
            Column c = MakeColumn("front-artstat-" + Guid.NewGuid().ToString("N").Substring(0, 6), "ArticleStatistics");
            // Renders the column's channel page and parses the article total shown by the module.
            Func<int> shown = () =>
            {
                Response r = Licensed(() => site.Get("index.aspx", "pkId=" + c.Channel, false));
                Assert.True(200 == r.Status, r.Body);
                return Convert.ToInt32(Regex.Match(r.Body, "文章总数：<span id=\"[^\"]*\">([0-9]+)</span>").Groups[1].Value);
            };

            // The total is taken before and after, not as a fixed number, because other tests add
            // passed articles to the shared database.
            int before = shown();
            Article(c, "artstat-passed", "a", DateTime.Now, 1);
            Article(c, "artstat-unpassed", "b", DateTime.Now, 0);

            // Of the two new articles only the passed one is counted, so the total rises by
            // exactly one.
            Assert.Equal(before + 1, shown());
        }

        [Fact]
        public void DownloadPageSendsAnExportedFileOnceAndThenRemovesIt()
        {
            string name = "front-down-" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".txt";
            // file sits in images/SignUpUploadFiles, and other has the same name one folder up, in
            // images.
            string exports = Path.Combine(Site.Root, "images", "SignUpUploadFiles"), file = Path.Combine(exports, name), other = Path.Combine(Site.Root, "images", name);
            Directory.CreateDirectory(exports);
            File.WriteAllText(file, "exported rows");
            File.WriteAllText(other, "a site file");

            // as downSinUp.aspx links it: Down.aspx?path=&fileName= (the test host's SimpleWorkerRequest drops the bytes
            // TransmitFile sends, so the test reads that the page sent the file and then removed it)
            Response served = site.Get("Down.aspx", "path=images/SignUpUploadFiles&fileName=" + name, false);
            // The second request for the same name finds the file gone and gets the not-found
            // message.
            Response again = site.Get("Down.aspx", "path=images/SignUpUploadFiles&fileName=" + name, false);

            Assert.DoesNotContain("alert(", served.Body);
            // After being sent once, the exported file is deleted from disk.
            Assert.False(File.Exists(file));
            Assert.Contains("文件不存在，请重新导出！", again.Body);
            // a file outside the exports' folder is neither sent nor removed
            Assert.Contains("传入的参数有误！", site.Get("Down.aspx", "path=images&fileName=" + name, false).Body);
            // A path outside the exports folder is refused, and the file there stays, so the test
            // deletes it itself.
            Assert.True(File.Exists(other));
            File.Delete(other);
        }

        [Fact]
        public void FixedModulesOfTheLayoutShowTheirBannerMenuAndLibrary()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 6);
            // Banner row whose explain text and material path become the img alt and src.
            int banner = SiteDb.Insert("banner", "name, explain, material, url, notInRandom, grouping, isSystem, adminId",
                "front-banner-" + tag, "front banner " + tag, "images/uploadfiles/front-banner-" + tag + ".jpg", "", 0, 0, 0, 1);
            int menuSet = SiteDb.Insert("MenuSet", "name, menulist, adminId, isSystem", "front-menu-" + tag, "<ul id=\"menu-" + tag + "\"></ul>", 1, 0);
            int library = SiteDb.Insert("librariesTemplate", "name, library, adminId", "front-library-" + tag, "<p>library " + tag + "</p>", 1);
            // Five comma-separated entries give five slots, passing the banner, menu set and
            // library ids as parameters.
            Column c = MakeColumn("front-fixed-" + tag, "news", "001?width=468@height=60@random=0@bannerId=" + banner
                + "@groupingId=0,002?menuId=" + menuSet + ",003?libraryId=" + library + ",004?width=1,007?width=1");

            Response r = Licensed(() => site.Get("index.aspx", "pkId=" + c.Channel, false));

            Assert.True(200 == r.Status, r.Body);
            Assert.Contains("alt=\"front banner " + tag + "\" src=\"images/uploadfiles/front-banner-" + tag + ".jpg\"", r.Body);
            Assert.Contains("<ul id=\"menu-" + tag + "\"></ul>", r.Body);
            Assert.Contains("<p>library " + tag + "</p>", r.Body);
            Assert.Contains("window.external.AddFavorite", r.Body);
            Assert.Contains("setHomePage(", r.Body);
        }

        [Fact]
        public void CollectionQueryShowsTheItemsQrCodeFromTheOutsideService()
        {
            // zcapp.aspx builds its client from the service's WSDL at run time (appSettings getcpinfo: the stand-in)
            using (new StandIn("CpInfoStandIn.exe", "18099", "4711=http://museum.example/cp/4711"))
            {
                // Each query loads zcapp.aspx for its hidden fields, then posts the id in
                // TextBox1.
                Func<string, string> query = id =>
                {
                    Dictionary<string, string> fields = site.Get("zcapp.aspx", "", false).Hidden();
                    fields["TextBox1"] = id;
                    fields["Button1"] = "查询";
                    return site.Post("zcapp.aspx", "", fields).Body;
                };
                // Three inputs cover a known id, an unknown positive id, and a non-numeric id
                // refused before any lookup.
                Assert.Contains("<p>4711 http://museum.example/cp/4711</p>", query("4711"));
                Assert.Contains("未获取到相关二维码。", query("4712"));
                Assert.Contains("藏品ID只能为正整数", query("abc"));
            }
        }

        // The shared-news stand-in on 18097, serving these titles (pkId 9000 on, newest first)
        static StandIn SharedNews(params string[] titles)
        {
            // Writes the titles to a temporary file and starts the shared-news process with that
            // file.
            string file = Path.GetTempFileName();
            var lines = new StringBuilder();
            for (int i = 0; i < titles.Length; i++)
                lines.Append(9000 + i).Append('\t').Append(titles[i]).Append('\t').Append(DateTime.Now.AddDays(-i).ToString("yyyy-MM-dd HH:mm:ss")).Append("\t0\n");
            // UTF-8 without a byte-order mark, so the first id is read without a BOM in front of
            // it.
            File.WriteAllText(file, lines.ToString(), new UTF8Encoding(false));
            return new StandIn("ShareNewsStandIn.exe", "18097", file);
        }

        // A WSDL service stand-in run as its own process (System.Web.Services' reflector in the test process would turn
        // its configuration over to System.Web, see SiteTests); ready once it prints its address.
        sealed class StandIn : IDisposable
        {
            /// <summary>
            /// The process stays running until Dispose, for the length of the using block.
            /// </summary>
            readonly System.Diagnostics.Process process;
            /// <summary>
            /// Starts exe under mono from the test output folder, quoting the exe and each
            /// argument, and returns only after the process is ready.
            /// </summary>
            public StandIn(string exe, params string[] args)
            {
                process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono",
                    "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe) + "\" \"" + string.Join("\" \"", args) + "\"")
                    { UseShellExecute = false, RedirectStandardOutput = true });
                // Blocks until the process writes its first line to standard output, so the first
                // request is not sent to a port nobody listens on yet.
                process.StandardOutput.ReadLine();
            }
            /// <summary>
            /// Kills the process and waits for it to exit, so the port is free for the next test.
            /// </summary>
            public void Dispose() { process.Kill(); process.WaitForExit(); }
        }

        [Fact]
        public void SharedNewsColumnShowsTheSupervisingUnitsNewsFromItsService()
        {
            // the module builds its client from the service's WSDL at run time (sitePara shareNewsUrlAddress: the stand-in)
            Column c = MakeColumn("front-share-" + Guid.NewGuid().ToString("N").Substring(0, 6), "shareNews");
            // The column exists before the service starts; the module reaches the service during
            // the request.
            using (SharedNews("shared-one-sn", "shared-two-sn"))
            {
                Response r = Licensed(() => site.Get("index.aspx", "pkId=" + c.Channel, false));

                Assert.True(200 == r.Status, r.Body);
                Assert.DoesNotContain("获取共享新闻失败", r.Body);
                // Titles are matched as link text, and "one" (id 9000, newest) must come before
                // "two".
                int one = r.Body.IndexOf(">shared-one-sn</a>"), two = r.Body.IndexOf(">shared-two-sn</a>");
                Assert.True(one > 0 && two > one, r.Body);
                // Shared items link to newsInfo.aspx with template=sharenews, and & is written as
                // &amp; in the HTML.
                Assert.Contains("newsInfo.aspx?pkId=9000&amp;template=sharenews", r.Body);
            }
        }

        [Fact]
        public void SharedNewsMorePagePagesThroughTheServicesNewsAndCountsThem()
        {
            // moreInfo.aspx?template=sharenews takes the pager's total from the service's GetRecordCount
            Column c = MakeColumn("front-sharemore-" + Guid.NewGuid().ToString("N").Substring(0, 6), "shareNews");
            using (SharedNews("sharedmore-a", "sharedmore-b", "sharedmore-c"))
            {
                // With the page size of 2 set in MakeColumn, page 2 of three shared items holds
                // only the oldest, sharedmore-c.
                Response page2 = Licensed(() => site.Get("moreInfo.aspx", "menuId=" + c.Menu + "&template=sharenews&currentPageIndex=2", false));

                Assert.True(200 == page2.Status, page2.Body);
                Assert.Contains(">sharedmore-c</a>", page2.Body);
                Assert.DoesNotContain(">sharedmore-a</a>", page2.Body);
                // The total of 3 comes from the service's count, not from the two items shown on
                // page 1.
                Assert.Contains("共<span class=\"nsy-num\" >3</span>条记录", page2.Body);
            }
        }
    }
}
