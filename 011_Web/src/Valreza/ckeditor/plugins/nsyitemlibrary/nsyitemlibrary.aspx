<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Valreza.ckeditor.plugins.nsyitemlibrary.nsyitemlibrary" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>库模板</title>
</head>
<body>
    <form id="myform" runat="server">
        库模板 <asp:DropDownList ID="d_library" runat="server" DataTextField="name" DataValueField="pkId" />
    </form>
</body>
</html>
