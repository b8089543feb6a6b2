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

-- art design templates (newVisualArtDesign, saveTemplates): every column as ModifyData.artDesignTemplate names it

CREATE PROCEDURE InsertArtDesignTemplate
    @pkId int,
    @name varchar(2000),
    @leftTopFrontImageVar varchar(100),
    @leftMiddleFrontImageVar varchar(100),
    @leftMiddleBackImageVar varchar(100),
    @leftVert varchar(100),
    @leftMiddleFrontWidth varchar(100),
    @leftMiddleFrontHeight varchar(100),
    @leftMiddleFrontLink varchar(100),
    @leftBottomFrontImageVar varchar(100),
    @centerTopFrontImageVar varchar(100),
    @centerTopBackImageVar varchar(100),
    @centerTopFrontWidth varchar(100),
    @centerTopFrontHeight varchar(100),
    @centerTopFrontLink varchar(100),
    @centerMiddleBackImageVar varchar(100),
    @itemImageVar varchar(100),
    @centerBottomBackImageVar varchar(100),
    @rightTopFrontImageVar varchar(100),
    @rightMiddleFrontImageVar varchar(100),
    @rightMiddleBackImageVar varchar(100),
    @rightVert varchar(100),
    @rightMiddleFrontWidth varchar(100),
    @rightMiddleFrontHeight varchar(100),
    @rightMiddleFrontLink varchar(100),
    @rightBottomFrontImageVar varchar(100),
    @fontPosition varchar(100),
    @color varchar(100),
    @size varchar(100),
    @space varchar(100),
    @font varchar(100),
    @bold varchar(100),
    @italic varchar(100),
    @topColor varchar(100),
    @middleColor varchar(100),
    @bottomColor varchar(100),
    @border varchar(100),
    @cellPad varchar(100),
    @cellSpace varchar(100),
    @brdrColor varchar(100),
    @centerBottomFrontImageVar varchar(100),
    @centerTopBackHeight varchar(100),
    @middleTableBorderColor varchar(100),
    @middleTableBorderShow varchar(100),
    @releaseDateVar int,
    @releaseDepartmentVar int,
    @click int,
    @newImageVar varchar(100),
    @topImageVar varchar(100),
    @showTopMoreInfo int,
    @topMoreInfoImageVar varchar(100),
    @showBottomMoreInfo int,
    @bottomMoreInfoImageVar varchar(100),
    @hotImageVar varchar(100),
    @zdyName varchar(4000),
    @artCode varchar(100),
    @artStyle varchar(4000),
    @artState int,
    @isSystem int
AS
INSERT INTO artDesigntemplate (name, leftTopFrontImageVar, leftMiddleFrontImageVar, leftMiddleBackImageVar, leftVert, leftMiddleFrontWidth, leftMiddleFrontHeight, leftMiddleFrontLink, leftBottomFrontImageVar, centerTopFrontImageVar, centerTopBackImageVar, centerTopFrontWidth, centerTopFrontHeight, centerTopFrontLink, centerMiddleBackImageVar, itemImageVar, centerBottomBackImageVar, rightTopFrontImageVar, rightMiddleFrontImageVar, rightMiddleBackImageVar, rightVert, rightMiddleFrontWidth, rightMiddleFrontHeight, rightMiddleFrontLink, rightBottomFrontImageVar, fontPosition, color, size, space, font, bold, italic, topColor, middleColor, bottomColor, border, cellPad, cellSpace, brdrColor, centerBottomFrontImageVar, centerTopBackHeight, middleTableBorderColor, middleTableBorderShow, releaseDateVar, releaseDepartmentVar, click, newImageVar, topImageVar, showTopMoreInfo, topMoreInfoImageVar, showBottomMoreInfo, bottomMoreInfoImageVar, hotImageVar, zdyName, artCode, artStyle, artState, isSystem)
    VALUES (@name, @leftTopFrontImageVar, @leftMiddleFrontImageVar, @leftMiddleBackImageVar, @leftVert, @leftMiddleFrontWidth, @leftMiddleFrontHeight, @leftMiddleFrontLink, @leftBottomFrontImageVar, @centerTopFrontImageVar, @centerTopBackImageVar, @centerTopFrontWidth, @centerTopFrontHeight, @centerTopFrontLink, @centerMiddleBackImageVar, @itemImageVar, @centerBottomBackImageVar, @rightTopFrontImageVar, @rightMiddleFrontImageVar, @rightMiddleBackImageVar, @rightVert, @rightMiddleFrontWidth, @rightMiddleFrontHeight, @rightMiddleFrontLink, @rightBottomFrontImageVar, @fontPosition, @color, @size, @space, @font, @bold, @italic, @topColor, @middleColor, @bottomColor, @border, @cellPad, @cellSpace, @brdrColor, @centerBottomFrontImageVar, @centerTopBackHeight, @middleTableBorderColor, @middleTableBorderShow, @releaseDateVar, @releaseDepartmentVar, @click, @newImageVar, @topImageVar, @showTopMoreInfo, @topMoreInfoImageVar, @showBottomMoreInfo, @bottomMoreInfoImageVar, @hotImageVar, @zdyName, @artCode, @artStyle, @artState, @isSystem)
