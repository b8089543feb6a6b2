<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.picLink" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="<%= picLinkCss %>"><ul>
<asp:Repeater ID="repeater1" runat="server"><ItemTemplate><li><%# Eval("newHref") %></li></ItemTemplate></asp:Repeater>
</ul></div>
