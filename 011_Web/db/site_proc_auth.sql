-- auth: the stored procedures of the back office's people, rights and settings (Alsaren/manageUsers, manageUsersGroup,
-- grade, department, accredit, groupAccredit, quickAccredit, managerAccredit, lockIP/addIP, ManageOperationLog;
-- User/UserInfo, manageInfos), worked out from their callers in 002_DataAccess.

-- users, a page at a time (manageUsers): @searchStr is a condition on users u built by the page ("u.pkId<>-1 and ...")
CREATE PROCEDURE GetUsersByPage
    @searchStr varchar(500), @pageIndex int, @pageSize int, @recordCount int OUTPUT, @pageCount int OUTPUT
AS
DECLARE @sql nvarchar(4000), @first int, @last int
SET @first = (@pageIndex - 1) * @pageSize
SET @last = @pageIndex * @pageSize
SET @sql = N'SELECT @c = COUNT(*) FROM users u WHERE ' + @searchStr
EXEC sp_executesql @sql, N'@c int OUTPUT', @c = @recordCount OUTPUT
SET @pageCount = (@recordCount + @pageSize - 1) / @pageSize
SET @sql = N'SELECT * FROM (SELECT u.*, ROW_NUMBER() OVER (ORDER BY u.pkId) AS rowNo FROM users u WHERE ' + @searchStr
    + N') x WHERE rowNo > @first AND rowNo <= @last ORDER BY rowNo'
EXEC sp_executesql @sql, N'@first int, @last int', @first = @first, @last = @last
GO

CREATE PROCEDURE GetUsersByUsersGroupId
    @usersGroupId int
AS
SELECT * FROM users WHERE usersGroupId = @usersGroupId AND ISNULL(isDel, 0) = 0
GO

-- ModifyData.users: @pkId is the new key on insert; the code names the grade '@gradeId ' (with a space)
CREATE PROCEDURE InsertUsers
    @pkId int OUTPUT, @userName varchar(100), @fullName varchar(100), @password varchar(100), @question varchar(100),
    @answer varchar(100), @sex varchar(10), @born varchar(100), @QQ varchar(100), @email varchar(100), @intro varchar(100),
    @loginIp varchar(100), @loginNum int, @loginTime datetime, @logIp varchar(100), @logTime datetime, @tel varchar(100),
    @photo varchar(100), @examine int, @gradeId int, @departmentId int, @company varchar(100), @appear int,
    @networkTest int, @Auditing int, @manageAll int, @usersGroupId int, @readInfoType int, @topRight int,
    @recommandRight int, @isCalderoUser int, @isDel int, @pwdlevel int
AS
INSERT INTO users (userName, fullName, password, question, answer, sex, born, QQ, email, intro, loginIp, loginNum,
    loginTime, logIp, logTime, tel, photo, examine, gradeId, departmentId, company, appear, networkTest, Auditing,
    manageAll, usersGroupId, readInfoType, topRight, recommandRight, isCalderoUser, isDel, pwdlevel)
VALUES (@userName, @fullName, @password, @question, @answer, @sex, @born, @QQ, @email, @intro, @loginIp, @loginNum,
    @loginTime, @logIp, @logTime, @tel, @photo, @examine, @gradeId, @departmentId, @company, @appear, @networkTest,
    @Auditing, @manageAll, @usersGroupId, @readInfoType, @topRight, @recommandRight, @isCalderoUser, @isDel, @pwdlevel)
SET @pkId = SCOPE_IDENTITY()
GO

CREATE PROCEDURE UpDateUsers
    @pkId int, @userName varchar(100), @fullName varchar(100), @password varchar(100), @question varchar(100),
    @answer varchar(100), @sex varchar(10), @born varchar(100), @QQ varchar(100), @email varchar(100), @intro varchar(100),
    @loginIp varchar(100), @loginNum int, @loginTime datetime, @logIp varchar(100), @logTime datetime, @tel varchar(100),
    @photo varchar(100), @examine int, @gradeId int, @departmentId int, @company varchar(100), @appear int,
    @networkTest int, @Auditing int, @manageAll int, @usersGroupId int, @readInfoType int, @topRight int,
    @recommandRight int, @isCalderoUser int, @isDel int, @pwdlevel int
