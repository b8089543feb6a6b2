<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.addIncludePage" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>包含页面</title>
</head>
<body>
    <form id="addFileDown" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <p>页面地址：<asp:TextBox ID="pageUrl" runat="server" /> <asp:CheckBox ID="isTop" runat="server" Text="置顶" /></p>
        <p>高度：<asp:TextBox ID="height" runat="server" Text="300" />
           <asp:CheckBox ID="iframeborder" runat="server" Text="显示边框" /> <asp:CheckBox ID="iframescroll" runat="server" Text="显示滚动条" /></p>
        <p>级别：<asp:DropDownList ID="grade" runat="server" /> 可见范围：<asp:DropDownList ID="gate" runat="server" /></p>
        <asp:Button ID="add" runat="server" OnClick="btn_Click" />
        <asp:Button ID="cancel" runat="server" Text="返 回" OnClick="btn_Click" />
    </form>
</body>
</html>
