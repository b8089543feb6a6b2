<%@ Page Language="C#" AutoEventWireup="true" Inherits="web.newsInfoASPAPP" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>信息</title>
</head>
<body>
    <form id="frmNews" runat="server">
        <h1><asp:Label ID="lblIntactTitle" runat="server" /></h1>
        <h2><asp:Label ID="lblSubheading" runat="server" /></h2>
        <p>作者：<asp:Label ID="lblAuthor" runat="server" /> 时间：<asp:Label ID="lblUpdateTime" runat="server" /></p>
        <div><asp:Label ID="lblContent" runat="server" /></div>
        <asp:Label ID="Label2" runat="server" />
    </form>
</body>
</html>
