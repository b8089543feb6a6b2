<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Valreza.ckeditor.plugins.nsyitemmore.nsyitemmore" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>更多栏目区</title>
</head>
<body>
    <form id="myform" runat="server">
        美工模板 <asp:DropDownList ID="d_banner" runat="server" DataTextField="name" DataValueField="pkId" />
    </form>
</body>
</html>
