<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.manageUsersGroup" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>用户组管理</title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        组名：<asp:TextBox ID="groupName" runat="server" />
        说明：<asp:TextBox ID="explain" runat="server" />
        <asp:HiddenField ID="HiddenField1" runat="server" Value="0" />
        <asp:Button ID="add" runat="server" Text="添 加" OnClick="add_Click" />
        <asp:Button ID="cancel" runat="server" Text="取 消" OnClick="cancel_Click" />
        <asp:GridView ID="GroupGridView" runat="server" AutoGenerateColumns="false"
            OnRowEditing="GroupGridView_RowEditing" OnRowDeleting="GroupGridView_RowDeleting">
            <Columns>
                <asp:BoundField DataField="pkId" HeaderText="编号" />
                <asp:BoundField DataField="groupName" HeaderText="组名" />
                <asp:BoundField DataField="explain" HeaderText="说明" />
                <asp:TemplateField HeaderText="操作">
                    <ItemTemplate>
                        <a href="userGroupInfo.aspx?id=<%# Eval("pkId") %>">成员</a>
                        <a href="groupAccredit.aspx?groupId=<%# Eval("pkId") %>&amp;groupName=<%# HttpUtility.UrlEncode(Eval("groupName").ToString()) %>">授权</a>
                        <asp:LinkButton ID="edit" runat="server" CommandName="Edit">编辑</asp:LinkButton>
                        <asp:LinkButton ID="del" runat="server" CommandName="Delete" OnClientClick="return confirm('确定删除？');">删除</asp:LinkButton>
                    </ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
