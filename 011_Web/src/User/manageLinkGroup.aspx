<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.manageLinkGroup" %>
<%@ Register TagPrefix="uc" TagName="pageNavi" Src="~/Module/Module_pageNavi.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>链接组管理</title>
</head>
<body>
    <form id="newsMange" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <p><asp:Label ID="lbpageNav" runat="server" /></p>
        <asp:Button ID="btnAdd" runat="server" Text="新 增" OnClientClick="location.href = 'addlinkgroup.aspx' + location.search; return false;" />
        <asp:Button ID="btnSave" runat="server" Text="保 存" OnClick="Btn_Click" />
        <asp:Button ID="btnDel" runat="server" Text="删 除" OnClick="Btn_Click" />
        <asp:Label ID="lbTip" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
        <asp:HiddenField ID="hfidstr" runat="server" />
        <asp:HiddenField ID="hftitlestr" runat="server" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowSorting="true" OnRowDataBound="GridView1_RowDataBound" OnRowCommand="GridView1_RowCommand" OnSorting="GridView1_Sorting">
            <Columns>
            <asp:TemplateField HeaderText="选择">
                <ItemTemplate><asp:CheckBox ID="cbthis" runat="server" /></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="名称" SortExpression="name">
                <ItemTemplate><asp:LinkButton ID="name" runat="server" CommandName="editLinkGang" CommandArgument='<%# Eval("pkId") %>' Text='<%# Eval("name") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="顺序">
                <ItemTemplate><asp:TextBox ID="ordering" runat="server" Text='<%# Eval("ordering") %>' Width="40" /></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="排序">
                <ItemTemplate><asp:TextBox ID="Priority" runat="server" Text='<%# Eval("priority") %>' Width="40" /></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="显示">
                <ItemTemplate><asp:DropDownList ID="isShowDropDownList" runat="server" SelectedValue='<%# Eval("isShow") %>'>
                        <asp:ListItem Value="0">否</asp:ListItem>
                        <asp:ListItem Value="1">是</asp:ListItem>
                    </asp:DropDownList></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="级别">
                <ItemTemplate><asp:DropDownList ID="gradeDrop" runat="server" DataSource='<%# dt_grade %>' DataTextField="name" DataValueField="pkId" SelectedValue='<%# Eval("gradeId") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="编辑">
                <ItemTemplate><asp:LinkButton ID="edit" runat="server" CommandName="edit" CommandArgument='<%# Eval("pkId") %>' Visible="false">编辑</asp:LinkButton><asp:LinkButton ID="edit1" runat="server" Enabled="false" Visible="false">编辑</asp:LinkButton></ItemTemplate>
            </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <uc:pageNavi ID="pageNavi" runat="server" dataCtlName="GridView1" />
        </ContentTemplate></asp:UpdatePanel>
    </form>
</body>
</html>
