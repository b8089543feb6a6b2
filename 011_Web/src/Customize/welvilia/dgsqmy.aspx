<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Customize.welvilia.dgsqmy" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>社情民意</title>
</head>
<body>
    <form id="form1" runat="server">
        <%-- the column listed (its pkId; 1: a new site's first column) and the page size: set here for the site that uses this page --%>
        <asp:TextBox ID="ResultValueClassId" runat="server" Visible="false" Text="1" />
        <asp:TextBox ID="ResultValuePages" runat="server" Visible="false" Text="20" />
        <asp:Repeater ID="dgRepeater" runat="server"><ItemTemplate>
            <p><a href="../../newsInfo.aspx?pkId=<%# Eval("pkId") %>" target="_blank"><%# Eval("intactTitle") %></a> <%# Eval("updateTime", "{0:yyyy-MM-dd}") %> <%# Eval("isvalid") %></p>
        </ItemTemplate></asp:Repeater>
        <asp:Label ID="showPage" runat="server" />
        <asp:Label ID="Showmessage" runat="server" Visible="false" />
    </form>
</body>
</html>
