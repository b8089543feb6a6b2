<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.manageStaticPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>静态页面</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Button ID="btnUpdate" runat="server" Text="更新静态页面" OnClick="btnUpdate_Click" />
        <asp:HiddenField ID="hfidstr" runat="server" />
        <asp:HiddenField ID="hftitlestr" runat="server" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" DataKeyNames="pkId">
            <Columns>
                <asp:BoundField DataField="name" HeaderText="频道" />
                <asp:BoundField DataField="staticUrl" HeaderText="静态页面" />
                <asp:BoundField DataField="staticTime" HeaderText="更新时间" />
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
