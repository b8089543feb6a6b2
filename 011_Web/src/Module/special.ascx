<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.special" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="">
<ul>
<asp:Repeater ID="specialRepeater" runat="server"><ItemTemplate>
<li><a href="<%# Eval("newHref") %>"><%# Eval("name") %></a></li>
</ItemTemplate></asp:Repeater>
</ul>
</div>
