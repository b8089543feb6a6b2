<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.successContribute" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>投稿审核</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="info" runat="server" />
        <asp:Button ID="Button1" runat="server" Text="返 回" OnClick="Button1_Click" />
    </form>
</body>
</html>
