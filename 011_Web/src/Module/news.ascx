<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.news" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="<%= newsCss %>">
<ul>
<asp:Repeater ID="newsRepeater" runat="server"><ItemTemplate>
<li class="<%# Eval("newsLiCss") %>"><%# showflagPic %><%# Eval("enableLock") %><a class="<%# Eval("aCss") %>" href="<%# Eval("newHref") %>" target="<%# Eval("target") %>" title="<%# Eval("newTip") %>"><%# Eval("intactTitle") %></a><%# Eval("enableNews") %><%# Eval("enableHot") %><%# Eval("enableTop") %><%# Eval("enableClick") %><%# Eval("enableReleaseTime") %><%# Eval("enableDepartment") %></li>
</ItemTemplate></asp:Repeater>
</ul>
<%= showMore %>
</div>
