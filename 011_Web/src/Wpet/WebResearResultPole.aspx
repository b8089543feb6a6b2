<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.WebResearResultPole" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>投票结果</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:DataList ID="QuestionList" runat="server">
            <ItemTemplate><asp:Label ID="show" runat="server" /></ItemTemplate>
        </asp:DataList>
        <asp:Button ID="ViewCake" runat="server" Text="饼图" OnClick="ViewCake_Click" />
    </form>
</body>
</html>
