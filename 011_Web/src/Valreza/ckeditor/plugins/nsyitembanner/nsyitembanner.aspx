<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Valreza.ckeditor.plugins.nsyitembanner.nsyitembanner" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>横幅</title>
</head>
<body>
    <form id="myform" runat="server">
        横幅 <asp:DropDownList ID="d_banner" runat="server" DataTextField="name" DataValueField="pkId" />
        随机分组 <asp:DropDownList ID="d_grouping" runat="server" DataTextField="grouping" DataValueField="grouping" />
    </form>
</body>
</html>
