-- The editors' other content (011_Web/src/User): pop-up windows, site notices, search boxes, discussions, and the
-- rights check every editor page makes. Worked out from their callers in 002_DataAccess. The front modules read the
-- same tables (popWindow, board, SearchOptions, discussProperty); the editors' lists of ads, albums, links, people and
-- included pages are inline SQL in GetData, saved through ModifyData.updateRow.

-- UserPageBase.authorizationUser: the editor's rights on one menu (none: the page is refused)
CREATE PROCEDURE GetModuleAssignByusersIdAndMenuId
    @usersId int, @menuId int
AS
SELECT * FROM ModuleAssign WHERE usersId = @usersId AND menuId = @menuId
GO

-- the modules (templates) the site offers; authorizationUser filters them by the licensed edition
CREATE PROCEDURE GetTemplate
AS
SELECT * FROM template ORDER BY pkId
GO

-- managePopWindow: every pop-up window an editor of this grade sees (or only his own), a page of them, with the
-- grade's name in "grade"; rows bind by position in ModifyData.popWindow, so popWindow's own columns come first
CREATE PROCEDURE GetPopWindow
    @gradeId int, @gateId int, @currentPage int, @pageSize int
AS
SELECT * FROM (
    SELECT p.*, g.name AS grade, ROW_NUMBER() OVER (ORDER BY p.isTop DESC, p.ordering DESC, p.pkId DESC) AS rowNo
    FROM popWindow p INNER JOIN grade g ON p.gradeId = g.pkId
    WHERE p.gradeId <= @gradeId AND p.gate <> @gateId
) x
WHERE rowNo > (@currentPage - 1) * @pageSize AND rowNo <= @currentPage * @pageSize
ORDER BY rowNo
GO

CREATE PROCEDURE GetPopWindowByUserId
    @gradeId int, @gateId int, @currentPage int, @pageSize int, @userId int
AS
SELECT * FROM (
    SELECT p.*, g.name AS grade, ROW_NUMBER() OVER (ORDER BY p.isTop DESC, p.ordering DESC, p.pkId DESC) AS rowNo
    FROM popWindow p INNER JOIN grade g ON p.gradeId = g.pkId
    WHERE p.gradeId <= @gradeId AND p.gate <> @gateId AND p.userId = @userId
) x
WHERE rowNo > (@currentPage - 1) * @pageSize AND rowNo <= @currentPage * @pageSize
ORDER BY rowNo
GO

CREATE PROCEDURE InsertpopWindow
    @pkId int, @title varchar(100), @content ntext, @ordering int, @popDay int, @passed int, @popLocation varchar(100),
    @width int, @height int, @gradeId int, @gate int, @userId int, @updateTime datetime, @updateIp varchar(100), @isTop int
AS
INSERT INTO popWindow (title, content, ordering, popDay, passed, popLocation, width, height, gradeId, gate, userId,
    updateTime, updateIp, isTop)
VALUES (@title, @content, @ordering, @popDay, @passed, @popLocation, @width, @height, @gradeId, @gate, @userId,
    @updateTime, @updateIp, @isTop)
GO

CREATE PROCEDURE UpDatePopWindow
    @pkId int, @title varchar(100), @content ntext, @ordering int, @popDay int, @passed int, @popLocation varchar(100),
    @width int, @height int, @gradeId int, @gate int, @userId int, @updateTime datetime, @updateIp varchar(100), @isTop int
AS
UPDATE popWindow SET title = @title, content = @content, ordering = @ordering, popDay = @popDay, passed = @passed,
    popLocation = @popLocation, width = @width, height = @height, gradeId = @gradeId, gate = @gate, userId = @userId,
    updateTime = @updateTime, updateIp = @updateIp, isTop = @isTop
WHERE pkId = @pkId
GO

CREATE PROCEDURE DeletePopWindow
    @pkId int
AS
DELETE FROM popWindow WHERE pkId = @pkId
GO

-- site notices (addBoard, manageBoard): a notice copied to other columns keeps duplicateFrom 'board' and the
-- source's key in duplicatedPkId
CREATE PROCEDURE InsertBoard
    @pkId int OUTPUT, @name varchar(500), @boardContent ntext, @bigClassId int, @ordering int, @IsTop int, @showDay int,
    @gate int, @gradeId int, @userId int, @updateIp varchar(100), @updateTime datetime, @passed int, @isDuplicated int,
    @duplicateFrom varchar(100), @duplicatedPkId int
AS
INSERT INTO board (name, boardContent, bigClassId, ordering, IsTop, showDay, gate, gradeId, userId, updateIp, updateTime,
    passed, isDuplicated, duplicateFrom, duplicatedPkId)
VALUES (@name, @boardContent, @bigClassId, @ordering, @IsTop, @showDay, @gate, @gradeId, @userId, @updateIp, @updateTime,
    @passed, @isDuplicated, @duplicateFrom, @duplicatedPkId)
SET @pkId = SCOPE_IDENTITY()
GO

