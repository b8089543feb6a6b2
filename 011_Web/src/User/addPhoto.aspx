<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.addPhoto" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>相片</title>
</head>
<body>
    <form id="addNews" runat="server">
        <p>相片名：<asp:TextBox ID="photoName" runat="server" /> <asp:CheckBox ID="isTop" runat="server" Text="置顶" /></p>
        <p>相片：<img id="pho" runat="server" src="../images/uploadfiles/nopic.jpg" alt="" />
           <input type="hidden" id="imageName" runat="server" value="../Images/uploadfiles/nopic.gif" /></p>
        <p>说明：<asp:TextBox ID="tbDescript" runat="server" TextMode="MultiLine" /></p>
        <p>发布时间：<asp:TextBox ID="releasetime" runat="server" /></p>
        <asp:Button ID="ok" runat="server" OnClick="ok_Click" />
        <asp:Button ID="cancel" runat="server" Text="返 回" OnClick="cancel_Click" />
    </form>
</body>
</html>
