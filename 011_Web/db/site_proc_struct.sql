-- Stored procedures of the back office's site structure: columns and menus (Alsaren/manageMenu*, ManageMenu*,
-- menuSet, MenuSetPreview, bigClass), layout/library/menu templates and art design (pageLayoutTemplate,
-- manageTemp*, saveTemplates, manageVisualArtDesign, previewEffect), banners (managerBanner), the layout
-- designer's dialogs (Valreza/ckeditor/plugins/nsyitem*), static pages, backup (operate) and news counts.
-- Worked out from their callers in 002_DataAccess (GetData/ModifyData/DeleteData) and the pages that read them.

-- every admin page's PageBase.SetOperationLog: the log table's columns (pkId 0 gives none), then one insert
CREATE PROCEDURE GetOperationLogByPkId
    @pkId int
AS
SELECT * FROM OperationLog WHERE pkId = @pkId
GO

CREATE PROCEDURE InsertOperationLog
    @pkId int, @operation varchar(255), @operationUserName varchar(100), @operationIp varchar(100),
    @operationTime datetime, @remark text, @type int, @operationResult varchar(100)
AS
INSERT INTO OperationLog (operation, operationUserName, operationIp, operationTime, remark, type, operationResult)
    VALUES (@operation, @operationUserName, @operationIp, @operationTime, @remark, @type, @operationResult)
GO

-- layout templates (pageLayoutTemplate, previewEffect, index.aspx)
CREATE PROCEDURE GetLayoutTemplateByPkId
    @pkId int
AS
SELECT * FROM layoutTemplate WHERE pkId = @pkId
GO

CREATE PROCEDURE GetLayoutTemplateByName
    @name varchar(100), @type int
AS
SELECT * FROM layoutTemplate WHERE name = @name AND layoutTemplateType = @type
GO

CREATE PROCEDURE InsertlayoutTemplate
    @pkId int OUTPUT, @name varchar(100), @template text, @simple text, @itemNum int, @itemName varchar(8000),
    @isArtDesign int, @layoutTemplateType int, @adminId int, @bgpic varchar(100)
AS
INSERT INTO layoutTemplate (name, template, simple, itemNum, itemName, isArtDesign, layoutTemplateType, issystem, adminId, bgpic)
    VALUES (@name, @template, @simple, @itemNum, @itemName, @isArtDesign, @layoutTemplateType, 0, @adminId, @bgpic)
SET @pkId = SCOPE_IDENTITY()
GO

CREATE PROCEDURE UpDatelayoutTemplate
    @pkId int, @name varchar(100), @template text, @simple text, @itemNum int, @itemName varchar(8000),
    @isArtDesign int, @layoutTemplateType int, @adminId int, @bgpic varchar(100)
AS
UPDATE layoutTemplate SET name = @name, template = @template, simple = @simple, itemNum = @itemNum, itemName = @itemName,
    isArtDesign = @isArtDesign, layoutTemplateType = @layoutTemplateType, adminId = @adminId, bgpic = @bgpic
WHERE pkId = @pkId
GO

-- menu templates (menuSet, manageTempMenu, Module/menuLayout)
CREATE PROCEDURE GetMenuSetByPkId
    @pkId int
AS
SELECT * FROM MenuSet WHERE pkId = @pkId
GO

-- the rows of another menu template with this name (menuSet refuses the name when there is one)
CREATE PROCEDURE CheckMenuSetName
    @menuName varchar(250), @menuSetId int
AS
SELECT pkId FROM MenuSet WHERE name = @menuName AND pkId <> @menuSetId
GO

CREATE PROCEDURE InsertMenuSet
    @pkId int, @name varchar(100), @bgPic varchar(100), @backGroundPic varchar(100), @width int, @effect varchar(100),
    @BackgroundColor varchar(100), @SelectedColor varchar(100), @OuterHighlightColor varchar(100),
    @InnerShadowColor varchar(100), @InnerHighlightColor varchar(100), @OuterShadowColor varchar(100),
    @SelectedTextColor varchar(100), @fontSize varchar(100), @fontColor varchar(100), @direction varchar(100),
    @menuDirection varchar(100), @itemBgPic varchar(100), @itemIconWidth int, @itemIconHeight int,
    @itemIconRightWidth int, @PaddingLeft int, @DividerHeight int, @DividerColor varchar(100),
    @DividerImageAlignment varchar(100), @MenuShow int, @adminId int, @rowNum int, @fontWeight varchar(100),
    @subMenuFontSize varchar(100), @menulist text
AS
INSERT INTO MenuSet (name, bgPic, backGroundPic, width, effect, BackgroundColor, SelectedColor, OuterHighlightColor,
    InnerShadowColor, InnerHighlightColor, OuterShadowColor, SelectedTextColor, fontSize, fontColor, direction,
    menuDirection, itemBgPic, itemIconWidth, itemIconHeight, itemIconRightWidth, PaddingLeft, DividerHeight,
    DividerColor, DividerImageAlignment, MenuShow, adminId, isSystem, rowNum, fontWeight, subMenuFontSize, menulist)
