-- Stored procedures of the editors' articles (User/addNews, addPicNews, manageNews, myNews, myDraft, AuditingNews,
-- AuditingNav, manageMain, pushmark, PushWeixin, PushWeike, PushNews, pushRecord, the statistics pages), worked out
-- from their callers in 002_DataAccess. Plain T-SQL; batches separated by GO. Tables are in site.sql.

-- ModifyData.news(row, ref pkId) and ModifyData.news(row) for a new row: the article, its text in newsContent
CREATE PROCEDURE InsertNews
    @pkId int OUTPUT, @specialId int, @gradeId int, @gate int, @departmentId int, @listTitle varchar(1000),
    @intactTitle varchar(500), @subheading varchar(500), @isRecommand int, @isTop int, @useListTitle int,
    @showReviewLink int, @Author varchar(100), @AuthorMail varchar(100), @CopyFrom varchar(100), @copyFromLink varchar(100),
    @about varchar(100), @pageType int, @autoPageCharNum int, @readPoint int, @itemType int, @content ntext,
    @descript varchar(1000), @usersId int, @editor varchar(100), @click int, @updateTime datetime, @passed int,
    @isReview int, @isImageNews int, @imageName varchar(100), @MenuId int, @bigClassId int, @width int, @height int,
    @updateIp varchar(100), @useSubHeading int, @isDuplicated int, @duplicateFrom varchar(100), @duplicatedPkId int,
    @validDays int, @AuditUserID int, @Priority int, @isStatic int, @staticUrl varchar(100), @staticTime datetime,
    @albumId int
AS
INSERT INTO news (specialId, gradeId, gate, departmentId, listTitle, intactTitle, subheading, isRecommand, isTop,
    useListTitle, showReviewLink, Author, AuthorMail, CopyFrom, copyFromLink, about, pageType, autoPageCharNum, readPoint,
    itemType, descript, usersId, editor, click, updateTime, passed, isReview, isImageNews, imageName, MenuId, bigClassId,
    width, height, updateIp, useSubHeading, isDuplicated, duplicateFrom, duplicatedPkId, validDays, AuditUserID, Priority,
    isStatic, staticUrl, staticTime, albumId)
VALUES (@specialId, @gradeId, @gate, @departmentId, @listTitle, @intactTitle, @subheading, @isRecommand, @isTop,
    @useListTitle, @showReviewLink, @Author, @AuthorMail, @CopyFrom, @copyFromLink, @about, @pageType, @autoPageCharNum, @readPoint,
    @itemType, @descript, @usersId, @editor, @click, @updateTime, @passed, @isReview, @isImageNews, @imageName, @MenuId, @bigClassId,
    @width, @height, @updateIp, @useSubHeading, @isDuplicated, @duplicateFrom, @duplicatedPkId, @validDays, @AuditUserID, ISNULL(@Priority, 0),
    @isStatic, @staticUrl, @staticTime, @albumId)
SET @pkId = SCOPE_IDENTITY()
INSERT INTO newsContent (newsid, content) VALUES (@pkId, @content)
GO

CREATE PROCEDURE UpDateNews
    @pkId int, @specialId int, @gradeId int, @gate int, @departmentId int, @listTitle varchar(1000),
    @intactTitle varchar(100), @subheading varchar(100), @isRecommand int, @isTop int, @useListTitle int,
    @showReviewLink int, @Author varchar(100), @AuthorMail varchar(100), @CopyFrom varchar(100), @copyFromLink varchar(100),
    @about varchar(100), @pageType int, @autoPageCharNum int, @readPoint int, @itemType int, @content ntext,
    @descript varchar(1000), @usersId int, @editor varchar(100), @click int, @updateTime datetime, @passed int,
    @isReview int, @isImageNews int, @imageName varchar(100), @MenuId int, @bigClassId int, @width int, @height int,
    @updateIp varchar(100), @useSubHeading int, @isDuplicated int, @duplicateFrom varchar(100), @duplicatedPkId int,
    @validDays int, @AuditUserID int, @Priority int, @isStatic int, @staticUrl varchar(100), @staticTime datetime,
    @albumId int
