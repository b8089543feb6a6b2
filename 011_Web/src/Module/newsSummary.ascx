<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.newsSummary" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="">
<ul>
<asp:Repeater ID="newsRepeater" runat="server"><ItemTemplate>
<li class="<%# Eval("newsLiCss") %>"><%# Eval("enableLock") %><a href="<%# Eval("newHref") %>" title="<%# Eval("newTip") %>"><%# Eval("intactTitle") %></a><%# Eval("enableNews") %><%# Eval("enableHot") %><%# Eval("enableTop") %><%# Eval("enableClick") %><%# Eval("enableReleaseTime") %><%# Eval("enableDepartment") %></li>
</ItemTemplate></asp:Repeater>
</ul>
</div>
