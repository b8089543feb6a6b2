<%@ Page Language="C#" AutoEventWireup="true"  Inherits="Web.Alsaren.Wpbak.showInfo" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>备份包信息</title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="info" runat="server" />
    </form>
</body>
</html>
