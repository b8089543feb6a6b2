-- The site's database (ApplicationConfiguration.Dsn, appSettings connectionString): tables and stored procedures,
-- in plain T-SQL that SQL Server runs as well as the stand-in in stubs/SqlServer. Batches are separated by GO.
-- Column order is part of the contract: 002_DataAccess binds several tables by position (row[n]).
-- So far: what the site's start (Global.asax.cs) and the editor's login (User/login.aspx.cs) touch.

CREATE TABLE sitePara (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ptype nvarchar(20) NULL,
    pcode nvarchar(20) NULL,
    pvalue nvarchar(50) NULL,
    pseq int NULL,
    pnote nvarchar(50) NULL
)
GO

CREATE TABLE AspProperty (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    url varchar(100) NULL,
    space int NULL,
    usedImagesSpace float NULL,
    usedBackupSpace float NULL,
    usedSpace float NULL,
    buildByAsp varchar(200) NULL
)
GO

-- visits per day, counted by UpDateStat (ModifyData.stat, at each new session)
CREATE TABLE Stat (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    statDate datetime NOT NULL,
    dayCount int NOT NULL DEFAULT (0)
)
GO

-- columns 32 to 34 are not bound by ModifyData.users; their place keeps pwdlevel at 35
CREATE TABLE users (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    userName varchar(100) NULL,
    fullName varchar(100) NULL,
    password varchar(100) NULL,
    question varchar(100) NULL,
    answer varchar(100) NULL,
    sex varchar(10) NULL,
    born varchar(100) NULL,
    QQ varchar(100) NULL,
    email varchar(100) NULL,
    intro varchar(100) NULL,
    loginIp varchar(100) NULL,
    loginNum int NULL DEFAULT (0),
    loginTime datetime NULL,
    logIp varchar(100) NULL,
    logTime datetime NULL,
    tel varchar(100) NULL,
    photo varchar(100) NULL,
    examine int NULL DEFAULT (1),
    gradeId int NULL DEFAULT (1),
    departmentId int NULL DEFAULT (0),
    company varchar(100) NULL,
    appear int NULL DEFAULT (0),
    networkTest int NULL DEFAULT (0),
    Auditing int NULL DEFAULT (0),
    manageAll int NULL DEFAULT (0),
    usersGroupId int NULL DEFAULT (1),
    readInfoType int NULL DEFAULT (0),
    topRight int NULL DEFAULT (0),
    recommandRight int NULL DEFAULT (0),
    isCalderoUser int NULL DEFAULT (0),
    isDel int NULL DEFAULT (0),
    column32 varchar(100) NULL,
    column33 varchar(100) NULL,
    column34 varchar(100) NULL,
    pwdlevel int NULL DEFAULT (0)
)
GO

CREATE TABLE grade (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    name varchar(100) NULL
)
GO

CREATE TABLE mode (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    name varchar(100) NULL
)
GO

CREATE TABLE template (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    name varchar(100) NULL,
    code varchar(100) NULL,
    typeId int NULL,
    previewTemplate varchar(100) NULL,
    remark varchar(100) NULL
)
GO

CREATE TABLE bigClass (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    name varchar(100) NULL,
    remark varchar(100) NULL,
    templateId int NULL,
    adminId int NULL,
    updateTime datetime NULL,
    isSystemItem int NULL DEFAULT (0),
    cssName varchar(100) NULL,
    morePageSize int NULL
)
GO

CREATE TABLE menu (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    parentId int NULL DEFAULT (0),
    name varchar(100) NULL,
    remark varchar(100) NULL,
    ordering int NULL,
    address varchar(100) NULL,
    bigClassId int NULL,
    modeId int NULL,
    gradeId int NULL,
    gate int NULL,
    recorderNum int NULL,
    menuPic varchar(100) NULL,
    itemId varchar(100) NULL,
    layoutTemplateId int NULL,
    adminId int NULL,
    displayRoot int NULL,
    userIntercept int NULL,
    interceptNums int NULL,
    columnNum int NULL,
    artDesignTemplateId int NULL,
    contributeSortType int NULL,
    navigate int NULL,
    newsTemplateId int NULL,
    width int NULL,
    height int NULL,
    isStatic int NULL DEFAULT (0),
    staticUrl varchar(100) NULL,
    staticTime datetime NULL,
    deslength int NULL
)
GO

