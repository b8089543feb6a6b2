-- The second, "ASP app" database (ApplicationConfiguration.DsnASP, appSettings connectionStringASP): the public
-- articles the site's editors write for the ASP front end (User/PublicNews, manageASPAPP, newsInfoASPAPP.aspx), with
-- the procedures GetData and ModifyData call on it. Plain T-SQL, batches separated by GO.

-- ModifyData.NewsASPAPP binds it by position
CREATE TABLE PublicNews (
    pkID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    intactTitle varchar(100) NULL,
    subheading varchar(100) NULL,
    useListTitle int NULL,
    isTop int NULL,
    content text NULL,
    editor varchar(100) NULL,
    updateTime datetime NULL,
    updateIP varchar(100) NULL,
    passed int NULL,
    Author varchar(100) NULL,
    AuthorMail varchar(100) NULL,
    CopyFrom varchar(100) NULL,
    copyFromLink varchar(100) NULL,
    about varchar(100) NULL
)
GO

CREATE PROCEDURE InsertPublicNews
    @pkID int, @intactTitle varchar(100), @subheading varchar(100), @useListTitle int, @isTop int, @content text,
    @editor varchar(100), @updateTime datetime, @updateIP varchar(100), @passed int, @Author varchar(100),
    @AuthorMail varchar(100), @CopyFrom varchar(100), @copyFromLink varchar(100), @about varchar(100)
AS
INSERT INTO PublicNews (intactTitle, subheading, useListTitle, isTop, content, editor, updateTime, updateIP, passed,
    Author, AuthorMail, CopyFrom, copyFromLink, about)
VALUES (@intactTitle, @subheading, @useListTitle, @isTop, @content, @editor, @updateTime, @updateIP, @passed,
    @Author, @AuthorMail, @CopyFrom, @copyFromLink, @about)
GO

CREATE PROCEDURE UpdatePublicNews
    @pkID int, @intactTitle varchar(100), @subheading varchar(100), @useListTitle int, @isTop int, @content text,
    @editor varchar(100), @updateTime datetime, @updateIP varchar(100), @passed int, @Author varchar(100),
    @AuthorMail varchar(100), @CopyFrom varchar(100), @copyFromLink varchar(100), @about varchar(100)
AS
UPDATE PublicNews SET intactTitle = @intactTitle, subheading = @subheading, useListTitle = @useListTitle, isTop = @isTop,
    content = @content, editor = @editor, updateTime = @updateTime, updateIP = @updateIP, passed = @passed,
    Author = @Author, AuthorMail = @AuthorMail, CopyFrom = @CopyFrom, copyFromLink = @copyFromLink, about = @about
WHERE pkID = @pkID
GO

CREATE PROCEDURE DeletePublicNews
    @pkId int
AS
DELETE FROM PublicNews WHERE pkID = @pkId
GO

CREATE PROCEDURE GetPublicNewsByPkId
    @pkId int
AS
SELECT * FROM PublicNews WHERE pkID = @pkId
GO

-- one page (PageIndex from 1) of "SELECT fields FROM TableName WHERE sqlCondition ORDER BY orderDESC", with the
-- number of rows and of pages; the caller's texts are part of the statement
CREATE PROCEDURE GetPageDataByUserDefine
    @fields varchar(500), @TableName varchar(100), @sqlCondition varchar(1000), @orderDESC varchar(100),
    @orderASC varchar(100), @PageIndex int, @PageSize int, @PageCount int OUTPUT, @RecordCount int OUTPUT
AS
DECLARE @sql nvarchar(4000), @first int, @last int
SET @first = (@PageIndex - 1) * @PageSize
SET @last = @PageIndex * @PageSize
SET @sql = N'SELECT @n = COUNT(*) FROM ' + @TableName + N' WHERE ' + @sqlCondition
EXEC sp_executesql @sql, N'@n int OUTPUT', @n = @RecordCount OUTPUT
SET @PageCount = (@RecordCount + @PageSize - 1) / @PageSize
SET @sql = N'SELECT * FROM (SELECT ' + @fields + N', ROW_NUMBER() OVER (ORDER BY ' + @orderDESC + N') AS rowNo FROM '
    + @TableName + N' WHERE ' + @sqlCondition + N') t WHERE rowNo > @first AND rowNo <= @last ORDER BY rowNo'
EXEC sp_executesql @sql, N'@first int, @last int', @first = @first, @last = @last
GO
