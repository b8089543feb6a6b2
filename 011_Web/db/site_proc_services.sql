-- Procedures of the site's web services (Service/CommonService.asmx) and of single sign-on (PassPortLogin).

-- an outside program's registration for one of Service/ServiceList.xml's services
CREATE PROCEDURE GetRegServiceListByRegServiceCodeAndServiceId
    @regServiceCode varchar(250), @serviceId int
AS
SELECT pkId, serviceId, regServiceCode, isAllowService, regTime, auditTime FROM RegServiceList
WHERE regServiceCode = @regServiceCode AND serviceId = @serviceId
GO

CREATE PROCEDURE InsertRegServiceList
    @pkId int, @serviceId int, @regServiceCode varchar(250), @isAllowService int, @regTime datetime, @auditTime datetime
AS
INSERT INTO RegServiceList (serviceId, regServiceCode, isAllowService, regTime, auditTime)
VALUES (@serviceId, @regServiceCode, @isAllowService, @regTime, @auditTime)
GO

CREATE PROCEDURE UpdateRegServiceList
    @pkId int, @serviceId int, @regServiceCode varchar(250), @isAllowService int, @regTime datetime, @auditTime datetime
AS
UPDATE RegServiceList SET serviceId = @serviceId, regServiceCode = @regServiceCode, isAllowService = @isAllowService,
    regTime = @regTime, auditTime = @auditTime
WHERE pkId = @pkId
GO

-- the columns a registration may post into (ServiceClass), with their names
CREATE PROCEDURE GetMenuByRegServiceId
    @regServiceId int
AS
SELECT s.pkId, s.bigClassId, b.name FROM ServiceClass s INNER JOIN bigClass b ON b.pkId = s.bigClassId
WHERE s.RegServiceListId = @regServiceId
ORDER BY b.name
GO

-- one ServiceClass row (pkId 0: none, the blank row selectServiceClass fills), in the table's column order
CREATE PROCEDURE GetServiceClassByPkId
    @pkId int
AS
SELECT pkId, bigClassId, RegServiceListId FROM ServiceClass WHERE pkId = @pkId
GO

CREATE PROCEDURE InsertServiceClass
    @pkId int, @bigClassId int, @regServiceListId int
AS
INSERT INTO ServiceClass (bigClassId, RegServiceListId) VALUES (@bigClassId, @regServiceListId)
GO

CREATE PROCEDURE UpdateServiceClass
    @pkId int, @bigClassId int, @regServiceListId int
AS
UPDATE ServiceClass SET bigClassId = @bigClassId, RegServiceListId = @regServiceListId WHERE pkId = @pkId
GO

CREATE PROCEDURE DeleteServiceClassByRegServiceIdAndBigClassId
    @regServiceId int, @bigClassId int
AS
DELETE FROM ServiceClass WHERE RegServiceListId = @regServiceId AND bigClassId = @bigClassId
GO

CREATE PROCEDURE GetUsersByName
    @userName varchar(100)
AS
SELECT * FROM users WHERE userName = @userName
GO

-- the menus of a column, first made first
CREATE PROCEDURE GetMenuByBigClassId
    @bigClassId int
AS
SELECT * FROM menu WHERE bigClassId = @bigClassId ORDER BY pkId
GO

-- a signed-in user's row by name alone (the passport has checked the password), noting this sign-in
CREATE PROCEDURE GetUsersByNameForLogin
    @userName varchar(100), @loginIp varchar(100)
AS
UPDATE users SET logIp = loginIp, logTime = loginTime, loginIp = @loginIp, loginNum = ISNULL(loginNum, 0) + 1, loginTime = GETDATE()
WHERE userName = @userName
SELECT * FROM users WHERE userName = @userName
GO

-- the messages forwarded to a user in one state, counted per column (with the column's module type, which
-- ForwardMessageService links by); @recordCount = all of them
CREATE PROCEDURE GetMessageForwardByUserName
    @ForwardToUserName varchar(250), @Status int, @recordCount int OUTPUT
AS
SELECT @recordCount = COUNT(*) FROM messageForward WHERE ForwardToUserName = @ForwardToUserName AND Status = @Status
SELECT m.MenuId AS menuId, m.bigClassId, b.name, b.templateId, COUNT(*) AS count
FROM messageForward f INNER JOIN messageBoard m ON m.pkId = f.messageId INNER JOIN bigClass b ON b.pkId = m.bigClassId
WHERE f.ForwardToUserName = @ForwardToUserName AND f.Status = @Status
GROUP BY m.MenuId, m.bigClassId, b.name, b.templateId
GO
