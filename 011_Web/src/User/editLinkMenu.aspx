<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.editLinkMenu" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>链接菜单</title>
</head>
<body>
    <form id="form1" runat="server">
        <p>名称：<asp:TextBox ID="title" runat="server" /></p>
        <p>地址：<asp:TextBox ID="link" runat="server" /></p>
        <asp:Button ID="Button1" runat="server" Text="保 存" OnClick="Button1_Click" />
    </form>
</body>
</html>
