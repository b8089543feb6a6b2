<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.managesearchSelectBigClass" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>选择搜索栏目</title>
</head>
<body>
    <form id="myform" runat="server">
        <asp:ListBox ID="d_b1" runat="server" SelectionMode="Multiple" Rows="10" />
        <asp:ListBox ID="d_b2" runat="server" SelectionMode="Multiple" Rows="10" />
        <input type="hidden" id="hiddenName" runat="server" />
        <input type="hidden" id="hiddenValue" runat="server" />
        <asp:Button ID="Submit" runat="server" Text="确 定" OnClick="Submit_Click" />
    </form>
</body>
</html>
