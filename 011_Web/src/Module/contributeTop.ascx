<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.contributeTop" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="">
<ul>
<asp:Repeater ID="newsRepeater" runat="server"><ItemTemplate>
<li><a href="<%# Eval("newHref") %>"><%# Eval("fullName") %></a></li>
</ItemTemplate></asp:Repeater>
</ul>
</div>
