<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.album" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="">
<ul>
<asp:Repeater ID="albumRepeater" runat="server"><ItemTemplate>
<li><a href="<%# Eval("pkid") %>" target="<%# Eval("target") %>"><img src="<%# Eval("imageName") %>" alt="" /><%# Eval("albumname") %></a><%# Eval("count") %><%# Eval("enableNews") %><%# Eval("enableTop") %></li>
</ItemTemplate></asp:Repeater>
</ul>
</div>
