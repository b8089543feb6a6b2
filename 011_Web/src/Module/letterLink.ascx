<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.letterLink" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<asp:DataList ID="newsGrid" runat="server" RepeatDirection="Horizontal"><ItemTemplate>
<a href="<%# Eval("url") %>" target="_blank"><%# Eval("name") %></a>
</ItemTemplate></asp:DataList>
