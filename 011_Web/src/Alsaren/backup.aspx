<%@ Page Language="C#" AutoEventWireup="true"  Inherits="Web.Alsaren.ShareBackup" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>共享模板</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lbShareBackup" runat="server" />
    </form>
</body>
</html>
