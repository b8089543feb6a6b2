<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.AuditingReviews" %>
<%@ Register TagPrefix="uc" TagName="AuditingNav" Src="~/UserControl/AuditingNav.ascx" %>
<%@ Register TagPrefix="uc" TagName="pageNavi" Src="~/Module/Module_pageNavi.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>待审评论</title>
</head>
<body>
    <form id="Form1" runat="server">
        <uc:AuditingNav ID="AuditingNav" runat="server" />
        <%-- the articles with comments waiting; each opens its comments in manageReview.aspx --%>
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" OnRowDataBound="GridView1_RowDataBound">
            <Columns>
                <asp:TemplateField HeaderText="标题"><ItemTemplate>
                    <a href="manageReview.aspx?newsId=<%# Eval("pkid") %>" target="_blank"><%# HttpUtility.HtmlEncode(Eval("intactTitle").ToString()) %></a>
                    <asp:Label ID="IsListTitle" runat="server" Text="[列]" Visible="false" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="menuName" HeaderText="栏目" />
                <asp:BoundField DataField="fullName" HeaderText="作者" />
                <asp:BoundField DataField="updateTime" HeaderText="时间" />
            </Columns>
        </asp:GridView>
        <uc:pageNavi ID="pageNavi" runat="server" dataCtlName="GridView1" />
    </form>
</body>
</html>