AS
UPDATE users SET userName = @userName, fullName = @fullName, password = @password, question = @question,
    answer = @answer, sex = @sex, born = @born, QQ = @QQ, email = @email, intro = @intro, loginIp = @loginIp,
    loginNum = @loginNum, loginTime = @loginTime, logIp = @logIp, logTime = @logTime, tel = @tel, photo = @photo,
    examine = @examine, gradeId = @gradeId, departmentId = @departmentId, company = @company, appear = @appear,
    networkTest = @networkTest, Auditing = @Auditing, manageAll = @manageAll, usersGroupId = @usersGroupId,
    readInfoType = @readInfoType, topRight = @topRight, recommandRight = @recommandRight,
    isCalderoUser = @isCalderoUser, isDel = @isDel, pwdlevel = @pwdlevel
WHERE pkId = @pkId
GO

-- manageUsers: @rtn is "success", or the table whose rows still belong to the user (the page names it)
CREATE PROCEDURE DeleteUsers
    @pkId int, @rtn varchar(100) OUTPUT
AS
IF EXISTS (SELECT * FROM news WHERE usersId = @pkId) SET @rtn = 'news'
ELSE IF EXISTS (SELECT * FROM messageBoard WHERE userId = @pkId) SET @rtn = 'messageboard'
ELSE IF EXISTS (SELECT * FROM link WHERE userId = @pkId) SET @rtn = 'link'
ELSE IF EXISTS (SELECT * FROM linkGroup WHERE userId = @pkId) SET @rtn = 'linkgroup'
ELSE IF EXISTS (SELECT * FROM linkGang WHERE userId = @pkId) SET @rtn = 'linkgang'
ELSE IF EXISTS (SELECT * FROM ad WHERE userId = @pkId) SET @rtn = 'ad'
ELSE IF EXISTS (SELECT * FROM people WHERE userId = @pkId) SET @rtn = 'people'
ELSE IF EXISTS (SELECT * FROM board WHERE userId = @pkId) SET @rtn = 'board'
ELSE IF EXISTS (SELECT * FROM popWindow WHERE userId = @pkId) SET @rtn = 'popwindow'
ELSE IF EXISTS (SELECT * FROM bigClass WHERE adminId = @pkId) SET @rtn = 'bigclass'
ELSE
BEGIN
    DELETE FROM ModuleAssign WHERE usersId = @pkId
    DELETE FROM AdminAssign WHERE adminId = @pkId
    DELETE FROM users WHERE pkId = @pkId
    SET @rtn = 'success'
END
GO

-- the user groups an editor can be put in; group 1 is "the editor's own rights", which the pages offer themselves
CREATE PROCEDURE GetUsersGroup
AS
SELECT * FROM usersgroup WHERE pkId <> 1 ORDER BY pkId
GO

CREATE PROCEDURE GetUsersGroupByPkId
    @pkId int
AS
SELECT * FROM usersgroup WHERE pkId = @pkId
GO

CREATE PROCEDURE GetUsersGroupByGroupName
    @groupName varchar(100)
AS
SELECT * FROM usersgroup WHERE groupName = @groupName
GO

CREATE PROCEDURE InsertUsersGroup
    @pkId int, @readInfoType int, @Auditing int, @topRight int, @recommandRight int, @allowLogin int,
    @explain varchar(100), @groupName varchar(100)
AS
INSERT INTO usersgroup (readInfoType, Auditing, topRight, recommandRight, allowLogin, explain, groupName)
    VALUES (@readInfoType, @Auditing, @topRight, @recommandRight, @allowLogin, @explain, @groupName)
GO

CREATE PROCEDURE UpDateUsersGroup
    @pkId int, @readInfoType int, @Auditing int, @topRight int, @recommandRight int, @allowLogin int,
    @explain varchar(100), @groupName varchar(100)
AS
UPDATE usersgroup SET readInfoType = @readInfoType, Auditing = @Auditing, topRight = @topRight,
    recommandRight = @recommandRight, allowLogin = @allowLogin, explain = @explain, groupName = @groupName
WHERE pkId = @pkId
GO

CREATE PROCEDURE DeleteUsersGroup
    @pkId int
AS
DELETE FROM GroupAssign WHERE groupId = @pkId
DELETE FROM usersgroup WHERE pkId = @pkId
GO

CREATE PROCEDURE GetDepartmentByPkId
    @pkId int
AS
SELECT * FROM department WHERE pkId = @pkId
GO

-- @rtn: "success", or the table that still refers to the department
CREATE PROCEDURE DeleteDepartment
    @pkId int, @rtn varchar(100) OUTPUT
