-- Stored procedures of the shared web layer (runs after site.sql, which holds their tables).

-- Alsaren/addIP: one intranet range (ModifyData.LockIp, GetData.LockIpByPkId)
CREATE PROCEDURE GetLockIpByPkId
    @pkId int
AS
    SELECT * FROM lockIp WHERE pkId = @pkId
GO

CREATE PROCEDURE InsertLockIp
    @pkId int, @ip1 float, @ip2 float, @sip1 varchar(50), @sip2 varchar(50), @ipString1 varchar(100), @ipString2 varchar(100)
AS
    INSERT INTO lockIp (ip1, ip2, sip1, sip2, ipString1, ipString2) VALUES (@ip1, @ip2, @sip1, @sip2, @ipString1, @ipString2)
GO
