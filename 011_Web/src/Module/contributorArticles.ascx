<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.contributorArticles" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div><ul>
<asp:Repeater ID="newsRepeater" runat="server"><ItemTemplate><li class="<%# Eval("newsLiCss") %>"><%# Eval("newHref") %></li></ItemTemplate></asp:Repeater>
</ul>
<asp:Label ID="lblPage" runat="server" />
</div>
