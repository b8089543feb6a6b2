<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.special" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div><ul>
<asp:Repeater ID="specialRepeater" runat="server"><ItemTemplate><li><%# Eval("newHref") %></li></ItemTemplate></asp:Repeater>
</ul>
</div>
