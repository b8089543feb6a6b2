<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Customize.torsanex.iframe" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
