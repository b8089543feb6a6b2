-- The front pages' stored procedures (index.aspx, moreInfo.aspx, newsInfo.aspx and the modules under Module/,
-- search, calendar, RSS, downloads, pop-up windows), worked out from their callers in 002_DataAccess/GetData.cs.
-- A visitor's gate (PageBase.GateId: 1 internet, 2 intranet, -1 any) hides the rows whose gate equals it;
-- @gradeId is the reader's grade (1 for a visitor). Lists are paged by @currentPage/@pageSize (page 1 is the first).

-- the columns of one channel page (index.aspx?{menu}): the menu's children with their column, the column's module
-- code (template.code) and the menu's design switches; index.aspx picks each slot's rows by itemId
CREATE PROCEDURE GetShowItem
    @parentId int, @gradeId int, @gateId int
AS
SELECT m.pkId, m.name, m.itemId, m.bigClassId, m.recorderNum, m.layoutTemplateId, m.newsTemplateId, m.displayRoot,
    m.userIntercept, m.interceptNums, m.columnNum, m.artDesignTemplateId, m.contributeSortType, m.width, m.height,
    m.deslength, t.code, ISNULL(d.cssname, b.cssName) AS cssname,
    d.isFlag, d.imageFlag, d.isNew, d.imageNew, d.isHot, d.imageHot, d.isTop, d.imageTop, d.isMore, d.imageMore,
    d.isDept, d.isClick, d.isTime
FROM menu m INNER JOIN bigClass b ON m.bigClassId = b.pkId
    INNER JOIN template t ON b.templateId = t.pkId
    LEFT JOIN bigClassDesign d ON d.menuId = m.pkId
WHERE m.parentId = @parentId AND m.gradeId <= @gradeId
ORDER BY m.ordering DESC, m.pkId
GO

-- passed articles of one column, newest first (the ones set on top before the others)
CREATE PROCEDURE GetNewsByBigClassIdAndpassed
    @gradeId int, @gateId int, @bigClassId int, @currentPage int, @pageSize int, @passed int
AS
SELECT * FROM (
    SELECT n.*, d.name AS Department, b.name AS BigClassName, u.userName AS UserName,
        ROW_NUMBER() OVER (ORDER BY n.isTop DESC, n.updateTime DESC, n.pkId DESC) AS rowNo
    FROM news n LEFT JOIN department d ON n.departmentId = d.pkId
        LEFT JOIN bigClass b ON n.bigClassId = b.pkId LEFT JOIN users u ON n.usersId = u.pkId
    WHERE n.bigClassId = @bigClassId AND n.passed = @passed AND n.gradeId <= @gradeId AND n.gate <> @gateId
) x
WHERE rowNo > (@currentPage - 1) * @pageSize AND rowNo <= @currentPage * @pageSize
ORDER BY rowNo
GO

-- how many rows a list pages through (RunProce returns @count): @table names what the list shows, the column's module
-- code on moreInfo.aspx (passed rows, @isForeGround 1) or the editors' list (every row, @isForeGround 0): a message
-- board's checked messages, the site's newest articles (LatestNews), a special topic's articles (special: @bigClassId
-- is the topic), a column's people, files, links, notices, albums or pop-up windows, else a column's articles
CREATE PROCEDURE GetNewsByBigClassIdCount
    @bigClassId int, @gradeId int, @gateId int, @table varchar(100), @count int OUTPUT, @isForeGround int,
    @searchStr varchar(100)
AS
IF @table = 'messageBoard'
    SELECT @count = COUNT(*) FROM messageBoard WHERE bigClassId = @bigClassId AND (@isForeGround = 0 OR checked = 1)
ELSE IF @table = 'LatestNews' OR @table = 'LatestImageNews'
    SELECT @count = COUNT(*) FROM news
    WHERE (@isForeGround = 0 OR (passed = 1 AND gradeId <= @gradeId AND gate <> @gateId))
ELSE IF @table = 'special'
    SELECT @count = COUNT(*) FROM news
    WHERE specialId = @bigClassId AND (@isForeGround = 0 OR (passed = 1 AND gradeId <= @gradeId AND gate <> @gateId))
ELSE IF @table = 'people'
    SELECT @count = COUNT(*) FROM people
    WHERE bigClassId = @bigClassId AND (@isForeGround = 0 OR (passed = 1 AND gradeId <= @gradeId AND gate <> @gateId))
ELSE IF @table = 'download'
    SELECT @count = COUNT(*) FROM DownloadFile WHERE DownloadSpecialId = @bigClassId
ELSE IF @table IN ('picLink', 'letterLink', 'scrollPicLink')
    SELECT @count = COUNT(*) FROM link
    WHERE bigClassId = @bigClassId AND (@isForeGround = 0 OR (passed = 1 AND gradeId <= @gradeId AND gate <> @gateId))
ELSE IF @table = 'board'
    SELECT @count = COUNT(*) FROM board
    WHERE bigClassId = @bigClassId AND (@isForeGround = 0 OR (passed = 1 AND gradeId <= @gradeId AND gate <> @gateId))
ELSE IF @table = 'album'
    SELECT @count = COUNT(*) FROM album
    WHERE bigClassId = @bigClassId AND (@isForeGround = 0 OR (gradeId <= @gradeId AND gate <> @gateId))
ELSE IF @table = 'popwindow'
    SELECT @count = COUNT(*) FROM popWindow WHERE (@isForeGround = 0 OR (passed = 1 AND gradeId <= @gradeId AND gate <> @gateId))
ELSE
    SELECT @count = COUNT(*) FROM news
    WHERE bigClassId = @bigClassId AND (@isForeGround = 0 OR (passed = 1 AND gradeId <= @gradeId AND gate <> @gateId))
GO

-- the article page (newsInfo.aspx): one passed article with its text, its visit counted
CREATE PROCEDURE GetNewsByPkIdAndClick
    @pkId int, @gradeId int, @gateId int
