<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.userGroupInfo" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>用户组成员</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3><asp:Label ID="groupName" runat="server" /></h3>
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:BoundField DataField="userName" HeaderText="帐号" />
                <asp:BoundField DataField="fullName" HeaderText="姓名" />
                <asp:BoundField DataField="departmentname" HeaderText="部门" />
                <asp:BoundField DataField="examine" HeaderText="允许登录" />
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
