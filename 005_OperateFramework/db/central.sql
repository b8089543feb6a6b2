-- Central (hosting-management) database used by calderoServer, calderoClient and 005 OperateFramework:
-- sites (ApplyInfo, WebInfo), queued operations (OperateList), nodes (ServerList), site services (ServiceList),
-- database servers (DBService), backups (BackupInfo). Plain T-SQL, batches separated by GO.

CREATE TABLE ApplyInfo (
    pkId int IDENTITY(1,1) PRIMARY KEY,
    schoolName varchar(100) NULL,
    serialNO varchar(100) NULL,
    applyTime datetime NULL,
    remark varchar(200) NULL
)
GO
CREATE TABLE WebInfo (
    pkId int IDENTITY(1,1) PRIMARY KEY,
    applyID int NULL,
    schoolName varchar(100) NULL,
    serialNO varchar(100) NULL,
    domainName varchar(100) NULL,
    IP varchar(100) NULL,
    port int NULL,
    webSpace int NULL,
    destinationPath varchar(100) NULL,
    regTime datetime NULL,
    operateIP varchar(100) NULL,
    webState int NULL,
    remark varchar(100) NULL,
    sysIP varchar(100) NULL,
    sysUser varchar(100) NULL,
    sysPwd varchar(100) NULL,
    dbIP varchar(100) NULL,
    dbUser varchar(100) NULL,
    dbPwd varchar(100) NULL,
    dbName varchar(100) NULL,
    usedSpace float NULL,
    spaceStateTime datetime NULL,
    dbAdmin varchar(100) NULL,
    dbAdminPwd varchar(100) NULL,
    usedImageSpace float NULL,
    usedBackupSpace float NULL,
    dbId int NULL,
    webId int NULL
)
GO
-- Column order matters: OperateDataAccess.OperateList reads row[0..8] and row[13] (serverId).
-- operateState: 0 requested, 1 running, 2 done, -1 failed. internalState: step number, or -1 on error.
CREATE TABLE OperateList (
    pkId int IDENTITY(1,1) PRIMARY KEY,
    applyID int NULL,
    operation int NOT NULL,
    parameters varchar(2000) NULL,
    operateState int NOT NULL DEFAULT 0,
    priority int NOT NULL DEFAULT 0,
    internalState int NOT NULL DEFAULT 0,
    interRemark varchar(200) NULL,
    remark varchar(200) NULL,
    requestTime datetime NULL DEFAULT GETDATE(),
    beginTime datetime NULL,
    endTime datetime NULL,
    updateTime datetime NULL,
    serverId int NULL
)
GO
CREATE TABLE ServerList (
    pkId int IDENTITY(1,1) PRIMARY KEY,
    serverName varchar(255) NOT NULL,
    remark varchar(255) NULL,
    onUsing int NOT NULL DEFAULT 1
)
GO
-- Column order matters: OperateDataAccess.ServiceList reads row[0..7].
CREATE TABLE ServiceList (
    pkId int IDENTITY(1,1) PRIMARY KEY,
    serviceName varchar(100) NULL,
    ip varchar(100) NULL,
    webPath varchar(255) NULL,
    webPort int NULL,
    onUsing int NULL,
    serverId int NULL,
    availableSpace float NULL
)
GO
CREATE TABLE DBService (
    pkId int IDENTITY(1,1) PRIMARY KEY,
    serviceName varchar(100) NULL,
    ip varchar(100) NULL,
    dbUser varchar(100) NULL,
    dbPwd varchar(100) NULL,
    dbPort int NULL,
    onUsing int NULL
)
GO
CREATE TABLE BackupInfo (
    pkId int IDENTITY(1,1) PRIMARY KEY,
    applyID int NULL,
    name varchar(100) NULL,
    zipName varchar(100) NULL,
    fileSize float NULL,
    updateTime datetime NULL,
    state int NULL,
    remark varchar(200) NULL,
    type int NULL
)
GO
CREATE TABLE version (
    versionId varchar(50) NOT NULL
)
GO

-- Operations (OperateDataAccess)
CREATE PROCEDURE GetOperateListByForNode @serverName varchar(100)
AS
    SELECT o.* FROM OperateList o INNER JOIN ServerList s ON o.serverId = s.pkId
    WHERE s.serverName = @serverName AND o.operateState = 0
    ORDER BY o.priority DESC, o.pkId
GO
CREATE PROCEDURE GetOperateListByPkID @pkID int
AS
    SELECT * FROM OperateList WHERE pkId = @pkID
GO
CREATE PROCEDURE InsertOperateList @pkID int, @applyID int, @operation int, @parameters varchar(2000), @operateState int,
    @priority int, @internalState int, @interRemark varchar(200), @remark varchar(200), @serverId int
