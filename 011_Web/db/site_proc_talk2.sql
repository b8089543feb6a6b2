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
