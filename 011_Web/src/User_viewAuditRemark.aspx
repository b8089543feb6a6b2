<%@ Page Language="C#" AutoEventWireup="true" Inherits="User_viewAuditRemark" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>审核意见</title>
</head>
<body>
    <form id="form1" runat="server">
        审核意见：<asp:Label ID="RemarkLabel" runat="server" />
    </form>
</body>
</html>
