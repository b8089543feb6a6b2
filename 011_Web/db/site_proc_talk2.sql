-- Visitors and editors talk, second part (011_Web/src): the sub-sites' contributions audited on the main site and the
-- messages forwarded to an editor. Worked out from their callers in 002_DataAccess.

-- manageSiteContribute: the contributions the sub-sites sent in one state (0 waiting, 1 passed, 2 refused), newest
-- first, one page of them; @recordCount = all of them
CREATE PROCEDURE GetSiteContributeByState
    @currentPage int, @pageSize int, @state int, @recordCount int OUTPUT
AS
SELECT @recordCount = COUNT(*) FROM SiteContribute WHERE state = @state
SELECT * FROM (
    SELECT s.*, ROW_NUMBER() OVER (ORDER BY s.updateTime DESC, s.pkId DESC) AS rowNo
    FROM SiteContribute s
    WHERE s.state = @state
) x
WHERE rowNo > (@currentPage - 1) * @pageSize AND rowNo <= @currentPage * @pageSize
ORDER BY rowNo
GO

-- messageForwardShow (@isReply 2: all), messageForwardShowReply (1: answered): the messages of a board forwarded to
-- an editor (forwardmessageboard), as GetData.MessageBoardByBigClassIdAndForwardUser1 lists them; @isReply 0: those not
-- answered yet; one page of them
CREATE PROCEDURE GetMessageBoardByBigClassIdAndForwardUser
    @gradeId int, @gateId int, @bigClassId int, @currentPage int, @pageSize int, @userName varchar(100), @isReply int = 2
AS
SELECT * FROM (
    SELECT m.*, g.name grade,
        ROW_NUMBER() OVER (ORDER BY m.isTop DESC, m.reAudit ASC, m.updateTime DESC, m.pkId DESC) AS rowNo
    FROM messageBoard m INNER JOIN grade g ON m.gradeId = g.pkId
    WHERE m.bigClassId = @bigClassId AND m.gradeId <= @gradeId AND m.gate <> @gateId
        AND EXISTS (SELECT * FROM messageForward mf WHERE mf.messageId = m.pkId AND mf.ForwardToUserName = @userName)
        AND (@isReply NOT IN (0, 1)
            OR (@isReply = 1 AND DATALENGTH(m.reContent) > 0)
            OR (@isReply = 0 AND ISNULL(DATALENGTH(m.reContent), 0) = 0))
) x
WHERE rowNo > (@currentPage - 1) * @pageSize AND rowNo <= @currentPage * @pageSize
ORDER BY rowNo
GO
