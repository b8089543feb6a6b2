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

-- forwardmessageboard: a message forwarded to an editor (Status 0: not yet read)
CREATE PROCEDURE InsertMessageForward
    @messageId int, @ForwardToUserName nvarchar(50), @Status int
AS
INSERT INTO messageForward (messageId, ForwardToUserName, Status) VALUES (@messageId, @ForwardToUserName, @Status)
GO

-- Module/itemReview (a visitor's comment on an article) and manageReview (an editor's edit): rows bind by position
-- in ModifyData.review (pkId 0 inserts)
CREATE PROCEDURE InsertReview
    @pkId int, @newsId int, @name varchar(100), @content ntext, @title varchar(100), @updateTime datetime,
    @ipAddress varchar(100), @gradeId int, @passed int, @userPhoto nvarchar(100)
AS
INSERT INTO review (newsId, name, content, title, updateTime, ipAddress, gradeId, passed, userPhoto)
VALUES (@newsId, @name, @content, @title, @updateTime, @ipAddress, @gradeId, @passed, @userPhoto)
GO

CREATE PROCEDURE UpDateReview
    @pkId int, @newsId int, @name varchar(100), @content ntext, @title varchar(100), @updateTime datetime,
    @ipAddress varchar(100), @gradeId int, @passed int, @userPhoto nvarchar(100)
AS
UPDATE review SET newsId = @newsId, name = @name, content = @content, title = @title, updateTime = @updateTime,
    ipAddress = @ipAddress, gradeId = @gradeId, passed = @passed, userPhoto = @userPhoto
WHERE pkId = @pkId
GO

-- WebResearVote: one chosen option of one question (Message: the text of an "other" option); the option's count
-- goes up by one, as the result pages (WebResearResultPole/Cake) read it
CREATE PROCEDURE InsertWebResearAnswer
    @pkId int, @questionId int, @optionsId int, @userId int, @IP varchar(20), @date datetime, @Message text,
    @userName varchar(100)
AS
INSERT INTO answer (questionId, optionsId, userId, IP, Date, Message, userName)
VALUES (@questionId, @optionsId, @userId, @IP, @date, @Message, @userName)
UPDATE options SET counter = ISNULL(counter, 0) + 1 WHERE pkId = @optionsId
GO

-- WebResearVote: the address a survey was answered from, and when (restrictMode 2 refuses it again within restrictTime hours)
CREATE PROCEDURE InsertWebResearAnswerIP
    @pkId int, @questionnaireSpecialId int, @IP varchar(20), @date datetime
AS
INSERT INTO answerIP (questionnaireSpecialId, IP, date) VALUES (@questionnaireSpecialId, @IP, @date)
GO

-- the last time this address answered the survey
CREATE PROCEDURE GetWebResearVoteIPByPkId
    @bigClassPkId int, @IP bigint
AS
SELECT TOP 1 * FROM answerIP WHERE questionnaireSpecialId = @bigClassPkId AND IP = CAST(@IP AS varchar(20)) ORDER BY date DESC
GO

-- WebResearResultPole/Cake: one question's options with their counts, the "other" option last
CREATE PROCEDURE GetWebResearOptionsBybigClassID
    @bigClassId int
AS
SELECT * FROM options WHERE questionId = @bigClassId ORDER BY IsTextBox, pkId
GO

-- SmSSend: the SMS gateway account and its addresses (Sid 1), with the number of codes a mobile may get a day
CREATE PROCEDURE GetSMSServer
    @sid int
AS
SELECT * FROM SMSServer WHERE Sid = @sid
GO

-- SmSSend: the codes sent to a mobile on one day (@stime: the day as the site writes it), the newest first
CREATE PROCEDURE GetSMSRecord
    @sphone varchar(50), @stime varchar(50)
AS
SELECT * FROM SMSRecord WHERE SPhone = @sphone AND DATEDIFF(day, STime, @stime) = 0 ORDER BY Sid DESC
GO

CREATE PROCEDURE InsertSMSRecord
    @Sid int, @SPhone varchar(50), @SCode varchar(50), @STime datetime
AS
INSERT INTO SMSRecord (SPhone, SCode, STime) VALUES (@SPhone, @SCode, @STime)
GO

CREATE PROCEDURE UpDateSMSRecord
    @Sid int, @SPhone varchar(50), @SCode varchar(50), @STime datetime
AS
UPDATE SMSRecord SET SPhone = @SPhone, SCode = @SCode, STime = @STime WHERE Sid = @Sid
GO

-- Customize/welvilia/dgsqmy: a column's passed articles (the public-opinion items; validDays 0: ended), a page of them,
-- newest first, with their number
CREATE PROCEDURE GetNewsByDGSQMY
    @currentPage int, @PageSize int, @BigClassID int, @NewsRecords int OUTPUT
AS
SELECT @NewsRecords = COUNT(*) FROM news WHERE bigClassId = @BigClassID AND passed = 1
SELECT * FROM (
    SELECT n.*, ROW_NUMBER() OVER (ORDER BY n.updateTime DESC, n.pkId DESC) AS rowNo
    FROM news n WHERE n.bigClassId = @BigClassID AND n.passed = 1
) x
WHERE rowNo > (@currentPage - 1) * @PageSize AND rowNo <= @currentPage * @PageSize
ORDER BY rowNo
GO