AS
IF EXISTS (SELECT * FROM users WHERE departmentId = @pkId) SET @rtn = 'users'
ELSE IF EXISTS (SELECT * FROM news WHERE departmentId = @pkId) SET @rtn = 'news'
ELSE
BEGIN
    DELETE FROM department WHERE pkId = @pkId
    SET @rtn = 'success'
END
GO

CREATE PROCEDURE GetGradeByPkId
    @pkId int
AS
SELECT * FROM grade WHERE pkId = @pkId
GO

-- @rtn: "success", or the table that still refers to the grade
CREATE PROCEDURE DeleteGrade
    @pkId int, @rtn varchar(100) OUTPUT
AS
IF EXISTS (SELECT * FROM users WHERE gradeId = @pkId) SET @rtn = 'users'
ELSE IF EXISTS (SELECT * FROM menu WHERE gradeId = @pkId) SET @rtn = 'menu'
ELSE IF EXISTS (SELECT * FROM news WHERE gradeId = @pkId) SET @rtn = 'news'
ELSE
BEGIN
    DELETE FROM grade WHERE pkId = @pkId
    SET @rtn = 'success'
END
GO

-- an administrator's top menus (managerAccredit; menuId 0 is the pop-up windows)
CREATE PROCEDURE GetAdminAssignByAdminId
    @adminId int
AS
SELECT * FROM AdminAssign WHERE adminId = @adminId
GO

CREATE PROCEDURE InsertAdminAssign
    @pkId int, @adminId int, @menuId int
AS
INSERT INTO AdminAssign (adminId, menuId) VALUES (@adminId, @menuId)
GO

CREATE PROCEDURE UpDateAdminAssign
    @pkId int, @adminId int, @menuId int
AS
UPDATE AdminAssign SET adminId = @adminId, menuId = @menuId WHERE pkId = @pkId
GO

-- DeleteData.adminAssign(adminId) sends the administrator's id as @pkId
CREATE PROCEDURE DeleteAdminAssignByAdminId
    @pkId int
AS
DELETE FROM AdminAssign WHERE adminId = @pkId
GO

CREATE PROCEDURE DeleteAdminIdAssign
    @adminId int, @menuId int
AS
DELETE FROM AdminAssign WHERE adminId = @adminId AND menuId = @menuId
GO

-- an editor's right on one menu (accredit, quickAccredit): the code hands the menu as @moduleId / @ModuleId
CREATE PROCEDURE InsertModuleAssign
    @pkId int, @usersId int, @moduleId int, @privilegeSet varchar(1000)
AS
INSERT INTO ModuleAssign (usersId, moduleId, privilegeSet, menuId) VALUES (@usersId, @moduleId, @privilegeSet, @moduleId)
GO

CREATE PROCEDURE UpDateModuleAssign
    @pkId int, @usersId int, @moduleId int, @privilegeSet varchar(1000)
AS
UPDATE ModuleAssign SET usersId = @usersId, moduleId = @moduleId, privilegeSet = @privilegeSet, menuId = @moduleId
WHERE pkId = @pkId
GO

CREATE PROCEDURE DeleteModuleAssign
    @usersId int, @ModuleId int
AS
DELETE FROM ModuleAssign WHERE usersId = @usersId AND menuId = @ModuleId
GO

-- a user group's right on one menu (groupAccredit)
CREATE PROCEDURE InsertGroupAssign
    @pkId int, @groupId int, @moduleId int, @privilegeSet varchar(1000)
AS
INSERT INTO GroupAssign (groupId, moduleId, privilegeSet, menuId) VALUES (@groupId, @moduleId, @privilegeSet, @moduleId)
GO

CREATE PROCEDURE UpDateGroupAssign
    @pkId int, @groupId int, @moduleId int, @privilegeSet varchar(1000)
AS
UPDATE GroupAssign SET groupId = @groupId, moduleId = @moduleId, privilegeSet = @privilegeSet, menuId = @moduleId
WHERE pkId = @pkId
GO

CREATE PROCEDURE DeleteGroupAssign
    @groupId int, @ModuleId int
AS
DELETE FROM GroupAssign WHERE groupId = @groupId AND menuId = @ModuleId
GO

-- the menu tree rights are given on (accredit, groupAccredit, quickAccredit): every menu, for the super administrator
CREATE PROCEDURE GetAccredit
AS
SELECT * FROM menu ORDER BY ordering, pkId
GO

