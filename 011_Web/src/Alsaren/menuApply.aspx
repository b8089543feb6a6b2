<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.menuApply" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>模板应用</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:BoundField DataField="pkid" HeaderText="编号" />
                <asp:BoundField DataField="name" HeaderText="菜单名" />
            </Columns>
        </asp:GridView>
        <asp:Label ID="lbTs" runat="server" Visible="false" Text="只列出前10项。" />
    </form>
</body>
</html>
