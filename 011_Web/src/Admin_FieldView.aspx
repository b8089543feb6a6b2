<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_FieldView" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>报名字段</title>
</head>
<body>
    <form id="form1" runat="server">
        <p>字段名：<asp:Label ID="lbName" runat="server" /></p>
        <p>字段类型：<asp:Label ID="lbType" runat="server" /></p>
        <p>字段大小：<asp:Label ID="lbSize" runat="server" /></p>
        <p>允许为空：<asp:Label ID="lbAllowNull" runat="server" /></p>
        <p>显示名：<asp:Label ID="lbShowName" runat="server" /></p>
        <p>显示类型：<asp:Label ID="lbShowType" runat="server" /></p>
        <p>显示值：<asp:Label ID="lbShowValue" runat="server" /></p>
        <p>说明：<asp:Label ID="lbShowComments" runat="server" /></p>
        <p>系统字段：<asp:Label ID="lbIsSystem" runat="server" /></p>
        <p>唯一：<asp:Label ID="lbIsOnly" runat="server" /></p>
    </form>
</body>
</html>
