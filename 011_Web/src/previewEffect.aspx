<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="Web.previewEffect" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <link href="images/CSS/bigClass.css" rel="stylesheet" type="text/css" />
    <title>效果预览</title>
</head>
<body <%= bgpic %>>
    <form id="Form1" runat="server">
        <asp:Label ID="explain" runat="server" />
        <asp:PlaceHolder ID="left" runat="server" />
    </form>
</body>
</html>