GO

CREATE PROCEDURE UpDateArtDesignTemplate
    @pkId int,
    @name varchar(2000),
    @leftTopFrontImageVar varchar(100),
    @leftMiddleFrontImageVar varchar(100),
    @leftMiddleBackImageVar varchar(100),
    @leftVert varchar(100),
    @leftMiddleFrontWidth varchar(100),
    @leftMiddleFrontHeight varchar(100),
    @leftMiddleFrontLink varchar(100),
    @leftBottomFrontImageVar varchar(100),
    @centerTopFrontImageVar varchar(100),
    @centerTopBackImageVar varchar(100),
    @centerTopFrontWidth varchar(100),
    @centerTopFrontHeight varchar(100),
    @centerTopFrontLink varchar(100),
    @centerMiddleBackImageVar varchar(100),
    @itemImageVar varchar(100),
    @centerBottomBackImageVar varchar(100),
    @rightTopFrontImageVar varchar(100),
    @rightMiddleFrontImageVar varchar(100),
    @rightMiddleBackImageVar varchar(100),
    @rightVert varchar(100),
    @rightMiddleFrontWidth varchar(100),
    @rightMiddleFrontHeight varchar(100),
    @rightMiddleFrontLink varchar(100),
    @rightBottomFrontImageVar varchar(100),
    @fontPosition varchar(100),
    @color varchar(100),
    @size varchar(100),
    @space varchar(100),
    @font varchar(100),
    @bold varchar(100),
    @italic varchar(100),
    @topColor varchar(100),
    @middleColor varchar(100),
    @bottomColor varchar(100),
    @border varchar(100),
    @cellPad varchar(100),
    @cellSpace varchar(100),
    @brdrColor varchar(100),
    @centerBottomFrontImageVar varchar(100),
    @centerTopBackHeight varchar(100),
    @middleTableBorderColor varchar(100),
    @middleTableBorderShow varchar(100),
    @releaseDateVar int,
    @releaseDepartmentVar int,
    @click int,
    @newImageVar varchar(100),
    @topImageVar varchar(100),
    @showTopMoreInfo int,
    @topMoreInfoImageVar varchar(100),
    @showBottomMoreInfo int,
    @bottomMoreInfoImageVar varchar(100),
    @hotImageVar varchar(100),
    @zdyName varchar(4000),
    @artCode varchar(100),
    @artStyle varchar(4000),
    @artState int,
    @isSystem int
