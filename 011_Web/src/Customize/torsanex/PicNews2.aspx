<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Customize.torsanex.PicNews2" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>图片新闻</title>
</head>
<body>
    <form id="form1" runat="server">
        <ul>
        <% if (table != null) foreach (System.Data.DataRow r in table.Rows) { %>
            <li><a href="../../newsInfo.aspx?pkId=<%= r["pkId"] %>" target="_blank"><img src="<%= HttpUtility.HtmlAttributeEncode(r["imageName"].ToString()) %>" alt="" /><%= HttpUtility.HtmlEncode(r["intactTitle"].ToString()) %></a></li>
        <% } %>
        </ul>
    </form>
</body>
</html>
