<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.zcapp" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>藏品查询</title></head>
<body>
<form id="form1" runat="server">
藏品ID：<asp:TextBox ID="TextBox1" runat="server" /> <asp:Button ID="Button1" runat="server" Text="查询" OnClick="Button1_Click" />
<asp:Label ID="Label1" runat="server" Visible="false" />
<asp:Repeater ID="Repeater1" runat="server"><ItemTemplate>
<p><%# string.Join(" ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) %></p>
</ItemTemplate></asp:Repeater>
</form>
</body>
</html>
