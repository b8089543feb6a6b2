-- What a new install's site database holds for the site's start (Global.asax.cs Application_Start), after site.sql.

-- a new install is a main site with the plain flag "0" in buildByAsp (not yet the encrypted flag|company|serial),
-- which calderoFunctionControle.IsStandAlone reads at start
INSERT INTO AspProperty (url, space, usedImagesSpace, usedBackupSpace, usedSpace, buildByAsp) VALUES ('', 0, 0, 0, 0, '0')
GO
