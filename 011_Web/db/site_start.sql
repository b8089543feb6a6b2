-- What a new install's site database holds for the site's start (Global.asax.cs Application_Start), after site.sql.

-- a new install is a main site with the plain flag "0" in buildByAsp (not yet the encrypted flag|company|serial),
-- which calderoFunctionControle.IsStandAlone reads at start
INSERT INTO AspProperty (url, space, usedImagesSpace, usedBackupSpace, usedSpace, buildByAsp) VALUES ('', 0, 0, 0, 0, '0')
GO

-- site structure (struct): the kinds of menu entry (menu.modeId; manageMenuEditor's 类别 shows these names) and the
-- first browse level (grade 1, a visitor's GradeId), which every menu's join to mode and grade needs
INSERT INTO mode (name) VALUES ('单栏目')
INSERT INTO mode (name) VALUES ('一级栏目')
INSERT INTO mode (name) VALUES ('网址')
INSERT INTO mode (name) VALUES ('多栏目')
INSERT INTO grade (name) VALUES ('普通')
GO

-- site structure (struct): menu pages may be written as static pages (Config.IsStatic 1: Alsaren/manageStaticPage
-- shows its create button; 2 would also link articles to their static pages)
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('static', 'IsStatic', '1', 1, '')
GO