-- User/addWebResear: a column's survey (questionnaire), added (pkId 0) or changed
CREATE PROCEDURE InsertWebResearList
    @pkId int, @bigClassId int, @questionnaireSpecialName varchar(1000), @validDays int, @gate int, @gradeId int,
    @IsAnonymity int, @restrictObject int, @restrictMode int, @restrictTime int, @IsVerify int, @generateDate datetime,
    @IsShow int, @IsShowNumber int, @ItemType int
AS
INSERT INTO questionnaireSpecial (bigClassId, questionnaireSpecialName, validDays, gate, gradeId, IsAnonymity, restrictObject,
    restrictMode, restrictTime, IsVerify, generateDate, IsShow, IsShowNumber, ItemType)
VALUES (@bigClassId, @questionnaireSpecialName, @validDays, @gate, @gradeId, @IsAnonymity, @restrictObject,
    @restrictMode, @restrictTime, @IsVerify, @generateDate, @IsShow, @IsShowNumber, @ItemType)
GO

CREATE PROCEDURE UpdateWebResearList
    @pkId int, @bigClassId int, @questionnaireSpecialName varchar(1000), @validDays int, @gate int, @gradeId int,
    @IsAnonymity int, @restrictObject int, @restrictMode int, @restrictTime int, @IsVerify int, @generateDate datetime,
    @IsShow int, @IsShowNumber int, @ItemType int
AS
UPDATE questionnaireSpecial SET bigClassId = @bigClassId, questionnaireSpecialName = @questionnaireSpecialName,
    validDays = @validDays, IsAnonymity = @IsAnonymity, restrictObject = @restrictObject, restrictMode = @restrictMode,
    restrictTime = @restrictTime, IsVerify = @IsVerify, IsShow = @IsShow, IsShowNumber = @IsShowNumber, ItemType = @ItemType
WHERE pkId = @pkId
GO

-- manageWebResearQuestion: a question with its options and answers
CREATE PROCEDURE DeleteWebResear
    @pkId int
AS
DELETE FROM answer WHERE questionId = @pkId
DELETE FROM options WHERE questionId = @pkId
DELETE FROM question WHERE pkId = @pkId
GO

-- manageWebResear: a survey with its questions, their options and answers, and the addresses that answered it
CREATE PROCEDURE DeleteWebResearList
    @pkId int
AS
DELETE FROM answer WHERE questionId IN (SELECT pkId FROM question WHERE questionnaireSpecialId = @pkId)
DELETE FROM options WHERE questionId IN (SELECT pkId FROM question WHERE questionnaireSpecialId = @pkId)
DELETE FROM question WHERE questionnaireSpecialId = @pkId
DELETE FROM answerIP WHERE questionnaireSpecialId = @pkId
DELETE FROM questionnaireSpecial WHERE pkId = @pkId
GO

-- addWebResearOption: a question's new option; the question counts its options (the vote page skips a question
-- without any, manageWebResearQuestion shows the number)
CREATE PROCEDURE InsertWebResearOptions
    @pkId int, @questionId int, @IsTextbox int, @optionsName varchar(1000), @counter int, @isPic int, @txtName varchar(1000)
AS
INSERT INTO options (questionId, IsTextBox, optionsName, counter, isPic, txtName)
VALUES (@questionId, @IsTextbox, @optionsName, @counter, @isPic, @txtName)
UPDATE question SET optionsCount = (SELECT COUNT(*) FROM options WHERE questionId = @questionId) WHERE pkId = @questionId
GO

-- manageWebResearOptions: an option with its answers
CREATE PROCEDURE DeleteWebResearOptions
    @pkId int
AS
DECLARE @questionId int
SELECT @questionId = questionId FROM options WHERE pkId = @pkId
DELETE FROM answer WHERE optionsId = @pkId
DELETE FROM options WHERE pkId = @pkId
UPDATE question SET optionsCount = (SELECT COUNT(*) FROM options WHERE questionId = @questionId) WHERE pkId = @questionId
GO

-- VoteReview: one answer taken back; its option loses the vote
CREATE PROCEDURE DeleteWebResearAnswerBypkId
    @pkId int
AS
UPDATE options SET counter = counter - 1 WHERE pkId = (SELECT optionsId FROM answer WHERE pkId = @pkId) AND counter > 0
DELETE FROM answer WHERE pkId = @pkId
GO

-- manageResear: the subject of a column's poll, written on each of its options
CREATE PROCEDURE UpdateResearByTitle
    @title varchar(100), @bigClassId int
AS
UPDATE resear SET title = @title WHERE bigClassId = @bigClassId
GO

-- Alsaren/ManageContributePostil: the remarks an auditor puts on contributions (isSystem 1: the site's own)
CREATE PROCEDURE GetContributePostilByPkId
    @pkId int
AS
SELECT * FROM ContributePostil WHERE pkId = @pkId
GO

CREATE PROCEDURE InsertContributePostil
    @pkId int, @title varchar(250), @content text, @isSystem int
AS
INSERT INTO ContributePostil (title, content, isSystem) VALUES (@title, @content, @isSystem)
GO

CREATE PROCEDURE UpdateContributePostil
    @pkId int, @title varchar(250), @content text, @isSystem int
AS
UPDATE ContributePostil SET title = @title, content = @content, isSystem = @isSystem WHERE pkId = @pkId
GO

CREATE PROCEDURE DeleteContributePostil
    @pkId int
AS
DELETE FROM ContributePostil WHERE pkId = @pkId
GO
