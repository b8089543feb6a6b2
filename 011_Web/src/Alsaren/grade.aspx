<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.grade" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>级别管理</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        名称：<asp:TextBox ID="name" runat="server" />
        <asp:HiddenField ID="HiddenFieldGradeId" runat="server" Value="0" />
        <asp:Button ID="ok" runat="server" Text="添加" OnClick="Btn_Click" />
        <asp:Button ID="cancel" runat="server" Text="取消" OnClick="Btn_Click" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false"
            OnRowCommand="GridView1_RowCommand" OnRowDataBound="GridView1_RowDataBound">
            <Columns>
                <asp:BoundField DataField="pkId" HeaderText="编号" />
                <asp:BoundField DataField="name" HeaderText="名称" />
                <asp:TemplateField HeaderText="操作">
                    <ItemTemplate>
                        <asp:LinkButton ID="lbedit" runat="server" CommandName="edit1" CommandArgument='<%# Eval("pkId") + "&" + Eval("name") %>'>修改</asp:LinkButton>
                        <asp:LinkButton ID="lbdelete" runat="server" CommandName="del" CommandArgument='<%# Eval("pkId") + "&" + Eval("name") %>'>删除</asp:LinkButton>
                    </ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
