<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.contributeTop" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div><ul>
<asp:Repeater ID="newsRepeater" runat="server"><ItemTemplate><li><%# Eval("newHref") %></li></ItemTemplate></asp:Repeater>
</ul>
</div>