CREATE PROCEDURE UpDateBoard
    @pkId int, @name varchar(500), @boardContent ntext, @bigClassId int, @ordering int, @IsTop int, @showDay int,
    @gate int, @gradeId int, @userId int, @updateIp varchar(100), @updateTime datetime, @passed int, @isDuplicated int,
    @duplicateFrom varchar(100), @duplicatedPkId int
AS
UPDATE board SET name = @name, boardContent = @boardContent, bigClassId = @bigClassId, ordering = @ordering,
    IsTop = @IsTop, showDay = @showDay, gate = @gate, gradeId = @gradeId, userId = @userId, updateIp = @updateIp,
    updateTime = @updateTime, passed = @passed, isDuplicated = @isDuplicated, duplicateFrom = @duplicateFrom,
    duplicatedPkId = @duplicatedPkId
WHERE pkId = @pkId
GO

-- a notice goes with the copies made of it
CREATE PROCEDURE DeleteBoard
    @pkId int
AS
DELETE FROM board WHERE isDuplicated = 1 AND duplicateFrom = 'board' AND duplicatedPkId = @pkId
DELETE FROM board WHERE pkId = @pkId
GO

-- the columns a notice has been copied to
CREATE PROCEDURE GetBigClassForDuplicatedBoard
    @pkId int
AS
SELECT b.pkId, b.name FROM bigClass b
WHERE b.pkId IN (SELECT bigClassId FROM board WHERE isDuplicated = 1 AND duplicateFrom = 'board' AND duplicatedPkId = @pkId)
ORDER BY b.pkId
GO

CREATE PROCEDURE GetBoardByBigClassIdAndDuplicatedPkId
    @bigClassId int, @duplicatedPkId int, @duplicatedFrom varchar(100)
AS
SELECT * FROM board
WHERE bigClassId = @bigClassId AND isDuplicated = 1 AND duplicatedPkId = @duplicatedPkId AND duplicateFrom = @duplicatedFrom
GO

CREATE PROCEDURE DeleteDuplicatedInfoByBoardIdAndBigClassId
    @pkId int, @bigClassId int
AS
DELETE FROM board WHERE isDuplicated = 1 AND duplicateFrom = 'board' AND duplicatedPkId = @pkId AND bigClassId = @bigClassId
GO

-- search boxes (ManageSearchSelectBigClass): the columns of one module an editor has a menu of
CREATE PROCEDURE GetDuplicateBigClassByUserIdAndTemplateId
    @userId int, @templateId int
AS
SELECT DISTINCT b.pkId, b.name, b.templateId FROM bigClass b
    INNER JOIN menu m ON m.bigClassId = b.pkId
    INNER JOIN ModuleAssign a ON a.menuId = m.pkId
WHERE a.usersId = @userId AND b.templateId = @templateId
GO

-- the search box's column list: one row per search column (OptionsName/OptionsValue as the page's hidden fields hold them)
CREATE PROCEDURE UpdateSearchOptions
    @bigClassId int, @OptionsName varchar(3500), @OptionsValue varchar(3500)
AS
IF EXISTS (SELECT 1 FROM SearchOptions WHERE bigClassId = @bigClassId)
    UPDATE SearchOptions SET OptionsName = @OptionsName, OptionsValue = @OptionsValue WHERE bigClassId = @bigClassId
ELSE
    INSERT INTO SearchOptions (bigClassId, OptionsName, OptionsValue) VALUES (@bigClassId, @OptionsName, @OptionsValue)
GO

-- a discussion topic's rules (discussManage): must the reader sign in, must his reply be audited
CREATE PROCEDURE UpDatediscussProperty
    @discussId int, @mustLogin int, @mustCheckPass int
AS
IF EXISTS (SELECT 1 FROM discussProperty WHERE discussid = @discussId)
    UPDATE discussProperty SET mustLogin = @mustLogin, mustCheckPass = @mustCheckPass WHERE discussid = @discussId
ELSE
    INSERT INTO discussProperty (discussid, mustLogin, mustCheckPass) VALUES (@discussId, @mustLogin, @mustCheckPass)
GO

CREATE PROCEDURE DeletediscussProperty
    @discussId int
AS
DELETE FROM discussProperty WHERE discussid = @discussId
GO

-- managePopWindow for an editor without the right on every window (RunProce returns @count): the pop-up windows he
-- made; any other @table counts his articles of the column
CREATE PROCEDURE GetNewsByBigClassIdAndUsersIdCount
    @bigClassId int, @gradeId int, @gateId int, @usersId int, @table varchar(100), @searchStr varchar(100),
    @count int OUTPUT
AS
IF @table = 'popwindow'
    SELECT @count = COUNT(*) FROM popWindow WHERE userId = @usersId AND gradeId <= @gradeId AND gate <> @gateId
ELSE
    SELECT @count = COUNT(*) FROM news
    WHERE bigClassId = @bigClassId AND usersId = @usersId AND gradeId <= @gradeId AND gate <> @gateId
GO