AS
UPDATE news SET specialId = @specialId, gradeId = @gradeId, gate = @gate, departmentId = @departmentId, listTitle = @listTitle,
    intactTitle = @intactTitle, subheading = @subheading, isRecommand = @isRecommand, isTop = @isTop, useListTitle = @useListTitle,
    showReviewLink = @showReviewLink, Author = @Author, AuthorMail = @AuthorMail, CopyFrom = @CopyFrom, copyFromLink = @copyFromLink,
    about = @about, pageType = @pageType, autoPageCharNum = @autoPageCharNum, readPoint = @readPoint, itemType = @itemType,
    descript = @descript, usersId = @usersId, editor = @editor, click = @click, updateTime = @updateTime, passed = @passed,
    isReview = @isReview, isImageNews = @isImageNews, imageName = @imageName, MenuId = @MenuId, bigClassId = @bigClassId,
    width = @width, height = @height, updateIp = @updateIp, useSubHeading = @useSubHeading, isDuplicated = @isDuplicated,
    duplicateFrom = @duplicateFrom, duplicatedPkId = @duplicatedPkId, validDays = @validDays, AuditUserID = @AuditUserID,
    Priority = ISNULL(@Priority, 0), isStatic = @isStatic, staticUrl = @staticUrl, staticTime = @staticTime, albumId = @albumId
WHERE pkId = @pkId
IF EXISTS (SELECT * FROM newsContent WHERE newsid = @pkId)
    UPDATE newsContent SET content = @content WHERE newsid = @pkId
ELSE
    INSERT INTO newsContent (newsid, content) VALUES (@pkId, @content)
GO

-- DeleteData.News: the article and its text
CREATE PROCEDURE DeleteNews
    @pkId int
AS
DELETE FROM newsContent WHERE newsid = @pkId
DELETE FROM news WHERE pkId = @pkId
GO

-- GetData.GetDuplicatedBigClassInfoForNews: the columns (pkId, name) an article was copied into
CREATE PROCEDURE GetBigClassForDuplicatedNews
    @pkId int
AS
SELECT b.pkId, b.name FROM news n, bigClass b
WHERE n.duplicatedPkId = @pkId AND n.isDuplicated = 1 AND n.bigClassId = b.pkId
ORDER BY b.pkId
GO

