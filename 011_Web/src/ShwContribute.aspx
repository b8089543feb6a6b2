<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.ShwContribute" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>投稿预览</title>
</head>
<body>
    <%-- ShwContribute.aspx?pkId=: one contribution as it would read --%>
    <form id="form1" runat="server">
        <h1><asp:Label ID="TitleLabel" runat="server" /></h1>
        <asp:Label ID="ContentLabel" runat="server" />
    </form>
</body>
</html>
