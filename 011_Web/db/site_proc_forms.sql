-- Procedures of the sign-up forms (自定义表单) and the information query tables (信息查询).

-- the fields an editor can put on a form (User/SelectSignUpField, Admin_FieldView)
CREATE PROCEDURE GetAllSignUpField
AS
SELECT * FROM SignUpField ORDER BY PkId
GO

CREATE PROCEDURE GetSignUpFieldByPkId
    @PkId int
AS
SELECT * FROM SignUpField WHERE PkId = @PkId
GO

CREATE PROCEDURE GetSignUpFieldByName
    @Name varchar(100)
AS
SELECT * FROM SignUpField WHERE Name = @Name ORDER BY PkId
GO

CREATE PROCEDURE InsertSignUpField
    @PkId int, @Name varchar(50), @Type varchar(50), @Size int, @ShowName varchar(500), @ShowType varchar(250),
    @ShowValue varchar(1024), @ShowComments varchar(1024), @AllowNull int, @IsSystem int, @IsOnly int
AS
INSERT INTO SignUpField (Name, Type, Size, ShowName, ShowType, ShowValue, ShowComments, AllowNull, IsSystem, IsOnly)
VALUES (@Name, @Type, @Size, @ShowName, @ShowType, @ShowValue, @ShowComments, @AllowNull, @IsSystem, @IsOnly)
GO

CREATE PROCEDURE UpdateSignUpField
    @PkId int, @Name varchar(50), @Type varchar(50), @Size int, @ShowName varchar(500), @ShowType varchar(250),
    @ShowValue varchar(1024), @ShowComments varchar(1024), @AllowNull int, @IsSystem int, @IsOnly int
AS
UPDATE SignUpField SET Name = @Name, Type = @Type, Size = @Size, ShowName = @ShowName, ShowType = @ShowType,
    ShowValue = @ShowValue, ShowComments = @ShowComments, AllowNull = @AllowNull, IsSystem = @IsSystem, IsOnly = @IsOnly
WHERE PkId = @PkId
GO

CREATE PROCEDURE DeleteSignUpField
    @pkId int
AS
DELETE FROM SignUpField WHERE PkId = @pkId
GO

-- the fields of one form's table, in the order of its columns (User/ManageSignUp, SignUpBuild, ModifyData.SignUpTable)
CREATE PROCEDURE GetSignUpBuildFieldByTableName
    @TableName varchar(100)
AS
SELECT * FROM SignUpBuildField WHERE TableName = @TableName ORDER BY PkId
GO

CREATE PROCEDURE GetSignUpBuildField
    @PkId int
AS
SELECT * FROM SignUpBuildField WHERE PkId = @PkId
GO

CREATE PROCEDURE InsertSignUpBuildField
    @PkId int, @TableName varchar(100), @Name varchar(50), @Type varchar(50), @Size int, @ShowName varchar(500),
    @ShowType varchar(250), @ShowValue varchar(1024), @ShowComments varchar(1024), @AllowNull int, @IsSystem int,
    @IsOnly int, @IsAddMark int, @AddMarkField varchar(50)
AS
INSERT INTO SignUpBuildField (TableName, Name, Type, Size, ShowName, ShowType, ShowValue, ShowComments, AllowNull, IsSystem,
    IsOnly, IsAddMark, AddMarkField)
VALUES (@TableName, @Name, @Type, @Size, @ShowName, @ShowType, @ShowValue, @ShowComments, @AllowNull, @IsSystem,
    @IsOnly, @IsAddMark, @AddMarkField)
GO

CREATE PROCEDURE UpdateSignUpBuildField
    @PkId int, @TableName varchar(100), @Name varchar(50), @Type varchar(50), @Size int, @ShowName varchar(500),
    @ShowType varchar(250), @ShowValue varchar(1024), @ShowComments varchar(1024), @AllowNull int, @IsSystem int,
    @IsOnly int, @IsAddMark int, @AddMarkField varchar(50)
AS
UPDATE SignUpBuildField SET TableName = @TableName, Name = @Name, Type = @Type, Size = @Size, ShowName = @ShowName,
    ShowType = @ShowType, ShowValue = @ShowValue, ShowComments = @ShowComments, AllowNull = @AllowNull,
    IsSystem = @IsSystem, IsOnly = @IsOnly, IsAddMark = @IsAddMark, AddMarkField = @AddMarkField
WHERE PkId = @PkId
GO

CREATE PROCEDURE DeleteSignUpBuildFieldByPkId
    @pkId int
AS
DELETE FROM SignUpBuildField WHERE PkId = @pkId
GO

CREATE PROCEDURE DeleteSignUpBuildFieldByName
    @tableName varchar(100), @name varchar(50)
AS
DELETE FROM SignUpBuildField WHERE TableName = @tableName AND Name = @name
GO

-- the form table of a column (SignUp_<bigClassId>)
CREATE PROCEDURE GetSignUpRelationByBigClassId
    @BigClassId int
AS
SELECT * FROM SignUpRelation WHERE BigClassId = @BigClassId
GO

CREATE PROCEDURE InsertSignUpRelation
    @PkId int, @BigClassId int, @TableName varchar(100)
AS
INSERT INTO SignUpRelation (BigClassId, TableName) VALUES (@BigClassId, @TableName)
GO

CREATE PROCEDURE UpdateSignUpRelation
    @PkId int, @BigClassId int, @TableName varchar(100)
AS
UPDATE SignUpRelation SET BigClassId = @BigClassId, TableName = @TableName WHERE PkId = @PkId
GO

-- one page of a form's records, in the order they came, with the count (User/ManageSignUpTable, Excel export): the
-- table's own columns only, since the callers name each column after its field
CREATE PROCEDURE GetAllSignUpTable
    @currentPage int, @pageSize int, @tableName varchar(255), @recordCount int OUTPUT
AS
DECLARE @sql nvarchar(4000), @skip int
SET @skip = (@currentPage - 1) * @pageSize
SET @sql = N'SELECT @c = COUNT(*) FROM ' + QUOTENAME(@tableName)
EXEC sp_executesql @sql, N'@c int OUTPUT', @c = @recordCount OUTPUT
SET @sql = N'SELECT TOP (@size) * FROM ' + QUOTENAME(@tableName) + N' WHERE PkId NOT IN (SELECT TOP (@skip) PkId FROM '
    + QUOTENAME(@tableName) + N' ORDER BY PkId) ORDER BY PkId'
EXEC sp_executesql @sql, N'@size int, @skip int', @size = @pageSize, @skip = @skip
GO