AS
UPDATE news SET click = ISNULL(click, 0) + 1
WHERE pkId = @pkId AND passed = 1 AND gradeId <= @gradeId AND gate <> @gateId
SELECT n.*, c.content, d.name AS Department, b.name AS BigClassName
FROM news n LEFT JOIN newsContent c ON c.newsid = n.pkId
    LEFT JOIN department d ON n.departmentId = d.pkId
    LEFT JOIN bigClass b ON n.bigClassId = b.pkId
WHERE n.pkId = @pkId AND n.passed = 1 AND n.gradeId <= @gradeId AND n.gate <> @gateId
GO

-- pop-up windows the front page opens (index.aspx reads pkId, title, ... width at 7, height at 8 by position)
CREATE PROCEDURE GetPopWindowByPassed
    @gradeId int, @gateId int
AS
SELECT * FROM popWindow
WHERE passed = 1 AND gradeId <= @gradeId AND gate <> @gateId
ORDER BY isTop DESC, ordering DESC, pkId DESC
GO

-- also the editors' addpopWindow/managePopWindow: the grade's name in "grade", after popWindow's own columns (which
-- ModifyData.popWindow binds by position)
CREATE PROCEDURE GetPopWindowByPkId
    @pkId int, @gradeId int, @gateId int
AS
SELECT p.*, g.name AS grade FROM popWindow p LEFT JOIN grade g ON p.gradeId = g.pkId
WHERE p.pkId = @pkId AND p.gradeId <= @gradeId AND p.gate <> @gateId
GO

