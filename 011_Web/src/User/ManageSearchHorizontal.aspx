<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.manageSearchHorizontal" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>横向搜索框</title>
</head>
<body>
    <form id="newsMange" runat="server">
        <p><asp:PlaceHolder ID="placeHead" runat="server" /></p>
        <p><a href="ManageSearchSelectBigClass.aspx?canEdit=<%= canEdit %>">选择搜索栏目</a></p>
    </form>
</body>
</html>
