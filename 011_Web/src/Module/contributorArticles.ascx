<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.contributorArticles" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="">
<ul>
<asp:Repeater ID="newsRepeater" runat="server"><ItemTemplate>
<li class="<%# Eval("newsLiCss") %>"><a href="<%# Eval("newHref") %>"><%# Eval("intactTitle") %></a></li>
</ItemTemplate></asp:Repeater>
</ul>
<asp:Label ID="lblPage" runat="server" />
</div>
