<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.success" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>操作成功</title>
</head>
<body>
    <form id="Form1" runat="server">
        <p><asp:Label ID="info" runat="server" /></p>
        <asp:Button ID="con" runat="server" Text="继续" OnClick="con_Click" />
        <asp:Button ID="retu" runat="server" Text="返回" OnClick="ret_Click" />
    </form>
</body>
</html>
