<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.popwindow" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title><%# site %></title></head>
<body><form id="form1" runat="server"><asp:Label ID="content" runat="server" /></form></body>
</html>
