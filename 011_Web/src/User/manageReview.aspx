<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.manageReview" %>
<%@ Register TagPrefix="uc" TagName="pageNavi" Src="~/Module/Module_pageNavi.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>评论管理</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" OnRowCommand="GridView1_RowCommand">
            <Columns>
                <asp:BoundField DataField="name" HeaderText="评论人" />
                <asp:BoundField DataField="content" HeaderText="内容" />
                <asp:BoundField DataField="updateTime" HeaderText="时间" />
                <asp:BoundField DataField="ipAddress" HeaderText="IP" />
                <asp:TemplateField HeaderText="审核"><ItemTemplate>
                    <asp:DropDownList ID="pass" runat="server" SelectedValue='<%# Eval("passed").ToString() %>'>
                        <asp:ListItem Value="0">未审核</asp:ListItem><asp:ListItem Value="1">通过</asp:ListItem><asp:ListItem Value="2">不通过</asp:ListItem>
                    </asp:DropDownList>
                    <asp:LinkButton ID="saveCheck" runat="server" CommandName="saveCheck" CommandArgument='<%# Eval("pkId") %>'>保存</asp:LinkButton></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="操作"><ItemTemplate>
                    <asp:LinkButton ID="editt" runat="server" CommandName="editt" CommandArgument='<%# Eval("pkId") + "&" + Eval("content") %>'>编辑</asp:LinkButton>
                    <asp:LinkButton ID="del" runat="server" CommandName="del" CommandArgument='<%# Eval("pkId") + "&" + Eval("content") %>' OnClientClick="return confirm('确定删除此评论吗？');">删除</asp:LinkButton></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <uc:pageNavi ID="pageNavi" runat="server" dataCtlName="GridView1" />
        <asp:TextBox ID="content" runat="server" TextMode="MultiLine" />
        <asp:Button ID="save" runat="server" Text="保存" Enabled="false" OnClick="save_Click" />
    </form>
</body>
</html>
