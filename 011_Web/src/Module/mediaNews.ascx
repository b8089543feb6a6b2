<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.mediaNews" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="">
<ul>
<asp:Repeater ID="mediaNewsRepeater" runat="server"><ItemTemplate>
<li class="<%# Eval("mediaNewsLiCss") %>"><a href="<%# Eval("mediaUrl") %>" title="<%# Eval("newTip") %>"><img src="<%# Eval("imageName") %>" alt="" /><%# Eval("intactTitle") %></a><%# Eval("enableNews") %><%# Eval("enableHot") %><%# Eval("enableTop") %><%# Eval("enableClick") %><%# Eval("enableReleaseTime") %><%# Eval("enableDepartment") %></li>
</ItemTemplate></asp:Repeater>
</ul>
</div>
