<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.manageWebResearOptions" %>
<%@ Register TagPrefix="uc" TagName="pageNavi" Src="~/Module/Module_pageNavi.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>问卷选项管理</title>
</head>
<body>
    <%-- manageWebResearOptions.aspx?pkId={question}&menuId=&researId=&bigClassPkId=&type= --%>
    <form id="newsMange" runat="server">
        <asp:Label ID="lbpageNav" runat="server" />
        <asp:Button ID="BackToQuestion" runat="server" Text="返回问题" OnClick="BackToQuestion_Click" />
        <input type="button" id="btnAdd" runat="server" value="添加选项" onclick="window.open('addWebResearOption.aspx?questionId=' + location.search.substring(1).replace(/^pkId=/, ''), 'addWebResearOption')" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" OnRowDataBound="GridView1_RowDataBound" OnRowCommand="GridView1_RowCommand">
            <Columns>
                <asp:TemplateField HeaderText="选项"><ItemTemplate><asp:Label ID="optionsName" runat="server" Text='<%# Eval("optionsName") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="输入框"><ItemTemplate><asp:Label ID="IsTextBox" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="图片"><ItemTemplate><asp:Label ID="isPic" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="counter" HeaderText="票数" />
                <asp:TemplateField HeaderText="操作"><ItemTemplate>
                    <asp:HyperLink ID="edit" runat="server" Visible="false" Target="_blank">编辑</asp:HyperLink><asp:LinkButton ID="edit1" runat="server" Enabled="false" Visible="false">编辑</asp:LinkButton>
                    <asp:LinkButton ID="del" runat="server" Visible="false" CommandName="del" CommandArgument='<%# Eval("pkId") + "&" + Eval("txtName") %>' OnClientClick="return confirm('确定删除此选项吗？');">删除</asp:LinkButton><asp:LinkButton ID="del1" runat="server" Enabled="false" Visible="false">删除</asp:LinkButton>
                </ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <uc:pageNavi ID="pageNavi" runat="server" dataCtlName="GridView1" />
    </form>
</body>
</html>
