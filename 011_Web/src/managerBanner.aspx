<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.managerBanner" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>广告横幅管理</title>
</head>
<body>
    <form id="system" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:DataGrid ID="pageGrid" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:BoundColumn DataField="pkId" HeaderText="编号" />
                <asp:BoundColumn DataField="name" HeaderText="名称" />
                <asp:BoundColumn DataField="explain" HeaderText="说明" />
                <asp:BoundColumn DataField="material" HeaderText="素材" />
                <asp:BoundColumn DataField="url" HeaderText="链接" />
                <asp:TemplateColumn HeaderText="分组">
                    <ItemTemplate><asp:TextBox ID="grouping" runat="server" Text='<%# Eval("grouping") %>' Columns="3" /></ItemTemplate>
                </asp:TemplateColumn>
                <asp:BoundColumn DataField="notInRandom" Visible="false" />
                <asp:BoundColumn DataField="isSystem" Visible="false" />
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
        <asp:Button ID="ok" runat="server" Text="保存列表设置" OnClick="ok_Click" />
        <table>
            <tr><td>名称</td><td><asp:TextBox ID="bannerName" runat="server" /></td></tr>
            <tr><td>说明</td><td><asp:TextBox ID="bannerExplain" runat="server" /></td></tr>
            <tr><td>分组</td><td><asp:TextBox ID="bannerGrouping" runat="server" Text="0" /></td></tr>
            <tr><td>链接</td><td><asp:TextBox ID="bannerUrl" runat="server" /></td></tr>
            <tr><td>素材</td><td><asp:TextBox ID="bannerMaterial" runat="server" /></td></tr>
        </table>
        <asp:HiddenField ID="HiddenFieldBannerId" runat="server" Value="0" />
        <asp:Button ID="add" runat="server" Text="添 加" OnClick="add_Click" />
    </form>
</body>
</html>
