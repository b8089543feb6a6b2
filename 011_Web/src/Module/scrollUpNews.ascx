<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.scrollUpNews" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="">
<ul>
<asp:Repeater ID="scrollUpNewsRepeater" runat="server"><ItemTemplate>
<li class="<%# Eval("scrollUpNewsLiCss") %>"><%# Eval("enableLock") %><a href="<%# Eval("newHref") %>" target="<%# Eval("target") %>" title="<%# Eval("newTip") %>"><%# Eval("intactTitle") %></a><%# Eval("enableNews") %><%# Eval("enableHot") %><%# Eval("enableTop") %><%# Eval("enableClick") %><%# Eval("enableReleaseTime") %><%# Eval("enableDepartment") %></li>
</ItemTemplate></asp:Repeater>
</ul>
</div>
