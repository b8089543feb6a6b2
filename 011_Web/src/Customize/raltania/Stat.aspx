<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Customize.raltania.Stat" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>信息统计</title>
</head>
<body>
    <form id="form1" runat="server">
        开始日期 <asp:TextBox ID="txtStartDate" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtStartDate" ValidationExpression="\d{4}-\d{1,2}-\d{1,2}" ErrorMessage="日期格式：yyyy-MM-dd" />
        结束日期 <asp:TextBox ID="txtEndDate" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtEndDate" ValidationExpression="\d{4}-\d{1,2}-\d{1,2}" ErrorMessage="日期格式：yyyy-MM-dd" />
        姓名 <asp:TextBox ID="Username" runat="server" />
        <asp:ListBox ID="SelectSourceList" runat="server" SelectionMode="Multiple" />
        <asp:ListBox ID="SelectDestinationList" runat="server" SelectionMode="Multiple" />
        <asp:TextBox ID="ResultValueList" runat="server" style="display:none" />
        <asp:Button ID="ResultClientButton" runat="server" Text="选择栏目" OnClientClick="return false;" />
        <asp:Button ID="Button2" runat="server" Text="统计" OnClick="Search_Click" />
        <asp:DataGrid ID="dg" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:BoundColumn DataField="fullName" HeaderText="姓名" />
                <asp:BoundColumn DataField="newsCount" HeaderText="信息数" />
                <asp:BoundColumn DataField="passedCount" HeaderText="通过数" />
            </Columns>
        </asp:DataGrid>
        <asp:Label ID="Showmessage" runat="server" />
        <asp:Label ID="showPage" runat="server" />
        人数 <asp:Label ID="user_count" runat="server" /> 信息 <asp:Label ID="news_count" runat="server" /> 通过 <asp:Label ID="passed_count" runat="server" />
    </form>
</body>
</html>
