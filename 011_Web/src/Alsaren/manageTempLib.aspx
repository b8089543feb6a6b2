<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.manageTempLib" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>库模板管理</title>
</head>
<body>
    <form id="manage" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:HyperLink ID="HyperLink1" runat="server" NavigateUrl="../pageLayoutTemplate.aspx?type=3" Text="新增库模板" />
        <asp:DataGrid ID="pageGrid" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:BoundColumn DataField="pkId" HeaderText="编号" />
                <asp:BoundColumn DataField="name" HeaderText="名称" />
                <asp:BoundColumn DataField="name" Visible="false" />
                <asp:TemplateColumn Visible="false"><ItemTemplate></ItemTemplate></asp:TemplateColumn>
                <asp:BoundColumn DataField="adminId" Visible="false" />
                <asp:TemplateColumn HeaderText="操作">
                    <ItemTemplate>
                        <asp:LinkButton ID="edit" runat="server" CommandName="edit" Text="编辑" />
                        <asp:LinkButton ID="dell" runat="server" CommandName="del1" CommandArgument='<%# Eval("name") %>' Text="删除" />
                        <asp:LinkButton ID="copy" runat="server" CommandName="copy1" Text="复制" />
                    </ItemTemplate>
                </asp:TemplateColumn>
            </Columns>
        </asp:DataGrid>
        <asp:Button ID="Button1" runat="server" Text="新增" OnClick="Button1_ServerClick" />
    </form>
</body>
</html>
