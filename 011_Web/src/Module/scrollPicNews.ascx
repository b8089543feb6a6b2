<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.scrollPicNews" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="">
<ul>
<asp:Repeater ID="scrollPicNewsRepeater" runat="server"><ItemTemplate>
<li><a href="<%# Eval("aurl") %>" title="<%# Eval("newTip") %>"><img src="<%# Eval("imageName") %>" alt="" /><%# Eval("intactTitle") %></a></li>
</ItemTemplate></asp:Repeater>
</ul>
</div>
