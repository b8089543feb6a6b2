<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.AdvancedSearch" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>高级搜索</title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<p>搜索范围：<asp:DropDownList ID="type" runat="server"><asp:ListItem Value="1" Text="标题" /><asp:ListItem Value="0" Text="全部" /><asp:ListItem Value="2" Text="作者" /><asp:ListItem Value="3" Text="内容" /></asp:DropDownList>
类别：<asp:DropDownList ID="newsType" runat="server" DataTextField="name" DataValueField="pkId" /></p>
<p>关键字：<asp:TextBox ID="content" runat="server" /></p>
<p>发布时间：<asp:TextBox ID="txtBegintime" runat="server" /> 至 <asp:TextBox ID="txtEndtime" runat="server" /></p>
<p><asp:Button ID="btnSearch" runat="server" Text="搜索" OnClick="btnSearch_Click" /></p>
<iframe id="frame1" runat="server" width="100%" height="600" frameborder="0"></iframe>
</form>
</body>
</html>
