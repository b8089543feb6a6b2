<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.addlinkgroup" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>文字链接组</title>
    <script type="text/javascript">
        function delayClose() { setTimeout(function () { if (parent !== window) parent.location.reload(); else if (document.referrer) location.href = document.referrer; }, 1000); }
    </script>
</head>
<body>
    <form id="addLinkGroup" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <p>名称：<asp:TextBox ID="name" runat="server" /> <asp:CheckBox ID="isShow" runat="server" Text="显示" Checked="true" /></p>
        <p>顺序：<asp:TextBox ID="ordering" runat="server" Text="0" /> 级别：<asp:DropDownList ID="grade" runat="server" /></p>
        <asp:Button ID="add" runat="server" OnClick="add_Click" />
        <asp:Label ID="lbTip" runat="server" />
    </form>
</body>
</html>
