<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Valreza.ckeditor.plugins.nsyitembeautify.nsyitembeautify" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>美化栏目</title>
</head>
<body>
    <form id="myform" runat="server">
        美工模板 <asp:DropDownList ID="d_banner" runat="server" DataTextField="name" DataValueField="pkId" />
        栏目 <asp:DropDownList ID="d_grouping" runat="server" DataTextField="name" DataValueField="pkId" />
    </form>
</body>
</html>