-- GetData.AuditingCountByUserId (AuditingNav, manageMain): how many items wait for this user's audit, per kind, in the
-- columns where the user (usersGroupId 1: own rights in ModuleAssign; else the group's in GroupAssign) has
-- canAuditNews=1, as the Auditing* pages list them. @manageAll is not used (the callers pass a placeholder).
CREATE PROCEDURE GetAuditingCount
    @gradeId int, @gateId int, @manageAll varchar(8000), @userId int,
    @newsCount int OUTPUT, @reviewsCount int OUTPUT, @messageBoardCount int OUTPUT, @linkCount int OUTPUT,
    @peopleCount int OUTPUT, @boardCount int OUTPUT, @linkGangCount int OUTPUT
AS
DECLARE @usersGroupId int
SELECT @usersGroupId = ISNULL(usersGroupId, 1) FROM users WHERE pkId = @userId
SET @usersGroupId = ISNULL(@usersGroupId, 1)
SELECT @newsCount = COUNT(*) FROM news n
WHERE n.passed = 0 AND n.gradeId <= @gradeId AND n.gate <> @gateId AND n.bigClassId IN
    (SELECT m.bigClassId FROM menu m, ModuleAssign a WHERE @usersGroupId = 1 AND m.pkId = a.menuId AND a.usersId = @userId AND charindex('canAuditNews=1', a.privilegeSet) > 0
     UNION SELECT m.bigClassId FROM menu m, GroupAssign a WHERE @usersGroupId <> 1 AND m.pkId = a.menuId AND a.groupId = @usersGroupId AND charindex('canAuditNews=1', a.privilegeSet) > 0)
SELECT @reviewsCount = COUNT(*) FROM news n
WHERE n.pkId IN (SELECT newsId FROM review WHERE passed = 0) AND n.gradeId <= @gradeId AND n.gate <> @gateId AND n.bigClassId IN
    (SELECT m.bigClassId FROM menu m, ModuleAssign a WHERE @usersGroupId = 1 AND m.pkId = a.menuId AND a.usersId = @userId AND charindex('canAuditNews=1', a.privilegeSet) > 0
     UNION SELECT m.bigClassId FROM menu m, GroupAssign a WHERE @usersGroupId <> 1 AND m.pkId = a.menuId AND a.groupId = @usersGroupId AND charindex('canAuditNews=1', a.privilegeSet) > 0)
SELECT @messageBoardCount = COUNT(*) FROM messageBoard n
WHERE n.checked = 0 AND n.gradeId <= @gradeId AND n.gate <> @gateId AND n.bigClassId IN
    (SELECT m.bigClassId FROM menu m, ModuleAssign a WHERE @usersGroupId = 1 AND m.pkId = a.menuId AND a.usersId = @userId AND charindex('canAuditNews=1', a.privilegeSet) > 0
     UNION SELECT m.bigClassId FROM menu m, GroupAssign a WHERE @usersGroupId <> 1 AND m.pkId = a.menuId AND a.groupId = @usersGroupId AND charindex('canAuditNews=1', a.privilegeSet) > 0)
SELECT @linkCount = COUNT(*) FROM link n
WHERE n.passed = 0 AND n.gradeId <= @gradeId AND n.gate <> @gateId AND n.bigClassId IN
    (SELECT m.bigClassId FROM menu m, ModuleAssign a WHERE @usersGroupId = 1 AND m.pkId = a.menuId AND a.usersId = @userId AND charindex('canAuditNews=1', a.privilegeSet) > 0
     UNION SELECT m.bigClassId FROM menu m, GroupAssign a WHERE @usersGroupId <> 1 AND m.pkId = a.menuId AND a.groupId = @usersGroupId AND charindex('canAuditNews=1', a.privilegeSet) > 0)
SELECT @peopleCount = COUNT(*) FROM people n
WHERE n.passed = 0 AND n.gradeId <= @gradeId AND n.gate <> @gateId AND n.bigClassId IN
    (SELECT m.bigClassId FROM menu m, ModuleAssign a WHERE @usersGroupId = 1 AND m.pkId = a.menuId AND a.usersId = @userId AND charindex('canAuditNews=1', a.privilegeSet) > 0
     UNION SELECT m.bigClassId FROM menu m, GroupAssign a WHERE @usersGroupId <> 1 AND m.pkId = a.menuId AND a.groupId = @usersGroupId AND charindex('canAuditNews=1', a.privilegeSet) > 0)
SELECT @boardCount = COUNT(*) FROM board n
WHERE n.passed = 0 AND n.gradeId <= @gradeId AND n.gate <> @gateId AND n.bigClassId IN
    (SELECT m.bigClassId FROM menu m, ModuleAssign a WHERE @usersGroupId = 1 AND m.pkId = a.menuId AND a.usersId = @userId AND charindex('canAuditNews=1', a.privilegeSet) > 0
     UNION SELECT m.bigClassId FROM menu m, GroupAssign a WHERE @usersGroupId <> 1 AND m.pkId = a.menuId AND a.groupId = @usersGroupId AND charindex('canAuditNews=1', a.privilegeSet) > 0)
SELECT @linkGangCount = COUNT(*) FROM linkGang n, linkGroup l
WHERE n.groupId = l.pkId AND n.passed = 0 AND n.gradeId <= @gradeId AND n.gate <> @gateId AND l.bigClassId IN
    (SELECT m.bigClassId FROM menu m, ModuleAssign a WHERE @usersGroupId = 1 AND m.pkId = a.menuId AND a.usersId = @userId AND charindex('canAuditNews=1', a.privilegeSet) > 0
     UNION SELECT m.bigClassId FROM menu m, GroupAssign a WHERE @usersGroupId <> 1 AND m.pkId = a.menuId AND a.groupId = @usersGroupId AND charindex('canAuditNews=1', a.privilegeSet) > 0)
GO

-- ModifyData.pushNews (pushmark queues an article, PushWeixin/PushWeike save and record the result)
CREATE PROCEDURE InsertPushNews
    @pkId int, @type varchar(10), @newsid int, @auther varchar(100), @intactTitle varchar(100), @content ntext,
    @descript varchar(1000), @imageUrl varchar(100), @Url varchar(100), @isCover int, @pushTime datetime, @state varchar(200)
AS
INSERT INTO pushnews (type, newsid, auther, intactTitle, content, descript, imageUrl, Url, isCover, pushTime, state)
VALUES (@type, @newsid, @auther, @intactTitle, @content, @descript, @imageUrl, @Url, @isCover, @pushTime, @state)
GO

CREATE PROCEDURE UpDatePushNews
    @pkId int, @type varchar(10), @newsid int, @auther varchar(100), @intactTitle varchar(100), @content ntext,
    @descript varchar(1000), @imageUrl varchar(100), @Url varchar(100), @isCover int, @pushTime datetime, @state varchar(200)
AS
UPDATE pushnews SET type = @type, newsid = @newsid, auther = @auther, intactTitle = @intactTitle, content = @content,
    descript = @descript, imageUrl = @imageUrl, Url = @Url, isCover = @isCover, pushTime = @pushTime, state = @state
WHERE pkid = @pkId
GO

-- DeleteData.pushNews
CREATE PROCEDURE DeletePushNews
    @pkid int
AS
DELETE FROM pushnews WHERE pkid = @pkid
GO

-- GetData.pushNewsByType: the articles of one platform (weixin, weike) queued and not yet pushed, in queue order
-- (pushmark allows five); ModifyData.pushNews binds the rows back by position, so all columns in table order
CREATE PROCEDURE GetPushNewsByType
    @type varchar(100)
AS
SELECT * FROM pushnews WHERE type = @type AND state = N'未推送' ORDER BY pkid
GO

-- GetData.pushNewsByNewsId: the queued row of one article for one platform, whatever its state
CREATE PROCEDURE GetPushNewsByNewsId
    @type varchar(250), @newsid int
AS
SELECT * FROM pushnews WHERE type = @type AND newsid = @newsid ORDER BY pkid DESC
GO

-- GetData.GetTemplatePrivilegeSet (TemplatePrivilegeSet, InitControl): every module type's privileges; InitControl
-- lists a privilege's states from itemChinese ("a|b|c", the state's value is its index): an article's audit state
-- (0 waiting, 1 passed, 2 not passed), top and recommend (0 no, 1 yes), a contribution's state (TemplatePrivilegeSet.ContributeAudit:
-- 0 waiting, 1 used, 2 not audited, 3 returned, 4 returned and locked, 5 being edited), a reply's audit state
CREATE PROCEDURE GetTemplatePrivilegeSet
AS
SELECT p.*,
    CASE p.privilegeName
        WHEN 'canAuditNews' THEN N'待审|通过|未通过'
        WHEN 'canAuditReply' THEN N'待审|通过|未通过'
        WHEN 'canAuditContribute' THEN N'待审|采用|未审|退稿|锁定退稿|未投稿'
        ELSE N'否|是'
    END AS itemChinese
