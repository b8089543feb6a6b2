<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.search" %>
<%@ Register TagPrefix="uc" TagName="AuditingNav" Src="~/UserControl/AuditingNav.ascx" %>
<%@ Register TagPrefix="uc" TagName="pageNavi" Src="~/Module/Module_pageNavi.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>站内搜索</title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <uc:AuditingNav ID="AuditingNav" runat="server" />
        <asp:DropDownList ID="ddlBigclasstype" runat="server">
            <asp:ListItem Value="news">文章</asp:ListItem>
            <asp:ListItem Value="messageboard">留言</asp:ListItem>
        </asp:DropDownList>
        <asp:DropDownList ID="SearchTypeSelectBox" runat="server">
            <asp:ListItem Value="intactTitle">标题</asp:ListItem>
            <asp:ListItem Value="content">内容</asp:ListItem>
            <asp:ListItem Value="pkId">编号</asp:ListItem>
        </asp:DropDownList>
        <asp:TextBox ID="SearchStrTextBox" runat="server" />
        <asp:Button ID="btnSerach" runat="server" Text="搜 索" OnClick="Btn_Click" />
        <asp:HiddenField ID="hfidstr" runat="server" />
        <asp:HiddenField ID="hftitlestr" runat="server" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowSorting="true" DataKeyNames="pkId"
            OnRowDataBound="GridView1_RowDataBound" OnRowCommand="GridView1_RowCommand" OnSorting="GridView1_Sorting">
            <Columns>
                <asp:BoundField DataField="pkId" HeaderText="编号" SortExpression="pkId" />
                <asp:TemplateField HeaderText="标题" SortExpression="intactTitle"><ItemTemplate>
                    <asp:HyperLink ID="intactTitle" runat="server" Visible="false" Target="_blank" NavigateUrl='<%# "../newsInfo.aspx?pkId=" + Eval("pkId") %>' Text='<%# HttpUtility.HtmlEncode(Eval("intactTitle").ToString()) %>' />
                    <asp:HyperLink ID="messageboardTitle" runat="server" Visible="false" Text='<%# HttpUtility.HtmlEncode(Eval("intactTitle").ToString()) %>' />
                    <asp:Label ID="L" runat="server" Text="[列]" Visible="false" /><asp:Label ID="D" runat="server" Text="[抄]" Visible="false" /><asp:Label ID="V" runat="server" Text="[过期]" Visible="false" />
                </ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="menuName" HeaderText="栏目" />
                <asp:BoundField DataField="updateTime" HeaderText="时间" SortExpression="updateTime" />
                <asp:TemplateField HeaderText="操作"><ItemTemplate>
                    <asp:LinkButton ID="edit" runat="server" CommandName="edit" Visible="false">编辑</asp:LinkButton><asp:LinkButton ID="edit1" runat="server" Enabled="false" Visible="false">编辑</asp:LinkButton><asp:HyperLink ID="edit2" runat="server" Visible="false">编辑</asp:HyperLink>
                    <asp:LinkButton ID="del" runat="server" CommandName="del" Visible="false" CommandArgument='<%# Eval("pkId") + "&" + Eval("code") %>'>删除</asp:LinkButton><asp:LinkButton ID="del1" runat="server" Enabled="false" Visible="false">删除</asp:LinkButton>
                </ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <uc:pageNavi ID="pageNavi" runat="server" dataCtlName="GridView1" />
    </form>
</body>
</html>
