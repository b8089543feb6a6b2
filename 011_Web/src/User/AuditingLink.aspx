<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.AuditingLink" %>
<%@ Register TagPrefix="uc" TagName="pageNavi" Src="~/Module/Module_pageNavi.ascx" %>
<%@ Register TagPrefix="uc" TagName="AuditingNav" Src="~/UserControl/AuditingNav.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>待审链接</title>
</head>
<body>
    <form id="Form1" runat="server">
        <uc:AuditingNav ID="AuditingNav" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="保 存" OnClick="Btn_Click" />
        <asp:Button ID="btnPass" runat="server" Text="审核通过" OnClick="Btn_Click" />
        <asp:Button ID="btnNopass" runat="server" Text="审核不通过" OnClick="Btn_Click" />
        <asp:Label ID="lbTip" runat="server" />
        <asp:HiddenField ID="hfidstr" runat="server" />
        <asp:HiddenField ID="hftitlestr" runat="server" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowSorting="true" OnRowDataBound="GridView1_RowDataBound" OnRowCommand="GridView1_RowCommand" OnSorting="GridView1_Sorting">
            <Columns>
            <asp:TemplateField HeaderText="选择">
                <ItemTemplate><asp:CheckBox ID="cbthis" runat="server" /></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="名称" SortExpression="name">
                <ItemTemplate><%# Eval("name") %></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="栏目" SortExpression="menuName">
                <ItemTemplate><%# Eval("menuName") %></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="置顶">
                <ItemTemplate><asp:DropDownList ID="isTop" runat="server" SelectedValue='<%# Eval("isTop") %>'>
                        <asp:ListItem Value="0">否</asp:ListItem>
                        <asp:ListItem Value="1">是</asp:ListItem>
                    </asp:DropDownList></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="级别">
                <ItemTemplate><asp:DropDownList ID="gradeDrop" runat="server" DataSource='<%# dt_grade %>' DataTextField="name" DataValueField="pkId" SelectedValue='<%# Eval("gradeId") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="操作">
                <ItemTemplate><asp:LinkButton ID="edit" runat="server" CommandName="editlink" CommandArgument='<%# Eval("pkId") %>' Visible="false">编辑</asp:LinkButton> <asp:LinkButton ID="del" runat="server" CommandName="del" CommandArgument='<%# Eval("pkId") %>' Visible="false">删除</asp:LinkButton><asp:LinkButton ID="del1" runat="server" Enabled="false" Visible="false">删除</asp:LinkButton></ItemTemplate>
            </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <uc:pageNavi ID="pageNavi" runat="server" dataCtlName="GridView1" />
    </form>
</body>
</html>