FROM templatePrivilegeSet p
ORDER BY p.templateId, p.pkId
GO

-- The statistics of the units' articles (Customize/BrineRia: UnitStat, AsseStat, eduStat). A unit is a UserApply row;
-- its articles are those of the editor account of its UserName. @UnitIds is a comma list of UserApply.PkId, '0' for
-- every unit. Drafts (passed 3) are not counted. One page: rows (@PageIndex - 1) * @PageSize + 1 to
-- @PageIndex * @PageSize, newest first (the export asks for one page of int.MaxValue rows).

-- GetData.GetUnitsNewsList (UnitStat): the units' articles, with the column, the auditor and whether it passed
CREATE PROCEDURE GetUnitsNewsList
    @PageIndex int, @PageSize int, @StartTime datetime, @EndTime datetime, @UnitIds varchar(8000),
    @Totalpass int OUTPUT, @Totalnews int OUTPUT
AS
SELECT @Totalnews = COUNT(*), @Totalpass = ISNULL(SUM(CASE WHEN n.passed = 1 THEN 1 ELSE 0 END), 0)
FROM news n, users u, UserApply a
WHERE n.usersId = u.pkId AND u.userName = a.UserName AND n.passed < 3
    AND n.updateTime >= @StartTime AND n.updateTime <= @EndTime
    AND (@UnitIds = '0' OR charindex(',' + CAST(a.PkId AS varchar(20)) + ',', ',' + @UnitIds + ',') > 0)
