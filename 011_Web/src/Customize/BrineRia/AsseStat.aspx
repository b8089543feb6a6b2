<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.AsseStat" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>审核人发文统计</title>
</head>
<body>
    <form id="form1" runat="server">
        从 <asp:TextBox ID="txtStartDate" runat="server" /> <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtStartDate" EnableClientScript="false" ValidationExpression="\d{4}-\d{1,2}-\d{1,2}" ErrorMessage="日期格式：yyyy-mm-dd" />
        到 <asp:TextBox ID="txtEndDate" runat="server" /> <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtEndDate" EnableClientScript="false" ValidationExpression="\d{4}-\d{1,2}-\d{1,2}" ErrorMessage="日期格式：yyyy-mm-dd" />
        审核人 <asp:DropDownList ID="dp_ass" runat="server" DataTextField="userName" DataValueField="userName" />
        <asp:Button ID="btn_Search" runat="server" Text="查 询" OnClick="btn_Search_Click" />
        <asp:Button ID="btn_out" runat="server" Text="导出Excel" OnClick="btn_out_Click" />
        <table id="tab_one" runat="server">
            <tr><td>共 <asp:Label ID="unit_count" runat="server" /> 篇</td></tr>
        </table>
        <asp:DataGrid ID="dg" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:BoundColumn DataField="bigClassName" HeaderText="所属栏目" />
                <asp:TemplateColumn HeaderText="文章标题"><ItemTemplate><%# HttpUtility.HtmlEncode(GetintactTitle(Eval("intactTitle").ToString())) %></ItemTemplate></asp:TemplateColumn>
                <asp:BoundColumn DataField="times" HeaderText="发布时间" />
                <asp:BoundColumn DataField="Author" HeaderText="作者" />
                <asp:TemplateColumn HeaderText="作者单位"><ItemTemplate><%# HttpUtility.HtmlEncode(GetUnitName(Eval("UnitId").ToString())) %></ItemTemplate></asp:TemplateColumn>
                <asp:BoundColumn DataField="UserName" HeaderText="审核人" />
                <asp:TemplateColumn HeaderText="审核通过"><ItemTemplate><%# Getpass(Convert.ToInt32(Eval("pass"))) %></ItemTemplate></asp:TemplateColumn>
            </Columns>
        </asp:DataGrid>
        <asp:Label ID="showPage" runat="server" />
        <asp:Label ID="Showmessage" runat="server" />
    </form>
</body>
</html>
