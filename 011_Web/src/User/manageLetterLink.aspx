<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.manageLetterLink" %>
<%@ Register TagPrefix="uc" TagName="pageNavi" Src="~/Module/Module_pageNavi.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>文字链接管理</title>
</head>
<body>
    <form id="newsMange" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <p><asp:Label ID="lbpageNav" runat="server" /></p>
        <asp:Button ID="btnAdd" runat="server" Text="新 增" OnClientClick="location.href = 'addLetterLink.aspx' + location.search; return false;" />
        <asp:Button ID="btnSave" runat="server" Text="保 存" OnClick="Btn_Click" />
        <asp:Button ID="btnDel" runat="server" Text="删 除" OnClick="Btn_Click" />
        <asp:Label ID="lbTip" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
        <asp:HiddenField ID="hfidstr" runat="server" />
        <asp:HiddenField ID="hftitlestr" runat="server" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowSorting="true" OnRowDataBound="GridView1_RowDataBound" OnSorting="GridView1_Sorting">
            <Columns>
            <asp:TemplateField HeaderText="选择">
                <ItemTemplate><asp:CheckBox ID="cbthis" runat="server" /></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="pkId" HeaderText="编号" />
            <asp:TemplateField HeaderText="名称" SortExpression="name">
                <ItemTemplate><asp:HyperLink ID="name" runat="server" Text='<%# Eval("name") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="地址">
                <ItemTemplate><asp:Label ID="lbUrl" runat="server" Text='<%# Eval("url") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="排序">
                <ItemTemplate><asp:TextBox ID="Priority" runat="server" Text='<%# Eval("priority") %>' Width="40" /></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="审核">
                <ItemTemplate><asp:DropDownList ID="pass" runat="server" SelectedValue='<%# Eval("passed") %>'>
                        <asp:ListItem Value="0">待审</asp:ListItem>
                        <asp:ListItem Value="1">通过</asp:ListItem>
                        <asp:ListItem Value="2">不通过</asp:ListItem>
                    </asp:DropDownList></ItemTemplate>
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
            <asp:TemplateField HeaderText="编辑">
                <ItemTemplate><asp:HyperLink ID="edit" runat="server" Visible="false">编辑</asp:HyperLink><asp:LinkButton ID="edit1" runat="server" Enabled="false" Visible="false">编辑</asp:LinkButton></ItemTemplate>
            </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <uc:pageNavi ID="pageNavi" runat="server" dataCtlName="GridView1" />
        </ContentTemplate></asp:UpdatePanel>
    </form>
</body>
</html>
