<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.pushRecord" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>推送记录</title>
</head>
<body>
    <form id="form1" runat="server">
        标题 <asp:TextBox ID="txtTitle" runat="server" />
        从 <input type="text" id="txdStart" runat="server" /> 到 <input type="text" id="txdEnd" runat="server" />
        <asp:Button ID="btnQuery" runat="server" Text="查 询" OnClick="Btn_Click" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:BoundField DataField="intactTitle" HeaderText="标题" />
                <asp:BoundField DataField="pushTime" HeaderText="时间" />
                <asp:BoundField DataField="state" HeaderText="结果" />
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
