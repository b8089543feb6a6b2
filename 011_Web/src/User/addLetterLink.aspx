<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.addLetterLink" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>文字链接</title>
    <script type="text/javascript">
        function delayClose() { setTimeout(function () { if (parent !== window) parent.location.reload(); else if (document.referrer) location.href = document.referrer; }, 1000); }
        function delayClose1(bigClassId, menuId) { setTimeout(function () { if (parent !== window) parent.location.reload(); else if (document.referrer) location.href = document.referrer; }, 1000); }
    </script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <p>名称：<asp:TextBox ID="name" runat="server" /> <asp:CheckBox ID="isTop" runat="server" Text="置顶" /></p>
        <p>地址：<asp:TextBox ID="url" runat="server" /></p>
        <p>级别：<asp:DropDownList ID="grade" runat="server" /></p>
        <asp:Button ID="add" runat="server" OnClick="add_Click" />
        <asp:Label ID="lbTip" runat="server" />
    </form>
</body>
</html>
