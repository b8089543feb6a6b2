-- Procedures of the site database that the site-hosting operations (005_OperateFramework) call on a hosted site's
-- own database.

-- OperateDataAccess.GetAspProperty (OperateBusiness.AspProperty: the row it updates, or none yet)
CREATE PROCEDURE GetAspProperty
AS
SELECT pkId, url, space, usedImagesSpace, usedBackupSpace, usedSpace, buildByAsp FROM AspProperty
GO
