<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.searchResult" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>搜索结果</title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<ul>
<asp:Repeater ID="newsRepeater" runat="server"><ItemTemplate>
<li><a href="newsInfo.aspx?pkId=<%# Eval("pkId") %>" target="_blank"><%# System.Web.HttpUtility.HtmlEncode(Eval("intactTitle").ToString()) %></a> <span><%# Eval("updateTime") %></span></li>
</ItemTemplate></asp:Repeater>
</ul>
<asp:Label ID="result" runat="server" Visible="false" />
<asp:Label ID="Pagination" runat="server" />
</form>
</body>
</html>
