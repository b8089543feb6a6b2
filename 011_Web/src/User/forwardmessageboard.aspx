<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.forwardmessageboard" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>转发留言</title>
</head>
<body>
    <form id="myform" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <%-- the editors it goes to, as "userName@fullName|" each --%>
        <input type="hidden" id="selectedTxt" runat="server" />
        <table>
            <tr><td>留言人</td><td><asp:TextBox ID="AuthorTextBox" runat="server" /> <asp:TextBox ID="name" runat="server" /></td></tr>
            <tr><td>性别</td><td><asp:RadioButtonList ID="Sex" runat="server" RepeatDirection="Horizontal"><asp:ListItem>男</asp:ListItem><asp:ListItem>女</asp:ListItem></asp:RadioButtonList></td></tr>
            <tr><td>联系方式</td><td><asp:TextBox ID="TelTextBox" runat="server" /></td></tr>
            <tr><td>Email</td><td><asp:TextBox ID="EmailTextBox" runat="server" /></td></tr>
            <tr><td>主页</td><td><asp:TextBox ID="HomePageTextBox" runat="server" /></td></tr>
            <tr><td>级别</td><td><asp:DropDownList ID="grade" runat="server" DataTextField="name" DataValueField="pkId" /></td></tr>
            <tr><td>可见范围</td><td><asp:DropDownList ID="gate" runat="server">
                <asp:ListItem Value="0">无限制</asp:ListItem><asp:ListItem Value="1">仅内网可见</asp:ListItem><asp:ListItem Value="2">仅登录可见</asp:ListItem><asp:ListItem Value="3">内网或登录可见</asp:ListItem>
            </asp:DropDownList> <asp:CheckBox ID="isTop" runat="server" Text="置顶" /></td></tr>
            <tr><td colspan="2"><asp:Label ID="IpLabel" runat="server" /></td></tr>
            <tr><td>主题</td><td><asp:TextBox ID="TitleTextBox" runat="server" /></td></tr>
            <tr><td>内容</td><td><asp:TextBox ID="ContentTextBox" runat="server" TextMode="MultiLine" /></td></tr>
            <tr><td>保密</td><td><asp:CheckBox ID="IsSecrecy" runat="server" /></td></tr>
        </table>
        <asp:Panel ID="RePanel" runat="server" Visible="false">回复：<asp:TextBox ID="ReContentTextBox" runat="server" TextMode="MultiLine" /></asp:Panel>
        <asp:Button ID="Save" runat="server" Text="转发" OnClick="Save_Click" />
    </form>
</body>
</html>
