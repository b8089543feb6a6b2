-- Procedures of the data tables and customer pages (Customize/).

-- articles written in a date range per editor (Customize/raltania/Stat, syretec/Stat and indexStat): in the columns
-- listed in @BigClassIDs ("1,5,9"; empty: every column), by editors whose full name holds @FullName, most articles
-- first, a page at a time; the totals of editors, articles and passed articles
CREATE PROCEDURE GetUserNewsStatistics
    @PageIndex int, @PageSize int, @BigClassIDs nvarchar(4000), @StartTime datetime, @EndTime datetime, @FullName nvarchar(50),
    @TotalRecords int OUTPUT, @TotalNews int OUTPUT, @TotalPassed int OUTPUT
AS
SELECT @TotalRecords = COUNT(DISTINCT n.usersId), @TotalNews = COUNT(*),
    @TotalPassed = ISNULL(SUM(CASE WHEN n.passed = 1 THEN 1 ELSE 0 END), 0)
FROM news n INNER JOIN users u ON u.pkId = n.usersId
WHERE n.updateTime >= @StartTime AND n.updateTime < DATEADD(day, 1, @EndTime)
    AND (@BigClassIDs = '' OR ',' + @BigClassIDs + ',' LIKE '%,' + CAST(n.bigClassId AS varchar(20)) + ',%')
    AND (@FullName = '' OR u.fullName LIKE '%' + @FullName + '%')
SELECT fullName, userName, newsCount, passedCount FROM (
    SELECT u.fullName, u.userName, COUNT(*) AS newsCount, SUM(CASE WHEN n.passed = 1 THEN 1 ELSE 0 END) AS passedCount,
        ROW_NUMBER() OVER (ORDER BY COUNT(*) DESC, u.fullName) AS rowNo
    FROM news n INNER JOIN users u ON u.pkId = n.usersId
    WHERE n.updateTime >= @StartTime AND n.updateTime < DATEADD(day, 1, @EndTime)
        AND (@BigClassIDs = '' OR ',' + @BigClassIDs + ',' LIKE '%,' + CAST(n.bigClassId AS varchar(20)) + ',%')
        AND (@FullName = '' OR u.fullName LIKE '%' + @FullName + '%')
    GROUP BY u.pkId, u.fullName, u.userName
) x
WHERE rowNo > (@PageIndex - 1) * @PageSize AND rowNo <= @PageIndex * @PageSize
ORDER BY rowNo
GO

-- a column's latest passed picture articles (Customize/torsanex/PicNews2)
CREATE PROCEDURE GetNewsByBigClassIdAndisImageNewsAndPassed2
    @bigClassId int, @pageSize int
AS
SELECT TOP (@pageSize) pkId, intactTitle, imageName, updateTime FROM news
WHERE bigClassId = @bigClassId AND passed = 1 AND isImageNews = 1
ORDER BY updateTime DESC, pkId DESC
GO