-- ... and for another administrator the top menus given to him (AdminAssign) with the menus below them
CREATE PROCEDURE GetAccreditByAdminId
    @adminId int
AS
SELECT * FROM menu
WHERE pkId IN (SELECT menuId FROM AdminAssign WHERE adminId = @adminId)
    OR parentId IN (SELECT menuId FROM AdminAssign WHERE adminId = @adminId)
    OR parentId IN (SELECT pkId FROM menu WHERE parentId IN (SELECT menuId FROM AdminAssign WHERE adminId = @adminId))
ORDER BY ordering, pkId
GO

-- the editor's menu (User/manageInfos): the menus the user has a right on (his own, ModuleAssign, when his group is 1;
-- else his group's, GroupAssign) that his grade may see, with the menus above them, and the mode's name
CREATE PROCEDURE GetMenuAssign
    @gradeId int, @userId int
AS
SELECT m.*, o.name AS mode FROM menu m LEFT JOIN mode o ON m.modeId = o.pkId
WHERE ISNULL(m.gradeId, 0) <= @gradeId AND (m.pkId IN (
        SELECT a.menuId FROM ModuleAssign a, users u WHERE u.pkId = @userId AND a.usersId = u.pkId AND u.usersGroupId = 1
        UNION SELECT g.menuId FROM GroupAssign g, users u WHERE u.pkId = @userId AND g.groupId = u.usersGroupId AND u.usersGroupId <> 1)
    OR m.pkId IN (SELECT p.parentId FROM menu p WHERE p.pkId IN (
        SELECT a.menuId FROM ModuleAssign a, users u WHERE u.pkId = @userId AND a.usersId = u.pkId AND u.usersGroupId = 1
        UNION SELECT g.menuId FROM GroupAssign g, users u WHERE u.pkId = @userId AND g.groupId = u.usersGroupId AND u.usersGroupId <> 1))
    OR m.pkId IN (SELECT q.parentId FROM menu q WHERE q.pkId IN (SELECT p.parentId FROM menu p WHERE p.pkId IN (
        SELECT a.menuId FROM ModuleAssign a, users u WHERE u.pkId = @userId AND a.usersId = u.pkId AND u.usersGroupId = 1
        UNION SELECT g.menuId FROM GroupAssign g, users u WHERE u.pkId = @userId AND g.groupId = u.usersGroupId AND u.usersGroupId <> 1))))
ORDER BY m.ordering, m.pkId
GO

-- the operation log a page at a time, newest first (ManageOperationLog: @searchStr is "[type]=0" or "[type]=1")
CREATE PROCEDURE GetOperationLogByPage
    @searchStr varchar(500), @pageIndex int, @pageSize int, @recordCount int OUTPUT, @pageCount int OUTPUT
AS
DECLARE @sql nvarchar(4000), @first int, @last int
SET @first = (@pageIndex - 1) * @pageSize
SET @last = @pageIndex * @pageSize
SET @sql = N'SELECT @c = COUNT(*) FROM OperationLog WHERE ' + @searchStr
EXEC sp_executesql @sql, N'@c int OUTPUT', @c = @recordCount OUTPUT
SET @pageCount = (@recordCount + @pageSize - 1) / @pageSize
SET @sql = N'SELECT * FROM (SELECT *, ROW_NUMBER() OVER (ORDER BY operationTime DESC, pkId DESC) AS rowNo FROM OperationLog WHERE '
    + @searchStr + N') x WHERE rowNo > @first AND rowNo <= @last ORDER BY rowNo'
EXEC sp_executesql @sql, N'@first int, @last int', @first = @first, @last = @last
GO

-- DeleteData.OperationLog(type) sends the log's type as @pkId
CREATE PROCEDURE DeleteOperationLogByType
    @pkId int
AS
DELETE FROM OperationLog WHERE type = @pkId
GO

-- Alsaren/addIP editing a range (InsertLockIp and GetLockIpByPkId are with the table)
CREATE PROCEDURE UpDateLockIp
    @pkId int, @ip1 float, @ip2 float, @sip1 varchar(50), @sip2 varchar(50), @ipString1 varchar(100), @ipString2 varchar(100)
AS
UPDATE lockIp SET ip1 = @ip1, ip2 = @ip2, sip1 = @sip1, sip2 = @sip2, ipString1 = @ipString1, ipString2 = @ipString2
WHERE pkId = @pkId
GO
