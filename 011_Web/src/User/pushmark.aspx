<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.pushmark" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>推送标记</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="labtitle" runat="server" Text="推送到：" />
        <asp:CheckBox ID="chkWeixin" runat="server" Text="微信公众号" />
        <asp:CheckBox ID="chkWeike" runat="server" Text="微课公众号" />
        <asp:Button ID="edit" runat="server" Text="确 定" OnClick="edit_Click" />
    </form>
</body>
</html>
