<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.contributeMore" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div><ul>
<asp:Repeater ID="newsRepeater" runat="server"><ItemTemplate><li><%# Eval("newHref") %></li></ItemTemplate></asp:Repeater>
</ul>
<asp:Label ID="lblPage" runat="server" />
</div>
