<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.album" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div><ul>
<asp:Repeater ID="albumRepeater" runat="server"><ItemTemplate>
<li><img src="<%# Eval("imageName") %>" alt="" /><span><%# Eval("albumname") %></span> (<%# Eval("count") %>)<%# Eval("enableNews") %><%# Eval("enableTop") %></li>
</ItemTemplate></asp:Repeater>
</ul></div>
