<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.LatestImageNews" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="">
<ul>
<asp:Repeater ID="newsRepeater" runat="server"><ItemTemplate>
<li><a href="<%# Eval("newHref") %>" title="<%# Eval("newTip") %>"><img src="<%# Eval("imageName") %>" alt="" /><%# Eval("intactTitle") %></a></li>
</ItemTemplate></asp:Repeater>
</ul>
</div>
