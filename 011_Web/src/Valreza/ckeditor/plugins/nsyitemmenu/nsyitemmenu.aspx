<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Valreza.ckeditor.plugins.nsyitemmenu.nsyitemmenu" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>菜单</title>
</head>
<body>
    <form id="myform" runat="server">
        菜单模板 <asp:DropDownList ID="menuset" runat="server" DataTextField="name" DataValueField="pkId" />
    </form>
</body>
</html>
