<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.manageResear" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>网站调查管理</title>
</head>
<body>
    <%-- manageResear.aspx?type={column}&menuId=: the column's one poll: its subject and its options --%>
    <form id="newsMange" runat="server">
        <asp:Label ID="lbpageNav" runat="server" />
        调查主题：<asp:TextBox ID="title" runat="server" /> <asp:Button ID="add" runat="server" Text="保存主题" OnClick="Btn_Click" />
        <asp:Label ID="lbMsg" runat="server" />
        <br />选项：<asp:TextBox ID="name" runat="server" /> <asp:Button ID="ok" runat="server" Text="添 加" OnClick="Btn_Click" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" OnRowDataBound="GridView1_RowDataBound" OnRowCommand="GridView1_RowCommand">
            <Columns>
                <asp:BoundField DataField="name" HeaderText="选项" />
                <asp:BoundField DataField="counter" HeaderText="票数" />
                <asp:TemplateField HeaderText="操作"><ItemTemplate>
                    <asp:LinkButton ID="edit" runat="server" Visible="false" CommandName="editt" CommandArgument='<%# Eval("pkId") + "&" + Eval("name") %>'>编辑</asp:LinkButton><asp:LinkButton ID="edit1" runat="server" Enabled="false" Visible="false">编辑</asp:LinkButton>
                    <asp:LinkButton ID="del" runat="server" Visible="false" CommandName="del" CommandArgument='<%# Eval("pkId") + "&" + Eval("name") %>' OnClientClick="return confirm('确定删除此选项吗？');">删除</asp:LinkButton><asp:LinkButton ID="del1" runat="server" Enabled="false" Visible="false">删除</asp:LinkButton>
                </ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
