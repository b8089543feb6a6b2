<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.managerAccredit" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>管理员授权</title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:CheckBoxList ID="ckbAssign" runat="server" DataTextField="name" DataValueField="pkId" RepeatColumns="4" />
        <asp:Button ID="ok" runat="server" Text="授权" OnClick="ok_Click" />
        <asp:Label ID="Label1" runat="server" />
    </form>
</body>
</html>
