<%@ Page Language="C#" AutoEventWireup="true"  Inherits="Web.Alsaren.Wpbak.down" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>下载备份</title>
</head>
<body>
    <form id="Form1" runat="server">
    </form>
</body>
</html>
