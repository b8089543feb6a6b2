<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.login" %>
<%-- The administrators' entry: the sign-in itself is User/zmkm.aspx (Web.User.login), which sends an administrator
     on to manageSystem.aspx. --%>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>系统管理登录</title>
</head>
<body>
    <form id="form1" runat="server">
        <a href="../User/zmkm.aspx">登录</a>
    </form>
</body>
</html>
