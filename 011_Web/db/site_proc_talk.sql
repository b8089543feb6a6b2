-- Visitors and editors talk (011_Web/src): message boards and their forwarding, comments, surveys and votes,
-- contributions, sensitive words and SMS codes. Worked out from their callers in 002_DataAccess.

-- releaseMessage (a visitor's message), MessageBoardDetail (the editor's reply, the click count), messageForwardShow,
-- replymessage: rows bind by position in ModifyData.MessageBoard (pkId 0 inserts)
CREATE PROCEDURE InsertMessageBoard
    @pkId int, @title varchar(100), @checked int, @author varchar(100), @tel varchar(100), @isSecrecy int,
    @email varchar(100), @sex varchar(10), @homePage varchar(100), @Content ntext, @reContent ntext, @userId int,
    @updateTime datetime, @updateIp varchar(100), @click int, @isTop int, @MenuId int, @gradeId int, @bigClassId int,
    @gate int, @username varchar(100), @password varchar(50), @retime datetime, @redept varchar(100), @reAudit int
AS
INSERT INTO messageBoard (title, checked, author, tel, isSecrecy, email, sex, homePage, Content, reContent, userId,
    updateTime, updateIp, click, isTop, MenuId, gradeId, bigClassId, gate, username, password, retime, redept, reAudit)
VALUES (@title, @checked, @author, @tel, @isSecrecy, @email, @sex, @homePage, @Content, @reContent, @userId,
    @updateTime, @updateIp, @click, @isTop, @MenuId, @gradeId, @bigClassId, @gate, @username, @password, @retime, @redept, @reAudit)
GO

CREATE PROCEDURE UpDateMessageBoard
    @pkId int, @title varchar(100), @checked int, @author varchar(100), @tel varchar(100), @isSecrecy int,
    @email varchar(100), @sex varchar(10), @homePage varchar(100), @Content ntext, @reContent ntext, @userId int,
    @updateTime datetime, @updateIp varchar(100), @click int, @isTop int, @MenuId int, @gradeId int, @bigClassId int,
    @gate int, @username varchar(100), @password varchar(50), @retime datetime, @redept varchar(100), @reAudit int
AS
UPDATE messageBoard SET title = @title, checked = @checked, author = @author, tel = @tel, isSecrecy = @isSecrecy,
    email = @email, sex = @sex, homePage = @homePage, Content = @Content, reContent = @reContent, userId = @userId,
    updateTime = @updateTime, updateIp = @updateIp, click = @click, isTop = @isTop, MenuId = @MenuId, gradeId = @gradeId,
    bigClassId = @bigClassId, gate = @gate, username = @username, password = @password, retime = @retime,
    redept = @redept, reAudit = @reAudit
WHERE pkId = @pkId
GO

CREATE PROCEDURE DeleteMessageBoard
    @pkId int
AS
DELETE FROM messageForward WHERE messageId = @pkId
DELETE FROM messageBoard WHERE pkId = @pkId
GO

-- MessageBoardDetail: the previous and the next message of the same board (any, or only checked ones)
CREATE PROCEDURE GetMessageBoardByBeforePkId
    @pkId int, @gradeId int, @gateId int
AS
SELECT TOP 1 m.pkId FROM messageBoard m
WHERE m.pkId < @pkId AND m.bigClassId = (SELECT bigClassId FROM messageBoard WHERE pkId = @pkId)
    AND m.gradeId <= @gradeId AND m.gate <> @gateId
ORDER BY m.pkId DESC
GO

CREATE PROCEDURE GetMessageBoardByAfterPkId
    @pkId int, @gradeId int, @gateId int
AS
SELECT TOP 1 m.pkId FROM messageBoard m
WHERE m.pkId > @pkId AND m.bigClassId = (SELECT bigClassId FROM messageBoard WHERE pkId = @pkId)
    AND m.gradeId <= @gradeId AND m.gate <> @gateId
ORDER BY m.pkId
GO

CREATE PROCEDURE GetMessageBoardByBeforePkIdAndPassed
    @pkId int, @gradeId int, @gateId int
AS
SELECT TOP 1 m.pkId FROM messageBoard m
WHERE m.pkId < @pkId AND m.bigClassId = (SELECT bigClassId FROM messageBoard WHERE pkId = @pkId) AND m.checked = 1
    AND m.gradeId <= @gradeId AND m.gate <> @gateId
ORDER BY m.pkId DESC
GO

CREATE PROCEDURE GetMessageBoardByAfterPkIdAndPassed
    @pkId int, @gradeId int, @gateId int
AS
SELECT TOP 1 m.pkId FROM messageBoard m
WHERE m.pkId > @pkId AND m.bigClassId = (SELECT bigClassId FROM messageBoard WHERE pkId = @pkId) AND m.checked = 1
    AND m.gradeId <= @gradeId AND m.gate <> @gateId
ORDER BY m.pkId
GO

-- MessageBoardDetail.aspx?name&pwd: a visitor looks up his own message by the name and password he gave
CREATE PROCEDURE GetMessageBoardByNameAndPwd
    @username varchar(100), @password varchar(100)
AS
SELECT * FROM messageBoard WHERE username = @username AND password = @password AND username <> ''
GO

-- MessageBoardDetail and the message-board module: the editor's rights on a column (any menu of it)
CREATE PROCEDURE GetModuleAssignByusersIdAndBigClassId
    @usersId int, @bigClassId int
AS
SELECT a.* FROM ModuleAssign a INNER JOIN menu m ON a.menuId = m.pkId
WHERE a.usersId = @usersId AND m.bigClassId = @bigClassId
GO
