<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.releaseMessage" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>发表留言</title>
</head>
<body>
    <form id="form1" runat="server">
        <table>
            <tr><td>主题</td><td><asp:TextBox ID="title" runat="server" /></td></tr>
            <tr><td>姓名</td><td><asp:TextBox ID="author" runat="server" /></td></tr>
            <tr><td>性别</td><td><asp:DropDownList ID="sex" runat="server"><asp:ListItem>男</asp:ListItem><asp:ListItem>女</asp:ListItem></asp:DropDownList></td></tr>
            <tr><td>联系方式</td><td><asp:TextBox ID="tel" runat="server" /></td></tr>
            <tr><td>Email</td><td><asp:TextBox ID="email" runat="server" /></td></tr>
            <tr><td>主页</td><td><asp:TextBox ID="homePage" runat="server" /></td></tr>
            <tr><td>内容</td><td><asp:TextBox ID="content" runat="server" TextMode="MultiLine" /></td></tr>
            <tr><td>保密</td><td><asp:CheckBox ID="isSecrecy" runat="server" /></td></tr>
            <tr><td>查询帐号</td><td><asp:TextBox ID="username" runat="server" /> 密码 <asp:TextBox ID="password" runat="server" TextMode="Password" /></td></tr>
        </table>
        <asp:Button ID="btnRelease" runat="server" Text="提交" OnClick="btnRelease_Click" />
        <asp:Label ID="lbTip" runat="server" />
    </form>
</body>
</html>
