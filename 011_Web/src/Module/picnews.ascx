<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.picnews" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="">
<ul>
<asp:Repeater ID="picnewsRepeater" runat="server"><ItemTemplate>
<li><a href="<%# Eval("aurl") %>" target="<%# Eval("target") %>" title="<%# Eval("newTip") %>"><img src="<%# Eval("imageName") %>" alt="" /><%# Eval("intactTitle") %></a></li>
</ItemTemplate></asp:Repeater>
</ul>
</div>
