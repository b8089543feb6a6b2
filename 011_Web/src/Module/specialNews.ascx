<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.specialNews" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="">
<ul>
<asp:Repeater ID="specialNewsRepeater" runat="server"><ItemTemplate>
<li class="<%# Eval("newsLiCss") %>"><a class="<%# Eval("aCss") %>" href="<%# Eval("newHref") %>" target="<%# Eval("target") %>" title="<%# Eval("newTip") %>"><%# Eval("intactTitle") %></a><%# Eval("enableNews") %><%# Eval("enableHot") %><%# Eval("enableTop") %><%# Eval("enableClick") %><%# Eval("enableReleaseTime") %><%# Eval("enableDepartment") %></li>
</ItemTemplate></asp:Repeater>
</ul>
</div>
