<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.addInfoSearch" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>信息查询(列表)</title>
</head>
<body>
    <form id="addNews" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <table>
            <tr><td>标题</td><td><asp:TextBox ID="intactTitle" runat="server" /> <asp:CheckBox ID="isTop" runat="server" Text="置顶" /></td></tr>
            <tr><td>标题链接</td><td><asp:TextBox ID="txtZDYUrl" runat="server" /> <asp:CheckBox ID="useListTitle" runat="server" Text="使用标题链接" /></td></tr>
            <tr><td>发布时间</td><td><asp:TextBox ID="releasetime" runat="server" /></td></tr>
            <tr><td>点击数</td><td><asp:TextBox ID="defaultClick" runat="server" /></td></tr>
            <tr><td>内容页模板</td><td><asp:DropDownList ID="itemType" runat="server" DataTextField="name" DataValueField="pkId" /></td></tr>
            <tr><td>主题分类</td><td><asp:DropDownList ID="ddlspecial" runat="server" DataTextField="name" DataValueField="pkId" /></td></tr>
            <tr><td>部门</td><td><asp:DropDownList ID="department" runat="server" DataTextField="name" DataValueField="pkId" /></td></tr>
            <tr><td>访问限制</td><td><asp:DropDownList ID="gate" runat="server">
                <asp:ListItem Value="0">无限制</asp:ListItem>
                <asp:ListItem Value="1">仅内网可见</asp:ListItem>
                <asp:ListItem Value="2">仅登录可见</asp:ListItem>
                <asp:ListItem Value="3">内网或登录可见</asp:ListItem>
            </asp:DropDownList></td></tr>
            <tr><td>发布平台</td><td><asp:DropDownList ID="grade" runat="server" DataTextField="name" DataValueField="pkId" /></td></tr>
        </table>
        <asp:Button ID="ok" runat="server" Text="添 加" OnClick="ok_Click" />
        <asp:Button ID="cancel" runat="server" Text="返 回" OnClick="cancel_Click" CausesValidation="false" />
    </form>
</body>
</html>
