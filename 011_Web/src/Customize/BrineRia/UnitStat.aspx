<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.UnitStat" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>单位发文统计</title>
</head>
<body>
    <form id="form1" runat="server">
        从 <asp:TextBox ID="txtStartDate" runat="server" /> <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtStartDate" EnableClientScript="false" ValidationExpression="\d{4}-\d{1,2}-\d{1,2}" ErrorMessage="日期格式：yyyy-mm-dd" />
        到 <asp:TextBox ID="txtEndDate" runat="server" /> <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtEndDate" EnableClientScript="false" ValidationExpression="\d{4}-\d{1,2}-\d{1,2}" ErrorMessage="日期格式：yyyy-mm-dd" />
        单位类型 <select id="DLunittype" runat="server" onchange="document.getElementById('txttype').value=this.value;document.getElementById('txtsource').value='0';">
            <option value="全部">全部</option><option value="1">1</option><option value="2">2</option><option value="3">3</option>
        </select>
        文章来源 <select id="DLarticlesource" runat="server" onchange="document.getElementById('txtsource').value=this.value;">
            <option value="0">全部单位</option>
        </select>
        <asp:TextBox ID="txttype" runat="server" Style="display:none" /><asp:TextBox ID="txtsource" runat="server" Style="display:none" />
        <asp:Button ID="Search_btn" runat="server" Text="查 询" OnClick="Search_btn_Click" />
        <asp:Button ID="btn_out" runat="server" Text="导出Excel" OnClick="btn_out_Click" />
        <table id="table_one" runat="server">
            <tr><td><asp:Label ID="Label1" runat="server" /> 发文 <asp:Label ID="news_count" runat="server" /> 篇，审核通过 <asp:Label ID="pass_count" runat="server" /> 篇</td></tr>
        </table>
        <asp:DataGrid ID="dg" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:BoundColumn DataField="bigClassName" HeaderText="所属栏目" />
                <asp:TemplateColumn HeaderText="文章标题"><ItemTemplate><%# HttpUtility.HtmlEncode(GetintactTitle(Eval("intactTitle").ToString())) %></ItemTemplate></asp:TemplateColumn>
                <asp:BoundColumn DataField="times" HeaderText="发布时间" />
                <asp:BoundColumn DataField="Author" HeaderText="作者" />
                <asp:BoundColumn DataField="UserName" HeaderText="审核人" />
                <asp:TemplateColumn HeaderText="审核通过"><ItemTemplate><%# Getpass(Convert.ToInt32(Eval("pass"))) %></ItemTemplate></asp:TemplateColumn>
            </Columns>
        </asp:DataGrid>
        <asp:Label ID="showPage" runat="server" />
        <asp:Label ID="Showmessage" runat="server" />
    </form>
</body>
</html>
