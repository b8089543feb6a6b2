<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.retake" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>找回密码</title></head>
<body>
<form id="form1" runat="server">
<h2><asp:Label ID="webname" runat="server" /></h2>
<asp:Panel ID="userPanel" runat="server">用户名：<asp:TextBox ID="name" runat="server" /> <asp:Label ID="errorName" runat="server" /></asp:Panel>
<asp:Panel ID="questionPanel" runat="server" Visible="false">用户：<asp:Label ID="userLabel" runat="server" /><br />
问题：<asp:Label ID="question" runat="server" /><br />答案：<asp:TextBox ID="answer" runat="server" /> <asp:Label ID="error" runat="server" /></asp:Panel>
<asp:Panel ID="resultPanel" runat="server" Visible="false"><asp:Label ID="result" runat="server" /> <asp:Label ID="key" runat="server" /> <asp:Label ID="email" runat="server" /></asp:Panel>
<asp:Button ID="back" runat="server" Text="上一步" OnClick="back_Click" Enabled="false" />
<asp:Button ID="next" runat="server" Text="下一步" OnClick="next_Click" />
</form>
</body>
</html>