AS
UPDATE artDesigntemplate SET name = @name, leftTopFrontImageVar = @leftTopFrontImageVar, leftMiddleFrontImageVar = @leftMiddleFrontImageVar, leftMiddleBackImageVar = @leftMiddleBackImageVar, leftVert = @leftVert, leftMiddleFrontWidth = @leftMiddleFrontWidth, leftMiddleFrontHeight = @leftMiddleFrontHeight, leftMiddleFrontLink = @leftMiddleFrontLink, leftBottomFrontImageVar = @leftBottomFrontImageVar, centerTopFrontImageVar = @centerTopFrontImageVar, centerTopBackImageVar = @centerTopBackImageVar, centerTopFrontWidth = @centerTopFrontWidth, centerTopFrontHeight = @centerTopFrontHeight, centerTopFrontLink = @centerTopFrontLink, centerMiddleBackImageVar = @centerMiddleBackImageVar, itemImageVar = @itemImageVar, centerBottomBackImageVar = @centerBottomBackImageVar, rightTopFrontImageVar = @rightTopFrontImageVar, rightMiddleFrontImageVar = @rightMiddleFrontImageVar, rightMiddleBackImageVar = @rightMiddleBackImageVar, rightVert = @rightVert, rightMiddleFrontWidth = @rightMiddleFrontWidth, rightMiddleFrontHeight = @rightMiddleFrontHeight, rightMiddleFrontLink = @rightMiddleFrontLink, rightBottomFrontImageVar = @rightBottomFrontImageVar, fontPosition = @fontPosition, color = @color, size = @size, space = @space, font = @font, bold = @bold, italic = @italic, topColor = @topColor, middleColor = @middleColor, bottomColor = @bottomColor, border = @border, cellPad = @cellPad, cellSpace = @cellSpace, brdrColor = @brdrColor, centerBottomFrontImageVar = @centerBottomFrontImageVar, centerTopBackHeight = @centerTopBackHeight, middleTableBorderColor = @middleTableBorderColor, middleTableBorderShow = @middleTableBorderShow, releaseDateVar = @releaseDateVar, releaseDepartmentVar = @releaseDepartmentVar, click = @click, newImageVar = @newImageVar, topImageVar = @topImageVar, showTopMoreInfo = @showTopMoreInfo, topMoreInfoImageVar = @topMoreInfoImageVar, showBottomMoreInfo = @showBottomMoreInfo, bottomMoreInfoImageVar = @bottomMoreInfoImageVar, hotImageVar = @hotImageVar, zdyName = @zdyName, artCode = @artCode, artStyle = @artStyle, artState = @artState, isSystem = @isSystem
WHERE pkId = @pkId
GO

-- library templates (pageLayoutTemplate?type=3, manageTempLib)

CREATE PROCEDURE InsertlibrariesTemplate
    @pkId int,
    @name varchar(100),
    @library text,
    @adminId int
AS
INSERT INTO librariesTemplate (name, library, adminId)
    VALUES (@name, @library, @adminId)
GO

CREATE PROCEDURE UpDatelibrariesTemplate
    @pkId int,
    @name varchar(100),
    @library text,
    @adminId int
AS
UPDATE librariesTemplate SET name = @name, library = @library, adminId = @adminId
WHERE pkId = @pkId
GO


-- lists of the template pages and the layout designer's dialogs (newest last, as the grids show them)
CREATE PROCEDURE GetArtDesignTemplate
AS
SELECT * FROM artDesigntemplate ORDER BY pkId
GO

CREATE PROCEDURE GetArtDesignTemplateByName
    @name varchar(2000)
AS
SELECT * FROM artDesigntemplate WHERE name = @name
GO

-- the art designs in use (artState 1): manageVisualArtDesign marks with SetArtState those a layout names that are
-- not yet, and writes the CSS of all of them
CREATE PROCEDURE GetArtDesignByState
AS
SELECT * FROM artDesigntemplate WHERE artState = 1 ORDER BY pkId
GO

CREATE PROCEDURE GetLayoutTemplateByAdminId
    @adminId int
AS
SELECT pkId, name, itemNum, itemName, isArtDesign, layoutTemplateType, issystem, adminId, bgpic FROM layoutTemplate
WHERE adminId = @adminId ORDER BY pkId
GO

-- the channel layout of one menu (ManageMenuItem: its column areas)
CREATE PROCEDURE GetLayoutTemplateByMenuId
    @menuId int
AS
SELECT l.* FROM layoutTemplate l, menu m WHERE m.pkId = @menuId AND l.pkId = m.layoutTemplateId
GO

CREATE PROCEDURE GetLibrariesTemplate
AS
SELECT * FROM librariesTemplate ORDER BY pkId
GO

CREATE PROCEDURE GetLibrariesTemplateByAdminId
    @adminId int
AS
SELECT * FROM librariesTemplate WHERE adminId = @adminId ORDER BY pkId
GO

CREATE PROCEDURE GetMenuSet
AS
SELECT * FROM MenuSet ORDER BY pkId
GO

CREATE PROCEDURE GetMenuSetByAdminId
    @AdminId int
AS
SELECT * FROM MenuSet WHERE adminId = @AdminId ORDER BY pkId
GO

-- the menus under one parent that an administrator is assigned (AdminAssign)
CREATE PROCEDURE GetMenuByParentIdAndAdminId
    @parentId int, @adminId int
AS
SELECT m.* FROM menu m WHERE m.parentId = @parentId AND m.pkId IN (SELECT menuId FROM AdminAssign WHERE adminId = @adminId)
ORDER BY m.ordering DESC, m.pkId
GO

