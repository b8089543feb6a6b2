<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.WebResearResultCakeView" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>投票结果</title>
</head>
<body>
    <%-- the pie chart of the survey kept in the session (WebResearBigClassPkId) --%>
    <form id="form1" runat="server">
        <img src="WebResearResultCake.aspx" alt="投票结果" />
        <asp:Button ID="ViewPole" runat="server" Text="柱状图" OnClick="ViewPole_Click" />
    </form>
</body>
</html>
