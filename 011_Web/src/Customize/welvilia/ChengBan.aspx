<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Customize.welvilia.ChengBan" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>承办单</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <table>
            <tr><td>编号</td><td><asp:Label ID="lbpkId" runat="server" /></td><td>时间</td><td><asp:Label ID="lbtime" runat="server" /></td></tr>
            <tr><td>类别</td><td colspan="3"><asp:Label ID="lbtype" runat="server" /></td></tr>
            <tr><td>姓名</td><td><asp:Label ID="lbname" runat="server" /></td><td>性别</td><td><asp:Label ID="lbsex" runat="server" /></td></tr>
            <tr><td>Email</td><td><asp:Label ID="lbemail" runat="server" /></td><td>电话</td><td><asp:Label ID="lbtel" runat="server" /></td></tr>
            <tr><td>主题</td><td colspan="3"><asp:Label ID="lbtitle" runat="server" /></td></tr>
            <tr><td>内容</td><td colspan="3"><asp:Label ID="lbcontent" runat="server" /></td></tr>
        </table>
    </form>
</body>
</html>
