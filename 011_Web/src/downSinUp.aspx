<%@ Page Language="C#" AutoEventWireup="true" Inherits="User_DownSinUp" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>下载</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HyperLink ID="hyDown" runat="server" />
    </form>
</body>
</html>