-- the menus that frame their column with an art design (it cannot be deleted while one does)
CREATE PROCEDURE GetMenuIDByArtDesignTemplateID
    @artDesignTemplateID int
AS
SELECT pkId FROM menu WHERE artDesignTemplateId = @artDesignTemplateID
GO

CREATE PROCEDURE GetTemplateType
AS
SELECT * FROM templateType ORDER BY pkId
GO

CREATE PROCEDURE DeleteLayoutTemplate
    @pkId int
AS
DELETE FROM layoutTemplate WHERE pkId = @pkId
GO

CREATE PROCEDURE DeleteLibrariesTemplate
    @pkId int
AS
DELETE FROM librariesTemplate WHERE pkId = @pkId
GO

CREATE PROCEDURE DeleteMenuSet
    @pkId int
AS
DELETE FROM MenuSet WHERE pkId = @pkId
GO

CREATE PROCEDURE DeleteArtDesignTemplate
    @pkId int
AS
DELETE FROM artDesigntemplate WHERE pkId = @pkId
GO

-- a menu with the columns and sub-menus under it (ManageMenuTree, ManageMenuItem)
CREATE PROCEDURE DeleteMenu
    @pkId int
AS
DELETE FROM bigClassDesign WHERE menuId IN (SELECT pkId FROM menu WHERE parentId = @pkId)
DELETE FROM menu WHERE parentId = @pkId
DELETE FROM bigClassDesign WHERE menuId = @pkId
DELETE FROM menu WHERE pkId = @pkId
GO

-- a column and the menu entries that show it (bigClass)
CREATE PROCEDURE DeleteBigClass
    @pkId int
AS
DELETE FROM bigClassDesign WHERE menuId IN (SELECT pkId FROM menu WHERE bigClassId = @pkId)
DELETE FROM menu WHERE bigClassId = @pkId
DELETE FROM bigClass WHERE pkId = @pkId
GO

-- articles per editor and column (manageNewsCount): published, passed and read, over a time range; a grade of 0 is
-- every grade, passed -1 every state; bigclassYn 1 keeps to one column
CREATE PROCEDURE GetNewsCount
    @gradeid int, @begintime varchar(20), @endtime varchar(20), @bigclassYn int, @bigclassId int, @passed int
AS
SELECT ISNULL(d.name, '') AS deptname, u.userName AS username, u.fullName AS fullname, ISNULL(b.name, '') AS name,
    COUNT(n.pkId) AS fbcount, SUM(CASE n.passed WHEN 1 THEN 1 ELSE 0 END) AS passedcount, SUM(ISNULL(n.click, 0)) AS clicksum
FROM news n JOIN users u ON n.usersId = u.pkId LEFT JOIN department d ON u.departmentId = d.pkId
    LEFT JOIN bigClass b ON n.bigClassId = b.pkId
WHERE (@gradeid = 0 OR u.gradeId = @gradeid)
    AND (@begintime = '' OR n.updateTime > @begintime) AND (@endtime = '' OR n.updateTime <= @endtime)
    AND (@bigclassYn = 0 OR n.bigClassId = @bigclassId) AND (@passed = -1 OR n.passed = @passed)
GROUP BY d.name, u.userName, u.fullName, b.name
ORDER BY fbcount DESC
GO

-- the columns (mode 4 menus) open to everyone, whose articles manageStaticNews may write as static pages
CREATE PROCEDURE GetMenuAndGate
    @gradeId int, @gate int
AS
SELECT m.* FROM menu m
WHERE m.modeId = 4 AND m.bigClassId > 0 AND ISNULL(m.gate, 0) = @gate AND (@gradeId = 0 OR m.gradeId <= @gradeId)
ORDER BY m.parentId, m.ordering DESC, m.pkId
GO

-- the menus of the tree under one parent, without the column entries (ManageMenuItem opens on the first channel)
CREATE PROCEDURE GetMenuTreeByParentId
    @parentId int
AS
SELECT * FROM menu WHERE parentId = @parentId AND modeId <> 4 AND ISNULL(bigClassId, 0) <> -1 ORDER BY ordering DESC, pkId
GO

-- an article written as a static page by manageStaticNews: its state, its page under news/ and when it was written
CREATE PROCEDURE UpDateNewsStatic
    @pkId int, @isStatic int, @staticUrl varchar(100), @staticTime datetime
AS
UPDATE news SET isStatic = @isStatic, staticUrl = @staticUrl, staticTime = @staticTime WHERE pkId = @pkId
GO
