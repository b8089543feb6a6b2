<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Customize.syretec.indexStat" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>本月信息统计</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:DataGrid ID="dg" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:BoundColumn DataField="fullName" HeaderText="姓名" />
                <asp:BoundColumn DataField="newsCount" HeaderText="信息数" />
                <asp:BoundColumn DataField="passedCount" HeaderText="通过数" />
            </Columns>
        </asp:DataGrid>
    </form>
</body>
</html>
