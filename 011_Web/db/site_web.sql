-- Tables of the site database that the shared web layer reads or keeps (runs after site.sql):
-- Common.Config (unitInfo, siteBasicProperty), Common.Utility.internalNetwork (lockIp) and the
-- DataAccess.Model classes SensitiveWords, ColumnList and CymeVo.

-- ModifyData.unitInfo binds it by position (UpDateUnitInfo)
CREATE TABLE unitInfo (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    siteName varchar(100) NULL,
    siteUrl varchar(100) NULL,
    unitName varchar(100) NULL,
    unitAddress varchar(100) NULL,
    Phone varchar(100) NULL,
    mailName varchar(100) NULL,
    mail varchar(100) NULL,
    copyright varchar(100) NULL,
    version varchar(100) NULL,
    versionId varchar(100) NULL
)
GO

-- one row; each column is the Common.Config setting of the same name
CREATE TABLE siteBasicProperty (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    keyword varchar(200) NULL,
    description varchar(200) NULL,
    pageSize int NULL,
    outputCacheTime int NULL,
    newsOpenMode int NULL,
    showNewHours int NULL,
    showHotClick int NULL,
    newsDefaultClick int NULL,
    shareNewsUrl varchar(100) NULL,
    shareNewsLayoutTemplateID int NULL
)
GO

-- intranet address ranges: ip1..ip2 as ConvertString.stringToIp gives them; column 5 is not bound by ModifyData.LockIp
CREATE TABLE lockIp (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ip1 float NULL,
    ip2 float NULL,
    sip1 varchar(50) NULL,
    sip2 varchar(50) NULL,
    column5 varchar(50) NULL,
    ipString1 varchar(100) NULL,
    ipString2 varchar(100) NULL
)
GO

CREATE TABLE SensitiveWords (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ID varchar(50) NULL,
    Level int NULL,
    Word nvarchar(100) NULL
)
GO

CREATE TABLE ColumnList (
    BigClassID int NOT NULL PRIMARY KEY,
    MenuID int NULL,
    ChannelID int NULL
)
GO

CREATE TABLE CymeVo (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Title nvarchar(200) NULL,
    UserID int NULL,
    BigClassID int NULL,
    FileName nvarchar(200) NULL,
    FileExtension varchar(20) NULL,
    JoinTime datetime NULL,
    Memo nvarchar(1000) NULL,
    IsOver int NULL DEFAULT (0),
    Users nvarchar(max) NULL
)
GO

-- Alsaren/addIP: one intranet range (ModifyData.LockIp, GetData.LockIpByPkId)
CREATE PROCEDURE GetLockIpByPkId
    @pkId int
AS
    SELECT * FROM lockIp WHERE pkId = @pkId
GO

CREATE PROCEDURE InsertLockIp
    @pkId int, @ip1 float, @ip2 float, @sip1 varchar(50), @sip2 varchar(50), @ipString1 varchar(100), @ipString2 varchar(100)
AS
    INSERT INTO lockIp (ip1, ip2, sip1, sip2, ipString1, ipString2) VALUES (@ip1, @ip2, @sip1, @sip2, @ipString1, @ipString2)
GO
