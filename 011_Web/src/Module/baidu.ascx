<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.Baidu" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<form action="http://www.baidu.com/s" target="_blank" style="width:<%= Width %>px"><input type="text" name="wd" /><input type="submit" value="百度搜索" /></form>