VALUES (@name, @bgPic, @backGroundPic, @width, @effect, @BackgroundColor, @SelectedColor, @OuterHighlightColor,
    @InnerShadowColor, @InnerHighlightColor, @OuterShadowColor, @SelectedTextColor, @fontSize, @fontColor, @direction,
    @menuDirection, @itemBgPic, @itemIconWidth, @itemIconHeight, @itemIconRightWidth, @PaddingLeft, @DividerHeight,
    @DividerColor, @DividerImageAlignment, @MenuShow, @adminId, 0, @rowNum, @fontWeight, @subMenuFontSize, @menulist)
GO

CREATE PROCEDURE UpDateMenuSet
    @pkId int, @name varchar(100), @bgPic varchar(100), @backGroundPic varchar(100), @width int, @effect varchar(100),
    @BackgroundColor varchar(100), @SelectedColor varchar(100), @OuterHighlightColor varchar(100),
    @InnerShadowColor varchar(100), @InnerHighlightColor varchar(100), @OuterShadowColor varchar(100),
    @SelectedTextColor varchar(100), @fontSize varchar(100), @fontColor varchar(100), @direction varchar(100),
    @menuDirection varchar(100), @itemBgPic varchar(100), @itemIconWidth int, @itemIconHeight int,
    @itemIconRightWidth int, @PaddingLeft int, @DividerHeight int, @DividerColor varchar(100),
    @DividerImageAlignment varchar(100), @MenuShow int, @adminId int, @rowNum int, @fontWeight varchar(100),
    @subMenuFontSize varchar(100), @menulist text
AS
UPDATE MenuSet SET name = @name, bgPic = @bgPic, backGroundPic = @backGroundPic, width = @width, effect = @effect,
    BackgroundColor = @BackgroundColor, SelectedColor = @SelectedColor, OuterHighlightColor = @OuterHighlightColor,
    InnerShadowColor = @InnerShadowColor, InnerHighlightColor = @InnerHighlightColor, OuterShadowColor = @OuterShadowColor,
    SelectedTextColor = @SelectedTextColor, fontSize = @fontSize, fontColor = @fontColor, direction = @direction,
    menuDirection = @menuDirection, itemBgPic = @itemBgPic, itemIconWidth = @itemIconWidth, itemIconHeight = @itemIconHeight,
    itemIconRightWidth = @itemIconRightWidth, PaddingLeft = @PaddingLeft, DividerHeight = @DividerHeight,
    DividerColor = @DividerColor, DividerImageAlignment = @DividerImageAlignment, MenuShow = @MenuShow, adminId = @adminId,
    rowNum = @rowNum, fontWeight = @fontWeight, subMenuFontSize = @subMenuFontSize, menulist = @menulist
WHERE pkId = @pkId
GO

-- menus (manageMenuEditor, ManageMenuItem, ManageMenuTree, MenuSetPreview)
-- the children of one menu, in the menu's order (highest ordering first), with the fields the menu pages read
CREATE PROCEDURE GetMenuByParentId
    @parentId int
AS
SELECT * FROM menu WHERE parentId = @parentId ORDER BY ordering DESC, pkId
GO

CREATE PROCEDURE InsertMenu
    @pkId int OUTPUT, @parentId int, @name varchar(100), @remark varchar(100), @ordering int, @address varchar(100),
    @bigClassId int, @modeId int, @gradeId int, @gate int, @recorderNum int, @menuPic varchar(100), @itemId varchar(100),
    @layoutTemplateId int, @adminId int, @displayRoot int, @userIntercept int, @interceptNums int, @columnNum int,
    @artDesignTemplateId int, @contributeSortType int, @navigate int, @newsTemplateId int, @width int, @height int,
    @isStatic int, @staticUrl varchar(100), @staticTime datetime, @deslength int
AS
INSERT INTO menu (parentId, name, remark, ordering, address, bigClassId, modeId, gradeId, gate, recorderNum, menuPic, itemId,
    layoutTemplateId, adminId, displayRoot, userIntercept, interceptNums, columnNum, artDesignTemplateId, contributeSortType,
    navigate, newsTemplateId, width, height, isStatic, staticUrl, staticTime, deslength)
VALUES (@parentId, @name, @remark, @ordering, @address, @bigClassId, @modeId, @gradeId, @gate, @recorderNum, @menuPic, @itemId,
    @layoutTemplateId, @adminId, @displayRoot, @userIntercept, @interceptNums, @columnNum, @artDesignTemplateId, @contributeSortType,
    @navigate, @newsTemplateId, @width, @height, @isStatic, @staticUrl, @staticTime, @deslength)
