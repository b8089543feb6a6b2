<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.ManageContributePostil" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>投稿批注管理</title>
</head>
<body>
    <%-- the remarks an auditor can put on a contribution (auditContribute's list); system ones cannot be changed --%>
    <form id="Form1" runat="server">
        标题：<asp:TextBox ID="txtTitle" runat="server" /> 内容：<asp:TextBox ID="txtContent" runat="server" TextMode="MultiLine" />
        <asp:Button ID="add" runat="server" Text="添 加" OnClick="add_Click" />
        <asp:DataGrid ID="adminDataGrid" runat="server" AutoGenerateColumns="false" OnItemCommand="editAdmin">
            <Columns>
                <asp:BoundColumn DataField="pkId" HeaderText="编号" />
                <asp:BoundColumn DataField="title" HeaderText="标题" />
                <asp:BoundColumn DataField="content" HeaderText="内容" />
                <asp:BoundColumn DataField="isSystem" HeaderText="系统批注" />
                <asp:TemplateColumn HeaderText="操作"><ItemTemplate>
                    <asp:LinkButton ID="btnEdit" runat="server" CommandName="Edit">编辑</asp:LinkButton>
                    <asp:LinkButton ID="btnDel" runat="server" CommandName="del" OnClientClick="return confirm('确定删除此批注吗？');">删除</asp:LinkButton>
                </ItemTemplate></asp:TemplateColumn>
            </Columns>
        </asp:DataGrid>
    </form>
</body>
</html>
