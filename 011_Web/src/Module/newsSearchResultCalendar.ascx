<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.newsSearchResultCalendar" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="">
<ul>
<asp:Repeater ID="newsRepeater" runat="server"><ItemTemplate>
<li><a href="<%# Eval("newHref") %>"><%# Eval("intactTitle") %></a></li>
</ItemTemplate></asp:Repeater>
</ul>
<asp:Label ID="result" runat="server" />
</div>
