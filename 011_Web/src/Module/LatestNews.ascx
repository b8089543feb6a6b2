<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.LatestNews" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="<%= latestNewsCss %>">
<ul>
<asp:Repeater ID="latestNewsRepeater" runat="server"><ItemTemplate>
<li class="<%# Eval("newsLiCss") %>"><%# showflagPic %><%# Eval("enableLock") %><a class="<%# Eval("aCss") %>" href="<%# Eval("newHref") %>" target="<%# Eval("target") %>" title="<%# Eval("newTip") %>"><%# Eval("intactTitle") %></a><%# Eval("enableNews") %><%# Eval("enableHot") %><%# Eval("enableTop") %><%# Eval("enableClick") %><%# Eval("enableReleaseTime") %><%# Eval("enableDepartment") %></li>
</ItemTemplate></asp:Repeater>
</ul>
<%= showMore %>
</div>