-- rights of one editor (usersGroupId 1) or of a group, per menu: privilegeSet is "name=value|name=value"
CREATE TABLE ModuleAssign (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    usersId int NULL,
    moduleId int NULL,
    privilegeSet varchar(1000) NULL,
    menuId int NULL
)
GO

CREATE TABLE GroupAssign (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    groupId int NULL,
    moduleId int NULL,
    privilegeSet varchar(1000) NULL,
    menuId int NULL
)
GO

CREATE PROCEDURE UpdateSitePara
    @ptype nvarchar(20), @pcode nvarchar(20), @pvalue nvarchar(50), @pseq int, @pnote nvarchar(50)
AS
IF EXISTS (SELECT * FROM sitePara WHERE ptype = @ptype AND pcode = @pcode)
    UPDATE sitePara SET pvalue = @pvalue, pseq = @pseq, pnote = @pnote WHERE ptype = @ptype AND pcode = @pcode
ELSE
    INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES (@ptype, @pcode, @pvalue, @pseq, @pnote)
GO

CREATE PROCEDURE InsertAspProperty
    @pkId int, @url varchar(100), @space int, @usedImagesSpace float, @usedBackupSpace float, @usedSpace float, @buildByAsp varchar(200)
AS
INSERT INTO AspProperty (url, space, usedImagesSpace, usedBackupSpace, usedSpace, buildByAsp)
    VALUES (@url, @space, @usedImagesSpace, @usedBackupSpace, @usedSpace, @buildByAsp)
GO

CREATE PROCEDURE UpdateAspProperty
    @pkId int, @url varchar(100), @space int, @usedImagesSpace float, @usedBackupSpace float, @usedSpace float, @buildByAsp varchar(200)
AS
UPDATE AspProperty SET url = @url, space = @space, usedImagesSpace = @usedImagesSpace, usedBackupSpace = @usedBackupSpace,
    usedSpace = @usedSpace, buildByAsp = @buildByAsp
WHERE pkId = @pkId
GO

CREATE PROCEDURE UpDateStat
AS
DECLARE @today datetime
SET @today = CONVERT(varchar(10), GETDATE(), 120)
IF EXISTS (SELECT * FROM Stat WHERE statDate = @today)
    UPDATE Stat SET dayCount = dayCount + 1 WHERE statDate = @today
ELSE
    INSERT INTO Stat (statDate, dayCount) VALUES (@today, 1)
GO

CREATE PROCEDURE GetStat
AS
SELECT statDate, dayCount, (SELECT SUM(dayCount) FROM Stat) AS totalCount FROM Stat ORDER BY statDate DESC
GO

-- the editor's login: records this login (the previous one moves to logIp/logTime) and returns the user's row
CREATE PROCEDURE GetUsersByNameAndPassword
    @userName varchar(100), @password varchar(100), @loginIp varchar(100)
AS
UPDATE users SET logIp = loginIp, logTime = loginTime, loginIp = @loginIp, loginNum = ISNULL(loginNum, 0) + 1, loginTime = GETDATE()
WHERE userName = @userName AND password = @password
SELECT * FROM users WHERE userName = @userName AND password = @password
GO

CREATE PROCEDURE GetModuleAssignByusersId
    @usersId int
AS
SELECT * FROM ModuleAssign WHERE usersId = @usersId
GO

CREATE PROCEDURE GetGroupAssignByGroupId
    @groupId int
AS
SELECT * FROM GroupAssign WHERE groupId = @groupId
GO

CREATE PROCEDURE GetMenuByPkIdAndGradeId
    @pkId int, @gradeId int
AS
SELECT * FROM menu WHERE pkId = @pkId AND gradeId <= @gradeId
GO

CREATE PROCEDURE GetTemplateByMenuId
    @menuId int
AS
SELECT m.pkId AS menuId, m.name AS menuName, m.bigClassId, b.templateId, t.code AS templateCode, t.name AS templateName
FROM menu m, bigClass b, template t
WHERE m.pkId = @menuId AND m.bigClassId = b.pkId AND b.templateId = t.pkId
GO

CREATE PROCEDURE QueryLayoutTemplateUsedCount
    @LayoutTemplateId int, @count int OUTPUT
AS
SELECT @count = COUNT(*) FROM menu WHERE layoutTemplateId = @LayoutTemplateId
GO
