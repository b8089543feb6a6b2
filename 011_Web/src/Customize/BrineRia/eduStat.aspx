<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.eduStat" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>单位新闻统计</title>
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
        <asp:Button ID="btn_Search" runat="server" Text="查 询" OnClick="Search_Click" />
        <asp:Button ID="btn_one" runat="server" Text="导出Excel" OnClick="btn_one_Click" />
        <table id="tab_one" runat="server">
            <tr><td>单位 <asp:Label ID="unit_count" runat="server" /> 个，文章 <asp:Label ID="news_count" runat="server" /> 篇，视频 <asp:Label ID="passed_count" runat="server" /> 个，共 <asp:Label ID="all_count" runat="server" /></td></tr>
        </table>
        <asp:DataGrid ID="dg" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:TemplateColumn HeaderText="单位名称"><ItemTemplate><%# HttpUtility.HtmlEncode(GetUnitName(Eval("UnitId").ToString())) %></ItemTemplate></asp:TemplateColumn>
                <asp:BoundColumn DataField="articlenum" HeaderText="文章数量" />
                <asp:BoundColumn DataField="medianum" HeaderText="视频数量" />
                <asp:BoundColumn DataField="num" HeaderText="总数" />
                <asp:BoundColumn DataField="score" HeaderText="总分" />
            </Columns>
        </asp:DataGrid>
        <asp:Label ID="Showmessage" runat="server" />
    </form>
</body>
</html>