AS
    INSERT INTO OperateList (applyID, operation, parameters, operateState, priority, internalState, interRemark, remark, requestTime, serverId)
    VALUES (@applyID, @operation, @parameters, @operateState, @priority, @internalState, @interRemark, @remark, GETDATE(), @serverId)
GO
CREATE PROCEDURE UpdateOperateList @pkID int, @applyID int, @operation int, @parameters varchar(2000), @operateState int,
    @priority int, @internalState int, @interRemark varchar(200), @remark varchar(200), @serverId int
AS
    UPDATE OperateList SET beginTime = GETDATE() WHERE pkId = @pkID AND @operateState = 1 AND operateState <> 1
    UPDATE OperateList SET endTime = GETDATE() WHERE pkId = @pkID AND (@operateState = 2 OR @operateState = -1)
    UPDATE OperateList SET applyID = @applyID, operation = @operation, parameters = @parameters, operateState = @operateState,
        priority = @priority, internalState = @internalState, interRemark = @interRemark, remark = @remark,
        updateTime = GETDATE(), serverId = @serverId
    WHERE pkId = @pkID
GO

-- Sites
CREATE PROCEDURE GetWebInfoByApplyID @applyID int
AS
    SELECT * FROM WebInfo WHERE applyID = @applyID
GO
CREATE PROCEDURE InsertWebInfo @pkID int, @applyID int, @schoolName varchar(100), @serialNO varchar(100), @domainName varchar(100),
    @IP varchar(100), @port int, @webSpace int, @destinationPath varchar(100), @regTime datetime, @operateIP varchar(100),
    @webState int, @remark varchar(100), @sysIP varchar(100), @sysUser varchar(100), @sysPwd varchar(100), @dbIP varchar(100),
    @dbUser varchar(100), @dbPwd varchar(100), @dbName varchar(100), @usedSpace float, @spaceStateTime datetime,
    @dbAdmin varchar(100), @dbAdminPwd varchar(100), @usedImageSpace float, @usedBackupSpace float, @dbId int, @webId int
AS
    INSERT INTO WebInfo (applyID, schoolName, serialNO, domainName, IP, port, webSpace, destinationPath, regTime, operateIP,
        webState, remark, sysIP, sysUser, sysPwd, dbIP, dbUser, dbPwd, dbName, usedSpace, spaceStateTime, dbAdmin, dbAdminPwd,
        usedImageSpace, usedBackupSpace, dbId, webId)
    VALUES (@applyID, @schoolName, @serialNO, @domainName, @IP, @port, @webSpace, @destinationPath, @regTime, @operateIP,
        @webState, @remark, @sysIP, @sysUser, @sysPwd, @dbIP, @dbUser, @dbPwd, @dbName, @usedSpace, @spaceStateTime, @dbAdmin,
        @dbAdminPwd, @usedImageSpace, @usedBackupSpace, @dbId, @webId)
GO
CREATE PROCEDURE UpdateWebInfo @pkID int, @applyID int, @schoolName varchar(100), @serialNO varchar(100), @domainName varchar(100),
    @IP varchar(100), @port int, @webSpace int, @destinationPath varchar(100), @regTime datetime, @operateIP varchar(100),
    @webState int, @remark varchar(100), @sysIP varchar(100), @sysUser varchar(100), @sysPwd varchar(100), @dbIP varchar(100),
    @dbUser varchar(100), @dbPwd varchar(100), @dbName varchar(100), @usedSpace float, @spaceStateTime datetime,
    @dbAdmin varchar(100), @dbAdminPwd varchar(100), @usedImageSpace float, @usedBackupSpace float, @dbId int, @webId int
AS
    UPDATE WebInfo SET applyID = @applyID, schoolName = @schoolName, serialNO = @serialNO, domainName = @domainName, IP = @IP,
        port = @port, webSpace = @webSpace, destinationPath = @destinationPath, regTime = @regTime, operateIP = @operateIP,
        webState = @webState, remark = @remark, sysIP = @sysIP, sysUser = @sysUser, sysPwd = @sysPwd, dbIP = @dbIP,
        dbUser = @dbUser, dbPwd = @dbPwd, dbName = @dbName, usedSpace = @usedSpace, spaceStateTime = @spaceStateTime,
        dbAdmin = @dbAdmin, dbAdminPwd = @dbAdminPwd, usedImageSpace = @usedImageSpace, usedBackupSpace = @usedBackupSpace,
        dbId = @dbId, webId = @webId
    WHERE pkId = @pkID
