<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.manageTempMenu" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>菜单模板管理</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:DataGrid ID="gvMenu" runat="server" AutoGenerateColumns="false" OnItemCommand="gvMenu_ItemCommand">
            <Columns>
                <asp:BoundColumn DataField="pkId" HeaderText="编号" />
                <asp:BoundColumn DataField="name" HeaderText="名称" />
                <asp:BoundColumn DataField="adminId" Visible="false" />
                <asp:BoundColumn DataField="isSystem" Visible="false" />
                <asp:TemplateColumn HeaderText="操作">
                    <ItemTemplate>
                        <asp:LinkButton ID="edit" runat="server" CommandName="edit" Text="编辑" />
                        <asp:LinkButton ID="del" runat="server" CommandName="del" CommandArgument='<%# Eval("name") %>' Text="删除" />
                    </ItemTemplate>
                </asp:TemplateColumn>
            </Columns>
        </asp:DataGrid>
        <asp:Button ID="btnadd" runat="server" Text="新增菜单模板" OnClick="btnadd_Click" />
    </form>
</body>
</html>
