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

-- a column's (or an article's, newsId) information query: its table, conditions, result fields and format, help text
CREATE PROCEDURE InsertInfoSearch
    @pkId int OUTPUT, @MenuID int, @BigClassID int, @Condition varchar(1500), @WhereCondition varchar(1500),
    @FieldList varchar(2000), @Result varchar(2000), @TableName varchar(255), @Memo ntext, @NewsID int
AS
INSERT INTO InfoSearch (MenuID, BigClassID, Condition, WhereCondition, fieldList, Result, tableName, Memo, newsId)
VALUES (@MenuID, @BigClassID, @Condition, @WhereCondition, @FieldList, @Result, @TableName, @Memo, @NewsID)
SET @pkId = SCOPE_IDENTITY()
GO

CREATE PROCEDURE UpdateInfoSearch
    @pkId int, @MenuID int, @BigClassID int, @Condition varchar(1500), @WhereCondition varchar(1500),
    @FieldList varchar(2000), @Result varchar(2000), @TableName varchar(255), @Memo ntext, @NewsID int
AS
UPDATE InfoSearch SET MenuID = @MenuID, BigClassID = @BigClassID, Condition = @Condition, WhereCondition = @WhereCondition,
    fieldList = @FieldList, Result = @Result, tableName = @TableName, Memo = @Memo, newsId = @NewsID
WHERE pkId = @pkId
GO

CREATE PROCEDURE DeleteInfoSearch
    @BigClassID int
AS
DELETE FROM InfoSearch WHERE BigClassID = @BigClassID
GO

CREATE PROCEDURE DeleteInfoSearchByNewsId
    @NewsID int
AS
DELETE FROM InfoSearch WHERE newsId = @NewsID
GO

-- one page of an information query's own table, first rows first, with the page and row counts
-- (User/manageinfoSearch, conditionBox's field list)
CREATE PROCEDURE GetInfoList
    @TableName varchar(255), @PageSize int, @PageIndex int, @PageCount int OUTPUT, @RecordCount int OUTPUT
AS
DECLARE @sql nvarchar(4000), @skip int
SET @skip = (@PageIndex - 1) * @PageSize
SET @sql = N'SELECT @c = COUNT(*) FROM ' + QUOTENAME(@TableName)
EXEC sp_executesql @sql, N'@c int OUTPUT', @c = @RecordCount OUTPUT
SET @PageCount = (@RecordCount + @PageSize - 1) / @PageSize
SET @sql = N'SELECT TOP (@size) * FROM ' + QUOTENAME(@TableName) + N' WHERE pkId NOT IN (SELECT TOP (@skip) pkId FROM '
    + QUOTENAME(@TableName) + N' ORDER BY pkId) ORDER BY pkId'
EXEC sp_executesql @sql, N'@size int, @skip int', @size = @PageSize, @skip = @skip
GO

-- the tables the information-search import made (DataAccess.Model.DynamicTable), with the CREATE TABLE of each
CREATE PROCEDURE DynamicTableInsert
    @PkId int OUTPUT, @TableName varchar(255), @CreateTable varchar(6000)
AS
INSERT INTO DynamicTable (TableName, CreateTable) VALUES (@TableName, @CreateTable)
SET @PkId = SCOPE_IDENTITY()
GO

CREATE PROCEDURE DynamicTableUpdate
    @PkId int, @TableName varchar(255), @CreateTable varchar(6000)
AS
UPDATE DynamicTable SET TableName = @TableName, CreateTable = @CreateTable WHERE PkId = @PkId
GO

CREATE PROCEDURE DynamicTableDelete
    @PkId int
AS
DELETE FROM DynamicTable WHERE PkId = @PkId
GO

CREATE PROCEDURE DynamicTableDeleteByTableName
    @TableName varchar(255)
AS
DELETE FROM DynamicTable WHERE TableName = @TableName
GO

CREATE PROCEDURE DynamicTableSearchByPkId
    @PkId int
AS
SELECT * FROM DynamicTable WHERE PkId = @PkId
GO