GO
CREATE PROCEDURE DeleteApplyInfo @pkID int
AS
    DELETE FROM WebInfo WHERE applyID = @pkID
    DELETE FROM ApplyInfo WHERE pkId = @pkID
GO

-- Backups
CREATE PROCEDURE GetBackupInfoByPkId @pkID int
AS
    SELECT * FROM BackupInfo WHERE pkId = @pkID
GO
CREATE PROCEDURE InsertBackupInfo @pkID int, @applyID int, @name varchar(100), @zipName varchar(100), @fileSize float,
    @updateTime datetime, @state int, @remark varchar(200), @type int, @pkIDOut int OUTPUT
AS
    INSERT INTO BackupInfo (applyID, name, zipName, fileSize, updateTime, state, remark, type)
    VALUES (@applyID, @name, @zipName, @fileSize, @updateTime, @state, @remark, @type)
    SET @pkIDOut = SCOPE_IDENTITY()
GO
CREATE PROCEDURE UpdateBackupInfo @pkID int, @applyID int, @name varchar(100), @zipName varchar(100), @fileSize float,
    @updateTime datetime, @state int, @remark varchar(200), @type int, @pkIDOut int OUTPUT
AS
    UPDATE BackupInfo SET applyID = @applyID, name = @name, zipName = @zipName, fileSize = @fileSize, updateTime = @updateTime,
        state = @state, remark = @remark, type = @type
    WHERE pkId = @pkID
    SET @pkIDOut = @pkID
GO

-- Site services and database servers
CREATE PROCEDURE GetServiceListByPkId @pkID int
AS
    SELECT * FROM ServiceList WHERE pkId = @pkID
GO
CREATE PROCEDURE GetDBServiceListByPkId @pkID int
AS
    SELECT * FROM DBService WHERE pkId = @pkID
GO
CREATE PROCEDURE GetWebServiceListByHostName @hostName varchar(255)
AS
    SELECT c.* FROM ServiceList c INNER JOIN ServerList s ON c.serverId = s.pkId WHERE s.serverName = @hostName
GO
CREATE PROCEDURE GetWebServiceListByServiceId @serviceId int
AS
    SELECT * FROM ServiceList WHERE pkId = @serviceId
GO
CREATE PROCEDURE InsertServiceList @pkId int, @serviceName varchar(100), @ip varchar(100), @webPath varchar(255), @webPort int,
    @onUsing int, @serverId int, @availableSpace float
AS
    INSERT INTO ServiceList (serviceName, ip, webPath, webPort, onUsing, serverId, availableSpace)
    VALUES (@serviceName, @ip, @webPath, @webPort, @onUsing, @serverId, @availableSpace)
GO
CREATE PROCEDURE UpdateServiceList @pkId int, @serviceName varchar(100), @ip varchar(100), @webPath varchar(255), @webPort int,
    @onUsing int, @serverId int, @availableSpace float
AS
    UPDATE ServiceList SET serviceName = @serviceName, ip = @ip, webPath = @webPath, webPort = @webPort, onUsing = @onUsing,
        serverId = @serverId, availableSpace = @availableSpace
    WHERE pkId = @pkId
GO

-- Nodes (calderoServer ServerDAL)
CREATE PROCEDURE GetServerList
AS
    SELECT * FROM ServerList
GO
-- Registers the node or updates it; returns its pkId and how many site services it already has.
CREATE PROCEDURE UpdateServerList @serverName varchar(255), @remark varchar(255), @onUsing int
AS
    UPDATE ServerList SET remark = @remark, onUsing = @onUsing WHERE serverName = @serverName
    INSERT INTO ServerList (serverName, remark, onUsing)
        SELECT @serverName, @remark, @onUsing WHERE NOT EXISTS (SELECT pkId FROM ServerList WHERE serverName = @serverName)
    SELECT s.pkId AS serverId, (SELECT COUNT(*) FROM ServiceList c WHERE c.serverId = s.pkId) AS isExisting
    FROM ServerList s WHERE s.serverName = @serverName
GO
CREATE PROCEDURE GetServiceListByAddress @serviceName varchar(100), @ip varchar(100), @webPath varchar(255), @webPort int
AS
    SELECT * FROM ServiceList WHERE serviceName = @serviceName AND ip = @ip AND webPath = @webPath AND webPort = @webPort
GO
-- The nodes that have requested operations waiting.
CREATE PROCEDURE GetServerListByPendingOperate
AS
    SELECT DISTINCT s.serverName FROM OperateList o INNER JOIN ServerList s ON o.serverId = s.pkId WHERE o.operateState = 0
GO
CREATE PROCEDURE GetAspVersion
AS
    SELECT versionId FROM version
GO
