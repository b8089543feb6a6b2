<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.addAlbum" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>相册</title>
</head>
<body>
    <form id="addNews" runat="server">
        <p>相册名：<asp:TextBox ID="albumName" runat="server" /> <asp:CheckBox ID="isTop" runat="server" Text="置顶" /></p>
        <p>封面：<img id="pho" runat="server" src="../images/uploadfiles/nopic.jpg" alt="" />
           <input type="hidden" id="imageName" runat="server" value="../Images/uploadfiles/nopic.gif" /></p>
        <p>发布时间：<asp:TextBox ID="releasetime" runat="server" /></p>
        <p>模板：<asp:DropDownList ID="itemType" runat="server" DataTextField="name" DataValueField="pkid" />
           专题：<asp:DropDownList ID="ddlspecial" runat="server" DataTextField="name" DataValueField="pkId" />
           部门：<asp:DropDownList ID="department" runat="server" DataTextField="name" DataValueField="pkId" /></p>
        <p>可见范围：<asp:DropDownList ID="gate" runat="server">
            <asp:ListItem Value="0">无限制</asp:ListItem>
            <asp:ListItem Value="1">仅内网可见</asp:ListItem>
            <asp:ListItem Value="2">仅登录可见</asp:ListItem>
            <asp:ListItem Value="3">内网或登录可见</asp:ListItem>
        </asp:DropDownList>
           级别：<asp:DropDownList ID="grade" runat="server" DataTextField="name" DataValueField="pkId" /></p>
        <asp:Button ID="ok" runat="server" OnClick="ok_Click" />
        <asp:Button ID="cancel" runat="server" Text="返 回" OnClick="cancel_Click" />
    </form>
</body>
</html>