SELECT bigClassName, intactTitle, times, Author, UserName, pass FROM (
    SELECT b.name AS bigClassName, n.intactTitle, n.updateTime AS times, n.Author, au.userName AS UserName,
        CASE WHEN n.passed = 1 THEN 1 ELSE 0 END AS pass,
        ROW_NUMBER() OVER (ORDER BY n.updateTime DESC, n.pkId DESC) AS rowNo
    FROM news n INNER JOIN users u ON n.usersId = u.pkId INNER JOIN UserApply a ON u.userName = a.UserName
        LEFT JOIN bigClass b ON n.bigClassId = b.pkId LEFT JOIN users au ON n.AuditUserID = au.pkId
    WHERE n.passed < 3 AND n.updateTime >= @StartTime AND n.updateTime <= @EndTime
        AND (@UnitIds = '0' OR charindex(',' + CAST(a.PkId AS varchar(20)) + ',', ',' + @UnitIds + ',') > 0)
) x
WHERE rowNo > CAST(@PageIndex - 1 AS bigint) * @PageSize AND rowNo <= CAST(@PageIndex AS bigint) * @PageSize
ORDER BY rowNo
GO

-- GetData.GetAuditUserName (AsseStat's auditor list): the user names of those who audited an article
CREATE PROCEDURE GetAuditUserName
AS
SELECT DISTINCT u.userName FROM news n, users u WHERE n.AuditUserID = u.pkId ORDER BY u.userName
GO

-- GetData.GetAssessorNewsStat (AsseStat): the articles one auditor (@UserName, '' for all) audited, with the author's
-- unit (UnitId, 0 when the author is no unit)
CREATE PROCEDURE GetAssessorNewsStat
    @PageIndex int, @PageSize int, @StartTime datetime, @EndTime datetime, @UserName varchar(100), @Totalnews int OUTPUT
AS
SELECT @Totalnews = COUNT(*) FROM news n, users au
WHERE n.AuditUserID = au.pkId AND n.passed < 3 AND n.updateTime >= @StartTime AND n.updateTime <= @EndTime
    AND (@UserName = '' OR au.userName = @UserName)
SELECT bigClassName, intactTitle, times, Author, UnitId, UserName, pass FROM (
    SELECT b.name AS bigClassName, n.intactTitle, n.updateTime AS times, n.Author,
        ISNULL((SELECT MIN(a.PkId) FROM users u, UserApply a WHERE u.pkId = n.usersId AND a.UserName = u.userName), 0) AS UnitId,
        au.userName AS UserName, CASE WHEN n.passed = 1 THEN 1 ELSE 0 END AS pass,
        ROW_NUMBER() OVER (ORDER BY n.updateTime DESC, n.pkId DESC) AS rowNo
    FROM news n INNER JOIN users au ON n.AuditUserID = au.pkId LEFT JOIN bigClass b ON n.bigClassId = b.pkId
    WHERE n.passed < 3 AND n.updateTime >= @StartTime AND n.updateTime <= @EndTime
        AND (@UserName = '' OR au.userName = @UserName)
) x
WHERE rowNo > CAST(@PageIndex - 1 AS bigint) * @PageSize AND rowNo <= CAST(@PageIndex AS bigint) * @PageSize
ORDER BY rowNo
GO

-- GetData.GetNewsUnitStat (eduStat): per unit with passed items, its articles, its media (isImageNews 2) and their
-- sum, which is also its score (one an item); the totals over the units listed
CREATE PROCEDURE GetNewsUnitStat
    @StartTime datetime, @EndTime datetime, @UnitIds varchar(8000),
    @TotalUnits int OUTPUT, @Totalnews int OUTPUT, @Totalmedias int OUTPUT, @Totalnums int OUTPUT
AS
SELECT @TotalUnits = COUNT(DISTINCT a.PkId), @Totalnews = ISNULL(SUM(CASE WHEN n.isImageNews = 2 THEN 0 ELSE 1 END), 0),
    @Totalmedias = ISNULL(SUM(CASE WHEN n.isImageNews = 2 THEN 1 ELSE 0 END), 0), @Totalnums = COUNT(*)
FROM news n, users u, UserApply a
WHERE n.usersId = u.pkId AND u.userName = a.UserName AND n.passed = 1
    AND n.updateTime >= @StartTime AND n.updateTime <= @EndTime
    AND (@UnitIds = '0' OR charindex(',' + CAST(a.PkId AS varchar(20)) + ',', ',' + @UnitIds + ',') > 0)
SELECT a.PkId AS UnitId,
    SUM(CASE WHEN n.isImageNews = 2 THEN 0 ELSE 1 END) AS articlenum,
    SUM(CASE WHEN n.isImageNews = 2 THEN 1 ELSE 0 END) AS medianum,
    COUNT(*) AS num, COUNT(*) AS score
FROM news n, users u, UserApply a
WHERE n.usersId = u.pkId AND u.userName = a.UserName AND n.passed = 1
    AND n.updateTime >= @StartTime AND n.updateTime <= @EndTime
    AND (@UnitIds = '0' OR charindex(',' + CAST(a.PkId AS varchar(20)) + ',', ',' + @UnitIds + ',') > 0)
GROUP BY a.PkId
ORDER BY COUNT(*) DESC, a.PkId
GO

-- GetData.GetSiteContributeClass (the main site's Contribute service, for a sub-site's User/addNews, and
-- auditSiteContribute): the columns that take contributions from sub-sites, with their names
CREATE PROCEDURE GetSiteContributeClass
AS
SELECT s.pkId, s.bigClassId, b.name FROM SiteContributeClass s, bigClass b WHERE s.bigClassId = b.pkId ORDER BY s.pkId
GO

-- GetData.SiteContributeByPkId (User_viewSiteAuditRemark): one contribution a sub-site sent
CREATE PROCEDURE GetSiteContributeByPkId
    @pkId int
AS
SELECT * FROM SiteContribute WHERE pkId = @pkId
GO

-- ModifyData.siteContribute (the Contribute service's SaveContribute: an article a sub-site's editor contributes from
-- User/addNews; auditSiteContribute updates it)
CREATE PROCEDURE InsertSiteContribute
    @pkId int, @intactTitle varchar(100), @Author varchar(100), @AuthorMail varchar(100), @CopyFrom varchar(100),
    @copyFromLink varchar(100), @about varchar(100), @pageType int, @autoPageCharNum int, @content ntext,
    @updateTime datetime, @state int, @bigClassId int, @updateIp varchar(100), @auditRemark text, @userName varchar(100),
    @newsId int, @originalNewsId int
AS
INSERT INTO SiteContribute (intactTitle, author, AuthorMail, CopyFrom, copyFromLink, about, pageType, autoPageCharNum,
    content, updateTime, state, bigClassId, updateIp, auditRemark, userName, newsId, originalNewsId)
VALUES (@intactTitle, @Author, @AuthorMail, @CopyFrom, @copyFromLink, @about, @pageType, @autoPageCharNum,
    @content, @updateTime, @state, @bigClassId, @updateIp, @auditRemark, @userName, @newsId, @originalNewsId)
GO

CREATE PROCEDURE UpdateSiteContribute
    @pkId int, @intactTitle varchar(100), @Author varchar(100), @AuthorMail varchar(100), @CopyFrom varchar(100),
    @copyFromLink varchar(100), @about varchar(100), @pageType int, @autoPageCharNum int, @content ntext,
    @updateTime datetime, @state int, @bigClassId int, @updateIp varchar(100), @auditRemark text, @userName varchar(100),
    @newsId int, @originalNewsId int
AS
UPDATE SiteContribute SET intactTitle = @intactTitle, author = @Author, AuthorMail = @AuthorMail, CopyFrom = @CopyFrom,
    copyFromLink = @copyFromLink, about = @about, pageType = @pageType, autoPageCharNum = @autoPageCharNum, content = @content,
    updateTime = @updateTime, state = @state, bigClassId = @bigClassId, updateIp = @updateIp, auditRemark = @auditRemark,
    userName = @userName, newsId = @newsId, originalNewsId = @originalNewsId
WHERE pkId = @pkId
GO
