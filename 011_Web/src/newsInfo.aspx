<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.newsInfo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <link href="images/CSS/bigClass.css" rel="stylesheet" type="text/css" />
    <title></title>
</head>
<body <%= bgpic %>>
    <form id="privilio" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:PlaceHolder ID="left" runat="server" />
    </form>
</body>
</html>
