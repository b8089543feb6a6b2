<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.manageMain" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>待审核信息</title>
</head>
<body>
    <form id="Form1" runat="server"></form>
</body>
</html>
