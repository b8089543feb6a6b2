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
    SELECT n.*, d.name AS Department, b.name AS BigClassName,
        ROW_NUMBER() OVER (ORDER BY n.isTop DESC, n.updateTime DESC, n.pkId DESC) AS rowNo
    FROM news n LEFT JOIN department d ON n.departmentId = d.pkId
        LEFT JOIN bigClass b ON n.bigClassId = b.pkId
    WHERE n.bigClassId = @bigClassId AND n.passed = @passed AND n.gradeId <= @gradeId AND n.gate <> @gateId
) x
WHERE rowNo > (@currentPage - 1) * @pageSize AND rowNo <= @currentPage * @pageSize
ORDER BY rowNo
GO

-- how many rows a column's more-page pages through (RunProce returns @count): the column's passed articles, or its
-- passed messages for a message board; the editors' lists (@isForeGround 0) count every article of the column
CREATE PROCEDURE GetNewsByBigClassIdCount
    @bigClassId int, @gradeId int, @gateId int, @table varchar(100), @count int OUTPUT, @isForeGround int,
    @searchStr varchar(100)
AS
IF @table = 'messageBoard'
    SELECT @count = COUNT(*) FROM messageBoard WHERE bigClassId = @bigClassId AND (@isForeGround = 0 OR passed = 1)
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

CREATE PROCEDURE GetPopWindowByPkId
    @pkId int, @gradeId int, @gateId int
AS
SELECT * FROM popWindow WHERE pkId = @pkId AND gradeId <= @gradeId AND gate <> @gateId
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
