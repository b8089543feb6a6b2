<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.myDraft" %>
<%@ Register TagPrefix="uc" TagName="AuditingNav" Src="~/UserControl/AuditingNav.ascx" %>
<%@ Register TagPrefix="uc" TagName="pageNavi" Src="~/Module/Module_pageNavi.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>我的草稿</title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <uc:AuditingNav ID="AuditingNav" runat="server" />
        <asp:Button ID="btnDel" runat="server" Text="删除" OnClick="btnDel_Click" />
        <asp:HiddenField ID="hfidstr" runat="server" />
        <asp:HiddenField ID="hftitlestr" runat="server" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowSorting="true" DataKeyNames="pkId"
            OnRowDataBound="GridView1_RowDataBound" OnRowCommand="GridView1_RowCommand" OnSorting="GridView1_Sorting">
            <Columns>
                <asp:BoundField DataField="pkId" HeaderText="编号" SortExpression="pkId" />
                <asp:TemplateField HeaderText="标题" SortExpression="intactTitle"><ItemTemplate>
                    <span class="title"><%# HttpUtility.HtmlEncode(Eval("intactTitle").ToString()) %></span>
                    <asp:Label ID="L" runat="server" Text="[列]" Visible="false" /><asp:Label ID="D" runat="server" Text="[抄]" Visible="false" />
                </ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="menuName" HeaderText="栏目" />
                <asp:BoundField DataField="updateTime" HeaderText="时间" SortExpression="updateTime" />
                <asp:TemplateField HeaderText="操作"><ItemTemplate>
                    <asp:LinkButton ID="edit" runat="server" CommandName="edit" CommandArgument='<%# Eval("pkId") + "&" + Eval("code") + "&" + Eval("bigClassId") + "&" + Eval("sourceMenuId") %>'>编辑</asp:LinkButton>
                </ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <uc:pageNavi ID="pageNavi" runat="server" dataCtlName="GridView1" />
    </form>
</body>
</html>
