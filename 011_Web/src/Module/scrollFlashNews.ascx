<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.scrollFlashNews" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="">
<ul>
<asp:Repeater ID="listRepeater" runat="server"><ItemTemplate>
<li><a href="<%# Eval("flashurl") %>"><img src="<%# Eval("flashimg") %>" alt="" /><%# Eval("flashtitle") %></a></li>
</ItemTemplate></asp:Repeater>
</ul>
</div>
