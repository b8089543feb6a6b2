-- What the site's start needs beside site.sql (Global.asax.cs Application_Start; issue 11).

-- the site's basic properties: Common.Config.configSiteBasicProperty copies the first row's columns into Config
-- (columns as the upgrade code names them; a new install has no row, so Config keeps its defaults)
CREATE TABLE siteBasicProperty (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    newsOpenMode int NULL,
    outputCacheTime int NULL,
    shareNewsLayoutTemplateID int NULL,
    shareNewsUrl varchar(200) NULL
)
GO

-- the unit's information: Common.Config.init copies the first row's columns into Config (columns as UpDateUnitInfo
-- writes them); without the table init stops before it reads AspProperty.buildByAsp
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

-- a new install is a main site with the plain flag "0" in buildByAsp (not yet the encrypted flag|company|serial),
-- which calderoFunctionControle.IsStandAlone reads at start
INSERT INTO AspProperty (url, space, usedImagesSpace, usedBackupSpace, usedSpace, buildByAsp) VALUES ('', 0, 0, 0, 0, '0')
GO