SET @pkId = SCOPE_IDENTITY()
GO

CREATE PROCEDURE UpDateMenu
    @pkId int, @parentId int, @name varchar(100), @remark varchar(100), @ordering int, @address varchar(100),
    @bigClassId int, @modeId int, @gradeId int, @gate int, @recorderNum int, @menuPic varchar(100), @itemId varchar(100),
    @layoutTemplateId int, @adminId int, @displayRoot int, @userIntercept int, @interceptNums int, @columnNum int,
    @artDesignTemplateId int, @contributeSortType int, @navigate int, @newsTemplateId int, @width int, @height int,
    @isStatic int, @staticUrl varchar(100), @staticTime datetime, @deslength int
AS
UPDATE menu SET parentId = @parentId, name = @name, remark = @remark, ordering = @ordering, address = @address,
    bigClassId = @bigClassId, modeId = @modeId, gradeId = @gradeId, gate = @gate, recorderNum = @recorderNum,
    menuPic = @menuPic, itemId = @itemId, layoutTemplateId = @layoutTemplateId, adminId = @adminId,
    displayRoot = @displayRoot, userIntercept = @userIntercept, interceptNums = @interceptNums, columnNum = @columnNum,
    artDesignTemplateId = @artDesignTemplateId, contributeSortType = @contributeSortType, navigate = @navigate,
    newsTemplateId = @newsTemplateId, width = @width, height = @height, isStatic = @isStatic, staticUrl = @staticUrl,
    staticTime = @staticTime, deslength = @deslength
WHERE pkId = @pkId
GO

-- banners (managerBanner, the layout designer's banner dialog)
CREATE PROCEDURE GetBannerByPkId
    @pkId int
AS
SELECT * FROM banner WHERE pkId = @pkId
GO

CREATE PROCEDURE GetBannerByAdminId
    @adminId int
AS
SELECT * FROM banner WHERE adminId = @adminId ORDER BY pkId
GO

-- the banner groups (banner.grouping) the designer's banner module can show at random
CREATE PROCEDURE GetBannerGroup
AS
SELECT DISTINCT grouping FROM banner WHERE grouping <> 0 ORDER BY grouping
GO

CREATE PROCEDURE GetBannerGroupByAdminId
    @adminId int
AS
SELECT DISTINCT grouping FROM banner WHERE grouping <> 0 AND adminId = @adminId ORDER BY grouping
GO

CREATE PROCEDURE InsertBanner
    @pkId int, @name varchar(100), @explain varchar(100), @material varchar(100), @background varchar(100),
    @url varchar(100), @notInRandom int, @grouping int, @isSystem int, @adminId int
AS
INSERT INTO banner (name, explain, material, background, url, notInRandom, grouping, isSystem, adminId)
    VALUES (@name, @explain, @material, @background, @url, @notInRandom, @grouping, @isSystem, @adminId)
GO

CREATE PROCEDURE UpDateBanner
    @pkId int, @name varchar(100), @explain varchar(100), @material varchar(100), @background varchar(100),
    @url varchar(100), @notInRandom int, @grouping int, @isSystem int, @adminId int
AS
UPDATE banner SET name = @name, explain = @explain, material = @material, background = @background, url = @url,
    notInRandom = @notInRandom, grouping = @grouping, isSystem = @isSystem, adminId = @adminId
WHERE pkId = @pkId
GO

CREATE PROCEDURE DeleteBanner
    @pkId int
AS
DELETE FROM banner WHERE pkId = @pkId
GO

-- backup packages (Alsaren/Backup/operate, DownToServer, Wpbak/*)
CREATE PROCEDURE GetBackupInfoByPkId
    @pkId int
AS
SELECT * FROM BackupInfo WHERE pkId = @pkId
GO

CREATE PROCEDURE InsertBackupInfo
    @pkId int, @name varchar(100), @zipName varchar(100), @updateTime datetime, @isSystem int, @remark varchar(1000), @type int
AS
INSERT INTO BackupInfo (name, zipName, updateTime, isSystem, remark, type)
    VALUES (@name, @zipName, @updateTime, @isSystem, @remark, @type)
GO

CREATE PROCEDURE UpDateBackupInfo
    @pkId int, @name varchar(100), @zipName varchar(100), @updateTime datetime, @isSystem int, @remark varchar(1000), @type int
AS
UPDATE BackupInfo SET name = @name, zipName = @zipName, updateTime = @updateTime, isSystem = @isSystem, remark = @remark, type = @type
WHERE pkId = @pkId
GO

CREATE PROCEDURE DeleteBackupInfo
    @pkId int
AS
DELETE FROM BackupInfo WHERE pkId = @pkId
GO

-- the tables made at run time (information-search import), which a restore drops before it reloads the package
CREATE PROCEDURE DynamicTableList
AS
SELECT * FROM DynamicTable ORDER BY PkId
GO
