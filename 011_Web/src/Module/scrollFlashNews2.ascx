<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.scrollFlashNews2" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="">
<ul>
<asp:Repeater ID="listRepeater" runat="server"><ItemTemplate>
<li class="<%# Eval("newsLiCss") %>"><a href="<%# Eval("flashurl") %>" title="<%# Eval("newTip") %>"><img src="<%# Eval("flashimg") %>" alt="" /><%# Eval("flashtitle") %></a><%# Eval("enableNews") %><%# Eval("enableHot") %><%# Eval("enableTop") %><%# Eval("enableClick") %><%# Eval("enableReleaseTime") %><%# Eval("enableDepartment") %></li>
</ItemTemplate></asp:Repeater>
</ul>
</div>