-- keyword search (Module/searchResult as newsSearchResult): @bigClassId is the chosen column (0: every column the
-- search module's options list, @NewSearchbigClassId, or every column when it has none); sdate/edate bound the date
CREATE PROCEDURE GetNewsByTitle
    @gradeId int, @gateId int, @title varchar(100), @currentPage int, @pageSize int, @bigClassId int,
    @NewSearchbigClassId int, @sdate varchar(20), @edate varchar(20)
AS
SELECT * FROM (
    SELECT n.*, d.name AS Department, ROW_NUMBER() OVER (ORDER BY n.updateTime DESC, n.pkId DESC) AS rowNo
    FROM news n LEFT JOIN department d ON n.departmentId = d.pkId
    WHERE n.passed = 1 AND n.gradeId <= @gradeId AND n.gate <> @gateId AND n.intactTitle LIKE '%' + @title + '%'
        AND (@sdate = '' OR n.updateTime >= @sdate) AND (@edate = '' OR n.updateTime < DATEADD(day, 1, @edate))
        AND ((@bigClassId <> 0 AND n.bigClassId = @bigClassId) OR (@bigClassId = 0 AND
            (NOT EXISTS (SELECT * FROM SearchOptions s WHERE s.bigClassId = @NewSearchbigClassId)
             OR EXISTS (SELECT * FROM SearchOptions s WHERE s.bigClassId = @NewSearchbigClassId
                 AND s.OptionsValue LIKE '%|' + CAST(n.bigClassId AS varchar(20)) + '|%'))))
) x
WHERE rowNo > (@currentPage - 1) * @pageSize AND rowNo <= @currentPage * @pageSize
ORDER BY rowNo
GO

CREATE PROCEDURE GetNewsByAuthor
    @gradeId int, @gateId int, @author varchar(100), @currentPage int, @pageSize int, @bigClassId int,
    @NewSearchbigClassId int, @sdate varchar(20), @edate varchar(20)
AS
SELECT * FROM (
    SELECT n.*, d.name AS Department, ROW_NUMBER() OVER (ORDER BY n.updateTime DESC, n.pkId DESC) AS rowNo
    FROM news n LEFT JOIN department d ON n.departmentId = d.pkId
    WHERE n.passed = 1 AND n.gradeId <= @gradeId AND n.gate <> @gateId AND n.Author LIKE '%' + @author + '%'
        AND (@sdate = '' OR n.updateTime >= @sdate) AND (@edate = '' OR n.updateTime < DATEADD(day, 1, @edate))
        AND ((@bigClassId <> 0 AND n.bigClassId = @bigClassId) OR (@bigClassId = 0 AND
            (NOT EXISTS (SELECT * FROM SearchOptions s WHERE s.bigClassId = @NewSearchbigClassId)
             OR EXISTS (SELECT * FROM SearchOptions s WHERE s.bigClassId = @NewSearchbigClassId
                 AND s.OptionsValue LIKE '%|' + CAST(n.bigClassId AS varchar(20)) + '|%'))))
) x
WHERE rowNo > (@currentPage - 1) * @pageSize AND rowNo <= @currentPage * @pageSize
ORDER BY rowNo
GO

CREATE PROCEDURE GetNewsByCopyFrom
    @gradeId int, @gateId int, @copyFrom varchar(100), @currentPage int, @pageSize int, @bigClassId int,
    @NewSearchbigClassId int, @sdate varchar(20), @edate varchar(20)
AS
SELECT * FROM (
    SELECT n.*, d.name AS Department, ROW_NUMBER() OVER (ORDER BY n.updateTime DESC, n.pkId DESC) AS rowNo
    FROM news n LEFT JOIN department d ON n.departmentId = d.pkId
    WHERE n.passed = 1 AND n.gradeId <= @gradeId AND n.gate <> @gateId AND n.CopyFrom LIKE '%' + @copyFrom + '%'
        AND (@sdate = '' OR n.updateTime >= @sdate) AND (@edate = '' OR n.updateTime < DATEADD(day, 1, @edate))
        AND ((@bigClassId <> 0 AND n.bigClassId = @bigClassId) OR (@bigClassId = 0 AND
            (NOT EXISTS (SELECT * FROM SearchOptions s WHERE s.bigClassId = @NewSearchbigClassId)
             OR EXISTS (SELECT * FROM SearchOptions s WHERE s.bigClassId = @NewSearchbigClassId
                 AND s.OptionsValue LIKE '%|' + CAST(n.bigClassId AS varchar(20)) + '|%'))))
) x
WHERE rowNo > (@currentPage - 1) * @pageSize AND rowNo <= @currentPage * @pageSize
ORDER BY rowNo
GO

CREATE PROCEDURE GetNewsByContent
    @gradeId int, @gateId int, @content varchar(100), @currentPage int, @pageSize int, @bigClassId int,
    @NewSearchbigClassId int, @sdate varchar(20), @edate varchar(20)
AS
SELECT * FROM (
    SELECT n.*, d.name AS Department, ROW_NUMBER() OVER (ORDER BY n.updateTime DESC, n.pkId DESC) AS rowNo
    FROM news n LEFT JOIN department d ON n.departmentId = d.pkId LEFT JOIN newsContent c ON c.newsid = n.pkId
    WHERE n.passed = 1 AND n.gradeId <= @gradeId AND n.gate <> @gateId AND c.content LIKE '%' + @content + '%'
        AND (@sdate = '' OR n.updateTime >= @sdate) AND (@edate = '' OR n.updateTime < DATEADD(day, 1, @edate))
        AND ((@bigClassId <> 0 AND n.bigClassId = @bigClassId) OR (@bigClassId = 0 AND
            (NOT EXISTS (SELECT * FROM SearchOptions s WHERE s.bigClassId = @NewSearchbigClassId)
             OR EXISTS (SELECT * FROM SearchOptions s WHERE s.bigClassId = @NewSearchbigClassId
                 AND s.OptionsValue LIKE '%|' + CAST(n.bigClassId AS varchar(20)) + '|%'))))
) x
WHERE rowNo > (@currentPage - 1) * @pageSize AND rowNo <= @currentPage * @pageSize
ORDER BY rowNo
GO

-- title, author, source or text
CREATE PROCEDURE GetNewsByAll
    @gradeId int, @gateId int, @searchStr varchar(100), @currentPage int, @pageSize int, @bigClassId int,
    @NewSearchbigClassId int, @sdate varchar(20), @edate varchar(20)
AS
SELECT * FROM (
    SELECT n.*, d.name AS Department, ROW_NUMBER() OVER (ORDER BY n.updateTime DESC, n.pkId DESC) AS rowNo
    FROM news n LEFT JOIN department d ON n.departmentId = d.pkId LEFT JOIN newsContent c ON c.newsid = n.pkId
    WHERE n.passed = 1 AND n.gradeId <= @gradeId AND n.gate <> @gateId
        AND (n.intactTitle LIKE '%' + @searchStr + '%' OR n.Author LIKE '%' + @searchStr + '%'
            OR n.CopyFrom LIKE '%' + @searchStr + '%' OR c.content LIKE '%' + @searchStr + '%')
        AND (@sdate = '' OR n.updateTime >= @sdate) AND (@edate = '' OR n.updateTime < DATEADD(day, 1, @edate))
        AND ((@bigClassId <> 0 AND n.bigClassId = @bigClassId) OR (@bigClassId = 0 AND
            (NOT EXISTS (SELECT * FROM SearchOptions s WHERE s.bigClassId = @NewSearchbigClassId)
             OR EXISTS (SELECT * FROM SearchOptions s WHERE s.bigClassId = @NewSearchbigClassId
                 AND s.OptionsValue LIKE '%|' + CAST(n.bigClassId AS varchar(20)) + '|%'))))
) x
WHERE rowNo > (@currentPage - 1) * @pageSize AND rowNo <= @currentPage * @pageSize
ORDER BY rowNo
GO

-- the search result's count for the pagers: @type as searchResult's searchType (0 all, 1 title, 2 author, 3 text,
-- 5 source); @date is '' or a further condition on the article (src/searchResult.aspx: " and datediff(d, updateTime, ...)")
CREATE PROCEDURE GetNewsSearchCount
    @gradeId int, @gateId int, @searchStr varchar(100), @type int, @bigClassId int, @NewSearchbigClassId int,
    @recordCount int OUTPUT, @date varchar(500)
AS
DECLARE @sql nvarchar(4000)
SET @sql = N'SELECT @c = COUNT(*) FROM news n LEFT JOIN newsContent c ON c.newsid = n.pkId
WHERE n.passed = 1 AND n.gradeId <= @gradeId AND n.gate <> @gateId
    AND ((@type = 0 AND (n.intactTitle LIKE ''%'' + @s + ''%'' OR n.Author LIKE ''%'' + @s + ''%''
            OR n.CopyFrom LIKE ''%'' + @s + ''%'' OR c.content LIKE ''%'' + @s + ''%''))
        OR (@type = 1 AND n.intactTitle LIKE ''%'' + @s + ''%'')
        OR (@type = 2 AND n.Author LIKE ''%'' + @s + ''%'')
        OR (@type = 3 AND c.content LIKE ''%'' + @s + ''%'')
        OR (@type = 5 AND n.CopyFrom LIKE ''%'' + @s + ''%''))
    AND ((@bigClassId <> 0 AND n.bigClassId = @bigClassId) OR (@bigClassId = 0 AND
        (NOT EXISTS (SELECT * FROM SearchOptions s WHERE s.bigClassId = @options)
         OR EXISTS (SELECT * FROM SearchOptions s WHERE s.bigClassId = @options
             AND s.OptionsValue LIKE ''%|'' + CAST(n.bigClassId AS varchar(20)) + ''|%''))))' + @date
EXEC sp_executesql @sql, N'@c int OUTPUT, @gradeId int, @gateId int, @s varchar(100), @type int, @bigClassId int, @options int',
    @c = @recordCount OUTPUT, @gradeId = @gradeId, @gateId = @gateId, @s = @searchStr, @type = @type,
    @bigClassId = @bigClassId, @options = @NewSearchbigClassId
SELECT @recordCount AS recordCount
GO

-- the calendar (Service/CanlendarService.asmx, Module/newsSearchResultCalendar): passed articles released in
-- [@searchTimeBegin, @searchTimeEnd), per day (day, count) or as a page of articles, newest first
CREATE PROCEDURE GetNewsCalendarByDay
    @gradeId int, @gateId int, @searchTimeBegin datetime, @searchTimeEnd datetime, @bigClassId int,
    @NewSearchbigClassId int
AS
SELECT CONVERT(varchar(10), n.updateTime, 120) AS newsDay, COUNT(*) AS newsCount
FROM news n
WHERE n.passed = 1 AND n.gradeId <= @gradeId AND n.gate <> @gateId
    AND n.updateTime >= @searchTimeBegin AND n.updateTime < @searchTimeEnd
    AND ((@bigClassId <> 0 AND n.bigClassId = @bigClassId) OR (@bigClassId = 0 AND
        (NOT EXISTS (SELECT * FROM SearchOptions s WHERE s.bigClassId = @NewSearchbigClassId)
         OR EXISTS (SELECT * FROM SearchOptions s WHERE s.bigClassId = @NewSearchbigClassId
             AND s.OptionsValue LIKE '%|' + CAST(n.bigClassId AS varchar(20)) + '|%'))))
GROUP BY CONVERT(varchar(10), n.updateTime, 120)
ORDER BY newsDay
GO

CREATE PROCEDURE GetNewsCalendarSearch
    @gradeId int, @gateId int, @searchTimeBegin datetime, @searchTimeEnd datetime, @currentPage int, @pageSize int,
    @bigClassId int, @NewSearchbigClassId int
AS
SELECT * FROM (
    SELECT n.*, ROW_NUMBER() OVER (ORDER BY n.updateTime DESC, n.pkId DESC) AS rowNo
    FROM news n
    WHERE n.passed = 1 AND n.gradeId <= @gradeId AND n.gate <> @gateId
        AND n.updateTime >= @searchTimeBegin AND n.updateTime < @searchTimeEnd
        AND ((@bigClassId <> 0 AND n.bigClassId = @bigClassId) OR (@bigClassId = 0 AND
            (NOT EXISTS (SELECT * FROM SearchOptions s WHERE s.bigClassId = @NewSearchbigClassId)
             OR EXISTS (SELECT * FROM SearchOptions s WHERE s.bigClassId = @NewSearchbigClassId
                 AND s.OptionsValue LIKE '%|' + CAST(n.bigClassId AS varchar(20)) + '|%'))))
) x
WHERE rowNo > (@currentPage - 1) * @pageSize AND rowNo <= @currentPage * @pageSize
ORDER BY rowNo
GO

CREATE PROCEDURE GetNewsCalendarSearchCount
    @gradeId int, @gateId int, @searchTimeBegin datetime, @searchTimeEnd datetime, @bigClassId int,
    @NewSearchbigClassId int, @recordCount int OUTPUT
AS
SELECT @recordCount = COUNT(*)
FROM news n
WHERE n.passed = 1 AND n.gradeId <= @gradeId AND n.gate <> @gateId
    AND n.updateTime >= @searchTimeBegin AND n.updateTime < @searchTimeEnd
    AND ((@bigClassId <> 0 AND n.bigClassId = @bigClassId) OR (@bigClassId = 0 AND
        (NOT EXISTS (SELECT * FROM SearchOptions s WHERE s.bigClassId = @NewSearchbigClassId)
         OR EXISTS (SELECT * FROM SearchOptions s WHERE s.bigClassId = @NewSearchbigClassId
             AND s.OptionsValue LIKE '%|' + CAST(n.bigClassId AS varchar(20)) + '|%'))))
SELECT @recordCount AS recordCount
GO

-- the search module's column list (OptionsName/OptionsValue: "|name|name|" and "|id|id|")
CREATE PROCEDURE GetsearchOptions
    @bigClassId int
AS
SELECT * FROM SearchOptions WHERE bigClassId = @bigClassId
GO

-- RSS of every column (Rss.aspx with no id: @searchStr is a condition on news, "pkId>0"): the newest passed articles
CREATE PROCEDURE GetNewsByPage
    @searchStr varchar(500), @pageIndex int, @pageSize int, @recordCount int OUTPUT, @pageCount int OUTPUT
AS
DECLARE @sql nvarchar(4000), @first int, @last int
SET @first = (@pageIndex - 1) * @pageSize
SET @last = @pageIndex * @pageSize
SET @sql = N'SELECT @c = COUNT(*) FROM news WHERE passed = 1 AND (' + @searchStr + N')'
EXEC sp_executesql @sql, N'@c int OUTPUT', @c = @recordCount OUTPUT
SET @pageCount = (@recordCount + @pageSize - 1) / @pageSize
SET @sql = N'SELECT * FROM (SELECT *, ROW_NUMBER() OVER (ORDER BY updateTime DESC, pkId DESC) AS rowNo FROM news'
    + N' WHERE passed = 1 AND (' + @searchStr + N')) x WHERE rowNo > @first AND rowNo <= @last ORDER BY rowNo'
EXEC sp_executesql @sql, N'@first int, @last int', @first = @first, @last = @last
GO

-- the files of a download column (Module/download: @searchStr is the condition above), newest first
CREATE PROCEDURE GetDownloadFileListBypkId
    @searchStr varchar(500), @pageIndex int, @pageSize int, @recordCount int OUTPUT, @pageCount int OUTPUT
AS
DECLARE @sql nvarchar(4000), @first int, @last int
SET @first = (@pageIndex - 1) * @pageSize
SET @last = @pageIndex * @pageSize
SET @sql = N'SELECT @c = COUNT(*) FROM ResourceList, ResourceClick WHERE ' + @searchStr
EXEC sp_executesql @sql, N'@c int OUTPUT', @c = @recordCount OUTPUT
SET @pageCount = (@recordCount + @pageSize - 1) / @pageSize
SET @sql = N'SELECT * FROM (SELECT ResourceList.*, ROW_NUMBER() OVER (ORDER BY ResourceList.pkId DESC) AS rowNo'
    + N' FROM ResourceList, ResourceClick WHERE ' + @searchStr + N') x WHERE rowNo > @first AND rowNo <= @last ORDER BY rowNo'
EXEC sp_executesql @sql, N'@first int, @last int', @first = @first, @last = @last
GO

-- one file (_DownloadFile.aspx) and its download counted
CREATE PROCEDURE GetDownloadFileBypkId
    @pkId int
AS
SELECT * FROM DownloadFile WHERE pkId = @pkId
GO

CREATE PROCEDURE InsertResourceClick
    @pkId int
AS
UPDATE DownloadFile SET click = ISNULL(click, 0) + 1 WHERE pkId = @pkId
GO

-- the newest passed articles of the whole site (Module/LatestNews, LatestImageNews); @menuId is the module's own column
-- and @sortType its publishing mode, which choose no rows of their own
CREATE PROCEDURE GetLatestNewsByPassed
    @gradeId int, @gateId int, @pageIndex int, @pageSize int, @passed int, @menuId int, @sortType int
AS
SELECT * FROM (
    SELECT n.*, d.name AS Department, b.name AS BigClassName,
        ROW_NUMBER() OVER (ORDER BY n.updateTime DESC, n.pkId DESC) AS rowNo
    FROM news n LEFT JOIN department d ON n.departmentId = d.pkId LEFT JOIN bigClass b ON n.bigClassId = b.pkId
    WHERE n.passed = @passed AND n.gradeId <= @gradeId AND n.gate <> @gateId
) x
WHERE rowNo > (@pageIndex - 1) * @pageSize AND rowNo <= @pageIndex * @pageSize
ORDER BY rowNo
GO

-- the newest passed picture articles of the whole site (Module/latestscrollFlashNews)
CREATE PROCEDURE GetLatestScrollFlashNews
    @gradeId int, @gateId int, @pageIndex int, @pageSize int, @passed int, @menuId int
AS
SELECT * FROM (
    SELECT n.*, ROW_NUMBER() OVER (ORDER BY n.updateTime DESC, n.pkId DESC) AS rowNo
    FROM news n
    WHERE n.isImageNews = 1 AND n.passed = @passed AND n.gradeId <= @gradeId AND n.gate <> @gateId
) x
WHERE rowNo > (@pageIndex - 1) * @pageSize AND rowNo <= @pageIndex * @pageSize
ORDER BY rowNo
GO

-- a column's passed picture articles (picnews, PicNews1/2, mediaNews, scroll and slide modules), newest first,
-- or in random order when @isRandom is 1
CREATE PROCEDURE GetNewsByBigClassIdAndisImageNewsAndPassed
    @gradeId int, @gateId int, @bigClassId int, @currentPage int, @pageSize int, @isRandom int
AS
IF @isRandom = 1
    SELECT * FROM (
        SELECT n.*, d.name AS Department, ROW_NUMBER() OVER (ORDER BY NEWID()) AS rowNo
        FROM news n LEFT JOIN department d ON n.departmentId = d.pkId
        WHERE n.bigClassId = @bigClassId AND n.isImageNews = 1 AND n.passed = 1 AND n.gradeId <= @gradeId AND n.gate <> @gateId
    ) x
    WHERE rowNo <= @pageSize
ELSE
    SELECT * FROM (
        SELECT n.*, d.name AS Department, ROW_NUMBER() OVER (ORDER BY n.isTop DESC, n.updateTime DESC, n.pkId DESC) AS rowNo
        FROM news n LEFT JOIN department d ON n.departmentId = d.pkId
        WHERE n.bigClassId = @bigClassId AND n.isImageNews = 1 AND n.passed = 1 AND n.gradeId <= @gradeId AND n.gate <> @gateId
    ) x
    WHERE rowNo > (@currentPage - 1) * @pageSize AND rowNo <= @currentPage * @pageSize
    ORDER BY rowNo
GO

-- the most visited passed articles of the whole site (Module/newsTop)
CREATE PROCEDURE GetNewsByClick
    @gradeId int, @gateId int, @pageSize int, @menuId int
AS
SELECT * FROM (
    SELECT n.*, d.name AS Department, ROW_NUMBER() OVER (ORDER BY n.click DESC, n.updateTime DESC) AS rowNo
    FROM news n LEFT JOIN department d ON n.departmentId = d.pkId
    WHERE n.passed = 1 AND n.gradeId <= @gradeId AND n.gate <> @gateId
) x
WHERE rowNo <= @pageSize
ORDER BY rowNo
GO

-- the newest passed articles of several columns (Module/newsSummary: @bigClassIds "1,2,3")
CREATE PROCEDURE GetNewsByBigClassIds
    @bigClassIds varchar(250), @pageSize int
AS
SELECT * FROM (
    SELECT n.*, d.name AS Department, ROW_NUMBER() OVER (ORDER BY n.isTop DESC, n.updateTime DESC, n.pkId DESC) AS rowNo
    FROM news n LEFT JOIN department d ON n.departmentId = d.pkId
    WHERE n.passed = 1 AND ',' + @bigClassIds + ',' LIKE '%,' + CAST(n.bigClassId AS varchar(20)) + ',%'
) x
WHERE rowNo <= @pageSize
ORDER BY rowNo
GO

-- recommended passed articles, and recommended picture articles (Module/nav)
CREATE PROCEDURE GetNewsByRecommand
    @pageSize int, @gradeId int, @gateId int
AS
SELECT * FROM (
    SELECT n.*, d.name AS Department, ROW_NUMBER() OVER (ORDER BY n.updateTime DESC, n.pkId DESC) AS rowNo
    FROM news n LEFT JOIN department d ON n.departmentId = d.pkId
    WHERE n.isRecommand = 1 AND n.passed = 1 AND n.gradeId <= @gradeId AND n.gate <> @gateId
) x
WHERE rowNo <= @pageSize
ORDER BY rowNo
GO

CREATE PROCEDURE GetImageNewsByRecommand
    @pageSize int, @gradeId int, @gateId int
AS
SELECT * FROM (
    SELECT n.*, d.name AS Department, ROW_NUMBER() OVER (ORDER BY n.updateTime DESC, n.pkId DESC) AS rowNo
    FROM news n LEFT JOIN department d ON n.departmentId = d.pkId
    WHERE n.isRecommand = 1 AND n.isImageNews = 1 AND n.passed = 1 AND n.gradeId <= @gradeId AND n.gate <> @gateId
) x
WHERE rowNo <= @pageSize
ORDER BY rowNo
GO

-- the passed articles of one special topic (Module/specialNews)
CREATE PROCEDURE GetNewsBySpecialAndpassed
    @gradeId int, @gateId int, @special int, @currentPage int, @pageSize int, @passed int
AS
SELECT * FROM (
    SELECT n.*, d.name AS Department, ROW_NUMBER() OVER (ORDER BY n.isTop DESC, n.updateTime DESC, n.pkId DESC) AS rowNo
    FROM news n LEFT JOIN department d ON n.departmentId = d.pkId
    WHERE n.specialId = @special AND n.passed = @passed AND n.gradeId <= @gradeId AND n.gate <> @gateId
) x
WHERE rowNo > (@currentPage - 1) * @pageSize AND rowNo <= @currentPage * @pageSize
ORDER BY rowNo
GO

-- the photos of one album (Module/photos)
CREATE PROCEDURE GetNewsByAlbumIdAndPassed
    @gradeId int, @gateId int, @albumid int, @currentPage int, @pageSize int, @passed int
AS
SELECT * FROM (
    SELECT n.*, ROW_NUMBER() OVER (ORDER BY n.isTop DESC, n.updateTime DESC, n.pkId DESC) AS rowNo
    FROM news n
    WHERE n.albumId = @albumid AND n.passed = @passed AND n.gradeId <= @gradeId AND n.gate <> @gateId
) x
WHERE rowNo > (@currentPage - 1) * @pageSize AND rowNo <= @currentPage * @pageSize
ORDER BY rowNo
GO

-- related articles (Module/correlation builds the whole statement)
CREATE PROCEDURE GetNewsByAbout
    @about varchar(1000)
AS
EXEC (@about)
GO

-- how many passed articles the site shows this reader (Module/ArticleStatistics: the module's column holds none)
CREATE PROCEDURE GetArticleStatistics
    @bigClassId int, @passed int, @gradeid int, @gateid int
AS
SELECT COUNT(*) AS articleCount FROM news WHERE passed = @passed AND gradeId <= @gradeid AND gate <> @gateid
GO

-- a column's passed people (Module/people reads the picture at column 5)
CREATE PROCEDURE GetPeopleByBigClassIdAndPassed
    @gradeId int, @gateId int, @bigClassId int, @currentPage int, @pageSize int, @passed int
AS
SELECT * FROM (
    SELECT p.*, ROW_NUMBER() OVER (ORDER BY p.isTop DESC, p.ordering DESC, p.pkId DESC) AS rowNo
    FROM people p
    WHERE p.bigClassId = @bigClassId AND p.passed = @passed AND p.gradeId <= @gradeId AND p.gate <> @gateId
) x
WHERE rowNo > (@currentPage - 1) * @pageSize AND rowNo <= @currentPage * @pageSize
ORDER BY rowNo
GO

-- a column's passed notices (Module/board)
CREATE PROCEDURE GetBoardByBigClassIdAndPassed
    @gradeId int, @gateId int, @bigClassId int
AS
SELECT * FROM board
WHERE bigClassId = @bigClassId AND passed = 1 AND gradeId <= @gradeId AND gate <> @gateId
ORDER BY IsTop DESC, ordering DESC, pkId DESC
GO

-- a column's included pages (Module/includePage)
CREATE PROCEDURE GetIncludePageByBigClassId
    @gradeId int, @gateId int, @bigClassId int, @currentPage int, @pageSize int
AS
SELECT * FROM (
    SELECT i.*, ROW_NUMBER() OVER (ORDER BY i.isTop DESC, i.pkId DESC) AS rowNo
    FROM includePage i
    WHERE i.bigClassId = @bigClassId AND i.passed = 1 AND i.gradeId <= @gradeId AND i.gate <> @gateId
) x
WHERE rowNo > (@currentPage - 1) * @pageSize AND rowNo <= @currentPage * @pageSize
ORDER BY rowNo
GO

-- a column's passed advertisements (Module/ad); @type 0 takes every kind
CREATE PROCEDURE GetAdByBigClassIdAndType
    @gradeId int, @gateId int, @bigClassId int, @type int
AS
SELECT * FROM ad
WHERE bigClassId = @bigClassId AND passed = 1 AND gradeId <= @gradeId AND gate <> @gateId AND (@type = 0 OR type = @type)
ORDER BY isTop DESC, ordering DESC, pkId DESC
GO

-- an article's passed comments, newest first (Module/itemReview)
CREATE PROCEDURE GetReviewByNewsIdAndPassed
    @NewsId int, @gradeId int
AS
SELECT * FROM review WHERE newsId = @NewsId AND passed = 1 ORDER BY updateTime DESC, pkId DESC
GO

-- a message board's checked messages (Module/askAnswer, Module/messageBoardSummary as messageBoard), newest first
CREATE PROCEDURE GetMessageBoardByBigClassIdAndpassed
    @gradeId int, @gateId int, @bigClassId int, @currentPage int, @pageSize int, @passed int, @recordCount int OUTPUT
AS
SELECT @recordCount = COUNT(*) FROM messageBoard
WHERE bigClassId = @bigClassId AND checked = @passed AND gradeId <= @gradeId AND gate <> @gateId
SELECT * FROM (
    SELECT m.*, ROW_NUMBER() OVER (ORDER BY m.isTop DESC, m.updateTime DESC, m.pkId DESC) AS rowNo
    FROM messageBoard m
    WHERE m.bigClassId = @bigClassId AND m.checked = @passed AND m.gradeId <= @gradeId AND m.gate <> @gateId
) x
WHERE rowNo > (@currentPage - 1) * @pageSize AND rowNo <= @currentPage * @pageSize
ORDER BY rowNo
GO

CREATE PROCEDURE GetMessageBoardSummaryByBigClassIdAndpassed
    @gradeId int, @gateId int, @bigClassId int, @currentPage int, @pageSize int, @passed int, @recordCount int OUTPUT
AS
SELECT @recordCount = COUNT(*) FROM messageBoard
WHERE bigClassId = @bigClassId AND checked = @passed AND gradeId <= @gradeId AND gate <> @gateId
SELECT * FROM (
    SELECT m.*, ROW_NUMBER() OVER (ORDER BY m.isTop DESC, m.updateTime DESC, m.pkId DESC) AS rowNo
    FROM messageBoard m
    WHERE m.bigClassId = @bigClassId AND m.checked = @passed AND m.gradeId <= @gradeId AND m.gate <> @gateId
) x
WHERE rowNo > (@currentPage - 1) * @pageSize AND rowNo <= @currentPage * @pageSize
ORDER BY rowNo
GO

-- the newest checked messages of every board (Module/LatestMessage)
CREATE PROCEDURE GetLatestMessageBoardByPassed
    @gradeId int, @gateId int, @currentPage int, @pageSize int, @passed int
AS
SELECT * FROM (
    SELECT m.*, ROW_NUMBER() OVER (ORDER BY m.updateTime DESC, m.pkId DESC) AS rowNo
    FROM messageBoard m
    WHERE m.checked = @passed AND m.gradeId <= @gradeId AND m.gate <> @gateId
) x
WHERE rowNo > (@currentPage - 1) * @pageSize AND rowNo <= @currentPage * @pageSize
ORDER BY rowNo
GO

-- banners of a group (Module/banner shows one at random) and the library fragments (Module/library, code 003)
CREATE PROCEDURE GetBannerByGroupingId
    @groupingId int
AS
SELECT * FROM banner WHERE grouping = @groupingId
GO

CREATE PROCEDURE GetLibrariesTemplateByPkId
    @pkId int
AS
SELECT * FROM librariesTemplate WHERE pkId = @pkId
GO

-- the frame a decorated module is drawn in (index.aspx, moreInfo.aspx: artCode, artStyle, zdyName, ...)
CREATE PROCEDURE GetArtDesignTemplateByPkId
    @pkId int
AS
SELECT * FROM artDesigntemplate WHERE pkId = @pkId
GO

-- a column's menu entries, those marked for navigation (@navigate 1) or not (moreInfo.aspx's breadcrumb)
CREATE PROCEDURE GetMenuByBigClassidAndNavigate
    @bigClassId int, @navigate int
AS
SELECT * FROM menu WHERE bigClassId = @bigClassId AND ISNULL(navigate, 0) = @navigate ORDER BY pkId
GO

-- who released most (Module/releaseTop): passed articles of the whole site since @aparamTime counted per editor or per
-- department (name, newsCount), most first; @bigClassPkId is the module's own column, @selectType its publishing mode
CREATE PROCEDURE GetNewsReleaseTopByUser
    @bigClassPkId int, @pageIndex int, @pageSize int, @selectType int, @aparamTime datetime
AS
SELECT * FROM (
    SELECT x.*, ROW_NUMBER() OVER (ORDER BY x.newsCount DESC, x.name) AS rowNo FROM (
        SELECT ISNULL(u.fullName, u.userName) AS name, COUNT(*) AS newsCount
        FROM news n INNER JOIN users u ON n.usersId = u.pkId
        WHERE n.passed = 1 AND n.updateTime >= @aparamTime
        GROUP BY ISNULL(u.fullName, u.userName)) x
) y
WHERE rowNo > (@pageIndex - 1) * @pageSize AND rowNo <= @pageIndex * @pageSize
ORDER BY rowNo
GO

CREATE PROCEDURE GetNewsReleaseTopByDepartment
    @bigClassPkId int, @pageIndex int, @pageSize int, @selectType int, @aparamTime datetime
AS
SELECT * FROM (
    SELECT x.*, ROW_NUMBER() OVER (ORDER BY x.newsCount DESC, x.name) AS rowNo FROM (
        SELECT d.name AS name, COUNT(*) AS newsCount
        FROM news n INNER JOIN department d ON n.departmentId = d.pkId
        WHERE n.passed = 1 AND n.updateTime >= @aparamTime
        GROUP BY d.name) x
) y
WHERE rowNo > (@pageIndex - 1) * @pageSize AND rowNo <= @pageIndex * @pageSize
ORDER BY rowNo
GO

-- contributors ranked by their contributions (Module/contributeTop, contributeMore; contributeStat within a time)
CREATE PROCEDURE GetContributesByPage
    @pageIndex int, @pageSize int, @contributeSortType int, @recordCount int OUTPUT
AS
SELECT @recordCount = COUNT(DISTINCT userId) FROM contribute
SELECT * FROM (
    SELECT x.*, ROW_NUMBER() OVER (ORDER BY x.contributeCount DESC, x.userId) AS rowNo FROM (
        SELECT c.userId, ISNULL(u.fullName, u.userName) AS fullName, COUNT(*) AS contributeCount
        FROM contribute c INNER JOIN users u ON c.userId = u.pkId
        GROUP BY c.userId, ISNULL(u.fullName, u.userName)) x
) y
WHERE rowNo > (@pageIndex - 1) * @pageSize AND rowNo <= @pageIndex * @pageSize
ORDER BY rowNo
GO

CREATE PROCEDURE GetContributeByStatTime
    @beginTime varchar(20), @endTime varchar(20), @pageIndex int, @pageSize int, @recordCount int OUTPUT,
    @contributeSortType int
AS
SELECT @recordCount = COUNT(DISTINCT userId) FROM contribute WHERE updateTime >= @beginTime AND updateTime < @endTime
SELECT * FROM (
    SELECT x.*, ROW_NUMBER() OVER (ORDER BY x.contributeCount DESC, x.userId) AS rowNo FROM (
        SELECT c.userId, ISNULL(u.fullName, u.userName) AS fullName, COUNT(*) AS contributeCount
        FROM contribute c INNER JOIN users u ON c.userId = u.pkId
        WHERE c.updateTime >= @beginTime AND c.updateTime < @endTime
        GROUP BY c.userId, ISNULL(u.fullName, u.userName)) x
) y
WHERE rowNo > (@pageIndex - 1) * @pageSize AND rowNo <= @pageIndex * @pageSize
ORDER BY rowNo
GO

-- the passed articles that came from contributions (Module/latestContribute), or from one contributor
-- (Module/contributorArticles), newest first
CREATE PROCEDURE GetContributesByPassed
    @pageIndex int, @pageSize int, @gradeId int, @gateId int, @passed int, @recordCount int OUTPUT
AS
SELECT @recordCount = COUNT(*) FROM news n INNER JOIN contribute c ON c.newsId = n.pkId
WHERE n.passed = @passed AND n.gradeId <= @gradeId AND n.gate <> @gateId
SELECT * FROM (
    SELECT n.*, d.name AS Department, ROW_NUMBER() OVER (ORDER BY n.updateTime DESC, n.pkId DESC) AS rowNo
    FROM news n INNER JOIN contribute c ON c.newsId = n.pkId LEFT JOIN department d ON n.departmentId = d.pkId
    WHERE n.passed = @passed AND n.gradeId <= @gradeId AND n.gate <> @gateId
) x
WHERE rowNo > (@pageIndex - 1) * @pageSize AND rowNo <= @pageIndex * @pageSize
ORDER BY rowNo
GO

CREATE PROCEDURE GetContributesByUserId
    @pageIndex int, @pageSize int, @gradeId int, @gateId int, @userId int, @recordCount int OUTPUT
AS
SELECT @recordCount = COUNT(*) FROM news n INNER JOIN contribute c ON c.newsId = n.pkId
WHERE c.userId = @userId AND n.passed = 1 AND n.gradeId <= @gradeId AND n.gate <> @gateId
SELECT * FROM (
    SELECT n.*, ROW_NUMBER() OVER (ORDER BY n.updateTime DESC, n.pkId DESC) AS rowNo
    FROM news n INNER JOIN contribute c ON c.newsId = n.pkId
    WHERE c.userId = @userId AND n.passed = 1 AND n.gradeId <= @gradeId AND n.gate <> @gateId
) x
WHERE rowNo > (@pageIndex - 1) * @pageSize AND rowNo <= @pageIndex * @pageSize
ORDER BY rowNo
GO

-- the fields of a column's sign-up form (Module/SignUp): those of the table the column is related to
CREATE PROCEDURE GetSignUpBuildFieldByBigClassId
    @BigClassId int
AS
SELECT f.* FROM SignUpBuildField f INNER JOIN SignUpRelation r ON f.TableName = r.TableName
WHERE r.BigClassId = @BigClassId
ORDER BY f.PkId
GO

-- the surveys of a column (Module/WebResear), their questions and each question's options
CREATE PROCEDURE GetWebResearList
    @gradeId int, @gateId int, @bigClassPkId int, @currentPage int, @pageSize int
AS
SELECT * FROM (
    SELECT q.*, ROW_NUMBER() OVER (ORDER BY q.pkId DESC) AS rowNo
    FROM questionnaireSpecial q
    WHERE q.bigClassId = @bigClassPkId AND q.gradeId <= @gradeId AND q.gate <> @gateId
) x
WHERE rowNo > (@currentPage - 1) * @pageSize AND rowNo <= @currentPage * @pageSize
ORDER BY rowNo
GO

CREATE PROCEDURE GetWebResearQuestionByBigClassId
    @bigClassId int
AS
SELECT * FROM question WHERE questionnaireSpecialId = @bigClassId ORDER BY pkId
GO

CREATE PROCEDURE GetWebResearOptionsBypkId
    @pkId int
AS
SELECT * FROM options WHERE questionId = @pkId ORDER BY pkId
GO

-- a column's information query, and the one placed in an article (Module/infoSearch, infoSearchResult1)
CREATE PROCEDURE GetInfoSearch
    @BigClassID int
AS
SELECT * FROM InfoSearch WHERE BigClassID = @BigClassID
GO

CREATE PROCEDURE GetInfoSearchByNewsId
    @NewsID int
AS
SELECT * FROM InfoSearch WHERE newsId = @NewsID
GO

-- a discussion topic's settings and its comments (Module/discussReview: @searchStr is a condition on review)
CREATE PROCEDURE GetdiscussPropertyByPkId
    @pkId int
AS
SELECT * FROM discussProperty WHERE discussid = @pkId
GO

CREATE PROCEDURE GetTopicReviewByNewsId
    @searchStr varchar(500), @pageIndex int, @pageSize int, @recordCount int OUTPUT, @pageCount int OUTPUT
AS
DECLARE @sql nvarchar(4000), @first int, @last int
SET @first = (@pageIndex - 1) * @pageSize
SET @last = @pageIndex * @pageSize
SET @sql = N'SELECT @c = COUNT(*) FROM review WHERE ' + @searchStr
EXEC sp_executesql @sql, N'@c int OUTPUT', @c = @recordCount OUTPUT
SET @pageCount = (@recordCount + @pageSize - 1) / @pageSize
SET @sql = N'SELECT * FROM (SELECT *, ROW_NUMBER() OVER (ORDER BY updateTime DESC, pkId DESC) AS rowNo FROM review WHERE '
    + @searchStr + N') x WHERE rowNo > @first AND rowNo <= @last ORDER BY rowNo'
EXEC sp_executesql @sql, N'@first int, @last int', @first = @first, @last = @last
GO
