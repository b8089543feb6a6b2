<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.manageSiteContribute" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>子站投稿审核</title>
    <script type="text/javascript">
        function openViewWin(pkId) { window.open("../User_viewSiteAuditRemark.aspx?pkId=" + pkId); }
    </script>
</head>
<body>
    <%-- manageSiteContribute.aspx?bigClassId=&menuId=: the contributions the sub-sites sent (Service/Contribute.asmx) --%>
    <form id="form1" runat="server">
        <asp:Label ID="lbNav" runat="server" />
        状态 <asp:DropDownList ID="StateDropDownList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="StateDropDownList_SelectedIndexChanged">
            <asp:ListItem Value="0">未审核</asp:ListItem><asp:ListItem Value="1">审核通过</asp:ListItem><asp:ListItem Value="2">审核未通过</asp:ListItem>
        </asp:DropDownList>
        <asp:DataGrid ID="newsGrid" runat="server" AutoGenerateColumns="false" OnItemCommand="newsGrid_ItemCommand">
            <Columns>
                <asp:BoundColumn DataField="pkId" HeaderText="编号" />
                <asp:TemplateColumn HeaderText="标题"><ItemTemplate>
                    <asp:HyperLink ID="intactTitle" runat="server" Text='<%# Eval("intactTitle") %>' /></ItemTemplate></asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="投稿栏目"><ItemTemplate><asp:Label ID="lbBCName" runat="server" /></ItemTemplate></asp:TemplateColumn>
                <asp:BoundColumn DataField="userName" HeaderText="投稿人" />
                <asp:BoundColumn DataField="CopyFrom" HeaderText="来源" />
                <asp:BoundColumn DataField="updateTime" HeaderText="时间" />
                <asp:TemplateColumn HeaderText="状态"><ItemTemplate>
                    <asp:Label ID="LabelState" runat="server" />
                    <asp:LinkButton ID="audit" runat="server" CommandName="audit">审核</asp:LinkButton>
                    <asp:LinkButton ID="edit" runat="server" CommandName="edit">编辑</asp:LinkButton>
                    <asp:LinkButton ID="view" runat="server">批注</asp:LinkButton></ItemTemplate></asp:TemplateColumn>
                <asp:BoundColumn DataField="state" HeaderText="state" />
                <asp:BoundColumn DataField="bigClassId" HeaderText="bigClassId" />
            </Columns>
        </asp:DataGrid>
        <asp:Label ID="showPage" runat="server" />
    </form>
</body>
</html>
